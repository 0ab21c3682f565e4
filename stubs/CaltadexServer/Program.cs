// Stand-in for the vendor's (Caltadex) server, written from what RenmeRa calls: the SOAP service
// (registration, licence, version, activity, feedback, log upload) and the HTTP endpoints (mail
// analysis, Flashback upload, version file, installer download). Listens on 127.0.0.1 only.
using System;
using System.IO;
using System.ServiceModel;
using System.Text;
using System.Threading;

namespace CaltadexServer
{
    public class ServerOptions
    {
        public int Port = 8731;
        public string DataFolder = Path.Combine(Path.GetTempPath(), "CaltadexServer");
        /// <summary>Latest published version; null = the version the client reports (no update).</summary>
        public string LatestVersion;
        /// <summary>Last add-in version a client sent, used for the version file when none is set.</summary>
        public volatile string LastClientVersion;

        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public static string SafeName(string s)
        {
            if (string.IsNullOrEmpty(s)) return "unknown";
            var sb = new StringBuilder();
            foreach (char c in s) sb.Append(char.IsLetterOrDigit(c) || c == '.' || c == '@' || c == '-' ? c : '_');
            return sb.ToString();
        }
    }

    static class Program
    {
        const string Usage =
            "CaltadexServer [--port N] [--data DIR] [--latest-version X.Y.Z]\n" +
            "  --port            port on 127.0.0.1 (default 8731)\n" +
            "  --data            data folder: logs, Flashback uploads and results, version.txt, installer/\n" +
            "                    (default <temp>/CaltadexServer)\n" +
            "  --latest-version  version answered by checkVersion3 and the version file\n" +
            "                    (default: the version the client reports, so no update)";

        static int Main(string[] args)
        {
            var options = new ServerOptions();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port": options.Port = int.Parse(value); i++; break;
                    case "--data": options.DataFolder = Path.GetFullPath(value); i++; break;
                    case "--latest-version": options.LatestVersion = value; i++; break;
                    default: Console.Error.WriteLine(Usage); return args[i] == "--help" ? 0 : 2;
                }
            }
            Directory.CreateDirectory(options.DataFolder);

            var host = new ServiceHost(new OutlookService(options), new Uri(options.BaseUrl + "/outlook.svc"));
            // Exact: listen on 127.0.0.1 only (Mono's WCF otherwise listens on every interface).
            var binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = 64 * 1024 * 1024,
                HostNameComparisonMode = HostNameComparisonMode.Exact
            };
            binding.ReaderQuotas.MaxStringContentLength = 64 * 1024 * 1024;
            binding.ReaderQuotas.MaxArrayLength = 64 * 1024 * 1024;
            host.AddServiceEndpoint(typeof(IOutlook), binding, "");
            host.Open();

            var http = new HttpEndpoints(options);
            http.Start();

            Console.WriteLine("Caltadex server stand-in on {0} (data folder {1})", options.BaseUrl, options.DataFolder);
            Console.WriteLine("  SOAP      {0}/outlook.svc", options.BaseUrl);
            Console.WriteLine("  analysis  {0}/analyze", options.BaseUrl);
            Console.WriteLine("  flashback {0}/flashback/upload", options.BaseUrl);
            Console.WriteLine("  version   {0}/version.txt, installer {0}/installer/", options.BaseUrl);

            var quit = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.WaitOne();
            http.Stop();
            host.Close();
            return 0;
        }
    }
}
