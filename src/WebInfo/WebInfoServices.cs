/*
 * Configures the EF6 model for nine entities, with one MySystemDataServiceBase<T> subclass each.
 * Every ModelCreating maps its entity to the table name that ChannelTypeManager.GetTable returns
 * for the CLR type name, keys it on ID, and marks each listed column required. Shorter text
 * columns also get a length cap, and each column gets a HasDefaultValue argument. Static Insert
 * helpers write one entity through WriteContext and return its ID or -1; InsertList helpers write
 * a batch and return only a success flag.
 */
using Lanravia.BLL;
using Lanravia.MySystemData;
using System.Collections.Generic;
using System.Data.Entity;

namespace Lanravia.DAL
{
    /// <summary>
    /// 站点数据访问
    /// </summary>
    public class WebInfoServices : MySystemDataServiceBase<WebInfo>
    {
        /// <summary>
        /// The table comes from ChannelTypeManager.GetTable with the type name "WebInfo", so
        /// renaming the class changes which table is mapped; other code can call TableName to reach
        /// the same table.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(WebInfo).Name); }
        /// <summary>
        /// WebInfo properties left out of this list are still mapped by EF conventions, but without
        /// the required flag, caps and defaults set here.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<WebInfo>().ToTable(TableName());
            // ID is the only key, and WebInfoManager relies on it being unique: GetWebInfoList and
            // GetWebInfoSysPathList call ToDictionary on it, which throws on a duplicate.
            builder.Entity<WebInfo>().HasKey(m => m.ID);
            builder.Entity<WebInfo>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // Name is capped at 100 characters and Title at 200; IsRequired makes both columns
            // non-null.
            builder.Entity<WebInfo>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfo>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            // status defaults to true; WebInfoManager leaves sites with status false out of
            // GetFilterYuMingList and the copy-sync list.
            builder.Entity<WebInfo>().Property(m => m.status).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            // Language and DefaultTextLanguage are numeric, with default 0.
            builder.Entity<WebInfo>().Property(m => m.Language).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfo>().Property(m => m.DefaultTextLanguage).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // WebPath becomes the path value in WebInfoManager's domain dictionary and SysPath the
            // value in its SysPath dictionary; both are capped at 100.
            builder.Entity<WebInfo>().Property(m => m.WebPath).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfo>().Property(m => m.SysPath).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // YuMing holds the whole separated domain list that WebInfoManager splits, so all
            // bound domains plus separators must fit within 500 characters.
            builder.Entity<WebInfo>().Property(m => m.YuMing).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfo>().Property(m => m.Logo).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfo>().Property(m => m.MobileLogo).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // The footer and SEO columns get ColumnType_LongText and no HasMaxLength cap, unlike
            // the capped text columns above.
            builder.Entity<WebInfo>().Property(m => m.FooterHtml).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.FooterScript).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.seoKeywords).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.seoDescription).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.LastTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            // CopyWebType is stored through HasEnumColumnType with default 0; WebInfoManager
            // compares it with CopyWeb, CopyChildWeb, 不复制 and 一致 to decide what a copied site
            // shares.
            builder.Entity<WebInfo>().Property(m => m.CopyWebType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // Default 0 counts as no source site, because both GetRealChannelTypeWebId and
            // GetRealDataWebId redirect only when CopyWebInfoId > 0.
            builder.Entity<WebInfo>().Property(m => m.CopyWebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // The five translation columns are long text with no length cap.
            builder.Entity<WebInfo>().Property(m => m.AddEditTranslate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.AlertTranslate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.ListButtonTranslate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.ListGridTranslate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.ListSearchTranslate).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfo>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
        }
        /// <summary>
        /// Returns model.ID as it stands after WriteContext.InsertEntity reports success, and -1
        /// when it reports failure, so callers must check for -1 before using the result as an ID.
        /// </summary>
        public static long Insert(WebInfo model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
    /// <summary>
    /// 栏目类型数据访问
    /// </summary>
    public class WebInfoChannelTypeServices : MySystemDataServiceBase<WebInfoChannelType>
    {
        /// <summary>
        /// Uses the same table-name scheme as WebInfoServices, with the type name
        /// "WebInfoChannelType".
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(WebInfoChannelType).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<WebInfoChannelType>().ToTable(TableName());
            builder.Entity<WebInfoChannelType>().HasKey(m => m.ID);
            builder.Entity<WebInfoChannelType>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<WebInfoChannelType>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // TargetWebInfoId defaults to 0 when it is not set.
            builder.Entity<WebInfoChannelType>().Property(m => m.TargetWebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // The three article flags all default to false.
            builder.Entity<WebInfoChannelType>().Property(m => m.IsSetArticleAbout).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<WebInfoChannelType>().Property(m => m.IsArticleUseOrder).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<WebInfoChannelType>().Property(m => m.IsArticleOrderErrorTips).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            // ControllerName and ActionName are required text capped at 100 characters.
            builder.Entity<WebInfoChannelType>().Property(m => m.ControllerName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelType>().Property(m => m.ActionName).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // RazorCshtmlId, ChildRazorCshtmlId and Pid are numeric, with default 0.
            builder.Entity<WebInfoChannelType>().Property(m => m.RazorCshtmlId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelType>().Property(m => m.ChildRazorCshtmlId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelType>().Property(m => m.Pid).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelType>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
        }
        /// <summary>
        /// Same contract as WebInfoServices.Insert: -1 means the insert failed.
        /// </summary>
        public static long Insert(WebInfoChannelType model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
    /// <summary>
    /// 栏目类型信息字段数据访问
    /// </summary>
    public class WebInfoChannelTypeListServices : MySystemDataServiceBase<WebInfoChannelTypeList>
    {
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(WebInfoChannelTypeList).Name); }
        /// <summary>
        /// Maps the same columns, caps and defaults as ChannelConfigServices.ModelCreating, but for
        /// its own table; a change to one mapping does not carry over to the other.
        /// </summary>
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<WebInfoChannelTypeList>().ToTable(TableName());
            builder.Entity<WebInfoChannelTypeList>().HasKey(m => m.ID);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // WebInfoChannelTypeId and Pid default to 0.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.WebInfoChannelTypeId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.Pid).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // Param is capped at 500, while DefaultValue below is long text with no cap.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.Param).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // DoNetControl, FormValidType and ValidList are enum columns set through
            // HasEnumColumnType, each with default 0.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.DoNetControl).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.DefaultValue).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.OnShow).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.IsDisabled).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            // IsDisplay is the only flag here that defaults to true; IsDisabled and IsRequired
            // default to false.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.IsDisplay).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.IsRequired).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.FormValidType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            // MinLength and MaxLength take HasMaxLength(100) and the ColumnType_LimitText default,
            // the same as the short text columns.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.MinLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.MaxLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            // LengthError and ValidError are capped at 500 characters.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.LengthError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.ValidList).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.ValidError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            // AddIp is capped at 50 characters, so a longer address string exceeds the column
            // width.
            builder.Entity<WebInfoChannelTypeList>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }
        /// <summary>
        /// Writes the whole list in one InsertListEntity call and returns its bool; unlike the
        /// single-row Insert helpers, it hands back no IDs.
        /// </summary>
        public static bool InsertList(IList<WebInfoChannelTypeList> list)
        {
            return WriteContext.InsertListEntity(list);
        }
    }
    /// <summary>
    /// 栏目字段数据访问
    /// </summary>
    public class ChannelConfigServices : MySystemDataServiceBase<ChannelConfig>
    {
        /// <summary>
        /// The table is named from ChannelConfig; the column mapping below mirrors
        /// WebInfoChannelTypeListServices.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(ChannelConfig).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<ChannelConfig>().ToTable(TableName());
            builder.Entity<ChannelConfig>().HasKey(m => m.ID);
            builder.Entity<ChannelConfig>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<ChannelConfig>().Property(m => m.WebInfoChannelTypeId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ChannelConfig>().Property(m => m.Pid).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<ChannelConfig>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.Param).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.DoNetControl).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<ChannelConfig>().Property(m => m.DefaultValue).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_LongText);
            builder.Entity<ChannelConfig>().Property(m => m.OnShow).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.IsDisabled).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<ChannelConfig>().Property(m => m.IsDisplay).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            builder.Entity<ChannelConfig>().Property(m => m.IsRequired).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<ChannelConfig>().Property(m => m.FormValidType).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<ChannelConfig>().Property(m => m.MinLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.MaxLength).IsUnicode(IsUnicode).IsRequired().HasMaxLength(100).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.LengthError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.ValidList).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
            builder.Entity<ChannelConfig>().Property(m => m.ValidError).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<ChannelConfig>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<ChannelConfig>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
        }
        /// <summary>
        /// Returns only InsertListEntity's success flag, with no IDs for the new rows.
        /// </summary>
        public static bool InsertList(IList<ChannelConfig> list)
        {
            return WriteContext.InsertListEntity(list);
        }
    }
    /// <summary>
    /// 网站配置数据访问
    /// </summary>
    public class WebConfigServices : MySystemDataServiceBase<WebConfig>
    {
        /// <summary>
        /// WebConfig has no WebInfoId or other site column in this mapping.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(WebConfig).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<WebConfig>().ToTable(TableName());
            builder.Entity<WebConfig>().HasKey(m => m.ID);
            builder.Entity<WebConfig>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // isDeBug defaults to false and IsSelectTree to true.
            builder.Entity<WebConfig>().Property(m => m.isDeBug).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
            builder.Entity<WebConfig>().Property(m => m.IsSelectTree).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(true);
            // IPRedirectMode is capped at 200 characters; Favicon and DefaultPage below are capped
            // at 500.
            builder.Entity<WebConfig>().Property(m => m.IPRedirectMode).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebConfig>().Property(m => m.Favicon).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<WebConfig>().Property(m => m.DefaultPage).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            // CustomUrlRedirectMode is an enum column with default 0.
            builder.Entity<WebConfig>().Property(m => m.CustomUrlRedirectMode).IsUnicode(IsUnicode).IsRequired().HasEnumColumnType().HasDefaultValue(0);
        }
        /// <summary>
        /// Same contract as WebInfoServices.Insert: -1 means the insert failed.
        /// </summary>
        public static long Insert(WebConfig model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
    /// <summary>
    /// 访问统计配置数据访问
    /// </summary>
    public class VisitAnalyticsConfigServices : MySystemDataServiceBase<VisitAnalyticsConfig>
    {
        /// <summary>
        /// VisitAnalyticsConfig maps only ID and the LogIllegalAccess flag, which defaults to
        /// false.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(VisitAnalyticsConfig).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<VisitAnalyticsConfig>().ToTable(TableName());
            builder.Entity<VisitAnalyticsConfig>().HasKey(m => m.ID);
            builder.Entity<VisitAnalyticsConfig>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<VisitAnalyticsConfig>().Property(m => m.LogIllegalAccess).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(false);
        }
        /// <summary>
        /// Returns the ID after a successful insert, or -1 when InsertEntity reports false.
        /// </summary>
        public static long Insert(VisitAnalyticsConfig model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
    /// <summary>
    /// 前台模板数据访问
    /// </summary>
    public class RazorCshtmlServices : MySystemDataServiceBase<RazorCshtml>
    {
        /// <summary>
        /// Each RazorCshtml row is tied to a site through WebInfoId, which defaults to 0.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(RazorCshtml).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<RazorCshtml>().ToTable(TableName());
            builder.Entity<RazorCshtml>().HasKey(m => m.ID);
            builder.Entity<RazorCshtml>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<RazorCshtml>().Property(m => m.WebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // Name and Title are both capped at 200 characters.
            builder.Entity<RazorCshtml>().Property(m => m.Name).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<RazorCshtml>().Property(m => m.Title).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
        }
        /// <summary>
        /// Batch insert that returns only success, with no new IDs.
        /// </summary>
        public static bool InsertList(IList<RazorCshtml> list)
        {
            return WriteContext.InsertListEntity(list);
        }
    }
    /// <summary>
    /// 搜索关键词数据访问
    /// </summary>
    public class SearchKeysServices : MySystemDataServiceBase<SearchKeys>
    {
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(SearchKeys).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<SearchKeys>().ToTable(TableName());
            builder.Entity<SearchKeys>().HasKey(m => m.ID);
            builder.Entity<SearchKeys>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            // WebInfoId defaults to 0 when a search key is stored without a site.
            builder.Entity<SearchKeys>().Property(m => m.WebInfoId).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            builder.Entity<SearchKeys>().Property(m => m.KeyText).IsUnicode(IsUnicode).IsRequired().HasMaxLength(200).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<SearchKeys>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
            builder.Entity<SearchKeys>().Property(m => m.AddIp).IsUnicode(IsUnicode).IsRequired().HasMaxLength(50).HasDefaultValue(ColumnType_LimitText);
            // HasIndex without IsUnique builds a non-unique index, so the same KeyText can be
            // stored many times.
            builder.Entity<SearchKeys>().HasIndex(m => m.KeyText);
        }
        /// <summary>
        /// Returns the new row's ID, or -1 when InsertEntity reports false.
        /// </summary>
        public static long Insert(SearchKeys model)
        {
            if (WriteContext.InsertEntity(model))
                return model.ID;
            return -1;
        }
    }
    /// <summary>
    /// 用户文件数据访问
    /// </summary>
    public class UserFilesServices : MySystemDataServiceBase<UserFiles>
    {
        /// <summary>
        /// UserFilesServices has no Insert helper of its own, unlike the other services here.
        /// </summary>
        public static string TableName() { return ChannelTypeManager.GetTable(typeof(UserFiles).Name); }
        public override void ModelCreating(DbModelBuilder builder)
        {
            builder.Entity<UserFiles>().ToTable(TableName());
            builder.Entity<UserFiles>().HasKey(m => m.ID);
            builder.Entity<UserFiles>().Property(m => m.ID).IsUnicode(IsUnicode).IsRequired();
            builder.Entity<UserFiles>().Property(m => m.UserID).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(0);
            // FilePath is capped at 500 characters, and UserID above defaults to 0.
            builder.Entity<UserFiles>().Property(m => m.FilePath).IsUnicode(IsUnicode).IsRequired().HasMaxLength(500).HasDefaultValue(ColumnType_LimitText);
            builder.Entity<UserFiles>().Property(m => m.AddTime).IsUnicode(IsUnicode).IsRequired().HasDefaultValue(ColumnType_DateTime);
        }
    }
}
