/*
 * Maps the PermissionsMenu entity, one admin menu row, to its table and inserts menus in batches.
 * ModelCreating sets the table from TableName, keys on ID and marks each column required. It caps
 * text lengths: Title, CheckKey and IconCode at 200, Url at 500, AddIp and LastIp at 50. It also
 * indexes CheckKey. Each row carries site, parent, sort, left and right values, level and child
 * count, alongside display, new-window, verification and status flags.
 */
using System.Collections.Generic;
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 后台菜单数据层
    /// </summary>
    public class PermissionsMenuServices : MySystemDataServiceBase<PermissionsMenu>
    {
        /// <summary>
        /// The table name is resolved by ChannelTypeManager from the entity type name, and
        /// ModelCreating maps to that name, so both see the same table.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(PermissionsMenu).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsMenu>().ToTable(TableName());
            builder.Entity<PermissionsMenu>().HasKey(m => m.ID);
            builder.Entity<PermissionsMenu>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            builder.Entity<PermissionsMenu>().Property(m => m.WebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//站点
            builder.Entity<PermissionsMenu>().Property(m => m.ParentId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//上级
            builder.Entity<PermissionsMenu>().Property(m => m.PId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//排序
            builder.Entity<PermissionsMenu>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//标题
            builder.Entity<PermissionsMenu>().Property(m => m.Url).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);//链接
            builder.Entity<PermissionsMenu>().Property(m => m.CheckKey).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//权限键
            builder.Entity<PermissionsMenu>().Property(m => m.IconCode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//图标
            builder.Entity<PermissionsMenu>().Property(m => m.PermissionsList).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//附属权限
            // Flag defaults: IsDisplay, IsVerify and Status start true, and IsOpenNew starts
            // false.
            builder.Entity<PermissionsMenu>().Property(m => m.IsDisplay).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);//是否显示
            builder.Entity<PermissionsMenu>().Property(m => m.IsOpenNew).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);//新窗口
            builder.Entity<PermissionsMenu>().Property(m => m.IsVerify).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);//验证权限
            builder.Entity<PermissionsMenu>().Property(m => m.Status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);//状态
            // LeftId, RightId, Leveled and Count all default to 0. The mapping enforces no
            // relation between them or with ParentId, so the code that writes menus must keep them
            // consistent.
            builder.Entity<PermissionsMenu>().Property(m => m.LeftId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//左值
            builder.Entity<PermissionsMenu>().Property(m => m.RightId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//右值
            builder.Entity<PermissionsMenu>().Property(m => m.Leveled).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//层级
            builder.Entity<PermissionsMenu>().Property(m => m.Count).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//子级数量
            builder.Entity<PermissionsMenu>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<PermissionsMenu>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
            builder.Entity<PermissionsMenu>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//最近修改时间
            builder.Entity<PermissionsMenu>().Property(m => m.LastIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//最近修改Ip
            // Indexes the CheckKey column so lookups by permission key need not scan the table.
            // The index is not declared unique, so duplicate keys are accepted.
            builder.Entity<PermissionsMenu>().HasIndex(m => m.CheckKey);
        }

        /// <summary>
        /// 批量插入菜单
        /// </summary>
        public static bool Insert(IList<PermissionsMenu> list)
        {
            // Hands the whole list to WriteContext.InsertListEntity in one call and returns only
            // its success flag. Unlike the log Insert, it gives back no IDs.
            return WriteContext.InsertListEntity(list);
        }
    }
}
