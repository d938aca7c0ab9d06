/*
 * Maps the ArticleParamType entity to its table and wraps inserts, updates, deletes and lookup by
 * id, with every write going through WriteContext. Unlike ArticleParamServices, it sets no index
 * or relation itself. ArticleParam rows point here through ArticleParamTypeId, and the cascade
 * configured on that side removes them when a type is deleted.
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
    public class ArticleParamTypeServices : MySystemDataServiceBase<ArticleParamType>
    {
        #region 基本信息

        public static string TableName()
        {
            // Same lookup as ArticleParamServices.TableName, keyed by the type name
            // ArticleParamType.
            return ChannelTypeManager.GetTable(typeof(ArticleParamType).Name);
        }

        /// <summary>
        /// 创建
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<ArticleParamType>().ToTable(TableName());
            builder.Entity<ArticleParamType>().HasKey(m => m.ID);
            builder.Entity<ArticleParamType>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();
            // Title holds up to 50 characters, the same cap as AddIp.
            builder.Entity<ArticleParamType>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // Count is a required numeric column that defaults to 0.
            builder.Entity<ArticleParamType>().Property(m => m.Count).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleParamType>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ArticleParamType>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }

        /// <summary>
        /// 基础列
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // Only ID is flagged true, matching the shape ArticleParamServices.GetDataColumn
            // returns.
            return new Dictionary<string, bool>() {
                { "ID",true },
                { "Title",false },
                { "Count",false },
                { "AddTime",false },
                { "AddIp",false }
            };
        }

        #endregion 基本信息

        #region 增删改查

        /// <summary>
        /// 新增
        /// </summary>
        public static long Insert(ArticleParamType model)
        {
            // Returns model.ID after a successful InsertEntity and -1 on failure, so a negative
            // result must not be used as an ArticleParamTypeId.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            return -1;
        }

        /// <summary>
        /// 新增
        /// </summary>
        public static bool InsertList(IList<ArticleParamType> list)
        {
            return WriteContext.InsertListEntity(list);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static bool Update(ArticleParamType model)
        {
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 更新
        /// </summary>
        public static bool UpdateList(IList<ArticleParamType> list)
        {
            return WriteContext.UpdateListEntity(list);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static bool DeletebyId(Int64 id)
        {
            // Deleting a type also deletes the ArticleParam rows that reference it, because of the
            // cascade set up in ArticleParamServices.ModelCreating.
            return WriteContext.DeleteEntity((model => model.ID == id));
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static bool DeleteList(IList<Int64> idlist)
        {
            // All ids in idlist are removed through one DeleteEntity call, and each takes its
            // ArticleParam rows with it through the cascade.
            return WriteContext.DeleteEntity((model => idlist.Contains(model.ID)));
        }

        #endregion 增删改查

        #region 帮助

        /// <summary>
        /// 查询
        /// </summary>
        public static ArticleParamType GetModelbyId(long Id)
        {
            // Requests at most one row with this Id, ordered by ID, and returns null when none
            // exists.
            var list = GetAllList(1, (model => model.ID == Id), (model => model.ID));
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        #endregion 帮助
    }
}
