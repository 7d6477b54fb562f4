// Stand-in for the Google and Microsoft sign-in services (the OWIN external authentication middleware of each
// provider): a challenge for the provider sends the browser to a local form (/signin-<provider>) where the user
// types a name and an e-mail address; posting it signs that identity in (name identifier, name and e-mail claims,
// as a provider's callback gives them) with the site's sign-in cookie, then goes to the challenge's redirect URI.
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using Microsoft.Owin;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Infrastructure;
using Owin;

namespace SignInStandIn
{
    public class SignInStandInOptions : AuthenticationOptions
    {
        public SignInStandInOptions(string provider) : base(provider)
        {
            AuthenticationMode = AuthenticationMode.Passive;
            CallbackPath = new PathString("/signin-" + provider.ToLowerInvariant());
        }

        public PathString CallbackPath { get; set; }
        public string SignInAsAuthenticationType { get; set; }
    }

    public class SignInStandInMiddleware : AuthenticationMiddleware<SignInStandInOptions>
    {
        public SignInStandInMiddleware(OwinMiddleware next, IAppBuilder app, SignInStandInOptions options) : base(next, options)
        {
            if (string.IsNullOrEmpty(Options.SignInAsAuthenticationType))
                Options.SignInAsAuthenticationType = app.GetDefaultSignInAsAuthenticationType();
        }

        protected override AuthenticationHandler<SignInStandInOptions> CreateHandler()
        {
            return new SignInStandInHandler();
        }
    }

    class SignInStandInHandler : AuthenticationHandler<SignInStandInOptions>
    {
        protected override Task<AuthenticationTicket> AuthenticateCoreAsync()
        {
            // This method always returns no ticket, so no request is authenticated here; the real
            // provider middleware builds the ticket at this point from the provider's callback,
            // while this stub signs in directly in InvokeAsync.
            return Task.FromResult<AuthenticationTicket>(null);
        }

        protected override Task ApplyResponseChallengeAsync()
        {
            if (Response.StatusCode == 401)
            {
                AuthenticationResponseChallenge challenge = Helper.LookupChallenge(Options.AuthenticationType, Options.AuthenticationMode);
                if (challenge != null)
                {
                    string redirect = challenge.Properties.RedirectUri ?? "/";
                    Response.Redirect(Request.PathBase + Options.CallbackPath + "?ReturnUrl=" + System.Uri.EscapeDataString(redirect));
                }
            }
            return Task.FromResult(0);
        }

        public override async Task<bool> InvokeAsync()
        {
            if (Request.Path != Options.CallbackPath)
                return false;
            string returnUrl = Request.Query["ReturnUrl"];
            if (string.IsNullOrEmpty(returnUrl) || !returnUrl.StartsWith("/") || returnUrl.StartsWith("//"))
                returnUrl = "/";
            if (Request.Method == "POST")
            {
                IFormCollection form = await Request.ReadFormAsync();
                string email = form["email"], name = form["name"];
                if (!string.IsNullOrEmpty(email))
                {
                    ClaimsIdentity identity = new ClaimsIdentity(Options.SignInAsAuthenticationType);
                    // The name identifier is the typed e-mail address, whereas Google and
                    // Microsoft supply their own account id, so here the same address always maps
                    // to the same local user.
                    identity.AddClaim(new Claim(ClaimTypes.NameIdentifier, email, ClaimValueTypes.String, Options.AuthenticationType));
                    identity.AddClaim(new Claim(ClaimTypes.Name, string.IsNullOrEmpty(name) ? email : name, ClaimValueTypes.String, Options.AuthenticationType));
                    identity.AddClaim(new Claim(ClaimTypes.Email, email, ClaimValueTypes.String, Options.AuthenticationType));
                    Context.Authentication.SignIn(new AuthenticationProperties { RedirectUri = returnUrl }, identity);
                    Response.Redirect(returnUrl);
                    return true;
                }
            }
            string action = HttpUtility.HtmlAttributeEncode(Request.PathBase + Options.CallbackPath + "?ReturnUrl=" + System.Uri.EscapeDataString(returnUrl));
            Response.ContentType = "text/html; charset=utf-8";
            await Response.WriteAsync("<!DOCTYPE html><html><head><title>" + Options.AuthenticationType + " sign-in</title></head><body><h1>" + Options.AuthenticationType
                + " sign-in (local stand-in)</h1><form method=\"post\" action=\"" + action + "\"><label>Name <input name=\"name\"></label> "
                + "<label>E-mail <input name=\"email\" type=\"email\"></label> <button type=\"submit\">Sign in</button></form></body></html>");
            return true;
        }
    }

    public static class SignInStandInExtensions
    {
        /// <summary>Answers the challenges of provider (e.g. "Google", "Microsoft") with the local form.</summary>
        public static IAppBuilder UseSignInStandIn(this IAppBuilder app, string provider)
        {
            return app.Use(typeof(SignInStandInMiddleware), app, new SignInStandInOptions(provider));
        }
    }
}
