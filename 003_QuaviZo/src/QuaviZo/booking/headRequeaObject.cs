/*
 * Defines plain data classes for a list of items, each with time, title, room, agenda and a list
 * of saisines, and lets headRequeaObject save itself to XML and read itself back through
 * XmlSerializer. write goes through SerializeObject and passes failures on to the caller, while
 * load logs failures to the console and returns what it has. Before deserializing, load inserts
 * the XML declaration and the standard schema namespace declarations into a root tag that lacks
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace QuaviZo.booking
{
    public class requeaSaisines
    {
        public bool		rqActive = false;
        public string rqName = "";

        public requeaSaisines()
        {
        }
    }

    public class requeaObject
    {
        public string			rqStartTime = "";
        public string			rqEndTime = "";
        public string			rqTitle = "";
        public string			rqBeneficiary = "";
        public string			rqDescription = "";
        public string			rqRoom = "";
        public string			rqLocation = "";
        public string			rqEvent = "";
        public string			rqRapporteur = "";
        public List<requeaSaisines>	rqSaisines = new List<requeaSaisines>();
        public string			rqAgenda = "";

        public requeaObject() {}
    }

    public class headRequeaObject
    {
        public List<requeaObject> items { get; set; }

        /// <summary>
        /// Decodes bytes as UTF-8; the helper below does the reverse, and load uses it to feed the
        /// edited XML text to the serializer.
        /// </summary>
        public static String UTF8ByteArrayToString(Byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            String constructedString = encoding.GetString(characters);
            return (constructedString);
        }

        public static Byte[] StringToUTF8ByteArray(String pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            Byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }

        // Serialize an object into an XML string
        public string SerializeObjectToString(object pObject)
        {
            try
            {
                // The object is serialized into memory with an indented UTF-8 writer, and the
                // bytes are then decoded back into a string.
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                  return UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
            // On any failure the error is written to the console and an empty string is returned
            // instead of throwing.
            return ("");
        }

        /// <summary>
        /// Builds the same indented XML text as SerializeObjectToString and writes it to filename,
        /// but rethrows after logging instead of returning a value.
        /// </summary>
        public void SerializeObject(object pObject,string filename)
        {
            try
            {
                string      XmlizedString = null;

                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(pObject.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, pObject);
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());

                // File.CreateText replaces any existing file with this name.
                StreamWriter myDoc = File.CreateText(filename);

                myDoc.Write(XmlizedString);

                myDoc.Close();
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
                throw;
            }
            return;
        }

        /// <summary>
        /// Returns a new instance and leaves this one unchanged: null if reading the file fails, an
        /// empty instance if deserialization fails, and the deserialized object otherwise.
        /// </summary>
        public headRequeaObject load(string fname)
        {
            headRequeaObject     newO = null;

            try
            {
                StreamReader myDoc = new StreamReader(fname);

                string      val = myDoc.ReadToEnd();

                myDoc.Close();

                // The namespace check ignores case, and the replacement only matches a root tag
                // written exactly as "<headRequeaObject>", so a root tag that carries attributes
                // is left as it is.
                if (val.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                {
                    val = val.Replace("<headRequeaObject>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><headRequeaObject xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                }

                newO = new headRequeaObject();

                // The serializer is built from the runtime type of this instance, which must match
                // the root element in the file.
                XmlSerializer       mySerializer = new XmlSerializer(this.GetType());

                MemoryStream fs = new MemoryStream(StringToUTF8ByteArray(val));

                    /* Use the Deserialize method to restore the object's state with
                    data from the XML document. */
                newO = (headRequeaObject)mySerializer.Deserialize(fs);
            }
            catch (Exception e)
            {
                    // Handle exception
                Console.WriteLine("error: " + e.Message.ToString());
            }
            return (newO);
        }

        /// <summary>
        /// Saves this instance to fname; any failure is logged and then rethrown to the caller.
        /// </summary>
        public void write(string  fname)
        {

            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                // Handle exception
                Console.WriteLine("error: " + e.Message.ToString());
                throw;
            }
            return;
        }

    }
}
