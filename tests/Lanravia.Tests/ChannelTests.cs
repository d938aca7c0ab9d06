/*
 * Drives channel management through the Article_ApiManager actions. It covers top-level channels,
 * sub-channels of one type, refused deletes and moves, the nested-set columns after a move, and
 * the front-end routes that a channel's addresses create. AddChannel adds an EmptyList-type
 * channel and finds its id by scanning the ChannelList rows for the url in cell 7. NestedSet reads
 * LeftId, RightId, Leveled and Count straight from MySQL. Most tests delete what they made,
 * children before parents, because a channel that has children cannot be deleted.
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
    /// 栏目管理(树形列表、添加、修改、删除、转移、状态)与子栏目管理，以及栏目地址的前台路由
    /// </summary>
    public class ChannelTests
    {
        private const string Api = "api/" + SiteClient.AdminPath + "Article_ApiManager/";
        // 栏目类型：空列表(Web/EmptyList，详情页不查信息)
        private const string EmptyListType = "4";

        /// <summary>
        /// 与后台页面脚本相同：POST JSON，返回 ResultModel
        /// </summary>
        private static Task<JObject> Post(SiteClient site, string action, object data) => site.PostJson(Api + action, data);

        private static string Unique() => Guid.NewGuid().ToString("N").Substring(0, 10);

        /// <summary>
        /// 添加栏目表单的字段；返回新栏目的编号(按唯一的地址查)
        /// </summary>
        private static async Task<long> AddChannel(SiteClient site, long parentId, string url, string action = "ChannelAdd")
        {
            // ChildUrl is derived from url without a separator: "r-x.html" gets
            // "r-xdetail-{articleId}.html", which the route test requests as r-xdetail-7.html.
            var result = await Post(site, action, new { ParentId = parentId, Title = "栏目" + url, WebInfoChannelTypeId = EmptyListType, Url = url, IsPage = "True", ChildUrl = url.Replace(".html", "detail-{articleId}.html"), IsDisplay = "True", Status = "True" });
            Assert.True((bool)result["success"], (string)result["showMessage"]);
            // The add result is not read for an id, so ChannelList is searched for the row whose
            // cell 7 holds the url between tags. Single throws if the url is missing or appears in
            // more than one row.
            return (await Rows(site, "ChannelList", new { })).Single(r => ((string)r["cell"][7]).Contains(">" + url + "<")).Value<long>("id");
        }

        /// <summary>
        /// Asserts success and returns the rows as tokens, so callers can read both the id and the
        /// cell array.
        /// </summary>
        private static async Task<List<JToken>> Rows(SiteClient site, string action, object search)
        {
            var result = await Post(site, action, search);
            Assert.True((bool)result["success"], (string)result["showMessage"]);
            return result["content"]["rows"].ToList();
        }

        private static async Task<HttpStatusCode> Status(SiteClient site, string path) => (await site.Get(path)).StatusCode;

        /// <summary>
        /// 栏目的 LeftId、RightId、Leveled、Count
        /// </summary>
        private static long[] NestedSet(long id)
        {
            // Returns [LeftId, RightId, Leveled, Count] in that order. The Assert on Read fails
            // the test when the id has no row, and Convert.ToInt64 over GetValue accepts whatever
            // integer type each column has.
            using (var connection = new MySqlConnection(SiteClient.ConnectionString))
            using (var command = new MySqlCommand("select LeftId, RightId, Leveled, Count from channel where ID = " + id, connection))
            {
                connection.Open();
                using (var reader = command.ExecuteReader())
                {
                    Assert.True(reader.Read());
                    return Enumerable.Range(0, 4).Select(i => Convert.ToInt64(reader.GetValue(i))).ToArray();
                }
            }
        }

        /// <summary>
        /// 栏目管理：列表页和添加页(字段来自 ChannelConfig)，添加、修改、状态、删除
        /// </summary>
        [Fact]
        public async Task Channel_AddEditStatusDeleteFromTheAdminPages()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // The list page must embed the API address its script posts to.
                Assert.Contains("Article_ApiManager/ChannelList", await site.GetString(SiteClient.AdminPath + "Article_Manager/ChannelList"));
                var url = "ch-" + Unique() + ".html";
                long id = await AddChannel(site, 0, url);

                // lid preselects the given channel as the parent option. The form must also offer
                // the Url, IsPage and ChildUrl fields and the EmptyList type.
                var form = await site.GetString(SiteClient.AdminPath + "Article_Manager/ChannelAdd?lid=" + id);
                foreach (var field in new[] { "name=\"Url\"", "name=\"IsPage\"", "name=\"ChildUrl\"", "<option value=\"" + EmptyListType + "\">", "<option value=\"" + id + "\" selected>" })
                {
                    Assert.Contains(field, form);
                }

                // The edit renames the channel and turns paging off; the status is then switched
                // off by a separate call.
                var edited = await Post(site, "ChannelEdit", new { id, ParentId = 0, Title = "改" + url, WebInfoChannelTypeId = EmptyListType, Url = url, IsPage = "False", ChildUrl = "", IsDisplay = "True", Status = "True" });
                Assert.True((bool)edited["success"], (string)edited["showMessage"]);
                Assert.True((bool)(await Post(site, "ChannelStatus", new { id, status = false }))["success"]);
                // The title search finds the renamed row. Cell 1 must end with the new title
                // (anything before it is not checked), and cell 16 holds the status, which is now
                // false.
                var row = (await Rows(site, "ChannelList", new { Title = "改" + url })).Single();
                Assert.EndsWith("改" + url, (string)row["cell"][1]);
                Assert.False((bool)row["cell"][16]);

                Assert.True((bool)(await Post(site, "ChannelDelete", new { id = id.ToString() }))["success"]);
                // The renamed title still contains the url as a substring, so an empty result for
                // this search shows that the row is gone.
                Assert.Empty(await Rows(site, "ChannelList", new { Title = url }));
            }
        }

        /// <summary>
        /// 子栏目管理：某类型栏目下的子栏目列表、添加、修改、删除
        /// </summary>
        [Fact]
        public async Task SubChannel_ListAddEditDelete()
        {
            using (var site = await SiteClient.SignedIn())
            {
                long parent = await AddChannel(site, 0, "sub-parent-" + Unique() + ".html");
                var url = "sub-" + Unique() + ".html";
                // The sub-channel route carries the parent's type (4), and the parent was added
                // with that type.
                var added = await Post(site, "ChannelSubAdd/" + EmptyListType, new { ParentId = parent, Title = "子" + url, WebInfoChannelTypeId = EmptyListType, Url = url, IsPage = "False", IsDisplay = "True", Status = "True" });
                Assert.True((bool)added["success"], (string)added["showMessage"]);
                // The sub-list filtered by ParentId must show only the new child.
                long id = (await Rows(site, "ChannelSubList/" + EmptyListType, new { ParentId = parent })).Single().Value<long>("id");

                var edited = await Post(site, "ChannelSubEdit/" + EmptyListType, new { id, ParentId = parent, Title = "改" + url, WebInfoChannelTypeId = EmptyListType, Url = url, IsPage = "False", IsDisplay = "True", Status = "True" });
                Assert.True((bool)edited["success"], (string)edited["showMessage"]);
                // Cell 2 of a sub-list row is the title.
                Assert.Equal("改" + url, (string)(await Rows(site, "ChannelSubList/" + EmptyListType, new { ParentId = parent })).Single()["cell"][2]);

                var deleted = await Post(site, "ChannelSubDelete/" + EmptyListType, new { id = id.ToString() });
                Assert.True((bool)deleted["success"], (string)deleted["showMessage"]);
                Assert.Empty(await Rows(site, "ChannelSubList/" + EmptyListType, new { ParentId = parent }));
                // The parent can be deleted only now that its child is gone.
                Assert.True((bool)(await Post(site, "ChannelDelete", new { id = parent.ToString() }))["success"]);
            }
        }

        /// <summary>
        /// 有子栏目的栏目不可删除；栏目不可转移到自身或子栏目下(转移和修改上级)；子栏目不可移到其他类型的栏目下
        /// </summary>
        [Fact]
        public async Task ChannelDeleteAndParentChangeAreRefused()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var url = "p-" + Unique() + ".html";
                long parent = await AddChannel(site, 0, url);
                long child = await AddChannel(site, parent, "c-" + Unique() + ".html");

                // 4002: a channel that has a child cannot be deleted.
                Assert.Equal(4002, (int)(await Post(site, "ChannelDelete", new { id = parent.ToString() }))["errorCode"]);
                // ChannelChange refuses with 5001 both a move under the channel's own child and a
                // move under itself.
                Assert.Equal(5001, (int)(await Post(site, "ChannelChange", new { channelId = parent, newchannelId = child }))["errorCode"]);
                Assert.Equal(5001, (int)(await Post(site, "ChannelChange", new { channelId = parent, newchannelId = parent }))["errorCode"]);
                // Setting ParentId to the child through ChannelEdit is the same loop by another
                // action, and it gets 2001.
                Assert.Equal(2001, (int)(await Post(site, "ChannelEdit", new { id = parent, ParentId = child, Title = url, WebInfoChannelTypeId = EmptyListType, Url = url, IsPage = "False", IsDisplay = "True", Status = "True" }))["errorCode"]);
                // 子栏目只能在当前类型的栏目下
                Assert.Equal(2101, (int)(await Post(site, "ChannelSubEdit/3", new { id = child, ParentId = parent, Title = url, WebInfoChannelTypeId = EmptyListType, Url = url, IsPage = "False", IsDisplay = "True", Status = "True" }))["errorCode"]);

                // After all the refusals, the parent is still the single match for its url.
                Assert.Equal(new long[] { parent }, (await Rows(site, "ChannelList", new { Title = url })).Select(r => r.Value<long>("id")));
                // The child is deleted first and then the parent, the order the 4002 rule
                // requires.
                Assert.True((bool)(await Post(site, "ChannelDelete", new { id = child.ToString() }))["success"]);
                Assert.True((bool)(await Post(site, "ChannelDelete", new { id = parent.ToString() }))["success"]);
            }
        }

        /// <summary>
        /// 转移后重算左右值：新上级的子树包住被转移的栏目及其子栏目，层级加深
        /// </summary>
        [Fact]
        public async Task ChannelChangeRecomputesTheNestedSet()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // a and b start at top level with c under a; a is then moved under b.
                long a = await AddChannel(site, 0, "a-" + Unique() + ".html");
                long c = await AddChannel(site, a, "c-" + Unique() + ".html");
                long b = await AddChannel(site, 0, "b-" + Unique() + ".html");

                var result = await Post(site, "ChannelChange", new { channelId = a, newchannelId = b });
                Assert.True((bool)result["success"], (string)result["showMessage"]);
                long[] na = NestedSet(a), nb = NestedSet(b), nc = NestedSet(c);
                // The intervals nest b around a around c. If b's LeftId is L, then a spans L+1 to
                // L+4, c spans L+2 to L+3, and b ends at L+5.
                Assert.True(nb[0] < na[0] && na[0] < nc[0] && nc[0] < nc[1] && nc[1] < na[1] && na[1] < nb[1]);
                // Right minus left equals twice the number of descendants plus one: b is 5 with
                // two descendants, a is 3 with one, and c is 1 as a leaf.
                Assert.Equal(new long[] { 5, 3, 1 }, new[] { nb[1] - nb[0], na[1] - na[0], nc[1] - nc[0] });
                // Leveled is 1 for a top-level channel and grows by one for each step down.
                Assert.Equal(new long[] { 1, 2, 3 }, new[] { nb[2], na[2], nc[2] });
                // Count is the number of descendants: 2, 1 and 0.
                Assert.Equal(new long[] { 2, 1, 0 }, new[] { nb[3], na[3], nc[3] });
                // ChannelList lists these three in left-value order, parent before child: b, a, c.
                Assert.Equal(new[] { b, a, c }, (await Rows(site, "ChannelList", new { })).Select(r => r.Value<long>("id")).Where(new[] { a, b, c }.Contains));

                // The leaf is deleted first, so no channel still has children when its turn comes.
                foreach (var id in new[] { c, a, b })
                {
                    Assert.True((bool)(await Post(site, "ChannelDelete", new { id = id.ToString() }))["success"]);
                }
            }
        }

        /// <summary>
        /// 栏目地址、分页地址、详情地址是前台路由；改地址后旧地址404；删除后404
        /// </summary>
        [Fact]
        public async Task ChannelUrlsAreRoutesAfterAddEditAndDelete()
        {
            using (var site = await SiteClient.SignedIn())
            {
                var name = "r-" + Unique();
                // The address must not route before the channel exists.
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, name + ".html"));
                long id = await AddChannel(site, 0, name + ".html");
                // The channel page, page 2 ("-2") and a detail page built from the ChildUrl
                // pattern with an arbitrary article id of 7 must all route.
                foreach (var path in new[] { name + ".html", name + "-2.html", name + "detail-7.html" })
                {
                    Assert.NotEqual(HttpStatusCode.NotFound, await Status(site, path));
                }

                // A new Url, with paging off and ChildUrl cleared.
                var edited = await Post(site, "ChannelEdit", new { id, ParentId = 0, Title = name, WebInfoChannelTypeId = EmptyListType, Url = name + "-new.html", IsPage = "False", ChildUrl = "", IsDisplay = "True", Status = "True" });
                Assert.True((bool)edited["success"], (string)edited["showMessage"]);
                // The old channel address and its old detail pattern both stop routing, while the
                // new address routes.
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, name + ".html"));
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, name + "detail-7.html"));
                Assert.NotEqual(HttpStatusCode.NotFound, await Status(site, name + "-new.html"));

                Assert.True((bool)(await Post(site, "ChannelDelete", new { id = id.ToString() }))["success"]);
                // Deletion removes the remaining route.
                Assert.Equal(HttpStatusCode.NotFound, await Status(site, name + "-new.html"));
            }
        }
    }
}
