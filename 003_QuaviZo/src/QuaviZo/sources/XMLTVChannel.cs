/*
 * Plain data holder pairing a sid string with a list of channel strings; both start empty rather
 * than null.
 */
using System.Collections.Generic;
using System.Reflection;

namespace QuaviZo.sources {
    [Obfuscation(Exclude = true)]
    public class XMLTVChannel
    {
        public string sid = "";
        public List<string> channels = new List<string>();
    }
}
