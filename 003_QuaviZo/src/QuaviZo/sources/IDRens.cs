using System.Collections.Generic;

namespace QuaviZo.sources
{
    /// <summary>
    /// The information record of one media (numID): its stored values (_lid: text, memo, number and date rows)
    /// and the technical details read from the file itself (_lidInfo).
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class IDRens
    {
        public int _numIDRens;
        public string _realName;
        public List<IDRensItem> _lid = new List<IDRensItem>();
        public List<IDRensItem> _lidInfo = new List<IDRensItem>();
    }
}
