/*
 * Gives cached access to single-row configuration tables and to several lookup tables.
 * GetFirstByCache returns the first row of a table, or a new default instance when there is none,
 * and caches it under the type name. RemoveCache drops the WebConfig and VisitAnalyticsConfig
 * entries so the next read reloads them. Channel field lists and templates are cached by key
 * through CacheHelper. Search keywords are written straight to storage, and user files are read
 * without caching.
 */
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 网站配置管理
    /// </summary>
    public class WebConfigManager
    {
        /// <summary>
        /// 网站配置(取第一条，缓存)
        /// </summary>
        public static WebConfig GetConfigByCache()
        {
            return GetFirstByCache<WebConfig>();
        }
        /// <summary>
        /// 单条配置表的第一条(无数据时为默认配置)
        /// </summary>
        internal static T GetFirstByCache<T>() where T : class, new()
        {
            // The key is the type's simple name plus "_GetConfigByCache", e.g.
            // "WebConfig_GetConfigByCache"; RemoveCache must build the same names. For an empty
            // table the loader yields new T(), so a default-valued config is returned until a row
            // exists and the entry is cleared, as SeedData.Load does after seeding.
            return CacheHelper.GetOrSet(typeof(T).Name + "_GetConfigByCache", () => MySystemDataServiceBase<T>.GetAllList(1)?.FirstOrDefault() ?? new T());
        }
        public static void RemoveCache()
        {
            // Only these two keys are cleared; any other type read through GetFirstByCache keeps
            // its cached value.
            CacheHelper.Remove(nameof(WebConfig) + "_GetConfigByCache");
            CacheHelper.Remove(nameof(VisitAnalyticsConfig) + "_GetConfigByCache");
        }
    }

    /// <summary>
    /// 访问统计配置管理
    /// </summary>
    public class VisitAnalyticsConfigManager
    {
        public static VisitAnalyticsConfig GetConfigByCache()
        {
            return WebConfigManager.GetFirstByCache<VisitAnalyticsConfig>();
        }
    }
}

namespace Lanravia.BLL
{
    /// <summary>
    /// 栏目字段配置管理
    /// </summary>
    public class ChannelConfigManager
    {
        /// <summary>
        /// Prefix of the cache keys built here. SeedData clears every entry starting with it after
        /// seeding channel fields.
        /// </summary>
        public static string Command { get; } = "ChannelConfig";

        public static IList<ChannelConfig> GetAllList(int count = 0, Expression<Func<ChannelConfig, bool>> linqWhere = null, Expression<Func<ChannelConfig, object>> keySelector = null, bool isDesc = false)
        {
            // A null result from the data layer becomes an empty list, so callers can always
            // enumerate it.
            return MySystemDataServiceBase<ChannelConfig>.GetAllList(count, linqWhere, keySelector, isDesc)?.ToList() ?? new List<ChannelConfig>();
        }
        /// <summary>
        /// 栏目表单字段(0为栏目，其他为该类型的子栏目)
        /// </summary>
        public static IList<ChannelConfig> GetCacheList(long webInfoChannelTypeId)
        {
            // Cached per channel type id, e.g. key "ChannelConfig_GetCacheList_0" for the channel
            // form itself. Rows are ordered by Pid ascending, which sets the field order.
            return CacheHelper.GetOrSet(Command + "_GetCacheList_" + webInfoChannelTypeId, () => GetAllList(0, m => m.WebInfoChannelTypeId == webInfoChannelTypeId, m => m.Pid, false));
        }
    }

    /// <summary>
    /// 前台模板管理
    /// </summary>
    public class RazorCshtmlManager
    {
        private static string Command = "RazorCshtml";

        /// <summary>
        /// 全部模板(编号,模板)
        /// </summary>
        public static Dictionary<long, RazorCshtml> GetAllDictionaryTo()
        {
            // Loads every template ordered by ID and keys it by ID; a null result becomes an empty
            // dictionary.
            return CacheHelper.GetOrSet(Command + "_GetAllDictionaryTo", () => MySystemDataServiceBase<RazorCshtml>.GetAllList(0, null, m => m.ID, false)?.ToDictionary(m => m.ID) ?? new Dictionary<long, RazorCshtml>());
        }
        /// <summary>
        /// 站点可选模板(编号,标题)
        /// </summary>
        public static Dictionary<string, string> GetRazorPageList(long webId)
        {
            // Templates with WebInfoId 0 are offered to every site. Each entry is keyed by the ID
            // as text and shown as Title(Name).
            return GetAllDictionaryTo().Values.Where(m => m.WebInfoId == 0 || m.WebInfoId == webId).ToDictionary(m => m.ID.ToString(), m => m.Title + "(" + m.Name + ")");
        }
    }

    /// <summary>
    /// 搜索关键词记录
    /// </summary>
    public class SearchKeysManager
    {
        public static void Insert(long webId, string keyText)
        {
            // Null, empty or whitespace-only keywords are not recorded.
            if (!string.IsNullOrWhiteSpace(keyText))
            {
                keyText = keyText.Trim();
                // Trimmed text longer than 200 characters is cut to its first 200, and the
                // caller's IP is stored with it.
                SearchKeysServices.Insert(new SearchKeys() { WebInfoId = webId, KeyText = keyText.Length > 200 ? keyText.Substring(0, 200) : keyText, AddIp = IPUrlHelper.GetIP() });
            }
        }
    }

    /// <summary>
    /// 用户文件管理
    /// </summary>
    public class UserFilesManager
    {
        public static IList<UserFiles> GetAllList(int count = 0, Expression<Func<UserFiles, bool>> linqWhere = null, Expression<Func<UserFiles, object>> keySelector = null, bool isDesc = false)
        {
            // Unlike ChannelConfigManager.GetAllList, a null result from the data layer is passed
            // through unchanged.
            return MySystemDataServiceBase<UserFiles>.GetAllList(count, linqWhere, keySelector, isDesc);
        }
    }
}
