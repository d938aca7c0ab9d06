/*
 * Data access for ChannelLink records: it maps the entity to its table for Entity Framework, lists
 * its columns for PropertyHelper, and wraps insert, update, delete and single-record lookup.
 * ModelCreating has to run while the model is built, so that the table name from
 * ChannelTypeManager and the column rules are in place before the static write methods or
 * GetAllList touch the table. Writes go through WriteContext and reads through GetAllList. Every
 * write returns a success flag, except Insert, which returns the new key or -1.
 */
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using Lanravia;

namespace Lanravia.DAL
{
    /// <summary>
    /// The generic argument ties the base class to ChannelLink. Every member except ModelCreating
    /// is static, so callers need no instance.
    /// </summary>
    public class ChannelLinkServices : MySystemDataServiceBase<ChannelLink>
    {
        #region 数据表操作

        public static string TableName()
        {
            // The table name is looked up at run time from the type name "ChannelLink", not fixed
            // here. ModelCreating and any other caller of TableName therefore always get the same
            // table.
            return ChannelTypeManager.GetTable(typeof(ChannelLink).Name);
        }

        /// <summary>
        /// 配置数据表
        /// </summary>
        /// <param name="builder"></param>
        public override void ModelCreating(DbModelBuilder builder)
        {
            // Mapping through TableName() keeps the physical table in line with whatever
            // ChannelTypeManager returns.
            builder.Entity<ChannelLink>().ToTable(TableName());
            // ID is the primary key, and Insert reads it back after a successful save, so the save
            // has to fill it in.
            builder.Entity<ChannelLink>().HasKey(m => m.ID);

            // Every property below gets the same MyDataHelperAbstract.IsUnicode flag and is marked
            // required, so switching the flag changes all columns at once.
            builder.Entity<ChannelLink>().Property(m => m.ID).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired();

            builder.Entity<ChannelLink>().Property(m => m.ChannelId).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);

            // Length caps differ by column: 200 for the title, image paths and text1 to text10, 50
            // for colours and IP fields, and 500 for Url. Description and Comment take
            // ColumnType_LongText and have no cap.
            builder.Entity<ChannelLink>().Property(m => m.Title).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.Description).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<ChannelLink>().Property(m => m.Image).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.ImageColor).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.BackgroundImage).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.BackgroundColor).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.Comment).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            // Pid, like ChannelId, is numeric and defaults to 0.
            builder.Entity<ChannelLink>().Property(m => m.Pid).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(0);

            builder.Entity<ChannelLink>().Property(m => m.Url).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // Status defaults to false.
            builder.Entity<ChannelLink>().Property(m => m.Status).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(false);
            // AddTime and LastTime are both given ColumnType_DateTime as their default.
            builder.Entity<ChannelLink>().Property(m => m.AddTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ChannelLink>().Property(m => m.AddIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.LastTime).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ChannelLink>().Property(m => m.LastIp).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text1).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text2).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text3).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text4).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text5).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text6).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text7).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text8).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text9).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelLink>().Property(m => m.text10).IsUnicode(MyDataHelperAbstract.IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);

            // Each link needs a Channel, joined through ChannelId. WithMany() adds no collection
            // on the Channel side, and deleting a Channel removes its links by cascade.
            builder.Entity<ChannelLink>().HasRequired(x => x.Channel).WithMany().HasForeignKey(f => f.ChannelId).WillCascadeOnDelete(true);
        }

        /// <summary>
        /// 查询表字段列
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            // ID is the only property added with true; all others use AddProperty's default third
            // argument. Each call assigns its result back, so the dictionary that AddProperty
            // returns is the one carried forward.
            var propertyList = new Dictionary<string, bool>();
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.ID, true);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.ChannelId);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Title);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Description);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Image);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.ImageColor);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.BackgroundImage);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.BackgroundColor);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Comment);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Pid);

            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Url);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.Status);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.AddTime);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.AddIp);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.LastTime);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.LastIp);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text1);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text2);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text3);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text4);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text5);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text6);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text7);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text8);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text9);
            propertyList = PropertyHelper.AddProperty<ChannelLink>(propertyList, m => m.text10);

            // This list and the property list in ModelCreating cover the same properties; a new
            // column must be added to both.
            return propertyList;
        }
        #endregion

        #region 增删改
        /// <summary>
        /// 添加单条记录
        /// </summary>
        /// <returns></returns>
        public static long Insert(ChannelLink model)
        {
            // The key is read from the model after InsertEntity reports success, and -1 signals
            // failure. For example, a model saved with ID 42 returns 42, while a failed save
            // returns -1.
            return WriteContext.InsertEntity(model) ? model.ID : -1;
        }

        /// <summary>
        /// 添加多条记录
        /// </summary>
        /// <returns></returns>
        public static bool InsertList(IList<ChannelLink> list)
        {
            // The whole list goes to InsertListEntity in one call, and the caller gets its single
            // result, not a result for each item.
            return WriteContext.InsertListEntity(list);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public static bool Update(ChannelLink model)
        {
            // Updates the row matching the model's key and returns whatever UpdateEntity reports.
            return WriteContext.UpdateEntity(model);
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <returns></returns>
        public static bool Update(IList<ChannelLink> list)
        {
            // This overload takes a list; it returns the single result of UpdateListEntity for the
            // whole batch.
            return WriteContext.UpdateListEntity(list);
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id">主键</param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deletion goes by predicate, not by a loaded entity, so the caller does not need to
            // fetch the row first.
            return WriteContext.DeleteEntity<ChannelLink>(model => model.ID == id);
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="idlist">主键序列</param>
        /// <returns></returns>
        public static bool DeleteList(IList<long> idlist)
        {
            // idlist is captured in the expression, and Entity Framework turns Contains into an IN
            // condition on ID. An empty list matches no rows.
            return WriteContext.DeleteEntity<ChannelLink>(model => idlist.Contains(model.ID));
        }

        #endregion

        /// <summary>
        /// 根据主键Id查询获取数据库记录
        /// </summary>
        /// <param name="Id">主键</param>
        /// <returns></returns>
        public static ChannelLink GetModelbyId(long Id)
        {
            // Filters on the key and orders by ID. Because ID is the primary key, at most one row
            // can match.
            var list = GetAllList(1, m => m.ID == Id, m => m.ID, false);
            // A null list and an empty list both fall through to null, so a missing id gives null,
            // not an exception.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }

}
