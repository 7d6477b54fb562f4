/*
 * Keeps one client record of text fields plus an integer id and converts it to and from XML with
 * XmlSerializer. saveMyXMLToString returns the record as indented UTF-8 text, and write hands this
 * instance to the static SerializeObject to store it in a file. load and loadFromString build a
 * fresh record from a file or a string, after first giving a bare <ClientFinal1> start tag the XML
 * declaration and namespaces. Callers never see exceptions, only an empty string, a null record or
 * a console message.
 */
using System;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;


namespace QuaviZo.sources
{
	[Obfuscation(Exclude=true)]
	public class ClientFinal1
	{
		/// <summary>
		/// Every string starts empty rather than null. A new record therefore writes each field as
		/// an empty element, and any element missing from the input leaves its field empty.
		/// </summary>
		public String Societe = "";
		public String Integrateur = "";
		public String Adresse = "";
		public String CP = "";
		public String Ville = "";
		public String Pays = "";						
		public String Contact = "";
		public String Mail_Contact = "";
		public String TelFixe = "";
		public String TelMobile = "";
		public String Contact_Administratif = "";
		public String Mail_Contact_A = "";
		public String TelFixe_Contact_A = "";
		public String TelMobile_Contact_A = "";
		public String Commentaires = "";
        /// <summary>
        /// This is an int, so non-numeric text in &lt;ClientFinalId&gt; makes deserialization
        /// throw, and both loaders then return null.
        /// </summary>
        public int ClientFinalId = 0;

        /// <summary>
        /// A UTF8Encoding built this way does not throw; malformed bytes decode to U+FFFD
        /// replacement characters.
        /// </summary>
        public static String UTF8ByteArrayToString(Byte[] characters)
        {

            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }

        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// The XML is built entirely in memory; if any step throws, the partial output is dropped
        /// and the empty string is returned.
        /// </summary>
        public string saveMyXMLToString()
        {
            string res = "";
            try
            {
                MemoryStream ms = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter w = new XmlTextWriter(ms, Encoding.UTF8);
                w.Formatting = Formatting.Indented;
                xs.Serialize(w, this);
                res = UTF8ByteArrayToString(((MemoryStream)w.BaseStream).ToArray());
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message.ToString());
            }
            return res;
        }
        /// <summary>
        /// If serialization throws, the file is not created or changed.
        /// </summary>
        public static void SerializeObject(object pObject, String filename)
        {
            string XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
                return;
            }
            try
            {
                // File.CreateText creates the file or truncates an existing one, and writes UTF-8
                // without a byte order mark.
                StreamWriter writer = File.CreateText(filename);
                writer.Write(XmlizedString);
                writer.Close();
                writer.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
        }

        /// <summary>
        /// Gives back a new record, or null on any failure; the instance it is called on is not
        /// modified.
        /// </summary>
        public ClientFinal1 loadFromString(string s)
        {
            ClientFinal1 printParams = null;
            try
            {
                // The check ignores case, so text that already holds the xsi namespace in any
                // casing goes to the serializer as it is.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    // Example: "<ClientFinal1><Ville>x</Ville></ClientFinal1>" becomes the
                    // declaration plus the namespaced start tag; the children and the end tag stay
                    // the same.
                    s = s.Replace("<ClientFinal1>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<ClientFinal1 xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new ClientFinal1();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                printParams = (ClientFinal1)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        public ClientFinal1 load( string path )
        {
            // load from configuration file:
            ClientFinal1 printParams = null;
            try
            {
                // StreamReader honours a byte order mark if present and otherwise reads UTF-8,
                // which matches what SerializeObject writes.
                StreamReader fd = new StreamReader(path);
                String content = fd.ReadToEnd();
                fd.Close();
                fd.Dispose();
                if (content.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    content = content.Replace("<ClientFinal1>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<ClientFinal1 xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new ClientFinal1();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(content));
                printParams = (ClientFinal1)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Saves this record over fname; a failure is only printed to the console.
        /// </summary>
        public void write( string fname )
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception)
            {
            }
        }
	}
}
