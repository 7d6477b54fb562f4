/*
 * Holds token data under the field names of an OAuth token response, plus an Issued time stored as
 * text.
 */
using System;

namespace QuaviZo.booking
{
    public class StoredResponse
    {
        public string access_token
        {
            get;
            set;
        }
        public string token_type
        {
            get;
            set;
        }
        public long? expires_in
        {
            get;
            set;
        }
        public string refresh_token
        {
            get;
            set;
        }
        public string Issued
        {
            get;
            set;
        }

        public StoredResponse(string pRefreshToken)
        {
            refresh_token = pRefreshToken;
            // Both constructors set Issued to the text of DateTime.MinValue, so a new instance
            // reads as issued at the earliest possible time until a caller sets it.
            Issued = DateTime.MinValue.ToString();
        }
        public StoredResponse()
        {
            Issued = DateTime.MinValue.ToString();
        }
    }
}
