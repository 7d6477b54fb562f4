/*
 * Keeps a list of named, dated entries and persists it as UTF-8 XML with XmlSerializer. The
 * entries are wrapped in a DesignListItems element that holds one DesignListItem element per
 * entry. write passes the instance to SerializeObject, which serializes into memory first and only
 * then overwrites the file. load reads the text back, inserts the xsi/xsd declarations into a bare
 * root tag, and deserializes a new list. Neither direction throws: load returns null and the
 * writer prints its errors.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Xml;



namespace QuaviZo.sources
{
    [XmlRootAttribute("DesignListItem")]
    [Obfuscation(Exclude = true)]
    public class DesignListItem
    {
        public String name = "";
        /// <summary>
        /// The date is kept as plain text; nothing here parses it or checks its format.
        /// </summary>
        public String date = "";
    }

    [XmlRootAttribute("DesignList")]
    [Obfuscation(Exclude = true)]
    public class DesignList
    {
        /// <summary>
        /// These attributes fix the wrapper and item element names; files written under other names
        /// would load with an empty list, since XmlSerializer skips unknown elements.
        /// </summary>
        [XmlArray("DesignListItems")]
        [XmlArrayItem("DesignListItem")]
        public List<DesignListItem> itemList = new List<DesignListItem>();

        public static string UTF8ByteArrayToString(byte[] characters)
        {
            // Invalid byte sequences decode to U+FFFD rather than throwing.
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters, 0, characters.Length);
            return constructedString;
        }
        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        /// <summary>
        /// If serialization fails, the target file is not created or changed.
        /// </summary>
        public static void SerializeObject(Object pObject, String filename)
        {
            String XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                // The serializer is built for the runtime type of pObject, so a null argument
                // throws here and is caught, and nothing is written.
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

            try
            {

                System.IO.StreamWriter file = System.IO.File.CreateText(filename);
                file.Write(XmlizedString);
                file.Close();
                file.Dispose();

            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
        }

        public DesignList load(string path)
        {
            DesignList a = null;
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader(path);
                String s = file.ReadToEnd();
                file.Close();
                file.Dispose();

                // Only the exact bare <DesignList> tag is rewritten, gaining an XML declaration
                // and the xsi/xsd namespaces; a root with attributes is left unchanged.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s =
                        s.Replace("<DesignList>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><DesignList xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                a = new DesignList();
                XmlSerializer x = new System.Xml.Serialization.XmlSerializer(this.GetType());
                MemoryStream memStream = new MemoryStream(StringToUTF8ByteArray(s));
                a = (DesignList)x.Deserialize(memStream);
            }
            catch (Exception)
            {
                // A missing file, unreadable text and invalid XML all give null.
                a = null;
            }

            return (a);
        }

        public void write(string fname)
        {
            try
            {
                // Failures are printed by SerializeObject; the caller learns nothing of them.
                SerializeObject(this, fname);
            }
            catch (Exception)
            {
            }
        }
    }
}
