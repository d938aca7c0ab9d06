/*
 * Maps the ArticleAbout entity to its database table and exposes static create, update, delete and
 * query helpers for it. ModelCreating sets the table name, key, per-column settings and the
 * required link to Channel. Writes go through WriteContext and reads through ReadContext, both
 * taken from the MySystemDataServiceBase parent. Every read, plus the expression-based delete,
 * passes the PreOperation built by Include() so that the related Channel is loaded eagerly. Excel
 * instead bulk-merges a list, matching rows by channel and title rather than by ID.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using Lanravia;
using Lanravia.Models;
using Lanravia.MySystemData;


namespace Lanravia.DAL
{

    /// <summary>
    /// All data members are static, so callers use the class name and never need an instance; only
    /// ModelCreating is an instance override.
    /// </summary>
    public class ArticleAboutServices : MySystemDataServiceBase<ArticleAbout>
    {

        public static string TableName()
        {
            // The table name is not fixed here; ChannelTypeManager resolves it from the type name
            // "ArticleAbout", and ModelCreating applies the result.
            return ChannelTypeManager.GetTable(typeof(ArticleAbout).Name);
        }

        public override void ModelCreating(System.Data.Entity.DbModelBuilder builder)
        {
            builder.Entity<ArticleAbout>().ToTable(TableName());
            // ID is the only key, and it is what Insert returns, DeletebyId and DeleteList match
            // on, and GetModelbyId looks up.
            builder.Entity<ArticleAbout>().HasKey(m => m.ID);

            #region 表结构             
            builder.Entity<ArticleAbout>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();


            // channelId defaults to 0 and also serves as the foreign key configured at the end of
            // this method.
            builder.Entity<ArticleAbout>().Property(m => m.channelId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);


            // The length caps here (200 for titles, 500 for seoTitle, 50 for the IP columns) are
            // the limits data must stay within; columns without HasMaxLength use the
            // ColumnType_LongText default instead.
            builder.Entity<ArticleAbout>().Property(m => m.title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);


            builder.Entity<ArticleAbout>().Property(m => m.titleSub).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);


            builder.Entity<ArticleAbout>().Property(m => m.seoTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);


            builder.Entity<ArticleAbout>().Property(m => m.seoKeywords).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.seoDescription).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.addTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);


            builder.Entity<ArticleAbout>().Property(m => m.addIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);


            builder.Entity<ArticleAbout>().Property(m => m.sortTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);


            builder.Entity<ArticleAbout>().Property(m => m.lastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);


            builder.Entity<ArticleAbout>().Property(m => m.lastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);


            // isShow is the only column given a literal boolean default, true.
            builder.Entity<ArticleAbout>().Property(m => m.isShow).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true);


            builder.Entity<ArticleAbout>().Property(m => m.img).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);


            builder.Entity<ArticleAbout>().Property(m => m.image).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);


            builder.Entity<ArticleAbout>().Property(m => m.images).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.imagesTitle).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.comment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text6).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text7).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);


            builder.Entity<ArticleAbout>().Property(m => m.text8).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);



            #endregion

            #region 外键
            // Each row must have a Channel, and WithMany() adds no collection back on Channel.
            // With cascade on, deleting a channel also deletes its rows here.
            builder.Entity<ArticleAbout>().HasRequired(x => x.Channel).WithMany()
                    .HasForeignKey(f => f.channelId).WillCascadeOnDelete(true);
            #endregion
        }

        /// <summary>
        /// 获取模型包含的所有列
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Keys must match the property names mapped above. Add throws on a repeated key, so a
            // new column needs exactly one entry.
            Dictionary<string, bool> dictionary = new Dictionary<string, bool>();
            // Only ID is flagged true, which lines up with the single key set by HasKey in
            // ModelCreating.
            dictionary.Add("ID", true);
            dictionary.Add("channelId", false);
            dictionary.Add("title", false);
            dictionary.Add("titleSub", false);
            dictionary.Add("seoTitle", false);
            dictionary.Add("seoKeywords", false);
            dictionary.Add("seoDescription", false);
            dictionary.Add("addTime", false);
            dictionary.Add("addIp", false);
            dictionary.Add("sortTime", false);
            dictionary.Add("lastTime", false);
            dictionary.Add("lastIp", false);
            dictionary.Add("isShow", false);
            dictionary.Add("img", false);
            dictionary.Add("image", false);
            dictionary.Add("images", false);
            dictionary.Add("imagesTitle", false);
            dictionary.Add("comment", false);
            dictionary.Add("text1", false);
            dictionary.Add("text2", false);
            dictionary.Add("text3", false);
            dictionary.Add("text4", false);
            dictionary.Add("text5", false);
            dictionary.Add("text6", false);
            dictionary.Add("text7", false);
            dictionary.Add("text8", false);
            return dictionary;
        }


        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="model">一行数据</param>
        /// <returns></returns>
        public static long Insert(ArticleAbout model)
        {
            // The returned value is model.ID as it stands once InsertEntity has returned true.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            // -1 tells callers the insert reported failure, distinct from any ID.
            return -1;
        }

        /// <summary>
        /// 批量插入
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool InsertList(IList<ArticleAbout> list)
        {
            return WriteContext.InsertListEntity(list);
        }


        /// <summary>
        ///  批量写入
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool Excel(List<ArticleAbout> list)
        {
            bool result = false;
            // A null or empty list skips the database call, and result is still set to true in the
            // else branch, so callers cannot tell an empty input from a completed merge.
            if (list != null && list.Count > 0)
            {
                // BulkMerge comes from Entity Framework Extensions. Exceptions it throws are not
                // caught here, so they reach the caller instead of producing false.
                WriteContext.BulkMerge(list, options =>
                {
                    options.AutoMapOutputDirection = false;
                    // With 2000 rows per batch, a 4500-row list is sent as batches of 2000, 2000
                    // and 500.
                    options.BatchSize = 2000;
                    options.ContextFactory = (context) => WriteContext;
                    options.InsertIfNotExists = true;
                    // Rows are matched on the pair channelId and title instead of ID. Two input
                    // rows with the same channel and title therefore target the same stored row.
                    options.ColumnPrimaryKeyExpression = c => new
                    {
                        c.channelId,
                        c.title
                    };

                    // Only these columns are written by the merge. ID and text1 through text8 are
                    // left out, so spreadsheet imports never set the text fields.
                    options.ColumnInputExpression = c => new
                    {
                        c.channelId,
                        c.title,
                        c.titleSub,
                        c.seoTitle,
                        c.seoKeywords,
                        c.seoDescription,
                        c.addTime,
                        c.addIp,
                        c.sortTime,
                        c.lastTime,
                        c.lastIp,
                        c.isShow,
                        c.img,
                        c.image,
                        c.images,
                        c.imagesTitle,
                        c.comment
                    };
                });
                result = true;
            }
            else
            {
                result = true;
            }
            return result;
        }


        /// <summary>
        /// 修改数据
        /// </summary>
        /// <param name="model">一行数据</param>
        /// <returns></returns>
        public static bool Update(ArticleAbout model)
        {
            // Success or failure comes straight from UpdateEntity, and this method adds no checks
            // of its own.
            return WriteContext.UpdateEntity(model);
        }


        /// <summary>
        /// 批量修改
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        public static bool UpdateList(IList<ArticleAbout> list)
        {
            return WriteContext.UpdateListEntity(list);
        }


        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="id">主键</param>
        public static bool DeletebyId(long id)
        {
            // Unlike DeleteList(expression), this passes no Include() pre-operation.
            return WriteContext.DeleteEntity(model => model.ID == id);
        }


        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="idlist">主键列表</param>
        public static bool DeleteList(IList<long> idlist)
        {
            // idlist.Contains inside the lambda lets one call remove every row whose ID is in the
            // list.
            return WriteContext.DeleteEntity(model => idlist.Contains(model.ID));
        }


        /// <summary>
        /// 获取单个数据
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public static ArticleAbout GetModelbyId(long Id)
        {

            // The count-based GetAllList is reused with count 1, the ID filter and ascending ID
            // order, and the first result is returned. Null comes back when nothing matches.
            IList<ArticleAbout> list = GetAllList(1, model => model.ID == Id, model => model.ID);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }

            return null;
        }



        public static PreOperation<ArticleAbout> Include()
        {
            // Include(model => model.Channel) eager-loads each row's Channel, so results can use
            // it without a separate query per row.
            return new PreOperation<ArticleAbout>(list => list.Include(model => model.Channel));
        }

        public static bool DeleteList(Expression<Func<ArticleAbout, bool>> expression)
        {
            // Overload resolution picks this version for lambda arguments and the one above for ID
            // lists.
            return WriteContext.DeleteEntity(expression, Include());
        }

        /// <summary>
        /// linqWhere defaults to null and is handed to CountEntity unchanged together with the
        /// Channel include.
        /// </summary>
        public static long GetCount(Expression<Func<ArticleAbout, bool>> linqWhere = null)
        {
            return ReadContext.CountEntity(linqWhere, Include());
        }


        /// <summary>
        /// 排序
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="keySelector"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleAbout, object>> keySelector = null, bool isDesc = false, Expression<Func<ArticleAbout, bool>> linqWhere = null)
        {
            doCount = 0;
            // doCount is filled by GetDataPageEntity through its out parameter; the page itself is
            // the return value.
            return ReadContext.GetDataPageEntity<ArticleAbout>(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, Include());
        }



        /// <summary>
        /// 多字段排序
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="keySelector"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleAbout, object>>, bool> linqOrder, Expression<Func<ArticleAbout, bool>> linqWhere = null)
        {
            doCount = 0;
            // Each linqOrder entry pairs a sort key with a bool passed through to
            // GetDataPageEntity, which applies the ordering.
            return ReadContext.GetDataPageEntity<ArticleAbout>(pageSize, pageIndex, out doCount, linqOrder, linqWhere, Include());
        }



        /// <summary>
        /// 不分页排序，需要排序条数
        /// </summary>
        /// <param name="count">条数</param>
        /// <param name="linqWhere">条件</param>
        /// <param name="keySelector">排序规则</param>
        /// <param name="isDesc">排序方式</param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int count = 0, Expression<Func<ArticleAbout, bool>> linqWhere = null, Expression<Func<ArticleAbout, object>> keySelector = null, bool isDesc = false)
        {
            // With every parameter optional, GetAllList() with no arguments forwards count 0, no
            // filter and no key selector to GetDataEntity.
            return ReadContext.GetDataEntity<ArticleAbout>(count, linqWhere, Include(), keySelector, isDesc);
        }



        /// <summary>
        /// 不分页排序，需要排序条数
        /// </summary>
        /// <param name="count">条数</param>
        /// <param name="linqWhere">条件</param>
        /// <param name="linqOrder">排序规则</param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int count, Expression<Func<ArticleAbout, bool>> linqWhere, Dictionary<Expression<Func<ArticleAbout, object>>, bool> linqOrder)
        {
            // This differs from the overload above only in taking several sort keys as a
            // dictionary instead of one key selector and an isDesc flag.
            return ReadContext.GetDataEntity<ArticleAbout>(count, linqWhere, Include(), linqOrder);
        }

    }
}
