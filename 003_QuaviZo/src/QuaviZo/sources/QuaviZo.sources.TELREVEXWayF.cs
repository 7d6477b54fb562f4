/*
 * Describes a layout: two file name strings, point size, overall width and height, a thickness,
 * and a list of pointW entries. The whole object round-trips through XML with XmlSerializer.
 * saveMyXMLToString and write turn the current instance into indented UTF-8 XML, with write saving
 * it to a file through the static SerializeObject. load and loadFromString create a new instance
 * from a file or a string, after adding the declaration and namespaces to a bare root tag when the
 * xsi namespace is absent. Errors become an empty string, null or a console message.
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
    public class pointW
    {
        /// <summary>
        /// pointW has only int and string fields, so each maps to one element; text that is not a
        /// number in any int element fails the whole load.
        /// </summary>
        public int type;
        public string name = "";
        public int dx;
        public int dy;
        public int building;
        public int floor;
        public int nameIndex;
        public int positionType;
        public string Cells = "";
        /// <summary>
        /// This public parameterless constructor lets XmlSerializer create each point while
        /// reading.
        /// </summary>
        public pointW() { }
    }
	[Obfuscation(Exclude=true)]
	public class TELREVEXWayF
	{
		public string bitmapFilename = "";
		public string maskFilename = "";
		/// <summary>
		/// These starting values survive any load whose XML lacks the element. A file without
		/// &lt;Width&gt; yields Width 320, and a new object written by write stores 32, 32, 320,
		/// 200 and 2.
		/// </summary>
		public int sizePointX = 32;
		public int sizePointY = 32;
		public int Width = 320;
		public int Height = 200;
		public int Thickness = 2;
		/// <summary>
		/// Points are written under a &lt;pointWS&gt; wrapper, one &lt;pointW&gt; element each, in
		/// list order.
		/// </summary>
		[XmlArray("pointWS")]
		[XmlArrayItem("pointW")]
		public List<pointW> pointWS = new List<pointW>();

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
        /// Serializes this instance to a string in memory; any exception is printed and produces
        /// the empty string.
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
        /// A serialization failure leaves the file as it was.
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
                // CreateText truncates an existing file, so the old content is lost as soon as
                // writing starts.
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
        /// Builds and returns a separate instance; the object this is called on only decides the
        /// serializer's type.
        /// </summary>
        public TELREVEXWayF loadFromString(string s)
        {
            TELREVEXWayF printParams = null;
            try
            {
                // Only an exact "<TELREVEXWayF>" root tag gets the declaration and namespaces
                // prepended.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s = s.Replace("<TELREVEXWayF>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<TELREVEXWayF xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new TELREVEXWayF();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(s));
                // Deserialization throws on a wrong root element or bad numbers, and the catch
                // below turns that into null.
                printParams = (TELREVEXWayF)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Same steps as loadFromString, with the text read from path first; a missing file also
        /// ends in null.
        /// </summary>
        public TELREVEXWayF load( string path )
        {
            // load from configuration file:
            TELREVEXWayF printParams = null;
            try
            {
                // Without a byte order mark StreamReader assumes UTF-8, which matches the files
                // that SerializeObject writes.
                StreamReader fd = new StreamReader(path);
                String content = fd.ReadToEnd();
                fd.Close();
                fd.Dispose();
                if (content.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", System.StringComparison.OrdinalIgnoreCase) == -1)
                {
                    content = content.Replace("<TELREVEXWayF>", "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                                                      "<TELREVEXWayF xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }
                printParams = new TELREVEXWayF();
                System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(this.GetType());
                System.IO.MemoryStream mem = new System.IO.MemoryStream(StringToUTF8ByteArray(content));
                printParams = (TELREVEXWayF)serializer.Deserialize(mem);
            }
            catch (Exception)
            {
                printParams = null;
            }
            return printParams;
        }
        /// <summary>
        /// Overwrites fname with this layout; failures are printed and not returned.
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
    }
}
