/*
 * Holds site settings and converts them to and from indented UTF-8 XML with XmlSerializer, saving
 * to a file or a string and loading from a string or a file. Failures print to the console and
 * give null, an empty string or no file rather than an exception. dirEntry builds one tree node
 * for a directory listing: it turns a path under a file-system root into a URL under a web root
 * and appends each URL to a trace file.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Diagnostics;

namespace TORRIDOR.Models
{
    public class TELREVEXSiteParam
    {
        public string TELREVEXKey = "";
        public bool bookinPolicy;
        /// <summary>
        /// XmlIgnore keeps this list out of the XML, so after any load it is null and must be
        /// filled by other code.
        /// </summary>
        [XmlIgnore]
        public List<QuaviZo.sources.RoomLU> roomLUl;
        public string rlu = "";
        /// <summary>
        /// GetString decodes every byte, so a byte-order mark written by the XML writer stays as a
        /// leading U+FEFF character.
        /// </summary>
        public static string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            string constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }



        /// <summary>
        /// Serializes into memory first, then File.CreateText creates or truncates the target; any
        /// failure, including a null pObject throwing on GetType, is caught and printed, and
        /// nothing is rethrown.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {
            try
            {
                string XmlizedString = null;
                MemoryStream memoryStream = new MemoryStream();

                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);

                // BaseStream is the same MemoryStream, and ToArray copies its whole contents
                // whatever the current position.
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
                StreamWriter sw1 = File.CreateText(filename);
                sw1.Write(XmlizedString);
                sw1.Close();
                sw1.Dispose();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }

        }

        /// <summary>
        /// Same serialization as SerializeObject but kept in memory; any exception gives "" instead
        /// of XML.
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

                string XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
                return XmlizedString;
            }
            catch
            {
            }
            return "";

        }


        /// <summary>
        /// Does not read or change this instance; it returns a new object, or null for null or
        /// empty input and for text that fails to parse.
        /// </summary>
        public TELREVEXSiteParam loadFromString(string s)
        {
            if (s == null || s == "")
                return null;
            TELREVEXSiteParam telrevexSiteParam = null;
            try
            {


                XmlSerializer deserializer = new XmlSerializer(typeof(TELREVEXSiteParam));
                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));
                telrevexSiteParam = (TELREVEXSiteParam)deserializer.Deserialize(memoryStream);
            }
            catch(Exception e)
            {
                Console.WriteLine("error: " + e.Message.ToString());
            }
            return telrevexSiteParam;          
        }


        /// <summary>
        /// Reads the whole file into a string so the namespace patch can be applied before parsing;
        /// a missing or unreadable file is caught and gives null.
        /// </summary>
        public TELREVEXSiteParam load(string fname)
        {
            TELREVEXSiteParam telrevexSiteParam = null;
            try
            {


                StreamReader sr = new StreamReader(fname);
                string stringXML = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                // When the text lacks the xsi namespace, it is added to the root tag before
                // parsing. Only an exact attribute-free <TELREVEXSiteParam> tag is matched.
                if (stringXML.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                    stringXML = stringXML.Replace("<TELREVEXSiteParam>", "<TELREVEXSiteParam xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                telrevexSiteParam = new TELREVEXSiteParam();
                // The serializer is built from the runtime type, so calling this on a derived
                // instance expects that type's root element.
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(stringXML));
                telrevexSiteParam = (TELREVEXSiteParam)deserializer.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message.ToString());
                telrevexSiteParam = null;
            }
            return telrevexSiteParam;
        }

        /// <summary>
        /// Writes this object as indented XML to fname, replacing any existing file.
        /// </summary>
        public void write(string fname)
        {
            try {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message.ToString());
            }
        }
    }

    /// <summary>
    /// One node of a directory tree: its id, parent id, display text, whether it has children, and
    /// a URL for files.
    /// </summary>
    public class dirEntry
    {
        public string id = "";
        public string parentId = "";
        public string text = "";
        public bool hasItems = false;
        public string url
        {
            get; set;
        } = "";

        /// <summary>
        /// Example with root "C:\site\", roothttp "R", parentId "C:\site\a b" and text "x.jpg": the
        /// prefix is stripped to "a b", the URL becomes "R/a b/x.jpg", then "R/a%20b/x.jpg".
        /// </summary>
        public dirEntry(string nid, string nparentId, string ntext, bool nhasItems, string root, string roothttp)
        {
            this.id = nid;
            this.parentId = nparentId;
            this.text = ntext;
            this.hasItems = nhasItems;
            Debug.WriteLine("url s " + roothttp);
            string localdir = parentId;
            // ignoreCase is true and the null culture means the current culture; a parentId
            // outside root is kept whole as localdir.
            if (localdir != null && localdir != "" && localdir.StartsWith(root, true, null) )
                localdir = localdir.Substring(root.Length);
            // Only text with a dot gets a URL; entries without one, such as folder names, keep url
            // as "".
            int n = text.LastIndexOf('.');
            if (n != -1)
            {
                // An empty relative directory means the file sits directly under root, so no
                // folder segment is added.
                if (localdir == "" || localdir == null)
                {
                    url = roothttp + "/temp/" + text.Substring(0, n) + "_" + text.Substring(n + 1) + ".jpg";
                    url = roothttp + "/" + text;
                }
                else
                {
                    url = roothttp + "/" + localdir + "/temp/" + text.Substring(0, n) + "_" + text.Substring(n + 1) + ".jpg";
                    url = roothttp + "/" + localdir + "/" + text;
                }
                // Only spaces are escaped; other characters that URLs need escaped are left as
                // they are.
                url = url.Replace(" ", "%20");
                // Backslashes from a Windows relative directory become URL slashes.
                url = url.Replace('\\', '/');
                Debug.WriteLine("url " + url);
                AjouteDebug(url);
            }
        }
        /// <summary>
        /// Appends a timestamped line to a fixed trace file, creating it when absent; any I/O
        /// failure, such as a missing folder, is swallowed so building a node never fails because
        /// of logging.
        /// </summary>
        public void AjouteDebug(string mes)
        {
            //ajoute un message de debug dans le fichier de trace (C:\braralin\TELREVEXSite\treeview.txt)
            try
            {

                StreamWriter sw;

                string fileDebug = "c:\\braralin\\TELREVEXSite\\treeview.txt";
                if (System.IO.File.Exists(fileDebug))
                {
                    sw = System.IO.File.AppendText(fileDebug);
                }
                else
                {
                    sw = System.IO.File.CreateText(fileDebug);
                }
                sw.WriteLine(DateTime.Now.ToString() + ":" + mes);
                sw.Flush();
                sw.Close();
            }
            catch
            {
            }
        }
    }

}
