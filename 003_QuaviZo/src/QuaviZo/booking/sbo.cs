/*
 * sboPersonA holds a person's Uri, name and email address, each starting as an empty string. sbo
 * holds only static fields: login settings and authentication state, such as the authentication
 * context and result and the UCWA application URI, host and creation results, which other code
 * reads and sets.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using Newtonsoft.Json.Linq;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using Chilkat;
using Microsoft.Exchange.WebServices.Data;

namespace QuaviZo.booking
{
    public class sboPersonA
    {
        public string Uri { get; set; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }

        public sboPersonA()
        {
            Uri = "";
            Name = "";
            EmailAddress = "";
        }
    }


    public class sbo
    {
        public static DateTime lastDate = new DateTime(2019, 1, 1);

        public static string tenant = "tenant.example";
        public static string clientId = "YOUR_CLIENT_ID";
        public static string redirectUri = "https://portal.example/Site/";

        public static string hardcodedUsername = "";
        public static string hardcodedPassword = "";

        public static string sfboResourceAppId = "00000004-0000-0ff1-ce00-000000000000";
        /// <summary>
        /// The {0} in this string is a format placeholder that must be filled in before the value
        /// can be used as a URL.
        /// </summary>
        public static string aadInstance = "https://login.microsoftonline.com/{0}";
        public static AuthenticationContext authenticationContext = null;
        public static string ucwaApplicationsUri = "";
        public static string ucwaApplicationsHost = "";
        public static string createUcwaAppsResults = "";
        public static Microsoft.IdentityModel.Clients.ActiveDirectory.AuthenticationResult ucwaAuthenticationResult = null;
    }
}
