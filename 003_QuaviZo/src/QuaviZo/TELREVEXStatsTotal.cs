/*
 * Plain record of twenty-one public integers: ten val fields, ten stat fields and total. It
 * computes nothing itself, so the code that fills it decides how total relates to the other
 * fields, and every field serializes as an XML element.
 */
using System.Web;
using System.Reflection;
using System.Xml.Serialization;
using TORRIDOR;

namespace QuaviZo
{
    namespace sources
    {
        [Obfuscation(Exclude = true)]
        public class TELREVEXStatsTotal
        {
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
            public int stat1;
            public int stat2;
            public int stat3;
            public int stat4;
            public int stat5;
            public int stat6;
            public int stat7;
            public int stat8;
            public int stat9;
            public int stat10;
            public int total;
        }
    }
}
