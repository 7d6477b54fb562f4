/*
 * Data-only holder with no methods: a level name, a list of strings, a list of integers and two
 * integer values.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Reflection;

namespace QuaviZo.sources
{
    [Obfuscation(Exclude = true)]
    public class ScheduleListElt
    {
        public string levelName = "";
        public List<string> name = new List<string>();
        public List<int> type = new List<Int32>();
        public int subLevelIndex;
        public Int32 id;
    }
}
