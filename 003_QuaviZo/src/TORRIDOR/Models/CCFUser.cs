namespace TORRIDOR.Models
{
    /// <summary>One row of the managed-users grid (api/utilisateurApi/Orders).</summary>
    public class CCFUser
    {
        public int compteur { get; set; }
        public string Name { get; set; }
        public string email { get; set; }
        public string Password { get; set; }
    }

    /// <summary>Created by Orders and not read further.</summary>
    public class CCFSettings
    {
    }
}
