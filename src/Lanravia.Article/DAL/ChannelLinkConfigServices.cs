/*
 * Maps the ChannelLinkConfig entity to its database table for Entity Framework 6, lists its
 * columns for the query helpers, and offers static create, update, delete and lookup wrappers.
 * ModelCreating runs while the model is being built. It sets the table name, key, per-column
 * facets and defaults, and the required link to WebInfo. GetDataColumn names the same twenty
 * properties in the same order as ModelCreating. Writes and deletes go through the inherited
 * WriteContext, and the single-row lookup goes through the inherited GetAllList.
 */
using Lanravia.Enum;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration;
using System.Linq;
using System.Linq.Expressions;
using static Lanravia.MySystemData.MySystemDataServiceBase;
using static Lanravia.MySystemData.MySystemDataServiceInit;

namespace Lanravia.DAL
{
    /// <summary>
    /// Typed over ChannelLinkConfig so the inherited base members (WriteContext, GetAllList, the
    /// IsUnicode and HasDefaultValue helpers and the ColumnType constants) all act on this entity.
    /// </summary>
    public class ChannelLinkConfigServices : MySystemDataServiceBase<ChannelLinkConfig>
    {

        public static string TableName()
        {
            // The table name is the lower-cased type name, so ChannelLinkConfig maps to
            // "channellinkconfig". Renaming the class renames the table it maps to.
            return typeof(ChannelLinkConfig).Name.ToLower();
        }

        /// <summary>
        /// Every property is marked IsRequired except ValidList. String columns get HasMaxLength
        /// caps of 50, 100, 200 or 500. DefaultValue gets no cap and is paired with
        /// ColumnType_LongText instead.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            //绑定主表\主键\是否是自动生成主键del
            builder.Entity<ChannelLinkConfig>().ToTable(TableName());
            // ID is the primary key, and Insert, DeletebyId, DeleteList and GetModelbyId all
            // locate rows by this value.
            builder.Entity<ChannelLinkConfig>().HasKey(m => m.ID);

