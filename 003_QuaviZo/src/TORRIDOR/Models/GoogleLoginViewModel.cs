using System.Security.Claims;

namespace TORRIDOR.Models
{
    /// <summary>
    /// The signed-in identity as the pages use it: its e-mail address, name and name identifier claims
    /// (a local sign-in and an external provider give the same three).
    /// </summary>
    public class GoogleLoginViewModel
    {
        public string emailaddress;
        public string name;
        public string nameidentifier;

        /// <summary>Null when nobody is signed in or the identity carries no e-mail address.</summary>
        public static GoogleLoginViewModel GetLoginInfo(ClaimsIdentity identity)
        {
            if (identity == null || !identity.IsAuthenticated)
                return null;
            Claim email = identity.FindFirst(ClaimTypes.Email);
            if (email == null)
                return null;
            Claim name = identity.FindFirst(ClaimTypes.Name);
            Claim id = identity.FindFirst(ClaimTypes.NameIdentifier);
            return new GoogleLoginViewModel
            {
                emailaddress = email.Value,
                name = name != null ? name.Value : email.Value,
                nameidentifier = id != null ? id.Value : ""
            };
        }
    }
}
