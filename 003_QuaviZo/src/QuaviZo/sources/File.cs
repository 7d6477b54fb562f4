/*
 * Defines XML-serialisable data classes for configuration, device status, polls, statistics, wall
 * layouts and media entries. Five of them (IPTVML, TELREVEXDordadexParams,
 * QuaviZoScannerLauncherParams, irregularWallConfig, mediaInfo) share one round trip. write hands
 * the object to SerializeObject, which runs XmlSerializer into an indented UTF-8 XmlTextWriter
 * over a MemoryStream, turns the bytes into a string and writes it to a file. load reads a file,
 * adds xsi/xsd namespace declarations to a bare root tag when none appear, and deserializes into a
 * new instance that it returns instead of filling the caller. Errors are caught and either printed
 * to the console or dropped, so failure shows up as null, "" or a default object.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Serialization;

namespace QuaviZo.sources
{

    /// <summary>
    /// Root document serialized as an &lt;IPTVML&gt; element. The load methods are instance methods
    /// but never read or change this instance; callers must use the object they return.
    /// </summary>
    [XmlRoot("IPTVML")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class IPTVML
    {
        /// <summary>
        /// XmlSerializer writes this list as an &lt;Items&gt; element with one child per entry. On
        /// load the serializer fills it from the XML, so a document with no items gives an empty
        /// list, not null.
        /// </summary>
        public List<IPTVMLItem> Items = new List<IPTVMLItem>();

        public IPTVML()
        {
        }

        /// <summary>
        /// Decodes with a UTF8Encoding built with default settings, so invalid byte sequences
        /// become replacement characters instead of throwing. A null array throws, which callers
        /// catch in their own try blocks.
        /// </summary>
        public static string UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();

            return encoding.GetString(characters);
        }

        /// <summary>
        /// Inverse of UTF8ByteArrayToString. GetBytes on this encoding adds no byte-order mark, so
        /// the bytes hold exactly the characters of the string.
        /// </summary>
        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();

            return encoding.GetBytes(pXmlString);
        }

        /// <summary>
        /// Serializes any object whose runtime type XmlSerializer can handle and writes the XML
        /// text to filename, replacing any existing file. Every exception, from building the
        /// serializer to writing the file, is printed to the console and not rethrown, so the
        /// caller cannot tell success from failure.
        /// </summary>
        public static void SerializeObject(Object pObject, String filename)
        {
            try
            {
                String XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                // The serializer is built from the runtime type, not the declared Object type, so
                // a derived object is written with its own members.
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;

                xs.Serialize(xmlTextWriter, pObject);
                // BaseStream is the MemoryStream passed to the writer above, so the cast cannot
                // fail. ToArray copies the whole buffer whatever the current position, giving the
                // full document.
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                // CreateText creates the file or truncates an existing one and writes UTF-8. Close
                // flushes the buffered text to disk.
                StreamWriter sw = System.IO.File.CreateText(filename);
                sw.Write(XmlizedString);

                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:"+e.Message.ToString());

                ;
            }
        }

        /// <summary>
        /// Same serialization as SerializeObject but returns the XML as a string. Any exception
        /// yields "", so an empty result means failure.
        /// </summary>
        public string saveToString()
        {
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;

                xs.Serialize(xmlTextWriter, this);
                return UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// Parses an IPTVML document from a string and returns a new object. Null or "" returns
        /// null at once; a malformed document is printed to the console and also returns null,
        /// because obj is assigned only by a successful Deserialize.
        /// </summary>
        public IPTVML loadFromString(string s)
        {
            if (s == null || s == "")
            {
                return null;
            }
            IPTVML obj = null;
            try
            {
                // The serializer is built for typeof(IPTVML) here, while load uses this.GetType();
                // both expect an <IPTVML> root because of the XmlRoot attribute.
                XmlSerializer xs = new XmlSerializer(typeof(IPTVML));

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));

                obj = (IPTVML)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
            }
            return obj;
        }

        /// <summary>
        /// Reads the whole file into memory, patches the root tag if needed and deserializes. A
        /// read failure returns null. A deserialization failure returns the empty IPTVML created
        /// just before Deserialize, because the catch does not reset obj.
        /// </summary>
        public IPTVML load(string fname)
        {
            IPTVML obj = null;
            try
            {
                StreamReader reader = new StreamReader(fname);
                string xml = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();

                // XmlSerializer adds xmlns:xsi and xmlns:xsd to the root by default, so files
                // written by write already contain this text and skip the rewrite. The search
                // ignores case and matches anywhere in the document.
                if (xml.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    // Only the exact attribute-less tag "<IPTVML>" is replaced. A root tag
                    // carrying other attributes or whitespace is left as it is. Unlike the other
                    // load methods, no XML declaration is added here.
                    xml = xml.Replace("<IPTVML>", "<IPTVML xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                obj = new IPTVML();

                XmlSerializer xs = new XmlSerializer(this.GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));

                // Deserialize replaces obj with the object read from the stream; the empty
                // instance assigned above survives only if this line throws.
                obj = (IPTVML)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
            }
            return obj;
        }

        /// <summary>
        /// SerializeObject already catches its own errors, so this outer catch only adds a second
        /// layer around the call.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
            }
        }
    }

    /// <summary>
    /// Settings document with root element &lt;TELREVEXDordadexParams&gt;. The public fields,
    /// including those declared after the methods, are what XmlSerializer writes and reads.
    /// </summary>
    [XmlRoot("TELREVEXDordadexParams")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXDordadexParams
    {
        /// <summary>
        /// Stored as an XML dateTime. When the element is missing on load, the field keeps
        /// default(DateTime).
        /// </summary>
        public DateTime lastTraitement;
        

        public static string UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetString(characters);
        }

        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            return encoding.GetBytes(pXmlString);
        }

        /// <summary>
        /// Same behavior as IPTVML.SerializeObject: errors go to the console, and the target file
        /// is created or truncated only after serialization has succeeded.
        /// </summary>
        public static void SerializeObject(Object pObject, String filename)
        {
            try
            {
                String XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;

                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                System.IO.StreamWriter sw = System.IO.File.CreateText(filename);
                sw.Write(XmlizedString);


                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:"+e.Message.ToString());
            }
        }

        public bool mustSearchMessages = true;
        public string messageDirectory = "";
        public string IPTVConfigDirectory = "";
        /// <summary>
        /// Initial value used for a new object, and kept after load when the XML has no
        /// heureTraitement element, since XmlSerializer sets only the members it finds.
        /// </summary>
        public int heureTraitement = 12;

        public TELREVEXDordadexParams()
        {
        }

        /// <summary>
        /// Returns a new object read from fname, or null on any failure. Unlike IPTVML.load, the
        /// catch resets obj, so a malformed file does not come back as a default object.
        /// </summary>
        public TELREVEXDordadexParams load(string fname)
        {
            TELREVEXDordadexParams obj = null;
            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(fname);
                string xml = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();

                if (xml.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    // The replacement puts an XML declaration directly in front of the root tag as
                    // well as adding the two namespace declarations. It applies only when the root
                    // appears as the bare tag with no attributes.
                    xml = xml.Replace("<TELREVEXDordadexParams>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><TELREVEXDordadexParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                obj = new TELREVEXDordadexParams();

                XmlSerializer xs = new XmlSerializer(this.GetType());
                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));

                obj = (TELREVEXDordadexParams)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
                obj = null;
            }
            return obj;
        }

        /// <summary>
        /// Writes this object with SerializeObject; failures are reported on the console only.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
            }
        }
    }
   

    /// <summary>
    /// Display and status record for one device. Several properties read through to the computer
    /// object, and others keep their own backing fields. Sorting uses the computer's PCName.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class everyWhereDatas : System.IComparable
    {
        /// <summary>
        /// Source for whereAMI, Type, name, vars0 to vars2 and the fallback of channel. Those
        /// properties return "" or 0 while it is null.
        /// </summary>
        public everyWhereDatabase.BraraLinResponseComputersEVW computer;

        public int id;

        /// <summary>
        /// Reads and writes the public field _myChecked, which starts as true.
        /// </summary>
        public bool myChecked
        {
            get { return _myChecked; }
            set { _myChecked = value; }        
        }

        /// <summary>
        /// Returns computer.infoIP, or "" when computer is null. Any exception while reading it is
        /// swallowed and also gives "". Assigning to this property has no effect.
        /// </summary>
        public string whereAMI
        {
            get
            {
                try
                {
                    if (computer != null)
                    {
                        return computer.infoIP;
                    }
                }

                catch
                {
                }
                return "";
            }

            set
            {
                ;
            }
        }

        /// <summary>
        /// Wraps the public field id; both names refer to the same value.
        /// </summary>
        public int ID
        {
            get { return id; }
            set { id = value; }
        }

        public int Type 
        { 
            get 
            {
                if (computer != null)
                {
                    return computer.type;
               }
                return 0; 
            } 
            
            // The setter ignores its value. Type is read from computer.type, or 0
            // when there is no computer.
            set 
            { 
                ;
            }
        }
        /// <summary>
        /// Reads and writes computer.PCName. With no computer the getter returns "" and the setter
        /// discards the value.
        /// </summary>
        public string name 
        { 
            get 
            { 
                if (computer!=null)
                {
                    return computer.PCName;
                }
                return "";            
            }
            set
            {
                if (computer != null)
                {
                     computer.PCName=value;
                }
            }
        }

        

        public string etatRelai
        {
            get { return _etatRelai; }
            set { _etatRelai = value; }
        }

        public string nomVersion
        {
            get { return _nomVersion; }
            set { _nomVersion = value; }
        }

        /// <summary>
        /// Returns a path with '/' turned into '\' and the text "\schedules" removed. With _channel
        /// empty and computer set, computer.S1 is used, e.g. "media/show/schedules" becomes
        /// "media\show". With _channel empty and no computer it returns "". When S1 is empty it
        /// returns _channel, which is "".
        /// </summary>
        public string channel
        {
            get
            {
                if (_channel == "")
                {
                    if (computer != null)
                    {
                        
                        string t = computer.S1;
                        if (t!="")
                        {
                            // The separator is normalised first, so the "\schedules" removal below
                            // also catches a "/schedules" written with forward slashes.
                            t = t.Replace('/', '\\');
                            t = t.Replace("\\schedules", "");
                            return t;   
                        }

                    }
                    else
                    {
                        return "";
                    }
                }
                else
                {
                    // This branch also stores the normalised value back into _channel, so reading
                    // the property changes the field. For example "x/schedules/y" is stored as
                    // "x\y". The replacement is ordinal and case-sensitive, so "\Schedules" stays.
                    _channel = _channel.Replace('/', '\\');
                    _channel = _channel.Replace("\\schedules", "");

                    
                }
                return _channel;
            }

            set
            {
                _channel = value;
            }
        }

        public string scheduleDate
        {
            get { return _scheduleDate; }
            set { _scheduleDate = value; }
        }

        /// <summary>
        /// vars0, vars1 and vars2 return computer.var0, var1 and var2, or "" with no computer.
        /// Their setters ignore the value.
        /// </summary>
        public string vars0
        {
            get 
            {
                if (computer != null)
                {
                    return computer.var0;
                }
                return "";            
            }
            set
            {
                ;
            }
        }
        public string vars1
        {
            get
            {
                if (computer != null)
                {
                    return computer.var1;
                }
                return "";
            }
            set
            {
                ;
            }
        }
        public string vars2
        {
            get
            {
                if (computer != null)
                {
                    return computer.var2;
                }
                return "";
            }
            set
            {
                ;
            }
        }




        public string schedule
        {
            get { return _schedule; }
            set { _schedule = value; }
        }

        public string currentElement
        {
            get { return _currentElement; }
            set { _currentElement = value; }
        }

        public string currentElementSince
        {
            get { return _currentElementSince; }
            set { _currentElementSince = value; }
        }

        public string PCErreur
        {
            get { return _PCErreur; }
            set { _PCErreur = value; }        
        }

        public string PCInfo
        {
            get { return _PCInfo; }
            set { _PCInfo = value; }
        }

        public string PCInfoWS
        {
            get { return _PCInfoWS; }
            set { _PCInfoWS = value; }
        }

        public string scheduleLevel
        {
            get { return _scheduleLevel; }
            set { _scheduleLevel = value; }
        }

        public int nbreReboot
        {
            get { return _nbreReboot; }
            set {_nbreReboot = value;}
        }

        public int numeroCapture
        {
            get {return _numeroCapture;}
            set { _numeroCapture = value; }
        }

        public int nbreError
        {
            get { return _nbreError; }
            set { _nbreError = value; }
        }

        public int etatEcran
        {
            get { return _etatEcran; }
            set { _etatEcran = value; }
        }

        public int state
        {
            get { return _state; }
            set { _state = value; }
        }

        /// <summary>
        /// Each of location, client and tariff is a public field that starts as "" and is wrapped
        /// by a property whose name differs only in capitals.
        /// </summary>
        public string location = "";
        public string Location 
        {
            get { return location; }
            set { location = value; }
        }

        public string client = "";
        public string Client
        {
            get { return client; }
            set { client = value; }
        }

        public string tariff = "";
        public string Tariff
        {
            get { return tariff; }
            set { tariff = value; }
        }

        /// <summary>
        /// Backing fields are public, so any code can change them directly without going through
        /// the properties above.
        /// </summary>
        public bool _myChecked=true;
        public string _etatRelai = "";
        
        public string _nomVersion = "";
        public string _channel="";
        public string _scheduleDate = "";
        public string _schedule = "";
        public string _currentElementSince = "";
        public string _currentElement = "";
        public string _PCInfo = "";
        public string _PCErreur="";
        public string _PCInfoWS = "";
        public string _scheduleLevel = "";

        

        public int _state=0;
        public int _nbreReboot = 0;
        public int _numeroCapture = 0;
        public int _oldNumeroCapture = 0;
        public int _nbreError = 0;
        public int _etatEcran = 0;
        public int _currentElementSinceI = 0;

        /// <summary>
        /// Plain public fields with no behavior in this class; alarmDate stays default(DateTime)
        /// until some caller sets it.
        /// </summary>
        public bool alarmFlag = false;
        public DateTime alarmDate;
        public bool alarmSent = false;

        /// <summary>
        /// Orders devices by computer.PCName using culture-sensitive string.Compare. obj must be an
        /// everyWhereDatas, and both objects need a non-null computer, or the cast or member access
        /// throws during sorting.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            everyWhereDatas locCompare = (everyWhereDatas)obj;
            return string.Compare(this.computer.PCName, locCompare.computer.PCName);
        }



    }

    /// <summary>
    /// Sorts by ans with culture-sensitive string.Compare. obj must be a statAnswer or the cast
    /// throws.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class statAnswer : System.IComparable
    {
        public int fois;
        public string ans = "";
        public statAnswer()
        {
        }

        int IComparable.CompareTo(object obj)
        {
            statAnswer locCompare = (statAnswer)obj;
            return string.Compare(this.ans, locCompare.ans);
        }
    }
    /// <summary>
    /// One dated question and answer with a comment. Its strings start as "" and date as
    /// default(DateTime).
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class stats
    {
        public DateTime date;
        public string question = "";
        public string answer = "";     
        public string comment = "";

        public stats()
        {
            ;
        }
        
       
    }
    /// <summary>
    /// Groups a deviceID and guid with the stats recorded under them and a list of string
    /// parameters.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class session
    {
        public int deviceID;
        public string guid = "";
        public List<stats> statsList = new List<stats>();
        /// <summary>
        /// Each string in paramsList is written as a &lt;param&gt; element inside
        /// &lt;paramsList&gt; instead of the default &lt;string&gt;.
        /// </summary>
        [XmlArrayItem("param")]
        public List<string> paramsList = new List<string>();
        public session()
        {
            ;
        }
    }
    /// <summary>
    /// Container for sessions. XmlSerializer writes the list as &lt;sessions&gt; with one
    /// &lt;session&gt; child each.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class poll
    {
        public List<session> sessions = new List<session>();
        public poll()
        {
            ;
        }
        
        
    }
    /// <summary>
    /// Plain property bag with a paging shape: page, limit, total, has_more and an array of
    /// entries. Nothing in this class fills it.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class DailyMotionVideo
    {
        public int page { get; set; }
        public int limit { get; set; }
        public int total { get; set; }
        public bool has_more { get; set; }
        public DailyMotionVideoInternalList[] list { get; set; }
    }
    /// <summary>
    /// Entry type held in DailyMotionVideo.list. It has only string properties and no behavior.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class DailyMotionVideoInternalList
    {
        public string id { get; set; }
        public string title { get; set; }
        public string channel { get; set; }
        public string owner { get; set; }
    }
        
    /// <summary>
    /// Settings document with root element &lt;QuaviZoScannerLauncherParams&gt;. Each field's
    /// initializer is its default, kept after load for any element the XML leaves out.
    /// </summary>
    [XmlRoot("QuaviZoScannerLauncherParams")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class QuaviZoScannerLauncherParams
    {
        public bool booking=false;
        public bool booking2=false;
        public bool dordadex=false;
        public bool vnc=false;
        public bool busLux2=false;
        public bool serviceBonjour=false;
        /// <summary>
        /// Defaults to 1, with startHour 6 and stopHour 18. load does not check these values or
        /// their order, so it keeps whatever numbers the file holds.
        /// </summary>
        public int delay=1;
        public int startHour=6;
        public int stopHour=18;
        public string caldaria="";
        public string caldariaAwesomiumDir="";
        public string caldariaURL="";
        public string caldariaNomImage="";
        public string caldariaScheduleLevel="";
        public string checkflag="";
        public string checkflag1="";
        public string serviceBonjourLocalIP = "";
        public string serviceBonjourNomCloud = "";
        public string serviceBonjourScheduleLevel = "";
       

        public static string UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Same flow as the other SerializeObject methods. Close here also releases the writer, so
        /// no separate Dispose call is needed.
        /// </summary>
        public static void SerializeObject(Object pObject, String filename)
        {
            try
            {
                String XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                System.IO.StreamWriter sw = System.IO.File.CreateText(filename);
                sw.Write(XmlizedString);


                sw.Close();
            }
            catch (Exception e)
            {
                
                Console.WriteLine("error:"+e.Message.ToString());
                
                ;
            }
        }

        /// <summary>
        /// Returns a new object read from fname, or null on any failure, including a malformed
        /// document, because the catch resets obj.
        /// </summary>
        public QuaviZoScannerLauncherParams load(string fname)
        {
            QuaviZoScannerLauncherParams obj = null;
            try
            {
                System.IO.StreamReader reader = new System.IO.StreamReader(fname);
                String xml = reader.ReadToEnd();
                reader.Close();

                if (xml.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    // This is the same namespace injection as in TELREVEXDordadexParams.load. It
                    // applies only when the root tag appears with no attributes.
                    xml = xml.Replace("<QuaviZoScannerLauncherParams>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><QuaviZoScannerLauncherParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }


                obj = new QuaviZoScannerLauncherParams();

                XmlSerializer xs = new XmlSerializer(this.GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));

                obj = (QuaviZoScannerLauncherParams)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
                obj = null;
            }
            return obj;
        }


        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: "+e.Message.ToString());
            }
        }
    }

    /// <summary>
    /// Per-id counters filled by statsEnreg.AddLog. total holds 32 day buckets. listDt keeps every
    /// logged date, and totalDuTotal counts every call.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class statsEnregDiff
    {
        public int id;
        public List<DateTime> listDt = new List<DateTime>();
        /// <summary>
        /// AddLog only touches indexes 0 to 30. Day offsets outside that range are counted in
        /// bucket 0, so index 31 stays at zero when filled only through AddLog.
        /// </summary>
        public int[] total = new int[32];
        /// <summary>
        /// When filled only through AddLog, this equals listDt.Count and the sum of all total
        /// buckets, since every call raises all three by one.
        /// </summary>
        public int totalDuTotal=0;
        public statsEnregDiff()
        {
            for (int i=0; i<32;i++)
            {
                total[i] = 0;
            }
        }
      }

    /// <summary>
    /// Pairs an id with a name and sorts by name using culture-sensitive string.Compare. obj must
    /// be a deviceAndName.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class deviceAndName : System.IComparable
    {
        public int id;
        public string name;

        public deviceAndName()
        {
        }

        int IComparable.CompareTo(object obj)
        {
            deviceAndName locCompare = (deviceAndName)obj;
            return string.Compare(this.name, locCompare.name);
        }

    }

    /// <summary>
    /// Record with a start date and duration that keeps per-id statistics in sdiffs. Sorting uses
    /// name.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class statsEnreg : System.IComparable
    {
        public int id;
        public DateTime startDate;
        public int duration;

        /// <summary>
        /// Counts one log entry dt for key id. The parameter id hides the field id, so the field is
        /// never changed here. Any exception is swallowed and the entry is lost.
        /// </summary>
        public void AddLog(int id, DateTime dt)
        {
            try
            {
                TimeSpan diff = dt.Subtract(startDate);
                // The cast truncates toward zero. With startDate 1 March 00:00, a dt of 3 March
                // 12:00 gives TotalDays 2.5 and bucket 2, and a dt of 28 February 12:00 gives -0.5
                // and bucket 0.
                int days = (int)diff.TotalDays;
                // Offsets before the start or 31 days and more after it are all counted in bucket
                // 0. For example a TotalDays of 45.2 gives 45, which is reset to 0.
                if ((days < 0) || (days >= 31))
                {
                    days = 0;
                }
                // The first entry for an id creates its statsEnregDiff, and later entries update
                // the same object in place.
                if (sdiffs.ContainsKey(id))
                {
                   
                    sdiffs[id].listDt.Add(dt);
                   
                    sdiffs[id].total[days]+=1;
                    sdiffs[id].totalDuTotal += 1;

                }
                else
                {
                    statsEnregDiff sedif = new statsEnregDiff();
                    sedif.id = id;
                    sedif.listDt.Add(dt);
                    sedif.total[days] += 1;
                    sedif.totalDuTotal += 1;
                    sdiffs.Add(id, sedif);
                }


            }
            catch { ;}
        }

        public string name = "";
        public string filename = "";
        /// <summary>
        /// Keyed by the id passed to AddLog, with one statsEnregDiff per distinct id.
        /// </summary>
        public Dictionary<int, statsEnregDiff> sdiffs = new Dictionary<int, statsEnregDiff>();

        public statsEnreg()
        {
            ;
        }


        /// <summary>
        /// Orders by name using culture-sensitive string.Compare; obj must be a statsEnreg.
        /// </summary>
        int IComparable.CompareTo(object obj)
        {
            statsEnreg locCompare = (statsEnreg)obj;
            return string.Compare(this.name, locCompare.name);
        }

    }

    /// <summary>
    /// One entry of irregularWallConfig.irregularWalls. It pairs an Employee and a device with
    /// numeric placement values that are stored but not used in this class.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class irregularWall
    {
        /// <summary>
        /// Starts as a new Employee, so emp is not null on a new object. After deserialization it
        /// holds whatever the XML supplies.
        /// </summary>
        public Employee emp = new Employee();
        public string deviceName="";
        public int deviceID;
        public double dx;
        public double dy;
        public double tx;
        public double ty;
        public double angle;
        public double scale1;
        public double scale2;
        public int resx;
        public int resy;
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class Employee
    {
        public int ID { get; set; }
        public string Name { get; set; }
        
    }



    /// <summary>
    /// Layout document with root element &lt;irregularWallConfig&gt;. It has string save and load
    /// helpers as well as file ones, and follows the same round trip as the other settings classes.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class irregularWallConfig:System.ComponentModel.INotifyPropertyChanged
    {
        public int physicalWidth;
        public int physicalHeight;
        public int virtualWidth;
        public int virtualHeight;
        public int backgroundID;
        public int gridX;
        public int gridY;
        public bool hideGrid;

        /// <summary>
        /// Written as &lt;irregularWalls&gt; with one &lt;irregularWall&gt; element per entry.
        /// </summary>
        [XmlArray("irregularWalls")]
        [XmlArrayItem("irregularWall")]
        public List<irregularWall> irregularWalls = new List<irregularWall>();
        /// <summary>
        /// Left out of the XML, so after load or loadFromString this is a new empty list and
        /// devices must be attached again by the caller.
        /// </summary>
        [XmlIgnore]
        public List<everyWhereDatas> Devices = new List<everyWhereDatas>();
        public string background = "";



        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name only when at least one handler is subscribed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public static string UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            // Decodes the whole array, with the same result as GetString(characters).
            string constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }

        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Serializes this object to an indented XML string. Errors are printed and give "".
        /// </summary>
        public string saveMyXMLToString()
        {
            string XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting=Formatting.Indented;
               
                xs.Serialize(xmlTextWriter, this);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
            return XmlizedString;
        }

        /// <summary>
        /// Serializes first and returns early on failure, so a serialization error never truncates
        /// the existing file. Errors from either step are printed to the console.
        /// </summary>
        public static void SerializeObject(Object pObject, String filename)
        {
            string XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;

                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
                return;
            }

            // Writing is a separate step, skipped when serialization fails.
            try
            {
                System.IO.StreamWriter sw = System.IO.File.CreateText(filename);
                sw.Write(XmlizedString);


                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());

                ;
            }
        }

        /// <summary>
        /// Parses a layout from a string and returns a new object. A null s throws at IndexOf and
        /// returns null. A deserialization error returns the empty irregularWallConfig created
        /// before Deserialize. No error is printed.
        /// </summary>
        public irregularWallConfig loadFromString(string s)
        {
            irregularWallConfig locParams = null;
            try
            {
                // Same namespace patch as load: only when no xsi declaration appears, and only on
                // a bare root tag.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<irregularWallConfig>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><irregularWallConfig xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                locParams = new irregularWallConfig();

                XmlSerializer xs = new XmlSerializer(this.GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));

                locParams = (irregularWallConfig)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                string message = "in EcranCommandParams load: " + e.Message.ToString();
            }
            return locParams;
        }

        /// <summary>
        /// Reads the file at path and returns a new object, or null on any failure, because the
        /// catch resets locParams. Errors are not printed.
        /// </summary>
        public irregularWallConfig load(string path)
        {
            irregularWallConfig locParams = null;
            try
            {
                StreamReader reader = new StreamReader(path);
                string xml = reader.ReadToEnd();
                reader.Close();

                reader.Dispose();

                if (xml.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    xml = xml.Replace("<irregularWallConfig>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><irregularWallConfig xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                locParams = new irregularWallConfig();

                XmlSerializer xs = new XmlSerializer(this.GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));

                locParams = (irregularWallConfig)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                string message = "in EcranCommandParams load: " + e.Message.ToString();
                locParams = null;
            }
            return locParams;
        }


        /// <summary>
        /// Saves through SerializeObject, which handles its own errors, so nothing reaches the
        /// caller.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                string message1 = "error in EcranCommandParams write: " + e.Message.ToString();
            }
        }

    }

    /// <summary>
    /// Media entry with id, title, name and fullname. Its XML helpers follow the same pattern as
    /// irregularWallConfig, with &lt;mediaInfo&gt; as the root element.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class mediaInfo:System.ComponentModel.INotifyPropertyChanged
    {
        public int id;

        public string title="";
        public string name="";
        public string fullname="";

       

        /// <summary>
        /// PropertyChanged is raised only through OnPropertyChanged, and only when a handler is
        /// attached.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        public static string UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }

        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// Returns this object as indented XML, or "" if serialization throws.
        /// </summary>
        public string saveMyXMLToString()
        {
            string XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;

                xs.Serialize(xmlTextWriter, this);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
            return XmlizedString;
        }

        /// <summary>
        /// Two-stage save: serialize to a string, then write the file. Errors at either stage are
        /// printed and swallowed.
        /// </summary>
        public static void SerializeObject(Object pObject, String filename)
        {
            string XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = System.Xml.Formatting.Indented;

                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
                return;
            }

            // As in irregularWallConfig, a serialization failure leaves the file at filename as it was.
            try
            {
                System.IO.StreamWriter sw = System.IO.File.CreateText(filename);
                sw.Write(XmlizedString);


                sw.Close();
                sw.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());

                ;
            }
        }

        /// <summary>
        /// Returns null when s is null, because IndexOf throws before any object exists. When
        /// Deserialize throws, it returns a default mediaInfo. No error is printed.
        /// </summary>
        public mediaInfo loadFromString(string s)
        {
            mediaInfo locParams = null;
            try
            {
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<mediaInfo>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><mediaInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                locParams = new mediaInfo();

                XmlSerializer xs = new XmlSerializer(this.GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));

                locParams = (mediaInfo)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                string message = "in EcranCommandParams load: " + e.Message.ToString();
            }
            return locParams;
        }

        /// <summary>
        /// Returns a new mediaInfo read from path, or null on any failure, since the catch resets
        /// locParams.
        /// </summary>
        public mediaInfo load(string path)
        {
            mediaInfo locParams = null;
            try
            {
                StreamReader reader = new StreamReader(path);
                string xml = reader.ReadToEnd();
                reader.Close();

                reader.Dispose();

                if (xml.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    xml = xml.Replace("<mediaInfo>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><mediaInfo xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                locParams = new mediaInfo();

                XmlSerializer xs = new XmlSerializer(this.GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xml));

                locParams = (mediaInfo)xs.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                string message = "in EcranCommandParams load: " + e.Message.ToString();
                locParams = null;
            }
            return locParams;
        }


        /// <summary>
        /// Saves through SerializeObject; nothing is reported to the caller.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                string message1 = "error in EcranCommandParams write: " + e.Message.ToString();
            }
        }

    }

    /// <summary>
    /// Two public fields, occupied starting false and roomName starting "", with no behavior.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXCapteur
    {
        public bool occupied=false;
        public string roomName = "";
    }
}
