/*
 * Checks routing, login gating and error pages by sending real HTTP requests to the site at
 * `BaseUrl`. Each test builds its own client, so it starts signed out and its cookies never reach
 * another test. Most tests rely on the default redirect following and inspect the final request
 * URI. `ErrorPages` turns redirects off so it sees the status codes exactly as the site returns
 * them.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 启动（后台路由、栏目路由）与错误页，经运行中的网站
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// 后台路径应答登录页；未登录的后台页面与接口被拒；登录后进入后台列表页
        /// </summary>
        [Fact]
        public async Task AdminPathSignInAndListPage()
        {
            // A fresh client has no cookie, so every request before `SignIn` is anonymous.
            using (var site = new SiteClient())
            {
                var response = await site.Get(SiteClient.AdminPath);
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // The case-insensitive match accepts a password field however the login form
                // spells it.
                Assert.Contains("password", await response.Content.ReadAsStringAsync(), StringComparison.OrdinalIgnoreCase);

                // Redirects are followed, so `RequestUri` is the final address; finding
                // "Manager/Login" there shows the anonymous page request was sent to the login
                // page.
                Assert.Contains("Manager/Login", (await site.Get(SiteClient.AdminPath + "Article_Manager/ChannelList")).RequestMessage.RequestUri.AbsolutePath);
                // The API does not redirect; it answers with a JSON body carrying errorCode 401,
                // which is matched as raw text.
                Assert.Contains("\"errorCode\":401", await (await site.PostForm("api/" + SiteClient.AdminPath + "Article_ApiManager/ChannelAdd", new Dictionary<string, string> { { "Title", "x" } })).Content.ReadAsStringAsync());

                // The session cookie is now in `site.Cookies`, so the same list page request below
                // is authenticated.
                await site.SignIn();
                response = await site.Get(SiteClient.AdminPath + "Article_Manager/ChannelList");
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                Assert.Contains("栏目管理列表", await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// 后台首页（admin/main）：未登录转到登录页；登录后列出各管理列表页，含种子栏目类型的信息列表
        /// </summary>
        [Fact]
        public async Task AdminHomeLinksListPages()
        {
            using (var site = new SiteClient())
            {
                Assert.Contains("Manager/Login", (await site.Get(SiteClient.AdminPath + "main")).RequestMessage.RequestUri.AbsolutePath);
                await site.SignIn();
                var response = await site.Get(SiteClient.AdminPath + "main");
                Assert.Equal(HttpStatusCode.OK, response.StatusCode);
                // The link must be rendered with a leading "/" and the admin path prefix.
                Assert.Contains("href=\"/" + SiteClient.AdminPath + "Article_Manager/ArticleList/3\"", await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// 后台新建的栏目，其地址即刻由路由交给 WebController 的列表页
        /// </summary>
        [Fact]
        public async Task ChannelUrlReachesWebController()
        {
            // The "N" format gives 32 hex digits with no hyphens, so each run adds a channel whose
            // URL cannot collide with channels left in the shared database by earlier runs.
            string url = "t27-" + Guid.NewGuid().ToString("N") + ".html";
            using (var site = new SiteClient())
            {
                await site.SignIn();
                // Getting a 404 first proves the route exists only because of the channel added
                // next.
                Assert.Equal(HttpStatusCode.NotFound, (await site.Get(url)).StatusCode);
                var added = await site.PostForm("api/" + SiteClient.AdminPath + "Article_ApiManager/ChannelAdd", new Dictionary<string, string>
                {
                    { "Title", "栏目" + url }, { "Url", url }, { "WebInfoChannelTypeId", "3" }, { "IsPage", "False" }, { "Status", "True" }, { "IsDisplay", "True" },
                });
                // Success is checked in the raw JSON text, as with the 401 check above.
                Assert.Contains("\"success\":true", await added.Content.ReadAsStringAsync());
                var page = await site.Get(url);
                Assert.Equal(HttpStatusCode.OK, page.StatusCode);
                // The list page is expected to show the channel title as its heading.
                Assert.Contains("<h1>栏目" + url + "</h1>", await page.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// 404 页与未知网址（含找不到的后台控制器）就地应答 404；错误页应答 500
        /// </summary>
        [Fact]
        public async Task ErrorPages()
        {
            // With redirects off, a redirect to an error page would come back as a 3xx and fail,
            // so the test passes only when the 404 or 500 is answered in place.
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(SiteClient.BaseUrl + "/") })
            {
                // Covers the 404 page itself, an unknown page with a random name and an unknown
                // admin controller.
                foreach (var path in new[] { "error/404.html", "no-such-" + Guid.NewGuid().ToString("N") + ".html", SiteClient.AdminPath + "NoSuchController/Index" })
                {
                    var response = await http.GetAsync(path);
                    Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
                    Assert.Contains("404 - 页面不存在", await response.Content.ReadAsStringAsync());
                }
                var error = await http.GetAsync("error/error.html");
                Assert.Equal(HttpStatusCode.InternalServerError, error.StatusCode);
                Assert.Contains("<h1>出错了</h1>", await error.Content.ReadAsStringAsync());
            }
        }
    }
}
