/*
 * Builds content through the admin form APIs, then fetches public pages by channel URL and checks
 * the rendered HTML, status codes and redirects. Each test signs in with SiteClient.SignedIn and
 * uses NewKey to make its URLs and titles unique. AddChannel and AddArticle post forms to
 * Article_ApiManager, and AddChannel recovers the new channel's ID by scanning the channel list
 * for its URL. LinkOf pulls a link's href out of a list page, so detail pages are reached through
 * the URLs the site itself renders. Only the home page test deletes its channel, because its URL,
 * "index.html", has no key in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 前台页面（WebController）：栏目和信息由后台接口添加，再按栏目地址访问
    /// </summary>
    public class PublicSiteTests
    {
        // 种子的栏目类型：1单页 2文案 3列表 4空列表 5下载 6标签
        private const long About = 1, ArticleAbout = 2, List = 3, EmptyList = 4, ListDown = 5, Tag = 6;

        /// <summary>
        /// Uses 12 hex characters of a new GUID, so each test gets distinct paths such as "list-" +
        /// key + ".html".
        /// </summary>
        private static string NewKey() => Guid.NewGuid().ToString("N").Substring(0, 12);

        private static async Task<JObject> Api(SiteClient site, string action, Dictionary<string, string> fields)
        {
            // Posts a form to the admin API under "api/" + AdminPath and returns the parsed
            // ResultModel. Callers assert success and use showMessage as the failure text.
            var response = await site.PostForm("api/" + SiteClient.AdminPath + action, fields);
            return JObject.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// 添加栏目，返回栏目Id（从栏目列表按地址找）
        /// </summary>
        private static async Task<long> AddChannel(SiteClient site, long type, string url, string childUrl = "", bool isPage = false, bool status = true, bool isLogin = false)
        {
            // Booleans go through bool.ToString, so they are posted as "True" or "False". ChildUrl
            // holds the detail-page pattern containing {articleId}. An empty ChildUrl leaves the
            // channel without one.
            var result = await Api(site, "Article_ApiManager/ChannelAdd/0", new Dictionary<string, string> {
                { "ParentId", "0" }, { "Title", "栏目" + url }, { "WebInfoChannelTypeId", type.ToString() }, { "Url", url }, { "ChildUrl", childUrl },
                { "IsPage", isPage.ToString() }, { "Target", "0" }, { "RazorCshtmlId", "0" }, { "ChildRazorCshtmlId", "0" },
                { "IsDisplay", "true" }, { "Status", status.ToString() }, { "IsLogin", isLogin.ToString() }, { "AllowDiscuss", "0" } });
            Assert.True((bool)result["success"], (string)result["showMessage"]);
            // Only page 1 of the channel list is read, so the new channel must appear there. The
            // row is found by any cell containing the quoted path, e.g. "\"/about-" + key +
            // ".html\"". First throws if no row matches.
            var list = await Api(site, "Article_ApiManager/ChannelList/0", new Dictionary<string, string> { { "page", "1" } });
            return (long)list["content"]["rows"].First(r => r["cell"].Any(c => c.ToString().Contains("\"/" + url + "\"")))["id"];
        }

        /// <summary>
        /// 添加信息（列表类型的字段）
        /// </summary>
        private static async Task AddArticle(SiteClient site, long type, long channelId, string title, string sortTime = "2026-01-01", string customUrl = "", string url = null, bool isShow = true, string tags = "")
        {
            // These fields match the list-type article form. Tags takes tag IDs. url is added only
            // when a value is given, as the download test does with the uploaded file's address.
            var fields = new Dictionary<string, string> {
                { "channelId", channelId.ToString() }, { "title", title }, { "titleSub", "" }, { "image", "" }, { "profile", "" }, { "customUrl", customUrl }, { "Tags", tags },
                { "comment", "<p>正文" + title + "</p>" }, { "seoTitle", "" }, { "seoKeywords", "" }, { "seoDescription", "" },
                { "sortTime", sortTime }, { "isShow", isShow.ToString() }, { "isTop", "false" } };
            if (url != null)
            {
                fields["url"] = url;
            }
            var result = await Api(site, "Article_ApiManager/ArticleAdd/" + type, fields);
            Assert.True((bool)result["success"], (string)result["showMessage"]);
        }

        /// <summary>
        /// 页面中链接到 title 的地址
        /// </summary>
        private static string LinkOf(string html, string title) => Regex.Match(html, "href=\"([^\"]+)\">" + Regex.Escape(title) + "<").Groups[1].Value;

        [Fact]
        public async Task HomePageShowsTheIndexChannel()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                // The fixed URL "index.html" is what the site root "/" renders. The finally block
                // deletes this channel so the next run can add its own.
                long channelId = await AddChannel(site, About, "index.html");
                try
                {
                    await AddArticle(site, About, channelId, "首页" + key);
                    // The home page must show both the article title and its body HTML.
                    string html = await site.GetString("/");
                    Assert.Contains("首页" + key, html);
                    Assert.Contains("<p>正文首页" + key + "</p>", html);
                }
                finally
                {
                    var delete = await Api(site, "Article_ApiManager/ChannelDelete/0", new Dictionary<string, string> { { "id", channelId.ToString() } });
                    Assert.True((bool)delete["success"], (string)delete["showMessage"]);
                }
            }
        }

        [Fact]
        public async Task AboutShowsTheChannelsFirstArticle()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                long channelId = await AddChannel(site, About, "about-" + key + ".html");
                await AddArticle(site, About, channelId, "单页" + key);
                string html = await site.GetString("about-" + key + ".html");
                Assert.Contains("<p>正文单页" + key + "</p>", html);
                // The page must also link to its own channel, whose title AddChannel builds as
                // "栏目" + url.
                Assert.Contains("<a href=\"/about-" + key + ".html\">栏目about-" + key + ".html</a>", html);
            }
        }

        [Fact]
        public async Task ArticleAboutShowsTheAboutText()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                long channelId = await AddChannel(site, ArticleAbout, "text-" + key + ".html");
                // Text-type channels take their content from ArticleAboutAdd rather than
                // ArticleAdd, so the fields differ from AddArticle's.
                var result = await Api(site, "Article_ApiManager/ArticleAboutAdd/" + ArticleAbout, new Dictionary<string, string> {
                    { "channelId", channelId.ToString() }, { "title", "文案" + key }, { "comment", "<p>文案正文" + key + "</p>" },
                    { "seoTitle", "" }, { "seoKeywords", "" }, { "seoDescription", "" }, { "image", "" }, { "sortTime", "2026-01-01" }, { "isShow", "true" } });
                Assert.True((bool)result["success"], (string)result["showMessage"]);
                string html = await site.GetString("text-" + key + ".html");
                Assert.Contains("文案" + key, html);
                Assert.Contains("<p>文案正文" + key + "</p>", html);
            }
        }

        [Fact]
        public async Task ListPagesAndSearches()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                // isPage: true turns on paging. The 11 articles get sort times one day apart, with
                // the day equal to i.
                long channelId = await AddChannel(site, List, "list-" + key + ".html", "list-" + key + "/{articleId}.html", isPage: true);
                for (int i = 1; i <= 11; i++)
                {
                    await AddArticle(site, List, channelId, key + "-" + i, "2026-01-" + i.ToString("00"));
                }
                // Page 1 must show the newest article, key-11, and not key-1, and must link to the
                // second page at "list-" + key + "-2.html". So page 1 holds at most 10 items,
                // newest first. The trailing "<" keeps key-1 from matching key-10 or key-11.
                string page1 = await site.GetString("list-" + key + ".html");
                Assert.Contains(key + "-11<", page1);
                Assert.DoesNotContain(key + "-1<", page1);
                Assert.Contains("href=\"/list-" + key + "-2.html\"", page1);
                // The 11th item, key-1, appears only on page 2, and key-2 is not on it.
                string page2 = await site.GetString("list-" + key + "-2.html");
                Assert.Contains(key + "-1<", page2);
                Assert.DoesNotContain(key + "-2<", page2);
                // keyText filters the list by title: key-7 appears and key-8 does not.
                string search = await site.GetString("list-" + key + ".html?keyText=" + key + "-7");
                Assert.Contains(key + "-7<", search);
                Assert.DoesNotContain(key + "-8<", search);
            }
        }

        [Fact]
        public async Task ListDetailShowsPrevNextAndCountsClicks()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                long channelId = await AddChannel(site, List, "detail-" + key + ".html", "detail-" + key + "/{articleId}.html");
                for (int i = 1; i <= 3; i++)
                {
                    await AddArticle(site, List, channelId, key + "-" + i, "2026-01-0" + i);
                }
                string list = await site.GetString("detail-" + key + ".html");
                // The middle article is opened through the link the list renders. Its previous and
                // next links must point to key-1 and key-3, following sort time.
                string html = await site.GetString(LinkOf(list, key + "-2"));
                Assert.Contains("<p>正文" + key + "-2</p>", html);
                Assert.Matches("上一篇：<a href=\"[^\"]+\">" + key + "-1<", html);
                Assert.Matches("下一篇：<a href=\"[^\"]+\">" + key + "-3<", html);
                // Reads the view count shown after "浏览：". Opening the same page again must show
                // that count plus 1, so every view adds one.
                int clicks = int.Parse(Regex.Match(html, "浏览：(\\d+)").Groups[1].Value);
                html = await site.GetString(LinkOf(list, key + "-2"));
                Assert.Contains("浏览：" + (clicks + 1), html);
            }
        }

        [Fact]
        public async Task EmptyListAndDetailShowTheChannel()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                await AddChannel(site, EmptyList, "empty-" + key + ".html", "empty-" + key + "/{articleId}.html");
                // An empty-list channel renders even though it has no articles. Its detail pattern
                // accepts any number, and the page echoes that ID back, here 123.
                Assert.Contains("<h1>栏目empty-" + key + ".html</h1>", await site.GetString("empty-" + key + ".html"));
                Assert.Contains("<p class=\"articleId\">123</p>", await site.GetString("empty-" + key + "/123.html"));
            }
        }

        [Fact]
        public async Task ListDownDownloadsTheFile()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                // The uploaded file's bytes are "%PDF " plus key, so the downloaded body can be
                // compared exactly.
                var content = new MultipartFormDataContent { { new ByteArrayContent(System.Text.Encoding.ASCII.GetBytes("%PDF " + key)), "file", "a.pdf" } };
                var upload = JObject.Parse(await (await site.Http.PostAsync("api/" + SiteClient.AdminPath + "UploadApi/Upload", content)).Content.ReadAsStringAsync());
                long channelId = await AddChannel(site, ListDown, "down-" + key + ".html", "down-" + key + "/{articleId}.html");
                // The upload response's content is used as the article's url field, which makes
                // the list link to the stored file.
                await AddArticle(site, ListDown, channelId, "文件" + key, url: (string)upload["content"]);
                string list = await site.GetString("down-" + key + ".html");
                // The download link is the href that comes right after the article title and a
                // space in the list markup.
                var response = await site.Get(Regex.Match(list, "文件" + key + " <a href=\"([^\"]+)\"").Groups[1].Value);
                // The response must have a PDF content type and return exactly the uploaded bytes.
                Assert.Equal("application/pdf", response.Content.Headers.ContentType.MediaType);
                Assert.Equal("%PDF " + key, await response.Content.ReadAsStringAsync());
            }
        }

        [Fact]
        public async Task TagListAndDetailShowTaggedArticlesAndCountClicks()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                var result = await Api(site, "Article_ApiManager/ArticleTagAdd/0", new Dictionary<string, string> {
                    { "Title", "标签" + key }, { "TitleSub", "-" }, { "SeoTitle", "-" }, { "SeoKeywords", "-" }, { "SeoDescription", "-" },
                    { "ReleaseTime", "2026-01-01" }, { "IsTop", "false" }, { "IsShow", "true" }, { "SortTime", "2026-01-01" }, { "Comment", "说明" + key } });
                Assert.True((bool)result["success"], (string)result["showMessage"]);
                // A tag-type channel lists tags. keyText narrows the list to this run's tag, and
                // each tag's link sits under the channel's detail path.
                await AddChannel(site, Tag, "tags-" + key + ".html", "tags-" + key + "/{articleId}.html");
                string list = await site.GetString("tags-" + key + ".html?keyText=" + key);
                string url = LinkOf(list, "标签" + key);
                Assert.StartsWith("/tags-" + key + "/", url);
                long channelId = await AddChannel(site, List, "tagged-" + key + ".html", "tagged-" + key + "/{articleId}.html");
                // The tag's ID is the digits before ".html" in its link. It is passed in the Tags
                // field so the new article is tagged with it.
                await AddArticle(site, List, channelId, "有标签" + key, tags: Regex.Match(url, "(\\d+)\\.html").Groups[1].Value);
                // The tagged article's page must link back to the tag. The tag page must show the
                // tag's description and the tagged article, and its view count must rise by one
                // per view.
                string article = await site.GetString(LinkOf(await site.GetString("tagged-" + key + ".html"), "有标签" + key));
                Assert.Matches("<a href=\"[^\"]+\">标签" + key + "<", article);
                string html = await site.GetString(url);
                Assert.Contains("说明" + key, html);
                Assert.Contains("有标签" + key + "<", html);
                int clicks = int.Parse(Regex.Match(html, "浏览：(\\d+)").Groups[1].Value);
                Assert.Contains("浏览：" + (clicks + 1), await site.GetString(url));
            }
        }

        [Fact]
        public async Task MovedArticleLoginAndCustomUrlRedirects()
        {
            // A separate, unauthenticated client with automatic redirects off, so the 302
            // responses and their Location headers can be inspected. The base address ends in "/"
            // so that relative paths resolve under it.
            using (var site = await SiteClient.SignedIn())
            using (var visitor = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri(SiteClient.BaseUrl + "/") })
            {
                string key = NewKey();
                long from = await AddChannel(site, List, "from-" + key + ".html", "from-" + key + "/{articleId}.html");
                long to = await AddChannel(site, List, "to-" + key + ".html", "to-" + key + "/{articleId}.html");
                await AddArticle(site, List, from, "移动" + key);
                await AddArticle(site, List, from, "自定义" + key, customUrl: "custom-" + key + ".html");
                string list = await site.GetString("from-" + key + ".html");
                string moved = LinkOf(list, "移动" + key);
                // The article ID is read from the digits before ".html" in its detail link.
                long id = long.Parse(Regex.Match(moved, "(\\d+)\\.html").Groups[1].Value);
                // The article is edited to move it to the "to" channel, whose detail URL differs
                // from the original channel's.
                var edit = await Api(site, "Article_ApiManager/ArticleEdit/" + List, new Dictionary<string, string> {
                    { "id", id.ToString() }, { "channelId", to.ToString() }, { "title", "移动" + key }, { "titleSub", "" }, { "image", "" }, { "profile", "" },
                    { "customUrl", "" }, { "comment", "" }, { "seoTitle", "" }, { "seoKeywords", "" }, { "seoDescription", "" },
                    { "sortTime", "2026-01-01" }, { "isShow", "true" }, { "isTop", "false" } });
                Assert.True((bool)edit["success"], (string)edit["showMessage"]);
                // 信息移到地址不同的栏目：旧地址重定向到新栏目的详情地址
                var response = await visitor.GetAsync(moved.TrimStart('/'));
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.EndsWith("/to-" + key + "/" + id + ".html", response.Headers.Location.ToString());
                // 自定义地址：列表链接到它，默认配置(不重定向)下它能打开
                Assert.Equal("/custom-" + key + ".html", LinkOf(list, "自定义" + key));
                Assert.Equal(HttpStatusCode.OK, (await visitor.GetAsync("custom-" + key + ".html")).StatusCode);
                // 需要登录的栏目：未登录转到会员登录地址，带会员令牌时显示
                await AddChannel(site, List, "member-" + key + ".html", isLogin: true);
                response = await visitor.GetAsync("member-" + key + ".html");
                Assert.Equal(HttpStatusCode.Found, response.StatusCode);
                Assert.Contains("backUrl=", response.Headers.Location.ToString());
                var request = new HttpRequestMessage(HttpMethod.Get, "member-" + key + ".html");
                request.Headers.Add("AccessToken", "member-token-1");
                Assert.Equal(HttpStatusCode.OK, (await visitor.SendAsync(request)).StatusCode);
            }
        }

        [Fact]
        public async Task HiddenChannelsAndUnknownIdsAnswerNotFound()
        {
            using (var site = await SiteClient.SignedIn())
            {
                string key = NewKey();
                // status false hides the whole channel. isShow false hides a single article from
                // its list.
                await AddChannel(site, List, "hidden-" + key + ".html", "hidden-" + key + "/{articleId}.html", status: false);
                long channelId = await AddChannel(site, List, "shown-" + key + ".html", "shown-" + key + "/{articleId}.html");
                await AddArticle(site, List, channelId, "锁定" + key, isShow: false);
                await AddChannel(site, Tag, "tag404-" + key + ".html", "tag404-" + key + "/{articleId}.html");
                Assert.DoesNotContain("锁定" + key, await site.GetString("shown-" + key + ".html"));
                // Each of these must return 404: a hidden channel, a detail or tag ID that names
                // no record, and a path that matches no channel.
                foreach (var url in new[] { "hidden-" + key + ".html", "shown-" + key + "/99999999.html", "tag404-" + key + "/99999999.html", "nothing-" + key + ".html" })
                {
                    Assert.Equal(HttpStatusCode.NotFound, (await site.Get(url)).StatusCode);
                }
            }
        }
    }
}
