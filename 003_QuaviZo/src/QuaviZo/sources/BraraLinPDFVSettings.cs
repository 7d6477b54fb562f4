/*
 * Holds one set of settings as public fields and persists it as UTF-8 XML through XmlSerializer.
 * write hands the instance to SerializeObject, which builds the whole XML text in memory before
 * touching the file. load reads a file back, adds the xsi/xsd namespace declarations to a bare
 * root tag, and deserializes a new instance. Neither direction throws: load returns null on
 * failure, and the writer prints its errors to the console.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class BraraLinPDFVSettings
    {
        /// <summary>
        /// XmlSerializer runs field initializers before it reads elements, so a string element
        /// missing from the file stays empty rather than null.
        /// </summary>
        public string pdfName = "";
        public Int32 hwnd;
        public Int32 dpi;
        public Int32 taillex;
        public Int32 tailley;
        public Int32 modeAndroid;
        public Int32 start;
        public Int32 end;
        public string priveTemp = "";
        public string fullName = "";


        /// <summary>
        /// new UTF8Encoding() replaces invalid byte sequences with U+FFFD instead of throwing; a
        /// null array fails when Length is read.
        /// </summary>
        public static string UTF8ByteArrayToString(byte[] characters)
        {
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
                // throws here and lands in the catch below.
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

                // CreateText creates the file or overwrites an existing one; errors here are
                // printed and swallowed.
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

        public BraraLinPDFVSettings load(string path)
        {
            BraraLinPDFVSettings a = null;
            try
            {
                System.IO.StreamReader file = new System.IO.StreamReader(path);
                String s = file.ReadToEnd();
                file.Close();
                file.Dispose();

                // Only the exact bare root tag is rewritten, gaining an XML declaration and the
                // xsi/xsd namespaces; a root that already carries attributes is left as read.
                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    s =
                        s.Replace("<BraraLinPDFVSettings>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><BraraLinPDFVSettings xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                a = new BraraLinPDFVSettings();
                // this.GetType() makes the serializer target the runtime type of the instance load
                // is called on; that instance itself is not changed.
                XmlSerializer x = new System.Xml.Serialization.XmlSerializer(this.GetType());
                MemoryStream memStream = new MemoryStream(StringToUTF8ByteArray(s));
                a = (BraraLinPDFVSettings)x.Deserialize(memStream);
            }
            catch (Exception)
            {
                // Any failure, from a missing file to malformed XML, yields null, so callers must
                // check the result.
                a = null;
            }

            return (a);
        }

        public void write( string fname)
        {
            try
            {
                // SerializeObject reports its errors only on the console, so the caller gets no
                // sign that the file was not written.
                SerializeObject(this, fname);
            }
            catch (Exception)
            {
            }
        }
    }
}
