/*
 * Data-access layer for article user messages, built on a generic service base whose WriteContext
 * and ReadContext do the database work. ModelCreating maps the entity to a table whose name comes
 * from ChannelTypeManager, sets defaults and lengths, and makes every message reference an
 * existing article. The static write methods hand entities or predicates to WriteContext and
 * report success as a bool, or an ID for a single insert. The read methods go through ReadContext
 * and pass Include() each time, so the related Article is loaded along with each message.
 * GetModelbyId is built on the unpaged GetAllList.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.MySystemData;
using System.Data.Entity;
using Lanravia.Models;
using System.Data.Entity.Infrastructure;

namespace Lanravia.DAL
{
    /// <summary>
    /// Every member is static apart from the ModelCreating override, so callers use the class
    /// without creating an instance.
    /// </summary>
    public class ArticleUserMessageServices : MySystemDataServiceBase<ArticleUserMessage>
    {
        /// <summary>
        /// 获取表名
        /// </summary>
        /// <returns></returns>
        public static string TableName()
        {
          // The table name is looked up by the entity's type name, so ModelCreating and any other
          // caller of TableName get the same name.
          return Lanravia.ChannelTypeManager.GetTable(typeof(ArticleUserMessage).Name);
        }

        /// <summary>
        /// 必须复写ModelCreating 指定表名
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // The mapping must use TableName(), or the model would point at a different table from
            // the one ChannelTypeManager names.
            builder.Entity<ArticleUserMessage>().ToTable(TableName());
            builder.Entity<ArticleUserMessage>().HasKey(m => m.ID);
            builder.Entity<ArticleUserMessage>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // The four id columns are required and default to 0, so a top-level message that is
            // not a reply keeps ReplyMessageId and ReplyUserId at 0.
            builder.Entity<ArticleUserMessage>().Property(m => m.UserId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleUserMessage>().Property(m => m.ArticleId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleUserMessage>().Property(m => m.ReplyMessageId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ArticleUserMessage>().Property(m => m.ReplyUserId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // NickName and UserPic take at most 200 characters and addIp at most 50; Images and
            // Comment have no maximum length and use the long-text default.
            builder.Entity<ArticleUserMessage>().Property(m => m.NickName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ArticleUserMessage>().Property(m => m.UserPic).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ArticleUserMessage>().Property(m => m.Images).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<ArticleUserMessage>().Property(m => m.Comment).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<ArticleUserMessage>().Property(m => m.addTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ArticleUserMessage>().Property(m => m.addIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            //建立外键 FK_articleUserMessage_article, 中间表articleUserMessage所有articleId列的内容必须要在article表的ID中出现。
            builder.Entity<ArticleUserMessage>().HasRequired(x => x.Article).WithMany().HasForeignKey(f => f.ArticleId).WillCascadeOnDelete(true);
        }

        /// <summary>
        /// 获取数据列
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {           
            // The keys repeat the mapped property names. Only ID has true, the same property that
            // ModelCreating sets as the key.
            return new Dictionary<string, bool>
            {
                {"ID",true},
                {"UserId",false},
                {"ArticleId",false},
                {"ReplyMessageId",false},
                {"ReplyUserId",false},
                {"NickName",false},
                {"UserPic",false},
                {"Images",false},
                {"Comment",false},
                {"addTime",false},
                {"addIp",false},
            };
        }

        #region Insert

        /// <summary>
        /// 将实例插入数据库 返回插入的ID
        /// </summary>
        public static long Insert(ArticleUserMessage model)
        {
            // The ID is read from the model only after InsertEntity reports success.
            if (WriteContext.InsertEntity<ArticleUserMessage>(model))
            {
                return model.ID;
            }
            // -1 means the insert failed, which callers can tell apart from any real ID.
            return -1;
        }

        /// <summary>
        /// 将集合插入数据库(注意IList集合的泛型用父类)
        /// </summary>
        public static bool InsertList(IList<ArticleUserMessage> list)
        {
            return WriteContext.InsertListEntity<ArticleUserMessage>(list);
        }

        #endregion

        #region Update

        /// <summary>
        /// 修改实例
        /// </summary>
        public static bool Update(ArticleUserMessage model)
        {
            return WriteContext.UpdateEntity<ArticleUserMessage>(model);
        }

        /// <summary>
        /// 修改集合(注意IList集合的泛型用父类)
        /// </summary>
        public static bool UpdateList(IList<ArticleUserMessage> list)
        {
            return WriteContext.UpdateListEntity<ArticleUserMessage>(list);
        }

        #endregion

        #region Delete

        /// <summary>
        /// 删除实例
        /// </summary>
        public static bool DeletebyId(long id)
        {
            // Unlike the expression-based DeleteList, this passes no Include(), so the Article is
            // not loaded.
            return WriteContext.DeleteEntity<ArticleUserMessage>(model => model.ID == id);
        }

        /// <summary>
        /// 批量删除已知id的信息
        /// </summary>
        public static bool DeleteList(IList<long> idlist)
        {
            // The list is captured in the predicate, so an empty idlist matches no rows.
            return WriteContext.DeleteEntity<ArticleUserMessage>(model => idlist.Contains(model.ID));
        }

        #endregion

        #region GetModel

        /// <summary>
        /// 通过编号获取实例
        /// </summary>
        public static ArticleUserMessage GetModelbyId(long Id)
        {
             // This asks for at most one row matching the ID, ordered by ID, and returns it, or
             // null when the list is null or empty.
             var ls = GetAllList(1, model => model.ID == Id,model=>model.ID);
             return (ls != null && ls.Count > 0) ? ls[0] : null;
        }


        /// <summary>
        /// 实例信息的自定义预加载
        /// </summary>
        public static PreOperation<ArticleUserMessage> Include()
        {
            // The returned PreOperation wraps the query in Include(Article). Every read and count
            // below, and the expression delete, passes it so the navigation is loaded as part of
            // the query.
            return new PreOperation<ArticleUserMessage>(list =>
            {
                return list.Include(model => model.Article);
            });
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        public static bool DeleteList(Expression<Func<ArticleUserMessage, bool>> expression)
        {
            // An arbitrary predicate can match many rows, and Include() is passed with it.
            return WriteContext.DeleteEntity<ArticleUserMessage>(expression, Include());
        }

        /// <summary>
        /// 直接获取符合条件的记录总数,不需要将记录提取到本地.
        /// </summary>
        public static long GetCount(Expression<Func<ArticleUserMessage, bool>> linqWhere = null)
        {
            // linqWhere defaults to null and is passed to CountEntity unchanged, together with
            // Include().
            return ReadContext.CountEntity<ArticleUserMessage>(linqWhere, Include());
        }

        #endregion

        #region PageModel

        /// <summary>
        /// 获取实体的分页列表
        /// </summary>
        public static IList<ArticleUserMessage> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleUserMessage, object>> keySelector = null, bool isDesc = false, Expression<Func<ArticleUserMessage, bool>> linqWhere = null)
        {
            // doCount is set before the call, and the out argument of GetDataPageEntity gives its
            // final value.
            doCount = 0;
            return ReadContext.GetDataPageEntity<ArticleUserMessage>(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere, Include());
        }

        /// <summary>
        /// 获取实体的分页列表
        /// </summary>
        public static IList<ArticleUserMessage> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleUserMessage, object>>, bool> linqOrder, Expression<Func<ArticleUserMessage, bool>> linqWhere = null)
        {
            doCount = 0;
            // This overload orders by a dictionary whose keys are sort expressions and whose bool
            // values are handed on as linqOrder, in place of a single keySelector and isDesc.
            return ReadContext.GetDataPageEntity<ArticleUserMessage>(pageSize, pageIndex, out doCount, linqOrder, linqWhere, Include());
        }

        #endregion

        #region List
        /// <summary>
        /// 不分页的获取实体表
        /// </summary>
        public static IList<ArticleUserMessage> GetAllList(int count = 0, Expression<Func<ArticleUserMessage, bool>> linqWhere = null, Expression<Func<ArticleUserMessage, object>> keySelector = null, bool isDesc = false)
        {
            // With all defaults the call becomes GetDataEntity(0, null, Include(), null, false),
            // and ReadContext decides what a count of 0 means.
            return ReadContext.GetDataEntity<ArticleUserMessage>(count, linqWhere, Include(), keySelector, isDesc);
        }

        /// <summary>
        /// 不分页的获取实体表
        /// </summary>
        public static IList<ArticleUserMessage> GetAllList(int count, Expression<Func<ArticleUserMessage, bool>> linqWhere, Dictionary<Expression<Func<ArticleUserMessage, object>>, bool> linqOrder)
        {
            // The same unpaged read as above, with linqOrder in place of keySelector and isDesc.
            return ReadContext.GetDataEntity<ArticleUserMessage>(count, linqWhere, Include(), linqOrder);
        }
        #endregion

    }
}
