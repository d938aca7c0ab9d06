/*
 * Reads WebInfo site rows through MySystemDataServiceBase. Most lookups are answered from one
 * cached list sorted by ID, which GetAllListbyCache stores under Command + "_GetAllListbyCache".
 * RemoveCache drops every cache key that starts with Command + "_", including that list, so later
 * lookups then see changed rows. From the cached list the class finds which source site a copied
 * site takes channel types or data from, builds ID, path and domain dictionaries, and lists the
 * enabled sites that copy a given site. GetAllList and GetModelbyId query the store on each call.
 */
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 站点管理
    /// </summary>
    public class WebInfoManager
    {
        /// <summary>
        /// Prefix shared by the cache keys here; RemoveCache clears by it, so any new key needs it
        /// too.
        /// </summary>
        private static string Command = "WebInfo";

        public static IList<WebInfo> GetAllList(int count = 0, Expression<Func<WebInfo, bool>> linqWhere = null, Expression<Func<WebInfo, object>> keySelector = null, bool isDesc = false)
        {
            return MySystemDataServiceBase<WebInfo>.GetAllList(count, linqWhere, keySelector, isDesc);
        }
        /// <summary>
        /// 全部站点(缓存)
        /// </summary>
        public static IList<WebInfo> GetAllListbyCache()
        {
            // A null from the cache becomes an empty list, so callers can enumerate without a null
            // check.
            return CacheHelper.GetOrSet(Command + "_GetAllListbyCache", () => GetAllList(0, null, m => m.ID, false)) ?? new List<WebInfo>();
        }
        public static WebInfo GetModelbyId(long id)
        {
            // count 1 limits the query to one row; ?. gives null if no list comes back.
            return GetAllList(1, m => m.ID == id)?.FirstOrDefault();
        }
        public static WebInfo GetModelbyCacheId(long id)
        {
            return GetAllListbyCache().FirstOrDefault(m => m.ID == id);
        }
        /// <summary>
        /// 站点存在返回true，否则应返回404
        /// </summary>
        public static bool Check404(WebInfo webInfo)
        {
            return webInfo != null;
        }
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }
        /// <summary>
        /// 接收同步添加的站点(复制自webId的站点)
        /// </summary>
        public static IList<WebInfo> GetAllListbyCacheSyncAddId(int count, long webId)
        {
            // Example with webId 5: a site with CopyWebInfoId 5, status true and CopyWebType
            // CopyWeb is kept, while site 5 itself, disabled sites and other copy types are
            // dropped.
            var list = GetAllListbyCache().Where(m => m.ID != webId && m.CopyWebInfoId == webId && m.status
                && (m.CopyWebType == CopyWebType.CopyWeb || m.CopyWebType == CopyWebType.CopyChildWeb));
            // A count of 0 or less returns every match.
            return (count > 0 ? list.Take(count) : list).ToList();
        }
        /// <summary>
        /// 栏目类型所属站点(复制的站点使用源站点的栏目类型)
        /// </summary>
        public static long GetRealChannelTypeWebId(long webId)
        {
            var web = GetModelbyCacheId(webId);
            // Example: site 8 with CopyWebInfoId 5 and CopyWebType CopyWeb gives 5; an unknown ID,
            // CopyWebInfoId 0, a self-reference or 不复制 gives webId back.
            if (web != null && web.CopyWebInfoId > 0 && web.CopyWebInfoId != webId && web.CopyWebType != CopyWebType.不复制)
            {
                return web.CopyWebInfoId;
            }
            return webId;
        }
        /// <summary>
        /// 数据所属站点(克隆站点使用源站点的数据)
        /// </summary>
        public static long GetRealDataWebId(long webId)
        {
            var web = GetModelbyCacheId(webId);
            // Only 一致 sends data to the source site, a narrower rule than the one for channel
            // types.
            if (web != null && web.CopyWebInfoId > 0 && web.CopyWebType == CopyWebType.一致)
            {
                return web.CopyWebInfoId;
            }
            return webId;
        }
        /// <summary>
        /// 站点字典(编号,名称)
        /// </summary>
        public static Dictionary<string, string> GetWebInfoList()
        {
            return GetAllListbyCache().ToDictionary(m => m.ID.ToString(), m => m.Name);
        }
        /// <summary>
        /// 站点后台路径字典(编号,后台路径)
        /// </summary>
        public static Dictionary<long, string> GetWebInfoSysPathList()
        {
            return GetAllListbyCache().ToDictionary(m => m.ID, m => m.SysPath);
        }
        /// <summary>
        /// 绑定域名(域名,(站点编号,前台路径))
        /// </summary>
        public static Dictionary<string, KeyValuePair<long, string>> GetYuMingList()
        {
            return GetYuMingList(GetAllListbyCache());
        }
        /// <summary>
        /// 启用站点的绑定域名
        /// </summary>
        public static Dictionary<string, KeyValuePair<long, string>> GetFilterYuMingList()
        {
            return GetYuMingList(GetAllListbyCache().Where(m => m.status));
        }
        private static Dictionary<string, KeyValuePair<long, string>> GetYuMingList(IEnumerable<WebInfo> list)
        {
            var dic = new Dictionary<string, KeyValuePair<long, string>>();
            foreach (var web in list)
            {
                // Null YuMing gives no entries; "A.com，b.com;" splits on the full-width comma and
                // the semicolon into "a.com" and "b.com", and empty pieces are dropped.
                foreach (var yuMing in (web.YuMing ?? "").Split(new[] { ',', '，', ';', ' ', '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Keys are trimmed and lower-cased; a domain bound to two sites quietly maps
                    // to the later site in list order.
                    dic[yuMing.Trim().ToLower()] = new KeyValuePair<long, string>(web.ID, web.WebPath);
                }
            }
            return dic;
        }
        /// <summary>
        /// 按站点语言转换文字(App_Data/Lang/Language_{语言}.json，无对照时原样返回)
        /// </summary>
        public static string ConvertToLanguageString(long language, string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            // Language 2 looks up "Language_2"; a null result, meaning no entry, returns the text
            // unchanged.
            return LangHelper.GetLangText("Language_" + language, text) ?? text;
        }
    }
}
