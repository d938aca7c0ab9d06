// Stand-in for a search engine's URL-submission service (the kind of link-push API that
// UrlSubmitConfigManager.Push calls, e.g. a "普通收录" API): it takes POSTed URLs, one per line,
// and answers {"success":N,"remain":M}, N being the URLs it accepted and M what is left of the day's quota.
// Usage: mono UrlSubmit.exe PORT [DAILY_QUOTA]   (listens on http://127.0.0.1:PORT/ only)
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

class Program
{
    static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
        long remain = args.Length > 1 ? long.Parse(args[1]) : 3000;
        var day = DateTime.Today;
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("UrlSubmit stand-in listening on http://127.0.0.1:" + port + "/");
        while (true)
        {
            var context = listener.GetContext();
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            if (DateTime.Today != day)
            {
                day = DateTime.Today;
                remain = args.Length > 1 ? long.Parse(args[1]) : 3000;
            }
            var urls = body.Split('\n').Select(u => u.Trim()).Where(u => Uri.TryCreate(u, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https")).ToList();
            string json;
            if (context.Request.HttpMethod != "POST" || urls.Count == 0)
            {
                context.Response.StatusCode = 400;
                json = "{\"error\":400,\"message\":\"empty content\"}";
            }
            else
            {
                long success = Math.Min(urls.Count, remain);
                remain -= success;
                json = "{\"success\":" + success + ",\"remain\":" + remain + "}";
                Console.WriteLine(DateTime.Now.ToString("s") + " " + context.Request.Url.AbsolutePath + " " + success + "/" + urls.Count);
            }
            var bytes = Encoding.UTF8.GetBytes(json);
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
