// Stands in for the distribution REST service (lookup service and product repository in one) that
// 001 PublicClient calls; that service cannot be had here. A loopback HTTP server on HttpListener,
// answering under http://127.0.0.1:<port>/api/ from a data folder:
//   catalog.json                              {"Products": [{SystemMaterialNumber, ProductName, IntendedVersion,
//                                             ActivationCodes: [...], Packages: [InstallerVersionInfo fields]}]}
//   packages/<smn>/<version>/<payload files>  installation payloads, served with Range
//   documents/<smn>[/<lang>]/<document>       product documents
//   errorLogs/<smn>/<hostId>/<fileId>/        error logs it is sent (descriptor.json and the uploaded file)
// Registrations are kept in memory. Start: mono DistributionServiceStandIn.exe <port> <dataFolder> [functionKey]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DistributionServiceStandIn
{
    public class DistributionServer
    {
        private readonly HttpListener myListener = new HttpListener();
        private readonly string myDataFolder;
        private readonly string myFunctionKey;
        private readonly List<JObject> myProducts;
        // Keyed by "<smn>/<hostId>".
        private readonly Dictionary<string, JObject> myRegistrations = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> myErrorLogs = new Dictionary<string, JObject>();

        public DistributionServer(int port, string dataFolder, string functionKey)
        {
            RootUrl = $"http://127.0.0.1:{port}/api/";
            myDataFolder = dataFolder;
            myFunctionKey = functionKey;
            var catalog = Path.Combine(dataFolder, "catalog.json");
            myProducts = File.Exists(catalog) ? JObject.Parse(File.ReadAllText(catalog))["Products"].Cast<JObject>().ToList() : new List<JObject>();
            myListener.Prefixes.Add(RootUrl);
        }

        public string RootUrl { get; }

        public static void Main(string[] args)
        {
            var server = new DistributionServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : null);
            server.Start();
            Console.WriteLine("Distribution service stand-in listening on " + server.RootUrl);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            myListener.Start();
            new Thread(Listen) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            myListener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = myListener.GetContext();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    try { Reply(context, 500, e.Message); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath.Substring("/api/".Length)
                .Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            byte[] body;
            using (var buffer = new MemoryStream())
            {
                request.InputStream.CopyTo(buffer);
                body = buffer.ToArray();
            }
            var text = Encoding.UTF8.GetString(body);
            bool post = request.HttpMethod == "POST";

            // Direct download URLs are fetched without the function key.
            if (Match(path, "files/**") && (path[1] == "packages" || path[1] == "documents"))
            {
                ServeFile(context, Path.Combine(myDataFolder, Path.Combine(path.Skip(1).ToArray())));
                return;
            }
            if (!string.IsNullOrEmpty(myFunctionKey) && request.Headers["x-functions-key"] != myFunctionKey)
            {
                Reply(context, 401, "Missing or wrong function key");
                return;
            }

            string smn = path.Length > 1 ? path[1] : null;
            string host = path.Length > 3 ? path[3] : null;
            var registration = Registration(smn, host);

            if (Match(path, "activationData/*"))
            {
                var product = myProducts.FirstOrDefault(p => p["ActivationCodes"].Values<string>().Contains(path[1]));
                Reply(context, product == null ? 404 : 200, product == null ? (object)"Unknown activation code" : Endpoint(product));
            }
            else if (Match(path, "clientRegistrations/*/*"))
            {
                bool registered = Registration(smn, path[2]) != null;
                Reply(context, registered ? 200 : 404, registered ? Endpoint(Product(smn)) : (object)"No registration for this host");
            }
            else if (Match(path, "MigrateHostId") && post)
            {
                var moved = myRegistrations.Where(r => (string)r.Value["HostId"] == request.QueryString["OldHostId"]).ToList();
                foreach (var entry in moved)
                {
                    myRegistrations.Remove(entry.Key);
                    entry.Value["HostId"] = text;
                    myRegistrations[entry.Key.Substring(0, entry.Key.IndexOf('/')) + "/" + text] = entry.Value;
                }
                Reply(context, moved.Count == 0 ? 404 : 200, moved.Count == 0 ? "No registration for the old host" : "");
            }
            else if (Match(path, "products/*/registrations") && post)
            {
                Register(context, smn, JObject.Parse(text));
            }
            else if (Match(path, "products/*/registrations/**") && registration == null)
            {
                Reply(context, 404, "No registration for this host");
            }
            else if (Match(path, "products/*/registrations/*"))
            {
                Reply(context, 200, registration);
            }
            else if (Match(path, "products/*/registrations/*/intendedPackage"))
            {
                var package = Package(smn, (string)Product(smn)["IntendedVersion"]);
                Reply(context, package == null ? 404 : 200, package ?? (object)"Unknown package version");
            }
            else if (Match(path, "products/*/registrations/*/*") && post && path[4].StartsWith("Update"))
            {
                // The activation code stays the one the registration was made with.
                var update = JObject.Parse(text);
                update.Remove("ActivationCode");
                registration.Merge(update, new JsonMergeSettings { MergeNullValueHandling = MergeNullValueHandling.Ignore, MergeArrayHandling = MergeArrayHandling.Replace });
                Reply(context, 200, registration);
            }
            else if (Match(path, "products/*/registrations/*/SupportOldHostId") && post)
            {
                var old = Registration(smn, text);
                if (old != null)
                {
                    var copy = (JObject)old.DeepClone();
                    copy["HostId"] = host;
                    myRegistrations[smn + "/" + host] = copy;
                }
                Reply(context, old == null ? 404 : 200, old == null ? "No registration for the old host" : "");
            }
            else if (Match(path, "products/*/registrations/*/errorLogs") && post)
            {
                var descriptor = JObject.Parse(text);
                descriptor["FileId"] = Guid.NewGuid().ToString("N");
                myErrorLogs[(string)descriptor["FileId"]] = descriptor;
                var folder = Directory.CreateDirectory(Path.Combine(myDataFolder, "errorLogs", smn, host, (string)descriptor["FileId"]));
                File.WriteAllText(Path.Combine(folder.FullName, "descriptor.json"), descriptor.ToString());
                Reply(context, 200, descriptor);
            }
            else if (Match(path, "products/*/registrations/*/errorLogs/*") && post && myErrorLogs.ContainsKey(path[5]) && myErrorLogs[path[5]]["FileName"].Type == JTokenType.String)
            {
                // Chunks arrive in order; each is appended to the file named in the descriptor.
                var file = Path.Combine(myDataFolder, "errorLogs", smn, host, path[5], Path.GetFileName((string)myErrorLogs[path[5]]["FileName"]));
                using (var stream = new FileStream(file, FileMode.Append))
                {
                    stream.Write(body, 0, body.Length);
                }
                Reply(context, 200, "");
            }
            else if (Match(path, "products/*/packages/**") && Registration(smn, request.QueryString["HostId"]) == null)
            {
                Reply(context, 401, "The host is not registered for this product");
            }
            else if (Match(path, "products/*/packages/*"))
            {
                var package = Package(smn, path[3]);
                Reply(context, package == null ? 404 : 200, package ?? (object)"Unknown package version");
            }
            else if (Match(path, "products/*/packages/*/downloadUrls/**"))
            {
                var relative = Path.Combine(new[] { "packages", smn, path[3] }.Concat(path.Skip(5)).ToArray());
                bool exists = File.Exists(Path.Combine(myDataFolder, relative));
                Reply(context, exists ? 200 : 404, exists ? FileUrl(relative) : "Unknown payload");
            }
            else if (Match(path, "products/*/documents/*"))
            {
                var relative = new[] { Path.Combine("documents", smn, request.QueryString["lang"] ?? "", path[3]), Path.Combine("documents", smn, path[3]) }
                    .FirstOrDefault(r => File.Exists(Path.Combine(myDataFolder, r)));
                if (relative == null)
                {
                    Reply(context, 404, "Unknown document");
                }
                else
                {
                    context.Response.Redirect(FileUrl(relative));
                    context.Response.Close();
                }
            }
            else
            {
                Reply(context, 404, "No such call");
            }
        }

        private void Register(HttpListenerContext context, string smn, JObject user)
        {
            var code = (string)user["ActivationCode"];
            var host = (string)user["HostId"];
            var product = myProducts.FirstOrDefault(p => p["ActivationCodes"].Values<string>().Contains(code));
            if (product == null)
            {
                Reply(context, 404, "Unknown activation code");
            }
            else if ((string)product["SystemMaterialNumber"] != smn)
            {
                Reply(context, 401, "The activation code is intended for another product");
            }
            else if (myRegistrations.Values.Any(r => (string)r["ActivationCode"] == code && (string)r["HostId"] != host))
            {
                Reply(context, 409, "The activation code is already used");
            }
            else
            {
                myRegistrations[smn + "/" + host] = user;
                Reply(context, 200, user);
            }
        }

        private JObject Product(string smn)
        {
            return myProducts.FirstOrDefault(p => (string)p["SystemMaterialNumber"] == smn);
        }

        private JObject Registration(string smn, string host)
        {
            JObject registration;
            return host != null && myRegistrations.TryGetValue(smn + "/" + host, out registration) ? registration : null;
        }

        // The package as the catalog gives it, with its size summed from the payload files.
        private JObject Package(string smn, string version)
        {
            var package = (JObject)Product(smn)?["Packages"]?.FirstOrDefault(p => (string)p["VersionString"] == version)?.DeepClone();
            var folder = new DirectoryInfo(Path.Combine(myDataFolder, "packages", smn, version));
            if (package != null)
            {
                package["MemorySize"] = folder.Exists ? folder.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
            }
            return package;
        }

        // RestApiRoot stays null: the client then uses this server, its lookup service, as the repository.
        private JObject Endpoint(JObject product)
        {
            var intended = Package((string)product["SystemMaterialNumber"], (string)product["IntendedVersion"]);
            return new JObject
            {
                ["SystemMaterialNumber"] = product["SystemMaterialNumber"],
                ["ProductName"] = product["ProductName"],
                ["SoftwareVersion"] = product["IntendedVersion"],
                ["SoftwareVersionDescription"] = intended?["Descriptions"],
                ["WebInstallerUrl"] = intended?["WebInstallerUrl"]
            };
        }

        private string FileUrl(string relativePath)
        {
            return RootUrl + "files/" + string.Join("/", relativePath.Split(Path.DirectorySeparatorChar).Select(Uri.EscapeDataString));
        }

        private static void ServeFile(HttpListenerContext context, string file)
        {
            if (!File.Exists(file))
            {
                Reply(context, 404, "No such file");
                return;
            }
            var response = context.Response;
            long length = new FileInfo(file).Length, from = 0, to = length - 1;
            var range = context.Request.Headers["Range"];
            if (range != null && range.StartsWith("bytes="))
            {
                var bounds = range.Substring(6).Split('-');
                from = long.Parse(bounds[0]);
                to = bounds[1].Length > 0 ? Math.Min(to, long.Parse(bounds[1])) : to;
                if (from > to)
                {
                    Reply(context, 416, "Range not satisfiable");
                    return;
                }
                response.StatusCode = 206;
                response.AddHeader("Content-Range", $"bytes {from}-{to}/{length}");
            }
            response.ContentType = "application/octet-stream";
            response.ContentLength64 = to - from + 1;
            using (var stream = File.OpenRead(file))
            {
                stream.Seek(from, SeekOrigin.Begin);
                var buffer = new byte[81920];
                long left = to - from + 1;
                int read;
                while (left > 0 && (read = stream.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    response.OutputStream.Write(buffer, 0, read);
                    left -= read;
                }
            }
            response.Close();
        }

        private static void Reply(HttpListenerContext context, int status, object content)
        {
            var response = context.Response;
            var text = content as string ?? JsonConvert.SerializeObject(content);
            var bytes = Encoding.UTF8.GetBytes(text);
            response.StatusCode = status;
            if (status != 200)
            {
                response.StatusDescription = text;
            }
            response.ContentType = content is string ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        // "*" stands for one path segment, a closing "**" for one or more.
        private static bool Match(string[] path, string pattern)
        {
            var parts = pattern.Split('/');
            bool rest = parts.Last() == "**";
            if (rest ? path.Length < parts.Length : path.Length != parts.Length)
            {
                return false;
            }
            return parts.Select((part, i) => part == "*" || part == "**" || part == path[i]).All(ok => ok);
        }
    }
}
