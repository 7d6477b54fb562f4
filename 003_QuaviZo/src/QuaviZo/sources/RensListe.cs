using System.Collections.Generic;

namespace QuaviZo.sources
{
    /// <summary>A list definition of the information fields (RensListeDef row) with its values (RensListeTable rows).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RensListeDef
    {
        public int _compteurLRD;
        public int _categorie;
        public int _type;
        public int _classement;
        public string _designation;
        public int _defaultValue;
        public List<RensListe> _m_RensListe = new List<RensListe>();

        [System.Xml.Serialization.XmlIgnore]
        public List<RensListe> m_RensListe { get { return _m_RensListe; } set { _m_RensListe = value; } }
    }

    /// <summary>One value of a list (RensListeTable: compteur, numeroListe, ordre, Nom).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class RensListe
    {
        public int _compteur;
        public int _numeroListe;
        public int _ordre;
        public string _Nom;
    }
}
