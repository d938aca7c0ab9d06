/*
 * Gives the UserFavorite entity its database mapping and a set of static data-access helpers.
 * ModelCreating sets the table name, required columns, length limits, defaults and two cascading
 * foreign keys. The insert, update and delete helpers hand off to WriteContext. The query helpers
 * hand off to ReadContext and pass Include(), so Article is loaded with each favorite returned.
 * GetDataColumn lists the column names and flags ID as the only key column.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Lanravia.Models;
using System.Linq.Expressions;
using Lanravia.MySystemData;
using System.Data.Entity;

namespace Lanravia.DAL
{
    public class UserFavoriteServices : MySystemData.MySystemDataServiceBase<UserFavorite>
    {
        /// <summary>
        /// The name comes from ChannelTypeManager, keyed by the type name "UserFavorite", so the
        /// mapping below and any other caller get the same table name.
        /// </summary>
        public static string TableName()
        {
            return ChannelTypeManager.GetTable(typeof(UserFavorite).Name);
        }

        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<UserFavorite>().ToTable(TableName());
            builder.Entity<UserFavorite>().HasKey(m => m.ID);
            builder.Entity<UserFavorite>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // UserId and ArticleId default to 0, and each is also the foreign key set up at the
            // end of this method.
            builder.Entity<UserFavorite>().Property(m => m.UserId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<UserFavorite>().Property(m => m.ArticleId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // Title and Image are capped at 200 characters, and addIp at 50; their defaults are
            // the base class's column-type constants.
            builder.Entity<UserFavorite>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFavorite>().Property(m => m.Image).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFavorite>().Property(m => m.Color).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<UserFavorite>().Property(m => m.addTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<UserFavorite>().Property(m => m.addIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50) .HasDefaultValue(ColumnType_LimitText);

            // Deleting an Article or a member user also deletes their favorites. WithMany() has no
            // argument, so neither principal gets a collection of favorites.
            builder.Entity<UserFavorite>().HasRequired(x => x.Article).WithMany().HasForeignKey(f => f.ArticleId).WillCascadeOnDelete(true);
            builder.Entity<UserFavorite>().HasRequired(x => x.MemberUsers).WithMany().HasForeignKey(f => f.UserId).WillCascadeOnDelete(true);
        }
        /// <summary>
        /// The keys match the mapped property names. Only ID is flagged true, which matches the
        /// single HasKey above.
        /// </summary>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();

            result.Add("ID", true);

            result.Add("UserId", false);

            result.Add("ArticleId", false);

            result.Add("Title", false);

            result.Add("Image", false);

            result.Add("Color", false);

            result.Add("addTime", false);

            result.Add("addIp", false);


            return result;
        }

        #region 写入方法
        /// <summary>
        /// 写入数据
        /// </summary>
        /// <param name="model">要写入的数据对象</param>
        /// <returns>写入后的ID，失败返回-1</returns>
        public static long Insert(UserFavorite model)
        {
            // On success the ID is read back from the model after the insert call; -1 means
            // InsertEntity returned false.
            if (!WriteContext.InsertEntity<UserFavorite>(model)) return -1;
            return model.ID;
        }
        /// <summary>
        /// 批量写入数据项
        /// </summary>
        /// <param name="list">要批量写入的对象列表</param>
        /// <returns>写入状态</returns>
        public static bool InsertList(IList<UserFavorite> list)
        {
            return WriteContext.InsertListEntity<UserFavorite>(list);
        }

        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="model">要修改的数据对象</param>
        public static bool Update(UserFavorite model)
        {
            return WriteContext.UpdateEntity<UserFavorite>(model);
        }
        /// <summary>
        /// 批量更新数据项
        /// </summary>
        /// <param name="list">要批量更新的对象列表</param>
        /// <returns>更新状态</returns>
        public static bool UpdateList(IList<UserFavorite> list)
        {
            return WriteContext.UpdateListEntity<UserFavorite>(list);
        }
        /// <summary>
        /// 删除一条数据
        /// </summary>
        /// <param name="id"></param>
        public static bool DeletebyId(long id)
        {
            // This predicate is passed without Include(), unlike the expression-based DeleteList
            // overload below.
            return WriteContext.DeleteEntity<UserFavorite>(model => model.ID == id);
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="idlist"></param>
        public static bool DeleteList(IList<long> idlist)
        {
            // The IList<long> overload filters by membership in idlist. Calls that pass a lambda
            // instead resolve to the expression overload.
            return WriteContext.DeleteEntity<UserFavorite>(model => idlist.Contains(model.ID));
        }


        #endregion
        #region 查询方法

        public static UserFavorite GetModelbyId(long Id)
        {
            // Asks for at most one row matching the ID, sorted by ID ascending, and returns null
            // when nothing matches or the list is null.
            IList<UserFavorite> models = GetAllList(1, model => model.ID == Id, model => model.ID, false);
            if (models != null && models.Count > 0)
            {
                return models[0];
            }
            return null;
        }

        /// <summary>
        /// A new PreOperation is built on each call, and it eager-loads the Article navigation for
        /// the query it is applied to.
        /// </summary>
        public static PreOperation<UserFavorite> Include()
        {
            return new PreOperation<UserFavorite>(list => list.Include(model => model.Article));
        }

        public static bool DeleteList(Expression<Func<UserFavorite, bool>> expression)
        {
            return WriteContext.DeleteEntity(expression, Include());
        }

        public static long GetCount(Expression<Func<UserFavorite, bool>> linqWhere = null)
        {
            return ReadContext.CountEntity(linqWhere, Include());
        }

        public static IList<UserFavorite> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserFavorite, object>> keySelector = null, bool isDesc = false, Expression<Func<UserFavorite, bool>> linqWhere = null)
        {
            doCount = 0;
            // Single-key paging: keySelector and isDesc set the order, and doCount is filled by
            // GetDataPageEntity.
            return ReadContext.GetDataPageEntity<UserFavorite>(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, Include());
        }
        public static IList<UserFavorite> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserFavorite, object>>, bool> linqOrder, Expression<Func<UserFavorite, bool>> linqWhere = null)
        {
            doCount = 0;
            // Same as the overload above, except the ordering comes from a dictionary of key
            // selectors paired with bool flags.
            return ReadContext.GetDataPageEntity<UserFavorite>(pageSize,pageIndex, out doCount, linqOrder, linqWhere,Include());
        }
        /// <summary>
        /// With every default left in place, this passes count 0, no filter and no ordering key to
        /// GetDataEntity.
        /// </summary>
        public static IList<UserFavorite> GetAllList(int count = 0, Expression<Func<UserFavorite, bool>> linqWhere = null, Expression<Func<UserFavorite, object>> keySelector = null, bool isDesc = false)
        {
            return ReadContext.GetDataEntity<UserFavorite>(count, linqWhere, Include(), keySelector, isDesc);
        }
        public static IList<UserFavorite> GetAllList(int count, Expression<Func<UserFavorite, bool>> linqWhere, Dictionary<Expression<Func<UserFavorite, object>>, bool> linqOrder)
        {
            return ReadContext.GetDataEntity<UserFavorite>(count, linqWhere, Include(), linqOrder);
        }
        #endregion

    }
}
