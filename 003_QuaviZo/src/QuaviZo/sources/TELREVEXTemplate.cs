/*
 * Describes a template as a set of definition fields, each holding a list of raw records. A
 * TELREVEXTemplateDefField carries a type, title, number, source and flags, plus ten integer and
 * ten string slots; its records are TELREVEXTemplateEnreg objects with content in several forms
 * and nine slots of each kind. The XML attributes shape both classes for XmlSerializer, which
 * works through their public fields; the Var/Vars properties are excluded from XML and only add
 * PropertyChanged notification. The definition's copie calls the record's copie for every entry,
 * so the two copies share no record objects. Definitions sort by templateNum through IComparable.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.ComponentModel; // For INotifyPropertyChanged

namespace QuaviZo.sources
{

    // contenu brut d'un enregistrement compris dans un template
    [Obfuscation(Exclude = true)]
    public class TELREVEXTemplateEnreg : INotifyPropertyChanged
    {

        public string source;

        public string content;

        public string contentCustom;

        public string contentHTML;

        public string contentText;

        /// <summary>
        /// copie copies all nine integer and all nine string slots.
        /// </summary>
        public Int32 var1;
        public Int32 var2;
        public Int32 var3;
        public Int32 var4;
        public Int32 var5;
        public Int32 var6;
        public Int32 var7;
        public Int32 var8;
        public Int32 var9;

        public string vars1;
        public string vars2;
        public string vars3;
        public string vars4;
        public string vars5;
        public string vars6;
        public string vars7;
        public string vars8;
        public string vars9;

        /// <summary>
        /// Only the first five slots of each kind are set here: var6 to var9 stay at their default
        /// 0, and vars6 to vars9 stay null until assigned, so code reading them must allow null.
        /// </summary>
        public TELREVEXTemplateEnreg()
        {
            source = "";
            content = "";
            contentHTML = "";
            contentCustom = "";
            contentText = "";

            vars1 = ""; var1 = 0;
            vars2 = ""; var2 = 0;
            vars3 = ""; var3 = 0;
            vars4 = ""; var4 = 0;
            vars5 = ""; var5 = 0;
        }

        /// <summary>
        /// Builds a new record and assigns every field one by one; strings are immutable, so
        /// sharing their references gives the same result as copying them. A field added to the
        /// class must also be added here, or the copy keeps the constructor's value for it.
        /// </summary>
        public TELREVEXTemplateEnreg copie()
        {
            TELREVEXTemplateEnreg res = new TELREVEXTemplateEnreg();
            res.source = source;
            res.content = content;
            res.contentText = contentText;
            res.contentHTML = contentHTML;
            res.contentCustom = contentCustom;
            res.var1 = var1;
            res.var2 = var2;
            res.var3 = var3;
            res.var4 = var4;
            res.var5 = var5;
            res.var6 = var6;
            res.var7 = var7;
            res.var8 = var8;
            res.var9 = var9;

            res.vars1 = vars1;
            res.vars2 = vars2;
            res.vars3 = vars3;
            res.vars4 = vars4;
            res.vars5 = vars5;
            res.vars6 = vars6;
            res.vars7 = vars7;
            res.vars8 = vars8;
            res.vars9 = vars9;
            return res;
        }


        // évenements
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    // defintion des composants d'un template
    [Obfuscation(Exclude = true)]
    public class TELREVEXTemplateDefField : INotifyPropertyChanged, IComparable
    {
        // field kinds whose paths translateHead/translateInvHead rewrite: an image file, a folder of images
        public const int C_KIND_FILE_IMAGE = 1;
        public const int C_KIND_DIRECTORY_IMAGE = 2;
        public int type;

        public string title;

        /// <summary>
        /// templateNum is the only key CompareTo looks at, so sorting a list of definitions orders
        /// them by it, lowest first.
        /// </summary>
        public int templateNum;

        public string source;

        public bool notVisible;

        public bool heritage;

        public int modeBDD;

        /// <summary>
        /// enregs is written as an Enregs element holding one Enreg element per record; it is the
        /// only record list that goes to XML.
        /// </summary>
        [XmlArray("Enregs")]
        [XmlArrayItem("Enreg")]
        public List<TELREVEXTemplateEnreg> enregs;
        /// <summary>
        /// copyEnregs, curEnreg and nbreEnreg are left out of XML, so a loaded definition starts
        /// with copyEnregs null and both counters at 0. Nothing in this class updates nbreEnreg
        /// when enregs changes, so whoever edits the list must keep it in step.
        /// </summary>
        [XmlIgnore]
        public List<TELREVEXTemplateEnreg> copyEnregs;
        [XmlIgnore]
        public int curEnreg;    // numero de l'enregistrement en cours
        [XmlIgnore]
        public int nbreEnreg; // nombre d'enregistrements

        /// <summary>
        /// These lowercase slot fields are what XML stores; the Var/Vars properties below wrap
        /// them.
        /// </summary>
        public int var1;
        public int var2;
        public int var3;
        public int var4;
        public int var5;
        public int var6;
        public int var7;
        public int var8;
        public int var9;
        public int var10;
        public string vars1;
        public string vars2;
        public string vars3;
        public string vars4;
        public string vars5;
        public string vars6;
        public string vars7;
        public string vars8;
        public string vars9;
        public string vars10;

        // évenements
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. Each Var/Vars setter below calls
        /// it with its own property name, and that is the name a binding must use to see the
        /// change.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region XML

        // INotifyPropertyChanged
        [XmlIgnore]
        public int Var1
        {
            get { return var1; }
            set
            {
                var1 = value;
                OnPropertyChanged("Var1");
            }
        }
        [XmlIgnore]
        public int Var2
        {
            get { return var2; }
            set
            {
                var2 = value;
                OnPropertyChanged("Var2");
            }
        }

        [XmlIgnore]
        public int Var3
        {
            get { return var3; }
            set
            {
                var3 = value;
                OnPropertyChanged("Var3");
            }
        }

        [XmlIgnore]
        public int Var4
        {
            get { return var4; }
            set
            {
                var4 = value;
                OnPropertyChanged("Var4");
            }
        }

        [XmlIgnore]
        public int Var5
        {
            get { return var5; }
            set
            {
                var5 = value;
                OnPropertyChanged("Var5");
            }
        }

        [XmlIgnore]
        public int Var6
        {
            get { return var6; }
            set
            {
                var6 = value;
                OnPropertyChanged("Var6");
            }
        }

        [XmlIgnore]
        public int Var7
        {
            get { return var7; }
            set
            {
                var7 = value;
                OnPropertyChanged("Var7");
            }
        }
        [XmlIgnore]
        public int Var8
        {
            get { return var8; }
            set
            {
                var8 = value;
                OnPropertyChanged("Var8");
            }
        }

        [XmlIgnore]
        public int Var9
        {
            get { return var9; }
            set
            {
                var9 = value;
                OnPropertyChanged("Var9");
            }
        }

        [XmlIgnore]
        public int Var10
        {
            get { return var10; }
            set
            {
                var10 = value;
                OnPropertyChanged("Var10");
            }
        }

        [XmlIgnore]
        public string Vars1
        {
            get { return vars1; }
            set
            {
                vars1 = value;
                OnPropertyChanged("Vars1");
            }
        }

        [XmlIgnore]
        public string Vars2
        {
            get { return vars2; }
            set
            {
                vars2 = value;
                OnPropertyChanged("Vars2");
            }
        }

        [XmlIgnore]
        public string Vars3
        {
            get { return vars3; }
            set
            {
                vars3 = value;
                OnPropertyChanged("Vars3");
            }
        }


        [XmlIgnore]
        public string Vars4
        {
            get { return vars4; }
            set
            {
                vars4 = value;
                OnPropertyChanged("Vars4");
            }
        }
        [XmlIgnore]
        public string Vars5
        {
            get { return vars5; }
            set
            {
                vars5 = value;
                OnPropertyChanged("Vars5");
            }
        }

        [XmlIgnore]
        public string Vars6
        {
            get { return vars6; }
            set
            {
                vars6 = value;
                OnPropertyChanged("Vars6");
            }
        }

        [XmlIgnore]
        public string Vars7
        {
            get { return vars7; }
            set
            {
                vars7 = value;
                OnPropertyChanged("Vars7");
            }
        }
        [XmlIgnore]
        public string Vars8
        {
            get { return vars8; }
            set
            {
                vars8 = value;
                OnPropertyChanged("Vars8");
            }
        }

        [XmlIgnore]
        public string Vars9
        {
            get { return vars9; }
            set
            {
                vars9 = value;
                OnPropertyChanged("Vars9");
            }
        }
        [XmlIgnore]
        public string Vars10
        {
            get { return vars10; }
            set
            {
                vars10 = value;
                OnPropertyChanged("Vars10");
            }
        }

        #endregion


        /// <summary>
        /// notVisible, heritage and modeBDD are not set and default to false, false and 0, and
        /// copyEnregs stays null. enregs starts as an empty list rather than null, so copie can
        /// read its Count on a freshly built object.
        /// </summary>
        public TELREVEXTemplateDefField()
        {
            this.type = 0; this.templateNum = 0; 
            title = "";
            source = "";

            enregs = new List<TELREVEXTemplateEnreg>();
            this.curEnreg = 0;
            this.nbreEnreg = 0;

            var1 = 0;
            var2 = 0;
            var3 = 0;
            var4 = 0;
            var5 = 0;
            var6 = 0;
            var7 = 0;
            var8 = 0;
            var9 = 0;
            var10 = 0;
            vars1 = "";
            vars2 = "";
            vars3 = "";
            vars4 = "";
            vars5 = "";
            vars6 = "";
            vars7 = "";
            vars8 = "";
            vars9 = "";
            vars10 = "";
        }

        /// <summary>
        /// Because the implementation is explicit, it is reached only through IComparable, for
        /// example by List.Sort or Array.Sort. It returns -1, 0 or 1 by templateNum: with this at 2
        /// and obj at 5 the result is -1, so this sorts first. obj must be a
        /// TELREVEXTemplateDefField: another type throws InvalidCastException, and null throws
        /// NullReferenceException when templateNum is read.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            // c'est templateNum qui compte
            TELREVEXTemplateDefField t = (TELREVEXTemplateDefField)obj;

            if (t.templateNum > templateNum) return -1;
            if (t.templateNum < templateNum) return 1;
            return 0;
        }

        /// <summary>
        /// Returns an independent definition. Scalar fields and string references are copied, and
        /// each record in enregs is duplicated through its own copie in the same order, so editing
        /// a record in the copy leaves this definition untouched.
        /// </summary>
        public TELREVEXTemplateDefField copie()
        {
            TELREVEXTemplateDefField res = new TELREVEXTemplateDefField();
            
            // les attributs
            res.type = this.type;
            // notVisible and heritage are copied with the other attributes.
            res.notVisible = this.notVisible;
            res.heritage = this.heritage;
            res.title = this.title;
            res.templateNum = this.templateNum;
            res.source = this.source;

            res.var1 = this.var1;
            res.var2 = this.var2;
            res.var3 = this.var3;
            res.var4 = this.var4;
            res.var5 = this.var5;
            res.var6 = this.var6;
            res.var7 = this.var7;
            res.var8 = this.var8;
            res.var9 = this.var9;
            res.var10 = this.var10;

            res.vars1 = this.vars1;
            res.vars2 = this.vars2;
            res.vars3 = this.vars3;
            res.vars4 = this.vars4;
            res.vars5 = this.vars5;
            res.vars6 = this.vars6;
            res.vars7 = this.vars7;
            res.vars8 = this.vars8;
            res.vars9 = this.vars9;
            res.vars10 = this.vars10;

            res.modeBDD = this.modeBDD;

            // The counters are copied as plain numbers, so the copy points at the same record
            // position as this definition.
            res.curEnreg = this.curEnreg;
            res.nbreEnreg = this.nbreEnreg;

            // pas la copyEnregs qui ne servira du'a l'editeur

            if (this.enregs.Count > 0)
                for (int i = 0; i < this.enregs.Count; i++)
                    res.enregs.Add(this.enregs[i].copie());
            return res;
        }
    }
}
