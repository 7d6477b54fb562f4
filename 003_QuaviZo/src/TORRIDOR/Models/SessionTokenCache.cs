using System.Web;
using Microsoft.Identity.Client;

namespace TORRIDOR.Models
{
    /// <summary>
    /// The signed-in user's Microsoft token cache kept in the web session (myModel.GetAccessToken):
    /// GetMsalCacheInstance binds an application's user cache to the session entry of that user.
    /// </summary>
    public class SessionTokenCache
    {
        readonly string cacheId;
        readonly HttpContextBase httpContext;

        public SessionTokenCache(string userId, HttpContextBase httpContext)
        {
            cacheId = userId + "_TokenCache";
            this.httpContext = httpContext;
        }

        public void GetMsalCacheInstance(ITokenCache cache)
        {
            cache.SetBeforeAccess(args => args.TokenCache.DeserializeMsalV3(httpContext.Session[cacheId] as byte[]));
            cache.SetAfterAccess(args =>
            {
                if (args.HasStateChanged) httpContext.Session[cacheId] = args.TokenCache.SerializeMsalV3();
            });
        }
    }
}
