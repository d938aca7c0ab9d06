/*
 * Checks two hooks that other modules reach by reflection: site-copy handlers implementing
 * ICopyWebInfo and storage-change handlers deriving from UploadFileChange. Each test inserts rows
 * directly through the service layer. It then creates every type that
 * AssemblyHelper.GetItemClassTypes returns and calls it in-process, the way the calling modules
 * do. Finally it reads the rows back through managers and services and compares them field by
 * field. The upload test temporarily replaces the static UploadFileChange.FileUpload and restores
 * it in a finally block, because that static is shared by the whole test process.
 */
using System;
using System.IO;
using System.Linq;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 供其他模块调用的插件（站点复制、上传存储更换）：在本进程中按那些模块的方式（AssemblyHelper 查找）调用，检查写入的数据
    /// </summary>
    public class HookTests
    {
        /// <summary>
        /// The first 8 hex characters of a new GUID, fixed once per process and shared by both
        /// tests. Appending it to names and paths keeps this run's rows apart from rows left by
        /// earlier runs, so lookups by title or path only match rows this run created.
        /// </summary>
        private static readonly string Key = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// The name becomes both Name and WebPath with Key appended, so "src" gives the path "src"
        /// + Key + "/". CopyWebType and CopyWebInfoId tell the copy handlers what to copy and from
        /// which site. Callers use web.ID right after this returns, so they rely on Insert filling
        /// in the new ID.
        /// </summary>
        private static WebInfo AddWeb(string name, CopyWebType copyWebType, long copyWebInfoId = 0)
        {
            var web = new WebInfo { Name = name + Key, WebPath = name + Key + "/", status = false, CopyWebType = copyWebType, CopyWebInfoId = copyWebInfoId };
            WebInfoServices.Insert(web);
            return web;
        }

        /// <summary>
        /// A fresh GUID URL keeps every channel's Url unique. typeId defaults to 3. The upload test
        /// passes typeId 0 to get a channel that uses the generic field configuration. comment
        /// carries the HTML whose file links that test expects to be rewritten.
        /// </summary>
        private static Channel AddChannel(long webId, long parentId, string comment = "", long typeId = 3)
        {
            var channel = new Channel { WebInfoId = webId, ParentId = parentId, Title = "栏目" + Key, Url = Guid.NewGuid().ToString("N") + ".html", WebInfoChannelTypeId = typeId, Comment = comment };
            ChannelServices.Insert(channel);
            return channel;
        }

        /// <summary>
        /// 站点复制模块复制新站点：依次调用全部 ICopyWebInfo
        /// </summary>
        private static void CopyWeb(WebInfo newWebInfo, WebInfo oldWebInfo)
        {
            // Each handler is built with Activator.CreateInstance(Type), so every ICopyWebInfo
            // type needs a public parameterless constructor. Handlers run in the order
            // AssemblyHelper returns them.
            foreach (var type in AssemblyHelper.GetItemClassTypes(typeof(ICopyWebInfo)))
            {
                ((ICopyWebInfo)Activator.CreateInstance(type)).Copy(newWebInfo, oldWebInfo);
            }
        }

        /// <summary>
        /// 按模版生成网站：栏目（含上下级）、信息（自定义地址换成新站点路径）、附加信息、栏目链接、信息参数、栏目链接参数复制到新站点；只复制站组属性时不复制
        /// </summary>
        [Fact]
        public void CopyWebInfoCopiesContentAsCopyWebTypeSays()
        {
            // The source site gets one parent channel and one child channel, plus one row of each
            // content kind, so that every copy handler has something to copy.
            var oldWeb = AddWeb("src", CopyWebType.不复制);
            var parent = AddChannel(oldWeb.ID, 0);
            var child = AddChannel(oldWeb.ID, parent.ID);
            // Called after the channels are inserted directly through ChannelServices and before
            // anything reads them through ChannelManager.
            ChannelManager.Reset(oldWeb.ID);
            // customUrl begins with the old site's path, so a correct copy swaps that prefix:
            // "src" + Key + "/a.html" should become "copy" + Key + "/a.html", which is checked
            // further down.
            ArticleServices.Insert(new Article { channelId = child.ID, title = "信息" + Key, customUrl = oldWeb.WebPath + "a.html" });
            ArticleAboutServices.Insert(new ArticleAbout { channelId = parent.ID, title = "附加" + Key });
            ChannelLinkServices.Insert(new ChannelLink { ChannelId = parent.ID, Title = "链接" + Key });
            var paramType = new ArticleParamType { Title = "参数类型" + Key };
            ArticleParamTypeServices.Insert(paramType);
            ArticleParamServices.Insert(new ArticleParam { WebInfoId = oldWeb.ID, ArticleParamTypeId = paramType.ID, Title = "参数" + Key });
            ChannelLinkConfigServices.Insert(new ChannelLinkConfig { WebInfoID = oldWeb.ID, Name = "text1", Title = "链接参数" + Key });

            // CopyWebInfoId points at the source site; CopyWebType.CopyWeb asks for a full content
            // copy.
            var newWeb = AddWeb("copy", CopyWebType.CopyWeb, oldWeb.ID);
            CopyWeb(newWeb, oldWeb);
            // Results are ordered by ID, so channels[0] is the copy inserted first. The assertions
            // that follow expect this to be the copied parent.
            var channels = ChannelManager.GetAllList(0, m => m.WebInfoId == newWeb.ID, m => m.ID);
            Assert.Equal(2, channels.Count);
            // The copied child's ParentId must hold the new parent's ID, not the old parent's ID,
            // while the top channel keeps ParentId 0.
            Assert.Equal(new long[] { 0, channels[0].ID }, channels.Select(m => m.ParentId));
            var article = Assert.Single(ArticleManager.GetAllList(0, m => m.Channel.WebInfoId == newWeb.ID));
            Assert.Equal(channels[1].ID, article.channelId);
            Assert.Equal(newWeb.WebPath + "a.html", article.customUrl);
            Assert.Equal(channels[0].ID, Assert.Single(ArticleAboutManager.GetAllList(0, m => m.Channel.WebInfoId == newWeb.ID)).channelId);
            Assert.Equal(channels[0].ID, Assert.Single(ChannelLinkManager.GetAllList(0, m => m.Channel.WebInfoId == newWeb.ID)).ChannelId);
            // Copied parameters keep the original ArticleParamTypeId. The count on the next line
            // shows that the parameter type itself is not duplicated.
            Assert.Equal(paramType.ID, Assert.Single(ArticleParamManager.GetAllList(0, m => m.WebInfoId == newWeb.ID)).ArticleParamTypeId);
            Assert.Equal("text1", Assert.Single(ChannelLinkConfigManager.GetAllList(0, m => m.WebInfoID == newWeb.ID)).Name);
            Assert.Equal(1, ArticleParamTypeServices.GetCount(m => m.Title == paramType.Title));
            // 两个站点的同值参数：类型的参数字典仍可取
            Assert.Equal("参数" + Key, ArticleParamManager.GetDictionaryList(paramType.ID)["0"]);

            // With 复制站组属性, only site attributes are copied, so all three counts for the new site
            // must be 0.
            var attributeWeb = AddWeb("attr", CopyWebType.复制站组属性, oldWeb.ID);
            CopyWeb(attributeWeb, oldWeb);
            Assert.Equal(0, ChannelManager.GetCount(m => m.WebInfoId == attributeWeb.ID));
            Assert.Equal(0, ArticleParamManager.GetCount(m => m.WebInfoId == attributeWeb.ID));
            Assert.Equal(0, ChannelLinkConfigServices.GetCount(m => m.WebInfoID == attributeWeb.ID));
        }

        /// <summary>
        /// 新的上传存储（云存储）
        /// </summary>
        private class CloudUpload : FileUploadProvider
        {
            /// <summary>
            /// Only the root URL matters to the rewrite checked below. Save stores nothing and
            /// returns null.
            /// </summary>
            public override string Domain => "https://cdn.example.com";

            public override string GetRootUrl() => Domain + "/upload/";

            public override string Save(Stream stream, string fileName) => null;
        }

        /// <summary>
        /// 上传存储换为云存储：上传存储模块设新存储后调用全部 UploadFileChange，信息、标签、栏目链接、栏目中本地上传的文件地址改为新存储的地址，其他地址不变
        /// </summary>
        [Fact]
        public void UploadFileChangeRewritesFileUrlsToNewStorage()
        {
            // Both prefixes end in Key + "/", so a correct rewrite swaps only the storage root:
            // local + "a.jpg" must become cloud + "a.jpg".
            string local = UploadHelper.LocalUpload.GetRootUrl() + Key + "/";
            string cloud = new CloudUpload().GetRootUrl() + Key + "/";
            var web = AddWeb("file", CopyWebType.不复制);
            var channel = AddChannel(web.ID, 0, "<img src=\"" + local + "c.jpg\">");
            // 栏目类型为 0 的栏目用通用字段配置
            var genericChannel = AddChannel(web.ID, 0, "<img src=\"" + local + "g.jpg\">", 0);
            var article = new Article { channelId = channel.ID, title = "信息" + Key, image = local + "a.jpg", comment = "<p>无文件</p>" };
            ArticleServices.Insert(article);
            var tag = new ArticleTag { WebInfoId = web.ID, Title = "标签" + Key, Comment = "<p><img src=\"" + local + "t.jpg\" /></p>" };
            ArticleTagServices.Insert(tag);
            // BackgroundImage points outside local storage and must come back unchanged, as the
            // link assertion further down checks.
            var link = new ChannelLink { ChannelId = channel.ID, Title = "链接" + Key, Image = local + "l.jpg", BackgroundImage = "http://other.example.com/b.jpg", Comment = "<a href=\"" + local + "f.pdf\">f</a>" };
            ChannelLinkServices.Insert(link);

            // The new storage is set before any handler runs, as the storage module does. The
            // finally block puts the local provider back even if a handler throws, so later tests
            // are not left pointing at the fake cloud storage.
            UploadFileChange.FileUpload = new CloudUpload();
            try
            {
                foreach (var type in AssemblyHelper.GetItemClassTypes(typeof(UploadFileChange)))
                {
                    ((UploadFileChange)Activator.CreateInstance(type)).Change();
                }
            }
            finally
            {
                UploadFileChange.FileUpload = UploadHelper.LocalUpload;
            }
            // Each kind of record is re-read from the database. Plain URL fields and URLs inside
            // HTML attributes must both be rewritten, while the surrounding markup stays the same
            // character for character.
            Assert.Equal(cloud + "a.jpg", ArticleServices.GetModelbyId(article.ID).image);
            Assert.Equal("<p><img src=\"" + cloud + "t.jpg\" /></p>", ArticleTagServices.GetModelbyId(tag.ID).Comment);
            var newLink = ChannelLinkManager.GetModelbyId(link.ID);
            Assert.Equal(new[] { cloud + "l.jpg", link.BackgroundImage, "<a href=\"" + cloud + "f.pdf\">f</a>" }, new[] { newLink.Image, newLink.BackgroundImage, newLink.Comment });
            Assert.Equal("<img src=\"" + cloud + "c.jpg\">", ChannelManager.GetModelbyId(channel.ID).Comment);
            Assert.Equal("<img src=\"" + cloud + "g.jpg\">", ChannelManager.GetModelbyId(genericChannel.ID).Comment);
        }
    }
}
