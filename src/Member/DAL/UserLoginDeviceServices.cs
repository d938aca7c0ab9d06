/*
 * Maps member login-device records, each holding an access token and expiry for a member ID, and
 * adds insert and delete helpers. Every helper takes a new write context from the base class for
 * its single operation. The unique index on AccessToken lets one token identify one device row.
 */
using System.Data.Entity;
using Lanravia.Models;
using Lanravia.MySystemData;

namespace Lanravia.DAL
{
    /// <summary>
    /// 会员登录设备数据层
    /// </summary>
    public class UserLoginDeviceServices : MySystemDataServiceBase<UserLoginDevice>
    {
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(UserLoginDevice).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<UserLoginDevice>().ToTable(TableName());
            builder.Entity<UserLoginDevice>().HasKey(m => m.ID);
            builder.Entity<UserLoginDevice>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();//唯一标识
            // UserID defaults to 0 and AccessToken is capped at 200 characters, so tokens longer
            // than that cannot be stored.
            builder.Entity<UserLoginDevice>().Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);//会员
            builder.Entity<UserLoginDevice>().Property(m => m.AccessToken).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);//访问令牌
            builder.Entity<UserLoginDevice>().Property(m => m.ExpireTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//过期时间
            builder.Entity<UserLoginDevice>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);//添加时间
            builder.Entity<UserLoginDevice>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);//添加Ip
            // A second insert with an AccessToken already in the table is refused by this unique
            // index.
            builder.Entity<UserLoginDevice>().HasIndex(m => m.AccessToken).IsUnique();
        }

        public static long Insert(UserLoginDevice model)
        {
            // Same contract as the other services: model.ID on success, -1 when InsertEntity
            // returns false.
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }

        public static bool Delete(long userId, string accessToken)
        {
            // Both UserID and AccessToken must match, so a valid token paired with another
            // member's ID deletes nothing; the result is whatever DeleteEntity reports.
            return WriteContext.DeleteEntity<UserLoginDevice>(model => model.UserID == userId && model.AccessToken == accessToken);
        }
    }
}
