using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace QuaviZo.sources
{
    /// <summary>
    /// Root of the towns file; load and loadFromString both expect this root element name.
    /// </summary>
    [XmlRoot("TELREVEXMeteoClass")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXMeteoClass
    {
        /// <summary>
        /// Written as a Towns element with one Town child for each entry, in list order.
        /// </summary>
        [XmlArray("Towns"), XmlArrayItem("Town")]
        public List<QuaviZo.sources.Town> towns = new List<QuaviZo.sources.Town>();

        // Convert a UTF8 byte array into a string (safe for XML serialization)
        public static string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        // Convert a string into a UTF8 byte array (safe for XML serialization)
        public static Byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        // Serialize an object into an XML string
        public static void SerializeObject(object pObject, string filename)
        {
            // Failures are swallowed and printed, so write returns normally even when nothing was
            // saved.
            try
            {
                string XmlizedString = null;
                var memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                // UTF-8 is declared here and matched by UTF8ByteArrayToString below; changing one
                // without the other would corrupt characters outside ASCII.
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);

                // Get the XML among data in the memory stream: we've done all this hard work for this
                // single complicated ToArray() call that gets us the XML data...
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                // write it out to the file specified
                StreamWriter sw = File.CreateText(filename);
                sw.Write(XmlizedString);
                sw.Close();
                sw.Dispose();
            }
            catch (Exception ex)
            {
                Console.WriteLine("error:" + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Parses XML text already held in memory. On malformed input it prints the error and
        /// returns null rather than throwing.
        /// </summary>
        public TELREVEXMeteoClass loadFromString(String s)
        {
            TELREVEXMeteoClass e = null;
            try
            {
                // This instance is discarded when Deserialize succeeds, and on failure e is reset
                // to null in the catch.
                e = new TELREVEXMeteoClass();
                XmlSerializer xs = new XmlSerializer(GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));
                e = (TELREVEXMeteoClass)xs.Deserialize(memoryStream);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message.ToString());
                e = null;
            }

            return e;
        }

        /// <summary>
        /// Reads the whole file into a string, then parses it the same way loadFromString does; a
        /// missing file gives null.
        /// </summary>
        public TELREVEXMeteoClass load(string fname)
        {
            TELREVEXMeteoClass e = null;
            try
            {
                // String XML:
                StreamReader sr = new StreamReader(fname);
                String xmlString = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                // Déserialise dans le XML :
                e = new TELREVEXMeteoClass();
                // Built from GetType(), so a derived class would need its own root element in the
                // file.
                XmlSerializer xs = new XmlSerializer(GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xmlString));
                e = (TELREVEXMeteoClass)xs.Deserialize(memoryStream);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message.ToString());
                e = null;
            }

            return e;
        }

        /// <summary>
        /// Saves this instance to fname, replacing that file.
        /// </summary>
        public void write(String fname)
        {
            // Sérialise
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message.ToString());
            }
        }

    }
}
