/*
 * Plain record with no behaviour: a device number, a DateTime, ten integer values and two strings,
 * all as public fields that XML serialization writes, since none carries XmlIgnore.
 */
using System;
using System.Web;
using System.Reflection;
using System.Xml.Serialization;
using TORRIDOR;

namespace QuaviZo
{
    namespace sources
    {
        [Obfuscation(Exclude = true)]
        public class TELREVEXStats
        {
            public int deviceID;
            public DateTime dt;
            public int val1;
            public int val2;
            public int val3;
            public int val4;
            public int val5;
            public int val6;
            public int val7;
            public int val8;
            public int val9;
            public int val10;
            public string original="";
            public string answer="";

        }
    }
}
