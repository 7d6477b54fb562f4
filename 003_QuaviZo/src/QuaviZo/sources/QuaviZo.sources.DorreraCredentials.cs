/*
 * Stores a list of entries, each holding cloud, user and password strings, and persists it as XML
 * with XmlSerializer. saveMyXMLToString and write produce indented UTF-8 XML of the current
 * instance; write goes through the static SerializeObject, which saves the text to a file. load
 * and loadFromString read text back into a new container after adding the declaration and
 * namespaces to a bare root tag. Failures are absorbed: an empty string, a null container or just
 * a console message.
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
    [Obfuscation(Exclude = true)]
    public class DorreraCredential
    {
        /// <summary>
        /// All three values are written as plain element text; nothing in this file transforms them
        /// before serialization.
        /// </summary>
        public string cloud = "";
        public string user = "";
        public string password = "";
        /// <summary>
        /// XmlSerializer uses this public parameterless constructor to create each entry while
        /// reading.
        /// </summary>
        public DorreraCredential() { }
    }

    [Obfuscation(Exclude = true)]
    public class HeadDorreraCredentials
    {
        /// <summary>
        /// Entries appear as &lt;DorreraCredential&gt; elements inside a &lt;DorreraCredentials&gt;
        /// wrapper, and they keep their list order when written and read back.
        /// </summary>
        [XmlArray("DorreraCredentials")]
        [XmlArrayItem("DorreraCredential")]
        public List<DorreraCredential> credentials = new List<DorreraCredential>();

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
        /// Returns the indented XML of this container, or the empty string after printing the error
        /// if serialization throws.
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
        /// The file is left untouched when serialization fails.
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
                // Any earlier content of the file is replaced by the new XML.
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
        /// A null s throws inside the try and, like a parse error, comes back as null.
        /// </summary>
        public HeadDorreraCredentials loadFromString(string s)
        {
            HeadDorreraCredentials printParams = null;
            try
            {
                // Inserts the header only when the exact start tag "<HeadDorreraCredentials>"
                // appears and the xsi namespace is missing.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<HeadDorreraCredentials>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<HeadDorreraCredentials xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new HeadDorreraCredentials();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                // If the root element is not <HeadDorreraCredentials>, Deserialize throws
                // InvalidOperationException, which the catch turns into null.
                printParams = (HeadDorreraCredentials)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Reads the file fully before parsing; an unreadable path or bad content both give null.
        /// </summary>
        public HeadDorreraCredentials load( string path )
        {
            // load from configuration file:
            HeadDorreraCredentials printParams = null;
            try
            {
                StreamReader fd = new StreamReader(path);
                String content = fd.ReadToEnd();
                fd.Close();
                fd.Dispose();
                if (content.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    content = content.Replace("<HeadDorreraCredentials>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<HeadDorreraCredentials xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new HeadDorreraCredentials();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(content));
                printParams = (HeadDorreraCredentials)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Writes this container to fname; errors stay inside SerializeObject and are only printed.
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
