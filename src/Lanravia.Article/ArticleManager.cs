/*
 * Business layer for articles in a multi-site content manager. It builds the admin grid and its
 * search and button set, validates and writes articles through ArticleServices, and keeps
 * front-end routes and cached reads in step with every write. Write methods follow a common order:
 * they reject ids whose channel now has another channel type, call ArticleServices, clear caches
 * through RemoveCache, and for inserts, updates and imports publish each saved article through
 * DefaultSubscribeManager. Front-end reads add an isShow filter and are cached through
 * CacheHelper.GetOrSet under keys that start with "Article_". Excel import and export are handed
 * to IArticleExcelService implementations found by reflection. Insert and Update share one static
 * lock, so the duplicate custom-URL check and the write that follows it run as one step within
 * this process.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Lanravia.Models;
using Lanravia.DAL;
using static Lanravia.UIContextBase;
using System.Linq.Expressions;
using Lanravia;
using Lanravia.Enum;

namespace Lanravia.BLL
{
    /// <summary>
    /// 文章管理管理
    /// </summary>
    public class ArticleManager
    {
        /// <summary>
        /// Prefix used for three things at once: the ResultModel command, every cache key built
        /// here ("Article_..." and "Article_A_..."), and the admin URLs and permission keys such as
        /// "ArticleList/5" or "ArticleEdit_5". Renaming it moves all of these together.
        /// </summary>
        private static string Command = "Article";

        /// <summary>
        /// 获取列表Grid数据
        /// </summary>
        /// <returns></returns>
        public static FlexiGrid<Article> GetGrid(bool isAllWeb, long webId, long webTypeId)
        {
            // Channel id to Channel map used by the category and title columns. In all-sites mode
            // 0 is passed as the site id instead of webId. An article whose channelId is missing
            // from this map gets no link in either column.
            Dictionary<long, Channel> channelList = ArticleManager.GetChannelList(isAllWeb ? 0 : webId);
            var webinfochanneltype = WebInfoChannelTypeManager.GetModelbyCacheId(webTypeId);
            // Controls the sortable flag passed to most columns below. When the channel type is
            // not found in the cache it falls back to false, so no column is sortable.
            var isUseOrder = webinfochanneltype?.IsArticleUseOrder ?? false;
            // Data URL for the grid. For example, with webTypeId 5 it is "ArticleList/5", and in
            // all-sites mode "ArticleallList/5". The ID column is sortable only when isUseOrder is
            // set.
            var result = SimpleGrid<Article>("Article_ApiManager", Command + (isAllWeb ? "all" : "") + "List/" + webTypeId)
                .AddGridColumn("ID", "ID", m => m.ID, isUseOrder, "left", 50, false, false, "", m => m.ID);
            // The site column is added only in all-sites mode. It shows the site name of the
            // article's channel, or an empty string when the channel or site cannot be found,
            // because of the null-conditional chain and the ?? "".
            if (isAllWeb)
            {
                result.AddGridColumn("版本", "WebInfoId", m =>
                {
                    return WebInfoManager.GetModelbyCacheId(m.Channel?.WebInfoId ?? 0)?.Name ?? "";
                }, false, "center", 80, false, false, "", null);
            }
            // Category column. It links the channel title to the channel's front-end URL on that
            // channel's own site and opens it in a new window. For channels outside channelList it
            // returns an empty string.
            result.AddGridColumn("分类", "channelId", m =>
                {
                    string link = "";
                    if (channelList.ContainsKey(m.channelId))
                    {
                        var channel = channelList[m.channelId];
                        link = LinkHelper.GetLink(channel.Title, CommonMvc.GetWebUrl(Lanravia.WebInfoManager.GetModelbyCacheId(channel.WebInfoId), "", channel.Url), "_blank", "", "", "");
                    }
                    return link;
                }, isUseOrder, "center", 100, false, false, "", m => m.channelId)
                .AddGridColumn("名称", "title", m =>
                {
                    string link = "";
                    if (channelList.ContainsKey(m.channelId))
                    {
                        var model = channelList[m.channelId];
                        var route = WebInfoManager.GetModelbyCacheId(model.WebInfoId)?.WebPath;
                        // A non-blank customUrl wins over the channel's child URL template.
                        // Otherwise CommonMvc.GetChildUrl fills the template with the channel id
                        // and the article id. Both links are built against the WebPath of the
                        // channel's site, and that WebPath may be null when the site is missing.
                        if (!string.IsNullOrWhiteSpace(m.customUrl))
                        {
                            link = LinkHelper.GetLink(m.title, CommonMvc.GetWebUrl(route, "", m.customUrl), "_blank", "", "", "");
                        }
                        else
                        {
                            link = LinkHelper.GetLink(m.title, CommonMvc.GetWebUrl(route, "", CommonMvc.GetChildUrl(model.ChildUrl, m.channelId, m.ID)), "_blank", "", "", "");
                        }
                    }
                    else
                    {
                        // Without a known channel the title is shown as plain text rather than as
                        // a link.
                        link = m.title;
                    }
                    return link;
                }, isUseOrder, "left", 200, false, false, "", m => m.title);


            // An insert form validator is built for the first channel in the map, or for channel 0
            // when the map is empty. It is used only to find out whether the channel type's form
            // defines the optional fields image, isTop and IsHome. The matching grid columns and
            // the IsHome search take their titles from that form.
            var validator = GetFormValidator(true, webId, webTypeId, channelList?.Count > 0 ? channelList.FirstOrDefault().Key : 0, "1");
            var imageItem = validator.formValidatorArray.FirstOrDefault(x => x.name == "image");
            if (imageItem != null)
            {
                result.AddGridColumn(imageItem.title, "image", m =>
                {
                    // Image column. It shows the stored image path as a small preview at 56 by 16
                    // through LinkHelper.GetImage.
                    return LinkHelper.GetImage("followtips", m.image, m.image, 56, 16);
                }, false, "center", 60, false, false, "", null);
            }
            var topItem = validator.formValidatorArray.FirstOrDefault(x => x.name == "isTop");
            if (topItem != null)
            {
                // Toggle switch that posts to "ArticleIsTop/{webTypeId}". It is shown only when
                // the form defines isTop.
                result.AddGridColumnSwitch("Article_ApiManager", topItem.title, "isTop", m => m.isTop, Command + "IsTop/" + webTypeId, "", isUseOrder, 60, false, m => m.isTop);
            }
            var homeItem = validator.formValidatorArray.FirstOrDefault(x => x.name == "IsHome");
            if (homeItem != null)
            {
                // Toggle switch that posts to "ArticleHome/{webTypeId}". Its presence also
                // decides, further down, whether the recommended-to-home search filter is added.
                result.AddGridColumnSwitch("Article_ApiManager", homeItem.title, "IsHome", m => m.IsHome, Command + "Home/" + webTypeId, "", isUseOrder, 80, false, m => m.IsHome);
            }
            // The visibility switch, click count and sort-time columns are always present,
            // whatever the form defines. Sort time is formatted through TimeHelper.FormatTime.
            result.AddGridColumnSwitch("Article_ApiManager", "状态", "isShow", m => m.isShow, Command + "Status/" + webTypeId, "", isUseOrder, 60, false, m => m.isShow)
            .AddGridColumn("浏览", "clicks", m => m.clicks, isUseOrder, "center", 50, false, false, "", m => m.clicks)
            .AddGridColumn("排序", "sortTime", m => TimeHelper.FormatTime(m.sortTime), isUseOrder, "center", 120, false, false, "", m => m.sortTime);
            // Current admin principal. Every permission check below asks AdminHelper.CheckMenus
            // for a key built from Command, an action and the channel type id, for example
            // "ArticleEdit_5".
            var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (identity != null && identity.UserModel != null && AdminHelper.CheckMenus(identity.UserModel, Command + "Edit_" + webTypeId).success)
            {
                // Move-down and move-up buttons share one endpoint, "ArticleMove/{webTypeId}", or
                // "ArticleallMove/..." in all-sites mode. The per-row lambda yields the constant
                // false for down and true for up. They appear only for users with edit permission.
                result.AddGridColumnButton("Article_ApiManager", GridColumnButtonType.Move, "下移", "Edit_moveDown", (m => false), "layui-btn-moveDown", Command + (isAllWeb ? "all" : "") + "Move/" + webTypeId, "", false, "center", 80, false, false);
                result.AddGridColumnButton("Article_ApiManager", GridColumnButtonType.Move, "上移", "Edit_moveUp", (m => true), "layui-btn-moveUp", Command + (isAllWeb ? "all" : "") + "Move/" + webTypeId, "", false, "center", 80, false, false);
            }
            result.AddGridColumn("发布时间", "ReleaseTime", m => TimeHelper.FormatTime(m.ReleaseTime), isUseOrder, "center", 120, false, false, "", m => m.ReleaseTime)
            .AddGridColumn("更新时间", "lastTime", m => TimeHelper.FormatTime(m.lastTime), isUseOrder, "center", 120, false, false, "", m => m.lastTime)
            .AddGridColumn("更新IP", "lastIp", m => m.lastIp, false, "center", 100, false, false, "", null);

            // All remaining buttons need a logged-in principal that has a user model. Each button
            // is gated by its own permission key, so a user may see any subset of them.
            if (identity != null && identity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Edit_" + webTypeId).success)
                {
                    // The edit button opens "ArticleEdit/{webTypeId}?id={id}". The {id}
                    // placeholder is filled from the row ID through the m => m.ID selector.
                    result.AddGridColumnButton("Article_Manager", GridColumnButtonType.Edit, "修改", "Edit_ID", (m => m.ID), "edit", Command + "Edit/" + webTypeId + "?id={id}", "", false, "center", 60, false, false);
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "ChangeChannel_" + webTypeId).success)
                {
                    // Posts the selected rows to ChangeChannel. The target channel comes from the
                    // channel search condition, as the button text says.
                    result.AddGridButton("Article_ApiManager", GridButtonType.PostList, "ChangeChannel", "将选中信息转移到搜索条件的分类", Command + "ChangeChannel/" + webTypeId, "post", " ");
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Add_" + webTypeId).success)
                {
                    result.AddGridButton("Article_Manager", GridButtonType.Add, "Add", "添加", Command + "Add/" + webTypeId, "add", " ");
                    // The copy button is added only when the cached web config has isDeBug set,
                    // even for users with add permission.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        result.AddGridButton("Article_ApiManager", GridButtonType.PostList, "Post", "复制", Command + "Copy/" + webTypeId, "post", " ");
                    }
                    // Two reset-order buttons post to separate endpoints, one labelled ascending
                    // and one descending. Both are gated by the add permission rather than by the
                    // edit permission.
                    result.AddGridButton("Article_ApiManager", GridButtonType.PostList, "Order", "重置选中信息排序(正序)", Command + "ResetOrder/" + webTypeId, "post", " ");
                    result.AddGridButton("Article_ApiManager", GridButtonType.PostList, "Order2", "重置选中信息排序(反序)", Command + "ResetOrder2/" + webTypeId, "post", " ");
                }
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Excel_" + webTypeId).success)
                {
                    // Excel buttons come from the reflected IArticleExcelService implementations
                    // whose WebChannelTypeId equals this type. The checks run in order: an export
                    // service only turns on the grid's Excel flag, an import service adds a button
                    // to "ArticleExcel/...", and any other service adds one to
                    // "ArticleExcelNoDt/...". Each of these buttons carries its PermissionId in
                    // the query string. A service that implements both the export and the import
                    // interface takes only the export branch.
                    var services = GetExcelServices();
                    if (services != null && services.Count > 0)
                    {
                        foreach (var service in services.Where(m => m.WebChannelTypeId == webTypeId))
                        {
                            if (typeof(IArticleExcelExportService).IsInstanceOfType(service))
                            {
                                result.SetIsExcel(true);
                            }
                            else if (typeof(IArticleExcelImportService).IsInstanceOfType(service))
                            {
                                result.AddGridButton("Article_Manager", GridButtonType.Add, "Excel" + service.PermissionId, service.GetTitle(), Command + "Excel/" + webTypeId + "?permissionId=" + service.PermissionId, "post", " ");
                            }
                            else
                            {
                                result.AddGridButton("Article_Manager", GridButtonType.Add, "ExcelNoDt" + service.PermissionId, service.GetTitle(), Command + "ExcelNoDt/" + webTypeId + "?permissionId=" + service.PermissionId, "post", " ");
                            }
                        }
                    }
                }
                // Delete posts the selected ids to "ArticleDelete/{webTypeId}", which leads to
                // DeleteList.
                if (AdminHelper.CheckMenus(identity.UserModel, Command + "Delete_" + webTypeId).success)
                {
                    result.AddGridButton("Article_ApiManager", GridButtonType.PostList, "Delete", "删除", Command + "Delete/" + webTypeId, "delete", " ");
                }
                // The push-to-search-engine button is gated by the fixed key
                // "UrlSubmitConfigPush", not by a per-type key.
                if (AdminHelper.CheckMenus(identity.UserModel, "UrlSubmitConfigPush").success)
                {
                    result.AddGridButton("Article_ApiManager", GridButtonType.PostList, "Push", "推送搜索引擎收录", Command + "Push/" + webTypeId, "post", " ");
                }
            }
            result.SetUsePager(true);
            // Channel search options. In all-sites mode every site's channel tree is listed with a
            // "[site]" prefix. Otherwise only this site's channels are listed. Channels of other
            // types appear but are disabled.
            result.AddGridSearch(new GridSearch(Enum.DoNetControl.ChosenSingle, true, "channelId", "请选择分类", "", 0, (isAllWeb ? GetChannelChosenDisable(webTypeId) : GetChannelChosenDisable(webId, webTypeId))))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.Input, true, "title", "标题", "", 100, ""))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.ChosenSingle, true, "isTop", "请选择置顶", "", 0, GetTopDictionary()));
            // The recommended-to-home filter appears only when the channel type's form has an
            // IsHome field. Its label reuses that field's title.
            if (homeItem != null)
            {
                result.AddGridSearch(new GridSearch(Enum.DoNetControl.ChosenSingle, true, "IsHome", "请选择" + homeItem.title, "", 0, GetHomeDictionary()));
            }
            // The status filter and the two release-date bounds (MinTime and MaxTime) are always
            // added.
            result.AddGridSearch(new GridSearch(Enum.DoNetControl.ChosenSingle, true, "isShow", "请选择状态", "", 0, GetDisplayDictionary()))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.Date, true, "MinTime", "发布时间", "", 100, ""))
            .AddGridSearch(new GridSearch(Enum.DoNetControl.Date, true, "MaxTime", "发布时间", "", 100, ""));

            // Each IArticleListService registered for this channel type may replace the grid.
            // Every call receives the grid returned by the previous one, so the order in which
            // reflection lists the services decides the final shape.
            var listServices = GetListServices();
            if (listServices != null)
            {
                foreach (var service in listServices)
                {
                    if (service.WebChannelTypeId == webTypeId)
                    {
                        result = service.UpdateFormValidator(result, webId);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Thin pass-through to the cached form validator of the channel type. isInsert chooses
        /// between the add form and the edit form, and groupName chooses the form group, which
        /// defaults to "1".
        /// </summary>
        public static FormValidator GetFormValidator(bool isInsert, long webId, long webTypeId, long channelId, string groupName = "1")
        {
            return WebInfoChannelTypeManager.GetCacheGetFormValidator(isInsert, webId, webTypeId, channelId, groupName);
        }

        /// <summary>
        /// Keys are bool.ToString() values, so "False" maps to not pinned and "True" maps to
        /// pinned. The isTop search posts these strings back.
        /// </summary>
        public static Dictionary<string, string> GetTopDictionary()
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            res.Add(false.ToString(), "未置顶");
            res.Add(true.ToString(), "置顶");
            return res;
        }
        /// <summary>
        /// Same "False"/"True" keys as GetTopDictionary, labelled not recommended and recommended
        /// to the home page.
        /// </summary>
        public static Dictionary<string, string> GetHomeDictionary()
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            res.Add(false.ToString(), "未推荐");
            res.Add(true.ToString(), "首页推荐");
            return res;
        }
        /// <summary>
        /// Same "False"/"True" keys, labelled disabled and shown, for filtering on isShow.
        /// </summary>
        public static Dictionary<string, string> GetDisplayDictionary()
        {
            Dictionary<string, string> res = new Dictionary<string, string>();
            res.Add(false.ToString(), "禁用");
            res.Add(true.ToString(), "显示");
            return res;
        }

        /// <summary>
        /// 分类选择带分组
        /// </summary>
        /// <param name="channelTypeId"></param>
        /// <returns></returns>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long webId, long channelTypeId)
        {
            // Single-site variant. It delegates to ChannelManager for one channel type on one
            // site.
            return ChannelManager.GetChannelChosenDisable(webId, channelTypeId);
        }
        /// <summary>
        /// 分类选择带分组
        /// </summary>
        /// <param name="channelTypeId"></param>
        /// <returns></returns>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long channelTypeId)
        {
            // Builds the all-sites channel picker from the cached site list. For each site it
            // takes that site's options and prefixes every title with the site name in brackets,
            // so "├-News" on site "Main" becomes "[Main]├-News". Value and Disabled are copied
            // unchanged.
            List<ChosenDisableModel> result = new List<ChosenDisableModel>();
            var webinfolist = WebInfoManager.GetAllListbyCache();
            if (webinfolist != null)
            {
                foreach (var webinfo in webinfolist)
                {
                    result.Lanravia_AddRange(GetChannelChosenDisable(webinfo.ID, channelTypeId)?.Select(m => new ChosenDisableModel() { Title = "[" + webinfo.Name + "]" + m.Title, Value = m.Value, Disabled = m.Disabled }));
                }
            }
            return result;
        }

        /// <summary>
        /// 分类选择带分组
        /// </summary>
        /// <param name="channelTypeList"></param>
        /// <returns></returns>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long[] channelTypeList)
        {
            // Same bracketed all-sites merge as the single-type overload, but with a set of
            // allowed channel types and with the uncached WebInfoManager.GetAllList.
            List<ChosenDisableModel> result = new List<ChosenDisableModel>();
            var webinfolist = WebInfoManager.GetAllList();
            if (webinfolist != null)
            {
                foreach (var webinfo in webinfolist)
                {
                    result.Lanravia_AddRange(GetChannelChosenDisable(webinfo.ID, channelTypeList)?.Select(m => new ChosenDisableModel() { Title = "[" + webinfo.Name + "]" + m.Title, Value = m.Value, Disabled = m.Disabled }));
                }
            }
            return result;
        }
        /// <summary>
        /// 分类选择带分组
        /// </summary>
        /// <param name="channelTypeList"></param>
        /// <returns></returns>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long webId, long[] channelTypeList)
        {
            // Lists the site's whole channel tree and enables only the channels whose type is in
            // channelTypeList. Channels of other types are kept but disabled, so the tree shape
            // stays visible. The indent grows with Leveled: level 1 gives "├-", and level 3 gives
            // "├-" plus two "----", that is "├---------".
            IList<ChosenDisableModel> result = new List<ChosenDisableModel>();
            var list = ChannelManager.GetAllChildList(webId, 0, null, false, false, null);
            if (list != null && list.Count > 0)
            {
                foreach (var item in list)
                {
                    string space = "├-";
                    for (long i = 1; i < item.Leveled; i++)
                    {
                        space += "----";
                    }
                    if (channelTypeList.Contains(item.WebInfoChannelTypeId))
                    {
                        result.Add(new ChosenDisableModel() { Value = item.ID.ToString(), Title = space + item.Title, Disabled = false });
                    }
                    else
                    {
                        result.Add(new ChosenDisableModel() { Value = item.ID.ToString(), Title = space + item.Title, Disabled = true });
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 根据类型获取栏目列表
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="channelTypeList"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetChannelChosen(long webId, long[] channelTypeList)
        {
            // Delegates to ChannelManager. The result is a plain value-to-title map with no
            // disabled entries.
            return ChannelManager.GetChannelChosen(webId, channelTypeList);
        }

        /// <summary>
        /// 获取栏目列表
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static Dictionary<long, Channel> GetChannelList(long webId)
        {
            // Passes type 0 to ChannelManager.GetAllIDTitleByType. GetGrid calls this with site 0
            // in all-sites mode.
            return ChannelManager.GetAllIDTitleByType(webId, 0);
        }

        /// <summary>
        /// 获取表数据
        /// </summary>
        /// <returns></returns>
        public static List<TableTitleValueListModel> GetTableTitleValueListWithChannelModel(long webId, long channelId, string keyColumn)
        {
            // Builds the value lists for a channel's table fields. The cache key holds only
            // channelId, so the webId and keyColumn of the first call decide what is cached until
            // RemoveCache clears keys that start with "Article_{channelId}" or "Article_".
            return CacheHelper.GetOrSet(string.Format("{0}_{1}_GetTableTitleValueListWithChannelModel", Command, channelId), () =>
            {
                List<TableTitleValueListModel> result = new List<TableTitleValueListModel>();
                var model = ChannelManager.GetModelbyCacheId(channelId);
                // The channel's ArticleParams holds the JSON template of titles and value types.
                // Without it the method returns an empty list, and no articles are read.
                if (model != null && !string.IsNullOrWhiteSpace(model.ArticleParams))
                {
                    // A template that cannot be parsed is ignored. Both a parse failure and a null
                    // parse result fall back to an empty list, so no titles get values.
                    try
                    {
                        result = model.ArticleParams.StringToJson<List<TableTitleValueListModel>>();
                    }
                    catch
                    {
                    }
                    if (result == null)
                    {
                        result = new List<TableTitleValueListModel>();
                    }

                    bool isUpdate = false;
                    // Samples at most 50 visible articles of this channel on this site. They come
                    // in the default reception order (isTop, sortTime, ID), so the newest pinned
                    // rows feed the value lists first.
                    var list = GetReceptionAllList(50, m => m.Channel.WebInfoId == webId && m.channelId == channelId);
                    foreach (var item in list)
                    {
                        try
                        {
                            // Reads the article property named by keyColumn and parses it into a
                            // title-to-value map. Any exception while handling one article skips
                            // that article only.
                            var dic = TableTitleValueSelect.GetListValue(item.Get(keyColumn)?.ToString());
                            if (dic != null)
                            {
                                foreach (var titleValue in result)
                                {
                                    if (dic.ContainsKey(titleValue.Title))
                                    {
                                        if (titleValue.Values == null)
                                        {
                                            titleValue.Values = new List<string>();
                                        }
                                        string dicvalue = dic[titleValue.Title];
                                        if (!string.IsNullOrWhiteSpace(dicvalue))
                                        {
                                            // Values are split by field type: List on ',', Number
                                            // on '/', FileList on '+', and any other type is kept
                                            // whole. Empty parts are dropped and duplicates are
                                            // ignored. For example, a List value "a,b,,a" adds "a"
                                            // and "b" once each.
                                            if (titleValue.ValueType == TableListValueType.List)
                                            {
                                                foreach (var value in dicvalue.Split(','))
                                                {
                                                    if (!string.IsNullOrEmpty(value))
                                                    {
                                                        if (!titleValue.Values.Contains(value))
                                                        {
                                                            titleValue.Values.Add(value);
                                                            isUpdate = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (titleValue.ValueType == TableListValueType.Number)
                                            {
                                                foreach (var value in dicvalue.Split('/'))
                                                {
                                                    if (!string.IsNullOrEmpty(value))
                                                    {
                                                        if (!titleValue.Values.Contains(value))
                                                        {
                                                            titleValue.Values.Add(value);
                                                            isUpdate = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else if (titleValue.ValueType == TableListValueType.FileList)
                                            {
                                                foreach (var value in dicvalue.Split('+'))
                                                {
                                                    if (!string.IsNullOrEmpty(value))
                                                    {
                                                        if (!titleValue.Values.Contains(value))
                                                        {
                                                            titleValue.Values.Add(value);
                                                            isUpdate = true;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (!titleValue.Values.Contains(dicvalue))
                                                {
                                                    titleValue.Values.Add(dicvalue);
                                                    isUpdate = true;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The enlarged template is written back to the channel only when something new
                    // was added and the site config has isDeBug set. Otherwise the merged lists
                    // live only in the cache.
                    if (isUpdate && WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        model.ArticleParams = result.Lanravia_ToJsonString();
                        ChannelManager.Update(model, model.WebInfoId);
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        /// <param name="lid"></param>
        public static void RemoveCache(long lid)
        {
            // A positive lid passes "Article_{lid}" and "Article_A_" to CacheHelper.RemoveStart.
            // These are the per-channel key family and the shared cross-channel family. Zero or a
            // negative lid passes "Article_", which begins both families. The reflection caches
            // "ArticleGetListServices" and "ArticleGetExcelServices" have no underscore after the
            // prefix, so none of these strings begins them.
            if (lid > 0)
            {
                CacheHelper.RemoveStart(string.Format("{0}_{1}", Command, lid));
                CacheHelper.RemoveStart(Command + "_A_");
            }
            else
            {
                CacheHelper.RemoveStart(Command + "_");
            }
        }

        public static Dictionary<string, string> GetColumnList()
        {
            // Cached map of Article's public instance property names, each mapped to itself, with
            // Channel and ID left out. The key sits in the "Article_A_" family, so every
            // RemoveCache call passes a prefix that begins it. A reflection failure leaves
            // whatever names were gathered so far.
            return CacheHelper.GetOrSet(Command + "_A_GetColumnList", () =>
            {
                Dictionary<string, string> resultSet = new Dictionary<string, string>();
                try
                {
                    var p = typeof(Article).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (p != null)
                    {
                        foreach (var item in p)
                        {
                            if (item.Name != nameof(Article.Channel) && item.Name != nameof(Article.ID))
                            {
                                resultSet[item.Name] = item.Name;
                            }
                        }
                    }
                }
                catch { }
                return resultSet;
            });
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <returns></returns>
        public static ResultModel Insert(Article model, long webId, long webTypeId)
        {
            // Insert flow: null model, then form validation, then, under the shared lock, either a
            // single insert or a paired insert into a second channel with language-converted text.
            // Result codes: 1000 null model, 1007 or 1107 duplicate custom URL, 1104 or 1105 sync
            // target problems, 1002 success, 1003 storage failure.
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 1000, "获取信息失败！");
            }
            else
            {
                // Validates against the add form of the target channel's type. On failure the
                // validator's result is returned as it is, and nothing is written.
                result = GetFormValidator(true, webId, webTypeId, model.channelId, "1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    // The shared lock makes the duplicate custom-URL count and the insert one step
                    // for Insert and Update in this process. Without it, two requests with the
                    // same URL could both pass the check.
                    lock (lockObj)
                    {
                        // A null or 0 SyncAddChannelId means a single insert. Any other value asks
                        // for a copy in that channel as well.
                        if (model.SyncAddChannelId == null || model.SyncAddChannelId == 0)
                        {
                            // A leading '/' is stripped before comparing, so "/about" and "about"
                            // clash. The URL must be unused by both the site's articles and the
                            // site's channel Url values.
                            model.customUrl = model.customUrl.TrimStart('/');
                            if (!string.IsNullOrWhiteSpace(model.customUrl) && (GetCount(li => li.Channel.WebInfoId == webId && li.customUrl == model.customUrl) > 0 || ChannelManager.GetCount(li => li.WebInfoId == webId && li.Url == model.customUrl) > 0))
                            {
                                result.Set(false, 1007, "自定义地址已存在，不可以重复！");
                            }
                            else
                            {
                                // A new article never starts with fewer than 1 click.
                                if (model.clicks <= 0)
                                {
                                    model.clicks = 1;
                                }
                                // Tags are stored with a comma on both ends: " 3,5, " becomes
                                // ",3,5,". The tag queries rely on this, because they match
                                // ",{id}," and so cannot confuse tag 1 with tag 12. Blank tags are
                                // stored as "".
                                if (!string.IsNullOrWhiteSpace(model.Tags))
                                {
                                    model.Tags = "," + model.Tags.Trim().Trim(',') + ",";
                                }
                                else
                                {
                                    model.Tags = "";
                                }
                                // Creation and last-change time and IP start out equal.
                                model.addTime = TimeHelper.Now;
                                model.addIp = IPUrlHelper.GetIP();
                                model.lastTime = model.addTime;
                                model.lastIp = model.addIp;
                                // Without a submitted profile, the summary becomes the comment
                                // with HTML removed, cut by StringHelper.GetLength with a limit of
                                // 400.
                                if (string.IsNullOrEmpty(model.profile))
                                {
                                    model.profile = StringHelper.GetLength(StringHelper.NoHTML(model.comment), 400);
                                }

                                // ArticleServices.Insert returns the new id. Only a positive id
                                // counts as success.
                                model.ID = ArticleServices.Insert(model);

                                if (model.ID > 0)
                                {
                                    // Clears the channel's cache family and the shared family. On
                                    // this path SyncAddChannelId can be 0, and then RemoveCache(0)
                                    // also clears every "Article_" key.
                                    RemoveCache(model.channelId);
                                    if (model.SyncAddChannelId != null)
                                    {
                                        RemoveCache(model.SyncAddChannelId.Value);
                                    }

                                    if (!string.IsNullOrWhiteSpace(model.customUrl) && !model.customUrl.ToLower().StartsWith("http://") && !model.customUrl.ToLower().StartsWith("https://"))
                                    {
                                        var channel = ChannelManager.GetModelbyCacheId(model.channelId);
                                        if (channel != null)
                                        {
                                            var channelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
                                            Web.RouteConfigHelper.RouteUpdate(channel.WebInfoId, channel.ID, channelType, model.ID, model.customUrl);
                                        }
                                    }
                                    // Tag counts are recomputed after every successful insert, and
                                    // the saved article is published to subscribers.
                                    ArticleTagManager.UpdateCount();
                                    DefaultSubscribeManager.Instanse.PublishAsync<Article>(model);
                                    result.Set(true, 1002, "操作成功！", model);
                                }
                                else
                                {
                                    result.Set(false, 1003, "操作失败！");
                                }
                            }
                        }
                        else
                        {
                            Article syncInsertModel = null;
                            long syncInsertWebInfoId = 0;
                            long syncInsertChannelId = 0;
                            // A negative sync channel gives 1105. A positive one that is not in
                            // the channel cache gives 1104. Otherwise the target site and channel
                            // ids are taken from the cached channel.
                            if (model.SyncAddChannelId < 0)
                            {
                                result.Set(false, 1105, "未找到要同步添加到的栏目！");
                            }
                            else
                            {
                                var modelChannel = ChannelManager.GetModelbyCacheId(model.SyncAddChannelId.Value);
                                if (modelChannel != null)
                                {
                                    syncInsertWebInfoId = modelChannel.WebInfoId;
                                    syncInsertChannelId = modelChannel.ID;
                                }
                                else
                                {
                                    result.Set(false, 1104, "未找到要同步添加到的栏目分类！");
                                }
                            }
                            if (result.success)
                            {
                                // The copy receives only the fields listed in the add form of the
                                // original channel type, through UI.SetChangeValue. Its channel is
                                // then moved to the sync target.
                                syncInsertModel = new Article();
                                UI.SetChangeValue(syncInsertModel, model,
                                    GetFormValidator(true, webId, webTypeId, model.channelId, "1").GetFormValidatorItemArray(), null, true);
                                syncInsertModel.channelId = syncInsertChannelId;
                                // Language of the target site, or 0 when the site is not cached.
                                // Each text, SEO, image and extra text field of the copy is passed
                                // through WebInfoManager.ConvertToLanguageString with it.
                                var language = WebInfoManager.GetModelbyCacheId(syncInsertWebInfoId)?.Language ?? 0;

                                syncInsertModel.title = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.title);
                                syncInsertModel.titleSub = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.titleSub);
                                syncInsertModel.seoTitle = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.seoTitle);
                                syncInsertModel.seoKeywords = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.seoKeywords);
                                syncInsertModel.seoDescription = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.seoDescription);
                                syncInsertModel.img = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.img);
                                syncInsertModel.image = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.image);
                                syncInsertModel.images = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.images);
                                syncInsertModel.imagesTitle = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.imagesTitle);
                                syncInsertModel.profile = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.profile);
                                syncInsertModel.comment = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.comment);
                                syncInsertModel.text1 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text1);
                                syncInsertModel.text2 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text2);
                                syncInsertModel.text3 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text3);
                                syncInsertModel.text4 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text4);
                                syncInsertModel.text5 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text5);
                                syncInsertModel.text6 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text6);
                                syncInsertModel.text7 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text7);
                                syncInsertModel.text8 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text8);
                                syncInsertModel.text9 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text9);
                                syncInsertModel.text10 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text10);
                                syncInsertModel.text11 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text11);
                                syncInsertModel.text12 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text12);
                                syncInsertModel.text13 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text13);
                                syncInsertModel.text14 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text14);
                                syncInsertModel.text15 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text15);
                                syncInsertModel.text16 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text16);
                                syncInsertModel.text17 = WebInfoManager.ConvertToLanguageString(language, syncInsertModel.text17);
                                // The copy is validated against the target site's form but with
                                // the original channelId. A failure here stops both inserts.
                                result = GetFormValidator(true, syncInsertWebInfoId, webTypeId, model.channelId, "1").Check(syncInsertModel);
                                if (result.success)
                                {
                                    result.Set(Command);
                                    // The original article goes through the same duplicate-URL
                                    // check and default filling as a single insert, reported as
                                    // 1007.
                                    model.customUrl = model.customUrl.TrimStart('/');
                                    if (!string.IsNullOrWhiteSpace(model.customUrl) && (GetCount(li => li.Channel.WebInfoId == webId && li.customUrl == model.customUrl) > 0 || ChannelManager.GetCount(li => li.WebInfoId == webId && li.Url == model.customUrl) > 0))
                                    {
                                        result.Set(false, 1007, "自定义地址已存在，不可以重复！");
                                    }
                                    else
                                    {
                                        if (model.clicks <= 0)
                                        {
                                            model.clicks = 1;
                                        }
                                        if (!string.IsNullOrWhiteSpace(model.Tags))
                                        {
                                            model.Tags = "," + model.Tags.Trim().Trim(',') + ",";
                                        }
                                        else
                                        {
                                            model.Tags = "";
                                        }
                                        model.addTime = TimeHelper.Now;
                                        model.addIp = IPUrlHelper.GetIP();
                                        model.lastTime = model.addTime;
                                        model.lastIp = model.addIp;
                                        if (string.IsNullOrEmpty(model.profile))
                                        {
                                            model.profile = StringHelper.GetLength(StringHelper.NoHTML(model.comment), 400);
                                        }
                                        // The copy's custom URL is prefixed with the target site's
                                        // WebPath. For example, WebPath "en/" and "/about" give
                                        // "en/about". The uniqueness check on the target site then
                                        // uses code 1107.
                                        if (!string.IsNullOrWhiteSpace(syncInsertModel.customUrl))
                                        {
                                            syncInsertModel.customUrl = WebInfoManager.GetModelbyCacheId(syncInsertWebInfoId)?.WebPath + syncInsertModel.customUrl.TrimStart('/');
                                        }
                                        if (!string.IsNullOrWhiteSpace(syncInsertModel.customUrl) && (GetCount(li => li.Channel.WebInfoId == syncInsertWebInfoId && li.customUrl == syncInsertModel.customUrl) > 0 || ChannelManager.GetCount(li => li.WebInfoId == syncInsertWebInfoId && li.Url == syncInsertModel.customUrl) > 0))
                                        {
                                            result.Set(false, 1107, "自定义地址已存在，不可以重复！");
                                        }
                                        else
                                        {
                                            // The copy gets the same defaults as the original: at
                                            // least 1 click, comma-wrapped tags, current time and
                                            // IP, and a derived profile.
                                            if (syncInsertModel.clicks <= 0)
                                            {
                                                syncInsertModel.clicks = 1;
                                            }
                                            if (!string.IsNullOrWhiteSpace(syncInsertModel.Tags))
                                            {
                                                syncInsertModel.Tags = "," + syncInsertModel.Tags.Trim().Trim(',') + ",";
                                            }
                                            else
                                            {
                                                syncInsertModel.Tags = "";
                                            }
                                            syncInsertModel.addTime = TimeHelper.Now;
                                            syncInsertModel.addIp = IPUrlHelper.GetIP();
                                            syncInsertModel.lastTime = syncInsertModel.addTime;
                                            syncInsertModel.lastIp = syncInsertModel.addIp;
                                            if (string.IsNullOrEmpty(syncInsertModel.profile))
                                            {
                                                syncInsertModel.profile = StringHelper.GetLength(StringHelper.NoHTML(syncInsertModel.comment), 400);
                                            }
                                            // Both articles are written in one InsertList call, so
                                            // a single false result marks the whole pair as
                                            // failed.
                                            if (ArticleServices.InsertList(new List<Article>() { model, syncInsertModel }))
                                            {
                                                // Clears the original channel and the sync channel,
                                                // then registers routes and publishes the original
                                                // first and the copy second. Tag counts are
                                                // recomputed once, between the two publishes.
                                                RemoveCache(model.channelId);
                                                if (model.SyncAddChannelId != null)
                                                {
                                                    RemoveCache(model.SyncAddChannelId.Value);
                                                }

                                                if (!string.IsNullOrWhiteSpace(model.customUrl) && !model.customUrl.ToLower().StartsWith("http://") && !model.customUrl.ToLower().StartsWith("https://"))
                                                {
                                                    var channel = ChannelManager.GetModelbyCacheId(model.channelId);
                                                    if (channel != null)
                                                    {
                                                        var channelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
                                                        Web.RouteConfigHelper.RouteUpdate(channel.WebInfoId, channel.ID, channelType, model.ID, model.customUrl);
                                                    }
                                                }
                                                DefaultSubscribeManager.Instanse.PublishAsync<Article>(model);
                                                if (!string.IsNullOrWhiteSpace(syncInsertModel.customUrl) && !syncInsertModel.customUrl.ToLower().StartsWith("http://") && !syncInsertModel.customUrl.ToLower().StartsWith("https://"))
                                                {
                                                    var channel = ChannelManager.GetModelbyCacheId(syncInsertModel.channelId);
                                                    if (channel != null)
                                                    {
                                                        var channelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
                                                        Web.RouteConfigHelper.RouteUpdate(channel.WebInfoId, channel.ID, channelType, syncInsertModel.ID, syncInsertModel.customUrl);
                                                    }
                                                }
                                                ArticleTagManager.UpdateCount();
                                                DefaultSubscribeManager.Instanse.PublishAsync<Article>(syncInsertModel);
                                                result.Set(true, 1002, "操作成功！", model);
                                            }
                                            else
                                            {
                                                result.Set(false, 1003, "操作失败！");
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <returns></returns>
        public static ResultModel Update(Article model, long webId, long webTypeId)
        {
            // Update flow: null model gives 2000, then edit-form validation, then under the shared
            // lock: load the stored row, check the custom URL, merge the form fields, save, and
            // refresh caches and routes. 2003 returns the merged stored article, 2004 a storage
            // failure.
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 2000, "获取信息失败！");
            }
            else
            {
                // Validation uses the edit form of the channel type, not the add form used by
                // Insert.
                result = GetFormValidator(false, webId, webTypeId, model.channelId, "1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    lock (lockObj)
                    {
                        // The stored row is read without change tracking. The merge below is
                        // applied to this copy, and that copy is what gets saved.
                        Article oldmodel = GetModelbyIdAsNoTracking(model.ID);
                        if (oldmodel == null)
                        {
                            result.Set(false, 2002, "未找到该信息！");
                        }
                        else
                        {
                            model.customUrl = model.customUrl.TrimStart('/');
                            // The duplicate-URL check leaves out the article being edited, so
                            // saving its own unchanged URL passes. Channel Url values on the site
                            // always count.
                            if (!string.IsNullOrWhiteSpace(model.customUrl) && (GetCount(li => li.Channel.WebInfoId == webId && li.customUrl == model.customUrl && li.ID != model.ID) > 0 || ChannelManager.GetCount(li => li.WebInfoId == webId && li.Url == model.customUrl) > 0))
                            {
                                result.Set(false, 1007, "自定义地址已存在，不可以重复！");
                            }
                            else
                            {
                                // The previous URL and channel are kept so that the old route and
                                // the old channel's cache can be cleared after the save.
                                var oldcustomUrl = oldmodel.customUrl;
                                var oldchannelId = oldmodel.channelId;
                                if (!string.IsNullOrWhiteSpace(model.Tags))
                                {
                                    model.Tags = "," + model.Tags.Trim().Trim(',') + ",";
                                }
                                else
                                {
                                    model.Tags = "";
                                }
                                // Only the fields listed in the edit form are copied from the
                                // submission onto the stored row. Fields outside the form, such as
                                // the creation time and click count, keep their stored values.
                                UI.SetChangeValue(oldmodel, model,
                                    GetFormValidator(false, webId, webTypeId, model.channelId, "1").GetFormValidatorItemArray(), null, true);
                                oldmodel.lastTime = TimeHelper.Now;
                                oldmodel.lastIp = IPUrlHelper.GetIP();
                                // When the submitted profile is empty, the summary is rebuilt from
                                // the merged comment with HTML removed and a limit of 400.
                                if (string.IsNullOrEmpty(model.profile))
                                {
                                    oldmodel.profile = StringHelper.GetLength(StringHelper.NoHTML(oldmodel.comment), 400);
                                }

                                if (ArticleServices.Update(oldmodel))
                                {
                                    // Both the old and the new channel cache families are cleared,
                                    // because a channel change moves the article between listings.
                                    RemoveCache(oldchannelId);
                                    RemoveCache(model.channelId);

                                    // Any old route is removed first and then re-registered from
                                    // the merged URL and current channel. This keeps a renamed URL
                                    // or a changed channel from leaving a stale route.
                                    if (!string.IsNullOrWhiteSpace(oldcustomUrl))
                                    {
                                        var channel = ChannelManager.GetModelbyCacheId(oldchannelId);
                                        if (channel != null)
                                        {
                                            Web.RouteConfigHelper.RemoveRoutes(channel.WebInfoId, oldchannelId, oldmodel.ID);
                                        }
                                    }

                                    if (!string.IsNullOrWhiteSpace(oldmodel.customUrl) && !model.customUrl.ToLower().StartsWith("http://") && !model.customUrl.ToLower().StartsWith("https://"))
                                    {
                                        var channel = ChannelManager.GetModelbyCacheId(oldmodel.channelId);
                                        if (channel != null)
                                        {
                                            var channelType = WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
                                            Web.RouteConfigHelper.RouteUpdate(channel.WebInfoId, channel.ID, channelType, oldmodel.ID, oldmodel.customUrl);
                                        }
                                    }
                                    // Tag counts are refreshed and the merged stored article, not
                                    // the submitted one, is published and returned.
                                    ArticleTagManager.UpdateCount();
                                    DefaultSubscribeManager.Instanse.PublishAsync<Article>(oldmodel);
                                    result.Set(true, 2003, "操作成功！", oldmodel);
                                }
                                else
                                {
                                    result.Set(false, 2004, "操作失败！");
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long webTypeId, long id)
        {
            // Deleting an id that no longer exists still reports success (3000, data 0), so a
            // repeated delete is not shown as an error. Code 3001 is returned when the article's
            // channel now has another type. An article without a loaded channel skips that check.
            ResultModel result = new ResultModel(Command);

            Article model = GetModelbyId(id);
            if (model == null)
            {
                result.Set(true, 3000, "操作成功！", 0);
            }
            else
            {
                if (model.Channel != null && model.Channel.WebInfoChannelTypeId != webTypeId)
                {
                    result.Set(false, 3001, "该信息已更改分类，请刷新后再试！");
                }
                else if (ArticleServices.DeletebyId(id))
                {
                    // After a successful delete, the custom route is removed through the article's
                    // cached channel. Tag counts are refreshed and every "Article_" cache key is
                    // cleared.
                    if (!string.IsNullOrWhiteSpace(model.customUrl))
                    {
                        var channel = ChannelManager.GetModelbyCacheId(model.channelId);
                        if (channel != null)
                        {
                            Web.RouteConfigHelper.RemoveRoutes(channel.WebInfoId, channel.ID, model.ID);
                        }
                    }
                    ArticleTagManager.UpdateCount();
                    RemoveCache(0);
                    result.Set(true, 3002, "操作成功！");
                }
                else
                {
                    result.Set(false, 3003, "操作失败！");
                }
            }
            return result;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(long webTypeId, IList<long> idlist)
        {
            // Batch delete. An empty or null id list gives 4000. If any selected article now
            // belongs to another channel type, the whole batch is refused with 3001, and nothing
            // is deleted.
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                var otherTypeList = GetAllList(linqWhere: li => idlist.Contains(li.ID) &&
                li.Channel != null && li.Channel.WebInfoChannelTypeId != webTypeId);
                if (otherTypeList != null && otherTypeList.Count > 0)
                {
                    result.Set(false, 3001, "部分信息已更改分类，请刷新后再试！");
                }
                else
                {
                    // The articles are read before the delete, because their custom URLs and
                    // channels are needed afterwards to remove routes.
                    var articleList = GetAllList(linqWhere: li => idlist.Contains(li.ID));
                    if (ArticleServices.DeleteList(idlist))
                    {
                        if (articleList != null)
                        {
                            foreach (var item in articleList)
                            {
                                if (!string.IsNullOrWhiteSpace(item.customUrl))
                                {
                                    var channel = ChannelManager.GetModelbyCacheId(item.channelId);
                                    if (channel != null)
                                    {
                                        Web.RouteConfigHelper.RemoveRoutes(channel.WebInfoId, channel.ID, item.ID);
                                    }
                                }
                            }
                        }
                        ArticleTagManager.UpdateCount();
                        RemoveCache(0);
                        result.Set(true, 4004, "操作成功！");
                    }
                    else
                    {
                        result.Set(false, 4005, "操作失败！");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 批量推送
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel PushList(long webTypeId, IList<long> idlist)
        {
            // Push to search engines. Unlike the other batch methods, an article with no channel
            // counts as a type mismatch here, so it blocks the batch with 200002.
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 200000, "请选择要推送的信息！");
            }
            else
            {
                var list = GetAllList(linqWhere: li => idlist.Contains(li.ID) &&
                (li.Channel == null || li.Channel.WebInfoChannelTypeId != webTypeId));
                if (list != null && list.Count > 0)
                {
                    result.Set(false, 200002, "部分信息已更改分类，请刷新后再试！");
                }
                else
                {
                    // Only visible articles whose channel has Status set are pushed. When none
                    // qualify the result is 200003.
                    list = GetAllList(linqWhere: li => idlist.Contains(li.ID) && li.isShow && li.Channel != null && li.Channel.Status);
                    if (list == null || list.Count == 0)
                    {
                        result.Set(false, 200003, "请选择要推送的信息,禁止访问的栏目及信息不会被推送！");
                    }
                    else
                    {
                        var rootUrl = Common.GetRootUrl() + "/";
                        List<string> urlList = list.Select(x =>
                        {
                            var webInfo = WebInfoManager.GetModelbyCacheId(x.Channel.WebInfoId);
                            if (webInfo == null || !webInfo.status)
                            {
                                return "";
                            }
                            if (!string.IsNullOrWhiteSpace(x.customUrl))
                            {
                                return x.customUrl.ToLower().StartsWith("http://") || x.customUrl.ToLower().StartsWith("https://") ? x.customUrl : rootUrl + x.customUrl;
                            }
                            // Without a custom URL, the link comes from the channel's child URL
                            // template on the article's site. Absolute results are kept as they
                            // are, "javascript:void(0);" is dropped, and any other result has
                            // leading slashes trimmed before the root is added.
                            var url = CommonMvc.GetChildUrl(CommonMvc.GetWebUrl(webInfo, "", ChannelManager.GetModelbyCacheId(x.channelId).ChildUrl), x.channelId, x.ID);
                            if (url.ToLower().StartsWith("http://") || url.ToLower().StartsWith("https://"))
                            {
                                return url;
                            }
                            if (url == "javascript:void(0);")
                            {
                                return "";
                            }
                            return rootUrl + url.TrimStart('/');
                        })?.Distinct()?.Where(x => x != "")?.ToList();

                        result = UrlSubmitConfigManager.Push(false, urlList);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 批量复制
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel CopyList(long webTypeId, IList<long> idlist)
        {
            // Batch copy. The same type-mismatch refusal applies (5001), and selected ids that are
            // missing give 5002.
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 5000, "请选择要复制的信息！");
            }
            else
            {
                var otherTypeList = GetAllList(linqWhere: li => idlist.Contains(li.ID) &&
                li.Channel != null && li.Channel.WebInfoChannelTypeId != webTypeId);
                if (otherTypeList != null && otherTypeList.Count > 0)
                {
                    result.Set(false, 5001, "部分信息已更改分类，请刷新后再试！");
                }
                else
                {
                    var list = GetAllList(linqWhere: li => idlist.Contains(li.ID));
                    if (list == null || list.Count == 0)
                    {
                        result.Set(false, 5002, "请选择要复制的信息！");
                    }
                    else
                    {
                        var insertList = new List<Article>();
                        foreach (var item in list)
                        {
                            // Each copy is made by CopyToModel into a fresh Article, and all
                            // copies are inserted in one call. This path registers no routes and
                            // publishes no events. It only clears every "Article_" cache key.
                            insertList.Add(item.CopyToModel<Article>(new Article()));
                        }
                        if (ArticleServices.InsertList(insertList))
                        {
                            RemoveCache(0);
                            result.Set(true, 5003, "操作成功！");
                        }
                        else
                        {
                            result.Set(false, 5004, "操作失败！");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 批量转移栏目
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel ChangeChannel(long webTypeId, long newChannelId, IList<long> idlist)
        {
            // Moves the selected articles to newChannelId. An empty list gives 8000, a type
            // mismatch 8001, missing articles 8002, an unknown target 8003, and a target of
            // another type 8004.
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 8000, "请选择要转移的信息！");
            }
            else
            {
                var otherTypeList = GetAllList(linqWhere: li => idlist.Contains(li.ID) && li.Channel != null && li.Channel.WebInfoChannelTypeId != webTypeId);
                if (otherTypeList != null && otherTypeList.Count > 0)
                {
                    result.Set(false, 8001, "部分信息已更改分类，请刷新后再试！");
                }
                else
                {
                    var list = GetAllList(linqWhere: li => idlist.Contains(li.ID));
                    if (list == null || list.Count == 0)
                    {
                        result.Set(false, 8002, "请选择要转移的信息！");
                    }
                    else
                    {
                        // The target channel is read with ChannelManager.GetModelbyId rather than
                        // the cached lookup. Its type must equal webTypeId, so articles only move
                        // between channels of the same type.
                        var newChannel = ChannelManager.GetModelbyId(newChannelId);
                        if (newChannel == null)
                        {
                            result.Set(false, 8003, "请选择要转移到的栏目！");
                        }
                        else if (newChannel.WebInfoChannelTypeId != webTypeId)
                        {
                            result.Set(false, 8004, "要转移到的栏目必须和原栏目是相同类型！");
                        }
                        else
                        {
                            // Both the foreign key and the navigation property are set, so each
                            // entity and its Channel reference agree before UploadChannelList
                            // saves them.
                            foreach (var item in list)
                            {
                                item.channelId = newChannelId;
                                item.Channel = newChannel;
                            }
                            if (ArticleServices.UploadChannelList(list))
                            {
                                RemoveCache(0);
                                result.Set(true, 8005, "操作成功！");
                            }
                            else
                            {
                                result.Set(false, 8006, "操作失败！");
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 移动排序
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="moveUp"></param>
        /// <returns></returns>
        public static ResultModel MoveOrderBy(long Id, long webId, long webInfoChannelTypeId, bool moveUp, Expression<Func<Article, bool>> exp)
        {
            // Swaps the article's sortTime with its nearest neighbour. The neighbour must be on
            // the same site (only when webId > 0), have the same channel type and the same isTop
            // state, and match any caller filter in exp. Pinned and unpinned articles therefore
            // never swap with each other.
            ResultModel result = new ResultModel(Command);


            // The article is looked up with the same site and type limits. Code 6000 is returned
            // when it is outside them.
            var model = GetModelbyId(Id, webId, webInfoChannelTypeId);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！");
            }
            else
            {
                //原始时间
                DateTime sortTime = model.sortTime;
                IList<Article> list = null;
                // A null caller filter starts from an always-true expression, so the scope
                // conditions below can be added with AndIF.
                if (exp == null) { exp = MyExtensions.True<Article>(); }
                exp = exp.AndIF<Article>(webId > 0, li => li.Channel.WebInfoId == webId).AndIF(true, li => li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId).AndIF(model.isTop, m => m.isTop).AndIF(!model.isTop, m => m.isTop == false);
                if (moveUp)
                {
                    // Moving up looks only at rows with a strictly later sortTime, ordered with
                    // flags opposite to those of the downward query. list[0] is taken as the
                    // neighbour.
                    exp = exp.And(li => li.sortTime > sortTime && li.ID != Id);
                    list = GetAllList(1, exp, new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, false }, { m => m.sortTime, false }, { m => m.ID, false } });
                }
                else
                {
                    exp = exp.And(li => li.sortTime < sortTime && li.ID != Id);
                    list = GetAllList(1, exp, new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, true }, { m => m.sortTime, true }, { m => m.ID, true } });
                }
                if (list != null && list.Count > 0)
                {
                    // If the neighbour shares the article's sortTime, the article is shifted by
                    // one second, later for up and earlier for down, and the neighbour keeps its
                    // time. Otherwise the two times are swapped. For example, 10:00:00 moving up
                    // past 10:05:00 becomes 10:05:00, and the neighbour becomes 10:00:00.
                    if (model.sortTime == list[0].sortTime)
                    {
                        model.sortTime = model.sortTime.AddSeconds(moveUp ? 1 : -1);
                    }
                    else
                    {
                        model.sortTime = list[0].sortTime;
                        list[0].sortTime = sortTime;
                    }

                    // Both rows are saved in one UpdateList call. A successful move clears every
                    // "Article_" cache key.
                    if (ArticleServices.UpdateList(new List<Article>() { model, list[0] }))
                    {
                        RemoveCache(0);
                        result.Set(true, 6001, "操作成功！");
                    }
                    else
                    {
                        result.Set(false, 6002, "操作失败！");
                    }
                }
                else
                {
                    // With no neighbour to swap with, the result depends on the type's
                    // IsArticleOrderErrorTips flag. When it is set, a failure (6003 up, 6004 down)
                    // lists three likely reasons. Otherwise a no-op success (6001) is returned,
                    // and nothing changes.
                    if (moveUp)
                    {
                        if (WebInfoChannelTypeManager.GetModelbyCacheId(webInfoChannelTypeId)?.IsArticleOrderErrorTips ?? false)
                        {
                            result.Set(false, 6003, new StringBuilder().Append("移动失败，请检查原因！").Append("<br />1.移动的信息是否有排在其前列且排序时间不同的信息")
                                .Append("<br />2.仅可在相同置顶状态的信息之间移动排序")
                                .Append("<br />3.在移动的信息及其相邻上方是否包含相同排序时间的信息，如有可能会一次跳过多条信息")
                                .ToString());
                        }
                        else
                        {
                            result.Set(true, 6001, "操作成功！");
                        }
                    }
                    else
                    {
                        if (WebInfoChannelTypeManager.GetModelbyCacheId(webInfoChannelTypeId)?.IsArticleOrderErrorTips ?? false)
                        {
                            result.Set(false, 6004, new StringBuilder().Append("移动失败，请检查原因！").Append("<br />1.移动的信息是否有排在其后面且排序时间不同的信息")
                                .Append("<br />2.仅可在相同置顶状态的信息之间移动排序")
                                .Append("<br />3.在移动的信息及其相邻下方是否包含相同排序时间的信息，如有可能会一次跳过多条信息")
                                .ToString());
                        }
                        else
                        {
                            result.Set(true, 6001, "操作成功！");
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 移动排序
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="move"></param>
        /// <returns></returns>
        public static ResultModel MoveOrderBy(long Id, long webInfoChannelTypeId, bool move, Expression<Func<Article, bool>> exp)
        {
            // Overload without a site. Passing webId 0 drops the site condition from both the
            // lookup and the neighbour search.
            return MoveOrderBy(Id, 0, webInfoChannelTypeId, move, exp);
        }

        /// <summary>
        /// 重置排序
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel ResetOrder(long webTypeId, IList<long> idlist, bool isRight)
        {
            // Rewrites sortTime for the selected articles so that they get distinct times one
            // second apart. An empty list gives 7000 and a type mismatch 7001. The list is read in
            // (isTop, sortTime, ID) order with all flags true.
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 7000, "请选择要重置排序的信息！");
            }
            else
            {
                var otherTypeList = GetAllList(linqWhere: li => idlist.Contains(li.ID) &&
                li.Channel != null && li.Channel.WebInfoChannelTypeId != webTypeId);
                if (otherTypeList != null && otherTypeList.Count > 0)
                {
                    result.Set(false, 7001, "部分信息已更改分类，请刷新后再试！");
                }
                else
                {
                    var list = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && li.Channel.WebInfoChannelTypeId == webTypeId, new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, true }, { m => m.sortTime, true }, { m => m.ID, true } });
                    if (list == null || list.Count == 0)
                    {
                        result.Set(false, 7000, "请选择要重置排序的信息！");
                    }
                    else
                    {
                        DateTime newTime = TimeHelper.Now;
                        // isRight starts from the earliest current sortTime and walks from the end
                        // of the list, adding one second each step. If the last time would pass
                        // now, the start is pulled back to now minus the item count. For example,
                        // three items with earliest time 09:00:00 give list[2]=09:00:00,
                        // list[1]=09:00:01 and list[0]=09:00:02.
                        if (isRight)
                        {
                            newTime = list.Min(m => m.sortTime);
                            if (newTime.AddSeconds(list.Count) > TimeHelper.Now)
                            {
                                newTime = TimeHelper.Now.AddSeconds(-1 * list.Count);
                            }
                            for (int i = list.Count; i > 0; i--)
                            {
                                list[i - 1].sortTime = newTime;
                                newTime = newTime.AddSeconds(1);
                            }
                        }
                        else
                        {
                            // Otherwise the latest sortTime, capped at now, is the start, and
                            // times count down by one second. Pinned items are filled first, then
                            // unpinned ones, each pass walking from the end. For [A pinned, B, C]
                            // starting at 10:00:00: A=10:00:00, C=09:59:59, B=09:59:58.
                            newTime = list.Max(m => m.sortTime);
                            if (newTime > TimeHelper.Now)
                            {
                                newTime = TimeHelper.Now;
                            }
                            for (int i = list.Count; i > 0; i--)
                            {
                                if (list[i - 1].isTop)
                                {
                                    list[i - 1].sortTime = newTime;
                                    newTime = newTime.AddSeconds(-1);
                                }
                            }
                            for (int i = list.Count; i > 0; i--)
                            {
                                if (list[i - 1].isTop == false)
                                {
                                    list[i - 1].sortTime = newTime;
                                    newTime = newTime.AddSeconds(-1);
                                }
                            }
                        }

                        // All rewritten rows are saved in one call. On success every "Article_"
                        // cache key is cleared.
                        if (ArticleServices.UpdateList(list))
                        {
                            RemoveCache(0);
                            result.Set(true, 7002, "操作成功！");
                        }
                        else
                        {
                            result.Set(false, 7003, "操作失败！");
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets the pinned flag of one article, which must have the given channel type on any site,
        /// because webId is 0. Only the article's own channel family and the shared "Article_A_"
        /// family are cleared. Code 6000 means the article was not found in that type.
        /// </summary>
        public static ResultModel IsTop(long Id, long webInfoChannelTypeId, bool status)
        {
            ResultModel result = new ResultModel(Command);


            var model = GetModelbyId(Id, 0, webInfoChannelTypeId);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！");
            }
            else
            {
                model.isTop = status;
                if (ArticleServices.Update(model))
                {
                    RemoveCache(model.channelId);
                    result.Set(true, 6001, "操作成功！");
                }
                else
                {
                    result.Set(false, 6002, "操作失败！");
                }
            }
            return result;
        }



        /// <summary>
        /// 设置是否显示
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static ResultModel Status(long Id, long webInfoChannelTypeId, bool status)
        {
            // Shows or hides one article of the given channel type. Hidden articles drop out of
            // every Reception read and of the prev/next lookups, because those filter on isShow.
            ResultModel result = new ResultModel(Command);


            var model = GetModelbyId(Id, 0, webInfoChannelTypeId);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！");
            }
            else
            {
                model.isShow = status;
                if (ArticleServices.Update(model))
                {
                    RemoveCache(model.channelId);
                    result.Set(true, 6001, "操作成功！");
                }
                else
                {
                    result.Set(false, 6002, "操作失败！");
                }
            }
            return result;
        }

        /// <summary>
        /// 推荐到首页
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public static ResultModel Home(long Id, long webInfoChannelTypeId, bool status)
        {
            // Sets the recommend-to-home flag with the same type check and cache clearing as IsTop
            // and Status.
            ResultModel result = new ResultModel(Command);


            var model = GetModelbyId(Id, 0, webInfoChannelTypeId);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！");
            }
            else
            {
                model.IsHome = status;
                if (ArticleServices.Update(model))
                {
                    RemoveCache(model.channelId);
                    result.Set(true, 6001, "操作成功！");
                }
                else
                {
                    result.Set(false, 6002, "操作失败！");
                }
            }
            return result;
        }

        /// <summary>
        /// 根据id获取信息
        /// </summary>
        /// <returns></returns>
        public static Article GetModelbyId(long ID, long webId, long webInfoChannelTypeId)
        {
            // The type condition is always applied and the site condition only when webId > 0. An
            // id of another type therefore returns null, and callers treat that as "not found".
            Expression<Func<Article, bool>> exp = MyExtensions.True<Article>().And(li => li.ID == ID).AndIF(webId > 0, li => li.Channel.WebInfoId == webId).And(li => li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
            IList<Article> list = GetAllList(1, exp);

            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <summary>
        /// 根据id获取信息(非追踪的用来更新)
        /// </summary>
        /// <returns></returns>
        public static Article GetModelbyIdAsNoTracking(long ID)
        {
            // Used by Update, which merges the submission into this copy and saves it through
            // ArticleServices.Update.
            return ArticleServices.GetModelbyIdAsNoTracking(ID);
        }
        /// <summary>
        /// 根据id获取信息
        /// </summary>
        /// <returns></returns>
        public static Article GetModelbyId(long ID)
        {
            return ArticleServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 增加点击
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static ResultModel UpdateClicks(long Id)
        {
            ResultModel result = new ResultModel(Command);
            // Any return value above -1 counts as success, so a count of zero affected rows still
            // reports 2001.
            if (ArticleServices.UpdateClicks(Id) > -1)
            {
                result.Set(true, 2001, "操作成功！");
            }
            else
            {
                result.Set(false, 2002, "操作失败！");
            }
            return result;
        }

        /// <summary>
        /// 收藏
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static ResultModel UpdateLikes(long Id)
        {
            ResultModel result = new ResultModel(Command);
            // Same rule as UpdateClicks: any return value above -1 counts as success.
            if (ArticleServices.UpdateLikes(Id) > -1)
            {
                result.Set(true, 2001, "操作成功！");
            }
            else
            {
                result.Set(false, 2002, "操作失败！");
            }
            return result;
        }

        /// <summary>
        /// 获取所有分页列表
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetAllList(int pageSize, int pageIndex, out long doCount,
            Expression<Func<Article, object>> linqOrder = null,
             bool isDesc = false, Expression<Func<Article, bool>> linqWhere = null)
        {
            // The GetAllList overloads are uncached pass-throughs to ArticleServices. Unlike the
            // Reception methods, they add no isShow filter.
            return ArticleServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 获取所有分页列表
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetAllList(int pageSize, int pageIndex, out long doCount,
            Dictionary<Expression<Func<Article, object>>, bool> linqOrder, Expression<Func<Article, bool>> linqWhere = null)
        {
            return ArticleServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取所有列表
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetAllList(int count = 0,
            Expression<Func<Article, bool>> linqWhere = null,
            Expression<Func<Article, object>> linqOrder = null,
             bool isDesc = false)
        {
            return ArticleServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获取所有列表
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetAllList(int count,
            Expression<Func<Article, bool>> linqWhere, Dictionary<Expression<Func<Article, object>>, bool> linqOrder)
        {
            return ArticleServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <returns></returns>
        public static long GetCount(Expression<Func<Article, bool>> linqWhere = null)
        {
            return ArticleServices.GetCount(linqWhere);
        }

        /// <summary>
        /// 获取实体model，只获取显示的数据，如果未找到则返回null
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static Article GetReceptionModel(Expression<Func<Article, bool>> linqWhere, Expression<Func<Article, object>> linqOrder, bool isDesc)
        {
            // Returns the first visible article for a filter. A null filter means all rows and a
            // null order means ID. The isShow condition is always added before the query.
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            if (linqOrder == null) linqOrder = model => model.ID;
            linqWhere = linqWhere.And(li => li.isShow == true);
            // The cache key uses the GetHashCode of the expression objects. Expression trees do
            // not override it, so the key follows the instance, and two equal filters built
            // separately get separate entries. The "_A_" in the key puts the entry in the shared
            // family that any RemoveCache call clears.
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_GetReceptionModel", Command, linqWhere.GetHashCode(), linqOrder.GetHashCode()), () =>
             {
                 var list = ArticleServices.GetAllList(1, linqWhere, linqOrder, isDesc);
                 if (list != null && list.Count > 0)
                 {
                     return list[0];
                 }
                 return null;
             });
        }


        /// <summary>
        /// 获取model，只获取显示的数据，如果未找到则返回null
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static Article GetReceptionModel(Expression<Func<Article, bool>> linqWhere, Dictionary<Expression<Func<Article, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            // Dictionary-order overload. Its default order is isTop, sortTime, ID, all flagged
            // true, which is the listing order used across this class. "_D_" in the key keeps its
            // entries apart from the single-order overload's.
            if (linqOrder == null) linqOrder = new Dictionary<Expression<Func<Article, object>>, bool>() { { e => e.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.isShow == true);
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_D_{2}_GetReceptionModel", Command, linqWhere.GetHashCode(), linqOrder.GetHashCode()), () =>
            {
                var list = ArticleServices.GetAllList(1, linqWhere, linqOrder);
                if (list != null && list.Count > 0)
                {
                    return list[0];
                }
                return null;
            });
        }

        /// <summary>
        /// 获取所有详细列表，只获取显示的数据
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Article> GetReceptionAllList(int count, Expression<Func<Article, bool>> linqWhere, Expression<Func<Article, object>> linqOrder, bool isDesc)
        {
            // Cached visible list of at most count rows. The count is part of the key, next to the
            // filter and order hash codes.
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            if (linqOrder == null) linqOrder = model => model.ID;
            linqWhere = linqWhere.And(li => li.isShow == true);
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_{3}_GetReceptionAllList", Command, count, linqWhere.GetHashCode(), linqOrder.GetHashCode()), () =>
            {
                return ArticleServices.GetAllList(count, linqWhere, linqOrder, isDesc);
            });
        }

        /// <summary>
        /// 获取所有详细列表，只获取显示的数据
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Article> GetReceptionAllList(int count, Expression<Func<Article, bool>> linqWhere, Dictionary<Expression<Func<Article, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            // Same default order and "_D_" key marker as the dictionary GetReceptionModel. A null
            // order creates a new dictionary on each call.
            if (linqOrder == null) linqOrder = new Dictionary<Expression<Func<Article, object>>, bool>() { { e => e.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.isShow == true);
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_D_{3}_GetReceptionAllList", Command, count, linqWhere.GetHashCode(), linqOrder.GetHashCode()), () =>
            {
                return ArticleServices.GetAllList(count, linqWhere, linqOrder);
            });
        }

        /// <summary>
        /// Adds skipCount to the key and to the query, so each skip value is cached separately.
        /// </summary>
        public static IList<Article> GetReceptionSkipAllList(int skipCount, int count, Expression<Func<Article, bool>> linqWhere, Dictionary<Expression<Func<Article, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            if (linqOrder == null) linqOrder = new Dictionary<Expression<Func<Article, object>>, bool>() { { e => e.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.isShow == true);
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_D_{3}_GetReceptionAllList_Skip{4}", Command, count, linqWhere.GetHashCode(), linqOrder.GetHashCode(), skipCount), () =>
            {
                return ArticleServices.GetSkipAllList(skipCount, count, linqWhere, linqOrder);
            });
        }

        /// <summary>
        /// 获取所有详细列表，只获取显示的数据
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Article> GetReceptionAllList(int pageSize, int pageIndex, out long doCount,
            Expression<Func<Article, bool>> linqWhere = null, Dictionary<Expression<Func<Article, object>>, bool> linqOrder = null)
        {
            // The paged reception list is not cached, because it also returns the total row count
            // through doCount. It still adds isShow and the default order.
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            if (linqOrder == null) linqOrder = new Dictionary<Expression<Func<Article, object>>, bool>() { { e => e.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.isShow == true);
            return ArticleServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取所有详细列表，只获取显示的数据
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Article> GetReceptionTagsAllList(int count, List<long> tagIdList,
            Expression<Func<Article, bool>> linqWhere = null, Dictionary<Expression<Func<Article, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            // Each tag id adds an OR on Tags containing ",{id},", starting from an always-false
            // expression. A null tag list adds no tag condition. An empty, non-null list matches
            // nothing. For example, ",3,12," matches tag 12 but not tag 1.
            if (tagIdList != null)
            {
                var tag = MyExtensions.False<Article>();
                foreach (var tagId in tagIdList)
                {
                    tag = tag.Or(li => li.Tags.Contains("," + tagId + ","));
                }
                linqWhere = linqWhere.And(tag);
            }
            if (linqOrder == null) linqOrder = new Dictionary<Expression<Func<Article, object>>, bool>() { { e => e.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.isShow == true);
            return ArticleServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取相关列表 首先按id其次按tagIdList
        /// </summary>
        /// <param name="randCount"></param>
        /// <param name="selectIdList"></param>
        /// <param name="tagIdList"></param>
        /// <returns></returns>
        public static IList<Article> GetAllListBySelectOrTags(int randCount, long webTypeId, string selectIdList, string tagIdList, long notID = 0, Dictionary<Expression<Func<Article, object>>, bool> linqOrder = null)
        {
            // Related articles. Explicit comma-separated ids come first and leave out notID. If
            // they give nothing, tags are tried within the same channel type.
            IList<Article> aboutlist = null;
            List<long> aboutIdList = StringHelper.GetLongList(selectIdList, ',');
            if (aboutIdList.Count > 0)
            {
                aboutlist = GetReceptionAllList(0, m => aboutIdList.Contains(m.ID) && m.ID != notID, linqOrder);
            }
            if (aboutlist == null || aboutlist.Count <= 0)
            {
                aboutIdList = StringHelper.GetLongList(tagIdList, ',');
                if (aboutIdList.Count > 0)
                {
                    // Fetches four times the requested count (randCount 5 gives up to 20), so the
                    // random pick below has more rows to choose from.
                    aboutlist = GetReceptionTagsAllList(randCount * 4, aboutIdList, m => m.Channel.WebInfoChannelTypeId == webTypeId && m.ID != notID, linqOrder);
                }
            }
            // When there are more than randCount rows, they are shuffled by new Guid keys,
            // randCount are kept, and the kept rows are sorted again by sortTime and then ID,
            // newest first. Shorter lists come back in query order, and the result may be null.
            if (aboutlist != null && aboutlist.Count > randCount)
            {
                return aboutlist.OrderBy(x => Guid.NewGuid()).Take(randCount).OrderByDescending(m => m.sortTime).ThenByDescending(m => m.ID).ToList();
            }
            return aboutlist;
        }

        /// <summary>
        /// 获取前一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetPrevModel(long channelId, long Id, DateTime sortTime)
        {
            // The previous article in a channel: visible, with an earlier sortTime, or with the
            // same sortTime and a smaller ID. The first row of the all-true order is returned. Not
            // cached.
            IList<Article> list = GetAllList(1, li => li.channelId == channelId && li.isShow == true && li.ID != Id && (li.sortTime < sortTime || (li.sortTime == sortTime && li.ID < Id)), linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });

            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 获取前一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetTagsPrevModel(IList<long> tagIdList, long webTypeId, long Id, DateTime sortTime)
        {
            // Tag-scoped previous article within a channel type. Tag ids are ORed as in
            // GetReceptionTagsAllList, and a null tag list leaves out the tag condition.
            System.Linq.Expressions.Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();
            exp = exp.And(li => li.isShow == true && li.ID != Id);
            exp = exp.And(li => li.Channel.WebInfoChannelTypeId == webTypeId);
            exp = exp.And(li => li.sortTime < sortTime || (li.sortTime == sortTime && li.ID < Id));
            if (tagIdList != null)
            {
                System.Linq.Expressions.Expression<Func<Article, bool>> tag = MyExtensions.False<Article>();
                foreach (long tagId in tagIdList)
                {
                    tag = tag.Or(li => li.Tags.Contains("," + tagId + ","));
                }
                exp = exp.And(tag);
            }
            IList<Article> list = GetAllList(1, exp, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });

            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 获取后一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetNextModel(long channelId, long Id, DateTime sortTime)
        {
            // The next article in a channel: a later sortTime, or the same sortTime and a larger
            // ID, under the all-false order. One row is requested, and the last row of that list
            // is returned.
            IList<Article> list = GetAllList(1, li => li.channelId == channelId && li.isShow == true && li.ID != Id && (li.sortTime > sortTime || (li.sortTime == sortTime && li.ID > Id)), linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, false }, { model => model.sortTime, false }, { model => model.ID, false } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 获取后一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetTagsNextModel(IList<long> tagIdList, long webTypeId, long Id, DateTime sortTime)
        {
            // Tag-scoped next article with the mirrored condition and all-false order. The first
            // row is returned.
            System.Linq.Expressions.Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();
            exp = exp.And(li => li.isShow == true && li.ID != Id);
            exp = exp.And(li => li.Channel.WebInfoChannelTypeId == webTypeId);
            exp = exp.And(li => li.sortTime > sortTime || (li.sortTime == sortTime && li.ID > Id));
            if (tagIdList != null)
            {
                System.Linq.Expressions.Expression<Func<Article, bool>> tag = MyExtensions.False<Article>();
                foreach (long tagId in tagIdList)
                {
                    tag = tag.Or(li => li.Tags.Contains("," + tagId + ","));
                }
                exp = exp.And(tag);
            }
            IList<Article> list = GetAllList(1, exp, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, false }, { model => model.sortTime, false }, { model => model.ID, false } });

            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 获取前一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetPrevModel(Article model)
        {
            // A null model gives null. Otherwise the article's own channel, sortTime and ID set
            // the bounds, as in the id-based overload.
            if (model == null) { return null; }
            IList<Article> list = GetAllList(1, li => li.channelId == model.channelId && li.isShow == true && li.ID != model.ID && (li.sortTime < model.sortTime || (li.sortTime == model.sortTime && li.ID < model.ID)), linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, true }, { m => m.sortTime, true }, { m => m.ID, true } });

            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 获取后一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetNextModel(Article model)
        {
            if (model == null) { return null; }
            // Unlike the id-based overload, this reads every later visible row (count 0) in the
            // all-true order and returns the last one.
            IList<Article> list = GetAllList(0, li => li.channelId == model.channelId && li.isShow == true && li.ID != model.ID && (li.sortTime > model.sortTime || (li.sortTime == model.sortTime && li.ID > model.ID)), linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, true }, { m => m.sortTime, true }, { m => m.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 获取前一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetPrevTypeModel(Article model)
        {
            if (model == null) { return null; }
            // The type comes from model.Channel, so the Channel navigation must be loaded. The
            // neighbour is searched across every channel of that type.
            var channelTypeId = model.Channel.WebInfoChannelTypeId;
            IList<Article> list = GetAllList(1, li => li.Channel.WebInfoChannelTypeId == channelTypeId && li.isShow == true && li.ID != model.ID && (li.sortTime < model.sortTime || (li.sortTime == model.sortTime && li.ID < model.ID)), linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, true }, { m => m.sortTime, true }, { m => m.ID, true } });

            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 获取后一条数据
        /// </summary>
        /// <returns></returns>
        public static Article GetNextTypeModel(Article model)
        {
            if (model == null) { return null; }
            // Mirrors GetPrevTypeModel with later rows and the all-false order. The last element
            // of the single-row list is returned.
            var channelTypeId = model.Channel.WebInfoChannelTypeId;
            IList<Article> list = GetAllList(1, li => li.Channel.WebInfoChannelTypeId == channelTypeId && li.isShow == true && li.ID != model.ID && (li.sortTime > model.sortTime || (li.sortTime == model.sortTime && li.ID > model.ID)), linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { m => m.isTop, false }, { m => m.sortTime, false }, { m => m.ID, false } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 获取model，只获取显示的数据，如果未找到则返回null
        /// </summary>
        /// <returns></returns>
        public static Article GetModelbyLid(long lid)
        {
            // Cached first visible article of a channel under "Article_{lid}_GetModelbyLid".
            // RemoveCache(lid) or RemoveCache(0) passes a prefix that begins this key.
            return CacheHelper.GetOrSet(string.Format("{0}_{1}_GetModelbyLid", Command, lid), () =>
             {
                 IList<Article> list = GetAllList(1, li => li.channelId == lid && li.isShow == true, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });
                 if (list != null && list.Count > 0)
                 {
                     return list[0];
                 }
                 return null;
             });
        }

        /// <summary>
        /// 获取列表，只获取显示的数据
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetListbyLid(long lid, int count = 0)
        {
            // Cached visible channel listing. Count 0 is passed through to GetAllList, and each
            // count gets its own key.
            return CacheHelper.GetOrSet(string.Format("{0}_{1}_{2}_GetListbyLid", Command, lid, count), () =>
            {
                return GetAllList(count, li => li.channelId == lid && li.isShow == true, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });
            });
        }

        /// <summary>
        /// 获取列表，只获取显示的数据
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetListbyLid(long lid, IList<long> notId, int count = 0)
        {
            if (notId == null)
            {
                notId = new List<long>();
            }
            // Excluded ids are serialized into the key as JSON, so the same exclusions in the same
            // order reuse one entry. A null list is treated as empty.
            return CacheHelper.GetOrSet(string.Format("{0}_{1}_{2}_{3}_GetListbyLid", Command, lid, count, notId.Lanravia_ToJsonString()), () =>
            {
                return GetAllList(count, li => li.channelId == lid && !notId.Contains(li.ID) && li.isShow == true, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });
            });
        }

        /// <summary>
        /// 获取列表，只获取显示的数据
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetListbyLid(IList<long> lid, int count)
        {
            // Null or empty channel lists return null without a query. Otherwise the key holds the
            // JSON of the list under "_A_", which every RemoveCache call clears.
            if (lid == null || lid.Count == 0)
            {
                return null;
            }
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_GetListbyLid", Command, lid.Lanravia_ToJsonString(), count), () =>
            {
                return GetAllList(count, li => lid.Contains(li.channelId) && li.isShow == true, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });
            });
        }

        /// <summary>
        /// 获取字典缓存
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList(long lid)
        {
            // id-to-title map of a channel's visible articles, in the default order and cached per
            // channel.
            return CacheHelper.GetOrSet(string.Format("{0}_{1}_GetDictionaryList", Command, lid), () =>
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                var list = GetAllList(0, li => li.channelId == lid && li.isShow, new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        result.Add(item.ID.ToString(), item.title);
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// 获取字典缓存
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList(long webId, long webInfoChannelTypeId)
        {
            // Same map for one site and channel type, in the shared "_A_" family.
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_GetDictionaryList", Command, webId, webInfoChannelTypeId), () =>
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                var list = GetAllList(0, li => li.Channel.WebInfoId == webId && li.isShow && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId, new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        result.Add(item.ID.ToString(), item.title);
                    }
                }
                return result;
            });
        }
        /// <summary>
        /// 获取字典缓存
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryListByTypeId(long webInfoChannelTypeId)
        {
            // Type-wide map across all sites. The "_A_0_" key keeps it apart from the
            // site-specific variant.
            return CacheHelper.GetOrSet(string.Format("{0}_A_0_{1}_GetDictionaryListByTypeId", Command, webInfoChannelTypeId), () =>
            {
                Dictionary<string, string> result = new Dictionary<string, string>();
                var list = GetAllList(0, li => li.isShow && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId, new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });

                if (list != null)
                {
                    foreach (var item in list)
                    {
                        result.Add(item.ID.ToString(), item.title);
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// 获取列表，只获取显示的数据
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetListbyChannelTypeId(long webId, long webInfoChannelTypeId)
        {
            // Wraps the single type id in a list, so both overloads share one cache entry for the
            // same type.
            return GetListbyChannelTypeId(webId, new List<long>(1) { webInfoChannelTypeId });
        }

        /// <summary>
        /// 获取列表，只获取显示的数据
        /// </summary>
        /// <returns></returns>
        public static IList<Article> GetListbyChannelTypeId(long webId, List<long> webInfoChannelTypeId)
        {
            // The key holds the JSON of the type list, so entries follow list content and order
            // rather than instance identity. The key names it "GetListbyChannelId".
            return CacheHelper.GetOrSet(string.Format("{0}_A_{1}_{2}_GetListbyChannelId", Command, webId, webInfoChannelTypeId.Lanravia_ToJsonString()), () =>
            {
                Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();
                exp = exp.And(m => m.Channel.WebInfoId == webId && webInfoChannelTypeId.Contains(m.Channel.WebInfoChannelTypeId));
                exp = exp.And(model => model.isShow);

                return GetAllList(0, exp, linqOrder: new Dictionary<Expression<Func<Article, object>>, bool>() { { model => model.isTop, true }, { model => model.sortTime, true }, { model => model.ID, true } });
            });
        }

        /// <summary>
        /// 获取详细列表，只获取显示的数据
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<TS> GetReceptionGroupAllList<TS>(Expression<Func<Article, TS>> groupBy, Expression<Func<Article, bool>> linqWhere, bool isDesc)
        {
            // Grouped visible query. The key combines the hash codes of the group and filter
            // expressions with isDesc, so cache hits need the same expression instances.
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            linqWhere = linqWhere.And(li => li.isShow == true);
            return CacheHelper.GetOrSet(string.Format("{0}_A_0_{1}_{2}_{3}_GetReceptionGroupAllList", Command, groupBy.GetHashCode(), linqWhere.GetHashCode(), isDesc), () =>
            {
                return ArticleServices.GetGroupAllList(groupBy, linqWhere, isDesc);
            });
        }

        /// <summary>
        /// 获取详细列表，只获取显示的数据
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<TResult> GetReceptionSelectorGroupAllList<TKey, TResult>(Expression<Func<Article, TKey>> groupBy, Expression<Func<Article, bool>> linqWhere, Expression<Func<TKey, IEnumerable<Article>, TResult>> resultSelector, Func<TResult, object> linqOrder, bool isDesc = false) where TResult : class
        {
            if (linqWhere == null) { linqWhere = MyExtensions.True<Article>(); }
            linqWhere = linqWhere.And(li => li.isShow == true);
            // Result-selector grouping. Every expression and delegate adds its hash code to the
            // key, and a null linqOrder makes the key building throw.
            return CacheHelper.GetOrSet(string.Format("{0}_A_0_{1}_{2}_{3}_{4}_{5}_GetReceptionGroupAllList", Command, groupBy.GetHashCode(), linqWhere.GetHashCode(), resultSelector.GetHashCode(), linqOrder.GetHashCode(), isDesc), () =>
            {
                return ArticleServices.GetGroupAllList(0, linqWhere, groupBy, resultSelector, linqOrder, isDesc);
            });
        }

        /// <summary>
        /// 获取GetListServices
        /// </summary>
        /// <returns></returns>
        public static List<IArticleListService> GetListServices()
        {
            // Finds every concrete, non-generic IArticleListService type by reflection and creates
            // it with Activator.CreateInstance. Types without a usable parameterless constructor
            // are skipped silently. The key "ArticleGetListServices" does not begin with
            // "Article_", so RemoveCache leaves it in place.
            return CacheHelper.GetOrSet(Command + "GetListServices", () =>
            {
                List<IArticleListService> result = new List<IArticleListService>();
                var types = AssemblyHelper.GetItemClassTypes(typeof(IArticleListService))?.Where(type => !type.IsAbstract && !type.IsGenericType && !type.IsInterface);
                if (types != null)
                {
                    foreach (var item in types)
                    {
                        try
                        {
                            IArticleListService obj = (IArticleListService)Activator.CreateInstance(item);
                            result.Add(obj);
                        }
                        catch
                        {
                        }
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// 获取GetExcelServices
        /// </summary>
        /// <returns></returns>
        public static List<IArticleExcelService> GetExcelServices()
        {
            // Same reflection discovery for IArticleExcelService. Export, import and no-table
            // import services share this one list and are told apart by interface checks.
            return CacheHelper.GetOrSet(Command + "GetExcelServices", () =>
            {
                List<IArticleExcelService> result = new List<IArticleExcelService>();
                var types = AssemblyHelper.GetItemClassTypes(typeof(IArticleExcelService))?.Where(type => !type.IsAbstract && !type.IsGenericType && !type.IsInterface);
                if (types != null)
                {
                    foreach (var item in types)
                    {
                        try
                        {
                            IArticleExcelService obj = (IArticleExcelService)Activator.CreateInstance(item);
                            result.Add(obj);
                        }
                        catch
                        {
                        }
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// 获取新增表单数据
        /// </summary>
        /// <returns></returns>
        public static FormValidator GetExcelFormValidator<T>(long permissionId, long webId, long webTypeId, string groupName = "1") where T : IArticleExcelService
        {
            // Picks the first Excel service that is a T and matches both the permission id and the
            // channel type. That service supplies its own upload form.
            var item = GetExcelServices()?.FirstOrDefault(m => typeof(T).IsInstanceOfType(m) && m.PermissionId == permissionId && m.WebChannelTypeId == webTypeId);
            if (item != null)
            {
                return item.GetExcelFormValidator(webId, webTypeId, groupName);
            }
            // Fallback upload form: a channel picker restricted to this type, an Excel upload
            // stored in the title field, and a help text. The channel id must be a number from 1
            // to int.MaxValue.
            return SimpleFormValidator("基本信息", Command + "GetExcelFormValidator").SetGroup(groupName).
                    AddFormValidatorItem(op => op.Creat("所属分类", "channelId", DoNetControl.ChosenDisable).
                    SetDefaultValue("").
                    SetParam(ArticleManager.GetChannelChosenDisable(webId, webTypeId)).
                    SetOnShow("请选择所属分类", "请选择所属分类", "请选择所属分类").
                    SetInputValidator(new InputValidator(FormValidType.Number, "1", int.MaxValue.ToString(), "请选择所属分类", true))).
                    AddFormValidatorItem(op => op.Creat("上传文件", "title", DoNetControl.Excel).
                        SetDefaultValue("").
                        SetOnShow("请选择上传文件", "请选择上传文件", "请选择上传文件").
                        SetInputValidator(new InputValidator(FormValidType.Number, "1", int.MaxValue.ToString(), "请选择上传文件", true))).
                    AddFormValidatorItem(op => op.Creat("上传说明", "tips", DoNetControl.ShowText).
                        SetDefaultValue("上传模板可以去点击列表右上角导出按钮导出，以标题作为唯一标识，存在则更新不存在则插入。给到文件结构不同，可以选择对应区域，然后在空白单元格右键->选择性粘贴->勾选下方的转置->然后确认").
                        SetOnShow("上传模板可以去点击列表右上角导出按钮导出，以标题作为唯一标识，存在则更新不存在则插入。给到文件结构不同，可以选择对应区域，然后在空白单元格右键->选择性粘贴->勾选下方的转置->然后确认"));
        }
        /// <summary>
        /// Runs the first export service registered for this channel type with the caller's filter,
        /// then stops. Exceptions are rethrown. If no service matches, an error tips page is
        /// printed instead.
        /// </summary>
        public static void ExportData(Expression<Func<Article, bool>> exp, long webId, long webChannelTypeId, bool isHastitle)
        {
            bool isok = false;
            var services = GetExcelServices();
            if (services != null)
            {
                foreach (var item in services)
                {
                    try
                    {
                        if (typeof(IArticleExcelExportService).IsInstanceOfType(item) && item.WebChannelTypeId == webChannelTypeId)
                        {
                            (item as IArticleExcelExportService).ExcelExportData(exp, webId, isHastitle);
                            isok = true;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }
            if (isok == false)
            {
                PrintHelper.PrintTipsBody(PrintTipsType.Error, "提示", "未找到对应的Excel导出方法");
            }
        }
        /// <summary>
        /// Excel import with a data table. The checks run as: null model gives 5000, then the
        /// import form validation, then a missing file gives 5001 and an empty table 5002. The
        /// uploaded file path travels in model.title.
        /// </summary>
        public static ResultModel Excel(Article model, long permissionId, long webId, long webChannelTypeId)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 5000, "获取信息失败！");
            }
            else
            {
                result = GetExcelFormValidator<IArticleExcelImportService>(permissionId, webId, webChannelTypeId, "1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    if (!FileHelper.IsExist(FileHelper.MapPath(model.title)))
                    {
                        result.Set(false, 5001, "未找到该上传文件！");
                    }
                    else
                    {
                        //获取excel数据并分栏标题和数据行
                        var workbookResult = ExcelHelper.ExcelInHasImage(model.title, true);
                        if (workbookResult.success)
                        {
                            result.Set(Command);
                            var dt = workbookResult.content.dt;
                            //Excel数据不能为空
                            if (dt == null || dt.Rows == null)
                            {
                                result.Set(false, 5002, "文件中未包含数据！");
                            }
                            else
                            {
                                List<Article> list = new List<Article>();
                                var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
                                // The matching import service converts the rows into articles. An
                                // empty conversion result gives 5005, and no write happens.
                                var convertResult = Convert(permissionId, model.title, workbookResult.content.workbook, dt, true, webId, webChannelTypeId, model.channelId, admin?.UserModel, out list);
                                if (convertResult.success)
                                {
                                    convertResult.Set(Command);
                                    if (list == null || list.Count == 0)
                                    {
                                        result.Set(false, 5005, "操作失败:未获取到有效数据！");
                                    }
                                    else
                                    {
                                        // All converted articles are saved in one
                                        // ArticleServices.Excel call. Then every "Article_" cache
                                        // key is cleared and each article is published. The
                                        // message carries the row count through the {COUNT}
                                        // placeholder.
                                        if (ArticleServices.Excel(list))
                                        {
                                            ArticleManager.RemoveCache(0);
                                            foreach (var item in list)
                                            {
                                                Lanravia.DefaultSubscribeManager.Instanse.PublishAsync<Lanravia.Models.Article>(item);
                                            }
                                            result.Set(true, 5003, new KeyValuePair<string, MyDictionary<string, object>>("操作成功！共新增及更新{COUNT}条数据", new MyDictionary<string, object>() { { "{COUNT}", list.Count } }));
                                        }
                                        else
                                        {
                                            result.Set(false, 5004, "操作失败！");
                                        }
                                    }
                                }
                                else
                                {
                                    result.Set(convertResult.success, convertResult.command, convertResult.errorCode, convertResult.showMessage, null);
                                }
                            }
                        }
                        else
                        {
                            result.Set(workbookResult.success, workbookResult.command, workbookResult.errorCode, workbookResult.showMessage, null);
                        }
                    }

                }
            }
            return result;
        }

        private static ResultModel Convert(long permissionId, string filePath, NPOI.SS.UserModel.IWorkbook workbook, System.Data.DataTable dt, bool isHastitle, long webInfoId, long webChannelTypeId, long channelId, PermissionsAdmin admin, out List<Article> rtlist)
        {
            rtlist = new List<Article>();
            ResultModel result = new ResultModel(Command);
            // The default result is 920114, no matching import method. Services matching the
            // permission and channel type are tried in order until one succeeds. An exception
            // becomes an error result with code 0, and the loop moves on. If none succeed, the
            // last attempt's result and list are returned.
            result.Set(false, 920114, "未找到对应的Excel导入方法");
            var services = GetExcelServices();
            if (services != null)
            {
                var rtype = typeof(IArticleExcelImportService);
                foreach (var item in services)
                {
                    try
                    {
                        if (rtype.IsInstanceOfType(item) && item.PermissionId == permissionId && item.WebChannelTypeId == webChannelTypeId)
                        {
                            result = ((IArticleExcelImportService)item)?.ConvertImportData(filePath, workbook, dt, isHastitle, webInfoId, channelId, admin, out rtlist);
                            if (result.success)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result.Set(false, 0, "导入方法执行出错:" + ex.Message);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shared by Insert and Update so that their duplicate custom-URL checks and writes do not
        /// interleave within this process.
        /// </summary>
        private static readonly object lockObj = new object();

        /// <summary>
        /// Same import flow as Excel, but for IArticleExcelNoDtImportService. The workbook is read
        /// without the title flag and without a DataTable, and the service parses the sheets
        /// itself.
        /// </summary>
        public static ResultModel ExcelNoDataTable(Article model, long permissionId, long webId, long webChannelTypeId)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 5000, "获取信息失败！");
            }
            else
            {
                result = GetExcelFormValidator<IArticleExcelNoDtImportService>(permissionId, webId, webChannelTypeId, "1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    if (!FileHelper.IsExist(FileHelper.MapPath(model.title)))
                    {
                        result.Set(false, 5001, "未找到该上传文件！");
                    }
                    else
                    {
                        var workbookResult = ExcelHelper.ExcelInHasImage(model.title);
                        if (workbookResult.success)
                        {
                            result.Set(Command);

                            List<Article> list = new List<Article>();
                            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
                            // Uses the workbook-only Convert overload. Its success leads straight
                            // to the batch save, cache clearing, publishing and the {COUNT}
                            // message.
                            var convertResult = Convert(permissionId, model.title, workbookResult.content, true, webId, webChannelTypeId, model.channelId, admin?.UserModel, out list);
                            if (convertResult.success)
                            {
                                convertResult.Set(Command);
                                if (ArticleServices.Excel(list))
                                {
                                    ArticleManager.RemoveCache(0);
                                    foreach (var item in list)
                                    {
                                        Lanravia.DefaultSubscribeManager.Instanse.PublishAsync<Lanravia.Models.Article>(item);
                                    }
                                    result.Set(true, 5003, new KeyValuePair<string, MyDictionary<string, object>>("操作成功！共新增及更新{COUNT}条数据", new MyDictionary<string, object>() { { "{COUNT}", list.Count } }));
                                }
                                else
                                {
                                    result.Set(false, 5004, "操作失败！");
                                }
                            }
                            else
                            {
                                result.Set(convertResult.success, convertResult.command, convertResult.errorCode, convertResult.showMessage, null);
                            }
                        }
                        else
                        {
                            result.Set(workbookResult.success, workbookResult.command, workbookResult.errorCode, workbookResult.showMessage, null);
                        }
                    }
                }
            }
            return result;
        }
        private static ResultModel Convert(long permissionId, string filePath, NPOI.SS.UserModel.IWorkbook workbook, bool isHastitle, long webInfoId, long webChannelTypeId, long channelId, PermissionsAdmin admin, out List<Article> rtlist)
        {
            rtlist = new List<Article>();
            ResultModel result = new ResultModel(Command);
            // Same search rules as the DataTable overload: default 920114, matching services tried
            // until one succeeds, and exceptions recorded with code 0 before the next service is
            // tried.
            result.Set(false, 920114, "未找到对应的Excel导入方法");
            var services = GetExcelServices();
            if (services != null)
            {
                var rtype = typeof(IArticleExcelNoDtImportService);
                foreach (var item in services)
                {
                    try
                    {
                        if (rtype.IsInstanceOfType(item) && item.PermissionId == permissionId && item.WebChannelTypeId == webChannelTypeId)
                        {
                            result = ((IArticleExcelNoDtImportService)item).ConvertImportData(filePath, workbook, isHastitle, webInfoId, channelId, admin, out rtlist);
                            if (result.success)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result.Set(false, 0, "导入方法执行出错:" + ex.Message);
                    }
                }
            }
            return result;
        }
    }
}
