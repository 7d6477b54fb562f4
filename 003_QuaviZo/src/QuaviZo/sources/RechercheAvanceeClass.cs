/*
 * Defines the data shapes of an advanced search. RecherchePourDataGrid is a grid row whose ten
 * numbered properties per kind read from four parallel arrays sized by initialiseDatas.
 * RechercheElementRes and RechercheElementResColumn are plain result records.
 * RechercheElementInfoT is a plain criterion. RechercheElementInfo is a bindable criterion whose
 * myBool, mySort and myAndOr present int fields holding -1 or 0 as checkboxes. A row must go
 * through initialiseDatas before its arrays hold anything, and until then its getters return
 * defaults.
 */
using System;
using System.Web;
using System.ComponentModel;
using Microsoft.SharePoint.Client;

namespace QuaviZo.sources
{
    /// <summary>
    /// num, mybool, datas and mdate are parallel arrays of length numCols, and column k of the row
    /// is read through num k, bool k, datas k and mdate k. Only columns 0 to 9 have properties, so
    /// with initialiseDatas(12) columns 10 and 11 are stored but not exposed.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RecherchePourDataGrid : INotifyPropertyChanged
    {
        public MediaItems _mi;
        public int[] num;
        public bool[] mybool;
        public string[] datas;
        public DateTime[] mdate;
        /// <summary>
        /// numCols is the bound that every indexed getter checks before touching an array, and
        /// initialiseDatas sets it to the length it gives all four arrays.
        /// </summary>
        public int numCols;

        //---------------------
        [field: NonSerializedAttribute]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Finds the property by its exact public name through TypeDescriptor, so an unknown name
        /// gives a null descriptor and nothing happens. The comparison uses object.Equals, so
        /// setting a boxed 3 over an existing 3 neither writes nor notifies. Writing num0 or any
        /// other numbered property goes through its empty setter, so the arrays keep their values
        /// and only the notification is raised.
        /// </summary>
        public void SetPropertyValue(string propertyName, object value)
        {
            PropertyDescriptor descriptor = TypeDescriptor.GetProperties(this)[propertyName];
            if (descriptor != null && !object.Equals(descriptor.GetValue(this), value))
            {
                descriptor.SetValue(this, value);
                this.OnPropertyChanged(propertyName);
            }
        }

        //---------------
        [System.Xml.Serialization.XmlIgnore]
        public MediaItems mi { get { return _mi; } set { _mi = value; OnPropertyChanged("mi"); } }

        /// <summary>
        /// Each numbered getter returns element k only when numCols is greater than k. For example,
        /// after initialiseDatas(3), num2 reads num[2] while num3 returns 0 without indexing.
        /// Before initialiseDatas, numCols is 0, so the still-null arrays are never read. The
        /// setters are empty, so values change only through the array fields.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int num0 {
            get { if (numCols > 0) return num[0]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num1
        {
            get { if (numCols > 1) return num[1]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num2
        {
            get { if (numCols > 2) return num[2]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num3
        {
            get { if (numCols > 3) return num[3]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num4
        {
            get { if (numCols > 4) return num[4]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num5
        {
            get { if (numCols > 5) return num[5]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num6
        {
            get { if (numCols > 6) return num[6]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num7
        {
            get { if (numCols > 7) return num[7]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num8
        {
            get { if (numCols > 8) return num[8]; else return 0; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int num9
        {
            get { if (numCols > 9) return num[9]; else return 0; }
            set {  }
        }

        //-----------------------------------------
        [System.Xml.Serialization.XmlIgnore]
        public bool bool0
        {
            get { if (numCols > 0) return mybool[0]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool1
        {
            get { if (numCols > 1) return mybool[1]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool2
        {
            get { if (numCols > 2) return mybool[2]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool3
        {
            get { if (numCols > 3) return mybool[3]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool4
        {
            get { if (numCols > 4) return mybool[4]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool5
        {
            get { if (numCols > 5) return mybool[5]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool6
        {
            get { if (numCols > 6) return mybool[6]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool7
        {
            get { if (numCols > 7) return mybool[7]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool8
        {
            get { if (numCols > 8) return mybool[8]; else return false; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public bool bool9
        {
            get { if (numCols > 9) return mybool[9]; else return false; }
            set {  }
        }

        //-------------------------------------------------
        [System.Xml.Serialization.XmlIgnore]
        public string datas0
        {
            get { if (numCols > 0) return datas[0]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas1
        {
            get { if (numCols > 1) return datas[1]; else return ""; }
            set { }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas2
        {
            get { if (numCols > 2) return datas[2]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas3
        {
            get { if (numCols > 3) return datas[3]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas4
        {
            get { if (numCols > 4) return datas[4]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas5
        {
            get { if (numCols > 5) return datas[5]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas6
        {
            get { if (numCols > 6) return datas[6]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas7
        {
            get { if (numCols > 7) return datas[7]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas8
        {
            get { if (numCols > 8) return datas[8]; else return ""; }
            set {  }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string datas9
        {
            get { if (numCols > 9) return datas[9]; else return ""; }
            set {  }
        }

        //---------------------------------------------
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate0 { get { if (numCols > 0) return mdate[0]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate1 { get { if (numCols > 1) return mdate[1]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate2 { get { if (numCols > 2) return mdate[2]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate3 { get { if (numCols > 3) return mdate[3]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate4 { get { if (numCols > 4) return mdate[4]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate5 { get { if (numCols > 5) return mdate[5]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate6 { get { if (numCols > 6) return mdate[6]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate7 { get { if (numCols > 7) return mdate[7]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate8 { get { if (numCols > 8) return mdate[8]; else return new DateTime(1900, 1, 1); } set { } }
        [System.Xml.Serialization.XmlIgnore]
        public DateTime mdate9 { get { if (numCols > 9) return mdate[9]; else return new DateTime(1900, 1, 1); } set { } }

        //------------------------------------
        public void initialiseDatas(int col)
        {
            numCols = col;
            num = new int[col];
            mybool = new bool[col];
            datas = new string[col];
            mdate = new DateTime[col];
            // The loop matters for datas and mdate: a new string array holds null and a new
            // DateTime array holds DateTime.MinValue, whereas num and mybool already start at 0
            // and false.
            for(int i=0;i<col;i++)
            {
                num[i] = 0;
                mybool[i] = false;
                datas[i] = "";
                mdate[i] = new DateTime(1900, 1, 1);
            }
        }
    }

    //-------------------------------------------------
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RechercheElementResColumn
    {
        public int id;
        public int numQuery;
        public int type; // 0 est un numéro , 1 est un booleen, 2 est une date
        public int valNum;
        public string valString = "";
        public DateTime valDate;

    }

    /// <summary>
    /// One result row: an id and its columns, with columns null until something assigns the array.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RechercheElementRes
    {
        public int id;
        public RechercheElementResColumn[] columns;
    }
    //-------------------------------------------------
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RechercheElementInfoT
    {
        public int numeroChamp;
        public int type;
        public string myQuery = "";
        public int sort;
        public int andOr;
    }

    /// <summary>
    /// Bindable criterion. Its properties are XmlIgnore, so XmlSerializer writes the underscore
    /// fields. _dt starts at the moment of construction.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RechercheElementInfo : INotifyPropertyChanged
    {
        public DateTime _dt = System.DateTime.Now;
        public string _textToSearch = "";
        //  i = numero de champ recherché
        //  critere =
        //  0 -> contient le mot indiqué en recherche
        //  1 -> commence par le mot indiqué
        //  2 -> termine par le mot indiqué
        //  3 -> est égal au mot indiqué
        //  -------------
        //  type = 
        //  -1 tous les types de champs
        //  0 text
        //  1 booleen
        //  2 date
        //  3 famille
        //  4 rens

        public Champs _mChamps;
        public int _critere;
        public int _type;
        public int _categorie;
        public RensListe _rens;
        /// <summary>
        /// _numToSearch, _sort and _andOr are ints that myBool, mySort and myAndOr read as flags:
        /// -1 means true and any other value means false.
        /// </summary>
        public int _numToSearch = 0;
        public int _sort = 0;
        public int _andOr = 0;


        [System.Xml.Serialization.XmlIgnore]
        public int critere { get { return _critere; } set { _critere = value; OnPropertyChanged("critere"); } }
        /// <summary>
        /// Reads true only when _numToSearch is exactly -1. Setting true writes -1 and setting
        /// false writes 0, so a stored 5 reads false and becomes 0 on a false assignment. The event
        /// names myBool, not the field.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool myBool
        {
            get
            {
                bool toOut = false;
                if (_numToSearch == -1)
                    toOut = true;
                return toOut;
            }
            set
            {
                _numToSearch = 0;
                try
                {
                    if (value == true)
                        _numToSearch = -1;
                }
                catch
                {
                }
                 OnPropertyChanged("myBool");
                
            }
        }
        /// <summary>
        /// Same -1/0 mapping as myBool, applied to _sort, with the event named mySort.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool mySort
        {
            get
            {
                bool toOut = false;
                if (_sort == -1)
                    toOut = true;
                return toOut;
            }
            set
            {
                _sort = 0;
                try
                {
                    if (value == true)
                        _sort = -1;
                }
                catch
                {
                }
                OnPropertyChanged("mySort");

            }
        }

        /// <summary>
        /// Same -1/0 mapping as myBool, applied to _andOr, with the event named myAndOr.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool myAndOr
        {
            get
            {
                bool toOut = false;
                if (_andOr == -1)
                    toOut = true;
                return toOut;
            }
            set
            {
                _andOr = 0;
                try
                {
                    if (value == true)
                        _andOr = -1;
                }
                catch
                {
                }
                OnPropertyChanged("myAndOr");

            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public int categorie { get { return _categorie; } set { _categorie = value; OnPropertyChanged("categorie"); } }

        [System.Xml.Serialization.XmlIgnore]
        public int type { get { return _type; } set { _type = value; OnPropertyChanged("type"); } }
        [System.Xml.Serialization.XmlIgnore]
        public Champs mChamps { get { return _mChamps; } set { _mChamps = value; OnPropertyChanged("mChamps"); } }

        [System.Xml.Serialization.XmlIgnore]
        public RensListe rens { get { return _rens; } set { _rens = value; OnPropertyChanged("rens"); } }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime dt { get { return _dt; } set { _dt = value; OnPropertyChanged("dt"); } }

        [System.Xml.Serialization.XmlIgnore]
        public string textToSearch { get { return _textToSearch; } set { _textToSearch = value; OnPropertyChanged("textToSearch"); } }

        //-------------
        [field: NonSerializedAttribute]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
