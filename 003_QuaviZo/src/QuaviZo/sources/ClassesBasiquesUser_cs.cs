/*
 * Models a user account as an XML-serializable record and also defines a small IPTV settings
 * record; both extend basicParametersClass. Public fields without [XmlIgnore] hold the stored
 * data. The [XmlIgnore] members hold runtime-only values or pass-through properties over those
 * same fields. Extra user settings live packed inside param2: putArgument unpacks them into
 * profilSignage, separateur, profilMessage and startingLevelmz, and faitArgument packs them back,
 * so those fields are only current after putArgument and param2 only after faitArgument.
 * IPTVDefinition does the same round trip with a single directory value at position 1, and users
 * sort by Name1.
 */
using System;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>
    /// A user record. copyUser and copyPreferenceFromReferencedUser each copy an explicit list of
    /// fields, so any new field has to be added there by hand to be carried over.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXUser : basicParametersClass, IComparable
    {
        public int Compteur;
        public string Name;
        public string Password;
        public int Groupe;
        public string email;
        public string info;
        public int company_ID;
        public int flag;
        public int startingLevel;
        public string rightString;
        public int startingLevelDesigns;
        public int startingLevelVideos;
        public int startingLevelGroups;
        public int startingLevelTemplates;
        public int startingLevelTemplates1b;
        public string startingLevelTemplates1;
        public int startingLevelDatabase;
        public int startingLevelApplication;
        public int Admin;
        public int referencedUser;
        public int dashboardNum;
        public int startingLevelDashboard;
        public int startingLevelMessage;
        public int bookingConfigurationNum;

        // droits "architecturés"
        public int headLevel; 
        public int headLevelDesigns;
        public int headLevelVideos;
        public int headLevelTemplates;
        public int headLevelTemplates1b;
        public int headLevelDatabase;

        //------------------
        [XmlIgnore]
        public TELREVEXUserRights R;

        /// <summary>
        /// Derived from position 1 of param2 by putArgument. The value 0 means the position is
        /// absent, and faitArgument then leaves it out.
        /// </summary>
        [XmlIgnore]
        public int profilSignage;
        /// <summary>
        /// Derived from position 3 of param2, with the same rule that 0 means absent.
        /// </summary>
        [XmlIgnore]
        public int profilMessage;

        /// <summary>
        /// The properties ending in WPF are non-serialized get/set pass-throughs. Edits through
        /// them change the serialized fields directly and raise no change notification.
        /// </summary>
        [XmlIgnore]
        public int CompteurWPF
        {
            get
            {
                return Compteur;
            }
            set
            {
                Compteur = value;
            }
        }

        [XmlIgnore]
        public int startingLevelWPF
        {
            get
            {
                return startingLevel;
            }
            set
            {
                startingLevel = value;
            }
        }
        [XmlIgnore]
        public int startingLevelApplicationWPF
        {
            get
            {
                return startingLevelApplication;
            }
            set
            {
                startingLevelApplication = value;
            }
        }

        [XmlIgnore]
        public string NameWPF
        {
            get
            {
                return Name;
            }
            set
            {
                Name = value;
            }
        }


        /// <summary>
        /// Not serialized and not set by the constructor, so it is null until NameWPF1 assigns it.
        /// CompareTo sorts on this field, and string.Compare places null before any string.
        /// </summary>
        [XmlIgnore]
        public string Name1;
        [XmlIgnore]
        public string NameWPF1
        {
            get
            {
                return Name1;
            }
            set
            {
                Name1 = value;
            }
        }

        [XmlIgnore]
        public string PasswordWPF
        {
            get
            {
                return Password;
            }
            set
            {
                Password = value;
            }
        }

        [XmlIgnore]
        public int GroupeWPF
        {
            get
            {
                return Groupe;
            }
            set
            {
                Groupe = value;
            }
        }

        [XmlIgnore]
        public string emailWPF
        {
            get
            {
                return email;
            }
            set
            {
                email = value;
            }
        }

        [XmlIgnore]
        public string infoWPF
        {
            get
            {
                return info;
            }
            set
            {
                info = value;
            }
        }

        [XmlIgnore]
        public int flagWPF
        {
            get
            {
                return flag;
            }
            set
            {
                flag = value;
            }
        }

        /// <summary>
        /// Starts from constructor defaults and copies rights, levels, contact data and param1 to
        /// param5. Compteur, Name, Password and Name1 are not copied, so the copy has Compteur 0,
        /// an empty Name and Password, and a null Name1. The derived profil and separator fields
        /// are also left at defaults until putArgument runs on the copy.
        /// </summary>
        public TELREVEXUser copyUser()
        {
            TELREVEXUser u = new TELREVEXUser();

            u.Groupe = Groupe;
            u.email = email;
            u.info = info;
            u.company_ID = company_ID;
            u.flag = flag;
            u.startingLevel = startingLevel;
            u.rightString = rightString;
            u.startingLevelDesigns = startingLevelDesigns;
            u.startingLevelVideos = startingLevelVideos;
            u.startingLevelGroups = startingLevelGroups;
            u.startingLevelDashboard = startingLevelDashboard;
            u.startingLevelMessage = startingLevelMessage;
            u.startingLevelTemplates = startingLevelTemplates;
            u.startingLevelDatabase = startingLevelDatabase;
            u.startingLevelTemplates1 = startingLevelTemplates1;
            u.startingLevelTemplates1b = startingLevelTemplates1b;
            u.startingLevelApplication = startingLevelApplication;
            u.Admin = Admin;
            u.referencedUser = referencedUser;
            u.bookingConfigurationNum = bookingConfigurationNum;
            u.dashboardNum = dashboardNum;
            u.param1 = param1;
            u.param2 = param2;
            u.param3 = param3;
            u.param4 = param4;
            u.param5 = param5;
            u.headLevel = headLevel; 
            u.headLevelDesigns = headLevelDesigns;
            u.headLevelVideos = headLevelVideos;
            u.headLevelTemplates = headLevelTemplates;
            u.headLevelDatabase = headLevelDatabase;
            u.headLevelTemplates1b = headLevelTemplates1b;

            return u;
        }

        /// <summary>
        /// Overwrites only the rights-related fields, plus param2 and Admin, from u. Name, contact
        /// data, Groupe, company_ID, dashboardNum and the other params keep this user's values.
        /// Because param2 is replaced wholesale, profilSignage and the other derived fields are
        /// stale until putArgument is called again.
        /// </summary>
        public void copyPreferenceFromReferencedUser(TELREVEXUser u)
        {
            flag = u.flag;
            startingLevel = u.startingLevel;
            rightString = u.rightString;
            startingLevelDesigns = u.startingLevelDesigns;
            startingLevelVideos = u.startingLevelVideos;
            startingLevelGroups = u.startingLevelGroups;
            startingLevelDashboard = u.startingLevelDashboard;
            startingLevelMessage = u.startingLevelMessage;
            startingLevelTemplates = u.startingLevelTemplates;
            startingLevelDatabase = u.startingLevelDatabase;
            startingLevelTemplates1 = u.startingLevelTemplates1;
            startingLevelTemplates1b = u.startingLevelTemplates1b;
            startingLevelApplication = u.startingLevelApplication;
            headLevel = u.headLevel; 
            headLevelDesigns = u.headLevelDesigns;
            headLevelVideos = u.headLevelVideos;
            headLevelTemplates = u.headLevelTemplates;
            headLevelDatabase = u.headLevelDatabase;
            headLevelTemplates1b = u.headLevelTemplates1b;

            param2 = u.param2; // attention c'est pour le flagAccountKind
            Admin = u.Admin; // attention c'est pour le flagAccountKind dans autre version.
        }

        /// <summary>
        /// These strings start empty rather than null, so the empty-string checks in putArgument
        /// see a fresh user as having no packed settings.
        /// </summary>
        public string param1= "";
        public string param2= "";
        public string param3= "";
        public string param4= "";
        public string param5= "";

        /// <summary>
        /// Runtime mirrors of positions 2 and 4 of param2. An empty value means absent, and
        /// faitArgument omits it.
        /// </summary>
        [XmlIgnore]
        public string separateur = "";
        [XmlIgnore]
        public string startingLevelmz = "";

        /// <summary>
        /// Name1, startingLevelApplication, dashboardNum and the head levels are not set here and
        /// keep their type defaults of null or 0.
        /// </summary>
        public TELREVEXUser()
        {
            Compteur = 0;
            Name = "";
            Password = "";
            Groupe = 0;
            email = "";
            info = "";
            company_ID = 0;
            flag = 0;
            startingLevel = 0;
            startingLevelDesigns = 0;
            startingLevelVideos = 0;
            startingLevelGroups = 0;
            startingLevelDashboard = 0;
            startingLevelMessage = 0;
            startingLevelTemplates = 0;
            startingLevelDatabase = 0;
            startingLevelTemplates1b = 0;
            startingLevelTemplates1 = "";
            rightString = "";
            Admin = 0;
            referencedUser = 0;
            bookingConfigurationNum = 0;
            R = new TELREVEXUserRights();
        }

        /// <summary>
        /// Resets the four derived fields first, so positions missing from param2 come out as 0 or
        /// "". It then reads positions 1 to 4 through the base class's getArgument. Positions 1 and
        /// 3 go through int.Parse, and no handler surrounds it, so non-numeric text there throws
        /// FormatException out of this method. Example: if param2 holds only positions 1 and 3,
        /// separateur and startingLevelmz stay "".
        /// </summary>
        public void putArgument()
        {
            profilSignage = 0;
            profilMessage = 0;
            separateur = "";
            startingLevelmz = "";
            if (param2 != null && param2 != "")
            {
                string ss;
                ss = getArgument(param2, 1);
                if (ss != "")
                {
                    profilSignage = int.Parse(ss);
                }

                separateur = getArgument(param2, 2);
                ss = getArgument(param2, 3);
                if (ss != "")
                {
                    profilMessage = int.Parse(ss);
                }
                startingLevelmz = getArgument(param2, 4);
            }
        }
        /// <summary>
        /// Rebuilds param2 from scratch in ascending position order and skips any zero or empty
        /// value. A user whose four fields are all at defaults therefore ends with param2 as "",
        /// and anything else param2 held before is discarded.
        /// </summary>
        public void faitArgument()
        {
            param2 = "";
            if (profilSignage != 0) param2 = addArgument(param2, 1, profilSignage.ToString());
            if (separateur != "") param2 = addArgument(param2, 2, separateur);
            if (profilMessage != 0) param2 = addArgument(param2, 3, profilMessage.ToString());
            if (startingLevelmz != "") param2 = addArgument(param2, 4, startingLevelmz);
        }

        /// <summary>
        /// Orders by Name1 using culture-sensitive string.Compare. The cast throws
        /// InvalidCastException if obj is not a TELREVEXUser.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            TELREVEXUser u = (TELREVEXUser)obj;
            return string.Compare(Name1, u.Name1);
        }
    }

    /// <summary>
    /// Wraps a parameter string whose only used position, 1, is a directory. The constructor parses
    /// the string at once, and faitArgument returns the rebuilt string instead of storing it.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    // IPTV only
    public class IPTVDefinition : basicParametersClass
    { 
        public string iptvDirectory = "";

        public IPTVDefinition(string param) 
        {
            putArgument(param);
        }

        /// <summary>
        /// A null or empty param leaves iptvDirectory as "".
        /// </summary>
        public void putArgument(string param)
        {
            iptvDirectory = "";
            if (param != null && param != "")
            {
                iptvDirectory = getArgument(param, 1);
            }
        }

        public string faitArgument()
        {
            string param = "";
            // An empty directory yields "", so the round trip through putArgument gives back an
            // empty directory.
            if (iptvDirectory != "") param = addArgument(param, 1, iptvDirectory);
            return param;
        }
    }
}
