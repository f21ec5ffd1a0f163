// Stand-in for the game's backend server: a small HTTP server on 127.0.0.1 that answers
// backend/api/active_studios.php and backend/api/build_studio.php from dataDir/backend.json and
// serves every other GET path as a file under dataDir (logos, streaming/index.json, bundles).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace Backend
{
    public sealed class BackendServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string dataDir;
        public string Url { get; }

        BackendServer(string dataDir)
        {
            this.dataDir = dataDir;
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(Url);
            listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "BackendServer" }.Start();
        }

        public static BackendServer Start(string dataDir = null) =>
            new BackendServer(dataDir ?? Path.Combine(AppContext.BaseDirectory, "BackendData"));

        public void Stop()
        {
            if (listener.IsListening) listener.Close();
        }

        public void Dispose() => Stop();

        void Serve()
        {
            while (true)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Handle(ctx); }
                catch (Exception e) { try { Reply(ctx, 500, e.Message); } catch (Exception) { } }
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath).TrimStart('/');
            if (ctx.Request.HttpMethod == "POST" && path.StartsWith("backend/api/"))
            {
                var data = JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "backend.json")));
                Dictionary<string, string> form = ReadForm(ctx.Request);
                if (form.GetValueOrDefault("username") != (string)data["username"] ||
                    !string.Equals(form.GetValueOrDefault("password"), (string)data["passwordSha256"], StringComparison.OrdinalIgnoreCase))
                {
                    Reply(ctx, 401, "{\"code\":1}");
                    return;
                }
                JsonArray studios = data["studios"].AsArray();
                if (path == "backend/api/active_studios.php")
                {
                    Reply(ctx, 200, new JsonObject { ["code"] = 0, ["studios"] = studios.DeepClone() }.ToJsonString());
                    return;
                }
                if (path == "backend/api/build_studio.php")
                {
                    string word = form.GetValueOrDefault("magic_word") ?? "";
                    JsonNode studio = studios.FirstOrDefault(s => string.Equals((string)s["magicWord"], word.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (studio == null)
                    {
                        Reply(ctx, 404, "{\"code\":2}");
                        return;
                    }
                    var answer = studio.DeepClone().AsObject();
                    answer["code"] = 0;
                    Reply(ctx, 200, answer.ToJsonString());
                    return;
                }
            }
            string file = Path.GetFullPath(Path.Combine(dataDir, path));
            if (ctx.Request.HttpMethod != "GET" || !file.StartsWith(Path.GetFullPath(dataDir)) || !File.Exists(file))
            {
                Reply(ctx, 404, "Not Found");
                return;
            }
            ctx.Response.ContentType = Path.GetExtension(file).ToLowerInvariant() switch
            {
                ".jpg" or ".jpeg" => "image/jpeg",
                ".png" => "image/png",
                ".json" => "application/json",
                ".mp4" => "video/mp4",
                _ => "application/octet-stream"
            };
            Send(ctx, 200, File.ReadAllBytes(file));
        }

        // multipart/form-data with text fields only (what UnityWebRequest.Post sends).
        static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            var form = new Dictionary<string, string>();
            string type = request.ContentType ?? "";
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0) return form;
            string boundary = "--" + type.Substring(b + 9).Split(';')[0].Trim().Trim('"');
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            foreach (string part in body.Split(boundary))
            {
                int split = part.IndexOf("\r\n\r\n");
                if (split < 0) continue;
                string head = part.Substring(0, split);
                int n = head.IndexOf("name=", StringComparison.OrdinalIgnoreCase);
                if (n < 0) continue;
                string name = head.Substring(n + 5).Split(';', '\r')[0].Trim().Trim('"');
                string value = part.Substring(split + 4);
                form[name] = value.EndsWith("\r\n") ? value.Substring(0, value.Length - 2) : value;
            }
            return form;
        }

        static void Reply(HttpListenerContext ctx, int code, string text)
        {
            ctx.Response.ContentType = "application/json; charset=utf-8";
            Send(ctx, code, Encoding.UTF8.GetBytes(text));
        }

        static void Send(HttpListenerContext ctx, int code, byte[] body)
        {
            ctx.Response.StatusCode = code;
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
            ctx.Response.Close();
        }
    }
}
