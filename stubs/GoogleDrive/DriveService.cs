// Stand-in for Google.Apis.Drive.v2 (DriveService, its Files resource, File and FileList, and the HttpClient
// that downloads a file's content), working on the local store described in GoogleStore.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Http;
using Google.Apis.Services;

namespace Google.Apis.Drive.v2
{
    public class DriveService
    {
        internal const string ContentHost = "drive-store.invalid";

        public DriveService(BaseClientService.Initializer initializer)
        {
            string dir = Path.Combine(Calendar.v3.GoogleStore.AccountDir(initializer), "drive");
            Files = new FilesResource(dir);
            HttpClient = new ConfigurableHttpClient(new ConfigurableMessageHandler(new ContentHandler(dir)));
        }

        public FilesResource Files { get; private set; }

        /// <summary>Serves http://drive-store.invalid/&lt;file id&gt; (a File's DownloadUrl) from the store; nothing goes to the network.</summary>
        public ConfigurableHttpClient HttpClient { get; private set; }

        class ContentHandler : HttpMessageHandler
        {
            readonly string dir;
            public ContentHandler(string dir) { this.dir = dir; }

            protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                string file = request.RequestUri.Host == ContentHost ? FilesResource.ContentFile(dir, request.RequestUri.AbsolutePath.Trim('/')) : null;
                var response = new HttpResponseMessage(file == null ? HttpStatusCode.NotFound : HttpStatusCode.OK) { RequestMessage = request };
                if (file != null) response.Content = new ByteArrayContent(System.IO.File.ReadAllBytes(file));
                return Task.FromResult(response);
            }
        }
    }

    public class FilesResource
    {
        readonly string dir;
        internal FilesResource(string dir) { this.dir = dir; }

        internal static string ContentFile(string dir, string fileId)
        {
            string d = Path.Combine(dir, Path.GetFileName(fileId));
            return fileId != "" && Directory.Exists(d) ? Directory.GetFiles(d).FirstOrDefault() : null;
        }

        internal static Data.File Describe(string dir, string fileId)
        {
            string content = ContentFile(dir, fileId);
            if (content == null) return null;
            return new Data.File
            {
                Id = fileId,
                OriginalFilename = Path.GetFileName(content),
                ModifiedDate = System.IO.File.GetLastWriteTime(content),
                DownloadUrl = "http://" + DriveService.ContentHost + "/" + Uri.EscapeDataString(fileId),
            };
        }

        public GetRequest Get(string fileId) { return new GetRequest(dir, fileId); }
        public ListRequest List() { return new ListRequest(dir); }

        public class GetRequest
        {
            readonly string dir, fileId;
            internal GetRequest(string dir, string fileId) { this.dir = dir; this.fileId = fileId; }

            public Data.File Execute()
            {
                Data.File f = Describe(dir, fileId ?? "");
                if (f == null) throw new GoogleApiException("drive", "File not found: " + fileId) { HttpStatusCode = HttpStatusCode.NotFound };
                return f;
            }
        }

        /// <summary>Q understands "title = '...'" and "title contains '...'" (joined by "and").</summary>
        public class ListRequest
        {
            readonly string dir;
            internal ListRequest(string dir) { this.dir = dir; }

            public int? MaxResults { get; set; }
            public string Q { get; set; }
            public string PageToken { get; set; }

            public Data.FileList Execute()
            {
                IEnumerable<Data.File> files = (Directory.Exists(dir) ? Directory.GetDirectories(dir) : new string[0])
                    .Select(d => Describe(dir, Path.GetFileName(d))).Where(f => f != null).OrderBy(f => f.Id, StringComparer.Ordinal);
                if (!string.IsNullOrEmpty(Q))
                    foreach (string term in Regex.Split(Q.Trim(), @"\s+and\s+"))
                    {
                        Match m = Regex.Match(term, @"^title\s*(=|contains)\s*'((?:[^'\\]|\\.)*)'$");
                        // Any other term, such as trashed = false or a mimeType test, fails here
                        // with 400, while the Drive API accepts it.
                        if (!m.Success) throw new GoogleApiException("drive", "Invalid Value: " + term) { HttpStatusCode = HttpStatusCode.BadRequest };
                        string v = m.Groups[2].Value.Replace("\\'", "'");
                        // title is matched against OriginalFilename, the only name this File has.
                        // In the Drive API the query tests the Title, which can differ from the
                        // original file name.
                        files = m.Groups[1].Value == "=" ? files.Where(f => f.OriginalFilename == v).ToList()
                            : files.Where(f => f.OriginalFilename.IndexOf(v, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
                    }
                int start = string.IsNullOrEmpty(PageToken) ? 0 : int.Parse(PageToken);
                int size = MaxResults ?? 100;
                List<Data.File> all = files.ToList();
                return new Data.FileList
                {
                    Items = all.Skip(start).Take(size).ToList(),
                    NextPageToken = start + size < all.Count ? (start + size).ToString() : null,
                };
            }
        }
    }
}

namespace Google.Apis.Drive.v2.Data
{
    public class File
    {
        public string Id { get; set; }
        public string OriginalFilename { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public string DownloadUrl { get; set; }
    }

    public class FileList
    {
        public IList<File> Items { get; set; }
        public string NextPageToken { get; set; }
    }
}
