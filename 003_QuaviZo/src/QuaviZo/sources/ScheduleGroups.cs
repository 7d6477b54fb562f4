using System;

namespace QuaviZo.sources
{
    /// <summary>
    /// A group of schedules (one row of ScheduleGroups: compteur, level, name, company_ID, dirType, Duration,
    /// title, description, paramSEI, condSEI, read in that order).
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ScheduleGroups
    {
        public int compteur;
        public int level;
        public string _name;
        public int company_ID;
        public int dirType;
        public int _duration;
        public string title;
        public string description;
        public string paramSEI;
        public string condSEI;

        [System.Xml.Serialization.XmlIgnore]
        public string name { get { return _name; } set { _name = value; } }
        [System.Xml.Serialization.XmlIgnore]
        public int duration { get { return _duration; } set { _duration = value; } }

        public bool compare(ScheduleGroups mi)
        {
            if (mi == null) return false;
            return compteur == mi.compteur && level == mi.level && _name == mi._name && company_ID == mi.company_ID
                && dirType == mi.dirType && _duration == mi._duration && title == mi.title
                && description == mi.description && paramSEI == mi.paramSEI && condSEI == mi.condSEI;
        }
    }
}
