/*
 * Maps the member entity to its table and provides insert and lookup by ID on top of the shared
 * data-service base. ModelCreating sets the table name, key, column lengths and defaults. The
 * static helpers each open a fresh context from the base class's WriteContext or ReadContext
 * properties.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 会员数据层
    /// </summary>
    public class MemberUsersServices : MySystemDataServiceBase<MemberUsers>
    {
        /// <summary>
        /// The table name is resolved through ChannelTypeManager from the entity's type name, not
        /// written here, so ModelCreating and any other caller share one mapping.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(MemberUsers).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<MemberUsers>().ToTable(TableName());
            builder.Entity<MemberUsers>().HasKey(m => m.ID);
            // String columns below pair HasMaxLength with the ColumnType_LimitText marker from the
            // base class; Status and AddTime use a boolean and the ColumnType_DateTime marker
            // instead.
            builder.Entity<MemberUsers>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            builder.Entity<MemberUsers>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//用户名
            builder.Entity<MemberUsers>().Property(m => m.NickName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//昵称
            builder.Entity<MemberUsers>().Property(m => m.Mobile).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//手机
            builder.Entity<MemberUsers>().Property(m => m.Email).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//邮箱
            builder.Entity<MemberUsers>().Property(m => m.Avatar).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);//头像
            builder.Entity<MemberUsers>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);//状态
            builder.Entity<MemberUsers>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<MemberUsers>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
        }

        /// <summary>
        /// Returns model.ID as it stands after InsertEntity reports success, or -1 when it reports
        /// failure, so callers must treat -1 as "not saved".
        /// </summary>
        public static long Insert(MemberUsers model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }

        public static MemberUsers GetModelbyId(long id)
        {
            // Reuses the count-limited GetAllList with count 1, filtered on ID and ordered by ID
            // ascending; with a key match there is at most one row, and an empty or null result
            // yields null.
            var mlist = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return mlist != null && mlist.Count > 0 ? mlist[0] : null;
        }
    }
}
