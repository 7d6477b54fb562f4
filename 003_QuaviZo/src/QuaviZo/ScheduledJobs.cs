/*
 * Holds one scheduled job whose saved settings sit in public fields and five parameter strings,
 * and converts those strings to and from typed working fields. metArgument unpacks Param1, Param2
 * and Param3 into the XmlIgnore fields, and faitArgument packs those fields back. Callers should
 * edit the typed fields between the two calls and run faitArgument before the strings are saved or
 * compared. Param1 and Param2 hold numbered slots joined by the '¤' character, read by getArgument
 * and written by addArgument, while Param3 is a plain comma list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Web;
using TORRIDOR;
using System.Linq;
using System.Xml.Serialization;
using System.Reflection;


namespace QuaviZo
{
    namespace sources
    {
        /// <summary>
        /// Instances sort by name through IComparable, and PropertyChanged is raised only when the
        /// Name property is set, not when the name field or any other field is written directly.
        /// </summary>
        [Obfuscation(Exclude = true)]
        public class ScheduledJobs:IComparable, INotifyPropertyChanged
        {
            //----------------------------------------------------
            // Variables de la classe
            //----------------------------------------------------
            public int compteur;
            /// <summary>
            /// compteur and company_ID are neither copied by copy nor checked by compare; only the
            /// fields from name to Param5 take part in those.
            /// </summary>
            public int company_ID;
            public string name="";
            public int level;
            public int type;
            public int recurType;
            public int recurInterval;
            public DateTime? beginDate;
            public DateTime? endDate;
            public DateTime? jobDate;
            public DateTime? lastExecuted;
            /// <summary>
            /// These strings are the serialized form; faitArgument fills Param1 to Param3, while
            /// Param4 and Param5 are only carried through copy and compare.
            /// </summary>
            public string Param1="";
            public string Param2="";
            public string Param3="";
            public string Param4="";
            public string Param5="";

            //----------------------------------------------------
            // Variables decomposees a partir des parametres
            //----------------------------------------------------
            [XmlIgnore]
            public string condDate="";
            /// <summary>
            /// These fields are rebuilt by metArgument; a zero or empty value means the slot is
            /// absent, because faitArgument skips such values and metArgument resets them before
            /// reading.
            /// </summary>
            [XmlIgnore]
            public int user;
            /// <summary>
            /// Stays null when Param3 is empty; faitArgument writes it back as a comma list, so the
            /// IDs 4, 9 and 12 become "4,9,12".
            /// </summary>
            [XmlIgnore]
            public List<int> sessionIDs;
            [XmlIgnore]
            public string currentIPTVConfig="";
            [XmlIgnore]
            public bool modified;
            [XmlIgnore]
            public int heure1;
            [XmlIgnore]
            public int heure2;
            [XmlIgnore]
            public int heure3;
            [XmlIgnore]
            public int days;
            [XmlIgnore]
            public int J1;
            [XmlIgnore]
            public int J2;
            [XmlIgnore]
            public int J3;
            [XmlIgnore]
            public int id;
            [XmlIgnore]
            public string par1="";
            public string par2="";
            public string par3="";

            //----------------------------------------------
            // Proprietes
            //----------------------------------------------
            [XmlIgnore]
            public string Name {
                get{return name;}
                set{name=value; OnPropertyChanged("Name");}
            }
            public event PropertyChangedEventHandler PropertyChanged;
            protected void OnPropertyChanged(string propertyName)
            {
                // The null check skips raising when no handler is attached, since invoking a null
                // delegate would throw NullReferenceException.
                if (PropertyChanged != null)
                    PropertyChanged(this,new PropertyChangedEventArgs(propertyName));
            }

            /// <summary>
            /// Resets the derived fields first, so a slot missing from the strings leaves zero,
            /// empty or null rather than a value left over from an earlier call.
            /// </summary>
            public void metArgument()
            {
                this.condDate="";
                this.heure1=0;
                this.heure2=0;
                this.heure3=0;
                this.days=0;
                this.J1=0;
                this.J2=0;
                this.J3=0;
                this.id=0;
                this.user=0;
                this.sessionIDs=null;
                this.currentIPTVConfig="";
                this.par1="";
                this.par2="";
                this.par3="";

                // Slots 1 to 8 of Param1 map to condDate, heure1 to heure3, days and J1 to J3;
                // text that is not an integer is swallowed by the catch and that field stays 0.
                if (Param1!=null && Param1!="")
                {
                    this.condDate=getArgument(Param1, 1);
                    String prm=getArgument(Param1, 2);
                    if (prm!="") {try {this.heure1=int.Parse(prm);} catch {}}
                    prm=getArgument(Param1, 3);
                    if (prm!="") {try {this.heure2=int.Parse(prm);} catch {}}
                    prm=getArgument(Param1, 4);
                    if (prm!="") {try {this.heure3=int.Parse(prm);} catch {}}
                    prm=getArgument(Param1, 5);
                    if (prm!="") {try {this.days=int.Parse(prm);} catch {}}
                    prm=getArgument(Param1, 6);
                    if (prm!="") {try {J1=int.Parse(prm);} catch {}}
                    prm=getArgument(Param1, 7);
                    if (prm!="") {try {J2=int.Parse(prm);} catch {}}
                    prm=getArgument(Param1, 8);
                    if (prm!="") {try {J3=int.Parse(prm);} catch {}}
                }
                // Slots 1 to 6 of Param2 map to id, user, currentIPTVConfig and par1 to par3, and
                // the two numeric slots ignore unparsable text in the same way.
                if (Param2!=null && Param2!="")
                {
                    string prm=getArgument(Param2, 1);
                    if (prm!="") {try {id=int.Parse(prm);} catch {}}	
                    prm=getArgument(Param2, 2);
                    if (prm!="") {try {this.user=int.Parse(prm);} catch {}}	
                    this.currentIPTVConfig=getArgument(Param2, 3);
                    this.par1=getArgument(Param2, 4);
                    this.par2=getArgument(Param2, 5);
                    this.par3=getArgument(Param2, 6);
                }
                if (Param3!=null && Param3!="")
                {
                    // Unlike the slot fields, a non-integer entry here raises FormatException out
                    // of metArgument, because int.Parse is not wrapped in a try.
                    this.sessionIDs=Param3.Split(',').Select(int.Parse).ToList();
                }
            }

            /// <summary>
            /// Walks entries shaped number,value separated by '¤' and returns the value for slot
            /// num, or "" when that slot is absent. Entries must be in ascending slot order,
            /// because the scan stops at the first number above num, and values must not contain
            /// '¤'. Tracing "1,abc¤3,12" with num 3: key 1 is too small, so the scan jumps past the
            /// '¤' at index 5, reads key 3, finds no further '¤' and returns "12".
            /// </summary>
            public string getArgument(string source, int num)
            {
                int p1=-1;
                int p2=-1;
                int numero=-1;
                try
                {
                    if (source==null || source=="") return "";
                    do
                    {
                        p2=source.IndexOf(',',p1+1);
                        if (p2==-1) return "";
                        // A key that is not an integer throws here and ends in the catch, which
                        // returns "".
                        numero=int.Parse(source.Substring(p1+1,p2-p1-1));
                        if (numero>num) return "";
                        if (numero==num)
                        {
                            p1=source.IndexOf('¤',p2+1);
                            // The last entry has no trailing '¤', so its value runs to the end of
                            // the string.
                            if (p1==-1) return source.Substring(p2+1);
                            return source.Substring(p2+1,p1-p2-1);
                        }
                        p1=source.IndexOf('¤',p2+1);
                    } while(p1!=-1);
                    return "";
                }
                catch {}
                return "";
            }

            /// <summary>
            /// Rebuilds Param1 to Param3 from scratch in ascending slot order, which getArgument
            /// relies on; zero numbers and empty strings are skipped, so a round trip through
            /// metArgument gives the same defaults back.
            /// </summary>
            public void faitArgument()
            {
                Param1="";
                if (this.condDate!="") Param1=addArgument(Param1,1,condDate);
                if (this.heure1!=0) Param1=addArgument(Param1,2, this.heure1.ToString());
                if (this.heure2!=0) Param1=addArgument(Param1,3, this.heure2.ToString());
                if (this.heure3!=0) Param1=addArgument(Param1,4, this.heure3.ToString());
                if (this.days!=0) Param1=addArgument(Param1,5, this.days.ToString());
                if (this.J1!=0) Param1=addArgument(Param1,6, this.J1.ToString());
                if (this.J2!=0) Param1=addArgument(Param1,7, this.J2.ToString());
                if (this.J3!=0) Param1=addArgument(Param1,8, this.J3.ToString());
                Param2="";
                if (this.id!=0) Param2=addArgument(Param2,1, this.id.ToString());
                if (this.user!=0) Param2=addArgument(Param2,2, this.user.ToString());
                if (this.currentIPTVConfig!="") Param2=addArgument(Param2,3,currentIPTVConfig);
                if (this.par1!="") Param2=addArgument(Param2,4,this.par1);
                if (this.par2!="") Param2=addArgument(Param2,5,this.par2);
                if (this.par3!="") Param2=addArgument(Param2,6,this.par3);
                Param3="";
                // A null or empty list leaves Param3 as "", which metArgument turns back into
                // null.
                if (this.sessionIDs!=null && this.sessionIDs.Count>0)
                {
                    for(int i=0; i<sessionIDs.Count; i++)
                    {
                        if (Param3=="") Param3=sessionIDs[i].ToString();
                        else Param3=Param3+","+sessionIDs[i].ToString();
                    }
                }
            }

            /// <summary>
            /// Appends num,arg, with '¤' in front unless source is empty, and returns source
            /// unchanged when arg is empty; adding slot 2 with "7" to "1,abc" gives "1,abc¤2,7".
            /// </summary>
            public string addArgument(string source, int num, String arg)
            {
                if (source==null) source="";
                if (arg==null || arg=="") return source;
                if (source=="") return source+num.ToString()+","+arg;
                else return source+"¤"+num.ToString()+","+arg;
            }

            // Comparaison pour l'ordre
            //--------------------------
            int IComparable.CompareTo(object obj)
            {
                // Orders by name with the culture-sensitive String.Compare; an argument that is
                // not a ScheduledJobs throws InvalidCastException at the cast.
                ScheduledJobs s=(ScheduledJobs)obj;
                return String.Compare(this.name, s.name);
            }

            /// <summary>
            /// Checks name, level, type, recurrence, the four nullable dates and all five parameter
            /// strings; derived fields are not compared, so edits to them count only after
            /// faitArgument has repacked the strings.
            /// </summary>
            public bool compare(ScheduledJobs b)
            {
                try
                {
                    if (this.level!=b.level) return(false);
                    if (this.name!=b.name) return(false);
                    if (this.type!=b.type) return(false);
                    if (this.recurType!=b.recurType) return(false);
                    if (this.recurInterval!=b.recurInterval) return(false);
                    if (this.beginDate!=b.beginDate) return(false);
                    if (this.endDate!=b.endDate) return(false);
                    if (this.jobDate!=b.jobDate) return(false);
                    if (this.lastExecuted!=b.lastExecuted) return(false);
                    if (this.Param1!=b.Param1) return(false);
                    if (this.Param2!=b.Param2) return(false);
                    if (this.Param3!=b.Param3) return(false);
                    if (this.Param4!=b.Param4) return(false);
                    if (this.Param5!=b.Param5) return(false);
                    return(true);
                }
                catch {}
                return(true);
            }

            /// <summary>
            /// Copies the same fields that compare checks, so x.copy().compare(x) holds, then runs
            /// metArgument so the copy gets its own derived fields parsed from its strings;
            /// compteur and company_ID stay at their defaults.
            /// </summary>
            public ScheduledJobs copy()
            {
                ScheduledJobs sj=new ScheduledJobs();
                sj.level=this.level;
                sj.name=this.name;
                sj.type=this.type;
                sj.recurType=this.recurType;
                sj.recurInterval=this.recurInterval;
                try { sj.beginDate=this.beginDate;} catch{}
                try { sj.endDate=this.endDate;} catch{}
                try { sj.jobDate=this.jobDate;} catch{}
                try {  sj.lastExecuted=this.lastExecuted;} catch{}
                sj.Param1=this.Param1;
                sj.Param2=this.Param2;
                sj.Param3=this.Param3;
                sj.Param4=this.Param4;
                sj.Param5=this.Param5;
                sj.metArgument();
                return(sj);
            }
        }
    }
}
