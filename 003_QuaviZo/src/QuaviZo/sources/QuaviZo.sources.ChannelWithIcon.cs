/*
 * Holds a list of icon records and moves it to and from XML with XmlSerializer. saveMyXMLToString
 * and write turn the current instance into indented UTF-8 XML; write does this through the static
 * SerializeObject, which also saves the text to a file. load and loadFromString build a new list
 * from a file or a string after patching a bare root tag. Exceptions never reach callers: they get
 * an empty string or null, and a failed file write only prints a console message.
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
	public class XMLTVIcon
	{
		public int id;
		public string source = "";
		public string dest = "";
		/// <summary>
		/// XmlIgnore keeps done out of the XML, so every icon that load or loadFromString reads
		/// back starts with done false.
		/// </summary>
		[XmlIgnore]
		public bool done = false;
	}

	[Obfuscation(Exclude=true)]
	public class XMLTVIconList
	{
		/// <summary>
		/// count and maxID are serialized exactly as set; nothing in this class keeps them in step
		/// with icons.Count or with the ids in the list.
		/// </summary>
		public int count;
		public int maxID;
		/// <summary>
		/// Written as an &lt;XMLTVIcons&gt; wrapper with one &lt;XMLTVIcon&gt; per entry. An input
		/// that lacks the wrapper loads with the empty list from this initializer.
		/// </summary>
		[XmlArray("XMLTVIcons")]
		[XmlArrayItem("XMLTVIcon")]
		public List<XMLTVIcon> icons = new List<XMLTVIcon>();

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
        /// Serializes into memory and decodes the bytes as UTF-8. The text carries the xsi and xsd
        /// namespaces that XmlSerializer adds, so loadFromString leaves it unpatched.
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
                // On failure this returns the empty string, and loadFromString maps that to null
                // because no root element is found.
                Console.WriteLine("error:" + ex.Message.ToString());
            }
            return res;
        }
        /// <summary>
        /// No file is written if serialization throws.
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
        /// Returns a separate object built from s and does not change this instance; this only
        /// supplies the type that the serializer is built for.
        /// </summary>
        public XMLTVIconList loadFromString(string s)
        {
            XMLTVIconList printParams = null;
            try
            {
                // Replace is ordinal and case-sensitive, so only an exact <XMLTVIconList> tag is
                // rewritten; a root tag with attributes, such as <XMLTVIconList a="1">, passes
                // through unchanged.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<XMLTVIconList>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<XMLTVIconList xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new XMLTVIconList();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                printParams = (XMLTVIconList)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                // A null s, malformed XML or element text that does not fit a field's type all end
                // up here as a null result.
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Reads the whole file, then applies the same patch and deserialization as loadFromString;
        /// a missing or locked file also yields null.
        /// </summary>
        public XMLTVIconList load( string path )
        {
            // load from configuration file:
            XMLTVIconList printParams = null;
            try
            {
                StreamReader fd = new StreamReader(path);
                String content = fd.ReadToEnd();
                fd.Close();
                fd.Dispose();
                if (content.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    content = content.Replace("<XMLTVIconList>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<XMLTVIconList xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new XMLTVIconList();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(content));
                printParams = (XMLTVIconList)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Overwrites fname with this list. Errors are printed inside SerializeObject, so the
        /// caller gets no signal of them.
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
