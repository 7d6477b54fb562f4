using System.Linq;
using System.Security.Claims;
using System.Web;
using System.Web.Helpers;
using System.Web.Http;
using System.Web.Http.WebHost;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;

namespace TORRIDOR
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Web API: the attribute routes of the controllers (api/utilisateurApi/{action})
            GlobalConfiguration.Configure(config => config.MapHttpAttributeRoutes());
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
            // identities from the external sign-in carry no identity-provider claim
            AntiForgeryConfig.UniqueClaimTypeIdentifier = ClaimTypes.NameIdentifier;
        }

        // a request nobody is signed in for has an anonymous identity, as under IIS (Mono's anonymous user has none)
        protected void Application_PostAuthenticateRequest()
        {
            ClaimsPrincipal user = Context.User as ClaimsPrincipal;
            if (user == null || !user.Identities.Any())
                Context.User = new ClaimsPrincipal(new ClaimsIdentity());
        }

        // the Web API controller keeps its state in the session: its requests get a handler that asks for it
        // (Mono's session module looks only at the handler, not at SetSessionStateBehavior)
        protected void Application_PostMapRequestHandler()
        {
            if (Context.Handler is HttpControllerHandler && !(Context.Handler is IRequiresSessionState))
                Context.Handler = new SessionControllerHandler(Context.Request.RequestContext.RouteData);
        }
    }

    class SessionControllerHandler : HttpControllerHandler, IRequiresSessionState
    {
        public SessionControllerHandler(RouteData routeData) : base(routeData)
        {
        }
    }
}
