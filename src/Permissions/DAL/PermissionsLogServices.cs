/*
 * Maps the PermissionsLog entity to its table and writes one log row at a time. ModelCreating
 * works on an Entity Framework DbModelBuilder. It points the entity at the name from TableName,
 * makes ID the key, marks each mapped column required, and caps the short text columns at 100 or
 * 50 characters. Insert adds a single entity through the shared WriteContext and reports the
 * outcome as a number.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 后台操作日志数据层
    /// </summary>
    public class PermissionsLogServices : MySystemDataServiceBase<PermissionsLog>
    {
        /// <summary>
        /// The table name comes from ChannelTypeManager, keyed by the entity's type name, so
        /// ModelCreating and any other caller resolve the same table.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(PermissionsLog).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<PermissionsLog>().ToTable(TableName());
            builder.Entity<PermissionsLog>().HasKey(m => m.ID);
            builder.Entity<PermissionsLog>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            builder.Entity<PermissionsLog>().Property(m => m.LogType).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//日志类型
            builder.Entity<PermissionsLog>().Property(m => m.LogTypeName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//日志类型名称
            builder.Entity<PermissionsLog>().Property(m => m.UserId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//管理员
            builder.Entity<PermissionsLog>().Property(m => m.UserName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//登录名
            builder.Entity<PermissionsLog>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);//姓名
            builder.Entity<PermissionsLog>().Property(m => m.Message).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//操作说明
            builder.Entity<PermissionsLog>().Property(m => m.Content).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);//操作数据
            builder.Entity<PermissionsLog>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<PermissionsLog>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
        }

        /// <summary>
        /// Returns the ID read from the model once WriteContext.InsertEntity reports success.
        /// Returns -1 when it reports failure, so callers must treat -1 as not saved.
        /// </summary>
        public static long Insert(PermissionsLog model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
}
