/*
 * Stores a list of entries as XML through XmlSerializer; each entry has a URL, credentials and
 * processing flags. TVTRSSElt carries one entry's settings, raises PropertyChanged when renamed
 * through Name, and orders entries by name without regard to case. TVTRSS wraps the list with a
 * racine value and can write itself to a string or a file. It reads back from a string or a file,
 * adding the xsi and xsd namespace declarations to a bare root tag before parsing. Each method
 * catches its own exceptions: loaders return null, saveMyXMLToString returns an empty string, and
 * SerializeObject prints the message to the console.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace QuaviZo.sources
{

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTRSSElt : INotifyPropertyChanged, IComparable
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given name. When there are no subscribers it does
        /// nothing.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        public string level = "";
        public string name = "";
        /// <summary>
        /// XmlIgnore keeps this property out of the XML, so the value is stored once, through the
        /// name field. Assigning name directly changes the same value but raises no notification.
        /// </summary>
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
                OnPropertyChanged("Name");
            }
        }

        public string url = "";
		public string user = "";
        public string password = "";
        public int type=0;
        public int typeFlux = 0;
        public bool convertCSV = false;
        public bool convertJSON = false;
        public bool zip = false;
        public bool unzip = false;
        public bool unzipDelete = false;

        public string tagImage1 = "";
        public string tagImage2 = "";
        public string tagImage3 = "";

        public string unzipDeleteDir = "";

        public int jobID = 0;

        public bool zip1 = false;

        public string scheduleLevels="";


        /// <summary>
        /// This is an explicit implementation, so it is reached only through IComparable, for
        /// example by List.Sort with the default comparer. It compares names ignoring case under
        /// invariant rules: "alpha" against "ALPHA" gives 0, and "abc" against "abd" gives a
        /// negative number. An argument that is not a TVTRSSElt throws InvalidCastException.
        /// </summary>
        int System.IComparable.CompareTo(object obj)
        {
            TVTRSSElt _other = (TVTRSSElt)obj;
            return String.Compare(this.name, _other.name, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }

    [System.Reflection.Obfuscation(Exclude = true)]
    public class TVTRSS
    {
        public static string UTF8ByteArrayToString(Byte[] characters)
        {
            return new UTF8Encoding().GetString(characters, 0, characters.Length);
        }

        public static Byte[] StringToUTF8ByteArray(string pXmlString)
        {
            return new UTF8Encoding().GetBytes(pXmlString);
        }

        public string saveMyXMLToString()
        {
            string original = "";
            try
            {
                MemoryStream outStream = new MemoryStream();
                // Using GetType means a derived instance is serialized as its own type, with its
                // own root element.
                XmlSerializer xs = new XmlSerializer(this.GetType());

                XmlTextWriter writer = new XmlTextWriter(outStream, Encoding.UTF8) { Formatting = Formatting.Indented };
                xs.Serialize(writer, this);
                // The writer's BaseStream is the MemoryStream created above, so its bytes are the
                // finished document.
                original = TVTRSS.UTF8ByteArrayToString(((MemoryStream)writer.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
            return original;
        }

        /// <summary>
        /// Serialises any object and writes it to filename. The write is skipped if serialisation
        /// failed, so the existing file is kept.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {

            string original="";
            try
            {
                MemoryStream outStream = new MemoryStream();
                // The runtime type is used, so any serializable object can be passed. A null
                // pObject throws here, and the method returns without touching the file.
                XmlSerializer xs = new XmlSerializer(pObject.GetType());

                XmlTextWriter writer = new XmlTextWriter(outStream, Encoding.UTF8) { Formatting = Formatting.Indented };
                xs.Serialize(writer, pObject);
                original = TVTRSS.UTF8ByteArrayToString(((MemoryStream)writer.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
                return;
            }

            try
            {
                // CreateText creates the file or truncates an existing one, and writes UTF-8
                // without a byte order mark.
                StreamWriter streamWriter = System.IO.File.CreateText(filename);
                streamWriter.Write(original);
                streamWriter.Close();
                streamWriter.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
           
            return;




         }

        public String racine = "";

        /// <summary>
        /// The list is written as a TVTRSSElts element that holds one TVTRSSElt element per entry.
        /// </summary>
        [XmlArray("TVTRSSElts")]
        [XmlArrayItem("TVTRSSElt")]
        public List<TVTRSSElt> elts = new List<TVTRSSElt>();

        public TVTRSS()
        {
        }

        /// <summary>
        /// Returns null when s is null or cannot be parsed. The error message is discarded.
        /// </summary>
        public TVTRSS loadFromString(string s)
        {

            TVTRSS res = null;

            try
            {

                // Text without the xsi declaration gets an XML declaration and both namespace
                // declarations in place of every exact <TVTRSS> tag. For example,
                // <TVTRSS><racine>a</racine></TVTRSS> becomes a declaration followed by the root
                // with namespaces. A root tag that already carries attributes does not match and
                // is parsed as it is.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<TVTRSS>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><TVTRSS xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                res = new TVTRSS();
                // Deserialize builds a new object, so the instance created just above is replaced,
                // and the instance this method is called on never changes.
                XmlSerializer xs = new XmlSerializer(this.GetType());
                MemoryStream inStream = new MemoryStream(TVTRSS.StringToUTF8ByteArray(s));
                res = (TVTRSS)xs.Deserialize(inStream);
            }
            catch (Exception e)
            {
                string err = "in EcranCommandParams load: " + e.Message.ToString();
                res = null;
            }
            return res;

        }

        /// <summary>
        /// Same parsing as loadFromString, but read from a file. StreamReader detects a byte order
        /// mark and otherwise assumes UTF-8. A missing file or a parse failure returns
        /// null.
        /// </summary>
        public TVTRSS load(String path)
        {

            TVTRSS res = null;

            try
            {
                StreamReader sreader = new StreamReader(path);
                string s = sreader.ReadToEnd();
                sreader.Close();
                sreader.Dispose();

                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<TVTRSS>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><TVTRSS xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                res = new TVTRSS();
                XmlSerializer xs = new XmlSerializer(this.GetType());
                MemoryStream inStream = new MemoryStream(TVTRSS.StringToUTF8ByteArray(s));
                res = (TVTRSS)xs.Deserialize(inStream);
            }
            catch (Exception e)
            {
                string err = "in EcranCommandParams load: " + e.Message.ToString();
                res = null;
            }
            return res;

        }



        public void write(string fname)
        {
            try
            {
                // SerializeObject catches its own errors, so failures are printed to the console,
                // and an object that cannot be serialized leaves the file unchanged.
                TVTRSS.SerializeObject(this, fname);


            }
            catch (Exception e)
            {
                string err = "error in EcranCommandParams write: " + e.Message.ToString();
            }
        }

    }

}
