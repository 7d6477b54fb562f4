using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuaviZo.sources
{
    /// <summary>
    /// A media of the database (one row of MediaItems, columns read by position: compteur, type, level, name,
    /// dirType, title, description, subtype, sizex, sizey, lastModified, company_ID, -, Duration, paramSEI,
    /// condSEI, descriptionRTF, typeIDRens, realName, created, encoded, masterLevel).
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class MediaItems : basicParametersClass
    {
        public int compteur;
        public int type;
        public int level;
        public string name;
        public int dirType;
        public string title;
        public string description;
        public string subtype;
        public int sizex;
        public int sizey;
        public DateTime lastModified;
        public int company_ID;
        public int duration;
        public string paramSEI;
        public string condSEI;
        public string descriptionRTF;
        public int _typeIDRens;
        public string realName;
        public DateTime created;
        public int encoded;
        public int masterLevel;
        [XmlIgnore]
        public bool change;

        /// <summary>User rights on the media (argument 4 of paramSEI, "userID:right" pairs), filled by putArgument.</summary>
        [XmlIgnore]
        public List<SElementRights> _slRightL = new List<SElementRights>();

        /// <summary>Unpacks paramSEI; as for the information fields (Champs), argument 4 holds the user rights.</summary>
        public void putArgument()
        {
            _slRightL = new List<SElementRights>();
            string arg = paramSEI != null && paramSEI != "" ? getArgument(paramSEI, 4) : "";
            foreach (string pair in arg.Split(','))
            {
                int place = pair.IndexOf(':');
                if (place == -1) continue;
                SElementRights el = new SElementRights();
                el._userID = int.Parse(pair.Substring(0, place));
                el._right = int.Parse(pair.Substring(place + 1));
                _slRightL.Add(el);
            }
        }
    }
}
