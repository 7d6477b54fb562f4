using System;

namespace QuaviZo.sources
{
    /// <summary>A resource owned by an element (table ressources, columns id..Flags in this order); modifs marks it to save.</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ressource
    {
        public int id;
        public int ownerId;
        public int ownerType;
        public int Type;
        public string Name = "";
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";
        public int Flags;
        [System.Xml.Serialization.XmlIgnore]
        public bool modifs;
    }

    /// <summary>
    /// An incident message about a room (Messages\M_*.txt and its stored row): where (configuration, building,
    /// room, found back as t/bat/r), what (categorie, typeIncident, info) and the user's text.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class ressourceMess
    {
        public int id;
        public int idRoom;
        public int idBat;
        public int idBElt;
        public int categorie;
        public int Type;
        public string Name = "";
        public string Param1 = "";
        public string Param2 = "";
        public string Param3 = "";
        public string Param4 = "";
        public string Param5 = "";
        public DateTime dt;
        public string typeIncident = "";
        public string info = "";
        [System.Xml.Serialization.XmlIgnore]
        public TELREVEXBookingElt t;
        [System.Xml.Serialization.XmlIgnore]
        public Batiment bat;
        [System.Xml.Serialization.XmlIgnore]
        public Room r;
    }
}
