using System;
using System.Collections.Generic;

namespace QuaviZo.sources
{
    /// <summary>A request for a room's usage over [dtStart, dtEnd), with the stored statistics rows it covers (rsl).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class roomStatsDemand
    {
        public int idRoom;
        public DateTime dtStart;
        public DateTime dtEnd;
        [System.Xml.Serialization.XmlIgnore]
        public List<RoomStat> rsl;
    }

    /// <summary>Answer to a roomStatsDemand: the booked minutes, or the reason there are none ("" when fine).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class roomStatsResult
    {
        public int totalMinutes;
        public string error = "";
    }
}
