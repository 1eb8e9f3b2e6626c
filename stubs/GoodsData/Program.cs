// Stand-in for the goods-data web service (admin/spzlb.php) used by ExcelPlus (written for this project).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GoodsData
{
    static class Program
    {
        static readonly Dictionary<string, string> store = new Dictionary<string, string>();
        static string storeFile;

        static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8765;
            storeFile = args.Length > 1 ? args[1] : "goods-data.txt";
            if (File.Exists(storeFile))
                foreach (string line in File.ReadAllLines(storeFile, Encoding.UTF8))
                {
                    int bar = line.IndexOf('|');
                    if (bar >= 0) store[line.Substring(0, bar)] = line.Substring(bar + 1);
                }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://*:" + port + "/");
            listener.Start();
            Console.WriteLine("goods-data listening on " + port);
            while (true)
            {
                HttpListenerContext ctx = listener.GetContext();
                try { Handle(ctx); }
                catch (Exception e) { Console.Error.WriteLine(e.Message); }
                finally { ctx.Response.Close(); }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            if (ctx.Request.Url.AbsolutePath == "/admin/spzlb.php")
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    form = ParseForm(reader.ReadToEnd());

            string type = Get(form, "type"), sptm = Get(form, "sptm"), answer = null;
            if (type == "download")
            {
                string record;
                answer = store.TryGetValue(sptm, out record) ? record : "not exist";
            }
            else if (type == "upload")
            {
                store[sptm] = string.Join("|", Get(form, "spmc"), Get(form, "ggxh"), Get(form, "dw"), Get(form, "jj"), Get(form, "sj"));
                Save();
                answer = "ok";
            }

            if (answer == null) { ctx.Response.StatusCode = 404; answer = "not found"; }
            byte[] body = Encoding.UTF8.GetBytes(answer);
            ctx.Response.ContentType = "text/plain; charset=utf-8";
            ctx.Response.ContentLength64 = body.Length;
            ctx.Response.OutputStream.Write(body, 0, body.Length);
        }

        static Dictionary<string, string> ParseForm(string body)
        {
            var form = new Dictionary<string, string>();
            foreach (string pair in body.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[Decode(key)] = Decode(value);
            }
            return form;
        }

        static string Decode(string s)
        {
            return Uri.UnescapeDataString(s.Replace('+', ' '));
        }

        static string Get(Dictionary<string, string> form, string key)
        {
            string value;
            // '|' and line breaks would break the one-line-per-record store.
            return form.TryGetValue(key, out value) ? value.Replace("|", " ").Replace("\r", " ").Replace("\n", " ") : "";
        }

        static void Save()
        {
            var lines = new List<string>();
            foreach (var pair in store) lines.Add(pair.Key + "|" + pair.Value);
            File.WriteAllLines(storeFile, lines, new UTF8Encoding(false));
        }
    }
}
