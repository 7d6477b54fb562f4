using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>
    /// The VALUES part of a command file (XMLCommand): its duration and its numbered values VALUE0..VALUEn-1,
    /// which XMLCommand.load renames to VALUE inside an Items wrapper and save numbers again from num.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class XMLCommandPart
    {
        public string DURATION;
        [XmlArray("Items"), XmlArrayItem("VALUE")]
        public List<string> Items;
        [XmlIgnore]
        public int num;
    }
}
