/*
 * Holds grid display settings, namely an admin email, a day count, four maximum counts, two timer
 * values, nine gridpc integers, font strings and a background colour. The constructor sets
 * defaults, and the class writes itself as indented UTF-8 XML to a file or a string and reads
 * itself back from either. Both loaders add the XML declaration and the xsi and xsd namespaces to
 * a bare <gridParams> tag before parsing. Failures print to the console and give null, an empty
 * string or no file instead of an exception.
 */
using System;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.Xml;


namespace TORRIDOR.Models
{
    public class gridParams
    {
        public string adminEmail { get; set; }
        
        public int nbreJourPourValide { get; set; }
        public int prepGridMax { get; set; }
        public int regimeGridMax { get; set; }
        public int notableGridMax { get; set; }
        public int infoGridMax { get; set; }
        public int timerStart { get; set; }
        public int timerRenew { get; set; }
        public int gridpc1 { get; set; }
        public int gridpc2 { get; set; }
        public int gridpc3 { get; set; }
        public int gridpc4 { get; set; }
        public int gridpc5 { get; set; }
        public int gridpc6 { get; set; }
        public int gridpc7 { get; set; }
        public int gridpc8 { get; set; }
        public int gridpc9 { get; set; }
        public string fontname { get; set; }
        public string fontname2 { get; set; }
        public string fontnameTitre { get; set; }
        public string fontnameTitre2 { get; set; }
        public string backgroundColor { get; set; }
               
        /// <summary>
        /// XmlSerializer builds the object through this parameterless constructor and then sets
        /// only the elements present, so values missing from the XML keep these defaults; for
        /// example, XML with only adminEmail leaves timerStart at 5000.
        /// </summary>
        public gridParams()
        {
            this.adminEmail = "admin@mail.example";
            this.regimeGridMax = 3;
            this.prepGridMax = 3;
            this.notableGridMax = 10;
            this.infoGridMax = 10;
            this.timerStart = 5000;
            this.timerRenew = 5000;
            this.gridpc1 = 30;
            this.gridpc2 = 70;
            this.gridpc3 = 30;
            this.gridpc4 = 25;
            this.gridpc5 = 30;
            this.gridpc6 = 70;
            this.gridpc7 = 30;
            this.gridpc8 = 25;
            this.gridpc9 = 25;
            this.fontname = "19px verdana";
            this.fontname2 = "36px verdana";
            this.fontnameTitre = "19px verdana";
            this.fontnameTitre2 = "36px verdana";
            this.nbreJourPourValide = 2;
            this.backgroundColor = "white";        

        }

        public static string UTF8ByteArrayToString(byte[] characters)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            // Decodes the whole array; a byte-order mark from the writer stays as a leading U+FEFF
            // character.
            string constructedString = encoding.GetString(characters, 0, characters.Length);
            return (constructedString);
        }

        public static byte[] StringToUTF8ByteArray(string pXmlString)
        {
            UTF8Encoding encoding = new UTF8Encoding();
            byte[] byteArray = encoding.GetBytes(pXmlString);
            return byteArray;
        }



        /// <summary>
        /// Serialization and writing are separate steps. If serialization fails, the file is not
        /// written.
        /// </summary>
        public static void SerializeObject(object pObject, string filename)
        {
            string XmlizedString = ""; ;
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
                // CreateText creates the file or truncates an existing one before writing.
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
        /// Same serialization as SerializeObject but returned as a string; any exception gives "".
        /// </summary>
        public string SerializeObjectToString()
        {
            string XmlizedString = "";
            try
            {
                MemoryStream memoryStream = new MemoryStream();
                XmlSerializer xs = new XmlSerializer(this.GetType());
                XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
                xmlTextWriter.Formatting = Formatting.Indented;
                xs.Serialize(xmlTextWriter, this);

               
                XmlizedString = UTF8ByteArrayToString(((MemoryStream)xmlTextWriter.BaseStream).ToArray());
            }
            catch (Exception e)
            {
                Console.WriteLine("error:" + e.Message.ToString());
            }
            return XmlizedString;
        }


  

       /// <summary>
       /// Returns a new object and leaves this one unchanged; a missing or unreadable file, or text
       /// that fails to parse, gives null.
       /// </summary>
       public gridParams load(string fname)
        {
            gridParams gP = null;
            try
            {


                StreamReader sr = new StreamReader(fname);
                string stringXML = sr.ReadToEnd();
                sr.Close();
                sr.Dispose();
                // The namespace test ignores case, but the replacement only matches an exact
                // attribute-free <gridParams> tag.
                if (stringXML.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                    stringXML = stringXML.Replace("<gridParams>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><gridParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                gP = new gridParams();
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(stringXML));
                gP = (gridParams)deserializer.Deserialize(memoryStream);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message.ToString());
                gP = null;
            }
            return gP;
        }

        /// <summary>
        /// Writes this object as indented XML to fname, replacing any existing file.
        /// </summary>
        public void write(string fname)
        {
            try
            {
                SerializeObject(this, fname);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message.ToString());
            }
        }


        /// <summary>
        /// A null s throws on IndexOf inside the try, so null input and unparsable text both give
        /// null; this instance is not changed.
        /// </summary>
        public gridParams loadFromString(string s)
        {
            gridParams gP = null;
            try
            {

                if (s.IndexOf("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"", StringComparison.OrdinalIgnoreCase) == -1)
                    s = s.Replace("<gridParams>", "<?xml version=\"1.0\" encoding=\"utf-8\"?><gridParams xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\">");
                gP = new gridParams();
                XmlSerializer deserializer = new XmlSerializer(this.GetType());
                MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(s));
                gP = (gridParams)deserializer.Deserialize(memoryStream);


            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message.ToString());
                gP = null;
            }
            return gP;
        }


    }
}
