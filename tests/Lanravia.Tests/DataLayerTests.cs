/*
 * Calls the data services and managers directly, with no HTTP, against the database named in the
 * test configuration. The tests check that every table in the Entity Framework store model exists,
 * and cover ArticleServices insert, load, update, paging, counting, click updates and deletes.
 * They also cover the next-record lookups in ArticleManager and ArticleAboutManager, and the tag
 * usage count and Excel merge in ArticleTagServices. NewChannel attaches test channels to the
 * first site returned by WebInfoServices. ArticleServicesReadAndWrite and
 * ArticleTagCountAndExcelMerge remove their channel in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Models;
using Lanravia.MySystemData;
using Xunit;

namespace Lanravia.Tests
{
    /// <summary>
    /// 数据层：经第一次提交的数据服务读写 run.sh 启动的 MariaDB（连接字符串为测试的 App.config，端口由 run.sh 改写）
    /// </summary>
    public class DataLayerTests
    {
        /// <summary>
        /// Uses the first site from GetAllList(1). Insert must return a positive value and fills in
        /// channel.ID, which callers use as the foreign key.
        /// </summary>
        private static Channel NewChannel(string title)
        {
            var channel = new Channel { WebInfoId = WebInfoServices.GetAllList(1)[0].ID, Title = title };
            Assert.True(ChannelServices.Insert(channel) > 0);
            return channel;
        }

        /// <summary>
        /// 启动后模型中的每个表都在数据库中
        /// </summary>
        [Fact]
        public void EveryMappedTableExists()
        {
            using (var context = new MySystemDataContext())
            {
                // Reads the storage-side (SSpace) entity sets of the model, using the table name
                // when one is mapped and the set name otherwise.
                var mapped = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace.GetItems<EntityContainer>(DataSpace.SSpace).Single().EntitySets.Select(s => s.Table ?? s.Name).ToList();
                // Lists the tables of the database the connection currently uses.
                var tables = context.Database.SqlQuery<string>("select table_name from information_schema.tables where table_schema = database()").ToList();
                // This guard makes sure the mapping was actually read, so the next check cannot
                // pass on an empty list.
                Assert.Contains("article", mapped);
                // Every mapped table must exist, while extra tables in the database are allowed.
                Assert.Empty(mapped.Except(tables));
            }
        }

        /// <summary>
        /// ArticleServices：插入、按主键取（含栏目 Include）、更新、分页排序、计数、点击数 SQL、删除
        /// </summary>
        [Fact]
        public void ArticleServicesReadAndWrite()
        {
            string key = Guid.NewGuid().ToString("N");
            var channel = NewChannel("栏目" + key);
            try
            {
                var first = new DateTime(2020, 1, 1);
                // Three articles with sort times first, first+1 and first+2 days. Insert returns
                // each new ID.
                var ids = Enumerable.Range(0, 3).Select(i => ArticleServices.Insert(new Article { channelId = channel.ID, title = key + i, sortTime = first.AddDays(i) })).ToList();
                Assert.All(ids, id => Assert.True(id > 0));

                var article = ArticleServices.GetModelbyId(ids[0]);
                Assert.Equal(key + 0, article.title);
                // The loaded article carries its Channel, so GetModelbyId includes the navigation
                // property.
                Assert.Equal(channel.Title, article.Channel.Title);
                article.title = key + "改";
                Assert.True(ArticleServices.Update(article));
                Assert.Equal(key + "改", ArticleServices.GetModelbyId(ids[0]).title);

                // Page size 2, sorted by sortTime with the flag true, filtered to this channel.
                // count is the total number of matches, not the number of rows on the page.
                var page1 = ArticleServices.GetAllList(2, 1, out long count, m => m.sortTime, true, m => m.channelId == channel.ID);
                var page2 = ArticleServices.GetAllList(2, 2, out count, m => m.sortTime, true, m => m.channelId == channel.ID);
                Assert.Equal(3, count);
                // Page 1 holds two rows and page 2 one, together in descending sortTime order:
                // ids[2], ids[1], ids[0].
                Assert.Equal(new[] { ids[2], ids[1], ids[0] }, page1.Concat(page2).Select(m => m.ID));
                // The strict "> first" leaves out ids[0], whose sortTime equals first, so 2 of 3
                // match.
                Assert.Equal(2, ArticleServices.GetCount(m => m.channelId == channel.ID && m.sortTime > first));

                // Returns the number of rows affected, 1, and raises the stored clicks from 0 to
                // 1.
                Assert.Equal(1, ArticleServices.UpdateClicks(ids[1]));
                Assert.Equal(1, ArticleServices.GetModelbyId(ids[1]).clicks);

                Assert.True(ArticleServices.DeletebyId(ids[0]));
                Assert.Null(ArticleServices.GetModelbyId(ids[0]));
                Assert.True(ArticleServices.DeleteList(new List<long> { ids[1], ids[2] }));
                Assert.Equal(0, ArticleServices.GetCount(m => m.channelId == channel.ID));
            }
            finally
            {
                ChannelServices.DeletebyId(channel.ID);
            }
        }

        /// <summary>
        /// 前台模版的下一条（栏目内、标签内、栏目类型内；信息和附加信息）：取紧邻的后一条，不是最后一条
        /// </summary>
        [Fact]
        public void NextArticleIsTheAdjacentOne()
        {
            // The random number is used both as the channel type ID and as the only tag ID in each
            // article's Tags. The tag and type lookups then see only these three articles.
            long typeId = 900000 + new Random().Next(90000);
            var channel = new Channel { WebInfoId = WebInfoServices.GetAllList(1)[0].ID, Title = "下一条" + typeId, WebInfoChannelTypeId = typeId };
            ChannelServices.Insert(channel);
            // Tags is wrapped in commas. Channel is set on each object because GetNextTypeModel
            // and the about lookups receive the object itself.
            var articles = Enumerable.Range(0, 3).Select(i => new Article { channelId = channel.ID, title = "信息" + i, isShow = true, Tags = "," + typeId + ",", sortTime = new DateTime(2020, 1, 1).AddDays(i), Channel = channel }).ToList();
            var abouts = Enumerable.Range(0, 3).Select(i => new ArticleAbout { channelId = channel.ID, title = "附加" + i, isShow = true, sortTime = new DateTime(2020, 1, 1).AddDays(i), Channel = channel }).ToList();
            articles.ForEach(m => ArticleServices.Insert(m));
            abouts.ForEach(m => ArticleAboutServices.Insert(m));

            // Each lookup starts from item 0 and must return item 1, the next by sortTime, not
            // item 2.
            Assert.Equal(articles[1].ID, ArticleManager.GetNextModel(channel.ID, articles[0].ID, articles[0].sortTime).ID);
            Assert.Equal(articles[1].ID, ArticleManager.GetTagsNextModel(new[] { typeId }, typeId, articles[0].ID, articles[0].sortTime).ID);
            Assert.Equal(articles[1].ID, ArticleManager.GetNextTypeModel(articles[0]).ID);
            Assert.Equal(abouts[1].ID, ArticleAboutManager.GetNextModel(abouts[0]).ID);
            Assert.Equal(abouts[1].ID, ArticleAboutManager.GetNextTypeModel(abouts[0]).ID);
        }

        /// <summary>
        /// ArticleTagServices：引用次数 SQL（FIND_IN_SET）；Excel 的 BulkMerge 按（站点, 标签）更新已有行、插入新行
        /// </summary>
        [Fact]
        public void ArticleTagCountAndExcelMerge()
        {
            string key = Guid.NewGuid().ToString("N");
            var channel = NewChannel("栏目" + key);
            string title = "丙" + key;
            var tags = new[] { "甲", "乙" }.Select(t => new ArticleTag { WebInfoId = channel.WebInfoId, Title = t + key }).ToList();
            // Insert must return a positive value for each tag and fills in its ID, which the
            // articles below reference.
            tags.ForEach(t => Assert.True(ArticleTagServices.Insert(t) > 0));
            try
            {
                ArticleServices.Insert(new Article { channelId = channel.ID, title = key, Tags = "," + tags[0].ID + "," + tags[1].ID + "," });
                ArticleServices.Insert(new Article { channelId = channel.ID, title = key, Tags = "," + tags[0].ID + "," });
                // Recounts every tag's usage. The return value counts updated rows, which may
                // include tags outside this test, so it is checked only as at least 2.
                Assert.True(ArticleTagServices.UpdateCount() >= 2);
                // Tag 0 appears in both articles' Tags and tag 1 in one, giving counts 2 and 1.
                Assert.Equal(2, ArticleTagServices.GetModelbyId(tags[0].ID).Count);
                Assert.Equal(1, ArticleTagServices.GetModelbyId(tags[1].ID).Count);

                // The merge key is site plus title. The first row matches tags[0] and updates its
                // TitleSub, while the second title is new and is inserted.
                Assert.True(ArticleTagServices.Excel(new List<ArticleTag>
                {
                    new ArticleTag { WebInfoId = channel.WebInfoId, Title = tags[0].Title, TitleSub = "已合并" },
                    new ArticleTag { WebInfoId = channel.WebInfoId, Title = title, TitleSub = "新" },
                }));
                Assert.Equal("已合并", ArticleTagServices.GetModelbyId(tags[0].ID).TitleSub);
                var added = ArticleTagServices.GetAllList(0, m => m.Title == title);
                Assert.Equal("新", Assert.Single(added).TitleSub);
                // Added to the list so the finally block deletes the inserted tag as well.
                tags.Add(added[0]);
                // All three tags end with the key, so one merged row and one inserted row give 3
                // with no duplicate.
                Assert.Equal(3, ArticleTagServices.GetCount(m => m.Title.EndsWith(key)));
            }
            finally
            {
                ArticleTagServices.DeleteList(tags.Select(t => t.ID).ToList());
                ChannelServices.DeletebyId(channel.ID);
            }
        }
    }
}
