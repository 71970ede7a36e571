// Stands in for the app's HTTP API server: POST Api/<Name> answered as {"code","message","data"}, files, bundles and pages by GET.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Backend
{
    public partial class Server
    {
        class ApiError : Exception
        {
            public readonly int Code;
            public ApiError(int code, string message) : base(message) { Code = code; }
        }

        class Req
        {
            public readonly Dictionary<string, string> Fields = new Dictionary<string, string>();
            public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
            public string Token;
            public Account User;

            public string S(string name) { string v; return Fields.TryGetValue(name, out v) ? v : null; }
            public int I(string name, int otherwise = 0) { int v; return int.TryParse(S(name), NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : otherwise; }
            public float F(string name) { float v; return float.TryParse(S(name), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0f; }
            public byte[] B(string name) { byte[] v; return Files.TryGetValue(name, out v) ? v : null; }
        }

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly Random random = new Random();

        readonly Dictionary<string, Tuple<bool, Func<Req, JsonNode>>> handlers = new Dictionary<string, Tuple<bool, Func<Req, JsonNode>>>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        readonly object gate = new object();
        readonly JsonObject seed;
        HttpListener listener;
        int nextId = 1;

        /// <summary>Log texts sent by ReportLog, oldest first.</summary>
        public readonly List<string> Logs = new List<string>();

        public string Url { get; private set; }

        public Server(string seedPath = null)
        {
            if (seedPath == null)
                seedPath = Path.Combine(Path.GetDirectoryName(typeof(Server).Assembly.Location) ?? AppContext.BaseDirectory, "seed.json");
            seed = JsonNode.Parse(File.ReadAllText(seedPath)).AsObject();
            foreach (KeyValuePair<string, JsonNode> f in seed["Files"].AsObject())
                files[f.Key] = Convert.FromBase64String(Str(f.Value));
            InitCatalogue();
            RegisterAccount();
            RegisterPlans();
            RegisterCatalogue();
        }

        /// <summary>Listens on 127.0.0.1 at the port (a free one for 0) and gives the base URL, e.g. http://127.0.0.1:5000/.</summary>
        public string Start(int port = 0)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Task.Run(Loop);
            return Url;
        }

        public void Stop()
        {
            if (listener != null)
                listener.Close();
            listener = null;
        }

        async Task Loop()
        {
            HttpListener l = listener;
            while (l.IsListening)
            {
                HttpListenerContext context;
                try { context = await l.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] body;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                if (path.StartsWith("/Api/", StringComparison.Ordinal))
                    body = Encoding.UTF8.GetBytes(Answer(path.Substring(5), context.Request));
                else
                {
                    lock (gate)
                        body = Get(path, out type);
                    if (body == null)
                    {
                        status = 404;
                        type = "text/plain";
                        body = Encoding.UTF8.GetBytes("Not found: " + path);
                    }
                }
            }
            catch (Exception e)
            {
                status = 500;
                type = "text/plain";
                body = Encoding.UTF8.GetBytes(e.ToString());
            }
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception) { }
        }

        string Answer(string name, HttpListenerRequest request)
        {
            JsonObject answer = new JsonObject { ["code"] = 0, ["message"] = "", ["data"] = null };
            try
            {
                Tuple<bool, Func<Req, JsonNode>> handler;
                if (!handlers.TryGetValue(name, out handler))
                    throw new ApiError(404, "未知接口：" + name);
                Req req = Parse(request);
                lock (gate)
                {
                    if (req.Token != null)
                        tokens.TryGetValue(req.Token, out req.User);
                    if (handler.Item1 && req.User == null)
                        throw new ApiError(401, "未登录或登录已失效");
                    answer["data"] = handler.Item2(req);
                }
            }
            catch (ApiError e)
            {
                answer["code"] = e.Code;
                answer["message"] = e.Message;
            }
            catch (Exception e)
            {
                Console.WriteLine("[error] Api/" + name + ": " + e);
                answer["code"] = 500;
                answer["message"] = e.Message;
            }
            return answer.ToJsonString(jsonOptions);
        }

        static Req Parse(HttpListenerRequest request)
        {
            Req req = new Req { Token = request.Headers["token"] };
            byte[] body;
            using (MemoryStream ms = new MemoryStream())
            {
                request.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string contentType = request.ContentType ?? "";
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b > 0)
                ParseMultipart(req, body, Encoding.ASCII.GetBytes("--" + contentType.Substring(b + 9).Trim('"')));
            else
                foreach (string pair in Encoding.UTF8.GetString(body).Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    int eq = pair.IndexOf('=');
                    string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    req.Fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            return req;
        }

        static void ParseMultipart(Req req, byte[] body, byte[] boundary)
        {
            int at = IndexOf(body, boundary, 0);
            while (at >= 0)
            {
                int start = at + boundary.Length + 2;
                int next = IndexOf(body, boundary, start);
                if (next < 0 || start >= body.Length)
                    break;
                int headEnd = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
                string head = Encoding.UTF8.GetString(body, start, headEnd - start);
                byte[] content = new byte[Math.Max(0, next - 2 - headEnd - 4)];
                Buffer.BlockCopy(body, headEnd + 4, content, 0, content.Length);
                string name = Attribute(head, "name");
                if (Attribute(head, "filename") != null)
                    req.Files[name] = content;
                else
                    req.Fields[name] = Encoding.UTF8.GetString(content);
                at = next;
            }
        }

        static string Attribute(string head, string attribute)
        {
            foreach (string part in head.Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string p = part.Trim();
                if (p.StartsWith(attribute + "=", StringComparison.OrdinalIgnoreCase))
                    return p.Substring(attribute.Length + 1).Trim('"');
            }
            return null;
        }

        static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }

        byte[] Get(string path, out string type)
        {
            type = "application/octet-stream";
            byte[] data;
            if (path.StartsWith("/Files/", StringComparison.Ordinal))
            {
                if (!files.TryGetValue(path.Substring(7), out data))
                    return null;
                string ext = Path.GetExtension(path).ToLowerInvariant();
                type = ext == ".png" ? "image/png" : ext == ".jpg" || ext == ".jpeg" ? "image/jpeg" : ext == ".csv" ? "text/csv; charset=utf-8" : ext == ".zip" ? "application/zip" : type;
                return data;
            }
            if (path.StartsWith("/Bundles/", StringComparison.Ordinal))
            {
                JsonNode bundle = seed["Bundles"][path.Substring(9)];
                if (bundle != null)
                    return Encoding.UTF8.GetBytes(bundle.ToJsonString(jsonOptions));
                return files.TryGetValue(path.Substring(9), out data) ? data : null;
            }
            type = "text/html; charset=utf-8";
            string html = path.StartsWith("/Panorama/", StringComparison.Ordinal) ? PanoramaPage(path.Substring(10))
                : path.StartsWith("/Home/", StringComparison.Ordinal) ? HomePage(path.Substring(6)) : null;
            return html == null ? null : Encoding.UTF8.GetBytes("<!DOCTYPE html><html><head><meta charset=\"utf-8\"></head><body>" + html + "</body></html>");
        }

        void On(string name, bool auth, Func<Req, JsonNode> handler)
        {
            handlers[name] = Tuple.Create(auth, handler);
        }

        static ApiError Fail(int code, string message)
        {
            return new ApiError(code, message);
        }

        /// <summary>Keeps the bytes under folder/N.ext and gives that path (relative to PicturePath).</summary>
        string Save(string folder, byte[] data, string ext = null)
        {
            if (ext == null)
                ext = data.Length > 3 && data[0] == 0x89 && data[1] == 'P' ? "png" : "jpg";
            string path = folder + "/" + nextId++ + "." + ext.TrimStart('.').ToLowerInvariant();
            files[path] = data;
            return path;
        }

        string FileLink(string path)
        {
            return Url + "Files/" + path;
        }

        static string Now()
        {
            return DateTime.Now.ToString("yyyyMMdd HH:mm:ss", CultureInfo.InvariantCulture);
        }

        static JsonNode ReadJson(byte[] data)
        {
            if (data == null)
                return null;
            if (data.Length > 2 && data[0] == 0x1f && data[1] == 0x8b)
                using (GZipStream zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
                using (MemoryStream ms = new MemoryStream())
                {
                    zip.CopyTo(ms);
                    data = ms.ToArray();
                }
            try { return JsonNode.Parse(Encoding.UTF8.GetString(data).TrimStart('\uFEFF')); }
            catch (JsonException) { return null; }
        }

        #region JSON helpers

        /// <summary>An object from name, value pairs; a JsonNode value that already has a parent is copied.</summary>
        static JsonObject O(params object[] pairs)
        {
            JsonObject o = new JsonObject();
            for (int i = 0; i < pairs.Length; i += 2)
                o[(string)pairs[i]] = Node(pairs[i + 1]);
            return o;
        }

        static JsonNode Node(object value)
        {
            JsonNode node = value as JsonNode;
            if (node != null)
                return node.Parent != null ? node.DeepClone() : node;
            if (value == null)
                return null;
            if (value is string)
                return JsonValue.Create((string)value);
            if (value is int)
                return JsonValue.Create((int)value);
            if (value is float)
                return JsonValue.Create((float)value);
            if (value is double)
                return JsonValue.Create((float)(double)value);
            if (value is bool)
                return JsonValue.Create((bool)value);
            throw new ArgumentException(value.GetType().Name);
        }

        static JsonArray A(IEnumerable<JsonNode> items)
        {
            JsonArray a = new JsonArray();
            foreach (JsonNode item in items)
                a.Add(item == null ? null : item.DeepClone());
            return a;
        }

        static JsonObject Pick(JsonNode source, string keys)
        {
            JsonObject o = new JsonObject();
            foreach (string key in keys.Split(','))
                o[key] = source[key] == null ? null : source[key].DeepClone();
            return o;
        }

        static JsonObject Page(IEnumerable<JsonNode> items, int curpage, int pagesize, string keys)
        {
            List<JsonNode> all = items.ToList();
            IEnumerable<JsonNode> page = pagesize > 0 ? all.Skip((Math.Max(curpage, 1) - 1) * pagesize).Take(pagesize) : all;
            return O("Count", all.Count, "Items", A(page.Select(i => Pick(i, keys))));
        }

        static IEnumerable<JsonObject> Objects(JsonNode array)
        {
            return array == null ? Enumerable.Empty<JsonObject>() : array.AsArray().Where(n => n != null).Select(n => n.AsObject());
        }

        static string Str(JsonNode node)
        {
            string s;
            return node == null ? null : node is JsonValue && node.AsValue().TryGetValue(out s) ? s : node.ToJsonString();
        }

        static double Num(JsonNode node)
        {
            double d;
            return node != null && double.TryParse(node is JsonValue && node.GetValueKind() == JsonValueKind.String ? Str(node) : node.ToJsonString(), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
        }

        static int Int(JsonNode node)
        {
            return (int)Num(node);
        }

        static bool Contains(string text, string keyword)
        {
            return string.IsNullOrEmpty(keyword) || (text ?? "").IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        static IEnumerable<string> Ids(string joined)
        {
            return (joined ?? "").Split(new[] { '_', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
        }

        #endregion
    }
}
