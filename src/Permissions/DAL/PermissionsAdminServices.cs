/*
 * Maps back-office administrator accounts and provides insert, update and lookups by ID and by
 * user name. ModelCreating defines password and salt columns, the super-administrator flag, the
 * comma-separated permission keys read by AdminHelper.CheckMenus, and the unique user name. Each
 * helper opens a new context for its single call.
 */
using System.Collections.Generic;
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 后台管理员数据层
    /// </summary>
    public class PermissionsAdminServices : MySystemDataServiceBase<PermissionsAdmin>
    {
        /// <summary>
        /// The table name is resolved by ChannelTypeManager from the entity's type name.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(PermissionsAdmin).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsAdmin>().ToTable(TableName());
            builder.Entity<PermissionsAdmin>().HasKey(m => m.ID);
            builder.Entity<PermissionsAdmin>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            builder.Entity<PermissionsAdmin>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//登录名
            builder.Entity<PermissionsAdmin>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//姓名
            // Password and Salt are separate columns, capped at 200 and 100 characters.
            builder.Entity<PermissionsAdmin>().Property(m => m.Password).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//密码
            builder.Entity<PermissionsAdmin>().Property(m => m.Salt).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//密码盐
            // IsSuper defaults to false; when true, CheckMenus grants every permission key.
            builder.Entity<PermissionsAdmin>().Property(m => m.IsSuper).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);//超级管理员
            // PermissionsList holds permission keys separated by commas with no length limit;
            // CheckMenus matches whole entries, ignoring case.
            builder.Entity<PermissionsAdmin>().Property(m => m.PermissionsList).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//权限键
            // Status defaults to true; CheckMenus treats a false Status as not logged in.
            builder.Entity<PermissionsAdmin>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);//状态
            builder.Entity<PermissionsAdmin>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<PermissionsAdmin>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
            // LastTime and LastIp hold the most recent login time and address, separate from the
            // AddTime and AddIp of account creation.
            builder.Entity<PermissionsAdmin>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//最近登录时间
            builder.Entity<PermissionsAdmin>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//最近登录Ip
            // The unique index refuses a second account with an existing UserName, so
            // GetModelbyUserName finds at most one row.
            builder.Entity<PermissionsAdmin>().HasIndex(m => m.UserName).IsUnique();
        }

        public static long Insert(PermissionsAdmin model)
        {
            // model.ID on success, -1 when InsertEntity returns false, for example when it rejects
            // the insert.
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }

        public static bool Update(PermissionsAdmin model)
        {
            // Returns UpdateEntity's result directly; callers must check false themselves.
            return WriteContext.UpdateEntity(model);
        }

        public static PermissionsAdmin GetModelbyId(long id)
        {
            // Count-limited query with count 1 on ID; returns null when no row matches.
            var mlist = GetAllList(1, model => model.ID == id, model => model.ID, false);
            return mlist != null && mlist.Count > 0 ? mlist[0] : null;
        }

        public static PermissionsAdmin GetModelbyUserName(string userName)
        {
            // Same single-row pattern as GetModelbyId, filtered on UserName and ordered by ID
            // ascending; null when no account has that name.
            var mlist = GetAllList(1, model => model.UserName == userName, model => model.ID, false);
            return mlist != null && mlist.Count > 0 ? mlist[0] : null;
        }
    }
}
