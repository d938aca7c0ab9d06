/*
 * Provides an HTTP client for tests against a running site, which keeps its login between
 * requests. One `HttpClient` is built over a handler that shares the `Cookies` container, so the
 * session cookie set by `SignIn` is sent on every later request from the same instance. Each
 * request helper strips the leading slash from its path and resolves it against a base address
 * that ends in "/". `SignedIn` creates a client and signs it in before returning it. `Dispose`
 * releases the client.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

// 测试共用一个运行中的网站和数据库：不并行
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Lanravia.Tests
{
    /// <summary>
    /// 测试共用：带 Cookie 的 HTTP 客户端（网站地址取 LANRAVIA_URL）、后台登录
    /// </summary>
    public class SiteClient : IDisposable
    {
        /// <summary>
        /// 网站地址
        /// </summary>
        public static string BaseUrl => (Environment.GetEnvironmentVariable("LANRAVIA_URL") ?? "http://127.0.0.1:8080").TrimEnd('/');
        /// <summary>
        /// 数据库连接字符串：LANRAVIA_DB 优先，否则 App.config 的 "Lanravia"
        /// </summary>
        public static string ConnectionString => Environment.GetEnvironmentVariable("LANRAVIA_DB") ?? ConfigurationManager.ConnectionStrings["Lanravia"].ConnectionString;
        /// <summary>
        /// 后台管理路径
        /// </summary>
        public const string AdminPath = "admin/";

        /// <summary>
        /// Holds the login session cookie, so a signed-in state belongs to this one instance and is
        /// never shared with other clients.
        /// </summary>
        public CookieContainer Cookies { get; } = new CookieContainer();
        public HttpClient Http { get; }

        public SiteClient()
        {
            Http = new HttpClient(new HttpClientHandler { CookieContainer = Cookies }) { BaseAddress = new Uri(BaseUrl + "/"), Timeout = TimeSpan.FromMinutes(5) };
        }

        /// <summary>
        /// Without `TrimStart`, a path such as "/admin/main" would resolve from the host root and
        /// drop any base path segment.
        /// </summary>
        public Task<HttpResponseMessage> Get(string path) => Http.GetAsync(path.TrimStart('/'));

        /// <summary>
        /// Reads the body whatever the status code is, so callers must check the status themselves
        /// if it matters.
        /// </summary>
        public async Task<string> GetString(string path) => await (await Get(path)).Content.ReadAsStringAsync();

        /// <summary>
        /// Fields are sent URL-encoded, the same way a browser form post sends them.
        /// </summary>
        public Task<HttpResponseMessage> PostForm(string path, IDictionary<string, string> fields) => Http.PostAsync(path.TrimStart('/'), new FormUrlEncodedContent(fields));

        /// <summary>
        /// 后台登录（种子管理员 admin/admin123），与登录页表单相同：POST 到后台路径（Manager/Login）
        /// </summary>
        public Task<HttpResponseMessage> SignIn(string userName = "admin", string password = "admin123") =>
            PostForm(AdminPath, new Dictionary<string, string> { { "userName", userName }, { "password", password } });

        /// <summary>
        /// 与后台页面脚本相同：POST JSON，返回 ResultModel
        /// </summary>
        public async Task<JObject> PostJson(string path, object body) =>
            JObject.Parse(await (await Http.PostAsync(path.TrimStart('/'), new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync());

        /// <summary>
        /// 已登录后台的客户端
        /// </summary>
        public static async Task<SiteClient> SignedIn()
        {
            // A new instance starts with an empty cookie container.
            var site = new SiteClient();
            // The sign-in response is discarded, so callers learn whether login worked only from
            // later requests.
            await site.SignIn();
            return site;
        }

        /// <summary>
        /// Disposing the client also disposes the handler it was given, which it owns by default.
        /// </summary>
        public void Dispose() => Http.Dispose();
    }
}
