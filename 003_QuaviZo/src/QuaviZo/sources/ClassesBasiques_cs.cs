/*
 * Defines the schedule data model and its layout helpers. A Schedule owns a list of SElement
 * entries with start and end times, and each SElement owns SEItem entries that reference media
 * item IDs and per-user rights. SEItem and SElement pack optional settings into one string of
 * "key,value" pairs joined by '¤', written by faitArgument through addArgument; SEItem reads its
 * own string back with getArgument in metArgument. hourBlock turns an element's times into pixel
 * top and height on a day grid scaled by ScheduleSettings, while hourBlockList keeps blocks
 * ordered by start and answers index lookups. The compare methods give field-by-field equality
 * over persisted fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;

namespace QuaviZo.sources
{	// Programmation ==============================================================
	/// <summary>
	/// One item inside an SElement. Fields without [XmlIgnore] are persisted. _uneFois and _var1 to
	/// _var5 exist only at runtime: metArgument parses them from _paramSEI, and faitArgument writes
	/// them back.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
    public class SEItem : INotifyPropertyChanged
	{ 
		public int CompteurSEI;
		public int SEID;
		public int MediaItemID;
		public int typeSEI;
		public int order; 

        [XmlIgnore]
        public bool lie;

        [XmlIgnore]
        public bool _uneFois;
        [XmlIgnore]
        public int _var1;
        [XmlIgnore]
        public int _var2;
        [XmlIgnore]
        public int _var3;
        [XmlIgnore]
        public int _var4;
        [XmlIgnore]
        public int _var5;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event with a null sender. The string overload below passes this instead, so
        /// handlers using this overload cannot rely on the sender.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs ea)
        {
            if (PropertyChanged != null) PropertyChanged(null, ea);
        }
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

        }

        /// <summary>
        /// Both strings are persisted as-is. compare treats them as plain strings, so identical
        /// settings written in a different key order count as a difference.
        /// </summary>
        public string _condSEI = "";
        public string _paramSEI = "";

		public int _duration;


        /// <summary>
        /// Runtime-only values that copieSEItem does not copy and compare does not check.
        /// </summary>
        [XmlIgnore]
        public int startTime;
        [XmlIgnore]
        public int scheduleLevel;
        [XmlIgnore]
        public int diffuseurID;

        public SEItem()
        {
            CompteurSEI = 0;
            startTime = 0;
            _duration = 0;
            _condSEI = "";
        }

        /// <summary>
        /// Copies the persisted fields, then calls metArgument so the copy's runtime values are
        /// parsed from _paramSEI. Any _var values on this item that were changed but not yet packed
        /// by faitArgument are therefore not carried over. lie, startTime, scheduleLevel and
        /// diffuseurID stay at their defaults.
        /// </summary>
        public SEItem copieSEItem()
        {
            SEItem se = new SEItem();
            se.CompteurSEI = CompteurSEI;
            se.MediaItemID = MediaItemID;
            se.SEID = SEID;
            se.typeSEI = typeSEI;
            se.order = order;
            se._duration = _duration;
            se._condSEI = _condSEI;
            se._paramSEI = _paramSEI;
            se.metArgument();

            return se;
        }

        /// <summary>
        /// Clears all six runtime values, then reads keys 1 to 6. Any non-empty text at key 1 sets
        /// _uneFois. Keys 2 to 6 are parsed as integers, and a value that fails to parse silently
        /// leaves 0. Example: "1,1¤3,20" gives _uneFois true, _var2 = 20, and everything else 0.
        /// </summary>
        public void metArgument()
        {
            _uneFois = false;
            _var1 = 0;
            _var2 = 0;
            _var3 = 0;
            _var4 = 0;
            _var5 = 0;
            if (_paramSEI != null && _paramSEI != "")
            {
                string sa = getArgument(_paramSEI, 1);
                if (sa !="") _uneFois = true;

                sa = getArgument(_paramSEI, 2);
                if (sa != "")
                {
                    try
                    {
                        _var1 = System.Int32.Parse(sa);
                    }
                    catch
                    {
                    }
                }
                sa = getArgument(_paramSEI, 3);
                if (sa != "")
                {
                    try
                    {
                        _var2 = System.Int32.Parse(sa);
                    }
                    catch
                    {
                    }
                }
                sa = getArgument(_paramSEI, 4);
                if (sa != "")
                {
                    try
                    {
                        _var3 = System.Int32.Parse(sa);
                    }
                    catch
                    {
                    }
                }
                sa = getArgument(_paramSEI, 5);
                if (sa != "")
                {
                    try
                    {
                        _var4 = System.Int32.Parse(sa);
                    }
                    catch
                    {
                    }
                }
                sa = getArgument(_paramSEI, 6);
                if (sa != "")
                {
                    try
                    {
                        _var5 = System.Int32.Parse(sa);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value stored under key num, or "" when it is absent. Each pass reads the key
        /// between the previous '¤' and the next ','. The loop stops early once a key exceeds num,
        /// so keys must appear in ascending order. Trace for "1,1¤3,20" with num 3: key 1 is passed
        /// over, the next '¤' is at index 3, key 3 matches, and with no later '¤' the remainder
        /// "20" is returned. A non-numeric key makes Int32.Parse throw, and the catch turns that
        /// into "".
        /// </summary>
        public string getArgument(string source, int num)
        {
            int index = -1;
            int next = -1;
            int curr = -1;
            try
            {
                if (source == null || source == "") return "";
                
                do
                {
                   next = source.IndexOf(',', index + 1);
                    if (next == -1)
                        return "";
                    curr = System.Int32.Parse(source.Substring(index + 1, next - index - 1));
                    if (curr > num)
                        return "";
                    if (curr == num)
                    {
                        index = source.IndexOf('¤', next + 1);
                        if (index == -1) 
                            return source.Substring(next + 1);
                        else
                            return source.Substring(next + 1, index - next - 1);
                    }
                    index = source.IndexOf('¤', next + 1);
                }
                while (index != -1);
                return "";
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Rebuilds _paramSEI with keys in ascending order and writes only set flags and non-zero
        /// values. Running metArgument on the result restores the same values, and all-default
        /// values give "".
        /// </summary>
        public void faitArgument()
        {
            string sa = "";
            if (_uneFois)
                sa = addArgument(sa, 1, "1");
            if (_var1 != 0)
                sa = addArgument(sa, 2, _var1.ToString());
            if (_var2 != 0)
                sa = addArgument(sa, 3, _var2.ToString());
            if (_var3 != 0)
                sa = addArgument(sa, 4, _var3.ToString());
            if (_var4 != 0)
                sa = addArgument(sa, 5, _var4.ToString());
             if (_var5 != 0)
                sa = addArgument(sa, 6, _var5.ToString());
            
            _paramSEI = sa;
        }

        /// <summary>
        /// Appends "num,arg", adding a '¤' before it unless source is empty. Keys are not sorted
        /// here, so callers must add them in ascending order for getArgument to find them. A null
        /// or empty arg returns source unchanged. Example: ("1,1", 3, "20") gives "1,1¤3,20".
        /// </summary>
        public string addArgument(string source, int num, string arg)
        {
            if (source == null)
                source = "";
            if (arg == null || arg == "")
                return source;
            if (source == "")
            {
                return source + num.ToString() + "," + arg;
            }
            return source + "¤" + num.ToString() + "," + arg;
        }

        /// <summary>
        /// Compares only persisted fields and returns false at the first difference or when mi is
        /// null. Runtime values such as _var1 are ignored, so their edits show up only after
        /// faitArgument has updated _paramSEI.
        /// </summary>
        public bool compare(SEItem mi)
        {
            try
            {
                if (mi == null) return false;
                if (CompteurSEI != mi.CompteurSEI) return false;
                if (SEID != mi.SEID) return false;
                if (MediaItemID != mi.MediaItemID) return false;
                if (typeSEI != mi.typeSEI) return false;
                if (order != mi.order) return false;
                if (_condSEI != mi._condSEI) return false;
                if (_duration != mi._duration) return false;
                if (_paramSEI != mi._paramSEI) return false;
            }
            catch
            {
            }
            return true;
        }
    }

	/// <summary>
	/// One on-screen block covering an element over a time span. chercheHourBlock shows that
	/// several blocks can share one SElement, told apart by _part. The properties raise
	/// PropertyChanged, but writing the underscore fields directly does not.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
    public class hourBlock : INotifyPropertyChanged
    {
        public DateTime _start;
        public DateTime _end;
        public SElement _se;
        public int _part;
        public double _height;
        /// <summary>
        /// When this is 1, height returns the fixed ScheduleSettings.extentedHeightSchedulerElement
        /// and ignores the times.
        /// </summary>
        public int extended;
        /// <summary>
        /// top adds this value and height subtracts it, so the block's top moves while its bottom
        /// edge stays put, unless the minimum-height floor applies.
        /// </summary>
        public double _correction;

        #region properties
        public DateTime start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
                OnPropertyChanged("start");
            }
        }

        public DateTime end
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
                OnPropertyChanged("end");
            }
        }

        public SElement se
        {
            get
            {
                return _se;
            }
            set
            {
                _se = value;
                OnPropertyChanged("se");
            }
        }

        public int part
        {
            get
            {
                return _part;
            }
            set
            {
                _part = value;
                OnPropertyChanged("part");
            }
        }

        /// <summary>
        /// Pixel offset of start from ScheduleSettings.startHour. A start hour earlier than
        /// startHour is treated as the next day by adding 24 hours. The formula reduces to seconds
        /// / TimeSlot * TimeSlotSliceHeight. Example with startHour 8, TimeSlot 900 and a slice
        /// height of 20: a start at 09:30 is 5400 seconds in, which is 6 slices or 120 pixels.
        /// </summary>
        public double top
        {
            get {
                double secondsSinceStartHour;
                if (start.Hour < ScheduleSettings.startHour)
                { secondsSinceStartHour = ((start.Hour + 24) * 3600) + (start.Minute * 60) + start.Second; }
                else
                { secondsSinceStartHour = (start.Hour * 3600) + (start.Minute * 60) + start.Second; }
                secondsSinceStartHour -= (ScheduleSettings.startHour * 3600);

                double secondsUntilEndHour;
                int endTimeSeconds = (end.Hour * 3600) + (end.Minute * 60) + end.Second;
                if (endTimeSeconds <= ScheduleSettings.startHour * 3600) // gestion des endHour inférieur au startHour (ex 4 heures endHour, alors que les startHour est à 10 heures)
                { secondsUntilEndHour = endTimeSeconds + 24 * 3600; }
                else
                { secondsUntilEndHour = endTimeSeconds; }
                secondsUntilEndHour -= (ScheduleSettings.startHour * 3600);

                double top = (3600.0 / ScheduleSettings.TimeSlot * ScheduleSettings.nbHours * ScheduleSettings.TimeSlotSliceHeight) * secondsSinceStartHour / (ScheduleSettings.nbHours * 3600.0);
                if (_correction != 0.0) top += _correction;

                return top;
            }
            set { }
        }

        /// <summary>
        /// Unless extended is 1, computes the bottom edge the same way as top and subtracts top. An
        /// end at or before startHour counts as the next day, so an end exactly at startHour
        /// reaches the grid's last hour. Example with the same settings: 09:30 to 10:00 gives a top
        /// of 120 and a bottom of 160, so the height is 40. Blocks with _part other than 5 are then
        /// raised to the 50-pixel floor.
        /// </summary>
        public double height
        {
            get {
                if (extended == 1)
                    return ScheduleSettings.extentedHeightSchedulerElement;
                double secondsSinceStartHour;
                if (start.Hour < ScheduleSettings.startHour)
                { secondsSinceStartHour = ((start.Hour + 24) * 3600) + (start.Minute * 60) + start.Second; }
                else
                { secondsSinceStartHour = (start.Hour * 3600) + (start.Minute * 60) + start.Second; }
                secondsSinceStartHour -= (ScheduleSettings.startHour * 3600);

                double secondsUntilEndHour;
                int endTimeSeconds = (end.Hour * 3600) + (end.Minute * 60) + end.Second;
                if (endTimeSeconds <= ScheduleSettings.startHour * 3600) // gestion des endHour inférieur au startHour (ex 4 heures endHour, alors que les startHour est à 10 heures)
                { secondsUntilEndHour = endTimeSeconds + 24 * 3600; }
                else
                { secondsUntilEndHour = endTimeSeconds; }
                secondsUntilEndHour -= (ScheduleSettings.startHour * 3600);

                double h = (3600.0 / ScheduleSettings.TimeSlot * ScheduleSettings.nbHours * ScheduleSettings.TimeSlotSliceHeight);

                double top = h * secondsSinceStartHour / (ScheduleSettings.nbHours * 3600.0);
                double height = h * secondsUntilEndHour / (ScheduleSettings.nbHours * 3600.0);

                height -= top;

                if (_correction != 0.0)
                    height -= _correction;
                if (_part != 5)
                if (height < 50.0)
                    height = 50.0;

                return height; }
            // Assigning any value only raises the notification, which makes bindings re-read the
            // computed getter. width below works the same way.
            set { OnPropertyChanged("height"); }
        }

        public double width
        {
            get { return ScheduleSettings.DayColumnWidth; }
            set { OnPropertyChanged("width"); }
        }
        #endregion

        /// <summary>
        /// Copies the times, part and the same SElement reference. extended, _height and
        /// _correction go back to 0, and no event handlers are carried over.
        /// </summary>
        public hourBlock copiehb()
        {
            return new hourBlock()
            {
                _start = this._start,
                _end = this._end,
                _se = this._se,
                _part = this._part
            };
        }


        #region INotify
        // Declare the event
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// Keeps hourBlocks in ascending start order and hands out list indices. Replacing hbl raises a
    /// notification, but Add changes the list without raising one.
    /// </summary>
    public class hourBlockList : INotifyPropertyChanged
    {
        public List<hourBlock> _hbl = new List<hourBlock>();

        #region Properties
        public List<hourBlock> hbl
        {
            get
            {
                return _hbl;
            }
            set
            {
                _hbl = value;
                OnPropertyChanged("hbl");
            }
        }
        #endregion

        #region INotify
        // Declare the event
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        /// <summary>
        /// Inserts the new block before the first block whose start is later, or appends it when no
        /// such block exists. Blocks with equal starts therefore keep insertion order. Example:
        /// with starts 08:00, 09:00, 09:00 and 10:00, a new 09:00 block goes to index 3.
        /// </summary>
        public hourBlock Add(SElement se, DateTime start, DateTime end, int part)
        {
            hourBlock hb = new hourBlock();
            hb = new hourBlock();
            hb.start = start;
            hb.end = end;
            hb.se = se;
            hb.part = part;
            if (hbl.Count == 0)
            {
                hbl.Add(hb);
            }
            else
            {
                int j = 0;
                for (j = 0; j < hbl.Count; j++)
                {
                    if (hbl[j].start > start)
                        break;
                }
                if (j == hbl.Count)
                    hbl.Add(hb);
                else
                    hbl.Insert(j, hb);

            }
            return hb;

        }

        /// <summary>
        /// Matches the element by reference together with the part and returns -1 when nothing
        /// matches. An empty list returns 0 rather than -1, the same value as a match at index 0.
        /// </summary>
        public int chercheHourBlock(SElement s, int p)
        {
            if (hbl.Count == 0)
                return 0;
            for (int i = 0; i < hbl.Count; i++)
            {
                if (hbl[i]._se == s && hbl[i]._part == p)
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns the index of the last block starting at or before dt, found by stopping at the
        /// first block that starts later. Example: with starts 08:00, 10:00 and 12:00, dt 11:00
        /// gives 1 and dt 13:00 gives 2. A dt before every block, or an empty list, gives 0.
        /// </summary>
        public int cherchePlace(DateTime dt)
        {
            if (hbl.Count == 0)
                return 0;

            for (int i = 0; i < hbl.Count; i++)
            {
                if (dt < hbl[i].start)
                {
                    if (i > 0)
                        return i - 1;
                    else
                        return 0;
                }
            }
            if (hbl.Count > 0)
                return hbl.Count -1;
            else
            return 0;

        }

        /// <summary>
        /// Walks back from place to the nearest block whose element has _modeCycle1 set, returning
        /// 0 if none does. place must be less than Count, and every block checked needs a non-null
        /// _se.
        /// </summary>
        public int chercheDernierCycle(int place)
        {
            if (hbl.Count == 0)
                return 0;

            for (int i = place; i >= 0; i--)
            {
                if (hbl[i]._se._modeCycle1)
                {
                    return i;
                }
            }
            return 0;

        }

        /// <summary>
        /// Equal when start, end and part all match. The element is not compared, so blocks of
        /// different elements covering the same span and part count as equal.
        /// </summary>
        public bool compareHourBlocks(hourBlock hb1, hourBlock hb2)
        {
            bool res = false;
            if (hb1._start == hb2._start && hb1._end == hb2._end && hb1._part == hb2._part)
                return true;

            return res;

        }
        /// <summary>
        /// For the first block equal to hb, returns one past the nearest earlier block whose part
        /// is not 5, which is the start of the run of part-5 blocks directly before it. Example:
        /// parts 1, 5, 5 and then the match gives 1. The result is 0 when the match is first, and
        /// -1 when nothing matches or every earlier block has part 5.
        /// </summary>
        public int chercheHoraireAlignerAvant(hourBlock hb)
        {
            if (hbl.Count == 0)
                return -1;
            for (int i = 0; i < hbl.Count; i++)
            {
                if (compareHourBlocks(hbl[i], hb))
                {
                    if (i == 0)
                        return 0;
                    for (int j = i - 1; j >= 0; j--)
                    {
                        if (hbl[j].part != 5)
                            return j + 1;
                    }
                    return -1;
                }
            }
            return -1;
        }
        /// <summary>
        /// For the first block equal to hb, returns one past the first later block whose part is
        /// not 5. Example: a match at 0 followed by parts 5 and 1 gives 3. The result is 0 when the
        /// match is last or all later blocks have part 5, and -1 when nothing matches.
        /// </summary>
        public int chercheHoraireAlignerApres(hourBlock hb)
        {
            if (hbl.Count == 0)
                return -1;
            for (int i = 0; i < hbl.Count; i++)
            {
                if (compareHourBlocks(hbl[i], hb))
                {
                    if (i == hbl.Count - 1)
                        return 0;

                    for (int j = i + 1; j < hbl.Count; j++)
                    {
                        if (hbl[j].part != 5)
                            return j + 1;
                    }
                    return 0;
                }
            }
            return -1;
        }

        /// <summary>
        /// Counts blocks whose part is not 5. Example: parts 1, 5, 2 give 2.
        /// </summary>
        public int realCount()
        {
            if (hbl.Count == 0)
                return 0;
            int nb = 0;
            for (int j = 0; j < hbl.Count; j++)
            {
                if (hbl[j].part != 5)
                    nb++;
            }
            return nb;
        }
    }

    /// <summary>
    /// A bindable hour value. The setter raises the notification only when the value actually
    /// changes.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class dataGridHours : INotifyPropertyChanged
    {
        public int _Hour;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Hour
        {
            get
            {
                return _Hour;
            }
            set
            {
                if (value != _Hour)
                {
                    _Hour = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new PropertyChangedEventArgs("Hour"));
                }
            }
        }
    }

    /// <summary>
    /// Pairs a user ID with a rights value for one element. SElement.faitArgument writes each pair
    /// as "userID:right" under key 10.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class SElementRights : INotifyPropertyChanged
    {
        public int _userID;
        public int _right;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public SElementRights()
        {
            _userID = 0;
            _right = 0;
        }

        public bool compare(SElementRights mi)
        {
            try
            {
                if (mi == null) return false;
                if (_userID != mi._userID) return false;
                if (_right != mi._right) return false;
           }
            catch
            {
            }
            return true;
        }
    }
	
	/// <summary>
	/// A timed schedule entry that owns its items in _seil. The [XmlIgnore] settings below reach
	/// storage only through paramSE, which faitArgument packs, so they must be packed before saving
	/// or copying. Lists of these sort by _StartTime.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
    public class SElement : INotifyPropertyChanged, IComparable
    {

        #region PropertyChanged
        // Declare the event
        public event PropertyChangedEventHandler PropertyChanged;

        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        public int CompteurSE;
        public string SEName;
        public DateTime _StartTime;
        public DateTime _EndTime;
        public int ScheduleID;
        public string paramSE; // des parametres sur l'element 
        /***
         * Liste les elements de type SEItem
         */
        public List<SEItem> _seil;

        /***
         * Liste les elements qui sont lies a celui-ci.
         * Evite de rechercher le 1er element de la liaison
         */
        public List<SEItem> _seilLie;

        /// <summary>
        /// Runtime-only times that are neither copied nor compared. Only the _previous pair is
        /// initialized by the constructor, to the same value as _StartTime.
        /// </summary>
        [XmlIgnore]
        public DateTime firstOldStartTime;
        [XmlIgnore]
        public DateTime firstOldEndTime;
        [XmlIgnore]
        public DateTime oldStartTime;
        [XmlIgnore]
        public DateTime _previousStartTime;
        [XmlIgnore]
        public DateTime oldEndTime;
        [XmlIgnore]
        public DateTime _previousEndTime;
        /// <summary>
        /// Persisted only through paramSE keys 2 and 3, which are skipped when the value is 0.
        /// </summary>
        [XmlIgnore]
        public int toutesles;
        [XmlIgnore]
        public int jusqua;
        /// <summary>
        /// Null until assigned. faitArgument writes it as a comma-separated list under key 4, for
        /// example [1, 3] as "1,3".
        /// </summary>
        [XmlIgnore]
        public List<int> repet;
        [XmlIgnore]
        public bool _ilEstLie;
        [XmlIgnore]
        public bool _ilEstLie1;
        [XmlIgnore]
        public bool _sizeToContent;
        [XmlIgnore]
        public int _BColor;
        [XmlIgnore]
        public bool _modeCycle;
        [XmlIgnore]
        public bool _modeCycle1;
        
        [XmlIgnore]
        public int lie;
        /// <summary>
        /// The constructor does not create this list, so it stays null until assigned.
        /// </summary>
        [XmlIgnore]
        public List<SElement> SElementLie; // elements lies à l'element courant
        /// <summary>
        /// faitArgument stores this pair as one number, modeLiaison * 100 + numModeLiaison, under
        /// key 9. For example, 2 and 5 give 205.
        /// </summary>
        [XmlIgnore]
        public int modeLiaison;
        [XmlIgnore]
        public int numModeLiaison;

        /// <summary>
        /// Copied by copieSElement but not checked by compare.
        /// </summary>
        [XmlIgnore]
         public int _totalDuration;

        /// <summary>
        /// Starts empty from the constructor. faitArgument reads its Count directly, so it must not
        /// be set to null.
        /// </summary>
        [XmlIgnore]
        public List<SElementRights> _seRightL;

        [XmlIgnore]
        public int scheduleLevel;
        
        /// <summary>
        /// The three lists start empty rather than null, so copying, comparing and packing can use
        /// Count without checks. repet and SElementLie are left null.
        /// </summary>
        public SElement()
        {
            _StartTime = new DateTime(1900, 1, 1, 0, 0, 0);
            _EndTime = new DateTime(1900, 1, 1, 0, 0, 0);
            _previousEndTime = new DateTime(1900, 1, 1, 0, 0, 0);
            _previousStartTime = new DateTime(1900, 1, 1, 0, 0, 0);
            CompteurSE = 0;
            _totalDuration = 0;
            paramSE = "";
            lie = 0;
            modeLiaison = 0; 
            numModeLiaison = 0;
            _seil = new List<SEItem>();
            _seilLie = new List<SEItem>();
            _seRightL = new List<SElementRights>();
        }


        /// <summary>
        /// Ascending by _StartTime, with equal starts returning 0. List.Sort is not stable, so
        /// entries with the same start may change relative order.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            SElement v = (SElement)obj;
            if (v._StartTime > this._StartTime)
            {
                return (-1);
            }
            else if (v._StartTime < this._StartTime)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Copies name, times, paramSE and total duration, and deep-copies each item with
        /// CompteurSEI and SEID cleared. CompteurSE is set to 0. Runtime settings such as
        /// _modeCycle, repet or _seRightL are not copied as fields and reach the copy only inside
        /// paramSE.
        /// </summary>
        public SElement copieSElement()
        {
            SElement se = new SElement();

            // Attention il faut penser a tout recopier, ne pas oubier de nouveaux attributs !!!!!!
            se.CompteurSE = 0;
            se.SEName = SEName;
            se._StartTime = _StartTime;
            se._EndTime = _EndTime;
            se.ScheduleID = 0; // est-ce necessaire ?  oui regarder le paste
            se.paramSE = paramSE;

            se._totalDuration = this._totalDuration;

            int j = _seil.Count;
            if (j > 0)
            {
                for (int i = 0; i < j; i++)
                {
                    SEItem sei = _seil[i].copieSEItem();
                    sei.CompteurSEI = 0;
                    sei.SEID = 0;
                    se._seil.Add(sei);
                }
            }
            return se;
        }


        /// <summary>
        /// Rebuilds paramSE from the runtime settings, appending keys 1 to 10 in ascending order
        /// and skipping unset or zero values. Example: _modeCycle set, toutesles 2 and repet [1, 3]
        /// give "1,1¤2,2¤4,1,3".
        /// </summary>
        public void faitArgument()
        {
            string sa = "";
            // type calendrier
            if (_modeCycle)
                sa = addArgument(sa, 1, "1");
            // toutes les
            if (toutesles!=0)
                sa = addArgument(sa, 2, toutesles.ToString());
            // jusqua
            if (jusqua!=0)
                sa = addArgument(sa, 3, jusqua.ToString());
            // les jours de cycle
            if (repet!=null && repet.Count>0)
            {
                string sdays = "";
                for (int i = 0; i < repet.Count; i++)
                {
                    if (sdays == "")
                        sdays = repet[i].ToString();
                    else
                        sdays = sdays + "," + repet[i].ToString();
                }
                sa = addArgument(sa, 4, sdays);
            }
            if (_BColor != 0)
                sa = addArgument(sa, 5, _BColor.ToString());
            // divers
            int wdivers = 0;
            // Key 6 is a bit sum where _ilEstLie adds 1, _sizeToContent adds 2 and _ilEstLie1 adds
            // 4. For example, linked plus size-to-content gives 3.
            if (_ilEstLie)
                wdivers = wdivers + 1;
            if (_ilEstLie1)
                wdivers = wdivers + 4;
            if (_sizeToContent)
                wdivers = wdivers + 2;
            if (wdivers != 0)
                sa = addArgument(sa, 6, wdivers.ToString());
            // mode cycle
            if (_modeCycle1)
                sa = addArgument(sa, 7, "1");
            // lie
            if (lie != 0)
                sa = addArgument(sa, 8, lie.ToString());
            // mode de liaison
            int wliaison = modeLiaison * 100 + numModeLiaison;
            if (wliaison != 0)
                sa = addArgument(sa, 9, wliaison.ToString());
            // droits fins
            if (_seRightL.Count != 0)
            {
                // Pairs are joined with commas. For example, user 12 with right 3 and user 14 with
                // right 1 give "12:3,14:1".
                string sib = "";
                for (int i = 0; i < _seRightL.Count; i++)
                {
                    if (sib!="")
                       sib += ",";
                    sib = sib + _seRightL[i]._userID.ToString() + ":" + _seRightL[i]._right.ToString();

                }
                sa = addArgument(sa, 10, sib);
            }

            paramSE = sa;
        }

        /// <summary>
        /// Builds pairs exactly like SEItem.addArgument. Keys are not sorted here, so the order of
        /// calls in faitArgument decides the stored order.
        /// </summary>
        public string addArgument(string source, int num, string arg)
        {
            if (source == null)
                source = "";
            if (arg == null || arg == "")
                return source;
            if (source == "")
            {
                return source + num.ToString() + "," + arg;
            }
            return source + "¤" + num.ToString() + "," + arg;
        }


        /// <summary>
        /// Compares persisted fields and the items position by position. A null item in this list
        /// skips that position. When this element has _sizeToContent set, _EndTime differences are
        /// ignored. The result is true unless a difference is found.
        /// </summary>
        public bool compare(SElement mi)
        {
            bool res = true;
            try
            {
                if (mi == null) return false;
                if (CompteurSE != mi.CompteurSE) return false;
                if (SEName != mi.SEName) return false;
                if (_StartTime != mi._StartTime) return false;
                if (!_sizeToContent &&  _EndTime != mi._EndTime) return false;
                if (ScheduleID != mi.ScheduleID) return false;
                if (paramSE != mi.paramSE) return false;
                if (_seil != null && mi._seil == null) return false;
                if (_seil == null && mi._seil != null) return false;
                if (_seil != null && mi._seil != null)
                {
                    if (_seil.Count != mi._seil.Count) return false;
                    for (int i = 0; i < _seil.Count; i++)
                    {
                        if (_seil[i] != null)
                        {
                            if (!_seil[i].compare(mi._seil[i]))
                                return false;
                        }
                    }
                }
            }
            catch
            {
            }
            return res;
        }
    }
	
	/// <summary>
	/// A named schedule that owns its entries in sel. hB is layout data for the view and is not
	/// serialized.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
    public class Schedule
    {
        public int CompteurS;
        public string SName;
        public DateTime SDay; // date de debut validite
        public DateTime SDValid; // date de fin de validite
        public int SLevel; // niveau de verrou de la programmation
        public int SDefaultSchedule; // programmation par defaut pour le mois choisi (0 = non, 1 = oui)
        public int SType; // definit le type -1 = element dans une autre programmation, 0= rien en général, 1 = programmation, 2 = flash, 3 = expiré, 4 = à expirer, 5 = flashé expiré, 6 = flashé à expirer
        public int STypeTrouve; // definit le type des elements trouves -1 = element dans une autre programmation, 0= rien en général, 1 = programmation, 2 = flash, 3 = expiré, 4 = à expirer, 5 = flashé expiré, 6 = flashé à expirer
        public int TrouveCompteurS;
        public List<SElement> sel;
        public int user;

        // pour finalisation du planning
        [XmlIgnore]
        public hourBlockList hB = new hourBlockList();

        /// <summary>
        /// SName stays null and SDay keeps the DateTime default. sel starts empty so compare and
        /// copies see a list.
        /// </summary>
        public Schedule()
        {
            CompteurS = 0;
            STypeTrouve = 0;
            SType = 0;
            sel = new List<SElement>();
            SDValid = new DateTime(1901, 1, 1); // signifie qu'il n'y a pas de validité
            SLevel = 0;
            user = 0;
        }
        /// <summary>
        /// A shallow copy: sel is the same list instance. Adding, removing or editing entries
        /// through the copy therefore changes the original, while hB starts as a new empty list.
        /// </summary>
        public Schedule copySchedule()
        {
            Schedule sch = new Schedule();

            sch.CompteurS = CompteurS;
            sch.SName = SName;
            sch.SDay = SDay;
            sch.SDValid = SDValid;
            sch.SLevel = SLevel;
            sch.SDefaultSchedule = SDefaultSchedule;
            sch.SType = SType;
            sch.STypeTrouve = STypeTrouve;
            sch.TrouveCompteurS = TrouveCompteurS;
            sch.sel = sel;
            sch.user = user;

            return sch;
        }


        /// <summary>
        /// Field-by-field equality that then compares entries by position with SElement.compare. A
        /// null entry in this list is skipped.
        /// </summary>
        public bool compare(Schedule mi)
        {
            try
            {
                if (mi == null) return false;
                if (CompteurS != mi.CompteurS) return false;
                if (SName != mi.SName) return false;
                if (SDay != mi.SDay) return false;
                if (SDValid != mi.SDValid) return false;
                if (SLevel != mi.SLevel) return false;
                if (SDefaultSchedule != mi.SDefaultSchedule) return false;
                if (SType != mi.SType) return false;
                if (STypeTrouve != mi.STypeTrouve) return false;
                if (TrouveCompteurS != mi.TrouveCompteurS) return false;
                if (sel != null && mi.sel == null) return false;
                if (sel == null && mi.sel != null) return false;
                if (sel != null && mi.sel != null)
                {
                    if (sel.Count != mi.sel.Count) return false;
                    for (int i = 0; i < sel.Count; i++)
                    {
                        if (sel[i] != null)
                        {
                            if (!sel[i].compare(mi.sel[i]))
                                return false;
                        }
                    }

                }
            }
            catch
            {
            }
            return true;
        }
    }
	
	/// <summary>
	/// s starts null while both lists start empty, so readers can test the lists' Count directly
	/// but must check s for null.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true)]
    public class myCopyClass
        {
            public int type; // 0 = copie schedule, 1 = copie de selements, 2 = copie de seitems
            public Schedule s;
            public List<SEItem> lsei = new List<SEItem>();
            public List<SElement> lse = new List<SElement>();
        }
}
