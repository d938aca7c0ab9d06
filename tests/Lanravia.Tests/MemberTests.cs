/*
 * Calls member-facing web APIs for messages and favorites over HTTP through SiteClient,
 * authenticating with a seeded member's access token. It also calls admin list, view and delete
 * endpoints after SignIn. Setup rows are inserted directly through the services, and the results
 * are read back the same way to confirm what each endpoint wrote or removed. Post sends each
 * request, and AssertResult checks the success flag and errorCode of the returned ResultModel
 * together. The tests expect member 1 to exist with the token below, and site 1 to exist.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 用户留言、用户收藏：会员以种子会员的访问令牌调用前台接口，后台列表、查看、删除
    /// </summary>
    public class MemberTests
    {
        /// <summary>
        /// Sent in the AccessToken header. The tests expect it to resolve to the member with ID
        /// MemberId, because they assert that stored rows carry that UserId.
        /// </summary>
        private const string MemberToken = "member-token-1";
        private const long MemberId = 1;
        /// <summary>
        /// Makes titles and member names unique per run, so rows from earlier runs do not clash
        /// with this run's unique user names and titles.
        /// </summary>
        private static readonly string Key = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// 只允许会员留言（或按 allowDiscuss）、允许收藏的栏目中的一条显示的信息
        /// </summary>
        private static Article AddArticle(ChannelAllowDiscuss allowDiscuss = ChannelAllowDiscuss.只允许会员留言)
        {
            // Each call creates its own channel on site 1, so filters by this article's ID see
            // only rows made by the current test. Favorites are allowed through AllowGiveThumbsup,
            // and allowDiscuss selects who may leave messages.
            var channel = new Channel { WebInfoId = 1, Title = "栏目" + Key, Url = Guid.NewGuid().ToString("N") + ".html", WebInfoChannelTypeId = 3, AllowDiscuss = allowDiscuss, AllowGiveThumbsup = true };
            ChannelServices.Insert(channel);
            var article = new Article { channelId = channel.ID, title = "信息" + Key, isShow = true };
            ArticleServices.Insert(article);
            return article;
        }

        /// <summary>
        /// 另一个会员
        /// </summary>
        private static long AddOtherMember()
        {
            // A second member, distinct from MemberId. It owns rows that the token's member must
            // not delete, and it supplies an extra favorite that affects the like count.
            var member = new MemberUsers { UserName = "m" + Key, NickName = "m" + Key };
            MemberUsersServices.Insert(member);
            return member.ID;
        }

        /// <summary>
        /// POST JSON（token 不为空时带会员访问令牌），返回 ResultModel
        /// </summary>
        private static async Task<JObject> Post(SiteClient site, string path, object body = null, string token = MemberToken)
        {
            // A null body is sent as an empty JSON object, "{}". Anonymous-object property names
            // are serialized as written, such as Comment and Images.
            var request = new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(JObject.FromObject(body ?? new { }).ToString(), Encoding.UTF8, "application/json") };
            // Passing token: null sends the request as an anonymous visitor.
            if (token != null)
            {
                request.Headers.Add("AccessToken", token);
            }
            // The body is parsed whatever the HTTP status is, so error responses are also expected
            // to be ResultModel JSON. A non-JSON body makes JObject.Parse throw.
            return JObject.Parse(await (await site.Http.SendAsync(request)).Content.ReadAsStringAsync());
        }

        private static void AssertResult(bool success, int errorCode, JObject result)
        {
            // Both fields are checked in one assertion so that a failure shows the whole JSON
            // result. A missing field makes the cast throw instead.
            Assert.True(success == (bool)result["success"] && errorCode == (int)result["errorCode"], result.ToString());
        }

        /// <summary>
        /// 会员留言（记下会员昵称）后删除自己的留言；允许所有人留言时访客也可留言
        /// </summary>
        [Fact]
        public async Task MemberAddsAndDeletesMessage()
        {
            // The flow is add, check the stored row, delete as the owner, then post a null Images
            // value and a visitor message on an open channel.
            var article = AddArticle();
            using (var site = new SiteClient())
            {
                AssertResult(true, 1005, await Post(site, "api/web/addArticleUserMessage?id=" + article.ID, new { Comment = "留言" + Key, Images = "" }));
                // This article is new, so the first matching message is the one just posted.
                var message = ArticleUserMessageServices.GetAllList(1, m => m.ArticleId == article.ID)[0];
                Assert.Equal((MemberId, "留言" + Key), (message.UserId, message.Comment));
                Assert.Equal(MemberUsersServices.GetModelbyId(MemberId).NickName, message.NickName);

                // The deleting member is the author, so the delete succeeds and the row is gone.
                AssertResult(true, 5003, await Post(site, "api/web/delArticleUserMessage?id=" + message.ID));
                Assert.Null(ArticleUserMessageServices.GetModelbyId(message.ID));

                // 图片为 null 时同无图片
                AssertResult(true, 1005, await Post(site, "api/web/addArticleUserMessage?id=" + article.ID, new { Comment = "无图" + Key, Images = (string)null }));

                // 允许所有人留言的栏目：访客（无令牌）的留言也存下，UserId 为 0
                var open = AddArticle(ChannelAllowDiscuss.允许所有人留言);
                AssertResult(true, 1005, await Post(site, "api/web/addArticleUserMessage?id=" + open.ID, new { Comment = "访客" + Key }, token: null));
                var visitor = ArticleUserMessageServices.GetAllList(1, m => m.ArticleId == open.ID)[0];
                // 0L makes the tuple's type match UserId's long, so the two tuples compare as
                // equal.
                Assert.Equal((0L, "访客" + Key), (visitor.UserId, visitor.Comment));
            }
        }

        /// <summary>
        /// 会员收藏、取消收藏：信息的点赞数随收藏数（含其他会员的收藏）重新计算
        /// </summary>
        [Fact]
        public async Task MemberAddsAndRemovesFavoriteAndLikesFollow()
        {
            var article = AddArticle();
            // A favorite from another member exists before the test starts. After this member adds
            // one, likes is 1 + 1 = 2. After it is removed, likes drops back to 1. This shows that
            // likes is recounted from all favorites rather than taken from this member's favorite
            // alone.
            UserFavoriteServices.Insert(new UserFavorite { UserId = AddOtherMember(), ArticleId = article.ID });
            using (var site = new SiteClient())
            {
                AssertResult(true, 1005, await Post(site, "api/web/addUserFavorite?id=" + article.ID));
                var favorite = UserFavoriteServices.GetAllList(1, m => m.ArticleId == article.ID && m.UserId == MemberId)[0];
                // The stored favorite copies the article's title.
                Assert.Equal(article.title, favorite.Title);
                Assert.Equal(2, ArticleServices.GetModelbyId(article.ID).likes);

                AssertResult(true, 5003, await Post(site, "api/web/delUserFavorite?id=" + favorite.ID));
                Assert.Null(UserFavoriteServices.GetModelbyId(favorite.ID));
                Assert.Equal(1, ArticleServices.GetModelbyId(article.ID).likes);
            }
        }

        /// <summary>
        /// 后台：留言列表（按信息筛选）、查看、删除
        /// </summary>
        [Fact]
        public async Task AdminListsViewsAndDeletesMessages()
        {
            var article = AddArticle();
            // The message is inserted directly, so this test covers only the admin endpoints.
            var message = new ArticleUserMessage { ArticleId = article.ID, UserId = MemberId, NickName = "昵称" + Key, Comment = "留言" + Key };
            ArticleUserMessageServices.Insert(message);
            using (var site = new SiteClient())
            {
                // The admin endpoints need an admin sign-in, not the member token.
                await site.SignIn();
                var list = await Post(site, "api/admin/Article_ApiManager/ArticleUserMessageList", new { ArticleId = article.ID });
                // The ArticleId filter targets a fresh article, so total must be exactly 1 and the
                // single row must be this message.
                Assert.Equal(1, (int)list["content"]["total"]);
                Assert.Equal(message.ID, (long)list["content"]["rows"][0]["id"]);
                // 也可用 GET（无筛选）
                Assert.True((bool)JObject.Parse(await site.GetString("api/admin/Article_ApiManager/ArticleUserMessageList"))["success"]);
                Assert.Contains("留言" + Key, await site.GetString("admin/Article_Manager/ArticleUserMessageView?id=" + message.ID));

                // The admin delete takes the id as a string field and expects errorCode 0.
                AssertResult(true, 0, await Post(site, "api/admin/Article_ApiManager/ArticleUserMessageDelete", new { id = message.ID.ToString() }));
                Assert.Null(ArticleUserMessageServices.GetModelbyId(message.ID));
            }
        }

        /// <summary>
        /// 后台：收藏列表（按会员筛选）、删除
        /// </summary>
        [Fact]
        public async Task AdminListsAndDeletesFavorites()
        {
            var article = AddArticle();
            var favorite = new UserFavorite { UserId = AddOtherMember(), ArticleId = article.ID, Title = article.title };
            UserFavoriteServices.Insert(favorite);
            using (var site = new SiteClient())
            {
                await site.SignIn();
                // The filter { favorite.UserId } serializes as a UserId field. The other member is
                // new, so it owns exactly one favorite.
                var list = await Post(site, "api/admin/Article_ApiManager/UserFavoriteList", new { favorite.UserId });
                Assert.Equal(1, (int)list["content"]["total"]);
                Assert.Equal(favorite.ID, (long)list["content"]["rows"][0]["id"]);
                Assert.True((bool)JObject.Parse(await site.GetString("api/admin/Article_ApiManager/UserFavoriteList"))["success"]);

                AssertResult(true, 0, await Post(site, "api/admin/Article_ApiManager/UserFavoriteDelete", new { id = favorite.ID.ToString() }));
                Assert.Null(UserFavoriteServices.GetModelbyId(favorite.ID));
            }
        }

        /// <summary>
        /// 出错：未登录（只允许会员留言的栏目、删除、收藏）、信息不存在、删除其他会员的留言和收藏；都不写数据
        /// </summary>
        [Fact]
        public async Task MemberApisRefuseWithoutMemberMissingArticleOrOthersRecords()
        {
            // Both the message and the favorite belong to the other member. Every request below is
            // expected to fail, and the final counts show that none of them added or removed a
            // row.
            var article = AddArticle();
            long other = AddOtherMember();
            var message = new ArticleUserMessage { ArticleId = article.ID, UserId = other, Comment = "留言" + Key };
            ArticleUserMessageServices.Insert(message);
            var favorite = new UserFavorite { UserId = other, ArticleId = article.ID };
            UserFavoriteServices.Insert(favorite);
            using (var site = new SiteClient())
            {
                // The channel allows messages from members only, so an anonymous message is
                // refused.
                AssertResult(false, 1004, await Post(site, "api/web/addArticleUserMessage?id=" + article.ID, new { Comment = "留言" }, token: null));
                AssertResult(false, 401, await Post(site, "api/web/delArticleUserMessage?id=" + message.ID, token: null));
                AssertResult(false, 401, await Post(site, "api/web/addUserFavorite?id=" + article.ID, token: null));
                AssertResult(false, 401, await Post(site, "api/web/delUserFavorite?id=" + favorite.ID, token: null));

                // id=0 names no article, so both adding a message and adding a favorite fail, each
                // with its own code.
                AssertResult(false, 1001, await Post(site, "api/web/addArticleUserMessage?id=0", new { Comment = "留言" }));
                AssertResult(false, 1002, await Post(site, "api/web/addUserFavorite?id=0"));

                // The token's member is authenticated but does not own these rows, so deleting
                // them is refused.
                AssertResult(false, 5002, await Post(site, "api/web/delArticleUserMessage?id=" + message.ID));
                AssertResult(false, 5002, await Post(site, "api/web/delUserFavorite?id=" + favorite.ID));
            }
            // Each count is still exactly 1: no refused add wrote a row, and no refused delete
            // removed one.
            Assert.Equal(1, ArticleUserMessageServices.GetCount(m => m.ArticleId == article.ID));
            Assert.Equal(1, UserFavoriteServices.GetCount(m => m.ArticleId == article.ID));
        }
    }
}
