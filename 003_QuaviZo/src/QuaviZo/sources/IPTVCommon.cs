/*
 * Defines the records of an IPTV configuration: channels, channel groups, groups of session IDs,
 * tariffs, genres, languages, client records, locations, countries and devices. Each is a plain
 * class whose public fields are what XmlSerializer writes, while its [XmlIgnore] wrapper
 * properties raise PropertyChanged for data-bound views. Records point at one another through
 * serialized integer ID collections, and some keep parallel [XmlIgnore] object collections for
 * in-memory use. Most classes pair a copy method that builds a detached instance with a compare
 * method that tests field-by-field equality, and several implement IComparable to give sort orders
 * by number, name or date. IPTVChannel and IPTVGenre also pack numbered text slots into one string
 * of the form "1,text;2,text" through getArgument, modifieArgument and addArgument.
 */
namespace QuaviZo.sources
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using System.Xml.Serialization;
    
    /// <summary>
    /// A channel record. Its public fields are the serialized state, and the matching properties
    /// are marked [XmlIgnore] so each value is written once, through its field, while views bind to
    /// the properties and get change notifications.
    /// </summary>
    [Obfuscation(Exclude=true)]
    public class IPTVChannel : INotifyPropertyChanged, IComparable
    {
        public int compteur;
        public int number;
        /// <summary>
        /// String fields start as empty strings rather than null, so a new or freshly deserialized
        /// channel compares equal on fields it never set.
        /// </summary>
        public string name = "";
        public string logo = "";
        public int category;
        /// <summary>
        /// title and description may hold numbered slots ("1,text;2,text") that Title0 and
        /// Description0 read back.
        /// </summary>
        public string title = "";
        public string description = "";
        public int audioChannel;
        public string url = "";
        public bool protectedChannel;
        public string XMLId = "";
        /// <summary>
        /// categoryC and selected are display state only: they are not serialized, and copy and
        /// compare ignore them.
        /// </summary>
        [XmlIgnore]
        public string categoryC = "";
        [XmlIgnore]
        public bool selected;
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        /// <summary>
        /// Unlike the other wrappers, Compteur raises no PropertyChanged, so a view bound to it
        /// does not refresh when it changes.
        /// </summary>
        [XmlIgnore]
        public int Compteur
        {
            get { return this.compteur; }
            set { this.compteur = value; }
        }

        [XmlIgnore]
        public bool ProtectedChannel
        {
            get
            {
                return this.protectedChannel;
            }
            set
            {
                this.protectedChannel = value;
                this.OnPropertyChanged("ProtectedChannel");
            }
        }        

        [XmlIgnore]
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                this.OnPropertyChanged("Number");
            }
        }

        [XmlIgnore]
        public int Category
        {
            get
            {
                return this.category;
            }
            set
            {
                this.category = value;
                this.OnPropertyChanged("Category");
            }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        [XmlIgnore]
        public string Url
        {
            get
            {
                return this.url;
            }
            set
            {
                this.url = value;
                this.OnPropertyChanged("Url");
            }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
                this.OnPropertyChanged("Description");
                // Description0 is derived from description, so its listeners must also be told to
                // re-read it whenever description changes.
                this.OnPropertyChanged("Description0");
            }
        }

        [XmlIgnore]
        public string Title
        {
            get
            {
                return this.title;
            }
            set
            {
                this.title = value;
                this.OnPropertyChanged("Title");
                // Same reason as for Description: Title0 depends on title.
                this.OnPropertyChanged("Title0");
            }
        }

        [XmlIgnore]
        public string Description0
        {
            get
            {
                // Returns slot 1 of description. For example, "1,Evening news;2,Sport" gives
                // "Evening news". Plain text with no comma gives "". Text with a non-numeric word
                // before its first comma makes Int32.Parse in getArgument throw FormatException.
                return this.getArgument(this.description, 1);
            }
            // Assignments are discarded; the value always comes from description.
            set
            {
            }
        }

        [XmlIgnore]
        public string Title0
        {
            get
            {
                return this.getArgument(this.title, 1);
            }
            set
            {
            }
        }

        /// <summary>
        /// CategoryC only exposes the non-serialized categoryC field, and its setter ignores the
        /// value, so that field can be changed only by direct field access.
        /// </summary>
        [XmlIgnore]
        public string CategoryC
        {
            get
            {
                return this.categoryC;
            }
            set
            {
            }
        }

        [XmlIgnore]
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
                this.OnPropertyChanged("Selected");
            }
        }

        [XmlIgnore]
        public string Logo
        {
            get
            {
                return this.logo;
            }
            set
            {
                this.logo = value;
                this.OnPropertyChanged("Logo");
                // A logo change also notifies listeners of "thumbnail", a name this class does not
                // itself declare.
                this.OnPropertyChanged("thumbnail");
            }
        }

        /// <summary>
        /// Raises the event only when someone is subscribed; with no handlers, the call does
        /// nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Copies the eleven serialized fields into a new instance that has no PropertyChanged
        /// subscribers. categoryC and selected keep their defaults.
        /// </summary>
        public IPTVChannel copy()
        {
            return new IPTVChannel { compteur = this.compteur, number = this.number, name = this.name, logo = this.logo,
                category = this.category, title = this.title, description = this.description, 
                audioChannel = this.audioChannel,url = this.url,protectedChannel = protectedChannel,XMLId = XMLId};
        }

        //méthode donnant l'ordre de classement dans une observableCollection par tri ascendant
        int IComparable.CompareTo(object obj)
        {
            // Orders channels by ascending number, so sorting a list puts channel 1 before channel
            // 5. Equal numbers compare as 0. obj must be a non-null IPTVChannel, or the cast or
            // the field access throws.
            IPTVChannel verif = (IPTVChannel)obj;
            if (verif.number > this.number)
                return -1;
            if (verif.number < this.number)
                return 1;

            return 0;
        }

        public bool compare(IPTVChannel ip)
        {
            // Checks the same eleven fields that copy copies, so a copy compares true with its
            // source until either one is edited. Strings are compared by value. ip must not be
            // null.
            if (ip.compteur != this.compteur) return false;
            if (ip.number != this.number) return false;
            if (ip.name != this.name) return false;
            if (ip.logo != this.logo) return false;
            if (ip.category != this.category) return false;
            if (ip.title != this.title) return false;
            if (ip.description != this.description) return false;
            if (ip.audioChannel != this.audioChannel) return false;
            if (ip.url != this.url) return false;
            if (ip.protectedChannel != this.protectedChannel) return false;
            if (ip.XMLId != this.XMLId) return false;

            return true;
        }

        // Récupération de la tranche après ';' dans un texte avec ';' comme séparateur
        // (ou '' si ; n'est pas placé pour la dernière tranche de texte)
        public string getArgument(string source, int num)
        {
            // Walks "number,text" entries separated by ';'. With "1,abc;3,xyz" and num 3: the
            // first ',' is at position 1, so the number is 1; that is below 3, so region1 moves to
            // the ';' at 5. The next ',' is at 7, the number 3 matches, no ';' follows, and
            // Substring(8) gives "xyz". With num 2, the entry numbered 3 stops the scan and the
            // result is "". Entries must therefore appear in ascending number order.
            int region1 = -1;
            int region2 = -1;
            int region3 = -1;

            if (source == null || source == "")
                return "";

            do
            {
                // With no further ',', no entry remains, so the requested slot is absent.
                region2 = source.IndexOf(',', region1 + 1);
                if (region2 == -1)
                    return "";
                // The text from the start, or just after the previous ';', up to this ',' must be
                // an integer. Anything else makes Int32.Parse throw FormatException.
                region3 = Int32.Parse(source.Substring(region1 + 1, region2 - region1 - 1));
                // Numbers are assumed ascending, so passing num means the slot is not present.
                if (region3 > num)
                    return "";
                if (region3 == num)
                {
                    // The value runs to the next ';' or to the end of the string, so a value may
                    // contain commas but not ';'.
                    region1 = source.IndexOf(';', region2 + 1);
                    if (region1 == -1)
                        return source.Substring(region2 + 1);
                    else
                        return source.Substring(region2 + 1, region1 - region2 - 1);
                }
                // Skips past this entry's value. When no ';' follows, the loop ends and the slot
                // is reported as empty.
                region1 = source.IndexOf(';', region2 + 1);

            } while (region1 != -1);

            return "";
        }

        /// <summary>
        /// Rebuilds the whole string from slots 1 to numMax, with slot num replaced. For example,
        /// source "1,abc;3,xyz", numMax 10, num 2 and val "def" give "1,abc;2,def;3,xyz". A null or
        /// empty val removes the slot. Entries numbered above numMax are dropped. A num outside
        /// 1..numMax leaves the values unchanged and only rewrites the string in normal form.
        /// </summary>
        public string modifieArgument(string source, int numMax, int num, string val)
        {
            int i;
            string result = "";

            List<string> strings = new List<string>();

            // Every slot is read through getArgument first, so a source that cannot be parsed
            // throws here before anything is rebuilt.
            for (i = 0; i < numMax; i++)
                strings.Add(getArgument(source, i + 1));

            if (num > 0 && num <= numMax)
            {
                // Slots are numbered from 1, but the list is indexed from 0.
                num--;
                if (val == null)
                    val = "";
                strings[num] = val;
            }

            for (i = 0; i < numMax; i++)
            {
                // Empty slots are left out, and writing them in index order keeps the numbers
                // ascending, as getArgument requires.
                if (strings[i] != "")
                    result = addArgument(result, i + 1, strings[i]);
            }

            return result;
        }

        /// <summary>
        /// Appends one "num,arg" entry, with ';' only between entries. addArgument("", 1, "abc")
        /// gives "1,abc", then addArgument("1,abc", 3, "xyz") gives "1,abc;3,xyz". An empty or null
        /// arg returns source unchanged. Order and duplicates are not checked, so callers must add
        /// numbers in ascending order.
        /// </summary>
        public string addArgument(string source, int num, string arg)
        {
            if (source == null)
                source = "";
            if (arg == null || arg == "")
                return source;
            if (source == "")
                return source + num.ToString() + "," + arg;
            else
                return source + ";" + num.ToString() + "," + arg;
        }
    }

    /// <summary>
    /// A named group of channels. It persists its members as integer IDs and keeps a non-serialized
    /// list of the channel objects for display.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVChannelGroup : INotifyPropertyChanged
    {
        public int compteur;
        public int number;
        public string name = "";
        [XmlIgnore]
        public bool selected;
        /// <summary>
        /// channelIDs is what gets saved. IPTVChannels is [XmlIgnore], so after deserialization it
        /// stays empty until other code fills it.
        /// </summary>
        public ObservableCollection<int> channelIDs = new ObservableCollection<int>();
        [XmlIgnore]
        public ObservableCollection<IPTVChannel> IPTVChannels = new ObservableCollection<IPTVChannel>();

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public int Compteur
        {
            get { return this.compteur; }
            set { this.compteur = value; }
        }

        [XmlIgnore]
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                this.OnPropertyChanged("Number");
            }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        [XmlIgnore]
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
                this.OnPropertyChanged("Selected");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IPTVChannelGroup copy()
        {
            // Copies compteur, number, name and the ID list into a new collection, so adding or
            // removing IDs on the copy leaves the original untouched. IPTVChannels is not copied.
            IPTVChannelGroup g = new IPTVChannelGroup();

            g.compteur = this.compteur;
            g.number = this.number;
            g.name = this.name;
            if (this.channelIDs.Count > 0)
                for (int i = 0; i < channelIDs.Count; i++)
                    g.channelIDs.Add(channelIDs[i]);

            return g;
        }

        public bool compare(IPTVChannelGroup ip)
        {
            if (ip.compteur != this.compteur) return false;
            if (ip.number != this.number) return false;
            if (ip.name != this.name) return false;

            // IDs are compared position by position, so {1,2} and {2,1} are not equal; order
            // matters as well as content.
            if (ip.channelIDs.Count != this.channelIDs.Count)
                return false;

            for (int i = 0; i < channelIDs.Count; i++)
            {
                if (ip.channelIDs[i] != channelIDs[i])
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A named group that persists a list of integer session IDs and an integer typeEnvoi. Both
    /// take part in copy and compare.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVGroup : INotifyPropertyChanged
    {
        public int compteur;
        public int number;
        public string name = "";
        [XmlIgnore]
        public bool selected;
        public ObservableCollection<int> sessionIDs = new ObservableCollection<int>();
        public int typeEnvoi;

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public int Compteur
        {
            get { return this.compteur; }
            set { this.compteur = value; }
        }

        [XmlIgnore]
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                this.OnPropertyChanged("Number");
            }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        [XmlIgnore]
        public bool Selected
        {
            get
            {
                return this.selected;
            }
            set
            {
                this.selected = value;
                this.OnPropertyChanged("Selected");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IPTVGroup copy()
        {
            IPTVGroup g = new IPTVGroup();

            g.compteur = this.compteur;
            g.number = this.number;
            g.name = this.name;
            g.typeEnvoi = this.typeEnvoi;
            // The copy gets its own ObservableCollection, so later edits to either list do not
            // affect the other.
            if (this.sessionIDs.Count > 0)
                for (int i = 0; i < sessionIDs.Count; i++)
                    g.sessionIDs.Add(sessionIDs[i]);

            return g;
        }

        public bool compare(IPTVGroup ip)
        {
            if (ip.compteur != this.compteur) return false;
            if (ip.number != this.number) return false;
            if (ip.name != this.name) return false;
            if (ip.typeEnvoi != this.typeEnvoi) return false;

            // As in IPTVChannelGroup.compare, the lists must match in both length and order.
            if (ip.sessionIDs.Count != this.sessionIDs.Count)
                return false;

            for (int i = 0; i < sessionIDs.Count; i++)
            {
                if (ip.sessionIDs[i] != sessionIDs[i])
                    return false;
            }

            return true;
        }
    }

    /// <summary>
    /// A tariff with a name, a description and an amount held as text, linked to channel groups by
    /// ID. The [XmlIgnore] IPTVChannels list holds the group objects in memory.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVTariff : INotifyPropertyChanged
    {
        public int compteur;
        public int number;
        public string name = "";
        public string description = "";
        public string amount = "";
        public ObservableCollection<int> channelGroupIDs = new ObservableCollection<int>();
        [XmlIgnore]
        public ObservableCollection<IPTVChannelGroup> IPTVChannels = new ObservableCollection<IPTVChannelGroup>();

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public int Compteur
        {
            get { return this.compteur; }
            set { this.compteur = value; }
        }

        [XmlIgnore]
        public int Number
        {
            get
            {
                return this.number;
            }
            set
            {
                this.number = value;
                this.OnPropertyChanged("Number");
            }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }

        [XmlIgnore]
        public string Amount
        {
            get
            {
                return this.amount;
            }
            set
            {
                this.amount = value;
                this.OnPropertyChanged("Amount");
            }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
                this.OnPropertyChanged("Description");
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IPTVTariff copy()
        {
            // Copies compteur, number, name and the group IDs. description, amount and the
            // IPTVChannels list keep their defaults in the copy.
            IPTVTariff g = new IPTVTariff();
            g.compteur = this.compteur;
            g.number = this.number;
            g.name = this.name;

            if (this.channelGroupIDs.Count > 0)
                for (int i = 0; i < channelGroupIDs.Count; i++)
                    g.channelGroupIDs.Add(channelGroupIDs[i]);

            return g;
        }

        /// <summary>
        /// Equality covers compteur, number, name and the ordered group IDs only. Two tariffs that
        /// differ only in amount or description compare true.
        /// </summary>
        public bool compare(IPTVTariff ip)
        {
            if (ip.compteur != this.compteur) return false;
            if (ip.number != this.number) return false;
            if (ip.name != this.name) return false;
            if (ip.channelGroupIDs.Count != this.channelGroupIDs.Count)
                return false;

            for (int i = 0; i < channelGroupIDs.Count; i++)
            {
                if (ip.channelGroupIDs[i] != channelGroupIDs[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Regenerates the serialized ID list from the in-memory group objects, taking each group's
        /// compteur in list order. Groups [compteur 4, compteur 9] give channelGroupIDs {4, 9}.
        /// Edits made to IPTVChannels reach channelGroupIDs only when this method runs.
        /// </summary>
        public void putIDsInChannelGroupIDs()
        {
            // A new collection replaces the old one, so handlers attached to the previous
            // collection's CollectionChanged no longer see updates.
            this.channelGroupIDs = new ObservableCollection<int>();
            if (IPTVChannels.Count > 0)
            {
                for (int i = 0; i < IPTVChannels.Count; i++)
                    this.channelGroupIDs.Add(IPTVChannels[i].compteur);
            }
        }
    }

    /// <summary>
    /// A genre with a base name and up to ten numbered translations packed into traducs. Name1 to
    /// Name4 expose slots 1 to 4.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVGenre : INotifyPropertyChanged
    {
        public int compteur;
        public string name = "";
        /// <summary>
        /// Holds the translations as "1,text;2,text", parsed and rebuilt by the slot methods below.
        /// </summary>
        public string traducs = "";

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public int Compteur
        {
            get { return this.compteur; }
            set { this.compteur = value; }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            // Name raises no PropertyChanged, unlike Name1 to Name4.
            set
            {
                this.name = value;
            }
        }

        [XmlIgnore]
        public string Name1
        {
            get
            {
                // An empty traducs means no translation is set. A null traducs also reaches
                // getArgument, which returns "" for it.
                if (this.traducs!="")
                    return this.getArgument(this.traducs, 1);
                else
                    return "";
            }
            set
            {
                string n = value;
                // Rewrites traducs with slot 1 replaced, keeping slots 2 to 10. Setting "" or null
                // removes slot 1, so with traducs "1,Film;2,Movie" setting Name1 to "" leaves
                // "2,Movie".
                this.traducs = this.modifieArgument(this.traducs, 10, 1, n);
                this.OnPropertyChanged("Name1");
            }
        }

        [XmlIgnore]
        public string Name2
        {
            get
            {
                if (this.traducs != "")
                    return this.getArgument(this.traducs, 2);
                else
                    return "";
            }
            set
            {
                string n = value;
                this.traducs = this.modifieArgument(this.traducs, 10, 2, n);
                this.OnPropertyChanged("Name2");
            }
        }    
    
        [XmlIgnore]
        public string Name3
        {
            get
            {
                if (this.traducs != "")
                    return this.getArgument(this.traducs, 3);
                else
                    return "";
            }
            set
            {
                string n = value;
                this.traducs = this.modifieArgument(this.traducs, 10, 3, n);
                this.OnPropertyChanged("Name3");
            }
        }   
    
        [XmlIgnore]
        public string Name4
        {
            get
            {
                if (this.traducs != "")
                    return this.getArgument(this.traducs, 4);
                else
                    return "";
            }
            set
            {
                string n = value;
                this.traducs = this.modifieArgument(this.traducs, 10, 4, n);
                this.OnPropertyChanged("Name4");
            }
        }         

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Récupération de la tranche après ';' dans un texte avec ';' comme séparateur
        // (ou '' si ; n'est pas placé pour la dernière tranche de texte)
        public string getArgument(string source, int num)
        {
            int region1 = -1;
            int region2 = -1;
            int region3 = -1;

            if (source == null || source == "")
                return "";

            do
            {
                region2 = source.IndexOf(',', region1 + 1);
                if (region2 == -1)
                    return "";
                region3 = Int32.Parse(source.Substring(region1 + 1, region2 - region1 - 1));
                if (region3 > num)
                    return "";
                if (region3 == num)
                {
                    region1 = source.IndexOf(';', region2 + 1);
                    if (region1 == -1)
                        return source.Substring(region2 + 1);
                    else
                        return source.Substring(region2 + 1, region1 - region2 - 1);
                }
                region1 = source.IndexOf(';', region2 + 1);

            } while (region1 != -1);

            return "";
        }

        /// <summary>
        /// numMax is 10 in every call from Name1 to Name4, so slots 5 to 10 written elsewhere
        /// survive a rewrite, but any slot numbered above 10 is discarded.
        /// </summary>
        public string modifieArgument(string source, int numMax, int num, string val)
        {
            int i;
            string result = "";

            List<string> strings = new List<string>();

            for (i = 0; i < numMax; i++)
                strings.Add(getArgument(source, i + 1));

            if (num > 0 && num <= numMax)
            {
                num--;
                if (val == null)
                    val = "";
                strings[num] = val;
            }

            for (i = 0; i < numMax; i++)
            {
                if (strings[i] != "")
                    result = addArgument(result, i + 1, strings[i]);
            }

            return result;
        }

        /// <summary>
        /// Builds one entry at a time. Called in ascending slot order by modifieArgument, it
        /// produces strings that getArgument can read back.
        /// </summary>
        public string addArgument(string source, int num, string arg)
        {
            if (source == null)
                source = "";
            if (arg == null || arg == "")
                return source;

            if (source == "")
                return source + num.ToString() + "," + arg;
            else
                return source+";" + num.ToString() + "," + arg;
        }

        /// <summary>
        /// The copy carries the base name and the whole translation string. It has no event
        /// subscribers.
        /// </summary>
        public IPTVGenre copy()
        {
            return new IPTVGenre
            {
                compteur = this.compteur,
                name = this.name,
                traducs = this.traducs
            };
        }

        public bool compare(IPTVGenre ip)
        {
            if (ip.compteur != this.compteur) return false;
            if (ip.name != this.name) return false;
            if (ip.traducs != this.traducs) return false;

            return true;
        }
    }

    /// <summary>
    /// A language entry with a name and a logo string. Its Name property raises no change
    /// notification.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVLangue : INotifyPropertyChanged
    {
        public string name = "";
        public string logo = "";

        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IPTVLangue copy()
        {
            return new IPTVLangue
            {
                name = this.name,
                logo = this.logo
            };
        }

        public bool compare(IPTVLangue ip)
        {
            if (ip.name != this.name) return false;
            if (ip.logo != this.logo) return false;

            return true;
        }
    }

    /// <summary>
    /// A client record as stored on a location. Dates are kept as strings, and civilitePMS starts
    /// as null, unlike the other text fields.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVClient2 : INotifyPropertyChanged, IComparable
    {
        public int civilite;
        public string civilitePMS;
        public string firstName="";
        public string lastName="";
        public string langue = "";
        public string arrivalDate = "";
        public string departureDate = "";

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        int IComparable.CompareTo(object obj)
        {
            IPTVClient2 item = (IPTVClient2)obj;
            // Sorts by lastName with string.Compare, which uses the current culture and places a
            // null name before any other name. firstName is not used to break ties.
            return string.Compare(this.lastName, item.lastName);
        }

        public IPTVClient2 copy()
        {
            return new IPTVClient2
            {
                civilite = this.civilite,
                civilitePMS = this.civilitePMS,
                firstName = this.firstName,
                lastName = this.lastName,
                langue = this.langue,
                arrivalDate = this.arrivalDate,
                departureDate = this.departureDate
            };
        }

        /// <summary>
        /// Compares all seven fields, so a copy equals its source. The != checks on strings also
        /// accept null on either side.
        /// </summary>
        public bool compare(IPTVClient2 c)
        {
            if (c.civilite != this.civilite) return false;
            if (c.civilitePMS != this.civilitePMS) return false;
            if (c.firstName != this.firstName) return false;
            if (c.lastName != this.lastName) return false;
            if (c.langue != this.langue) return false;
            if (c.arrivalDate != this.arrivalDate) return false;
            if (c.departureDate != this.departureDate) return false;
            return true;
        }
    }

    /// <summary>
    /// A client record with real DateTime dates, a location string and a sourceFile. It has no
    /// change notification and no compare method.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVClient3 : IComparable
    {
        public int civilite;
        public string civilitePMS;
        public string firstName = "";
        public string lastName = "";
        public string langue = "";
        public string location="";
        public DateTime arrivalDate;
        public DateTime departureDate;
        public string sourceFile = "";

        int IComparable.CompareTo(object obj)
        {
            IPTVClient3 item = (IPTVClient3)obj;
            // Orders by arrivalDate, so sorting gives the earliest arrival first. Clients arriving
            // at the same instant compare as 0.
            return this.arrivalDate.CompareTo(item.arrivalDate);
        }

        public IPTVClient3 copy()
        {
            return new IPTVClient3
            {
                civilite = this.civilite,
                civilitePMS = this.civilitePMS,
                firstName = this.firstName,
                lastName = this.lastName,
                langue = this.langue,
                arrivalDate = this.arrivalDate,
                departureDate = this.departureDate,
                location = this.location,
                sourceFile = this.sourceFile
            };
        }
    }

    /// <summary>
    /// A location that stores device IDs and one embedded IPTVClient2. The [XmlIgnore] Devices list
    /// and listDevices text are for display only and are not saved.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVLocation : INotifyPropertyChanged
    {
        public int compteur;
        public string name = "";
        public string namePMS = "";
        public string description = "";
        public List<int> idDevices = new List<int>();
        public IPTVClient2 client = new IPTVClient2();
        [XmlIgnore]
        public string listDevices = "";
        [XmlIgnore]
        public List<everyWhereDatas> Devices = new List<everyWhereDatas>();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IPTVLocation copy()
        {
            // Builds a detached copy: client is copied through IPTVClient2.copy and idDevices gets
            // a new list, so edits to the copy do not reach the original. compteur, listDevices
            // and Devices keep their defaults.
            IPTVLocation p = new IPTVLocation();

            p.name = this.name;
            p.description = this.description;
            p.namePMS = this.namePMS;
            p.client = this.client.copy();
            p.idDevices = new List<int>();
            if (this.idDevices.Count > 0)
            {
                for (int i = 0; i < idDevices.Count; i++)
                    p.idDevices.Add(idDevices[i]);
            }

            return p;
        }

        public bool compare(IPTVLocation ip)
        {
            if (ip.name != this.name) return false;
            if (ip.description != this.description) return false;
            if (ip.name != this.name) return false;
            if (ip.description != this.description) return false;
            if (ip.namePMS != this.namePMS) return false;
            // Device IDs must match in count and position. Equality then depends on the embedded
            // client, whose own compare checks all of its fields.
            if (ip.idDevices.Count != this.idDevices.Count) return false;
            if (ip.idDevices.Count > 0)
            {
                for (int i = 0; i < ip.idDevices.Count; i++)
                {
                    if (ip.idDevices[i] != idDevices[i])
                        return false;
                }
            }
            return this.client.compare(ip.client);
        }
    }

    /// <summary>
    /// A country with a counter and a name. Sorting orders countries by name with culture-aware
    /// string.Compare.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVCountry : INotifyPropertyChanged, IComparable
    {
        public int compteur;
        public string name = "";

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [XmlIgnore]
        public int Compteur
        {
            get
            {
                return this.compteur;
            }
            set
            {
                this.compteur = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        int IComparable.CompareTo(object obj)
        {
            IPTVCountry item = (IPTVCountry)obj;
            return string.Compare(this.name, item.name);
        }
    }

    /// <summary>
    /// A device with a name and a description. copy and compare use only those two fields, not
    /// compteur.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVDevice : INotifyPropertyChanged
    {
        public int compteur;
        public string name = "";
        public string description = "";

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        [XmlIgnore]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public IPTVDevice copy()
        {
            return new IPTVDevice
            {
                name = this.name,
                description = this.description
            };
        }

        public bool compare(IPTVDevice ip)
        {
            if (ip.name != this.name) return false;
            if (ip.description != this.description) return false;
            return true;
        }
    }

    /// <summary>
    /// Wraps a customer object, which is not serialized, for display. The only bindable value is
    /// its full name.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVClient : INotifyPropertyChanged
    {
        [XmlIgnore]
        public everyWhereDatabase.BraraLinResponseCustomerEVW client = new everyWhereDatabase.BraraLinResponseCustomerEVW();
 
        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public string Name
        {
            get
            {
                // Builds the name last name first, for example "Martin Anne". If either part is
                // null, it is concatenated as an empty string.
                return this.client.LastName + " " + this.client.FirstName;
            }
            set
            {
                // The assigned value is ignored. Assigning anything only raises PropertyChanged,
                // so bound views re-read the name after the wrapped client object has changed.
                this.OnPropertyChanged("Name");
            }
        }
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// An entry that pairs a counter and a name with one channel. Sorting orders entries by that
    /// channel's number.
    /// </summary>
    [Obfuscation(Exclude = true)]
    public class IPTVChannelList : INotifyPropertyChanged, IComparable
    {
        public int compteur;
        public string name = "";
        public IPTVChannel iptv;
        [XmlIgnore]
        public int Compteur
        {
            get
            {
                return this.compteur;
            }
            set
            {
                this.compteur = value;
            }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
                this.OnPropertyChanged("Name");
            }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }       

        //méthode donnant l'ordre de classement dans une observableCollection par tri ascendant
        int IComparable.CompareTo(object obj)
        {
            IPTVChannelList verif = (IPTVChannelList)obj;
            // Both this entry and obj must have a non-null iptv, or the comparison throws. Entries
            // whose channels share a number compare as 0.
            if (verif.iptv.number > this.iptv.number)
                return -1;
            if (verif.iptv.number < this.iptv.number)
                return 1;

            return 0;
        }
    }
}
