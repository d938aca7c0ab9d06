/*
 * Maps MemberUsersLog to its table for Entity Framework code-first and inserts rows through the
 * shared write context. All columns are required and given defaults, and string lengths are capped
 * except for the message.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 会员操作日志数据层
    /// </summary>
    public class MemberUsersLogServices : MySystemDataServiceBase<MemberUsersLog>
    {
        /// <summary>
        /// The table name is looked up through ChannelTypeManager by the entity's type name rather
        /// than fixed here.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(MemberUsersLog).Name); }
        /// <summary>
        /// Called while Entity Framework builds the model, so the table name and column rules below
        /// apply to every query and insert on this entity.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUsersLog>().ToTable(TableName());
            builder.Entity<MemberUsersLog>().HasKey(m => m.ID);
            builder.Entity<MemberUsersLog>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            // The log type enum is stored in its own column type with a default of 0.
            builder.Entity<MemberUsersLog>().Property(m => m.LogType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);//日志类型
            builder.Entity<MemberUsersLog>().Property(m => m.UserId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//会员
            // Length limits: Mobile 50, Email 200, UserName 100 and AddIp 50; Message has no
            // maximum and uses the long-text default.
            builder.Entity<MemberUsersLog>().Property(m => m.Mobile).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//手机
            builder.Entity<MemberUsersLog>().Property(m => m.Email).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//邮箱
            builder.Entity<MemberUsersLog>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//用户名
            builder.Entity<MemberUsersLog>().Property(m => m.Message).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//说明
            builder.Entity<MemberUsersLog>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<MemberUsersLog>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
        }

        /// <summary>
        /// Returns the model's ID once InsertEntity reports success, and -1 when it reports
        /// failure.
        /// </summary>
        public static long Insert(MemberUsersLog model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
}
