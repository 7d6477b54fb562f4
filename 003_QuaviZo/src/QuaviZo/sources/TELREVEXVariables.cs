/*
 * Holds the XML-serializable configuration objects for bookings. TELREVEXBookingElt describes one
 * booking source: its connection settings, buildings, rooms and change flags. TELREVEXBookingParam
 * gathers a list of these with some global options. TELREVEXBookingParam, TELREVEXSiteParam,
 * TELREVEXDevicesParameters and wallDefinitionFile share one set of persistence helpers:
 * saveToString and loadFromString round-trip through XmlSerializer in memory, load reads a file
 * and declares the xsi and xsd prefixes when absent, and write saves to a file. An element's
 * non-serialized runtime values are packed into Param1 by faitArgument before saving and unpacked
 * by metArgument after loading, while rlu is rebuilt by putParams from TELREVEXKeyRoomListG. Most
 * failures are printed to the console and become null, an empty string or a default object rather
 * than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Reflection;
using System.Security.Principal;
using Microsoft.Win32;

namespace QuaviZo.sources
{
    /// <summary>
    /// One configured booking source. Public properties and public fields without XmlIgnore go into
    /// the XML. Fields marked XmlIgnore live only in memory and are gone after a reload unless they
    /// are carried through Param1 or rebuilt.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingElt
    {
        /// <summary>
        /// Identifier of the element; copie leaves it at 0 in the copy.
        /// </summary>
        public int idBElt { get; set; }

        public string filename { get; set; }
        public int mode { get; set; }
        public string googleKey { get; set; }
        public int nbreJours { get; set; }
        public int nbreJours1 { get; set; }
        public string exchange2007URL { get; set; }
        public string exchange2010URL { get; set; }
        public string requeaURL { get; set; }
        public string grrURL { get; set; }
        public string user { get; set; }
        public string password { get; set; }
        public string cryptedPassword { get; set; }
        public int logoID { get; set; }
        public string logo { get; set; }
        public int flags { get; set; }
        public int calendarNum { get; set; }
        public string TELREVEXKeyID { get; set; }
        /// <summary>
        /// Semicolon-separated "rl,ug" pairs that TELREVEXBookingParam.putParams turns into the rlu
        /// list.
        /// </summary>
        public string TELREVEXKeyRoomListG { get; set; }

        /// <summary>
        /// Slot 7 of the Param1 argument string; metArgument fills it and faitArgument writes it
        /// back.
        /// </summary>
        [XmlIgnore]
        public string securitySID = "";
        /// <summary>
        /// Slot 2 of the Param1 argument string.
        /// </summary>
        [XmlIgnore]
        public string nomListeSalles = "";
        /// <summary>
        /// Slot 4 of the Param1 argument string.
        /// </summary>
        [XmlIgnore]
        public string sboTenant = "";
        /// <summary>
        /// Slot 5 of the Param1 argument string.
        /// </summary>
        [XmlIgnore]
        public string sboAppId = "";
        /// <summary>
        /// Slot 6 of the Param1 argument string.
        /// </summary>
        [XmlIgnore]
        public string sboRedirect = "";

        public bool modeBatiment { get; set; }
        public int company_ID { get; set; }
        public int mode1 { get; set; }
        public string Description { get; set; }
        public string url { get; set; }
        /// <summary>
        /// Serialized carrier for the packed arguments, in the form "num,value¤num,value".
        /// faitArgument overwrites it completely, so anything in it outside slots 1 to 7 is dropped
        /// on the next rebuild.
        /// </summary>
        public string Param1 { get; set; }
        public string Param2 { get; set; }
        public string Param3 { get; set; }
        public string Param4 { get; set; }
        public string Param5 { get; set; }
        public int Flags1 { get; set; }
        public int Flags2 { get; set; }

        /// <summary>
        /// Null by default; neither the constructor nor copie creates it.
        /// </summary>
        public exchangeCacheServer exchangeCacheServers { get; set; }

        /// <summary>
        /// Element-level room list. clearModifs and regardeModifs do not look at it, only at the
        /// rooms inside Batiments.
        /// </summary>
        public List<Room> Rooms { get; set; }
        /// <summary>
        /// Left null by the constructor and not serialized.
        /// </summary>
        [XmlIgnore]
        public List<int> avertirID;
        /// <summary>
        /// Not serialized; false after construction and after deserialization.
        /// </summary>
        [XmlIgnore]
        public bool loaded;

        public List<Batiment> Batiments { get; set; }
        /// <summary>
        /// Ids of removed buildings. Any entry makes regardeModifs report a change, and clearModifs
        /// replaces the list with an empty one.
        /// </summary>
        public List<int> deleteBatiments { get; set; }

        /// <summary>
        /// Serialized flag. regardeModifs does not read it, looking only at the buildings and their
        /// contents, and copie always sets it to false in the copy.
        /// </summary>
        public bool modifs { get; set; }

        // variables specifiques au serveur
        [XmlIgnore]
        public TELREVEXBooking b;
        /// <summary>
        /// A freshly constructed or deserialized element has this null until putParams adds the
        /// first pair.
        /// </summary>
        [XmlIgnore]
        public List<RoomLU> rlu; // chaine TELREVEXClic ; codage de toutes les associations des rooms de b entre CL et UG
        /// <summary>
        /// Slot 1 of Param1. 0 means unset and is not written by faitArgument.
        /// </summary>
        [XmlIgnore]
        public int dureeMaxEvenement;
        /// <summary>
        /// Slot 3 of Param1; 0 is likewise left out of Param1.
        /// </summary>
        [XmlIgnore]
        public int office365Token;

        /// <summary>
        /// Gives every string an empty value and every list an empty instance; mode = 1 and
        /// nbreJours = 2 are the only non-zero defaults. XmlSerializer also runs this constructor,
        /// so properties missing from a file keep these values.
        /// </summary>
        public TELREVEXBookingElt()
        {
            idBElt = 0;
            filename = "";
            mode = 1;
            googleKey = "";
            nbreJours = 2;
            nbreJours1 = 0;
            exchange2007URL = "";
            exchange2010URL = "";
            requeaURL = "";
            grrURL = "";
            user = "";
            password = "";
            cryptedPassword = "";
            logoID = 0;
            logo = "";
            flags = 0;
            calendarNum = 0;
            TELREVEXKeyID = "";
            TELREVEXKeyRoomListG = "";
            modeBatiment = false;
            company_ID = 0;
            mode1 = 0;
            Description = "";
            url = "";
            Param1 = "";
            Param2 = "";
            Param3 = "";
            Param4 = "";
            Param5 = "";
            Flags1 = 0;
            Flags2 = 0;

            exchangeCacheServers = null;

            Rooms = new List<Room>();
            Batiments = new List<Batiment>();
            deleteBatiments = new List<int>();

            modifs = false;
        }

        /// <summary>
        /// Unpacks Param1 into the seven in-memory fields. Every field is reset first, so a slot
        /// missing from Param1 ends up at 0 or "" rather than keeping an older value, and a null or
        /// empty Param1 leaves them all reset. Call it after loading and call faitArgument before
        /// saving, or edits to these fields are lost.
        /// </summary>
        public void metArgument()
        {
            dureeMaxEvenement = 0;
            office365Token = 0;
            nomListeSalles = "";
            sboTenant = "";
            sboAppId = "";
            sboRedirect = "";
            securitySID = "";

            if (Param1 != null && Param1 != "")
            {
                string arg;

                // durée max. des evenements
                arg = getArgument(Param1, 1);
                // A non-numeric value such as "1,abc" is swallowed by the empty catch and leaves
                // dureeMaxEvenement at 0.
                if (arg != "")
                {
                    try
                    {
                        dureeMaxEvenement = int.Parse(arg);
                    }
                    catch
                    {
                    }
                }

                // nom de la liste des salles
                nomListeSalles = getArgument(Param1, 2);
                // numero du token Office 365

                arg = getArgument(Param1, 3);
                // Same rule here: an unparsable token leaves office365Token at 0.
                if (arg != "")
                {
                    try
                    {
                        office365Token = int.Parse(arg);
                    }
                    catch
                    {
                    }
                }

                // sboTenant
                sboTenant = getArgument(Param1, 4);
                // sboAppId
                sboAppId = getArgument(Param1, 5);
                // sboRedirect
                sboRedirect = getArgument(Param1, 6);
                // Text slots are copied as found, giving "" when the slot is absent.
                securitySID = getArgument(Param1, 7);
            }
        }

        /// <summary>
        /// Returns the value of slot num from a "num,value¤num,value" string. It gives "" if the
        /// slot is absent, the source is null or empty, or a key is not an integer. The scan jumps
        /// from separator to separator and reads the key before each comma. Example with
        /// "1,30¤2,Salles¤7,S-1" and num 2: key 1 is skipped and debut moves to the '¤' at index 4.
        /// The next comma is at 6, key "2" matches, and the text from index 7 up to the '¤' at 13
        /// gives "Salles".
        /// </summary>
        public string getArgument(string source, int num)
        {
            int debut = -1;
            int trouvePoint = -1;
            int numDonnee = -1;

            try
            {
                if (source == null || source == "")
                {
                    return "";
                }

                while (true)
                {
                    // Searching from debut + 1 makes the first key start at index 0 while debut is
                    // -1; later keys start just after a '¤'.
                    trouvePoint = source.IndexOf(',', debut + 1);
                    if (trouvePoint == -1)
                    {
                        break;
                    }

                    // A key that is not an integer throws here, and the catch below turns that
                    // into "".
                    numDonnee = int.Parse(source.Substring(debut + 1, trouvePoint - debut - 1));
                    // Keys are expected in ascending order, as faitArgument writes them. For num 3
                    // in the example above, key 7 follows keys 1 and 2 and ends the search with
                    // "".
                    if (numDonnee > num)
                    {
                        break;
                    }

                    if (numDonnee == num)
                    {
                        // fin de la donnée trouvée ou pas
                        int fin = source.IndexOf('¤', trouvePoint + 1);
                        // A value may contain commas, since only '¤' ends it; the last slot runs
                        // to the end of the string.
                        if (fin == -1)
                        {
                            return source.Substring(trouvePoint + 1);
                        }

                        return source.Substring(trouvePoint + 1, fin - trouvePoint - 1);
                    }

                    // Skips past this value to the next separator, so a comma inside a skipped
                    // value is never taken for a key delimiter.
                    debut = source.IndexOf('¤', trouvePoint + 1);
                    if (debut == -1)
                    {
                        break;
                    }
                }

                // Reached when the scan runs out of commas or separators before finding num.
                return "";
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Rebuilds Param1 from scratch in slot order 1 to 7 and leaves out zero numbers and empty
        /// strings, so the keys ascend as getArgument expects. Example: dureeMaxEvenement 30 and
        /// nomListeSalles "Salles", with nothing else set, give "1,30¤2,Salles". Values must not
        /// contain '¤', since getArgument reads it as the end of a value.
        /// </summary>
        public void faitArgument()
        {
            Param1 = "";
            if (dureeMaxEvenement != 0)
            {
                Param1 = addArgument(Param1, 1, dureeMaxEvenement.ToString());
            }
 
            if (nomListeSalles != "")
            {
                Param1 = addArgument(Param1, 2, nomListeSalles);
            }

            if (office365Token != 0)
            {
                Param1 = addArgument(Param1, 3, office365Token.ToString());
            }

            if (sboTenant != "")
            {
                Param1 = addArgument(Param1, 4, sboTenant);
            }

            if (sboAppId != "")
            {
                Param1 = addArgument(Param1, 5, sboAppId);
            }

            if (sboRedirect != "")
            {
                Param1 = addArgument(Param1, 6, sboRedirect);
            }

            if (securitySID != "")
            {
                Param1 = addArgument(Param1, 7, securitySID);
            }
        }

        /// <summary>
        /// Appends one "num,value" pair, putting '¤' only between pairs; a null or empty arg leaves
        /// source unchanged. Existing keys are not checked, so adding the same num twice stores
        /// both pairs, and getArgument returns the first.
        /// </summary>
        public string addArgument(string source, int num, string arg)
        {
            if (source == null)
            {
                source = "";
            }

            if (arg == null || arg == "")
            {
                return source;
            }

            if (source == "")
            {
                return source + num.ToString() + "," + arg;
            }

            return source + "¤" + num.ToString() + "," + arg;
        }

        /// <summary>
        /// Marks the element as saved: its own flag, its deleted-building list, each building's
        /// flag and deleted-room list, and the flags of each building's rooms and their resources.
        /// Only Batiments is walked; the element-level Rooms list is untouched.
        /// </summary>
        public void clearModifs()
        {
            modifs = false;
            // A new list is assigned rather than the old one cleared, so any other holder of the
            // old list keeps its contents.
            deleteBatiments = new List<int>();

            if (Batiments != null && Batiments.Count > 0)
            {
                for(int inb = 0; inb < Batiments.Count; inb ++)
                {
                    Batiment bat = Batiments[inb];
                    bat.modifs = false;
                    bat.deletedRooms = new List<int>();
                    if (bat.Rooms != null && bat.Rooms.Count > 0)
                    {
                        for(int j = 0; j < bat.Rooms.Count; j ++)
                        {
                            Room rm = bat.Rooms[j];
                            rm.modifs = false;
                            if (rm.ressources != null && rm.ressources.Count > 0)
                            {
                                for (int k = 0; k < rm.ressources.Count; k++)
                                {
                                    rm.ressources[k].modifs = false;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true at the first pending change it meets. Deleted buildings come first. Then,
        /// building by building, it checks the building flag, its room flags, its sensor flags and
        /// its lists of deleted resources, rooms and sensors. Returns false when none is found,
        /// including when Batiments is null or empty.
        /// </summary>
        public bool regardeModifs()
        {
            if (deleteBatiments.Count > 0)
            {
                return true;
            }

            if (Batiments != null && Batiments.Count > 0)
            {
                for (int inb = 0; inb < Batiments.Count; inb++)
                {
                    Batiment bat = Batiments[inb];
                    if (bat.modifs)
                    {
                        return true;
                    }

                    if (bat.Rooms != null && bat.Rooms.Count > 0)
                    {
                        for (int j = 0; j < bat.Rooms.Count; j++)
                        {
                            Room rm = bat.Rooms[j];
                            if (rm.modifs)
                            {
                                return true;
                            }
                        }
                    }

                    if (bat.capteurs != null && bat.capteurs.Count > 0)
                    {
                        for (int j = 0; j < bat.capteurs.Count; j++)
                        {
                            if (bat.capteurs[j].modifs)
                            {
                                return true;
                            }
                        }
                    }


                    // Deletions count as changes even when no remaining object carries a flag.
                    if (bat.deletedRessources.Count > 0)
                    {
                        return true;
                    }
                    if (bat.deletedRooms.Count > 0)
                    {
                        return true;
                    }
                    if (bat.deletedCapteurs.Count > 0)
                    {
                        return true;
                    }

                }

            }


            return false;
        }

        /// <summary>
        /// Returns a new element holding the scalar settings assigned below, with modifs cleared.
        /// idBElt, exchangeCacheServers, the Rooms and Batiments lists and the non-serialized
        /// fields keep the constructor defaults.
        /// </summary>
        public TELREVEXBookingElt copie()
        {
            TELREVEXBookingElt bk = new TELREVEXBookingElt();
            try
            {
                bk.filename = filename;
                bk.mode = mode;
                bk.googleKey = googleKey;
                bk.nbreJours = nbreJours;
                bk.nbreJours1 = nbreJours1;
                bk.exchange2007URL = exchange2007URL;
                bk.exchange2010URL = exchange2010URL;
                bk.grrURL = grrURL;
                bk.user = user;
                bk.password = password;
                bk.cryptedPassword = cryptedPassword;
                bk.logo = logo;
                bk.logoID = logoID;
                bk.flags = flags;
                bk.calendarNum = calendarNum;
                bk.TELREVEXKeyID = TELREVEXKeyID;
                bk.TELREVEXKeyRoomListG = TELREVEXKeyRoomListG;
                bk.modeBatiment = modeBatiment;
                bk.company_ID = company_ID;
                bk.mode1 = mode1;
                bk.Description = Description;
                bk.url = url;
                bk.Param1 = Param1;
                bk.Param2 = Param2;
                bk.Param3 = Param3;
                bk.Param4 = Param4;
                bk.Param5 = Param5;
                bk.Flags1 = Flags1;
                bk.Flags2 = Flags2;
                // The copy always starts unmodified, whatever this element's flag is.
                bk.modifs = false;
            }
            catch
            {

            }

            return bk;
        }
    }

    /// <summary>
    /// Top-level configuration document with root element TELREVEXBookingParam. Its public fields
    /// are serialized, including the full list of booking elements.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    [XmlRoot("TELREVEXBookingParam")]
    public class TELREVEXBookingParam
    {
        public bool modeDebug;
        public bool modeSpecialPost; // renvoie 200 et le status Pending si ok
        public bool canTask; // appelle la task pour relancer les servies des l'installation du service
        public string mediasDir = "";
        public string mediasDirURL = "";

        /// <summary>
        /// Stays 100 when the XML omits it, because XmlSerializer keeps the values set by field
        /// initializers for elements it does not find.
        /// </summary>
        public int maxEvents = 100;

        public List<TELREVEXBookingElt> TELREVEXBookingElts = new List<TELREVEXBookingElt>();
        public List<int> deletedBookingElts = new List<int> { };

        public TELREVEXBookingParam()
        {

        }

        /// <summary>
        /// Decodes the serializer's output bytes as UTF-8 text.
        /// </summary>
        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        /// <summary>
        /// Encodes the XML text as UTF-8 for the deserializer; a null argument makes GetBytes
        /// throw.
        /// </summary>
        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Serializes pObject in memory with indentation, turns the bytes into text and writes the
        /// text to filename. Any failure is printed and swallowed, whether it is a type
        /// XmlSerializer cannot handle or an unwritable path, so callers cannot tell whether the
        /// file was written.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();


                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                // BaseStream is the MemoryStream created above, and ToArray copies all of its
                // bytes whatever its position.
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());


                // File.CreateText creates the file or truncates an existing one and writes UTF-8
                // text.
                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("error:" + e.Message.ToString());
            }
        }

        // sauvegarde en chaine de caractere
        public string saveToString()
        {
            // Same in-memory serialization as SerializeObject, but the XML text is returned; any
            // failure gives "".
            try
            {
                MemoryStream memoryStream = new MemoryStream();

                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, this);
                return (UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray()));
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Builds a new object from XML text and leaves this instance unchanged, so the caller must
        /// use the result. Null or empty input gives null, and so does XML that fails to parse,
        /// after a console message. Unlike load, this method adds no namespace declarations.
        /// </summary>
        public TELREVEXBookingParam loadFromString(string s)
        {
            if (s == null || s == "")
            {
                return null;
            }

            TELREVEXBookingParam toup = null;

            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(TELREVEXBookingParam));
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                // Deserialize throws on malformed XML or an unexpected root element, and the catch
                // below turns that into a null result.
                toup = (TELREVEXBookingParam)deserializer.Deserialize(memoryStream);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

            return toup;
        }


        /// <summary>
        /// Reads the whole file, adds the namespace declarations if they are missing and
        /// deserializes into a new object, leaving this one unchanged. Any failure, from a missing
        /// file to bad XML, prints the message and returns null.
        /// </summary>
        public TELREVEXBookingParam load(string fname)
        {
            TELREVEXBookingParam toup = null;
            try
            {
                StreamReader sr = new StreamReader(fname);
                string s = "";
                s = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();


                // Declaring the xsi and xsd prefixes on the root lets elements that use them, such
                // as xsi:nil, parse when the file lacks the declarations. The check searches the
                // whole text without regard to case, and the replacement only matches a root tag
                // written exactly as "<TELREVEXBookingParam>".
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<TELREVEXBookingParam>", "<TELREVEXBookingParam xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                // This instance is overwritten by the next assignment; on failure the catch sets
                // it back to null.
                toup = new TELREVEXBookingParam();
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (TELREVEXBookingParam)deserializer.Deserialize(memoryStream);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
                toup = null;
            }
            return toup;
        }

        /// <summary>
        /// Saves this object to fname; SerializeObject already reports its own failures to the
        /// console.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
                return;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

        }

        /// <summary>
        /// Builds each element's rlu list from TELREVEXKeyRoomListG. That string holds
        /// ';'-separated pairs "rl,ug", and anything after a second comma is ignored. For example
        /// "A,1;B,2;A,3" gives A→1 and B→2: a later duplicate rl is skipped, not overwritten.
        /// Entries that have no comma are ignored. Calling it again only adds rl values not already
        /// present.
        /// </summary>
        public void putParams()
        {
            // A null or empty element list leaves everything unchanged.
            if (TELREVEXBookingElts != null && TELREVEXBookingElts.Count > 0)
            {
                for (int i = 0; i < TELREVEXBookingElts.Count; i++)
                {
                    TELREVEXBookingElt bk = TELREVEXBookingElts[i];
                    // A null TELREVEXKeyRoomListG passes this check and makes Split throw, which
                    // this method does not catch.
                    if (bk != null && bk.TELREVEXKeyRoomListG != "")
                    {
                        List<string> items = bk.TELREVEXKeyRoomListG.Split(';').ToList();
                        if (items != null && items.Count > 0)
                        {
                            for (int j = 0; j < items.Count; j++)
                            {
                                List<string> item = items[j].Split(',').ToList();
                                if (item != null && item.Count > 1)
                                {
                                    bool met = true;
                                    if (bk.rlu == null)
                                    {
                                        bk.rlu = new List<RoomLU>();
                                    }
                                    else
                                    {
                                        for (int k = 0; k < bk.rlu.Count; k++)
                                        {
                                            // This comparison is exact and case-sensitive, so "a"
                                            // and "A" become separate entries.
                                            if (bk.rlu[k].rl == item[0])
                                            {
                                                met = false;
                                            }
                                        }
                                    }
                                    if (met)
                                    {
                                        RoomLU rlu = new RoomLU();
                                        // Parts are not trimmed: "A, 1" stores rl "A" and ug " 1".
                                        rlu.rl = item[0];
                                        rlu.ug = item[1];
                                        bk.rlu.Add(rlu);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Site-level settings with the same persistence helpers as TELREVEXBookingParam. With no
    /// XmlRoot attribute, the root element takes the class name. Its rlu is a plain string, unlike
    /// the list of the same name in TELREVEXBookingElt.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXSiteParam
    {
        public bool bookinPolicy;
        public string TELREVEXKey = "";
        public string rlu = "";

        public TELREVEXSiteParam()
        {

        }

        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Writes the indented XML of pObject to filename, printing and swallowing any failure.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();


                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());


                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("error:" + e.Message.ToString());
            }
        }

        // sauvegarde en chaine de caractere
        public string saveToString()
        {
            // Returns "" when serialization fails.
            try
            {
                MemoryStream memoryStream = new MemoryStream();

                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, this);
                return (UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray()));
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns a new instance, or null for empty input or XML that fails to parse; this
        /// instance is not modified.
        /// </summary>
        public TELREVEXSiteParam loadFromString(string s)
        {
            if (s == null || s == "")
            {
                return null;
            }

            TELREVEXSiteParam toup = null;

            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(TELREVEXSiteParam));
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (TELREVEXSiteParam)deserializer.Deserialize(memoryStream);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

            return toup;
        }


        /// <summary>
        /// Returns null when the file cannot be read.
        /// </summary>
        public TELREVEXSiteParam load(string fname)
        {
            TELREVEXSiteParam toup = null;
            try
            {
                StreamReader sr = new StreamReader(fname);
                string s = "";
                s = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();


                // The namespace is added for the same reason as in TELREVEXBookingParam.load; the
                // patch only matches a root tag with no attributes.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<TELREVEXSiteParam>", "<TELREVEXSiteParam xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                // The catch below does not reset toup. If deserialization fails, the caller
                // therefore gets this default instance instead of null, unlike
                // TELREVEXBookingParam.load.
                toup = new TELREVEXSiteParam();
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (TELREVEXSiteParam)deserializer.Deserialize(memoryStream);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }
            return toup;
        }

        /// <summary>
        /// Persists through SerializeObject, which prints its own failures.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
                return;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

        }
    }

    /// <summary>
    /// Windows display settings that TELREVEXDeviceParameters.compare checks field by field.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDeviceParametersForWindows
    {
        public int modePortrait; // 0 ; 1 portrait retourne à 90° vers la gauche
        public int scrx;
        public int scry;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDeviceParametersForAndroid
    {
        public int screenOrientation; // 0 not set ; 1 portrait ; 2 landscape
    }

    /// <summary>
    /// Display and variable settings for one device; compare tells whether another set differs from
    /// this one.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDeviceParameters
    {
        public bool setParam;
        public string var0 = "";
        public string var1 = "";
        public string var2 = "";
        public int setVar0;
        public int setVar1;
        public int setVar2;
        public int levelID;
        /// <summary>
        /// Has no initializer, unlike var0 to var2, so it is null until set, and compare treats
        /// null and "" as different.
        /// </summary>
        public string fullName;
        public TELREVEXDeviceParametersForAndroid androidParams;
        public TELREVEXDeviceParametersForWindows windowsParams;

        /// <summary>
        /// Returns true on the first difference it finds and false only when every checked field
        /// matches. A nested androidParams or windowsParams that is set on one side and null on the
        /// other counts as a change. p must not be null.
        /// </summary>
        public bool compare(TELREVEXDeviceParameters p)
        {
            if (p.setParam != setParam)
            {
                return true;
            }

            // String != in C# compares contents, not references, so equal text in two objects is
            // not reported as a change.
            if (p.var0 != var0)
            {
                return true;
            }

            if (p.var1 != var1)
            {
                return true;
            }

            if (p.var2 != var2)
            {
                return true;
            }

            if (p.setVar0 != setVar0)
            {
                return true;
            }

            if (p.setVar1 != setVar1)
            {
                return true;
            }

            if (p.setVar2 != setVar2)
            {
                return true;
            }

            if (p.levelID != levelID)
            {
                return true;
            }

            if (p.fullName != fullName)
            {
                return true;
            }

            // When only p has Android, or Windows, parameters, it is reported as changed.
            if (p.androidParams != null && androidParams == null)
            {
                return true;
            }

            if (p.windowsParams != null && windowsParams == null)
            {
                return true;
            }

            if(p.androidParams == null && androidParams != null)
            {
                return true;
            }

            if (p.windowsParams == null && windowsParams != null)
            {
                return true;
            }

            // Reached only when both sides are null or both are set, since the mixed cases have
            // already returned.
            if (p.windowsParams != null && windowsParams != null)
            {
                if (p.windowsParams.modePortrait != windowsParams.modePortrait)
                {
                    return true;
                }

                if (p.windowsParams.scrx != windowsParams.scrx)
                {
                    return true;
                }

                if (p.windowsParams.scry != windowsParams.scry)
                {
                    return true;
                }
            }

            if (p.androidParams != null && androidParams != null)
            {
                if (p.androidParams.screenOrientation != androidParams.screenOrientation)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Container of per-device parameter sets with root element TELREVEXDevicesParameters and the
    /// same persistence helpers as the other configuration classes.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("TELREVEXDevicesParameters")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDevicesParameters
    {
        /// <summary>
        /// Starts empty, so a file with no entries loads as an empty list rather than null.
        /// </summary>
        public List<TELREVEXDeviceParameters> parameters = new List<TELREVEXDeviceParameters>();

        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Writes the indented XML of pObject to filename, printing and swallowing any failure.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();


                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());


                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("error:" + e.Message.ToString());
            }
        }

        // sauvegarde en chaine de caractere
        public string saveToString()
        {
            // Returns "" when serialization fails.
            try
            {
                MemoryStream memoryStream = new MemoryStream();

                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, this);
                return (UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray()));
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns a new instance, or null for empty input or XML that fails to parse; this
        /// instance is not modified.
        /// </summary>
        public TELREVEXDevicesParameters loadFromString(string s)
        {
            if (s == null || s == "")
            {
                return null;
            }

            TELREVEXDevicesParameters toup = null;

            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(TELREVEXDevicesParameters));
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (TELREVEXDevicesParameters)deserializer.Deserialize(memoryStream);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

            return toup;
        }


        /// <summary>
        /// Returns null when the file cannot be read.
        /// </summary>
        public TELREVEXDevicesParameters load(string fname)
        {
            TELREVEXDevicesParameters toup = null;
            try
            {
                StreamReader sr = new StreamReader(fname);
                string s = "";
                s = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();


                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<TELREVEXDevicesParameters>", "<TELREVEXDevicesParameters xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                // As in TELREVEXSiteParam.load, a failed deserialization returns this default
                // instance, not null.
                toup = new TELREVEXDevicesParameters();
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (TELREVEXDevicesParameters)deserializer.Deserialize(memoryStream);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }
            return toup;
        }

        public void write(string fname)
        {
            try
            {
                // Failures are printed inside SerializeObject; the caller gets no signal.
                SerializeObject(this, fname);
                return;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

        }
    }

    /// <summary>
    /// Definition document with root element wallDefinitionFile and the same persistence helpers as
    /// the other configuration classes.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("wallDefinitionFile")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class wallDefinitionFile
    {
        /// <summary>
        /// XmlSerializer handles only public fields and properties, so type, nbreX, nbreY and name
        /// are neither written nor read by these helpers. A round trip gives them their default
        /// values.
        /// </summary>
        private int type;

        private int nbreX;
        private int nbreY;

        private string name = "";

        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new System.Text.UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Writes the indented XML of pObject to filename, printing and swallowing any failure.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();


                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());


                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                System.Console.WriteLine("error:" + e.Message.ToString());
            }
        }

        // sauvegarde en chaine de caractere
        public string saveToString()
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();

                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, this);
                return (UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray()));
            }
            catch
            {
            }

            return "";
        }

        /// <summary>
        /// Returns a new instance, or null for empty input or XML that fails to parse; this
        /// instance is not modified.
        /// </summary>
        public wallDefinitionFile loadFromString(string s)
        {
            if (s == null || s == "")
            {
                return null;
            }

            wallDefinitionFile toup = null;

            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(wallDefinitionFile));
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (wallDefinitionFile)deserializer.Deserialize(memoryStream);

            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

            return toup;
        }


        /// <summary>
        /// Returns null when the file cannot be read.
        /// </summary>
        public wallDefinitionFile load(string fname)
        {
            wallDefinitionFile toup = null;
            try
            {
                StreamReader sr = new StreamReader(fname);
                string s = "";
                s = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();


                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<wallDefinitionFile>", "<wallDefinitionFile xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                // A failed deserialization returns this default instance rather than null, because
                // the catch below leaves toup as it is.
                toup = new wallDefinitionFile();
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                byte[] b = StringToUTF8ByteArray(s);

                MemoryStream memoryStream = new MemoryStream(b);
                toup = (wallDefinitionFile)deserializer.Deserialize(memoryStream);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }
            return toup;
        }

        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
                return;
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine("error: " + e.Message.ToString());
            }

        }
    }

    /// <summary>
    /// Single item with root element IPTVMLItem. It has no persistence helpers of its own, and its
    /// three public fields are what XmlSerializer reads and writes for it.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("IPTVMLItem")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class IPTVMLItem
    {
        public int num;
        public bool received;
        public int answer;
    }
}
