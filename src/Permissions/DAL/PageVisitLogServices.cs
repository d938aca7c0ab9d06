/*
 * Maps page-visit rows written by PageAnalyticsAttribute and provides their insert. ModelCreating
 * sets the table, key and column types; Insert opens a fresh write context per row.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 页面访问记录数据层
    /// </summary>
    public class PageVisitLogServices : MySystemDataServiceBase<PageVisitLog>
    {
        /// <summary>
        /// The table name is resolved by ChannelTypeManager from the entity's type name.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(PageVisitLog).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PageVisitLog>().ToTable(TableName());
            builder.Entity<PageVisitLog>().HasKey(m => m.ID);
            builder.Entity<PageVisitLog>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            builder.Entity<PageVisitLog>().Property(m => m.WebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//站点
            // Url, UrlReferrer and UserAgent use the long-text marker and have no max length, so
            // long addresses are stored whole.
            builder.Entity<PageVisitLog>().Property(m => m.Url).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//访问地址
            builder.Entity<PageVisitLog>().Property(m => m.UrlReferrer).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//来源地址
            builder.Entity<PageVisitLog>().Property(m => m.UserAgent).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//浏览器标识
            // SessionId is capped at 100 characters, while AddIp keeps the 50-character limit used
            // by the other tables.
            builder.Entity<PageVisitLog>().Property(m => m.SessionId).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//会话
            // StatusCode defaults to 0; PageAnalyticsAttribute sets it from the response before
            // inserting.
            builder.Entity<PageVisitLog>().Property(m => m.StatusCode).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//状态码
            builder.Entity<PageVisitLog>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//访问时间
            builder.Entity<PageVisitLog>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//访问Ip
        }

        public static long Insert(PageVisitLog model)
        {
            // model.ID on success, -1 when InsertEntity returns false; PageAnalyticsAttribute
            // ignores the return value.
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
}
