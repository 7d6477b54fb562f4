using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>Confirmation of one booking (its event id) by the room's user.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingConfirmation
    {
        public string id = "";
        public bool confirmed;
        public DateTime dt;
    }

    /// <summary>The confirmations of one room, kept as XML in misc\booking\&lt;room id&gt;_confirmed.xml.</summary>
    [XmlRoot("TELREVEXBookingConfirmations")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TELREVEXBookingConfirmations
    {
        public List<TELREVEXBookingConfirmation> Elts = new List<TELREVEXBookingConfirmation>();

        /// <summary>The list stored in fname, or null when the file is missing or unreadable.</summary>
        public TELREVEXBookingConfirmations load(string fname)
        {
            try
            {
                using (StreamReader sr = new StreamReader(fname))
                    return (TELREVEXBookingConfirmations)new XmlSerializer(GetType()).Deserialize(sr);
            }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
            return null;
        }

        public void write(string fname)
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(fname, false, new System.Text.UTF8Encoding(false)))
                    new XmlSerializer(GetType()).Serialize(sw, this);
            }
            catch (Exception ex) { Console.WriteLine("error: " + ex.Message); }
        }
    }
}
