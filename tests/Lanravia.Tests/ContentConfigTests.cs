/*
 * Drives the admin content-configuration API the way the page scripts do, through a signed-in
 * SiteClient. The areas covered are tags, keywords, parameter types and their params, about texts
 * and their fields, and channel links and their fields. Each test adds records whose titles carry
 * the per-run Key, then finds each new ID by searching a list endpoint by title. It then edits,
 * moves, copies or deletes those records and checks the effect through further list calls or the
 * rendered admin form. Api builds the Article_ApiManager URL under the admin path and returns the
 * result JSON, and Rows takes the grid rows from list responses. The keyword-linking test skips
 * HTTP and calls ArticleKeyWordManager with a seeded cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 后台：标签、关键词、信息参数及类型、附加信息及其字段、栏目链接及其字段
    /// </summary>
    public class ContentConfigTests
    {
        /// <summary>
        /// Eight hex characters from a fresh GUID, fixed while the test class is loaded. Every
        /// title built from it is specific to this run, so a Single() on a title search finds only
        /// the row this run made.
        /// </summary>
        private static readonly string Key = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// 后台接口（与页面脚本相同：POST JSON），返回 ResultModel
        /// </summary>
        private static Task<JObject> Api(SiteClient site, string action, object body) => site.PostJson("api/" + SiteClient.AdminPath + "Article_ApiManager/" + action, body);

        /// <summary>
        /// A list response carries content.rows, where each row has an "id" and a "cell" array.
        /// Tests read columns from that array by zero-based index.
        /// </summary>
        private static async Task<JArray> Rows(SiteClient site, string action, object body) => (JArray)(await Api(site, action, body))["content"]["rows"];

        /// <summary>
        /// 建一个栏目，返回其ID
        /// </summary>
        private static async Task<long> AddChannel(SiteClient site, long typeId, string title)
        {
            // Adds a top-level channel (ParentId 0) of the given channel type. Its list and detail
            // URL patterns are derived from the title.
            Assert.True((bool)(await Api(site, "ChannelAdd", new { Title = title, ParentId = 0, WebInfoChannelTypeId = typeId, Url = title + ".html", ChildUrl = title + "-{articleId}.html", Status = true, IsDisplay = true }))["success"]);
            // The add response carries no ID, so the channel is found again by title. Single()
            // fails the test unless exactly one channel matches.
            return (long)(await Rows(site, "ChannelList", new { Title = title })).Single()["id"];
        }

        /// <summary>
        /// Same lookup as for channels. The tag title must match exactly one row.
        /// </summary>
        private static async Task<long> TagId(SiteClient site, string title) => (long)(await Rows(site, "ArticleTagList", new { Title = title })).Single()["id"];

        [Fact]
        public async Task TagsAreListedSearchedPagedEditedDeletedAndCounted()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // Three tags share the prefix "tag"+Key, so one title search matches all of them.
                foreach (var n in new[] { "a", "b", "c" })
                {
                    Assert.True((bool)(await Api(site, "ArticleTagAdd", new { Title = "tag" + Key + n, IsShow = true }))["success"]);
                }
                // With rp 2 as the page size and 3 matches, page 2 holds the single leftover row
                // (3 − 2 = 1) while total still reports all 3.
                var page2 = await Api(site, "ArticleTagList", new { Title = "tag" + Key, page = 2, rp = 2 });
                Assert.Equal(3, (int)page2["content"]["total"]);
                Assert.Single((JArray)page2["content"]["rows"]);
                long id = await TagId(site, "tag" + Key + "a");
                // Renames tag "a" to "x" and keeps its ID. The later steps track it by that ID and
                // the new title.
                Assert.True((bool)(await Api(site, "ArticleTagEdit", new { id, Title = "tag" + Key + "x", IsShow = true }))["success"]);

                // 信息的标签计入标签的关联数（列“关联”为第5列）
                long channelId = await AddChannel(site, 3, "tagch" + Key);
                // Tags is a comma-separated list of tag IDs, here the renamed tag and tag "b". The
                // "/3" suffix selects the channel type of the channel made just above.
                Assert.True((bool)(await Api(site, "ArticleAdd/3", new { channelId, title = "art" + Key, sortTime = "2026-01-01", Tags = id + "," + await TagId(site, "tag" + Key + "b") }))["success"]);
                // The renamed tag is used by one article, so its count is 1. The count is read
                // straight after the add, with no separate recount call.
                Assert.Equal(1, (int)(await Rows(site, "ArticleTagList", new { Title = "tag" + Key + "x" })).Single()["cell"][4]);

                // Delete takes the ID as a string, the same field that carries comma-joined IDs in
                // the multi-row deletes below.
                Assert.True((bool)(await Api(site, "ArticleTagDelete", new { id = id.ToString() }))["success"]);
                Assert.Empty(await Rows(site, "ArticleTagList", new { Title = "tag" + Key + "x" }));
            }
        }

        [Fact]
        public async Task KeyWordsAreListedEditedAndDeleted()
        {
            using (var site = await SiteClient.SignedIn())
            {
                Assert.True((bool)(await Api(site, "ArticleKeyWordAdd", new { Title = "kw" + Key, IsShow = true, Url = "http://example.com/kw" }))["success"]);
                long id = (long)(await Rows(site, "ArticleKeyWordList", new { Title = "kw" + Key })).Single()["id"];
                // Renames the keyword and hides it. The next lookup must now combine the title
                // search with IsShow = false.
                Assert.True((bool)(await Api(site, "ArticleKeyWordEdit", new { id, Title = "kw" + Key + "x", IsShow = false, Url = "http://example.com/x" }))["success"]);
                // The search text "kw"+Key still finds the renamed "kw"+Key+"x", so the title
                // filter matches a prefix or substring. cell[1] holds the title.
                var row = (await Rows(site, "ArticleKeyWordList", new { Title = "kw" + Key, IsShow = false })).Single();
                Assert.Equal("kw" + Key + "x", (string)row["cell"][1]);
                Assert.True((bool)(await Api(site, "ArticleKeyWordDelete", new { id = id.ToString() }))["success"]);
                // The same prefix search now returns nothing, which shows the renamed row itself
                // was deleted.
                Assert.Empty(await Rows(site, "ArticleKeyWordList", new { Title = "kw" + Key }));
            }
        }

        [Fact]
        public async Task ParamTypeCountFollowsItsParams()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // Adds a parameter type and returns its ID by searching for its exact title.
                async Task<long> addType(string title)
                {
                    Assert.True((bool)(await Api(site, "ArticleParamTypeAdd", new { Title = title }))["success"]);
                    return (long)(await Rows(site, "ArticleParamTypeList", new { Title = title })).Single()["id"];
                }
                // Lists every parameter type with an empty filter and picks the row by ID. cell[2]
                // is the number of params under that type.
                async Task<int> count(long typeId) => (int)(await Rows(site, "ArticleParamTypeList", new { })).Single(m => (long)m["id"] == typeId)["cell"][2];
                long type1 = await addType("pt" + Key + "1"), type2 = await addType("pt" + Key + "2");
                foreach (var value in new[] { 1, 2 })
                {
                    // Values 1 and 2 differ, because a repeated Value under one type is refused
                    // (see DuplicateNamesAreRefused).
                    Assert.True((bool)(await Api(site, "ArticleParamAdd", new { ArticleParamTypeId = type1, Title = "p" + value, Image = "/p.png", Theme = "#fff", Value = value }))["success"]);
                }
                Assert.Equal(2, await count(type1));

                // 修改时唯一值不可改（页面不提交），参数移到另一类型
                long paramId = (long)(await Rows(site, "ArticleParamList", new { ArticleParamTypeId = type1, title = "p1" })).Single()["id"];
                // Moves the param to type2. No Value is sent, so the count check below is the only
                // thing tested here.
                Assert.True((bool)(await Api(site, "ArticleParamEdit", new { id = paramId, ArticleParamTypeId = type2, Title = "p1x", Image = "/p.png", Theme = "#000" }))["success"]);
                // The count follows the move: type1 drops from 2 to 1 and type2 rises from 0 to 1.
                Assert.Equal(1, await count(type1));
                Assert.Equal(1, await count(type2));
                Assert.True((bool)(await Api(site, "ArticleParamDelete", new { id = paramId.ToString() }))["success"]);
                Assert.Equal(0, await count(type2));

                Assert.True((bool)(await Api(site, "ArticleParamTypeEdit", new { id = type2, Title = "pt" + Key + "3" }))["success"]);
                // Both types are deleted in one call with comma-joined IDs. The renamed type2
                // ("pt"+Key+"3") still shares the prefix, so the empty search below covers it.
                Assert.True((bool)(await Api(site, "ArticleParamTypeDelete", new { id = type1 + "," + type2 }))["success"]);
                Assert.Empty(await Rows(site, "ArticleParamTypeList", new { Title = "pt" + Key }));
            }
        }

        [Fact]
        public async Task AboutTextsAreAddedEditedReorderedAndDeleted()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // 文案类型(2)的字段由 WebInfoChannelTypeSubscriber 在种子载入时写入
                var html = await site.GetString(SiteClient.AdminPath + "Article_Manager/ArticleAboutAdd/2");
                // The add form for channel type 2 must render inputs for the four seeded fields
                // before any about text is posted.
                Assert.All(new[] { "channelId", "title", "sortTime", "comment" }, name => Assert.Contains("name=\"" + name + "\"", html));

                long channelId = await AddChannel(site, 2, "aboutch" + Key);
                foreach (var day in new[] { "01", "02" })
                {
                    // Two about texts with sort times one day apart.
                    Assert.True((bool)(await Api(site, "ArticleAboutAdd/2", new { channelId, title = "about" + day, isShow = true, sortTime = "2026-01-" + day }))["success"]);
                }
                // Titles in list order for this channel. cell[2] is the title column.
                async Task<string[]> titles() => (await Rows(site, "ArticleAboutList/2", new { channelId })).Select(m => (string)m["cell"][2]).ToArray();
                // The later sort time comes first, so the default order is newest first.
                Assert.Equal(new[] { "about02", "about01" }, await titles());

                long id = (long)(await Rows(site, "ArticleAboutList/2", new { channelId, title = "about01" })).Single()["id"];
                // move = true puts about01 ahead of about02 even though neither sort time changed.
                Assert.True((bool)(await Api(site, "ArticleAboutMove/2", new { id, move = true, channelId }))["success"]);
                Assert.Equal(new[] { "about01", "about02" }, await titles());
                Assert.True((bool)(await Api(site, "ArticleAboutEdit/2", new { id, channelId, title = "about01x", isShow = true, sortTime = "2026-01-03" }))["success"]);
                Assert.True((bool)(await Api(site, "ArticleAboutDelete/2", new { id = id.ToString() }))["success"]);
                // Only about02 is left, so the delete hit the renamed row by ID.
                Assert.Equal(new[] { "about02" }, await titles());
            }
        }

        [Fact]
        public async Task ChannelLinksAreAddedEditedCopiedSwitchedAndDeleted()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // 链接表单的字段由本站的栏目链接参数决定（已有同名字段时拒绝，已配置即可）
                await Api(site, "ChannelLinkConfigAdd", new { Title = "所属栏目", Name = "ChannelId", DoNetControl = "Select", Pid = 1, Param = "Lanravia.BLL.ChannelLinkManager.GetChannelList({webId})", IsDisplay = true, FormValidType = "Number", MinLength = "1", ValidList = "无" });
                await Api(site, "ChannelLinkConfigAdd", new { Title = "名称", Name = "Title", DoNetControl = "TextBox", Pid = 2, IsDisplay = true, FormValidType = "String", MinLength = "1", MaxLength = "100", ValidList = "无" });

                long channelId = await AddChannel(site, 3, "linkch" + Key);
                Assert.True((bool)(await Api(site, "ChannelLinkAdd", new { ChannelId = channelId, Title = "link" + Key }))["success"]);
                // The link is found by its channel, which has exactly one link at this point.
                long id = (long)(await Rows(site, "ChannelLinkList", new { ChannelId = channelId })).Single()["id"];
                Assert.True((bool)(await Api(site, "ChannelLinkEdit", new { id, ChannelId = channelId, Title = "link" + Key + "x" }))["success"]);
                // 另一站点的链接不可修改
                var otherWeb = new WebInfo { Name = "other" + Key, WebPath = "other" + Key + "/" };
                // The second site, its channel and its link are written through the data services,
                // not the API. Insert fills in each object's ID, which the next line reads.
                WebInfoServices.Insert(otherWeb);
                var otherChannel = new Channel { WebInfoId = otherWeb.ID, Title = "other" + Key, Url = "other" + Key + ".html", WebInfoChannelTypeId = 3 };
                ChannelServices.Insert(otherChannel);
                var otherLink = new ChannelLink { ChannelId = otherChannel.ID, Title = "other" + Key };
                ChannelLinkServices.Insert(otherLink);
                // The signed-in admin works on its own site. An edit aimed at the other site's
                // link ID must come back with error code 2002.
                Assert.Equal(2002, (int)(await Api(site, "ChannelLinkEdit", new { id = otherLink.ID, ChannelId = channelId, Title = "link" + Key + "y" }))["errorCode"]);
                var stored = ChannelLinkServices.GetModelbyId(otherLink.ID);
                // Title and ChannelId are compared as one tuple, showing that neither was changed
                // by the refused edit.
                Assert.Equal(("other" + Key, otherChannel.ID), (stored.Title, stored.ChannelId));
                Assert.True((bool)(await Api(site, "ChannelLinkStatus", new { id, status = true }))["success"]);
                // Copying adds a second link under the same channel with the same title, so two
                // rows with the "x" title are expected below.
                Assert.True((bool)(await Api(site, "ChannelLinkCopy", new { id = id.ToString() }))["success"]);
                var rows = await Rows(site, "ChannelLinkList", new { ChannelId = channelId });
                Assert.Equal(2, rows.Count);
                Assert.All(rows, m => Assert.Equal("link" + Key + "x", (string)m["cell"][2]));
                // Both rows are deleted in one call by joining their IDs with commas.
                Assert.True((bool)(await Api(site, "ChannelLinkDelete", new { id = string.Join(",", rows.Select(m => (long)m["id"])) }))["success"]);
                Assert.Empty(await Rows(site, "ChannelLinkList", new { ChannelId = channelId }));
            }
        }

        /// <summary>
        /// 同名拒绝：标签（添加、改名）、关键词、参数类型、同类型下的参数唯一值、文案字段、链接字段
        /// </summary>
        [Fact]
        public async Task DuplicateNamesAreRefused()
        {
            using (var site = await SiteClient.SignedIn())
            {
                // Asserts the call failed and returns its error code, so each line below checks
                // one refusal.
                async Task<int> refused(string action, object body)
                {
                    var result = await Api(site, action, body);
                    Assert.False((bool)result["success"]);
                    return (int)result["errorCode"];
                }
                // Results of these setup adds are not checked. On a shared database they only need
                // the titles to exist.
                await Api(site, "ArticleTagAdd", new { Title = "dup" + Key, IsShow = true });
                await Api(site, "ArticleTagAdd", new { Title = "dup" + Key + "2", IsShow = true });
                // A second add with the same title gives 1001. Renaming another tag to that title
                // gives 2001, a different code on the edit path.
                Assert.Equal(1001, await refused("ArticleTagAdd", new { Title = "dup" + Key, IsShow = true }));
                Assert.Equal(2001, await refused("ArticleTagEdit", new { id = await TagId(site, "dup" + Key + "2"), Title = "dup" + Key, IsShow = true }));

                await Api(site, "ArticleKeyWordAdd", new { Title = "dup" + Key, IsShow = true, Url = "http://example.com/" });
                // Refused even with a different Url, so keyword uniqueness depends on the title
                // alone.
                Assert.Equal(1001, await refused("ArticleKeyWordAdd", new { Title = "dup" + Key, IsShow = true, Url = "http://example.com/2" }));

                await Api(site, "ArticleParamTypeAdd", new { Title = "dup" + Key });
                Assert.Equal(1001, await refused("ArticleParamTypeAdd", new { Title = "dup" + Key }));
                long typeId = (long)(await Rows(site, "ArticleParamTypeList", new { Title = "dup" + Key })).Single()["id"];
                await Api(site, "ArticleParamAdd", new { ArticleParamTypeId = typeId, Title = "v", Image = "/p.png", Theme = "#fff", Value = 7 });
                // The title "v2" differs but Value 7 repeats under the same type. This shows a
                // param is unique by Value within its type.
                Assert.Equal(1001, await refused("ArticleParamAdd", new { ArticleParamTypeId = typeId, Title = "v2", Image = "/p.png", Theme = "#fff", Value = 7 }));

                // "title" is already a seeded field of about type 2, so adding another field with
                // that Name gives 10003.
                Assert.Equal(10003, await refused("ArticleAboutConfigAdd", new { WebInfoChannelTypeId = 2, Title = "标题", Name = "title", DoNetControl = "TextBox", Pid = 1, FormValidType = "String", ValidList = "无" }));
                await Api(site, "ChannelLinkConfigAdd", new { Title = "名称", Name = "Title", DoNetControl = "TextBox", Pid = 2, IsDisplay = true, FormValidType = "String", MinLength = "1", MaxLength = "100", ValidList = "无" });
                // Title and Pid differ from the line above, but Name "Title" repeats. This shows
                // link fields are unique by Name.
                Assert.Equal(10003, await refused("ChannelLinkConfigAdd", new { Title = "名称2", Name = "Title", DoNetControl = "TextBox", Pid = 3, FormValidType = "String", ValidList = "无" }));
            }
        }

        /// <summary>
        /// 站点关键词在正文中加链接：每个关键词只链接第一次出现，已在链接内的不再链接
        /// </summary>
        [Fact]
        public void KeyWordIsLinkedOnceAndNotInsideALink()
        {
            // A random web ID, so the cache key built from it belongs to this test alone.
            long webId = 900000000 + new Random().Next(1000000);
            // Seeds the keyword-to-URL map for this web ID in the cache. ReplaceKeyWord reads
            // these three keywords without any database rows.
            CacheHelper.Set("ArticleKeyWord_GetCacheListbyWebId_" + webId, new Dictionary<string, string> { { "Lanravia CMS", "/cms" }, { "CMS", "/c" }, { "MariaDB", "/db" } });

            // The input has a two-word keyword that contains the short keyword, the third keyword
            // once as plain text and once inside an anchor, and then two plain occurrences of the
            // short keyword.
            string html = ArticleKeyWordManager.ReplaceKeyWord(webId, "<p>Lanravia CMS runs on MariaDB; <a href=\"/x\">see MariaDB</a>. CMS and CMS.</p>");

            // The two-word phrase is linked whole, and the short keyword inside it is not linked
            // there. The short keyword's one link goes to its first plain occurrence, and its
            // second occurrence stays plain. The anchored copy of the third keyword is left as it
            // was, and every added link gets target="_blank".
            Assert.Equal("<p><a href=\"/cms\" target=\"_blank\">Lanravia CMS</a> runs on <a href=\"/db\" target=\"_blank\">MariaDB</a>; <a href=\"/x\">see MariaDB</a>. "
                + "<a href=\"/c\" target=\"_blank\">CMS</a> and CMS.</p>", html);
            // An upper-case anchor tag also counts as a link. The occurrence inside it is skipped,
            // and the following plain occurrence gets the link.
            Assert.Equal("<A HREF=\"/x\">MariaDB</A> <a href=\"/db\" target=\"_blank\">MariaDB</a>", ArticleKeyWordManager.ReplaceKeyWord(webId, "<A HREF=\"/x\">MariaDB</A> MariaDB"));
            // 标签属性中的关键词不加链接
            Assert.Equal("<img alt=\"MariaDB\"> <a href=\"/db\" target=\"_blank\">MariaDB</a>", ArticleKeyWordManager.ReplaceKeyWord(webId, "<img alt=\"MariaDB\"> MariaDB"));
        }

        /// <summary>
        /// 字段配置改变表单：新加的必填字段出现在表单中并被检查，删除后消失（文案字段、链接字段）
        /// </summary>
        [Fact]
        public async Task FieldConfigChangesTheForm()
        {
            using (var site = await SiteClient.SignedIn())
            {
                long channelId = await AddChannel(site, 2, "cfgch" + Key);
                // The same about body is posted twice: it is refused while the extra field is
                // required and accepted once that field is removed.
                var about = new { channelId, title = "cfg" + Key, isShow = true, sortTime = "2026-01-01" };
                // MinLength 1 makes text8 required. LengthError carries the Key so the check below
                // knows this exact message came back.
                Assert.True((bool)(await Api(site, "ArticleAboutConfigAdd", new { WebInfoChannelTypeId = 2, Title = "英文名", Name = "text8", DoNetControl = "TextBox", Pid = 250, IsDisplay = true, FormValidType = "String", MinLength = "1", MaxLength = "20", LengthError = "英文名" + Key, ValidList = "无" }))["success"]);
                long configId = (long)(await Rows(site, "ArticleAboutConfigList", new { WebInfoChannelTypeId = 2, Name = "text8" })).Single()["id"];
                // The finally block deletes the field even if an assertion fails. Otherwise every
                // later type-2 about add without text8 would fail the length check.
                try
                {
                    Assert.Contains("name=\"text8\"", await site.GetString(SiteClient.AdminPath + "Article_Manager/ArticleAboutAdd/2"));
                    // The body has no text8, so the add is refused with the configured LengthError
                    // as its message.
                    Assert.Equal("英文名" + Key, (string)(await Api(site, "ArticleAboutAdd/2", about))["showMessage"]);
                }
                finally
                {
                    Assert.True((bool)(await Api(site, "ArticleAboutConfigDelete", new { id = configId.ToString() }))["success"]);
                }
                Assert.DoesNotContain("name=\"text8\"", await site.GetString(SiteClient.AdminPath + "Article_Manager/ArticleAboutAdd/2"));
                // With the field gone, the identical body now succeeds.
                Assert.True((bool)(await Api(site, "ArticleAboutAdd/2", about))["success"]);

                // Makes sure the ChannelId link field exists. The result is ignored because an
                // earlier run or test may already have added it.
                await Api(site, "ChannelLinkConfigAdd", new { Title = "所属栏目", Name = "ChannelId", DoNetControl = "Select", Pid = 1, IsDisplay = true, FormValidType = "Number", MinLength = "1", ValidList = "无" });
                var link = new { ChannelId = channelId, Title = "cfg" + Key };
                // Adds a required text10 link field. The link body above does not include it.
                Assert.True((bool)(await Api(site, "ChannelLinkConfigAdd", new { Title = "说明", Name = "text10", DoNetControl = "TextBox", Pid = 9, IsDisplay = true, FormValidType = "String", MinLength = "1", MaxLength = "50", LengthError = "说明" + Key, ValidList = "无" }))["success"]);
                long linkConfigId = (long)(await Rows(site, "ChannelLinkConfigList", new { Name = "text10" })).Single()["id"];
                try
                {
                    Assert.Contains("name=\"text10\"", await site.GetString(SiteClient.AdminPath + "Article_Manager/ChannelLinkAdd"));
                    Assert.Equal("说明" + Key, (string)(await Api(site, "ChannelLinkAdd", link))["showMessage"]);
                }
                finally
                {
                    // Removed in finally for the same reason as text8: a leftover required field
                    // would make later link adds fail.
                    Assert.True((bool)(await Api(site, "ChannelLinkConfigDelete", new { id = linkConfigId.ToString() }))["success"]);
                }
                Assert.DoesNotContain("name=\"text10\"", await site.GetString(SiteClient.AdminPath + "Article_Manager/ChannelLinkAdd"));
            }
        }
    }
}
