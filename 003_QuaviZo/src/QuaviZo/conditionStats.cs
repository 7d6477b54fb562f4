/*
 * Turns a packed condition string into a date range. metArgument reads up to five numbered slots
 * from Param, with 'ù' between entries, into type, type1, type2, maDate and maDate1, and
 * faitArgument writes them back. putConditions then fills startDate, endDate and nbreJour from
 * those fields with help from the week and month helpers. Only Param is serialized, so metArgument
 * has to run after loading and before putConditions.
 */
using System;
using System.Web;
using TORRIDOR;
using System.Globalization;
using System.Xml.Serialization;
using System.Reflection;
namespace QuaviZo
{
    namespace sources
    {
        [Obfuscation(Exclude = true)]
        public class conditionStats
        {
            [XmlIgnore]
            public int type;
            [XmlIgnore]
            public int type1;
            [XmlIgnore]
            public int type2;
            /// <summary>
            /// The value new DateTime(1900,1,1) marks a missing date: metArgument resets both dates
            /// to it and faitArgument leaves it out of Param.
            /// </summary>
            [XmlIgnore]
            public DateTime maDate;
            [XmlIgnore]
            public DateTime maDate1;
            [XmlIgnore]
            public DateTime startDate;
            [XmlIgnore]
            public DateTime endDate;
            /// <summary>
            /// Whole days from startDate to endDate, truncated by the int cast; this gives 1 for
            /// the day cases and 7 for the week cases.
            /// </summary>
            [XmlIgnore]
            public int nbreJour;
            public string Param="";

            /// <summary>
            /// Slot 1 is type, 2 is type1, 3 is maDate, 4 is maDate1 and 5 is type2; any slot that
            /// fails to parse keeps its reset value, and startDate, endDate and nbreJour are left
            /// as they are.
            /// </summary>
            public void metArgument()
            {
                type=0;
                type1=0;
                type2=0;
                maDate=new DateTime(1900,1,1);
                maDate1=new DateTime(1900,1,1);
            
                if (Param!=null && Param!="")
                {
                    string p1=getArgument(Param, 1);
                    if (p1!="") {try {type=int.Parse(p1);} catch {}}
                    p1=getArgument(Param, 2);
                    if (p1!="") {try {type1=int.Parse(p1);} catch {}}
                    p1=getArgument(Param, 3);
                    if (p1!="") {try {
                        // ParseExact demands exactly yyyy-MM-dd, so text with a time part or
                        // another layout fails and maDate stays at the sentinel.
                        CultureInfo DF=new CultureInfo("fr-FR");
                        maDate=DateTime.ParseExact(p1,"yyyy-MM-dd",DF);
                        } catch {}}
                    p1=getArgument(Param, 4);
                    if (p1!="") {try {
                        CultureInfo DF=new CultureInfo("fr-FR");
                        maDate1=DateTime.ParseExact(p1,"yyyy-MM-dd",DF);
                        } catch {}}
                    p1=getArgument(Param, 5);
                    if (p1!="") {try {type2=int.Parse(p1);} catch {}}
                }
            }

