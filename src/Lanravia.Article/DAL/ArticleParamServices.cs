/*
 * Maps the ArticleParam entity to its table and wraps reads and writes of those rows.
 * ModelCreating sets the table name and column rules. It also adds a unique index on WebInfoId,
 * ArticleParamTypeId and Value, and a required link to ArticleParamType that cascades on delete.
 * Writes go through WriteContext and reads through ReadContext. Every read and the
 * expression-based delete pass Include(), so loaded rows carry their ArticleParamType. Excel
 * bulk-merges rows using the same three columns as its match key, so the index and that key
 * express one rule.
 */
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.MySystemData;
using Lanravia;

namespace Lanravia.DAL
{
    public class ArticleParamServices : MySystemDataServiceBase<ArticleParam>
    {
        #region 基本信息

        public static string TableName()
        {
            // The table name is looked up from the entity type's name through ChannelTypeManager,
            // so ModelCreating and any other caller share one name.
            return ChannelTypeManager.GetTable(typeof(ArticleParam).Name);
        }

        /// <summary>
        /// 创建
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<ArticleParam>().ToTable(TableName());
            builder.Entity<ArticleParam>().HasKey(m => m.ID);
            builder.Entity<ArticleParam>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            builder.Entity<ArticleParam>().Property(m => m.ArticleParamTypeId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleParam>().Property(m => m.WebInfoId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            // Text columns have length caps: 200 for Title and Image, 50 for Theme and AddIp.
            builder.Entity<ArticleParam>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ArticleParam>().Property(m => m.Image).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ArticleParam>().Property(m => m.Theme).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ArticleParam>().Property(m => m.SortTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ArticleParam>().Property(m => m.Value).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleParam>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ArticleParam>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // No two rows may share the same WebInfoId, ArticleParamTypeId and Value; Excel relies
            // on this triple to decide whether a row already exists.
            builder.Entity<ArticleParam>().HasIndex(m1 => new { m1.WebInfoId, m1.ArticleParamTypeId, m1.Value }).IsUnique();

            // Each ArticleParam must point at an ArticleParamType through ArticleParamTypeId.
            // WithMany() leaves no collection on the type side, and deleting a type deletes its
            // parameters with it.
            builder.Entity<ArticleParam>().HasRequired(x => x.ArticleParamType).WithMany().HasForeignKey(f => f.ArticleParamTypeId).WillCascadeOnDelete(true);
        }

        /// <summary>
        /// 基础列
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Lists the column names, with ID as the only one flagged true;
            // ArticleParamTypeServices returns the same shape for its own columns.
            return new Dictionary<string, bool>() {
                { "ID",true },
                { "WebInfoId",false },
                { "ArticleParamTypeId",false },
                { "Title",false },
                { "Image",false },
                { "Theme",false },
                { "SortTime",false },
                { "Value",false },
                { "AddTime",false },
                { "AddIp",false }
            };
        }

        #endregion 基本信息

        #region 增删改查

        /// <summary>
        /// 新增
        /// </summary>
        public static long Insert(ArticleParam model)
        {
            // On success the caller gets model.ID as it stands after InsertEntity. A result of -1
            // means the insert reported failure, so callers must check for it before using the
            // value as a key.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 新增
        /// </summary>
        public static bool InsertList(IList<ArticleParam> list)
        {
            return WriteContext.InsertListEntity(list);
        }

        /// <summary>
        /// 导入
        /// </summary>
        public static bool Excel(List<ArticleParam> list)
        {
            var result = false;
            if (list != null && list.Count > 0)
            {
                // Rows are matched to existing ones by the WebInfoId, ArticleParamTypeId and Value
                // triple rather than by ID; matches are updated and the rest inserted.
                WriteContext.BulkMerge(list, options =>
                {
                    // Generated values are not read back into the list, so this call does not fill
                    // in the ID of newly inserted items.
                    options.AutoMapOutputDirection = false;
                    // Rows go in batches of 2000, so 4500 rows take three batches of 2000, 2000
                    // and 500.
                    options.BatchSize = 2000;
                    // The merge runs against the same WriteContext as the other write methods.
                    options.ContextFactory = context => WriteContext;
                    options.InsertIfNotExists = true;
                    options.ColumnPrimaryKeyExpression = c => new { c.WebInfoId, c.ArticleParamTypeId, c.Value };
                    // ID is left out of the written columns, so the database keeps or assigns it
                    // and the ID values in the list are ignored.
                    options.ColumnInputExpression = c => new { c.WebInfoId, c.ArticleParamTypeId, c.Title, c.Image, c.Theme, c.SortTime, c.Value, c.AddTime, c.AddIp };
                });
                // true only says the merge ran, with no per-row outcome; an error inside BulkMerge
                // propagates as an exception rather than a false result.
                result = true;
            }
            else
            {
                // A null or empty list counts as success without touching the database.
                result = true;
            }
            return result;
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static bool Update(ArticleParam model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static bool UpdateList(IList<ArticleParam> list)
        {
            return WriteContext.UpdateListEntity(list);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static bool DeletebyId(Int64 id)
        {
            return WriteContext.DeleteEntity((model => model.ID == id));
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static bool DeleteList(IList<Int64> idlist)
        {
            // idlist.Contains inside the expression becomes a set test on ID, so all listed rows
            // are removed by a single DeleteEntity call.
            return WriteContext.DeleteEntity((model => idlist.Contains(model.ID)));
        }

        #endregion 增删改查

        #region 帮助

        /// <summary>
        /// 查询
        /// </summary>
        public static ArticleParam GetModelbyId(long Id)
        {
            // Asks the count-based GetAllList for at most one row with this ID, ordered by ID, so
            // the row comes back with its ArticleParamType loaded through Include().
            var list = GetAllList(1, (model => model.ID == Id), (model => model.ID));
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            // null when no row has this Id.
            return null;
        }

        #endregion 帮助

        #region 导航查询

        public static PreOperation<ArticleParam> Include()
        {
            // Returns a PreOperation that adds an eager load of ArticleParamType. Each read below
            // and DeleteList(expression) pass it, so the navigation property is filled.
            return list => list.Include(model => model.ArticleParamType);
        }

        #endregion 导航查询

        #region 增删改查

        /// <summary>
        /// 删除
        /// </summary>
        public static bool DeleteList(Expression<Func<ArticleParam, bool>> expression)
        {
            // Deletes every row matching expression, with the ArticleParamType navigation included
            // in the lookup.
            return WriteContext.DeleteEntity(expression, Include());
        }

        /// <summary>
        /// 范围查询
        /// </summary>
        public static long GetCount(Expression<Func<ArticleParam, bool>> linqWhere = null)
        {
            // Counts the rows matching linqWhere, with Include() applied like the list methods.
            return ReadContext.CountEntity(linqWhere, Include());
        }

        /// <summary>
        /// 范围查询获得单页
        /// </summary>
        public static IList<ArticleParam> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleParam, object>> keySelector = null, bool isDesc = false, Expression<Func<ArticleParam, bool>> linqWhere = null)
        {
            doCount = 0;
            // pageSize and pageIndex pick one page, ordered by keySelector in the direction isDesc
            // gives, and doCount receives the count that GetDataPageEntity reports.
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, Include());
        }

        /// <summary>
        /// 范围查询获得单页
        /// </summary>
        public static IList<ArticleParam> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleParam, object>>, bool> linqOrder, Expression<Func<ArticleParam, bool>> linqWhere = null)
        {
            doCount = 0;
            // Same paging as the overload above, but sorted by several key selectors, each paired
            // with a bool.
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, linqOrder, linqWhere, Include());
        }

        /// <summary>
        /// 范围查询获得单页
        /// </summary>
        public static IList<ArticleParam> GetAllList(int count = 0, Expression<Func<ArticleParam, bool>> linqWhere = null, Expression<Func<ArticleParam, Object>> keySelector = null, bool isDesc = false)
        {
            // Fetches without paging, through GetDataEntity with count, filtered by linqWhere and
            // sorted by keySelector.
            return ReadContext.GetDataEntity(count, linqWhere, Include(), keySelector, isDesc);
        }

        /// <summary>
        /// 范围查询获得单页
        /// </summary>
        public static IList<ArticleParam> GetAllList(int count, Expression<Func<ArticleParam, bool>> linqWhere, Dictionary<Expression<Func<ArticleParam, object>>, bool> linqOrder)
        {
            // Same as the overload above, but the order comes from the several keys in linqOrder.
            return ReadContext.GetDataEntity(count, linqWhere, Include(), linqOrder);
        }
        #endregion 增删改查
    }
}
