using System.IO;
using Microsoft.Identity.Client;

namespace QuaviZo.sources
{
    /// <summary>
    /// Office 365 token cache kept in the file CacheFilePath (prive\dotNET\TELREVEXBooking\token_&lt;idBElt&gt;.txt,
    /// bookingSystem.MessagesAndErrors.cs): GetUserCache binds an application's user cache to the file, read before each
    /// access and written back when MSAL changed it.
    /// </summary>
    public static class TokenCacheHelper
    {
        public static string CacheFilePath;
        static readonly object fileLock = new object();

        public static void GetUserCache(ITokenCache cache)
        {
            cache.SetBeforeAccess(args =>
            {
                lock (fileLock)
                    args.TokenCache.DeserializeMsalV3(File.Exists(CacheFilePath) ? File.ReadAllBytes(CacheFilePath) : null);
            });
            cache.SetAfterAccess(args =>
            {
                if (!args.HasStateChanged) return;
                lock (fileLock)
                    File.WriteAllBytes(CacheFilePath, args.TokenCache.SerializeMsalV3());
            });
        }
    }
}
