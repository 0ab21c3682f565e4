// Stand-in for the vendor's (Caltadex) HTTP endpoints, written from what RenmeRa calls: the mail
// analysis POST of PostSubmitter, the Flashback export upload of FlashbackExportWizard, and the
// version file and installer download of AutoUpdateManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace CaltadexServer
{
    public class HttpEndpoints
    {
        /// <summary>The line that ends each record of a Flashback export (EmailExtractor) and result.</summary>
        public const string Separator = "CaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadexCaltadex";

        readonly ServerOptions _options;
        readonly HttpListener _listener = new HttpListener();

        public HttpEndpoints(ServerOptions options)
        {
            _options = options;
            foreach (string path in new[] { "/analyze/", "/flashback/upload/", "/dev/analyze/", "/dev/flashback/upload/", "/version.txt/", "/installer/" })
                _listener.Prefixes.Add(options.BaseUrl + path);
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Loop) { IsBackground = true, Name = "http" }.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            response.KeepAlive = false; // as the SOAP answers (OutlookService.Print)
            string path = request.Url.AbsolutePath.TrimEnd('/');
            if (path.StartsWith("/dev/"))
                path = path.Substring(4); // the dev server's addresses (Url_Server_Dev, Url_FlashbackUpload_Dev)
            try
            {
                if (path == "/analyze" && request.HttpMethod == "POST")
                    Analyze(request, response);
                else if (path == "/flashback/upload" && request.HttpMethod == "POST")
                    FlashbackUpload(request, response);
                else if (path == "/version.txt")
                    Version(response);
                else if (path.StartsWith("/installer/"))
                    Installer(path.Substring("/installer/".Length), response);
                else
                {
                    // The unread body of a request would stay on the kept-alive connection and hold up the next one.
                    request.InputStream.CopyTo(Stream.Null);
                    Answer(response, 404, "text/plain", "Not found");
                }
            }
            catch (Exception ex)
            {
                Print(request, "failed: " + ex.Message);
                try { Answer(response, 500, "text/plain", ex.Message); } catch (Exception) { }
            }
        }

        static void Print(HttpListenerRequest request, string what)
        {
            Console.WriteLine("{0:HH:mm:ss} HTTP {1} {2}: {3}", DateTime.Now, request.HttpMethod, request.Url.AbsolutePath, what);
        }

        static void Answer(HttpListenerResponse response, int status, string contentType, string body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            response.StatusCode = status;
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// The mail analysis (form fields of MailItemExtensions.GetMailSourceParameters, Basic auth):
        /// answers the CaltadexOutput JSON with the signature found in the posted Content.
        /// </summary>
        void Analyze(HttpListenerRequest request, HttpListenerResponse response)
        {
            string auth = request.Headers["Authorization"];
            if (auth == null || !auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                Print(request, "no Basic credentials => 401");
                response.AddHeader("WWW-Authenticate", "Basic realm=\"Caltadex\"");
                Answer(response, 401, "text/plain", "Basic authentication required");
                return;
            }
            string user = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim())).Split(':')[0];

            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            Dictionary<string, List<string>> form = ParseForm(body);
            Func<string, string> field = k => form.TryGetValue(k, out List<string> v) ? v[0] : string.Empty;

            string from = field("HeaderFrom");
            Signature signature = SignatureFinder.Find(field("Content"), SignatureFinder.SenderName(from));
            Print(request, string.Format("user '{0}', mail {1} from '{2}', subject '{3}', token {4} => {5}",
                                         user, field("Uid"), from, field("Subject"),
                                         field("AccessToken").Length == 0 ? "none" : "given",
                                         signature.Name == null ? "no signature" : "signature of " + signature.Name));
            Answer(response, 200, "application/json", JsonConvert.SerializeObject(new
            {
                signature = signature.VCard,
                signatureSnippet = signature.Snippet
            }));
        }

        static Dictionary<string, List<string>> ParseForm(string body)
        {
            var form = new Dictionary<string, List<string>>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                string value = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
                if (!form.TryGetValue(key, out List<string> values))
                    form[key] = values = new List<string>();
                // long values come in several chunks under the same key
                if (key == "Content" && values.Count > 0) values[0] += value; else values.Add(value);
            }
            return form;
        }

        /// <summary>
        /// The Flashback upload (WebClient.UploadFile: multipart/form-data, or a raw body): stores the
        /// export in flashback/ and writes beside it the result file, a gzip UTF-8 text with one
        /// record per analysed mail: StoreId:, MailId:, the signature as vCard text (none when the
        /// mail has none), then the separator line.
        /// </summary>
        void FlashbackUpload(HttpListenerRequest request, HttpListenerResponse response)
        {
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            string fileName = "flashback_export.fbx";
            string contentType = request.ContentType ?? string.Empty;
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b >= 0)
                body = FirstPart(body, contentType.Substring(b + 9).Trim('"'), ref fileName);

            string dir = Path.Combine(_options.DataFolder, "flashback");
            Directory.CreateDirectory(dir);
            string exportPath = Path.Combine(dir, ServerOptions.SafeName(Path.GetFileName(fileName)));
            File.WriteAllBytes(exportPath, body);

            string resultPath = Path.Combine(dir, Path.GetFileNameWithoutExtension(exportPath) + "_flashbackResult.fbz");
            int mails = 0, found = 0;
            using (var input = new StreamReader(new GZipStream(new MemoryStream(body), CompressionMode.Decompress), Encoding.UTF8))
            using (var output = new StreamWriter(new GZipStream(File.Create(resultPath), CompressionMode.Compress), new UTF8Encoding(false)))
            {
                var record = new List<string>();
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (line != Separator) { record.Add(line); continue; }
                    mails++;
                    if (WriteResult(record, output)) found++;
                    record.Clear();
                }
            }
            Print(request, string.Format("stored {0} ({1} bytes), {2} mails, {3} signatures => {4}", exportPath, body.Length, mails, found, resultPath));
            Answer(response, 200, "text/plain", Path.GetFileName(resultPath));
        }

        static bool WriteResult(List<string> record, StreamWriter output)
        {
            Func<string, string> header = name =>
            {
                string l = record.FirstOrDefault(r => r.StartsWith(name + ": "));
                return l == null ? string.Empty : l.Substring(name.Length + 2);
            };
            // headers StoreId, MailId, From, To, Date, Subject, then the body
            int bodyStart = Math.Min(record.Count, 6);
            Signature signature = SignatureFinder.Find(string.Join("\n", record.Skip(bodyStart)), SignatureFinder.SenderName(header("From")));
            output.Write("StoreId: " + header("StoreId") + "\r\n");
            output.Write("MailId: " + header("MailId") + "\r\n");
            if (signature.Snippet.Length > 0) output.Write("Snippet: " + signature.Snippet.Replace("\r", "").Replace("\n", @"\n") + "\r\n");
            output.Write(signature.VCard);
            output.Write(Separator + "\r\n");
            return signature.Name != null;
        }

        static byte[] FirstPart(byte[] body, string boundary, ref string fileName)
        {
            Encoding latin1 = Encoding.GetEncoding("ISO-8859-1");
            string text = latin1.GetString(body);
            string marker = "--" + boundary;
            int start = text.IndexOf(marker, StringComparison.Ordinal);
            int headersEnd = start < 0 ? -1 : text.IndexOf("\r\n\r\n", start, StringComparison.Ordinal);
            if (headersEnd < 0) return body;
            string headers = text.Substring(start, headersEnd - start);
            int fn = headers.IndexOf("filename=\"", StringComparison.OrdinalIgnoreCase);
            if (fn >= 0) fileName = headers.Substring(fn + 10, headers.IndexOf('"', fn + 10) - fn - 10);
            int dataStart = headersEnd + 4;
            int dataEnd = text.IndexOf("\r\n" + marker, dataStart, StringComparison.Ordinal);
            return latin1.GetBytes(text.Substring(dataStart, (dataEnd < 0 ? text.Length : dataEnd) - dataStart));
        }

        /// <summary>
        /// The version file: version.txt of the data folder, else --latest-version, else the last
        /// version a client reported (no update), else 0.0.0.
        /// </summary>
        void Version(HttpListenerResponse response)
        {
            string file = Path.Combine(_options.DataFolder, "version.txt");
            string version = File.Exists(file) ? File.ReadAllText(file).Trim()
                           : _options.LatestVersion ?? _options.LastClientVersion ?? "0.0.0";
            Console.WriteLine("{0:HH:mm:ss} HTTP GET /version.txt: {1}", DateTime.Now, version);
            Answer(response, 200, "text/plain", version);
        }

        /// <summary>The installer download: installer/&lt;version&gt;/&lt;name&gt; of the data folder, else installer/&lt;name&gt;.</summary>
        void Installer(string relative, HttpListenerResponse response)
        {
            string root = Path.Combine(_options.DataFolder, "installer");
            string[] parts = relative.Split('/').Where(p => p.Length > 0 && p != ".." && p != ".").ToArray();
            string path = Path.Combine(root, Path.Combine(parts));
            if (!File.Exists(path) && parts.Length > 0)
                path = Path.Combine(root, parts[parts.Length - 1]);
            Console.WriteLine("{0:HH:mm:ss} HTTP GET /installer/{1}: {2}", DateTime.Now, relative, File.Exists(path) ? path : "not found");
            if (!File.Exists(path))
            {
                Answer(response, 404, "text/plain", "Not found");
                return;
            }
            byte[] bytes = File.ReadAllBytes(path);
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }
    }
}
