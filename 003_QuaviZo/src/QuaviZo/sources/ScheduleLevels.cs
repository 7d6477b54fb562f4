/*
 * Holds one schedule level's settings and packs most of them into two slot strings, paramSL and
 * paramSL1. XmlSerializer skips every field marked XmlIgnore, so those fields are carried only
 * through the two strings. faitArgument writes each non-default packed field into its numbered
 * slot with addArgument from the base class. putArgument resets those fields to their defaults and
 * reads the slots back with getArgument, so the two methods form a round trip. Rights and mail
 * lists travel as comma-separated userID:right pairs, and two parallel string lists map player PC
 * commands to values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>
    /// Summary description for ScheduleLevels
    /// </summary>

    [Obfuscation(Exclude = true)]
    public class ScheduleLevels : basicParametersClass, INotifyPropertyChanged
    {
        #region Interface

        /// <summary>
        /// Raised only by the slRightL, slMail and TVSlideDir setters; the constructor and
        /// putArgument assign the backing fields directly, so their changes raise no event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Invokes PropertyChanged with this instance as sender and the given name, and does
        /// nothing when no handler is attached.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// This field and the next four have no XmlIgnore, so XmlSerializer writes them directly;
        /// the packing methods never read or write them, and putArgument leaves them as they are.
        /// </summary>
        public int compteur;
        public int level;
        public string name;
        public string description;
        public int company_ID;

        #region ParamSl

        /// <summary>
        /// Slots 1 to 42 of the level's settings, with slot 13 neither read nor written here. A
        /// null or empty value makes putArgument keep every default. faitArgument replaces it
        /// entirely each time it runs.
        /// </summary>
        public string paramSL;

        // paramSL1
        public string paramSL1;

        #endregion // ParamSl

        // media source type
        public int type;

        /// <summary>
        /// Serialized directly, with no slot in paramSL, and not reset by putArgument.
        /// </summary>
        public int masterLevel;
        // each player (TV) in TELREVEX System has a master scheduller
        // but each player can also display the info provided by an external
        // master schedulle for example office calendar
        // this member is there so players can unde
        [XmlIgnore]
        public int masterMode;

        #region Parametres ajoutes pour TVTPLAY ==> con
        /*
         * flags on se toie!! à mettre à zero avant tout enregistrement
                #define	SCRESTYPED_ITT	0x0100
                #define	SCRESTYPED_USER	0x0200
                #define	SCRESTYPED_DEVICE	0x0400
                #define SCRESTYPEREFRESHTYPE_FORCE	0x0010
                #define SCRESTYPEREFRESHTYPE_RATIO 	0x0020
                #define SCRESTYPEOPTIM_NONE 	0x0001
                #define SCRESTYPEOPTIM_CPU 	0x0002
                #define SCRESTYPEOPTIM_MEM 	0x0004
         */
        [XmlIgnore]
        public int resFlags;

        /// <summary>
        /// Slots 35 and 36, parsed inside an empty catch, so a non-numeric value leaves the field
        /// at 0 and decoding goes on.
        /// </summary>
        [XmlIgnore]
        public int scrx;
        [XmlIgnore]
        public int scry;

        /// <summary>
        /// Slots 37 to 40, parsed the same guarded way as scrx and scry; each one is written back
        /// only when it is non-zero.
        /// </summary>
        [XmlIgnore]
        public int resDx;
        [XmlIgnore]
        public int resDy;
        [XmlIgnore]
        public int resTx;
        [XmlIgnore]
        public int resTy;

        #endregion

        /// <summary>
        /// Slot 42, the last slot read from paramSL. Its Parse has no try, so a non-numeric value
        /// throws after every earlier slot has already been applied, and paramSL1 is then not read
        /// at all.
        /// </summary>
        [XmlIgnore]
        public int flags;

        /// <summary>
        /// Slot 1, parsed without a try; a non-numeric value throws out of putArgument before any
        /// later slot is read.
        /// </summary>
        [XmlIgnore]
        public int heritage;

        /// <summary>
        /// Slot 2, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int numLevel;

        /// <summary>
        /// Slot 3, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int viewMode;

        /// <summary>
        /// Slot 4. When the slot is absent this field stays at 256, the default both the
        /// constructor and putArgument set.
        /// </summary>
        [XmlIgnore]
        public int publishMode;

        /// <summary>
        /// Slot 5, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int timeSlot;

        /// <summary>
        /// Slot 9, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int publishEvery;

        /// <summary>
        /// Slot 12, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int ChangeOnlyAfterEndOfCycle;

        /// <summary>
        /// Slot 11, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int upperLevelWarn;

        /// <summary>
        /// Not packed into any slot; putArgument only resets it to false, so its value never
        /// survives serialization.
        /// </summary>
        [XmlIgnore]
        public bool IsExpanded;
        /// <summary>
        /// Like IsExpanded, it has no slot and is reset to false by putArgument.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected;

        /// <summary>
        /// Slot 14, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int groupeDemarrage;
        /// <summary>
        /// Slot 15, parsed without a try; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int groupeFin;

        /// <summary>
        /// Slot 19. Any non-empty text in that slot sets it true. faitArgument writes
        /// bool.ToString(), "True", and only when the value is true, so false never appears in
        /// paramSL.
        /// </summary>
        [XmlIgnore]
        public bool iptv;

        /// <summary>
        /// Slot 20, stored verbatim; written back only when non-empty.
        /// </summary>
        [XmlIgnore]
        public string iptvDir;

        /// <summary>
        /// This attribute applies to the _slRightL field below the region marker, so neither the
        /// backing list nor the property is serialized.
        /// </summary>
        [XmlIgnore]
        #region slRightL
        public List<SElementRights> _slRightL;
        [XmlIgnore]
        public List<SElementRights> slRightL
        {
            // Returns the live list, so adding to it changes the level without raising
            // PropertyChanged; only replacing the whole list notifies.
            get { return _slRightL; }
            set
            {
                // The new list is stored before the event fires, so handlers that read slRightL
                // see the replacement.
                _slRightL = value;
                OnPropertyChanged("slRightL");
            }
        }
        #endregion // slRightL


        /// <summary>
        /// Slot 41, parsed inside an empty catch; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int licence;

        /// <summary>
        /// Slot 22 of paramSL1, assigned whatever getArgument returns, with no emptiness test.
        /// </summary>
        [XmlIgnore]
        public string statsConfig;
        /// <summary>
        /// Slot 23 of paramSL1, parsed inside an empty catch, so a bad value leaves 0.
        /// </summary>
        [XmlIgnore]
        public int jobStats;

        /// <summary>
        /// Slot 21 of paramSL1, using the same userID:right pair format as slRightL but with no
        /// notifying property.
        /// </summary>
        [XmlIgnore]
        public List<SElementRights> slRightL1;

        /// <summary>
        /// This attribute applies to the _TVSlideDir field that follows the region marker.
        /// </summary>
        [XmlIgnore]
        #region TVSlideDir
        public string _TVSlideDir;
        #region slMail
        /// <summary>
        /// Backing list for slot 10 of paramSL, decoded from the same comma-separated userID:right
        /// pairs as slot 7.
        /// </summary>
        [XmlIgnore]
        public List<SElementRights> _slMail;
        [XmlIgnore]
        public List<SElementRights> slMail
        {
            // Returns the live list; additions made through it raise no PropertyChanged.
            get { return _slMail; }
            set
            {
                // Stored before notification, so handlers read the new list.
                _slMail = value;
                OnPropertyChanged("slMail");
            }
        }
        #endregion // slMail

        /// <summary>
        /// Slot 8, stored verbatim by putArgument and written back only when non-empty.
        /// </summary>
        [XmlIgnore]
        public string TVSlideDir
        {
            get { return _TVSlideDir; }
            set
            {
                // Assigned before notification, the same order the two list setters use.
                _TVSlideDir = value;
                OnPropertyChanged("TVSlideDir");
            }
        }
        #endregion // TVSlideDir


        /// <summary>
        /// Command names matched by index with playerPCParamsVal; both lists are serialized
        /// directly and have no slot in paramSL.
        /// </summary>
        public List<string> playerPCParamsCom = new List<string>();
        /// <summary>
        /// Must have an entry at every index that a matching command occupies, because
        /// prendParamPlayerPC and metParamPlayerPC index it with positions found in
        /// playerPCParamsCom.
        /// </summary>
        public List<string> playerPCParamsVal = new List<string>();



        /// <summary>
        /// Slot 30 of paramSL, parsed inside an empty catch; written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int jobID;

        /// <summary>
        /// Slot 19 of paramSL1, parsed inside an empty catch.
        /// </summary>
        [XmlIgnore]
        public int jjID;

        /// <summary>
        /// Has no slot and is not reset by putArgument, so it keeps whatever value it was given.
        /// </summary>
        [XmlIgnore]
        public string fullName = "";

        #region parametres clients
        /// <summary>
        /// Slots 1 to 18 of paramSL1 hold these client and admin fields, with nbreLicences at slot
        /// 11. putArgument assigns each string slot from getArgument without testing for empty, so
        /// all of them are replaced whenever paramSL1 is non-empty.
        /// </summary>
        [XmlIgnore]
        public string Societe = "";
        [XmlIgnore]
        public string Integrateur = "";
        [XmlIgnore]
        public string clientName = "";
        [XmlIgnore]
        public string clientPrenom = "";
        [XmlIgnore]
        public string clientMail = "";
        [XmlIgnore]
        public string clientTel = "";
        [XmlIgnore]
        public string adminName = "";
        [XmlIgnore]
        public string adminPrenom = "";
        [XmlIgnore]
        public string adminMail = "";
        [XmlIgnore]
        public string adminTel = "";
        [XmlIgnore]
        public string adresse = "";
        [XmlIgnore]
        public string ville = "";
        [XmlIgnore]
        public string codePostal = "";
        [XmlIgnore]
        public string pays = "";
        [XmlIgnore]
        public string commentaires = "";
        [XmlIgnore]
        public string clientPortable = "";
        [XmlIgnore]
        public string adminPortable = "";

        /// <summary>
        /// Slot 11 of paramSL1, parsed inside an empty catch.
        /// </summary>
        [XmlIgnore]
        public int nbreLicences;

        #endregion // parametres clients

        /// <summary>
        /// Slots 16 to 18 hold these three screen strings, each stored verbatim and written back
        /// only when non-empty.
        /// </summary>
        [XmlIgnore]
        public string XMLScreenOn;
        [XmlIgnore]
        public string XMLScreenOff;
        [XmlIgnore]
        public string XMLScreenState;
        /// <summary>
        /// Slot 21, stored verbatim; written back only when non-empty.
        /// </summary>
        [XmlIgnore]
        public string SamsungScreenCommand;


        //listMediaEdit 23 dureeMedia 22
        [XmlIgnore]
        public int dureeMedia;
        /// <summary>
        /// Slot 23, stored verbatim; written back only when non-empty.
        /// </summary>
        [XmlIgnore]
        public string listeMedia = "";

        /// <summary>
        /// Slots 24 to 29 hold heure1 to heure6 in order. Each one is parsed inside an empty catch
        /// and written back only when non-zero.
        /// </summary>
        [XmlIgnore]
        public int heure1;
        [XmlIgnore]
        public int heure2;
        [XmlIgnore]
        public int heure3;
        [XmlIgnore]
        public int heure4;
        [XmlIgnore]
        public int heure5;
        [XmlIgnore]
        public int heure6;

        /// <summary>
        /// Slot 20 of paramSL1, parsed inside an empty catch.
        /// </summary>
        [XmlIgnore]
        public int publishJobID;

        /// <summary>
        /// Slot 33 of paramSL, parsed inside an empty catch.
        /// </summary>
        [XmlIgnore]
        public int jobID1;

        /// <summary>
        /// Slot 32 of paramSL, parsed inside an empty catch.
        /// </summary>
        [XmlIgnore]
        public int modeExport;

        /// <summary>
        /// Slot 31, stored verbatim; written back only when non-empty.
        /// </summary>
        [XmlIgnore]
        public string vueEveryWhere = "";

        /// <summary>
        /// Sets the same non-zero defaults that putArgument restores and that faitArgument omits: 2
        /// for masterMode and 256 for publishMode. It also allocates the three rights lists, so
        /// their Count can be read before any decoding. paramSL and paramSL1 stay null, which
        /// putArgument treats as having no stored settings.
        /// </summary>
        public ScheduleLevels()
        {
            // 2 is the value faitArgument leaves out of slot 6, so a new level writes no slot 6.
            this.masterMode = 2;
            this.compteur = 0;
            this.heritage = 0;
            this.numLevel = 0;
            this.viewMode = 0;
            // 256 is the default here and in putArgument, and faitArgument leaves it out.
            this.publishMode = 256;  // AJOUTE 11/02/13
            this.publishEvery = 0;
            flags = 0;
            ChangeOnlyAfterEndOfCycle = 0;
            this.upperLevelWarn = 0;
            this.timeSlot = 0;
            this.type = 0; // 	media source type = player
            this.groupeDemarrage = 0;
            this.groupeFin = 0;
            // Backing fields are set directly, so constructing a level raises no PropertyChanged.
            this._slRightL = new List<SElementRights>();
            this._slMail = new List<SElementRights>();
            this.statsConfig = "";
            this.jobStats = 0;
            this.slRightL1 = new List<SElementRights>();
            _TVSlideDir = "";
            this.XMLScreenOn = "";
            this.XMLScreenOff = "";
            this.XMLScreenState = "";
            this.SamsungScreenCommand = "";
            this.iptv = false;
            this.iptvDir = "";
            this.nbreLicences = 0;
        }

        /// <summary>
        /// Decodes paramSL and paramSL1 into the fields. First it resets every packed field to the
        /// default that faitArgument omits, then it lets each non-empty slot overwrite its field.
        /// Because the reset runs first, a slot that is missing from the strings returns its field
        /// to the default, and repeated calls on the same strings give the same result. Fields with
        /// no slot, such as compteur, name, type, fullName and the player PC lists, are left
        /// untouched.
        /// </summary>
        public void putArgument()
        {
            this.heritage = 0;
            this.numLevel = 0;
            this.viewMode = 0;
            this.flags = 0;
            // Matches the constructor's default, so an absent slot 4 decodes to 256.
            this.publishMode = 256;  // AJOUTE 11/02/13
            this.publishEvery = 0;
            this.ChangeOnlyAfterEndOfCycle = 0;
            this.upperLevelWarn = 0;
            this.timeSlot = 0;
            this.IsExpanded = false;
            this.IsSelected = false;
            this.masterMode = 2;  // AJOUTE 17/09/12
            this.groupeDemarrage = 0;
            this.groupeFin = 0;
            // New lists rather than Clear. Any list a caller fetched earlier through slRightL or
            // slMail keeps its old contents and is detached from the level, and no PropertyChanged
            // is raised.
            this._slRightL = new List<SElementRights>();
            this._slMail = new List<SElementRights>();
            this._TVSlideDir = "";

            this.XMLScreenOn = "";
            this.XMLScreenOff = "";
            this.XMLScreenState = "";
            this.SamsungScreenCommand = "";
            this.iptv = false;
            this.iptvDir = "";
            this.dureeMedia = 0;
            this.listeMedia = "";
            this.heure1 = 0;
            this.heure2 = 0;
            this.heure3 = 0;
            this.heure4 = 0;
            this.heure5 = 0;
            this.heure6 = 0;
            this.jobID = 0;
            this.jobID1 = 0;
            this.vueEveryWhere = "";
            this.modeExport = 0;
            // pour affichage avec resolution differentes TELREVEXPlay
            this.resFlags = 0;
            this.scrx = 0;
            this.scry = 0;
            this.resDx = 0;
            this.resDy = 0;
            this.resTx = 0;
            this.resTy = 0;

            this.licence = 0;
            this.nbreLicences = 0;

            this.statsConfig = "";
            this.jobStats = 0;

            this.slRightL1 = new List<SElementRights>();

            this.publishJobID = 0;

            this.jjID = 0;

            this.Societe = "";
            this.Integrateur = "";
            this.clientName = "";
            this.clientPrenom = "";
            this.clientMail = "";
            this.clientTel = "";
            this.adminName = "";
            this.adminPrenom = "";
            this.adminMail = "";
            this.adminTel = "";
            this.adresse = "";
            this.ville = "";
            this.codePostal = "";
            this.pays = "";
            this.commentaires = "";
            this.clientPortable = "";
            this.adminPortable = "";


            // Holds each slot's text and, while a pair list is split, the part not yet consumed.
            String tmp123;
            Int32 posseparator;

            // A null or empty paramSL skips all of its slots, so every field keeps the default
            // just set; paramSL1 is still checked separately below.
            if (this.paramSL != null && this.paramSL != "")
            {
                // Slots 1 to 6, 9, 11, 12, 14, 15 and 42 use Int32.Parse without a try, so a
                // non-numeric value there throws out of putArgument. Slots decoded before it keep
                // their new values, and later ones stay at their defaults.
                tmp123 = getArgument(this.paramSL, 1);
                if (tmp123 != "")
                {
                    this.heritage = Int32.Parse(tmp123);
                }
                tmp123 = getArgument(this.paramSL, 2);
                if (tmp123 != "")
                {
                    this.numLevel = Int32.Parse(tmp123);
                }
                tmp123 = getArgument(this.paramSL, 3);
                if (tmp123 != "")
                {
                    this.viewMode = Int32.Parse(tmp123);
                }
                tmp123 = getArgument(this.paramSL, 4);
                if (tmp123 != "")
                {
                    // Overwrites the 256 default only when slot 4 is present, including when it
                    // holds an explicit 0.
                    this.publishMode = Int32.Parse(tmp123);
                }
                tmp123 = getArgument(this.paramSL, 5);
                if (tmp123 != "")
                {
                    this.timeSlot = Int32.Parse(tmp123);
                }
                tmp123 = getArgument(this.paramSL, 6);

                // AJOUTE 17/09/12
                // master mode feature
                if (tmp123 != "")
                {
                    this.masterMode = Int32.Parse(tmp123);
                }
                // Slot 7 is a comma-separated list of userID:right pairs. For example, "5:3,7:1"
                // yields entries (5,3) and then (7,1), appended in string order to the list just
                // reset.
                tmp123 = getArgument(this.paramSL, 7);
                if (tmp123 != "")
                {
                    String element123;
                    String element123f;

                    while (tmp123 != "")
                    {
                        // Each pass cuts off the text before the first comma and keeps the rest. A
                        // trailing comma leaves an empty remainder, which ends the loop.
                        posseparator = tmp123.IndexOf(',');
                        if (posseparator != -1)
                        {
                            element123 = tmp123.Substring(0, posseparator);
                            tmp123 = tmp123.Substring(posseparator + 1);
                        }
                        else
                        {
                            // The last element has no comma after it, so the whole remainder is
                            // taken and the loop ends.
                            element123 = tmp123;
                            tmp123 = "";
                        }
                        // An element with no colon, such as the empty one between ",,", is skipped
                        // silently. The split is at the first colon, so "5:3:1" gives right text
                        // "3:1", and that Parse throws.
                        posseparator = element123.IndexOf(':');
                        if (posseparator != -1)
                        {
                            element123f = element123.Substring(posseparator + 1);
                            element123 = element123.Substring(0, posseparator);
                            Int32 elemID = Int32.Parse(element123);
                            Int32 elemR = Int32.Parse(element123f);
                            // Duplicate userIDs are not merged; each pair becomes its own entry.
                            SElementRights elem = new SElementRights();
                            elem._userID = elemID;
                            elem._right = elemR;
                            this._slRightL.Add(elem);
                        }
                    }
                }

                // Stored verbatim; an empty slot leaves the "" set by the reset.
                tmp123 = getArgument(this.paramSL, 8);
                if (tmp123 != "")
                {
                    this._TVSlideDir = tmp123;
                }
                tmp123 = getArgument(this.paramSL, 9);
                if (tmp123 != "")
                {
                    this.publishEvery = Int32.Parse(tmp123);
                }
                // Slot 10 uses the same pair format and splitting rules as slot 7, but fills
                // _slMail.
                tmp123 = getArgument(this.paramSL, 10);
                if (tmp123 != "")
                {
                    String element123;
                    String element123f;

                    while (tmp123 != "")
                    {
                        posseparator = tmp123.IndexOf(',');
                        if (posseparator != -1)
                        {
                            element123 = tmp123.Substring(0, posseparator);
                            tmp123 = tmp123.Substring(posseparator + 1);
                        }
                        else
                        {
                            element123 = tmp123;
                            tmp123 = "";
                        }
                        // Split at the first colon; an element with no colon adds nothing.
                        posseparator = element123.IndexOf(':');
                        if (posseparator != -1)
                        {
                            element123f = element123.Substring(posseparator + 1);
                            element123 = element123.Substring(0, posseparator);
                            Int32 elemID = Int32.Parse(element123);
                            Int32 elemR = Int32.Parse(element123f);
                            SElementRights elem = new SElementRights();
                            elem._userID = elemID;
                            elem._right = elemR;
                            this._slMail.Add(elem);
                        }
                    }
                }

                // Slot 11, parsed without a try.
                tmp123 = getArgument(this.paramSL, 11);
                if (tmp123 != "")
                {
                    this.upperLevelWarn = Int32.Parse(tmp123);
                }
                tmp123 = getArgument(this.paramSL, 12);
                if (tmp123 != "")
                {
                    this.ChangeOnlyAfterEndOfCycle = Int32.Parse(tmp123);
                }

                // #define	ATTR_GROUPEDEMARRAGE	14
                tmp123 = getArgument(this.paramSL, 14);
                // Slot 13 is skipped in both directions. Anything stored there is ignored here and
                // is dropped by the next faitArgument, which rebuilds paramSL from empty.
                if (tmp123 != "")
                {
                    this.groupeDemarrage = Int32.Parse(tmp123);
                }

                // #define	ATTR_GROUPEFIN	15
                tmp123 = getArgument(this.paramSL, 15);
                if (tmp123 != "")
                {
                    this.groupeFin = Int32.Parse(tmp123);
                }


                // add screen control Mstar monitor XMLScreenOn
                tmp123 = getArgument(this.paramSL, 16);
                // Screen strings in slots 16 to 18 are copied verbatim; empty slots keep "".
                if (tmp123 != "")
                {
                    this.XMLScreenOn = tmp123;
                }
                tmp123 = getArgument(this.paramSL, 17);
                if (tmp123 != "")
                {
                    this.XMLScreenOff = tmp123;
                }
                tmp123 = getArgument(this.paramSL, 18);
                if (tmp123 != "")
                {
                    this.XMLScreenState = tmp123;
                }

                // add IPTV , VISIO 10
                tmp123 = getArgument(this.paramSL, 19);
                // Only emptiness is tested, so any text, even "False", turns this on.
                if (tmp123 != "")
                {
                    this.iptv = true;
                }
                tmp123 = getArgument(this.paramSL, 20);
                if (tmp123 != "")
                {
                    this.iptvDir = tmp123;
                }

                // screen control: samsung command
                tmp123 = getArgument(this.paramSL, 21);
                // Slot 21 is copied verbatim; an empty slot keeps "".
                if (tmp123 != "")
                {
                    this.SamsungScreenCommand = tmp123;
                }

                // pour choisir la durée d'affichage 
                tmp123 = getArgument(this.paramSL, 22);
                if (tmp123 != "")
                {
                    // From slot 22 onward most numeric slots parse inside an empty catch, so a bad
                    // value leaves the field at its reset default and decoding continues. Slot 42
                    // is the exception.
                    try
                    {
                        this.dureeMedia = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // pour selection liste de medias
                tmp123 = getArgument(this.paramSL, 23);
                if (tmp123 != "")
                {
                    this.listeMedia = tmp123;
                }

                // heures de tempo contrôle ecran
                tmp123 = getArgument(this.paramSL, 24);
                if (tmp123 != "")
                {
                    try
                    {
                        this.heure1 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }

                }
                // Slots 25 to 29 repeat the guarded pattern of slot 24 for heure2 to heure6.
                tmp123 = getArgument(this.paramSL, 25);
                if (tmp123 != "")
                {
                    try
                    {
                        this.heure2 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }

                }
                tmp123 = getArgument(this.paramSL, 26);
                if (tmp123 != "")
                {
                    try
                    {
                        this.heure3 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }

                }
                tmp123 = getArgument(this.paramSL, 27);
                if (tmp123 != "")
                {
                    try
                    {
                        this.heure4 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }

                }
                tmp123 = getArgument(this.paramSL, 28);
                if (tmp123 != "")
                {
                    try
                    {
                        this.heure5 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }

                }
                tmp123 = getArgument(this.paramSL, 29);
                if (tmp123 != "")
                {
                    try
                    {
                        this.heure6 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }

                }

                // en cas d'export via CP : par défaut, le job ID
                tmp123 = getArgument(this.paramSL, 30);
                // Slot 30 fills jobID, which putArgument reset to 0.
                if (tmp123 != "")
                {
                    try
                    {
                        this.jobID = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // vue Every Where
                tmp123 = getArgument(this.paramSL, 31);
                // Slot 31 is copied verbatim; an empty slot keeps "".
                if (tmp123 != "")
                {
                    this.vueEveryWhere = tmp123;
                }

                this.modeExport = 0;
                // Slot 32; when absent or unparsable, modeExport stays 0.
                tmp123 = getArgument(this.paramSL, 32);
                if (tmp123 != "")
                {
                    try
                    {
                        this.modeExport = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // en cas d'export via CP : ici, le job ID du CP
                tmp123 = getArgument(this.paramSL, 33);
                // Slot 33 fills jobID1 and is parsed the same guarded way as slot 30.
                if (tmp123 != "")
                {
                    try
                    {
                        this.jobID1 = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // pour scalage du player PC : flags
                tmp123 = getArgument(this.paramSL, 34);
                // Slot 34; its value is kept as a plain integer, and no flag bits are interpreted
                // here.
                if (tmp123 != "")
                {
                    try
                    {
                        this.resFlags = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // pour scalage du player PC : scrx
                tmp123 = getArgument(this.paramSL, 35);
                if (tmp123 != "")
                {
                    try
                    {
                        this.scrx = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }


                // pour scalage du player PC : scry
                tmp123 = getArgument(this.paramSL, 36);
                if (tmp123 != "")
                {
                    try
                    {
                        this.scry = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }


                // pour scalage du player PC : resDx
                tmp123 = getArgument(this.paramSL, 37);
                if (tmp123 != "")
                {
                    try
                    {
                        this.resDx = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }
                // pour scalage du player PC : resDy
                tmp123 = getArgument(this.paramSL, 38);
                if (tmp123 != "")
                {
                    try
                    {
                        this.resDy = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }
                // pour scalage du player PC : resTx
                tmp123 = getArgument(this.paramSL, 39);
                if (tmp123 != "")
                {
                    try
                    {
                        this.resTx = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // pour scalage du player PC : resTy
                tmp123 = getArgument(this.paramSL, 40);
                if (tmp123 != "")
                {
                    try
                    {
                        this.resTy = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }


                // AJOUTE 15/10/14
                // licence
                tmp123 = getArgument(this.paramSL, 41);
                // Slot 41; a bad value leaves licence at 0.
                if (tmp123 != "")
                {
                    try
                    {
                        this.licence = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

                // position de l'image sur l'écran
                tmp123 = getArgument(this.paramSL, 42);
                // Unguarded Parse on the last paramSL slot.
                if (tmp123 != "")
                {
                    this.flags = Int32.Parse(tmp123);
                }

            }

            // construction des argument pour les explications du schedule
            if (this.paramSL1 != null && this.paramSL1 != "")
            {
                // Unlike the string slots of paramSL, these are assigned without an emptiness
                // test. Each field takes exactly what getArgument returns for its slot.
                this.Societe = getArgument(this.paramSL1, 1);
                this.Integrateur = getArgument(this.paramSL1, 2);
                this.clientName = getArgument(this.paramSL1, 3);
                this.clientMail = getArgument(this.paramSL1, 4);
                this.clientTel = getArgument(this.paramSL1, 5);
                this.adminName = getArgument(this.paramSL1, 6);
                this.adminMail = getArgument(this.paramSL1, 7);
                this.adminTel = getArgument(this.paramSL1, 8);
                this.clientPrenom = getArgument(this.paramSL1, 9);
                this.adminPrenom = getArgument(this.paramSL1, 10);
                // Slot 11 is numeric, so it is the one early slot here that is tested and parsed
                // rather than assigned.
                tmp123 = getArgument(this.paramSL1, 11);
                if (tmp123 != "")
                {
                    try
                    {
                        this.nbreLicences = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }
                // Slots 12 to 18 continue the verbatim string assignment; the two phone fields at
                // 17 and 18 follow the address and comment fields.
                this.adresse = getArgument(this.paramSL1, 12);
                this.ville = getArgument(this.paramSL1, 13);
                this.codePostal = getArgument(this.paramSL1, 14);
                this.pays = getArgument(this.paramSL1, 15);
                this.commentaires = getArgument(this.paramSL1, 16);
                this.clientPortable = getArgument(this.paramSL1, 17);
                this.adminPortable = getArgument(this.paramSL1, 18);
                // Slot 19 fills jjID inside an empty catch, so a bad value leaves 0.
                tmp123 = getArgument(this.paramSL1, 19);
                if (tmp123 != "")
                {
                    try
                    {
                        this.jjID = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }
                // Slot 20 fills publishJobID inside an empty catch.
                tmp123 = getArgument(this.paramSL1, 20);
                if (tmp123 != "")
                {
                    try
                    {
                        this.publishJobID = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }
                // Slot 21 uses the same userID:right pair format as slot 7 and appends to
                // slRightL1. The Parse calls inside the loop have no try, so a bad pair throws and
                // slots 22 and 23 are not read.
                tmp123 = getArgument(this.paramSL1, 21);
                if (tmp123 != "")
                {
                    String element123;
                    String element123f;

                    while (tmp123 != "")
                    {
                        posseparator = tmp123.IndexOf(',');
                        if (posseparator != -1)
                        {
                            element123 = tmp123.Substring(0, posseparator);
                            tmp123 = tmp123.Substring(posseparator + 1);
                        }
                        else
                        {
                            element123 = tmp123;
                            tmp123 = "";
                        }
                        posseparator = element123.IndexOf(':');
                        if (posseparator != -1)
                        {
                            element123f = element123.Substring(posseparator + 1);
                            element123 = element123.Substring(0, posseparator);
                            Int32 elemID = Int32.Parse(element123);
                            Int32 elemR = Int32.Parse(element123f);
                            SElementRights elem = new SElementRights();
                            elem._userID = elemID;
                            elem._right = elemR;
                            this.slRightL1.Add(elem);
                        }
                    }
                }

                // stats config
                this.statsConfig = getArgument(this.paramSL1, 22);
                // Slot 23 is numeric and guarded; statsConfig above it is taken verbatim.
                tmp123 = getArgument(this.paramSL1, 23);
                if (tmp123 != "")
                {
                    try
                    {
                        this.jobStats = Int32.Parse(tmp123);
                    }
                    catch
                    {
                    }
                }

            }

            return;
        }


        /// <summary>
        /// Builds paramSL and paramSL1 from the fields. A value equal to its default (0, "", false,
        /// 2 for masterMode, or 256 for publishMode) is not written at all, so its slot is left out
        /// and putArgument restores the default for it.
        /// </summary>
        public void faitArgument()
        {
            // Collects the comma-joined pair text for the three list slots.
            String tmp;
            // Starts from empty, so slot 13 and every field still at its default are absent from
            // the result rather than written as zero or "".
            this.paramSL = "";
            if (this.heritage != 0)
            {
                // Slots are appended in ascending order through addArgument, with numbers
                // converted by ToString, which matches the Int32.Parse in putArgument.
                this.paramSL = addArgument(this.paramSL, 1, this.heritage.ToString());
            }
            if (this.numLevel != 0)
            {
                this.paramSL = addArgument(this.paramSL, 2, this.numLevel.ToString());
            }
            if (this.viewMode != 0)
            {
                this.paramSL = addArgument(this.paramSL, 3, this.viewMode.ToString());
            }
            // publishMode starts at 256 rather than 0, so slot 4 is left out for 256, the value
            // putArgument reads back for it, and an explicit 0 is written.
            if (this.publishMode != 256)
            {
                this.paramSL = addArgument(this.paramSL, 4, this.publishMode.ToString());
            }
            if (this.timeSlot != 0)
            {
                this.paramSL = addArgument(this.paramSL, 5, this.timeSlot.ToString());
            }
            // 2 is this field's default in both the constructor and putArgument, so it is omitted,
            // and any other value, including 0, is written.
            if (this.masterMode != 2)
            {
                // AJOUTE 17/09/12
                this.paramSL = addArgument(this.paramSL, 6, this.masterMode.ToString());
                // END AJOUTE 17/09/12
            }
            // Joins entries as userID:right with commas, the form putArgument splits; two entries
            // (5,3) and (7,1) give "5:3,7:1". An empty list writes no slot 7, which decodes back
            // to an empty list.
            if (this._slRightL.Count != 0)
            {
                tmp = "";
                for (int i = 0; i < this._slRightL.Count; i++)
                {
                    if (tmp != "")
                    {
                        tmp += ",";
                    }
                    tmp += this._slRightL[i]._userID.ToString() + ":" + this._slRightL[i]._right.ToString();
                }
                this.paramSL = addArgument(this.paramSL, 7, tmp);
            }
            // Written verbatim; an empty directory omits slot 8.
            if (this._TVSlideDir != "")
            {
                this.paramSL = addArgument(this.paramSL, 8, this._TVSlideDir);
            }
            if (this.publishEvery != 0)
            {
                this.paramSL = addArgument(this.paramSL, 9, this.publishEvery.ToString());
            }
            // Same joining as slot 7, applied to the mail list for slot 10.
            if (this._slMail.Count != 0)
            {
                tmp = "";
                for (int i = 0; i < this._slMail.Count; i++)
                {
                    if (tmp != "")
                    {
                        tmp += ",";
                    }
                    tmp += this._slMail[i]._userID.ToString() + ":" + this._slMail[i]._right.ToString();
                }
                this.paramSL = addArgument(this.paramSL, 10, tmp);
            }
            if (this.upperLevelWarn != 0)
            {
                this.paramSL = addArgument(this.paramSL, 11, this.upperLevelWarn.ToString());
            }
            if (this.ChangeOnlyAfterEndOfCycle != 0)
            {
                this.paramSL = addArgument(this.paramSL, 12, this.ChangeOnlyAfterEndOfCycle.ToString());
            }

            //#define	ATTR_GROUPEDEMARRAGE	14
            if (this.groupeDemarrage != 0)
            {
                this.paramSL = addArgument(this.paramSL, 14, this.groupeDemarrage.ToString());
            }

            // #define	ATTR_GROUPEFIN	15
            if (this.groupeFin != 0)
            {
                this.paramSL = addArgument(this.paramSL, 15, this.groupeFin.ToString());
            }

            // AJOUTE 12/08/13
            // Mstar for monitor
            if (this.XMLScreenOn != "")
            {
                this.paramSL = addArgument(this.paramSL, 16, this.XMLScreenOn);
            }
            if (this.XMLScreenOff != "")
            {
                this.paramSL = addArgument(this.paramSL, 17, this.XMLScreenOff);
            }
            if (this.XMLScreenState != "")
            {
                this.paramSL = addArgument(this.paramSL, 18, this.XMLScreenState);
            }

            ////////// VISIO 10 add IPTV 
            if (this.iptv == true)
            {
                // Writes "True", which putArgument accepts because it only checks that the slot is
                // non-empty.
                this.paramSL = addArgument(this.paramSL, 19, this.iptv.ToString());
            }
            if (this.iptvDir != "")
            {
                this.paramSL = addArgument(this.paramSL, 20, this.iptvDir);
            }
            ////////// END VISIO 10 add IPTV 


            // screen control: samsung command
            if (this.SamsungScreenCommand != "")
            {
                this.paramSL = addArgument(this.paramSL, 21, this.SamsungScreenCommand);
            }

            // pour choisir la durée d'affichage 
            if (this.dureeMedia != 0)
            {
                this.paramSL = addArgument(this.paramSL, 22, this.dureeMedia.ToString());
            }

            // pour selection liste de medias
            if (this.listeMedia != "")
            {
                this.paramSL = addArgument(this.paramSL, 23, this.listeMedia);
            }

            // heures de tempo contrôle ecran
            if (this.heure1 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 24, this.heure1.ToString());
            }
            if (this.heure2 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 25, this.heure2.ToString());
            }
            if (this.heure3 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 26, this.heure3.ToString());
            }
            if (this.heure4 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 27, this.heure4.ToString());
            }
            if (this.heure5 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 28, this.heure5.ToString());
            }
            if (this.heure6 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 29, this.heure6.ToString());
            }

            // en cas d'export via CP : par défaut, le job ID
            if (this.jobID != 0)
            {
                // Written only when non-zero; an absent slot 30 decodes back to 0.
                this.paramSL = addArgument(this.paramSL, 30, this.jobID.ToString());
            }

            // vue Every Where
            if (this.vueEveryWhere != "")
            {
                this.paramSL = addArgument(this.paramSL, 31, this.vueEveryWhere);
            }

            // mode d'export
            if (this.modeExport != 0)
            {
                this.paramSL = addArgument(this.paramSL, 32, this.modeExport.ToString());
            }

            // en cas d'export via CP : ici, le job ID du CP
            if (this.jobID1 != 0)
            {
                this.paramSL = addArgument(this.paramSL, 33, this.jobID1.ToString());
            }

            // pour scalage du player PC : resFlags
            if (this.resFlags != 0)
            {
                // Slots 34 to 40 are each written only when non-zero, and putArgument restores 0
                // for any missing one.
                this.paramSL = addArgument(this.paramSL, 34, this.resFlags.ToString());
            }

            // pour scalage du player PC : scrx
            if (this.scrx != 0)
            {
                this.paramSL = addArgument(this.paramSL, 35, this.scrx.ToString());
            }

            // pour scalage du player PC : scry
            if (this.scry != 0)
            {
                this.paramSL = addArgument(this.paramSL, 36, this.scry.ToString());
            }

            // pour scalage du player PC : resDx
            if (this.resDx != 0)
            {
                this.paramSL = addArgument(this.paramSL, 37, this.resDx.ToString());
            }

            if (this.resDy != 0)
            {
                this.paramSL = addArgument(this.paramSL, 38, this.resDy.ToString());
            }

            if (this.resTx != 0)
            {
                this.paramSL = addArgument(this.paramSL, 39, this.resTx.ToString());
            }

            if (this.resTy != 0)
            {
                this.paramSL = addArgument(this.paramSL, 40, this.resTy.ToString());
            }

            // Slot 41 is written only when non-zero.
            if (this.licence != 0)
            {
                this.paramSL = addArgument(this.paramSL, 41, this.licence.ToString());
            }
            // Slot 42 is written last and only when non-zero.
            if (this.flags != 0)
            {
                this.paramSL = addArgument(this.paramSL, 42, this.flags.ToString());
            }

            // argument 1 pour export
            // headers paramSL1
            this.paramSL1 = "";
            // paramSL1 is rebuilt from empty with the client, job and statistics fields. Each
            // empty string or zero is omitted, and putArgument then assigns those missing string
            // slots straight from getArgument.
            if (this.Societe != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 1, this.Societe);
            }
            if (this.Integrateur != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 2, this.Integrateur);
            }
            if (this.clientName != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 3, this.clientName);
            }
            if (this.clientMail != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 4, this.clientMail);
            }
            if (this.clientTel != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 5, this.clientTel);
            }
            if (this.adminName != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 6, this.adminName);
            }
            if (this.adminMail != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 7, this.adminMail);
            }
            if (this.adminTel != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 8, this.adminTel);
            }
            if (this.clientPrenom != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 9, this.clientPrenom);
            }
            if (this.adminPrenom != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 10, this.adminPrenom);
            }
            // Slot 11 holds the licence count as text; 0 is omitted and putArgument restores 0.
            if (this.nbreLicences != 0)
            {
                this.paramSL1 = addArgument(this.paramSL1, 11, this.nbreLicences.ToString());
            }
            if (this.adresse != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 12, this.adresse);
            }
            if (this.ville != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 13, this.ville);
            }
            if (this.codePostal != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 14, this.codePostal);
            }
            if (this.pays != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 15, this.pays);
            }
            if (this.commentaires != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 16, this.commentaires);
            }
            if (this.clientPortable != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 17, this.clientPortable);
            }
            if (this.adminPortable != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 18, this.adminPortable);
            }
            // Slots 19 and 20 carry jjID and publishJobID only when they are non-zero.
            if (this.jjID != 0)
            {
                this.paramSL1 = addArgument(this.paramSL1, 19, this.jjID.ToString());
            }
            if (this.publishJobID != 0)
            {
                this.paramSL1 = addArgument(this.paramSL1, 20, this.publishJobID.ToString());
            }
            // Same userID:right joining as slot 7, written to slot 21 of paramSL1.
            if (this.slRightL1.Count != 0)
            {
                tmp = "";
                for (int i = 0; i < this.slRightL1.Count; i++)
                {
                    if (tmp != "")
                    {
                        tmp += ",";
                    }
                    tmp += this.slRightL1[i]._userID.ToString() + ":" + this.slRightL1[i]._right.ToString();
                }
                this.paramSL1 = addArgument(this.paramSL1, 21, tmp);
            }

            // statsConfig and jobStats fill the last two slots, 22 and 23.
            if (this.statsConfig != "")
            {
                this.paramSL1 = addArgument(this.paramSL1, 22, this.statsConfig);
            }
            if (this.jobStats != 0)
            {
                this.paramSL1 = addArgument(this.paramSL1, 23, this.jobStats.ToString());
            }
        }

        /// <summary>
        /// Looks up com in playerPCParamsCom with ordinal string equality and returns the value at
        /// the first matching index. It returns "" when the list is empty or nothing matches, so an
        /// empty result also comes back for a command stored with an empty value.
        /// </summary>
        public String prendParamPlayerPC(String com)
        {
            int nb = this.playerPCParamsCom.Count;
            if (nb == 0)
            {
                return "";
            }
            for (int i = 0; i < nb; i++)
            {
                // The first match wins, so a command listed twice always yields its earlier value.
                if (this.playerPCParamsCom[i] == com)
                {
                    return this.playerPCParamsVal[i];
                }
            }
            return "";
        }

        /// <summary>
        /// Replaces the value paired with the first command equal to com. A command not already in
        /// playerPCParamsCom is not added, so the call then does nothing.
        /// </summary>
        public void metParamPlayerPC(String com, String param)
        {
            int nb = this.playerPCParamsCom.Count;
            if (nb == 0)
            {
                return;
            }
            for (int i = 0; i < nb; i++)
            {
                if (this.playerPCParamsCom[i] == com)
                {
                    // The break stops after the first match, which is the same entry
                    // prendParamPlayerPC reads; later duplicates keep their values.
                    this.playerPCParamsVal[i] = param;
                    break;
                }
            }
        }
    }

}
