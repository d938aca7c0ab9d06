/*
 * Reads and writes channel types and builds the cached article form for a type. Channel types are
 * cached as one list ordered by Pid, and lookups by id or site filter that list. Insert clears
 * every WebInfoChannelType_ cache entry and waits for subscribers to finish.
 * GetCacheGetFormValidator builds form items from the type's field rows and fills placeholders in
 * each field's parameter. On insert it adds a sync-target item when WebInfoManager returns sync
 * sites for this site.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.MySystemData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.BLL
{
    /// <summary>
    /// 栏目类型管理
    /// </summary>
    public class WebInfoChannelTypeManager
    {
        /// <summary>
        /// Prefix of every cache key here; RemoveCache clears by prefix, so cached forms are
        /// dropped along with the list.
        /// </summary>
        private static string Command = "WebInfoChannelType";

        public static IList<WebInfoChannelType> GetAllList(int count, Expression<Func<WebInfoChannelType, bool>> linqWhere, Expression<Func<WebInfoChannelType, object>> keySelector = null, bool isDesc = false)
        {
            return MySystemDataServiceBase<WebInfoChannelType>.GetAllList(count, linqWhere, keySelector, isDesc);
        }
        public static IList<WebInfoChannelType> GetAllListbyCache()
        {
            // The ?? applies to the cached value, giving an empty list when the loader returned
            // null.
            return CacheHelper.GetOrSet(Command + "_GetAllListbyCache", () => GetAllList(0, null, m => m.Pid, false)) ?? new List<WebInfoChannelType>();
        }
        public static WebInfoChannelType GetModelbyCacheId(long id)
        {
            // Linear search over the cached list; returns null when no type has the id.
            return GetAllListbyCache().FirstOrDefault(m => m.ID == id);
        }
        /// <summary>
        /// 站点的栏目类型(编号,名称)
        /// </summary>
        public static Dictionary<long, string> GetDictionaryList(long webId)
        {
            // Keeps only types whose TargetWebInfoId equals the given site.
            return GetAllListbyCache().Where(m => m.TargetWebInfoId == webId).ToDictionary(m => m.ID, m => m.Name);
        }
        /// <summary>
        /// 站点的栏目类型下拉(编号,名称)
        /// </summary>
        /// <param name="isShowNone">是否加入"无"(纯链接栏目)</param>
        public static Dictionary<string, string> GetWebInfoChannelTypeList(long webId, bool isShowNone)
        {
            var dic = new Dictionary<string, string>();
            if (isShowNone)
            {
                // The "0" entry is added first so it leads the list. Assignment through the
                // indexer below overwrites instead of throwing if a key repeats.
                dic.Add("0", "无");
            }
            foreach (var li in GetDictionaryList(webId))
            {
                dic[li.Key.ToString()] = li.Value;
            }
            return dic;
        }
        /// <summary>
        /// 添加栏目类型，并通知订阅者(插入文案参数、菜单等)
        /// </summary>
        public static long Insert(WebInfoChannelType model)
        {
            // The service's return value becomes the ID; when it is not positive, nothing is
            // cleared or published.
            model.AddTime = TimeHelper.Now;
            model.ID = WebInfoChannelTypeServices.Insert(model);
            if (model.ID > 0)
            {
                RemoveCache();
                // Wait blocks until subscribers finish, so their work is done when Insert returns;
                // a subscriber failure is thrown here as an AggregateException.
                DefaultSubscribeManager.Instanse.PublishAsync(model).Wait();
            }
            return model.ID;
        }
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }
        /// <summary>
        /// 栏目类型的信息表单(字段来自 WebInfoChannelTypeList)
        /// </summary>
        public static UIContextBase.FormValidator GetCacheGetFormValidator(bool isInsert, long webId, long webTypeId, long channelId, string groupName)
        {
            // Computed once, outside the cached builder, and substituted for {realWebId} in field
            // parameters.
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);
            // The key combines isInsert, site, type, channel and group, so each combination builds
            // its own form. Edits to field rows appear only after this entry is removed.
            return CacheHelper.GetOrSet(Command + "_GetCacheGetFormValidator_" + isInsert + "_" + webId + "_" + webTypeId + "_" + channelId + "_" + groupName, () =>
            {
                var v = UIContextBase.SimpleFormValidator("基本信息", Command + "_GetFormValidator_" + webTypeId).SetGroup(groupName);
                foreach (var li in WebInfoChannelTypeListManager.GetCacheList(webTypeId))
                {
                    // A field without a prompt gets Title + 是必填项. That prompt becomes the required
                    // message only when the field is required.
                    string onShow = string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow;
                    v.AddFormValidatorItem(op =>
                    {
                        // The channelId field defaults to the current channel when one is given.
                        // Param placeholders are replaced, e.g. {channelId} becomes 12 for channel
                        // 12. The length error falls back to the field's own OnShow when blank.
                        op.Creat(li.Title, li.Name, li.DoNetControl)
                        .SetDefaultValue(li.Name == "channelId" && channelId > 0 ? channelId.ToString() : li.DefaultValue)
                        .SetParam((li.Param ?? "").Replace("{realWebId}", realWebId.ToString()).Replace("{webId}", webId.ToString())
                            .Replace("{channelId}", channelId.ToString()).Replace("{WebInfoChannelTypeId}", webTypeId.ToString()))
                        .SetDisable(li.IsDisabled)
                        .SetDisplay(li.IsDisplay)
                        .SetOnShow(onShow, onShow, li.IsRequired ? onShow : "", null)
                        .SetInputValidator(new InputValidator(li.FormValidType, li.MinLength ?? "", li.MaxLength ?? "", string.IsNullOrWhiteSpace(li.LengthError) ? li.OnShow : li.LengthError));
                        // A regex validator is attached only when the field names a pattern type
                        // other than 无, and it uses the default all-must-match comparison.
                        if (li.ValidList != RegexEnum.无)
                        {
                            op.SetRegexValidator(new RegexValidator(new RegexEnum[] { li.ValidList }, li.ValidError));
                        }
                    });
                }
                // Added only on insert forms, at index 1. Its validator requires a non-empty
                // value, so at least one target must be chosen.
                if (isInsert && WebInfoManager.GetAllListbyCacheSyncAddId(0, webId).Any())
                {
                    v.InsertFormValidatorItem(1, op => op.Creat("同步添加到", "SyncAddChannelId", DoNetControl.多选分类).SetDefaultValue("")
                        .SetParam(ChannelManager.GetSyncAddWebTypeChannelList(webId, webTypeId, ""))
                        .SetOnShow("请选择同步添加到的分类", "请选择同步添加到的分类", "请选择同步添加到的分类", null)
                        .SetInputValidator(new InputValidator(FormValidType.字符串限制, "1", int.MaxValue.ToString(), "请选择同步添加到的分类")));
                }
                return v;
            });
        }
    }

    /// <summary>
    /// 栏目类型信息字段管理
    /// </summary>
    public class WebInfoChannelTypeListManager
    {
        /// <summary>
        /// Cache key prefix; SeedData clears every entry starting with it after inserting field
        /// rows.
        /// </summary>
        private static string Command = "WebInfoChannelTypeList";

        public static List<WebInfoChannelTypeList> GetAllList(int count = 0, Expression<Func<WebInfoChannelTypeList, bool>> linqWhere = null, Expression<Func<WebInfoChannelTypeList, object>> keySelector = null, bool isDesc = false)
        {
            // A null result from the data layer becomes an empty list.
            return MySystemDataServiceBase<WebInfoChannelTypeList>.GetAllList(count, linqWhere, keySelector, isDesc)?.ToList() ?? new List<WebInfoChannelTypeList>();
        }
        /// <summary>
        /// 栏目类型的字段(按排序)
        /// </summary>
        public static List<WebInfoChannelTypeList> GetCacheList(long webInfoChannelTypeId)
        {
            // Cached per type id and ordered by Pid ascending, which sets the order of the form
            // items built from these rows.
            return CacheHelper.GetOrSet(Command + "_GetCacheList_" + webInfoChannelTypeId, () => GetAllList(0, m => m.WebInfoChannelTypeId == webInfoChannelTypeId, m => m.Pid, false));
        }
    }
}
