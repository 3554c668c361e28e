// Stand-in for the game's servers: the HTTP side (entrance.php, login.php, agreement, announcement,
// asset-pack lists and packs) on 127.0.0.1, plus the TCP game server (TcpEcho).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading;

namespace GameServer
{
    public class Server : IDisposable
    {
        private const string PACK_DIR = "res/U/";
        private const string PACK_EXT = ".uab";

        private static readonly JsonSerializerOptions _JSON_OPTIONS = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        private readonly ServerSettings _settings;
        private readonly string _baseUrl;
        private HttpListener _http;
        private TcpEcho _tcp;
        private string _packList;

        public Server(ServerSettings settings)
        {
            _settings = settings;
            _baseUrl = "http://127.0.0.1:" + settings.HttpPort + "/";
        }

        public void Start()
        {
            _packList = _MakePackList();

            _tcp = new TcpEcho(_settings.TcpPort);
            _tcp.Start();

            _http = new HttpListener();
            _http.Prefixes.Add(_baseUrl);
            _http.Start();
            var thread = new Thread(_Serve);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Dispose()
        {
            if (_http != null)
            {
                _http.Close();
                _http = null;
            }
            if (_tcp != null)
            {
                _tcp.Dispose();
                _tcp = null;
            }
        }

        private void _Serve()
        {
            var http = _http;
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = http.GetContext();
                }
                catch (Exception)
                {
                    return;  // stopped
                }

                int status = 200;
                try
                {
                    byte[] body = _Answer(context.Request);
                    if (body == null)
                    {
                        status = 404;
                        body = Encoding.UTF8.GetBytes("Not found");
                    }
                    context.Response.StatusCode = status;
                    context.Response.ContentLength64 = body.Length;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                }
                catch (Exception ex)
                {
                    status = 500;
                    Console.WriteLine(ex);
                    context.Response.StatusCode = status;
                }
                context.Response.Close();
                Console.WriteLine("HTTP {0} {1} -> {2}", context.Request.HttpMethod, context.Request.Url.PathAndQuery, status);
            }
        }

        /// <summary>The reply body for a request (its query is ignored), or null when nothing is there.</summary>
        private byte[] _Answer(HttpListenerRequest request)
        {
            string path = Uri.UnescapeDataString(request.Url.AbsolutePath).TrimStart('/');
            switch (path)
            {
                case "entrance.php":
                    return _Json(new Dictionary<string, object>
                    {
                        { "version", _settings.Version },
                        { "force_reinstall_version", _settings.ForceReinstallVersion },
                        { "upg_url", _baseUrl + "upgrade.html" },
                        { "obb_url", _baseUrl + "obb/" },
                        { "res_version", _settings.ResVersion },
                        { "res_base_url", _baseUrl + "res/" },
                        { "agreement_url", _baseUrl + "agreement_1.txt" },
                        { "ann_url", _baseUrl + "announcement.txt" },
                        { "login_base_url", _baseUrl },
                        { "pc_base_url", _baseUrl.TrimEnd('/') },
                    });
                case "login.php":
                    return _Json(new Dictionary<string, object>
                    {
                        { "channel_uid", _ReadPostedField(request, "channel_uid") },
                        { "servers", new object[]
                            {
                                new Dictionary<string, object> { { "id", 1 }, { "name", "本地服务器" }, { "ip", "127.0.0.1" }, { "port", _settings.TcpPort } },
                            }
                        },
                    });
                case PACK_DIR + "U.lst":
                    return Encoding.UTF8.GetBytes(_packList);
            }

            string file = Path.Combine(_settings.Root, path);
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }

        private static byte[] _Json(Dictionary<string, object> reply)
        {
            return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, _JSON_OPTIONS));
        }

        /// <summary>A field of the posted JSON object as it came, or null when it is absent.</summary>
        private static object _ReadPostedField(HttpListenerRequest request, string name)
        {
            using (var doc = JsonDocument.Parse(request.InputStream))
            {
                JsonElement value;
                return doc.RootElement.TryGetProperty(name, out value) ? value.Clone() : null;
            }
        }

        /// <summary>
        /// The current pack list (U.lst) from the pack files under res/U: one line per pack,
        /// key|md5|sizeHex|priorityHex|date, the key being the pack's path without ".uab".
        /// </summary>
        private string _MakePackList()
        {
            string packRoot = Path.Combine(_settings.Root, PACK_DIR);
            var lines = new List<string>();
            foreach (string file in Directory.GetFiles(packRoot, "*" + PACK_EXT, SearchOption.AllDirectories))
            {
                string relative = Path.GetRelativePath(packRoot, file).Replace('\\', '/');
                string key = relative.Substring(0, relative.Length - PACK_EXT.Length);
                byte[] bytes = File.ReadAllBytes(file);
                string md5 = Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
                string date = File.GetLastWriteTimeUtc(file).ToString("yyyyMMddHHmmss");
                lines.Add(string.Format("{0}|{1}|{2:x}|0|{3}", key, md5, bytes.Length, date));
            }
            lines.Sort(string.CompareOrdinal);
            return string.Join("\n", lines) + "\n";
        }
    }
}
