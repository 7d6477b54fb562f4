using System;

namespace QuaviZo.sources
{
    /// <summary>A "notable unit" line of the CCF boards (table CCFUniteNotable, columns in this order).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class CCFUniteNotable
    {
        public int compteur;
        public string Name;
        public DateTime dt;
        public string unite;
        public string Objet;
        public int Color;
        public int styleText;
        public int order;
    }
}
