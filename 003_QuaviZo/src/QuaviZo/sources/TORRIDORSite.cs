namespace QuaviZo.sources
{
    /// <summary>A site of the web directory (table TORRIDORSites, columns in this order).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TORRIDORSite
    {
        public int compteur;
        public string Name;
        public string Centre;
        public string Designation;
        public string Centre1;
        public string fermetures;
        public string jour;
        public string specialite;
        public string horaire;
        public string telephone;
    }

    /// <summary>A user attached to a site (table TORRIDORSiteUsers: compteur, idSite, idUser).</summary>
    [System.Reflection.Obfuscation(Exclude = true)]
    public class TORRIDORSiteUser
    {
        public int compteur;
        public int idSite;
        public int idUser;
    }
}