            // Non-string properties go through the inherited IsUnicode helper. String properties
            // use the fluent IsUnicode method directly, which is why the two call shapes differ.
            IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.ID), IsUnicode).IsRequired();//主键Id
            HasDefaultValue(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.WebInfoID), IsUnicode).IsRequired(), 0);//公共导航栏WebInfoID
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100), ColumnType_LimitText);//字段名称
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100), ColumnType_LimitText);//字段描述
            // Enum-typed properties are wrapped in HasEnumColumnType before the default of 0 is
            // applied. FormValidType and ValidList below use the same wrapping.
            HasDefaultValue(HasEnumColumnType(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.DoNetControl), IsUnicode).IsRequired()), 0);//映射.net控件
            HasDefaultValue(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.Pid), IsUnicode).IsRequired(), 0);//父级ID
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.Param).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200), ColumnType_LimitText);//筛选条件
            // DefaultValue is the one string column without a length limit. It is paired with
            // ColumnType_LongText rather than ColumnType_LimitText.
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.DefaultValue).IsUnicode(IsUnicode).IsRequired(), ColumnType_LongText);//默认值
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.OnShow).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500), ColumnType_LimitText);//其他属性html
            HasDefaultValue(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.IsDisplay), IsUnicode).IsRequired(), true);//是否显示
            HasDefaultValue(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.IsDisabled), IsUnicode).IsRequired(), false);//是否只读
            HasDefaultValue(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.IsRequired), IsUnicode).IsRequired(), false);//是否必须
            HasDefaultValue(HasEnumColumnType(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.FormValidType), IsUnicode).IsRequired()), 0);//表单验证类型
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.MinLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100), ColumnType_LimitText);//最小长度
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.MaxLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100), ColumnType_LimitText);//最大长度
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.LengthError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500), ColumnType_LimitText);//验证长度提示
            // ValidList is the only column here configured without IsRequired.
            HasDefaultValue(HasEnumColumnType(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.ValidList), IsUnicode)), 0);//正则列表
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.ValidError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500), ColumnType_LimitText);//表单验证错误提示
            // AddTime is paired with ColumnType_DateTime rather than a literal default.
            HasDefaultValue(IsUnicode(builder.Entity<ChannelLinkConfig>().Property(m => m.AddTime), IsUnicode).IsRequired(), ColumnType_DateTime);//添加时间
            HasDefaultValue(builder.Entity<ChannelLinkConfig>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50), ColumnType_LimitText);//添加IP

            // WithMany() is called with no argument, so WebInfo has no collection navigation back
            // to these rows. The foreign key is WebInfoID, and cascade delete is on, so deleting a
            // WebInfo row also removes its ChannelLinkConfig rows.
            builder.Entity<ChannelLinkConfig>().HasRequired(x => x.WebInfo).WithMany().HasForeignKey(f => f.WebInfoID).WillCascadeOnDelete(true);//所属属性
        }
        /// <summary>
        /// 
        /// 添加映射字段
        /// 需要更改一下几个地方
        /// ChannelLinkConfigModelBase.cs
        /// &&
        /// ChannelLinkConfigServices.cs GetDataColumn() 方法注释区域
        /// && (管理员编辑类中的父类同步下相关类继承的字段即可 。 前台同 ->统一固定的字段必须完全同步父类)
        /// shop/backend/config/channel.cs InitChannelFormDynamic()
        /// && (管理员编辑类中的父类同步下相关类继承的字段即可 。 前台同 ->统一固定的字段必须完全同步父类)
        /// Lanravia.Common/Filter.cs InitFilterFormDynamic()
        /// 
        /// 以下需要根据需求差异化添加映射字段
        /// 批量查询/单个查询 Lanravia.DAL/XXXXXServices.cs     SearchColumn()
        /// SHOP  列表     Shop/frontend/article_main.cs 
        /// SHOP  详情/下一篇/上一篇 Shop/frontend/article.cs   ArticleSearchColumn()  ArticleQueryColumn()
        /// CHANNEL/FDATASERACH CHANNEL列表/搜索     /Lanravia.Common/SearchCommon.cs
        /// CHANNEL 列表\详情 Lanravia.LanraviaHelper/ChannelUtil.cs
        /// CHANNEL 添加\修改 Shop/backend/info/contentEdit.cs
        /// CHANNEL 添加\修改 Shop/backend/info/contentAdd.cs
        /// 
        /// 暂时就写这么完   无论是单个查询、批量查询、删除、修改字段的  基本上都会依赖SearchColumn() 方法来查询
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, bool> GetDataColumn()
        {
            Dictionary<string, bool> dic = new Dictionary<string, bool>();
            // ID is the only entry added with the extra true argument; every other property uses
            // the default overload.
            dic.AddProperty<ChannelLinkConfig>(m => m.ID, true);//主键Id
            dic.AddProperty<ChannelLinkConfig>(m => m.WebInfoID);//公共导航栏WebInfoID
            dic.AddProperty<ChannelLinkConfig>(m => m.Name);//字段名称
            dic.AddProperty<ChannelLinkConfig>(m => m.Title);//字段描述
            dic.AddProperty<ChannelLinkConfig>(m => m.DoNetControl);//映射.net控件
            dic.AddProperty<ChannelLinkConfig>(m => m.Pid);//父级ID
            dic.AddProperty<ChannelLinkConfig>(m => m.Param);//筛选条件
            dic.AddProperty<ChannelLinkConfig>(m => m.DefaultValue);//默认值
            dic.AddProperty<ChannelLinkConfig>(m => m.OnShow);//其他属性html
            dic.AddProperty<ChannelLinkConfig>(m => m.IsDisplay);//是否显示
            dic.AddProperty<ChannelLinkConfig>(m => m.IsDisabled);//是否只读
            dic.AddProperty<ChannelLinkConfig>(m => m.IsRequired);//是否必须
            dic.AddProperty<ChannelLinkConfig>(m => m.FormValidType);//表单验证类型
            dic.AddProperty<ChannelLinkConfig>(m => m.MinLength);//最小长度
            dic.AddProperty<ChannelLinkConfig>(m => m.MaxLength);//最大长度
            dic.AddProperty<ChannelLinkConfig>(m => m.LengthError);//验证长度提示
            dic.AddProperty<ChannelLinkConfig>(m => m.ValidList);//正则列表
            dic.AddProperty<ChannelLinkConfig>(m => m.ValidError);//表单验证错误提示
            dic.AddProperty<ChannelLinkConfig>(m => m.AddTime);//添加时间
            dic.AddProperty<ChannelLinkConfig>(m => m.AddIp);//添加IP
            return dic;
        }
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static long Insert(ChannelLinkConfig model)
        {
            // On success the method returns the ID read from the model after InsertEntity, so
            // callers depend on that property being filled by the insert.
            if (WriteContext.InsertEntity(model))
            {
                return model.ID;
            }
            // -1 is the failure marker; it keeps a failed insert distinct from any returned key.
            return -1;
        }
        /// <summary>
        /// 批量添加
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool InsertList(IList<ChannelLinkConfig> model)
        {
            // The list is handed to WriteContext unchanged, and the result is InsertListEntity's
            // boolean.
            return WriteContext.InsertListEntity(model);
        }
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static bool Update(ChannelLinkConfig model)
        {
            // The result is UpdateEntity's boolean, passed back with no extra checks.
            return WriteContext.UpdateEntity(model);

        }
        /// <summary>
        /// 删除指定Id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool DeletebyId(long id)
        {
            // Deletion is by predicate on ID, so an ID with no matching row matches nothing.
            return WriteContext.DeleteEntity<ChannelLinkConfig>(model => model.ID == id);
        }
        public static bool DeleteList(IList<long> idlist)
        {
            // The predicate uses idlist.Contains, so an empty list matches no row.
            return WriteContext.DeleteEntity<ChannelLinkConfig>(model => idlist.Contains(model.ID));
        }
        /// <summary>
        /// 根据Id查询 
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static ChannelLinkConfig GetModelbyId(long Id)
        {
            // The lookup passes 1 as the first argument, filters on ID and orders by ID. It then
            // keeps only the first element of whatever comes back.
            IList<ChannelLinkConfig> list = GetAllList(1, m => m.ID == Id, m => m.ID);
            // The method returns null when GetAllList yields either null or an empty list. Callers
            // must handle a missing row as null, not as an exception.
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
    }
}
