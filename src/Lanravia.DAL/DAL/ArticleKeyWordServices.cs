/*
 * Data access for article keyword records. ModelCreating maps the entity to a table whose name
 * comes from ChannelTypeManager and configures its columns, key and Title index. The static
 * methods insert, bulk-merge, update and delete rows through the shared WriteContext, and
 * GetModelbyId reads through GetAllList. GetDataColumn lists the same column names, with only ID
 * flagged as the key.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq.Expressions;
using Lanravia.MySystemData;
#pragma warning disable CS1591
namespace Lanravia.DAL
{
    /// <summary>
    /// 文章相关关键词
    /// </summary>
    public class ArticleKeyWordServices : MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>
    {
        /// <summary>
        /// The table name is looked up by the entity's type name, so the table ModelCreating maps
        /// to is whatever ChannelTypeManager returns for that name.
        /// </summary>
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(Models.ArticleKeyWord).Name);
        }

        /// <summary>
        /// ID is the primary key and every property is required. Title and Url are capped at 200
        /// characters and both IP columns at 50. Defaults come from the base class's
        /// ColumnType_LimitText and ColumnType_DateTime values, except WebInfoId, which defaults to
        /// 0, and IsShow, which defaults to true.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<Models.ArticleKeyWord>().ToTable(TableName());
            builder.Entity<Models.ArticleKeyWord>().HasKey(m => m.ID);

            builder.Entity<Models.ArticleKeyWord>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.WebInfoId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.SortTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.IsShow).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<Models.ArticleKeyWord>().Property(m => m.Url).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);

            // This index is not declared unique, so nothing in this mapping stops two rows from
            // sharing a WebInfoId and Title, even though Excel matches rows on that pair.
            builder.Entity<Models.ArticleKeyWord>().HasIndex(m => m.Title);
        }

        /// <summary>
        /// A new dictionary is built on each call, with keys in the same order as the mapped
        /// properties. ID is the only key set to true, matching the HasKey call above.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> datacolumn = new Dictionary<string, bool>();
            datacolumn.Add("ID", true);
            datacolumn.Add("WebInfoId", false);
            datacolumn.Add("Title", false);
            datacolumn.Add("AddTime", false);
            datacolumn.Add("AddIp", false);
            datacolumn.Add("SortTime", false);
            datacolumn.Add("LastTime", false);
            datacolumn.Add("LastIp", false);
            datacolumn.Add("IsShow", false);
            datacolumn.Add("Url", false);
            return datacolumn;
        }

        /// <summary>
        /// 插入数据库
        /// </summary>
        /// <param name="model">插入到数据库的对象</param>
        /// <returns>返回插入的ID</returns>
        public static long Insert(Models.ArticleKeyWord model)
        {
            // Returns model.ID as it stands after InsertEntity succeeds. -1 marks a failed insert,
            // so callers must check for it before using the result as a key.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 批量插入数据库
        /// </summary>
        /// <param name="list">插入到数据库的集合</param>
        /// <returns></returns>
        public static bool InsertList(IList<Models.ArticleKeyWord> list)
        {
            return WriteContext.InsertListEntity(list);
        }

        #region MyRegion

        /// <summary>
        /// Upserts rows matched on the WebInfoId and Title pair, inserting those with no match. ID
        /// is left out of the input columns, so it is never written, and because
        /// AutoMapOutputDirection is false, no database values are copied back into the list. A
        /// null or empty list also returns true without touching the database.
        /// </summary>
        public static bool Excel(List<Models.ArticleKeyWord> list)
        {
            bool result = false;
            if (list != null && list.Count > 0)
            {
                WriteContext.BulkMerge(list, options =>
                {
                    options.AutoMapOutputDirection = false;
                    // Rows are sent in batches of 2000, so 4500 rows go out as batches of 2000,
                    // 2000 and 500.
                    options.BatchSize = 2000;
                    // Reusing WriteContext keeps the merge on the same context as the other write
                    // methods in this class.
                    options.ContextFactory = context => WriteContext;
                    options.InsertIfNotExists = true;
                    options.ColumnPrimaryKeyExpression = c => new
                    {
                        c.WebInfoId,
                        c.Title
                    };
                    options.ColumnInputExpression = c => new
                    {
                        c.WebInfoId,
                        c.Title,
                        c.AddTime,
                        c.AddIp,
                        c.SortTime,
                        c.LastTime,
                        c.LastIp,
                        c.IsShow,
                        c.Url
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

        #endregion

        /// <summary>
        /// 修改数据库
        /// </summary>
        /// <param name="model">需要修改到数据库的对象-这里的对象必须包含ID</param>
        public static bool Update(Models.ArticleKeyWord model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 批量修改数据库
        /// </summary>
        /// <param name="list">需要批量修改到数据库的集合</param>
        /// <returns></returns>
        public static bool UpdateList(IList<Models.ArticleKeyWord> list)
        {
            return WriteContext.UpdateListEntity(list);
        }

        /// <summary>
        /// 根据ID删除数据
        /// </summary>
        /// <param name="id">根据ID删除</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deletes by predicate, so a missing id simply matches no rows; the result is whatever
            // DeleteEntity reports for that case.
            return WriteContext.DeleteEntity<Models.ArticleKeyWord>(model => model.ID == id);
        }

        /// <summary>
        /// 根据Id列表删除列表
        /// </summary>
        /// <param name="idlist">需要删除的Id列表</param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // The idlist is captured by the predicate and read when DeleteEntity evaluates it, so
            // changes made to the list before that point affect which rows are removed.
            return WriteContext.DeleteEntity<Models.ArticleKeyWord>(model => idlist.Contains(model.ID));
        }

        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        /// <param name="Id">需要获取的ID</param>
        /// <returns></returns>
        public static Models.ArticleKeyWord GetModelbyId(long Id)
        {
            // Requests rows whose ID equals Id, ordered by ID, passing 1 as the first argument. It
            // returns the first row, or null when the list is null or empty.
            IList<Models.ArticleKeyWord> list = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
