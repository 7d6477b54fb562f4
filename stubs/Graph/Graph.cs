// Stand-in for the old Microsoft.Graph client library (GraphServiceClient, DelegateAuthenticationProvider and the
// Me.People request builders): the request is authenticated through the caller's provider (a bearer token is required)
// and the people come from people.xml (a list of Person) in the folder named by the environment variable
// GRAPH_STORE_DIR (default: <LocalApplicationData>/GraphStandIn); $search filters them, $top caps the count.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Microsoft.Graph
{
    public interface IAuthenticationProvider
    {
        Task AuthenticateRequestAsync(HttpRequestMessage request);
    }

    public class DelegateAuthenticationProvider : IAuthenticationProvider
    {
        private readonly Func<HttpRequestMessage, Task> authenticate;

        public DelegateAuthenticationProvider(Func<HttpRequestMessage, Task> authenticateRequestAsyncDelegate) { authenticate = authenticateRequestAsyncDelegate; }

        public Task AuthenticateRequestAsync(HttpRequestMessage request) { return authenticate(request); }
    }

    public class ServiceException : Exception
    {
        public ServiceException(string message) : base(message) { }
    }

    public class QueryOption
    {
        public QueryOption(string name, string value) { Name = name; Value = value; }
        public string Name { get; }
        public string Value { get; }
    }

    public class ScoredEmailAddress
    {
        public string Address { get; set; }
    }

    public class Person
    {
        public string DisplayName { get; set; }
        public string UserPrincipalName { get; set; }
        public List<ScoredEmailAddress> ScoredEmailAddresses { get; set; }
    }

    public interface IUserPeopleCollectionPage : IList<Person> { }

    public class UserPeopleCollectionPage : List<Person>, IUserPeopleCollectionPage { }

    public class GraphServiceClient
    {
        internal readonly IAuthenticationProvider Provider;

        public GraphServiceClient(IAuthenticationProvider authenticationProvider) { Provider = authenticationProvider; }

        public UserRequestBuilder Me { get { return new UserRequestBuilder(this); } }
    }

    public class UserRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal UserRequestBuilder(GraphServiceClient client) { this.client = client; }

        public UserPeopleCollectionRequestBuilder People { get { return new UserPeopleCollectionRequestBuilder(client); } }
    }

    public class UserPeopleCollectionRequestBuilder
    {
        private readonly GraphServiceClient client;

        internal UserPeopleCollectionRequestBuilder(GraphServiceClient client) { this.client = client; }

        public UserPeopleCollectionRequest Request(IEnumerable<QueryOption> options) { return new UserPeopleCollectionRequest(client, options); }
    }

    public class UserPeopleCollectionRequest
    {
        private readonly GraphServiceClient client;
        private readonly List<QueryOption> options;

        internal UserPeopleCollectionRequest(GraphServiceClient client, IEnumerable<QueryOption> options)
        {
            this.client = client;
            this.options = (options ?? Enumerable.Empty<QueryOption>()).ToList();
        }

        public async Task<IUserPeopleCollectionPage> GetAsync()
        {
            using (HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, "https://graph.microsoft.com/v1.0/me/people"))
            {
                await client.Provider.AuthenticateRequestAsync(request);
                // Any non-empty bearer token is accepted here. The service also checks that the
                // token is valid and rejects the request otherwise.
                if (request.Headers.Authorization == null || request.Headers.Authorization.Scheme != "Bearer" || string.IsNullOrEmpty(request.Headers.Authorization.Parameter))
                    throw new ServiceException("InvalidAuthenticationToken: Access token is empty.");
            }
            string dir = Environment.GetEnvironmentVariable("GRAPH_STORE_DIR");
            if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "GraphStandIn");
            string file = Path.Combine(dir, "people.xml");
            List<Person> people = new List<Person>();
            if (File.Exists(file))
                using (StreamReader r = new StreamReader(file))
                    people = (List<Person>)new XmlSerializer(typeof(List<Person>)).Deserialize(r);

            string search = options.Where(o => o.Name == "$search").Select(o => o.Value.Trim('"')).FirstOrDefault();
            Func<string, bool> has = s => s != null && s.IndexOf(search, StringComparison.OrdinalIgnoreCase) >= 0;
            IEnumerable<Person> found = string.IsNullOrEmpty(search) ? people
                : people.Where(p => has(p.DisplayName) || has(p.UserPrincipalName) || (p.ScoredEmailAddresses != null && p.ScoredEmailAddresses.Any(a => has(a.Address))));
            int top;
            string topText = options.Where(o => o.Name == "$top").Select(o => o.Value).FirstOrDefault();
            // Without $top every match comes back in one page with no next page, whereas the
            // service pages people results, ten at a time by default.
            if (topText != null && int.TryParse(topText, out top)) found = found.Take(top);
            UserPeopleCollectionPage page = new UserPeopleCollectionPage();
            page.AddRange(found);
            return page;
        }
    }
}
