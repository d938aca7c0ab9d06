/*
 * Maps the ArticleTag entity to a table whose name is resolved through ChannelTypeManager, and
 * offers static insert, bulk-merge, update, delete and lookup methods over the WriteContext and
 * ReadContext inherited from the base service. Most operations go through those context helpers,
 * but the tag counters are maintained with raw SQL built around TableName(). UpdateClicks
 * increments a single row in place, while both UpdateCount overloads recount how many article rows
 * list a tag id in their Tags column. GetGroupAllList reads through ReadContext, and the remaining
 * writes use WriteContext.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using Z.BulkOperations;
using Z.EntityFramework.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

namespace Lanravia.DAL
{
    public class ArticleTagServices : MySystemDataServiceBase<ArticleTag>
    {
        /// <summary>
        /// The name is resolved from the entity type name on every call, and each raw SQL statement
        /// below concatenates this result, so the mapping and the hand-written SQL always target
        /// the same table.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(ArticleTag).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<ArticleTag>().ToTable(TableName());
            builder.Entity<ArticleTag>().HasKey(m => m.ID);
            // IsUnicode and the ColumnType_* defaults used on the following lines come from the
            // base service, so every column shares one setting.
            builder.Entity<ArticleTag>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            builder.Entity<ArticleTag>().Property(m => m.WebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleTag>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//标签
            builder.Entity<ArticleTag>().Property(m => m.TitleSub).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//副标题
            builder.Entity<ArticleTag>().Property(m => m.SeoTitle).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);//SEO标题
            builder.Entity<ArticleTag>().Property(m => m.SeoKeywords).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//SEO关键字
            builder.Entity<ArticleTag>().Property(m => m.SeoDescription).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//SEO描述
            builder.Entity<ArticleTag>().Property(m => m.ReleaseTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//发布时间
            builder.Entity<ArticleTag>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<ArticleTag>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
            builder.Entity<ArticleTag>().Property(m => m.SortTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//排序时间
            builder.Entity<ArticleTag>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//最后回复时间
            builder.Entity<ArticleTag>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//最后Ip
            builder.Entity<ArticleTag>().Property(m => m.IsTop).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);//是否置顶
            builder.Entity<ArticleTag>().Property(m => m.IsShow).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);//是否显示
            builder.Entity<ArticleTag>().Property(m => m.Clicks).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//阅读量
            builder.Entity<ArticleTag>().Property(m => m.Count).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//引用次数
            builder.Entity<ArticleTag>().Property(m => m.Profile).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//简介
            builder.Entity<ArticleTag>().Property(m => m.Comment).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//备注
            // The index covers Title alone, while Excel matches rows on the WebInfoId and Title
            // pair.
            builder.Entity<ArticleTag>().HasIndex(m => m.Title);
        }
        /// <summary>
        /// 获取表字段
        /// </summary>
        /// <returns>表字段(column name="" ,is sort)</returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Per the summary, the bool marks whether a column is sortable, and ID is the only
            // entry set to true.
            return new Dictionary<string, bool>()
                                   {
                                           {"ID",true}
		,{"WebInfoId",false}
		,{"Title",false}
		,{"TitleSub",false}
		,{"SeoTitle",false}
		,{"SeoKeywords",false}
		,{"SeoDescription",false}
		,{"ReleaseTime",false}
		,{"AddTime",false}
		,{"AddIp",false}
		,{"SortTime",false}
		,{"LastTime",false}
		,{"LastIp",false}
		,{"IsTop",false}
		,{"IsShow",false}
		,{"Clicks",false}
		,{"Count",false}
		,{"Profile",false}
		,{"Comment",false}

                                   };
        }
        #region 插入操作

        /// <summary>
        /// Returns model.ID only after InsertEntity reports success, and -1 otherwise.
        /// </summary>
        public static long Insert(ArticleTag model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }


        public static bool InsertList(IList<ArticleTag> list)
        {
            return WriteContext.InsertListEntity(list);
        }
        public static bool Excel(List<ArticleTag> list)
        {
            bool result = false;
            // A null or empty list skips the database entirely and still returns true.
            if (list != null && list.Count > 0)
            {
                WriteContext.BulkMerge(list, (EntityBulkOperation<ArticleTag> options) =>
                {
                    // With output mapping off, database-generated values such as ID are not
                    // written back into the items of list.
                    options.AutoMapOutputDirection = false;
                    options.BatchSize = 2000;
                    options.ContextFactory = (context) => WriteContext;
                    // Rows whose key already exists are updated, and all others are inserted.
                    options.InsertIfNotExists = true;
                    // Rows are matched on the pair WebInfoId and Title, not on ID. Two tags with
                    // the same Title under different WebInfoId values stay separate rows.
                    options.ColumnPrimaryKeyExpression =
                              c => new { c.WebInfoId, c.Title };
                    // ID is left out of the input columns, so matched rows keep their ID and
                    // inserted rows get one from the database.
                    options.ColumnInputExpression =
                              c => new { WebInfoId = c.WebInfoId, Title = c.Title, TitleSub = c.TitleSub, SeoTitle = c.SeoTitle, SeoKeywords = c.SeoKeywords, SeoDescription = c.SeoDescription, ReleaseTime = c.ReleaseTime, AddTime = c.AddTime, AddIp = c.AddIp, SortTime = c.SortTime, LastTime = c.LastTime, LastIp = c.LastIp, IsTop = c.IsTop, IsShow = c.IsShow, Clicks = c.Clicks, Count = c.Count, Profile = c.Profile, Comment = c.Comment };
                });
                // Reaching this line means BulkMerge returned, and any failure surfaces as an
                // exception rather than as false.
                result = true;
            }
            else
            {
                result = true;
            }
            return result;
        }
        #endregion

        #region 更新操作

        public static bool Update(ArticleTag model)
        {
            return WriteContext.UpdateEntity(model);
        }


        public static bool UpdateList(IList<ArticleTag> list)
        {
            return WriteContext.UpdateListEntity(list);
        }

        #endregion

        #region 删除操作

        public static bool DeletebyId(long id)
        {
            return WriteContext.DeleteEntity<ArticleTag>(model => model.ID == id);
        }


        public static bool DeleteList(IList<long> idlist)
        {
            // Every row whose ID appears in idlist is removed in a single call.
            return WriteContext.DeleteEntity<ArticleTag>(model => idlist.Contains(model.ID));
        }
        #endregion

        #region 查询操作

        public static ArticleTag GetModelbyId(long Id)
        {
            // Requests at most one row matching Id, so the first element, or null when nothing
            // matches, is the result.
            var mlist = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (mlist != null && mlist.Count > 0)
            {
                return mlist[0];
            }
            return null;
        }
        #endregion

        public static long UpdateClicks(long Id)
        {
            // The increment happens inside the database, so concurrent calls each add one without
            // reading the value first.
            string sql = "update " + TableName() + " as a set ";
            sql += " clicks =clicks+1 ";
            sql += " where id=" + Id.ToString();
            // Returns whatever ExecuteSqlCommand reports for this statement.
            return WriteContext.ExecuteSqlCommand(sql, null);
        }
        public static long UpdateCount(long Id)
        {
            string sql = "update " + TableName() + " set ";
            // Assumes Tags holds ids wrapped in commas. For Id 5 the pattern '%,5,%' matches
            // ",3,5,8," but not ",15,", so the delimiters keep partial numbers from counting.
            sql += " Count =(select count(1) from " + ArticleServices.TableName() + " where Tags like '%," + Id.ToString() + ",%') ";
            sql += " where id=" + Id.ToString();
            return WriteContext.ExecuteSqlCommand(sql, null);
        }
        public static long UpdateCount()
        {
            string sql = "update " + TableName() + " as a set ";
            // FIND_IN_SET compares a.ID against each comma-separated element of Tags. This
            // recounts every tag with a positive id in one statement, with the inner query
            // correlated through the alias a.
            sql += " Count =(select count(1) from " + ArticleServices.TableName() + " where FIND_IN_SET(a.ID,Tags) > 0) ";
            sql += " where id>0";
            return WriteContext.ExecuteSqlCommand(sql, null);
        }

        /// <summary>
        /// 根据条件求模型组
        /// </summary>
        /// <param name="linqWhere">模型条件</param>
        /// <param name="isDesc"></param>
        /// <returns>model集合</returns>
        public static IList<TS> GetGroupAllList<TS>(Expression<Func<ArticleTag, TS>> groupBy, Expression<Func<ArticleTag, bool>> linqWhere, bool isDesc)
        {
            // Applies linqWhere, projects or groups each row through groupBy, and passes isDesc
            // for ordering. The work is done by ReadContext, not by the write context.
            return ReadContext.GetGroupEntity(groupBy, linqWhere, isDesc);
        }
    }
}
