/*
 * Wraps a list of strings and reads or writes it as XML with XmlSerializer. saveMyXMLToString
 * yields indented UTF-8 text of the current instance, and write stores the same text in a file via
 * the static SerializeObject. load and loadFromString return a new instance parsed from a file or
 * a string, adding the declaration and xsi/xsd namespaces to a bare <listeChaines> tag first. No
 * exception escapes: results are an empty string, null or a console message.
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
	public class listeChaines
	{

        /// <summary>
        /// Turns the serialized bytes back into text; invalid sequences become replacement
        /// characters instead of raising errors.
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
        /// Produces the XML of this instance, which already carries the xsi namespace, so
        /// loadFromString accepts it without patching.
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
        /// The file write is skipped when serialization failed, so the file is left as it was.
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
                // Creates or truncates the target file and writes the XML as UTF-8 without a byte
                // order mark.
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
        /// Returns a new list object, or null if s is null or cannot be parsed; this instance keeps
        /// its own chaines.
        /// </summary>
        public listeChaines loadFromString(string s)
        {
            listeChaines printParams = null;
            try
            {
                // Case does not matter in this check, but Replace below matches only the exact
                // lowercase-first tag <listeChaines>.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<listeChaines>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<listeChaines xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new listeChaines();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                printParams = (listeChaines)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                // Every kind of failure collapses into null, so callers must check the result
                // before using chaines.
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Reads the entire file, then patches and deserializes it like loadFromString.
        /// </summary>
        public listeChaines load( string path )
        {
            // load from configuration file:
            listeChaines printParams = null;
            try
            {
                StreamReader fd = new StreamReader(path);
                String content = fd.ReadToEnd();
                fd.Close();
                fd.Dispose();
                if (content.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    content = content.Replace("<listeChaines>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<listeChaines xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new listeChaines();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(content));
                printParams = (listeChaines)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Saves this list to fname, replacing the previous file; errors are only printed.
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
        /// <summary>
        /// Each string is written as a &lt;chaine&gt; element inside &lt;chaines&gt;; an empty
        /// string is written as an empty element and read back as an empty string.
        /// </summary>
        [XmlArray("chaines")]
        [XmlArrayItem("chaine")]
        public List<string> chaines = new List<string>();

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create the object when
        /// loading.
        /// </summary>
        public listeChaines() { }
    }
}