            /// <summary>
            /// Same slot scan as the number,value format, with 'ù' as the separator: entries must
            /// be in ascending slot order and values must not contain 'ù', and a missing slot or a
            /// non-integer key gives "".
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
                        numero=int.Parse(source.Substring(p1+1,p2-p1-1));
                        if (numero>num) return "";
                        if (numero==num)
                        {
                            p1=source.IndexOf('ù',p2+1);
                            if (p1==-1) return source.Substring(p2+1);
                            return source.Substring(p2+1,p1-p2-1);
                        }
                        p1=source.IndexOf('ù',p2+1);
                    } while(p1!=-1);
                    return "";
                }
                catch {}
                return "";
            }

            /// <summary>
            /// Writes slots in ascending order and skips zero types and sentinel dates, so
            /// metArgument restores the same values, apart from any time of day on the dates, which
            /// the pattern drops.
            /// </summary>
            public void faitArgument()
            {
                string p1="";
                Param="";
                if (type!=0) Param=addArgument(Param,1, type.ToString());
                if (type1!=0) Param=addArgument(Param,2, type1.ToString());
                DateTime d=new DateTime(1900,1,1);
                if (maDate!=d)
                {
                    CultureInfo DF=new CultureInfo("fr-FR");
                    p1=maDate.ToString("yyyy-MM-dd",DF);
                    Param=addArgument(Param,3, p1);
                }
                if (maDate1!=d)
                {
                    CultureInfo DF=new CultureInfo("fr-FR");
                    p1=maDate1.ToString("yyyy-MM-dd",DF);
                    Param=addArgument(Param,4, p1);
                }
                if (type2!=0) Param=addArgument(Param,5, type2.ToString());
            }

            /// <summary>
            /// Appends num,arg, with 'ù' in front unless source is empty; adding slot 5 with "2" to
            /// "1,3" gives "1,3ù5,2", and an empty arg leaves source unchanged.
            /// </summary>
            public string addArgument(string source, int num, String arg)
            {
                if (source==null) source="";
                if (arg==null || arg=="") return source;
                if (source=="") return source+num.ToString()+","+arg;
                else return source+"ù"+num.ToString()+","+arg;
            }

            /// <summary>
            /// Steps back to the latest day matching debut (0 is Monday through 6 is Sunday, and
            /// any other value keeps Monday) and drops the time. DayOfWeek numbers Sunday as 0, so
            /// for a Sunday with debut 0, i is 0-1 = -1, wrapped to 6, giving the Monday six days
            /// earlier; on the start day itself i is 0 and the same date comes back.
            /// </summary>
            public DateTime getDateDebutSemaine(DateTime dt, int debut)
            {
                DayOfWeek dw=DayOfWeek.Monday;
                switch(debut)
                {
                    case 0:
                        dw=DayOfWeek.Monday;
                        break;
                    case 1:
                        dw=DayOfWeek.Tuesday;
                        break;
                    case 2:
                        dw=DayOfWeek.Wednesday;
                        break;
                    case 3:
                        dw=DayOfWeek.Thursday;
                        break;
                    case 4:
                        dw=DayOfWeek.Friday;
                        break;
                    case 5:
                        dw=DayOfWeek.Saturday;
                        break;
                        case 6:
                        dw=DayOfWeek.Sunday;
                        break;
                }
                int i=(int)dt.DayOfWeek-(int)dw;
                if (i<0) i+=7;
                return dt.AddDays(-1*i).Date;
            }

            /// <summary>
            /// Always counts from Monday, whatever start day getDateDebutSemaine was given, and
            /// returns the Sunday six days after that Monday, at midnight.
            /// </summary>
            public DateTime getDateFinSemaine(DateTime dt)
            {
                DayOfWeek dw=DayOfWeek.Monday ;
                int i=(int)dt.DayOfWeek-(int)dw;
                if (i<0) i+=7;
                dt=dt.AddDays(-1*i).Date;
                return dt.AddDays(6).Date;
            }

            public DateTime getDateDebutMois (DateTime dt)
            {
                DateTime dt1=new DateTime(dt.Year, dt.Month,1);
                return dt1;
            }


            /// <summary>
            /// The first of the month, plus one month, minus one day, gives the last day of the
            /// month at midnight for months of any length.
            /// </summary>
            public DateTime getDateFinMois(DateTime dt)
            {
                DateTime dt1=new DateTime(dt.Year, dt.Month,1);
                dt1=dt1.AddMonths(1);
                dt1=dt1.AddDays(-1);
                return dt1;
            }

            /// <summary>
            /// type picks the kind of period and type1 the variant; a value not listed leaves
            /// startDate and endDate as they were, yet nbreJour is still recomputed from them. Now
            /// comes from DateTime.Now, so results follow the local clock.
            /// </summary>
            public void putConditions()
            {
                DateTime sDate=DateTime.Now;
                switch(type)
                {
                    case 1: // Date
                    {
                        switch(type1)
                        {
                            case 0: // Aujourdhui
                                // Runs from today's midnight to the next midnight.
                                this.startDate=new DateTime(sDate.Year, sDate.Month, sDate.Day);
                                this.endDate=this.startDate.AddDays(1);
                                break;
                            case 1: // Hier
                                // Today's midnight moved back one day, so the range ends at
                                // today's midnight.
                                this.startDate=new DateTime(sDate.Year, sDate.Month, sDate.Day);
                                this.startDate=this.startDate.AddDays(-1);
                                this.endDate=this.startDate.AddDays(1);
                                break;
                            case 2: // Date
                                // Uses maDate as stored, which is the 1900 sentinel when slot 3
                                // was absent.
                                this.startDate=this.maDate;
                                this.endDate=this.startDate.AddDays(1);
                                break;
                        }
                        break;
                    }
                    case 2: // Semaine courante, precedente sinon
                    {
                        switch(type1)
                        {
                            case 0: // Cette semaine
                                // type2 picks the first weekday, and the range covers the seven
                                // days from that day.
                                this.startDate=getDateDebutSemaine(sDate,type2);
                                this.endDate=this.startDate.AddDays(7);
                                break;
                            case 1: // Semaine precedente
                                // Moving back seven days first lands in the previous week,
                                // whatever weekday it is now.
                                sDate=sDate.AddDays(-7);
                                this.startDate=getDateDebutSemaine(sDate,type2);
                                this.endDate=this.startDate.AddDays(7);
                                break;
                            case 2: // Semaine du ...
                                this.startDate=getDateDebutSemaine(this.maDate,type2);
                                this.endDate=this.startDate.AddDays(7);
                                break;
                        }
                        break;
                    }
                    case 3: // Mois en cours
                        switch(type1)
                        {
                            case 0: // Ce mois
                                // The month cases end on the last day of the month, as given by
                                // getDateFinMois.
                                this.startDate=getDateDebutMois(sDate);
                                this.endDate=getDateFinMois(sDate);
                                break;
                            case 1:
                                this.startDate=getDateDebutMois(this.maDate);
                                this.endDate=getDateFinMois(this.maDate);
                                break;
                        }
                        break;
                    case 4:
                        // Spans from the first day of maDate's month to the last day of maDate1's
                        // month, so the range can cover several months.
                        this.startDate=getDateDebutMois(this.maDate);
                        this.endDate=getDateFinMois(this.maDate1);
                        break;
                }
                TimeSpan t=endDate.Subtract(this.startDate);
                this.nbreJour=(int)t.TotalDays;
            }
        }
    }
}
