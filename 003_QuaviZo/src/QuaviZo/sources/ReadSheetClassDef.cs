/*
 * Bindable data classes for categories, field definitions and per-record field values, each of
 * which raises PropertyChanged from every setter. The state lives in public underscore fields,
 * while the matching properties are marked XmlIgnore, so XmlSerializer writes each value once
 * under the field's name. Champs keeps per-user rights and two forbid flags packed in its paramSEI
 * string: putArgument unpacks argument slots 4 and 5, and faitArgument packs them back. Those
 * unpacked members are XmlIgnore, so putArgument has to run after loading and faitArgument before
 * saving for rights to survive serialization. IDRensItem stores one value as a string, date or
 * number and reaches its Champs for list lookups.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Xml;
using QuaviZo.sources;

namespace QuaviZo.sources
{
    [System.Reflection.Obfuscation(Exclude = true)]
    public class rensCategory : System.ComponentModel.INotifyPropertyChanged
    {

        /// <summary>
        /// Fixed ten-slot integer and string buffers, set to 0 and "" by the constructor; as public
        /// fields without XmlIgnore they are serialized with the category.
        /// </summary>
        public int[] _bufVX = new int[10];
        public string[] _bufSX = new string[10];

        /// <summary>
        /// Each notifying property below writes its backing field and then raises PropertyChanged
        /// with its own name; assigning the field directly, as the constructor does, raises
        /// nothing.
        /// </summary>
        public int _compteur;
        [System.Xml.Serialization.XmlIgnore]
        public int compteur
        {
            get { return _compteur; }
            set
            {
                _compteur = value;
                OnPropertyChanged("compteur");
            }
        }

 
        public int _catNum;
        [System.Xml.Serialization.XmlIgnore]
        public int catNum
        {
            get { return _catNum; }
            set
            {
                _catNum = value;
                OnPropertyChanged("catNum");
            }
        }

        public int _catColor;
        [System.Xml.Serialization.XmlIgnore]
        public int catColor
        {
            get { return _catColor; }
            set
            {
                _catColor = value;
                OnPropertyChanged("catColor");
            }
        }

        public int _catOrder;
        [System.Xml.Serialization.XmlIgnore]
        public int catOrder
        {
            get { return _catOrder; }
            set
            {
                _catOrder = value;
                OnPropertyChanged("catOrder");
            }
        }
         
        public string _catName;
        [System.Xml.Serialization.XmlIgnore]
        public string catName
        {
            get { return _catName; }
            set
            {
                _catName = value;
                OnPropertyChanged("catName");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no handler is attached the event is null and the call does nothing, so setters can
        /// run before any binding exists.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public rensCategory()
        {
            _compteur = 0;
            _catNum = 0;
            _catName = "";
            _catColor = 0;
            _catOrder = 0;
            for (int i = 0; i < 10; i++)
            {
                _bufVX[i] = 0;
                _bufSX[i] = "";
            }
        }




    }
    /// <summary>
    /// Field definition built on basicParametersClass; paramSEI is the persisted form of the rights
    /// list and forbid flags, which exist in memory only after putArgument.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class Champs: basicParametersClass, System.ComponentModel.INotifyPropertyChanged
    {
        public string paramSEI;
        /// <summary>
        /// Bit 1 of argument slot 5; set by putArgument and folded back into paramSEI by
        /// faitArgument.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool _forbidOpen;
        /// <summary>
        /// Bit 2 of argument slot 5, handled the same way as _forbidOpen.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool _forbidModify;


        /// <summary>
        /// Per-user rights unpacked from slot 4, one SElementRights per userID:right pair; the
        /// constructor starts it empty rather than null, so faitArgument can count it.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<SElementRights> _slRightL;
        [System.Xml.Serialization.XmlIgnore]
        public List<SElementRights> slRightL
        {
            get { return _slRightL; }
            set
            {
                _slRightL = value;
                OnPropertyChanged("slRightL");
            }
        }



        public int _CompteurNomsChamps;
        [System.Xml.Serialization.XmlIgnore]
        public int CompteurNomsChamps
        {
            get { return _CompteurNomsChamps; }
            set
            {
                _CompteurNomsChamps = value;
                OnPropertyChanged("CompteurNomsChamps");
            }
        }

        public int _typeChamp;
        [System.Xml.Serialization.XmlIgnore]
        public int typeChamp
        {
            get { return _typeChamp; }
            set
            {
                _typeChamp = value;
                OnPropertyChanged("typeChamp");
            }
        }

        public int _ordreChamp;
        [System.Xml.Serialization.XmlIgnore]
        public int ordreChamp
        {
            get { return _ordreChamp; }
            set
            {
                _ordreChamp = value;
                OnPropertyChanged("ordreChamp");
            }
        }
        public int _recherche;
        [System.Xml.Serialization.XmlIgnore]
        public int recherche
        {
            get { return _recherche; }
            set
            {
                _recherche = value;
                OnPropertyChanged("recherche");
            }
        }
        public int _dupliquer;
        [System.Xml.Serialization.XmlIgnore]
        public int dupliquer
        {
            get { return _dupliquer; }
            set
            {
                _dupliquer = value;
                OnPropertyChanged("dupliquer");
            }
        }
        public int _typeCategorieID;
        [System.Xml.Serialization.XmlIgnore]
        public int typeCategorieID
        {
            get { return _typeCategorieID; }
            set
            {
                _typeCategorieID = value;
                OnPropertyChanged("typeCategorieID");
            }
        }
        public int _format;
        [System.Xml.Serialization.XmlIgnore]
        public int format
        {
            get { return _format; }
            set
            {
                _format = value;
                OnPropertyChanged("format");
            }
        }
        public string _descriptionChamp;
        [System.Xml.Serialization.XmlIgnore]
        public string descriptionChamp
        {
            get { return _descriptionChamp; }
            set
            {
                _descriptionChamp = value;
                OnPropertyChanged("descriptionChamp");
            }
        }
      
        public string _nomChamp;
        [System.Xml.Serialization.XmlIgnore]
        public string nomChamp
        {
            get { return _nomChamp; }
            set
            {
                _nomChamp = value;
                OnPropertyChanged("nomChamp");
            }
        }

        /// <summary>
        /// List definition that IDRensItem.rensNumSelected uses to map stored counters to list
        /// positions; it is null by default, and that lookup then falls back to 0.
        /// </summary>
        public RensListeDef _listeDef;
        [System.Xml.Serialization.XmlIgnore]
        public RensListeDef listeDef
        {
            get { return _listeDef; }
            set
            {
                _listeDef = value;
                OnPropertyChanged("listeDef");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        public Champs()
        {
            _CompteurNomsChamps = 0;
            _typeChamp = 0;
            _ordreChamp = 0;
            _descriptionChamp = "";
            _nomChamp = "";
            _recherche = 0;
            _dupliquer = 0;
            _typeCategorieID = 0;
            _format = 0;
            _listeDef = null;
            paramSEI = "";
            _slRightL = new List<SElementRights>();
            _forbidOpen = false;
            _forbidModify = false;
        }
       
        /// <summary>
        /// Rebuilds the rights list and flags from paramSEI, discarding whatever they held; with a
        /// null or empty paramSEI they simply stay empty and false.
        /// </summary>
        public void putArgument()
        {
            _slRightL = new List<SElementRights>();
            _forbidOpen = false;
            _forbidModify = false;

            if (paramSEI != null && paramSEI != "")
            {
                // Slot 4 is a comma-separated list of userID:right pairs; for example "12:3,15:1"
                // yields two entries, (12, 3) and (15, 1).
                string arg = getArgument(paramSEI, 4);
                if (arg != "")
                {
                    int place;
                    string slRight;
                    string id;
                    while (arg != "")
                    {
                        place = arg.IndexOf(',');
                        if (place != -1)
                        {
                            slRight = arg.Substring(0, place);
                            arg = arg.Substring(place + 1);
                        }
                        else
                        {
                            slRight = arg;
                            arg = "";
                        }
                        // A piece without ':' is skipped silently; a piece with non-numeric parts
                        // makes int.Parse throw out of putArgument, leaving the list partly
                        // filled.
                        place = slRight.IndexOf(':');
                        if(place!=-1)
                        {
                             id = slRight.Substring(place + 1);
                            slRight = slRight.Substring(0, place);
                            int userID = int.Parse(slRight);
                            int idPos = int.Parse(id);
                            SElementRights el = new SElementRights();
                            el._userID = userID;
                            el._right = idPos;
                            _slRightL.Add(el);
                        }
                    }


                }
                // Slot 5 is a bitmask: "3" sets both flags, "2" sets only _forbidModify, and an
                // empty slot leaves both false.
                arg = getArgument(paramSEI, 5);
                if (arg != "")
                {
                    int moi = int.Parse(arg);
                    if ((moi & 1)==1) _forbidOpen = true;
                    if ((moi & 2)==2) _forbidModify = true;

                }



            }
        }

        /// <summary>
        /// Inverse of putArgument. Starting from an empty paramSEI drops any other argument slots
        /// it held, and slots 4 and 5 are written only when there is something to store, so no
        /// rights and no flags give an empty paramSEI.
        /// </summary>
        public void faitArgument()
        {
            paramSEI = "";
            if (_slRightL.Count != 0)
            {
                string slRight = "";
                for (int i = 0; i < _slRightL.Count; i++)
                {
                    if (slRight != "") slRight += ",";
                    // Produces userID:right pairs joined by commas, the exact layout that
                    // putArgument splits.
                    slRight += _slRightL[i]._userID.ToString() + ":" + _slRightL[i]._right.ToString();
                }
                paramSEI = addArgument(paramSEI, 4, slRight);
            }
            int val = 0;
            if (_forbidOpen) val += 1;
            if (_forbidModify) val += 2;
            if (val != 0)
                paramSEI = addArgument(paramSEI, 5, val.ToString());
        }
    }
    /// <summary>
    /// Value of one field for one record, held in three slots (a string, a date and a number)
    /// alongside the field's number and order and a link to its Champs definition.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class IDRensItem : System.ComponentModel.INotifyPropertyChanged
    {

        public int _numIDRensItem;
        public int _numIDRens;
        public int _typeChamp;
        public int _numeroChamp;
        public int _ordreChamp;
        public string _rensString;
        public DateTime _rensDate;
        public int _rensNum;

        /// <summary>
        /// Public field without XmlIgnore, so XmlSerializer writes the linked Champs inside each
        /// item; its paramSEI goes with it, its rights list does not.
        /// </summary>
        public Champs _champs;




        /// <summary>
        /// Starts true through its initializer and is not serialized.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public bool _edit = true;
        [System.Xml.Serialization.XmlIgnore]
        public bool edit
        {
            get { return _edit; }
            set
            {
                _edit = value;
                OnPropertyChanged("edit");
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public DateTime rensDate
        {
            get { return _rensDate; }
            set
            {
                _rensDate = value;
                OnPropertyChanged("rensDate");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public Champs champs
        {
            get { return _champs; }
            set
            {
                _champs = value;
                OnPropertyChanged("champs");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int numIDRensItem
        {
            get { return _numIDRensItem; }
            set
            {
                _numIDRensItem = value;
                OnPropertyChanged("numIDRensItem");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int numIDRens
        {
            get { return _numIDRens; }
            set
            {
                _numIDRens = value;
                OnPropertyChanged("numIDRens");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int numeroChamp
        {
            get { return _numeroChamp; }
            set
            {
                _numeroChamp = value;
                OnPropertyChanged("numeroChamp");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int ordreChamp
        {
            get { return _ordreChamp; }
            set
            {
                _ordreChamp = value;
                OnPropertyChanged("ordreChamp");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public int rensNum
        {
            get { return _rensNum; }
            set
            {
                _rensNum = value;
                OnPropertyChanged("rensNum");
            }
        }
        /// <summary>
        /// Translates between the counter stored in _rensNum and a position in
        /// listeDef.m_RensListe.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public int rensNumSelected
        {
            get
            {
                try
                {
                    if (_champs.listeDef.m_RensListe != null && _champs.listeDef.m_RensListe.Count > 0)
                    {
                        // A zero counter means unset, so the list's _defaultValue is looked up
                        // instead when it is nonzero.
                        int compteur = _rensNum;
                        if (compteur == 0)
                        {
                            if (_champs.listeDef._defaultValue != 0)
                            {
                                compteur = _champs.listeDef._defaultValue;
                            }
                        }
                        int count = _champs.listeDef.m_RensListe.Count;
                        // Example: with counters 5, 8, 12, a _rensNum of 8 returns 1, and a
                        // _rensNum of 0 with default 12 returns 2. No match, an empty or null
                        // list, or a null _champs or listeDef (caught by the empty catch) all
                        // return 0, the first position.
                        for (int i = 0; i < count; i++)
                        {
                            if (_champs.listeDef.m_RensListe[i]._compteur == compteur)
                            {
                                return i;
                            }
                        }
                    }
                }
                catch
                { // ignored
                }
                return 0;
            }
            // Stores the counter found at the given position, so index 2 in the list above stores
            // 12; an out-of-range index, an empty list or any exception stores 0 instead. Only
            // "rensNumSelected" is raised, not "rensNum".
            set
            {
                try
                {
                    int listeIndex = value;
                    if (_champs.listeDef.m_RensListe != null && _champs.listeDef.m_RensListe.Count > 0)
                    {
                        int count = _champs.listeDef.m_RensListe.Count;
                        if (listeIndex >= 0 && listeIndex < count)
                        {
                            _rensNum = _champs.listeDef.m_RensListe[listeIndex]._compteur;
                            OnPropertyChanged("rensNumSelected");
                            return;
                        }
                    }
                }
                catch
                { // ignored
                }
                _rensNum = 0;
                OnPropertyChanged("rensNumSelected");
            }
        }
        [System.Xml.Serialization.XmlIgnore]
        public string rensString
        {
            get { return _rensString; }
            set
            {
                _rensString = value;
                OnPropertyChanged("rensString");
            }
        }

        /// <summary>
        /// Views _rensString as a ';'-separated list built fresh on each get, so adding to the
        /// returned list does not change the item; assign a whole list or use AddRensListeStrings
        /// instead.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public List<string> rensListeStrings
        {
            get
            {
                List<string> sl = new List<string>();
                if (_rensString != null && _rensString != "")
                {
                    string p = _rensString;
                    while (p != null && p != "")
                    {
                        // Example: "a;;b" gives "a", "", "b", while "a;b;" gives only "a" and "b",
                        // because the loop stops on the empty remainder after the last ';'.
                        int pos = p.IndexOf(';', 0);
                        if (pos != -1)
                        {
                            sl.Add(p.Substring(0, pos));
                            p = p.Substring(pos + 1);
                        }
                        else if (p != null && p != "")
                        {
                            sl.Add(p);
                            break;
                        }
                        else break;
                    }
                }
                return sl;
            }
            // Joins the elements with ';', so ["a", "b"] becomes "a;b"; a null or empty list gives
            // an empty string.
            set
            {
                List<string> sl = value;
                if (sl == null || sl.Count == 0) _rensString = "";
                else
                {
                    _rensString = "";
                    for (int i = 0; i < sl.Count; i++)
                    {
                        if (_rensString != "") _rensString += ";" + sl[i];
                        else _rensString = sl[i];
                    }
                }
                OnPropertyChanged("rensListeStrings");
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Fields are set directly, so construction raises no notifications; _rensDate starts at a
        /// fixed 1900 date rather than DateTime.MinValue.
        /// </summary>
        public IDRensItem()
        {
            _numIDRensItem = 0;
            _numIDRens = 0;
            _numeroChamp = 0;
            _ordreChamp = 0;
            _rensString = "";
            _rensDate = new DateTime(1900, 1, 1);
            _rensNum = 0;
            _champs = null;
            _mode = 0;



        }
        /// <summary>
        /// Equality on the stored value fields; _champs, _edit and _mode are not compared, and a
        /// null argument returns false.
        /// </summary>
        public bool compare(IDRensItem idr)
        {
            bool ret = true;
            if (idr == null) return false;

            if (_numIDRensItem != idr._numIDRensItem) return false;
            if (_numIDRens != idr._numIDRens) return false;
            if (_typeChamp != idr._typeChamp) return false;
            if (_numeroChamp != idr._numeroChamp) return false;
            if (_ordreChamp != idr._ordreChamp) return false;
            if (_rensString != idr._rensString)
            {
                // On a string mismatch this item's own text is normalised in place from \r\n to \n
                // and compared again, so the call can change _rensString. Only this side is
                // normalised, so the texts match only when idr already uses \n endings.
                _rensString = _rensString.Replace("\r\n", "\n");
                if (_rensString != idr._rensString) return false;
            }
            if (_rensDate != idr._rensDate) return false;
            if (_rensNum != idr._rensNum) return false;
            return ret;
        }

        public int _mode;

        /// <summary>
        /// Appends one entry after a ';' separator, or makes it the only entry when the string is
        /// empty; a value that itself contains ';' reads back as several entries.
        /// </summary>
        public void AddRensListeStrings(string s)
        {
            if (_rensString == null || _rensString == "")
            {
                _rensString = s;
            }
            else
                _rensString += ";" + s;
        }

        /// <summary>
        /// Rebuilds _rensString without the entry at zero-based index num, splitting on ';' the
        /// same way rensListeStrings does.
        /// </summary>
        public void RemoveRensListeStrings(int num)
        {
            if (_rensString != null && _rensString != "")
            {
                int c = 0;
                string p = _rensString;
                _rensString = "";

                while (p != null && p != "")
                {
                    int pos = p.IndexOf(';', 0);
                    if (pos != -1)
                    {
                        if (c != num)
                        {
                            if (_rensString != "")
                            {
                                _rensString += ";" + p.Substring(0, pos);
                            }
                            else
                                _rensString = p.Substring(0, pos);
                        }

                        p = p.Substring(pos + 1);


                    }
                    else if (p != null && p != "")
                    {
                        if (c != num)
                        {
                            if (_rensString != "")
                            {
                                _rensString += ";" + p;
                            }
                            else
                                _rensString = p;
                        }

                        break;
                    }
                    else break;
                    // c counts the entries split off so far; for example, "a;b;c" with num 1 keeps
                    // "a", skips "b", keeps "c" and leaves "a;c".
                    c++;
                }


            }
        }
    }
}
