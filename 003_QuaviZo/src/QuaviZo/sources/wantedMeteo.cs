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
    /// Root of the wanted-groups file; the element names set by the attributes here are the ones a
    /// saved file must use to load back.
    /// </summary>
    [XmlRoot("wantedMeteo")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class wantedMeteo
    {
        /// <summary>
        /// Serialized as a wantedGroups element holding one wantedGroup element per entry; an empty
        /// list still writes the wrapper element.
        /// </summary>
        [XmlArray("wantedGroups"), XmlArrayItem("wantedGroup")]
        public List<QuaviZo.sources.wantedGroup> groupList = new List<QuaviZo.sources.wantedGroup>();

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
            // Any failure here is only printed to the console, so a caller cannot tell whether the
            // file was written.
            try
            {
                string XmlizedString = null;
                var memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                // The writer is given UTF-8, and the bytes are later decoded with UTF-8 again, so
                // both sides of the round trip must keep the same encoding.
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);

                // Get the XML among data in the memory stream: we've done all this hard work for this
                // single complicated ToArray() call that gets us the XML data...
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                // write it out to the file specified
                StreamWriter sw = File.CreateText(filename);
                // The string is written by File.CreateText, which replaces any existing file of
                // that name.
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
        /// Returns a new instance rather than filling this one; on a missing file or bad XML it
        /// prints the error and returns null, so callers must check the result.
        /// </summary>
        public wantedMeteo load(string fname)
        {
            wantedMeteo e = null;
            try
            {
                // String XML:
                StreamReader sr = new StreamReader(fname);
                String xmlString = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();

                // Déserialise dans le XML :
                e = new wantedMeteo();
                // The serializer is built from the runtime type, so a subclass instance would
                // expect its own root element.
                XmlSerializer xs = new XmlSerializer(GetType());

                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(xmlString));
                e = (wantedMeteo)xs.Deserialize(memoryStream);
            }
            catch (Exception ex)
            {
                Console.WriteLine("error: " + ex.Message.ToString());
                e = null;
            }

            return e;
        }

        /// <summary>
        /// Errors are already caught inside SerializeObject, so this outer handler only sees
        /// failures outside that call.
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
