/*
 * Declares XML-serializable data types: a design with its images, publish entries and their list,
 * booking errors at two levels of detail, and a per-file info record. TELREVEXPublishParams,
 * TELREVEXBookingErrors and TELREVEXBookingAllErrors each carry the same helpers. SerializeObject
 * writes any object to a file as indented UTF-8 XML, and load or loadFromString read one back into
 * a new instance, printing errors to the console instead of throwing.
 * TELREVEXBookingErrors.ajouteErreur builds a one-entry error list and writes it to its own
 * time-stamped file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;

namespace QuaviZo.sources
{
    /// <summary>
    /// A design name with its list of image paths. TVTSInfoFile stores a list of these under
    /// Fields/Field elements, and the image list serializes as Images/Image.
    /// </summary>
    [XmlRoot("TVTSInfoFileDesign")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTSInfoFileDesign
    {
        public string DesignName = "";

        [XmlArray("Images")]
        [XmlArrayItem("Image")]
        public List<string> images = new List<string>();
    }


    /// <summary>
    /// Three independent string lists; nothing in this type keeps their lengths equal.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTSYoutubeDownload
    {
        public List<string> name = new List<string>();
        public List<string> filename = new List<string>();
        public List<string> url = new List<string>();
 
    }



    /// <summary>
    /// One publish entry. Only the public fields are written to XML, and the properties marked
    /// XmlIgnore are display views over them.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXPublishElt : INotifyPropertyChanged
    {
        public int id;
        public string name = "";
        /// <summary>
        /// dt is serialized and feeds both date1 and date2.
        /// </summary>
        public DateTime dt;
        public string publishResult = "";
        public int masterMode;
        public bool forceChangeFlag;

        [XmlIgnore]
        public string date1
        {
            get
            {
                // Always formats with the fr-FR culture as day/month/year, whatever the machine's
                // culture.
                System.Globalization.CultureInfo cinfo = new System.Globalization.CultureInfo("fr-FR");
                return dt.ToString("dd/MM/yyyy", cinfo);
            }
            // The setter discards the value, so the property is read-only in effect even though it
            // exposes a setter.
            set
            {

            }
        }
        [XmlIgnore]
        public string date2
        {
            get
            {
                // Uses the current culture's short time pattern, unlike date1.
                return dt.ToShortTimeString();
            }
            set
            {

            }
        }

        [XmlIgnore]
        public string Name
        {
            get
            {
                return name;
            }
            // Writes are discarded; only the name field changes the value shown here.
            set
            {

            }
        }

        [XmlIgnore]
        public string PublishResult
        {
            get
            {
                return publishResult;
            }
            set
            {

            }
        }

        /// <summary>
        /// Copies all six serialized fields; PropertyChanged subscribers are not carried over.
        /// </summary>
        public TELREVEXPublishElt copie()
        {
            TELREVEXPublishElt tpec = new TELREVEXPublishElt();
            tpec.id = this.id;
            tpec.name = this.name;
            tpec.dt = this.dt;
            tpec.masterMode = this.masterMode;
            tpec.publishResult = this.publishResult;
            tpec.forceChangeFlag = this.forceChangeFlag;
            return tpec;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }


    }
    [XmlRoot("TELREVEXPublishParams")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXPublishParams
    {
        /// <summary>
        /// Serialized as an Elts element holding one entry per publish element.
        /// </summary>
        public List<TELREVEXPublishElt> Elts = new List<TELREVEXPublishElt>();
        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }
        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }
        /// <summary>
        /// Serializes any object by its runtime type into indented UTF-8 XML and writes it to
        /// filename, overwriting an existing file. Any failure is printed to the console and does
        /// not reach the caller.
        /// </summary>
        public static void SerializeObject(Object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);

                // BaseStream is the same MemoryStream handed to the writer, so ToArray gives the
                // serialized bytes.
                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());

                // File.CreateText does not create missing folders, so the target directory must
                // already exist.
                StreamWriter f = File.CreateText(filename);
                f.Write(XmlizedString);
                f.Close();
                f.Dispose();
            }
            catch (Exception ex) { Console.WriteLine("error:" + ex.Message.ToString()); }
        }

        /// <summary>
        /// Reads a new instance from fname and leaves this one unchanged. A file that cannot be
        /// opened returns null, but XML that fails to parse returns the empty instance created just
        /// before deserializing.
        /// </summary>
        public TELREVEXPublishParams load(string fname)
        {
            TELREVEXPublishParams r = null;
            try
            {
                StreamReader fich = new StreamReader(fname);
                string s = fich.ReadToEnd();
                fich.Close();
                fich.Dispose();
                r = new TELREVEXPublishParams();
                XmlSerializer sFich = new XmlSerializer(this.GetType());

                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));
                r = (TELREVEXPublishParams)sFich.Deserialize(menMem);
            }
            catch (Exception ecx) { Console.WriteLine("error: " + ecx.Message.ToString()); }

            return r;
        }

        /// <summary>
        /// Works like load but reads from text. Because the empty instance is created first, a
        /// string that fails to parse, or a null string, yields an empty list rather than null.
        /// </summary>
        public TELREVEXPublishParams loadFromString(string s)
        {
            TELREVEXPublishParams r = null;
            try
            {
                r = new TELREVEXPublishParams();
                XmlSerializer sFich = new XmlSerializer(this.GetType());

                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));
                r = (TELREVEXPublishParams)sFich.Deserialize(menMem);
            }
            catch (Exception ecx) { Console.WriteLine("error: " + ecx.Message.ToString()); }

            return r;
        }

        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message.ToString()); }
        }
    }

    /// <summary>
    /// One failed booking. type is the value passed to ajouteErreur, which raises it from 0 to 1
    /// for two message texts.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingErrorElt : INotifyPropertyChanged
    {
        public int idRoom;
        public int idBat;
        public int idBElt;
        public string error = "";
        public string name = "";
        public int type;
        public string BEltName = "";
        public string BatName = "";
        public DateTime dt;
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

    }

    [XmlRoot("TELREVEXBookingErrors")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingErrors
    {
        public List<TELREVEXBookingErrorElt> Elts = new List<TELREVEXBookingErrorElt>();
        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }
        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }
        public static void SerializeObject(Object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);

                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());

                StreamWriter f = File.CreateText(filename);
                f.Write(XmlizedString);
                f.Close();
                f.Dispose();
            }
            catch (Exception ex) { Console.WriteLine("error:" + ex.Message.ToString()); }
        }

        /// <summary>
        /// Same behaviour as TELREVEXPublishParams.load: null when the file cannot be opened, and
        /// an empty list when the XML does not parse.
        /// </summary>
        public TELREVEXBookingErrors load(string fname)
        {
            TELREVEXBookingErrors r = null;
            try
            {
                StreamReader fich = new StreamReader(fname);
                string s = fich.ReadToEnd();
                fich.Close();
                fich.Dispose();
                r = new TELREVEXBookingErrors();
                XmlSerializer sFich = new XmlSerializer(this.GetType());

                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));
                r = (TELREVEXBookingErrors)sFich.Deserialize(menMem);
            }
            catch (Exception ecx) { Console.WriteLine("error: " + ecx.Message.ToString()); }

            return r;
        }

        /// <summary>
        /// An unparsable or null string returns an empty list, never null.
        /// </summary>
        public TELREVEXBookingErrors loadFromString(string s)
        {
            TELREVEXBookingErrors r = null;
            try
            {
                r = new TELREVEXBookingErrors();
                XmlSerializer sFich = new XmlSerializer(this.GetType());

                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));
                r = (TELREVEXBookingErrors)sFich.Deserialize(menMem);
            }
            catch (Exception ecx) { Console.WriteLine("error: " + ecx.Message.ToString()); }

            return r;
        }

        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message.ToString()); }
        }


        /// <summary>
        /// Records one booking error in a file of its own rather than appending to a shared one.
        /// Any exception, including one from a null message, is swallowed and nothing is written.
        /// </summary>
        public static void ajouteErreur(int idBElt1, int idBat1, int idRoom1, string name, string message, int typeError, string BEltName, string BatName)
        {
            try
            {
                // Only type 0 is reclassified: a message containing either text is stored as type
                // 1, and other types keep the value passed in.
                if (typeError == 0) // reservation echec
                {
                    if (message.Contains("temporarily unavailable"))
                    {
                        typeError = 1;
                    }
                    if (message.Contains("Mailbox move in progress"))
                    {
                        typeError = 1;
                    }

                }
                TELREVEXBookingErrors tt = new TELREVEXBookingErrors();

                TELREVEXBookingErrorElt errorElt = new TELREVEXBookingErrorElt();
                errorElt.idBElt = idBElt1;
                errorElt.idBat = idBat1;
                errorElt.idRoom = idRoom1;
                errorElt.error = message;
                errorElt.type = typeError;
                errorElt.name = name;
                errorElt.BEltName = BEltName;
                errorElt.BatName = BatName;
                errorElt.dt = DateTime.Now;

                tt.Elts.Add(errorElt);

                DateTime suj = DateTime.Now;

                // The path is relative, so it resolves against the process's current directory.
                // errorJobs is not created here; if it is missing, the write fails inside
                // SerializeObject, which only prints the error.
                string filename = "errorJobs\\errors_" + suj.ToString("HH_mm_ss") + ".xml";
                // Name clashes within the same second get a counter. If errors_14_05_09.xml
                // exists, the next names tried are errors_14_05_09_1.xml, then _2, until a free
                // name is found. Only the time is in the name, so files written on different days
                // at the same second share that sequence.
                if (File.Exists(filename))
                {
                    int i = 1;
                    while (File.Exists(filename))
                    {
                        filename = "errorJobs\\errors_" + suj.ToString("HH_mm_ss") + "_" + i + ".xml";
                        i++;
                    }
                }

                tt.write(filename);
            }
            catch
            {
            }
        }
    }


    /// <summary>
    /// Leaf of the nested error summary: one error for one room, with its message and time.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingAllErrorsElt
    {
        public int idRoom;
        public int idBat;
        public int idBElt;
        public string error = "";
        public string name = "";
        public DateTime dt;

    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingAllErrorsForRoom
    {
        public int idRoom;
        public string name;
        public List<TELREVEXBookingAllErrorsElt> Elts = new List<TELREVEXBookingAllErrorsElt>();
    }


    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingAllErrorsForSite
    {
        public int idBat;
        public string name;
        public List<TELREVEXBookingAllErrorsForRoom> Rooms = new List<TELREVEXBookingAllErrorsForRoom>();
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingAllErrorsForBElt
    {
        public int idBElt;
        public string name;
        /// <summary>
        /// Sites are kept under the element name Bats, each holding its rooms.
        /// </summary>
        public List<TELREVEXBookingAllErrorsForSite> Bats = new List<TELREVEXBookingAllErrorsForSite>();
        /// <summary>
        /// lastMail starts at a fixed past value rather than DateTime.MinValue, so comparing it
        /// with a recent time treats it as long ago.
        /// </summary>
        public DateTime lastMail = new DateTime(2000, 1, 1);
    }

    [XmlRoot("TELREVEXBookingAllErrors")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingAllErrors
    {
        /// <summary>
        /// Top of the nesting: each entry holds sites, each site holds rooms, and each room holds
        /// its errors.
        /// </summary>
        public List<TELREVEXBookingAllErrorsForBElt> BElts = new List<TELREVEXBookingAllErrorsForBElt>();
        /// <summary>
        /// Not serialized, so it is false after every load; nothing in this type sets it.
        /// </summary>
        [XmlIgnore]
        public bool modifs = false;
        public static string UTF8ByteArrayToString(byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }
        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }
        public static void SerializeObject(Object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);

                memoryStream = (MemoryStream)xmlTextWriter.BaseStream;
                XmlizedString = UTF8ByteArrayToString(memoryStream.ToArray());

                StreamWriter f = File.CreateText(filename);
                f.Write(XmlizedString);
                f.Close();
                f.Dispose();
            }
            catch (Exception ex) { Console.WriteLine("error:" + ex.Message.ToString()); }
        }

        /// <summary>
        /// Returns null when the file cannot be opened and an empty summary when the XML does not
        /// parse.
        /// </summary>
        public TELREVEXBookingAllErrors load(string fname)
        {
            TELREVEXBookingAllErrors r = null;
            try
            {
                StreamReader fich = new StreamReader(fname);
                string s = fich.ReadToEnd();
                fich.Close();
                fich.Dispose();
                r = new TELREVEXBookingAllErrors();
                XmlSerializer sFich = new XmlSerializer(this.GetType());

                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));
                r = (TELREVEXBookingAllErrors)sFich.Deserialize(menMem);
            }
            catch (Exception ecx) { Console.WriteLine("error: " + ecx.Message.ToString()); }

            return r;
        }

        /// <summary>
        /// An unparsable string gives an empty summary rather than null.
        /// </summary>
        public TELREVEXBookingAllErrors loadFromString(string s)
        {
            TELREVEXBookingAllErrors r = null;
            try
            {
                r = new TELREVEXBookingAllErrors();
                XmlSerializer sFich = new XmlSerializer(this.GetType());

                MemoryStream menMem = new MemoryStream(StringToUTF8ByteArray(s));
                r = (TELREVEXBookingAllErrors)sFich.Deserialize(menMem);
            }
            catch (Exception ecx) { Console.WriteLine("error: " + ecx.Message.ToString()); }

            return r;
        }

        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message.ToString()); }
        }

    }



    /// <summary>
    /// Per-file info record. Its Fields list holds the designs, each with its images.
    /// </summary>
    [XmlRoot("TVTSInfoFile")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTSInfoFile
    {
        public string name = "";
        public int type;
        public DateTime date;
        public long len;
        public string s1 = "";
        /// <summary>
        /// startHour and endHour both default to 3 when the XML does not supply them.
        /// </summary>
        public int startHour = 3;
        public int endHour = 3;
        public string XMLScreenOn = "";
        public string XMLScreenOff = "";
        public string XMLScreenState = "";
        public int v1;
        public int v2;
        public int id;

        public int ChangeOnlyAfterEndOfCycle;
        public int playlistMode;
        public string iptvDir = "";

        public bool iptv;

        /// <summary>
        /// every is XmlIgnore, so it is not saved and reads 0 after loading.
        /// </summary>
        [XmlIgnore]
        public int every;

        public string SamsungScreenCommand = "";

        /// <summary>
        /// Serialized as a Fields element with one Field per design.
        /// </summary>
        [XmlArray("Fields")]
        [XmlArrayItem("Field")]
        public List<TVTSInfoFileDesign> fields = new List<TVTSInfoFileDesign>();

        /// <summary>
        /// Runtime link to a publish entry. XmlIgnore keeps it out of the file, so it is null after
        /// loading.
        /// </summary>
        [XmlIgnore]
        public TELREVEXPublishElt pel = null;

    }
}
