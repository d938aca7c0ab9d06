/*
 * Drives the admin article API end to end over HTTP. Each test signs in through SiteClient, posts
 * JSON to Article_ApiManager actions and reads back the ResultModel fields success, showMessage,
 * errorCode and content.rows. Fixtures are built through the same API. AddChannel posts ChannelAdd
 * and then reads the new ID straight from the MySQL channel table by its Url. AddArticle posts
 * ArticleAdd and finds the new id by listing with its title. Every title and url carries a
 * Unique() suffix, so title and channel searches match only rows made by the running test.
 * Front-end routes are checked by whether a GET answers 404 or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MySqlConnector;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 信息管理(列表、搜索排序分页、添加、修改、删除、复制、转移栏目、排序、置顶/首页/状态)、ajax下拉选择、推送搜索引擎收录
    /// </summary>
    public class ArticleTests
    {
        /// <summary>
        /// Every action name is appended to this prefix, so the list call for ListType posts to the
        /// prefix followed by ArticleList/3.
        /// </summary>
        private const string Api = "api/" + SiteClient.AdminPath + "Article_ApiManager/";
        // 栏目类型：列表(Web/List)、单页(Web/About)、标签(Web/Tag)
        private const string ListType = "3";
        /// <summary>
        /// Each test passes the same type id as the action's route suffix and as the
        /// WebInfoChannelTypeId of the channels it adds, and the server refuses to move articles
        /// across types (see the 8004 check).
        /// </summary>
        private const string AboutType = "1";
        private const string TagType = "6";

        /// <summary>
        /// 与后台页面脚本相同：POST JSON，返回 ResultModel
        /// </summary>
        private static Task<JObject> Post(SiteClient site, string action, object data) => site.PostJson(Api + action, data);

        /// <summary>
        /// Wraps Post for steps that must succeed, so a refusal fails the test with the server's
        /// showMessage as the assertion text. Steps that expect an errorCode call Post directly and
        /// read the code themselves.
        /// </summary>
        private static async Task<JObject> Ok(SiteClient site, string action, object data)
        {
            var result = await Post(site, action, data);
            Assert.True((bool)result["success"], action + ": " + result["showMessage"]);
            return result;
        }

        /// <summary>
        /// Takes the first 10 of the 32 hex digits of a new GUID, which is enough to keep urls and
        /// titles from clashing with earlier runs or with other tests.
        /// </summary>
        private static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// 通过栏目管理添加栏目，返回编号(按唯一的地址查)
        /// </summary>
        private static async Task<long> AddChannel(SiteClient site, string type, string url)
        {
            // Form values are sent as strings, the way the admin form posts them. ChildUrl is
            // derived from url, so "al-x.html" gets the detail pattern "al-x-{articleId}.html".
            await Ok(site, "ChannelAdd", new { ParentId = 0, Title = "栏目" + url, WebInfoChannelTypeId = type, Url = url, IsPage = "True", ChildUrl = url.Replace(".html", "-{articleId}.html"), IsDisplay = "True", Status = "True" });
            // The ChannelAdd result is only checked for success, so the id is read from the
            // database by the unique Url. If no row matches, ExecuteScalar returns null, and
            // Convert.ToInt64 turns that into 0 instead of throwing.
            using (var connection = new MySqlConnection(SiteClient.ConnectionString))
            using (var command = new MySqlCommand("select ID from channel where Url = @url", connection))
            {
                command.Parameters.AddWithValue("@url", url);
                connection.Open();
                return Convert.ToInt64(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// 添加信息表单的字段；返回新信息的编号(按唯一的标题查)
        /// </summary>
        private static async Task<long> AddArticle(SiteClient site, long channelId, string title, string sortTime = "2020-01-01", string customUrl = "", string type = ListType)
        {
            // Property names match the article form fields. customUrl defaults to empty and
            // sortTime to a fixed date, so tests that check order pass their own dates.
            await Ok(site, "ArticleAdd/" + type, new { channelId, title, customUrl, comment = "<p>" + title + "</p>", sortTime, isShow = "True", isTop = "False" });
            // The title search matches substrings (the first test finds an article by its bare
            // suffix). Single therefore relies on no other title containing this one, and it
            // throws when the add left zero matches or several.
            return (await Ids(site, "ArticleList/" + type, new { title })).Single();
        }

        /// <summary>
        /// Keeps the rows in the order the server returned them, so Assert.Equal on these lists
        /// checks the sort order as well as which ids are present.
        /// </summary>
        private static async Task<List<long>> Ids(SiteClient site, string action, object search) =>
            (await Ok(site, action, search))["content"]["rows"].Select(r => r.Value<long>("id")).ToList();

        /// <summary>
        /// Sends a plain GET through the client. The tests only tell NotFound apart from every
        /// other status, so a routed page that errors still counts as routed.
        /// </summary>
        private static async Task<HttpStatusCode> Status(SiteClient site, string path) => (await site.Get(path)).StatusCode;

        /// <summary>
        /// 信息管理：列表页、添加页，添加、列表(本站和全部站点)、修改、删除；自定义地址是前台路由，改地址或删除后404
        /// </summary>
        [Fact]
        public async Task Article_AddListEditDeleteAndCustomUrlRoute()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // The list page must embed the API address its script calls, and the add page must
                // offer the customUrl field.
                Assert.Contains("Article_ApiManager/ArticleList/" + ListType, await site.GetString(SiteClient.AdminPath + "Article_Manager/ArticleList/" + ListType));
                Assert.Contains("name=\"customUrl\"", await site.GetString(SiteClient.AdminPath + "Article_Manager/ArticleAdd/" + ListType));
                var name = Unique();
                long channel = await AddChannel(site, ListType, "al-" + name + ".html");
                // The custom address must not route before any article claims it.
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, "a/" + name + ".html"));

                // The custom address is given with a leading slash here, and it is still served at
                // a/{name}.html.
                long id = await AddArticle(site, channel, "信息" + name, customUrl: "/a/" + name + ".html");
                Assert.NotEqual(HttpStatusCode.NotFound, await Status(site, "a/" + name + ".html"));
                // ArticleAllList covers all sites. The bare suffix matches the article title as a
                // substring, and exactly this id comes back.
                Assert.Equal(new[] { id }, await Ids(site, "ArticleAllList/" + ListType, new { title = name }));
                // The edit page must show the current title filled into an input value.
                Assert.Contains("value=\"信息" + name + "\"", await site.GetString(SiteClient.AdminPath + "Article_Manager/ArticleEdit/" + ListType + "?id=" + id));

                // Changing customUrl must drop the old route and serve the new one. This address
                // is given without a leading slash.
                await Ok(site, "ArticleEdit/" + ListType, new { id, channelId = channel, title = "改" + name, customUrl = "b/" + name + ".html", sortTime = "2020-01-01", isShow = "True", isTop = "False" });
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, "a/" + name + ".html"));
                Assert.NotEqual(HttpStatusCode.NotFound, await Status(site, "b/" + name + ".html"));
                Assert.Equal(new[] { id }, await Ids(site, "ArticleList/" + ListType, new { title = "改" + name }));

                // Delete takes the id as a string (other actions take comma-joined lists).
                // Afterwards both the route and the list entry must be gone.
                await Ok(site, "ArticleDelete/" + ListType, new { id = id.ToString() });
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, "b/" + name + ".html"));
                Assert.Empty(await Ids(site, "ArticleList/" + ListType, new { title = name }));
            }
        }

        /// <summary>
        /// 信息列表的搜索(栏目、标题、置顶、状态)、排序和分页
        /// </summary>
        [Fact]
        public async Task Article_SearchSortAndPaging()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var name = Unique();
                long channel = await AddChannel(site, ListType, "as-" + name + ".html");
                // B, A and C are added with falling sortTime, so insertion order and newest-first
                // order agree: b, a, c.
                long b = await AddArticle(site, channel, "B" + name, "2020-01-03");
                long a = await AddArticle(site, channel, "A" + name, "2020-01-02");
                long c = await AddArticle(site, channel, "C" + name, "2020-01-01");

                // The default order for the channel is b (01-03), a (01-02), c (01-01).
                Assert.Equal(new[] { b, a, c }, await Ids(site, "ArticleList/" + ListType, new { channelId = channel }));
                // Sorting by title ascending gives a, b, c, which differs from the default order
                // and so shows that sortName is applied.
                Assert.Equal(new[] { a, b, c }, await Ids(site, "ArticleList/" + ListType, new { channelId = channel, sortName = "title", sortBy = "asc" }));
                Assert.Equal(new[] { c }, await Ids(site, "ArticleList/" + ListType, new { title = "C" + name }));
                // rp is rows per page. With 3 rows and rp 2, page 1 holds b and a and page 2 holds
                // only c, while total still counts all 3.
                var page = await Ok(site, "ArticleList/" + ListType, new { channelId = channel, page = 2, rp = 2 });
                Assert.Equal(3, (int)page["content"]["total"]);
                Assert.Equal(c, page["content"]["rows"].Single().Value<long>("id"));
                // 其他类型的列表没有这些信息
                Assert.Empty(await Ids(site, "ArticleAllList/" + AboutType, new { title = name }));
            }
        }

        /// <summary>
        /// 上移、下移、重置排序(反序)，置顶、首页推荐、显示开关
        /// </summary>
        [Fact]
        public async Task Article_MoveResetOrderAndSwitches()
        {
            using (var site = await SiteClient.SignedIn())
            {
                long channel = await AddChannel(site, ListType, "am-" + Unique() + ".html");
                // The default order is a, b, c by descending sortTime, and each step below is
                // traced from it.
                long a = await AddArticle(site, channel, "A" + Unique(), "2020-01-03");
                long b = await AddArticle(site, channel, "B" + Unique(), "2020-01-02");
                long c = await AddArticle(site, channel, "C" + Unique(), "2020-01-01");
                Func<Task<List<long>>> order = () => Ids(site, "ArticleList/" + ListType, new { channelId = channel });

                // 表格的按钮同时提交搜索条件：只在本栏目内移动
                await Ok(site, "ArticleMove/" + ListType, new { id = c, move = true, channelId = channel });
                // move true moved c one place up, past b, giving a, c, b.
                Assert.Equal(new[] { a, c, b }, await order());
                // ArticleAllMove with move false moves a one place down, past c, giving c, a, b.
                await Ok(site, "ArticleAllMove/" + ListType, new { id = a, move = false, channelId = channel });
                Assert.Equal(new[] { c, a, b }, await order());
                // ArticleResetOrder2 with "a,b" reverses the order of the listed ids among
                // themselves. a and b trade positions 2 and 3 while c stays first, giving c, b, a.
                await Ok(site, "ArticleResetOrder2/" + ListType, new { id = a + "," + b });
                Assert.Equal(new[] { c, b, a }, await order());

                await Ok(site, "ArticleIsTop/" + ListType, new { id = a, status = true });
                await Ok(site, "ArticleHome/" + ListType, new { id = b, status = true });
                await Ok(site, "ArticleStatus/" + ListType, new { id = c, status = false });
                // Topping a brings it first. Marking b for the home page and hiding c leave their
                // relative order unchanged, and the admin list still shows the hidden c, giving a,
                // c, b.
                Assert.Equal(new[] { a, c, b }, await order());
                // Each filter returns only the one article whose switch was flipped.
                Assert.Equal(new[] { a }, await Ids(site, "ArticleList/" + ListType, new { channelId = channel, isTop = "True" }));
                Assert.Equal(new[] { b }, await Ids(site, "ArticleList/" + ListType, new { channelId = channel, IsHome = "True" }));
                Assert.Equal(new[] { c }, await Ids(site, "ArticleList/" + ListType, new { channelId = channel, isShow = "False" }));
            }
        }

        /// <summary>
        /// 复制；转移到同类型的栏目，不可转移到其他类型的栏目
        /// </summary>
        [Fact]
        public async Task Article_CopyAndMoveToAnotherChannel()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var name = Unique();
                long from = await AddChannel(site, ListType, "ac-" + name + ".html");
                long to = await AddChannel(site, ListType, "ad-" + name + ".html");
                long about = await AddChannel(site, AboutType, "ae-" + name + ".html");
                long id = await AddArticle(site, from, "信息" + name);

                // The copy stays in the same channel, so the source channel then has two rows.
                await Ok(site, "ArticleCopy/" + ListType, new { id = id.ToString() });
                var ids = await Ids(site, "ArticleList/" + ListType, new { channelId = from });
                Assert.Equal(2, ids.Count);

                // 转移到的栏目是表格搜索条件里的分类({表格ID}_channelId)
                Assert.Equal(8004, (int)(await Post(site, "ArticleChangeChannel/" + ListType, new { id = string.Join(",", ids), grid_channelId = about }))["errorCode"]);
                // A List-type target is accepted. Afterwards the source is empty and the target
                // holds both ids; the lists are compared sorted because only membership matters
                // here.
                await Ok(site, "ArticleChangeChannel/" + ListType, new { id = string.Join(",", ids), grid_channelId = to });
                Assert.Empty(await Ids(site, "ArticleList/" + ListType, new { channelId = from }));
                Assert.Equal(ids.OrderBy(m => m), (await Ids(site, "ArticleList/" + ListType, new { channelId = to })).OrderBy(m => m));
            }
        }

        /// <summary>
        /// 后台表单的ajax下拉选择：信息(按栏目类型和标题)、标签(按标题)，已选中项带selected
        /// </summary>
        [Fact]
        public async Task Pickers_ArticleAndTagSelects()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var name = Unique();
                long channel = await AddChannel(site, ListType, "ap-" + name + ".html");
                long a = await AddArticle(site, channel, "甲" + name);
                long b = await AddArticle(site, channel, "乙" + name);
                await Ok(site, "ArticleTagAdd", new { Title = "标签" + name, TitleSub = name, SeoTitle = name, SeoKeywords = name, SeoDescription = name, Comment = name, ReleaseTime = "2020-01-01", SortTime = "2020-01-01", IsTop = "False", IsShow = "True" });

                // The channel type is passed as a bare query key ("?3&"), keyWord filters by
                // title, and selected[0].value marks b as already chosen.
                var articles = JObject.Parse(await site.GetString("selectapi/" + SiteClient.AdminPath + "ArticleSelectAjax?" + ListType + "&keyWord=" + name + "&selected[0].value=" + b));
                Assert.True((bool)articles["success"], (string)articles["showMessage"]);
                // Sorting by value and expecting a first relies on a, which was added first,
                // having the lower id. Only b comes back with selected True.
                Assert.Equal(new[] { a + ":False", b + ":True" }, articles["content"]["data"].OrderBy(m => (long)m["value"]).Select(m => m["value"] + ":" + m["selected"]));
                // 其他栏目类型下没有
                Assert.Empty(JObject.Parse(await site.GetString("selectapi/" + SiteClient.AdminPath + "ArticleSelectAjax?" + AboutType + "&keyWord=" + name))["content"]["data"]);

                // The tag picker searches tag titles by keyword, and Single requires exactly the
                // one tag added above.
                var tags = JObject.Parse(await site.GetString("selectapi/" + SiteClient.AdminPath + "ArticleTagSelectAjax?keyWord=" + name));
                Assert.Equal("标签" + name, (string)tags["content"]["data"].Single()["name"]);
            }
        }

        /// <summary>
        /// 推送信息、标签、栏目的地址到网址推送替身；隐藏的信息不推送
        /// </summary>
        [Fact]
        public async Task Push_ArticleTagAndChannelUrls()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var name = Unique();
                long channel = await AddChannel(site, ListType, "au-" + name + ".html");
                // A Tag-type channel, pushed together with the list channel below.
                long tagChannel = await AddChannel(site, TagType, "at-" + name + ".html");
                long shown = await AddArticle(site, channel, "显示" + name);
                long hidden = await AddArticle(site, channel, "隐藏" + name);
                // A hidden article must be left out of pushes.
                await Ok(site, "ArticleStatus/" + ListType, new { id = hidden, status = false });
                await Ok(site, "ArticleTagAdd", new { Title = "标签" + name, TitleSub = name, SeoTitle = name, SeoKeywords = name, SeoDescription = name, Comment = name, ReleaseTime = "2020-01-01", SortTime = "2020-01-01", IsTop = "False", IsShow = "True" });
                // The tag id is read from the picker's value field, because the ArticleTagAdd
                // result is not used to get it.
                var tag = JObject.Parse(await site.GetString("selectapi/" + SiteClient.AdminPath + "ArticleTagSelectAjax?keyWord=" + name))["content"]["data"].Single().Value<string>("value");

                // Of the shown and hidden articles, only the shown one is pushed, so the count is
                // 1.
                Assert.StartsWith("成功推送1条", (string)(await Ok(site, "ArticlePush/" + ListType, new { id = shown + "," + hidden }))["showMessage"]);
                Assert.StartsWith("成功推送1条", (string)(await Ok(site, "ArticleTagPush", new { id = tag }))["showMessage"]);
                // Both channel addresses are pushed, the Tag-type channel included.
                Assert.StartsWith("成功推送2条", (string)(await Ok(site, "ChannelPush", new { id = channel + "," + tagChannel }))["showMessage"]);
                // When every selected article is hidden, the push is refused with errorCode 200003
                // instead of reporting zero.
                Assert.Equal(200003, (int)(await Post(site, "ArticlePush/" + ListType, new { id = hidden.ToString() }))["errorCode"]);
            }
        }

        /// <summary>
        /// 表单规则：标题必填、分类必选；自定义地址不可与其他信息或栏目地址重复(添加和修改)
        /// </summary>
        [Fact]
        public async Task ArticleFormRulesAndTakenCustomUrlAreRefused()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var name = Unique();
                var channelUrl = "af-" + name + ".html";
                long channel = await AddChannel(site, ListType, channelUrl);
                // This article takes c/{name}.html, which the refused requests below try to reuse.
                long id = await AddArticle(site, channel, "信息" + name, customUrl: "c/" + name + ".html");

                // An empty title and a missing channelId both fail form validation with errorCode
                // 100.
                Assert.Equal(100, (int)(await Post(site, "ArticleAdd/" + ListType, new { channelId = channel, title = "", sortTime = "2020-01-01" }))["errorCode"]);
                Assert.Equal(100, (int)(await Post(site, "ArticleAdd/" + ListType, new { title = "无分类" + name, sortTime = "2020-01-01" }))["errorCode"]);
                // A leading slash does not make the address different: "/c/..." clashes with the
                // stored "c/...".
                Assert.Equal(1007, (int)(await Post(site, "ArticleAdd/" + ListType, new { channelId = channel, title = "重复" + name, customUrl = "/c/" + name + ".html", sortTime = "2020-01-01" }))["errorCode"]);
                // An article address equal to a channel's Url also counts as taken.
                Assert.Equal(1007, (int)(await Post(site, "ArticleAdd/" + ListType, new { channelId = channel, title = "栏目地址" + name, customUrl = channelUrl, sortTime = "2020-01-01" }))["errorCode"]);
                long other = await AddArticle(site, channel, "另一" + name);
                // Edit applies the same rule when another article tries to take the address.
                Assert.Equal(1007, (int)(await Post(site, "ArticleEdit/" + ListType, new { id = other, channelId = channel, title = "另一" + name, customUrl = "c/" + name + ".html", sortTime = "2020-01-01" }))["errorCode"]);
                // Only the two accepted articles exist, so no refused request left a row behind.
                Assert.Equal(new[] { id, other }.OrderBy(m => m), (await Ids(site, "ArticleList/" + ListType, new { channelId = channel })).OrderBy(m => m));
            }
        }

        /// <summary>
        /// 未登录：后台页面转到登录页，后台接口和下拉选择接口返回401
        /// </summary>
        [Fact]
        public async Task RequestsWithoutSignInAreRefused()
        {
            // A fresh SiteClient that has not signed in.
            using (var site = new SiteClient())
            {
                var page = await site.Get(SiteClient.AdminPath + "Article_Manager/ArticleList/" + ListType);
                // RequestMessage is the last request sent, so after the redirect its URI is the
                // login page.
                Assert.Contains("Manager/Login", page.RequestMessage.RequestUri.ToString());
                foreach (var action in new[] { "ArticleList/", "ArticleAdd/", "ArticleDelete/", "ArticlePush/" })
                {
                    // Each post carries plausible fields, so the 401 comes from the missing
                    // sign-in and not from validation.
                    Assert.Equal(401, (int)(await Post(site, action + ListType, new { id = "1", title = "x" }))["errorCode"]);
                }
                // The select API also answers with an errorCode of 401 in its JSON.
                Assert.Equal(401, (int)JObject.Parse(await site.GetString("selectapi/" + SiteClient.AdminPath + "ArticleSelectAjax?" + ListType))["errorCode"]);
            }
        }
    }
}
