/*
 * Models a result of text fields, two ints and a list of resultLicence entries, and converts it to
 * and from XML with XmlSerializer. saveMyXMLToString gives indented UTF-8 text of the current
 * instance, and write saves that text to a file through the static SerializeObject. load and
 * loadFromString parse a file or a string into a new instance, after adding the declaration and
 * namespaces to a bare root tag. Exceptions stop inside each method, which then returns an empty
 * string or null, or only prints a message.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace QuaviZo.sources
{
	[Obfuscation(Exclude=true)]
	public class resultLicence
	{
		/// <summary>
		/// statut is a bool here, so its element must hold true, false, 1 or 0; any other text
		/// fails deserialization of the enclosing resultatJJ.
		/// </summary>
		public bool statut;
		public string licence = "";
		public int nb_licences;
        public string expiration = "";
        public string nom_tvtcloud = "";
        public string schedulelevel = "";
        /// <summary>
        /// client starts as the string "0", while the int client of resultatJJ defaults to 0.
        /// </summary>
        public string client = "0";
        public string message = "";
	}

	[Obfuscation(Exclude=true)]
	public class resultatJJ
	{

        /// <summary>
        /// Decodes the whole array with a non-throwing UTF-8 decoder.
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
        /// Returns the indented XML of this result, or the empty string after printing the error.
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
        /// The file is not written after a failed serialization.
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
                // The file is created or truncated, then filled with the XML text.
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
        /// Builds a new result from s without touching this instance; null means the text could not
        /// be parsed.
        /// </summary>
        public resultatJJ loadFromString(string s)
        {
            resultatJJ printParams = null;
            try
            {
                // Text that already has the xsi namespace is left as it is; otherwise an exact
                // <resultatJJ> tag gets the declaration and namespaces.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<resultatJJ>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<resultatJJ xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new resultatJJ();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                printParams = (resultatJJ)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Reads path fully, then follows the same steps as loadFromString; an unreadable file
        /// gives null.
        /// </summary>
        public resultatJJ load( string path )
        {
            // load from configuration file:
            resultatJJ printParams = null;
            try
            {
                StreamReader fd = new StreamReader(path);
                String content = fd.ReadToEnd();
                fd.Close();
                fd.Dispose();
                if (content.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    content = content.Replace("<resultatJJ>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<resultatJJ xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new resultatJJ();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(content));
                printParams = (resultatJJ)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Overwrites fname with this result; errors are printed and never reach the caller.
        /// </summary>
        public void write( string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Fields declared after the methods are still serialized, because XmlSerializer covers
        /// every public field wherever it is declared.
        /// </summary>
        public string licence = "";
		/// <summary>
		/// statut is text here, unlike the bool statut of resultLicence.
		/// </summary>
		public string statut = "";
		public string message = "";
		public string expiration = "";
		/// <summary>
		/// Without XmlArray attributes the list is written as &lt;lics&gt;, with one element per
		/// entry named after the item type, &lt;resultLicence&gt;.
		/// </summary>
		public List<resultLicence> lics = new List<resultLicence>();
		/// <summary>
		/// Ints stay 0 when their elements are absent; text that is not a number in them fails the
		/// whole load.
		/// </summary>
		public int nb_licences;
		public int client;
	}
}
