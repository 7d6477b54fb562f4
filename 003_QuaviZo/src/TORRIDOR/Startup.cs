using Microsoft.Owin;
using Microsoft.Owin.Extensions;
using Microsoft.Owin.Security;
using Microsoft.Owin.Security.Cookies;
using Owin;
using SignInStandIn;

[assembly: OwinStartup(typeof(TORRIDOR.Startup))]

namespace TORRIDOR
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            // the signed-in user (HomeController.BraraLinLogin signs in "ApplicationCookie")
            app.UseCookieAuthentication(new CookieAuthenticationOptions { AuthenticationType = "ApplicationCookie" });
            // an external sign-in on its way (cleared by BraraLinLogin)
            app.UseCookieAuthentication(new CookieAuthenticationOptions
            {
                AuthenticationType = "ExternalCookie",
                AuthenticationMode = AuthenticationMode.Passive,
                CookieName = ".AspNet.ExternalCookie"
            });
            // ExternalLoginCallback reads the identity from the request's user: external sign-ins land in the application cookie
            app.SetDefaultSignInAsAuthenticationType("ApplicationCookie");
            // the "Google" and "Microsoft" challenges of HomeController.MicrosoftLogin
            app.UseSignInStandIn("Google");
            app.UseSignInStandIn("Microsoft");
            // at their own stage, before MVC routing sees "signin-google" (else, under Mono, some requests get 404)
            app.UseStageMarker(PipelineStage.Authenticate);
        }
    }
}
