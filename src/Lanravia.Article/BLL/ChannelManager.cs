/*
 * Manages the per-site channel tree used by the article admin and the front end: admin grids,
 * cached add/edit forms, inserts, updates, moves, deletes, status toggles, and tree, menu and
 * dropdown queries. Channels are stored as a nested set. After each successful write, RemoveCache
 * calls Reset to renumber LeftId, RightId, Leveled and Count for the site, then removes the cache
 * entries prefixed "Channel_". The readers depend on those numbers: subtree checks compare LeftId
 * and RightId, and the recursive listers only descend into channels whose Count is above zero.
 * Writes that touch a channel's Url or type also rebuild or remove its route through
 * RouteConfigHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Linq.Expressions;
using Lanravia;
using Lanravia.DAL;
using Lanravia.Models;
using static Lanravia.UIContextBase;
using Lanravia.Enum;
using Lanravia.MySystemData;
using System.Reflection;
using System.Collections.Concurrent;
using Lanravia.Web;

namespace Lanravia.BLL
{
    public class ChannelManager
    {
        #region 后台
        #region 列表
        /// <summary>
        /// Prefix shared by cache keys ("Channel_..."), grid and form ids, and admin permission
        /// names such as "ChannelEdit". RemoveCache removes cache entries whose keys start with
        /// this value followed by an underscore.
        /// </summary>
        public static string Command
        {
            get { return "Channel"; }
        }

        /// <summary>
        /// Builds the tree indent for the grid's title column. A top-level channel (Leveled 1) gets
        /// "├-" alone, and each deeper level adds four dashes, so Leveled 3 gives "├-" followed by
        /// eight dashes. A level of 0 or below also gets the bare prefix.
        /// </summary>
        private static string GetPrefix(long leveled)
        {
            string prefix = "├-";
            for (long i = 1; i < leveled; i++)
            {
                prefix += "----";
            }
            return prefix;
        }
        /// <summary>
        /// Maps each public property name of the channel model to itself, leaving out WebInfo and
        /// SyncAddChannelId, and caches the result under one fixed key. A reflection exception is
        /// swallowed, so the cached dictionary may be partial or empty.
        /// </summary>
        public static Dictionary<string, string> GetColumnList()
        {
            return CacheHelper.GetOrSet(Command + "_GetColumnList_", () =>
            {
                var list = new Dictionary<string, string>();
                try
                {
                    // Only public instance properties are read, so static members and non-public
                    // fields of the model never appear in the column list.
                    PropertyInfo[] properties = typeof(Models.Channel).GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
                    if (properties != null)
                    {
                        foreach (var info in properties)
                        {
                            if (info.Name != "WebInfo" && info.Name != "SyncAddChannelId")
                                list[info.Name] = info.Name;
                        }
                    }
                }
                catch { }
                return list;
            });
        }
        /// <summary>
        /// Builds the unpaged admin grid for one site's channels. The lookup dictionaries are
        /// loaded once before the columns, so each row's cell lambda only does dictionary lookups.
        /// Channel types come from the site returned by GetRealChannelTypeWebId, which can differ
        /// from webId. Edit, add, add-child, delete, push and export actions are added only for the
        /// permissions the current admin holds. The search bar filters by title, parent channel,
        /// navigation flag and status.
        /// </summary>
        public static FlexiGrid GetGrid(long webId)
        {
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);
            var channelTypeList = WebInfoChannelTypeManager.GetDictionaryList(realWebId);
            var targetList = ChannelTypeManager.GetTargetList();

            var displayList = GetDisplayDictionary();

            var statusList = ChannelManager.GetStatusDictionary();

            // The display dictionary is keyed by bool.ToString(), so cells look it up with
            // m.IsDisplay.ToString(), which is "True" or "False". A type id missing from
            // channelTypeList shows a fixed hyperlink label. The Url column links to the address
            // that CommonMvc.GetWebUrl resolves for this site.
            var grid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List").SetUsePager(false)
            .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<Models.Channel>(m => m.ID), false, "left", 50, false, false, ""))
            .AddGridColumn(new GridColumn("栏目名称", "Title", GridServiceFun.Creat<Models.Channel>(m => GetPrefix(m.Leveled) + m.Title), false, "left", 200, false, false))
            .AddGridColumn(new GridColumn("副标题", "TitleSub", GridServiceFun.Creat<Models.Channel>(m => m.TitleSub), false, "left", 150, false, false))
            .AddGridColumn(new GridColumn("图标", "Icon", GridServiceFun.Creat<Models.Channel>(m => LinkHelper.GetImage("followtips", m.Icon, m.IconCurrent, 56, 16)), false, "center", 60, false, false))
            .AddGridColumn(new GridColumn("Banner", "Banner", GridServiceFun.Creat<Models.Channel>(m =>
             {
                 // Banner may hold an image-text list. When it parses to at least one entry, the
                 // first entry's image is shown; otherwise the raw Banner string is used as the
                 // image path.
                 IList<ImageTextListModel> modelList = UIContextBase.UploaderImageText.GetListValue(m.Banner);
                 if (modelList != null && modelList.Count > 0)
                 {
                     return LinkHelper.GetImage("followtips", modelList[0].Image, "", 56, 16);
                 }
                 return LinkHelper.GetImage("followtips", m.Banner, "", 56, 16);
             }), false, "center", 70, false, false))
             .AddGridColumn(new GridColumn("打开位置", "Target", GridServiceFun.Creat<Models.Channel>(m => targetList.Lanravia_GetOrDefault(m.Target.ToString(), "")), false, "left", 60, false, false))
            .AddGridColumn(new GridColumn("栏目类型", "WebInfoChannelTypeId", GridServiceFun.Creat<Models.Channel>(m => channelTypeList.Lanravia_GetOrDefault(m.WebInfoChannelTypeId, "超链接")), false, "left", 100, false, false))
            .AddGridColumn(new GridColumn("地址", "Url", GridServiceFun.Creat<Models.Channel>(m => LinkHelper.GetLink(m.Url, CommonMvc.GetWebUrl(webInfo, "", m.Url), "_blank", "", "")), false, "left", 120, false, false))
            .AddGridColumn(new GridColumn("权重", "ChannelWeight", GridServiceFun.Creat<Models.Channel>(m => m.ChannelWeight), false, "left", 50, false, false))
            .AddGridColumn(new GridColumn("登录", "IsLogin", GridServiceFun.Creat<Models.Channel>(m => (m.IsLogin ? "需要" : "")), false, "center", 60, false, false))
            .AddGridColumn(new GridColumn("分页", "IsPage", GridServiceFun.Creat<Models.Channel>(m => (m.IsPage ? "需要" : "")), false, "center", 60, false, false))
            .AddGridColumn(new GridColumn("子信息地址", "ChildUrl", GridServiceFun.Creat<Models.Channel>(m => m.ChildUrl), false, "left", 150, false, false))
            .AddGridColumn(new GridColumn("权重", "ChildWeight", GridServiceFun.Creat<Models.Channel>(m => m.ChildWeight), false, "left", 50, false, false))
            .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<Models.Channel>(m => m.Pid), false, "left", 50, false, false))
            .AddGridColumn(new GridColumn("导航", "IsDisplay", GridServiceFun.Creat<Models.Channel>(m => displayList.Lanravia_GetOrDefault(m.IsDisplay.ToString(), "")), false, "center", 50, false, false))

             .AddGridColumn(new GridColumn("底部导航", "IsFooterDisplay", GridServiceFun.Creat<Models.Channel>(m => displayList.Lanravia_GetOrDefault(m.IsFooterDisplay.ToString(), "")), false, "center", 70, false, false))

                .AddGridColumn(new GridColumnSwitch("Article_ApiManager", "状态", "Status", GridServiceFun.Creat<Models.Channel>(m => m.Status), Command + "Status", "", false, 60, false));

            // Actions depend on the signed-in admin. With no principal or user model, the grid
            // carries no edit, add, delete, push or export buttons, only its columns and search
            // fields.
            AuthorizeIdentity<Models.PermissionsAdmin> adminOp = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            if (adminOp != null && adminOp.UserModel != null)
            {
                if (AdminHelper.CheckMenus(adminOp.UserModel, Command + "Edit").success)
                {
                    grid.AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.超链接, "修改", "Edit_ID", GridServiceFun.Creat<Models.Channel>(m => m.ID), "edit", Command + "Edit?id={id}", "", false, "center", 60, false, false));
                }

                // The add permission enables both the toolbar add button and a per-row add-child
                // link. That link passes the row's ID as the lid query parameter.
                if (AdminHelper.CheckMenus(adminOp.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton("Article_Manager", GridButtonType.超链接, "Add", "添加", Command + "Add", "add", " "))
                        .AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.超链接, "添加子菜单", "Add_OpenAddChildUrl", GridServiceFun.Creat<Models.Channel>(m => m.ID), "add", Command + "Add?lid={id}", "1>0", 100, "center", false, false));
                }

                if (AdminHelper.CheckMenus(adminOp.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.AjaxTwo, "Delete", "删除", Command + "Delete", "delete", " "));
                }

                // Push and export are gated by permission names without the "Channel" prefix
                // (UrlSubmitConfigPush and ExportWebUrl), so they are granted separately from the
                // channel edit rights.
                if (AdminHelper.CheckMenus(adminOp.UserModel, "UrlSubmitConfigPush").success)
                {
                    grid.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.AjaxTwo, "Push", "推送搜索引擎收录", Command + "Push", "post", " "));
                }
                if (AdminHelper.CheckMenus(adminOp.UserModel, "ExportWebUrl").success)
                {
                    grid.AddGridButton(new GridButton("Article_Manager", GridButtonType.AjaxOne, "Export", "导出所有链接", "ExportWebUrl", "post", " "));
                }
            }
            // The parent filter lists every channel of the site under a top-level entry keyed "0".
            // The navigation and status filters reuse the "True"/"False" keyed dictionaries, so
            // posted values match bool.ToString().
            grid.AddGridSearch(new GridSearch(DoNetControl.文本框, false, "Title", "标题", "", 100))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉框, true, "ParentId", "请选择所属分类", "", 0, GetChannelList(webId, "")))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉框, true, "IsDisplay", "请选择导航显示", "", 0, GetDisplayDictionary()))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉框, true, "Status", "请选择状态", "", 0, GetStatusDictionary()))
                ;
            return grid;
        }
        #endregion
        #region 添加修改
        /// <summary>
        /// Forwards to GetCacheGetFormValidator with the arguments reordered; groupName defaults to
        /// "1" and noId to empty.
        /// </summary>
        public static FormValidator GetFormValidator(Boolean isInsert, long webId, string groupName = "1", string noId = "")
        {
            return GetCacheGetFormValidator(isInsert, webId, noId, groupName);
        }
        /// <summary>
        /// Builds, or returns from cache, the add/edit form for a channel. Each config's Param text
        /// has its {realWebId}, {webId} and {noId} tokens replaced, and noId is inserted inside
        /// double quotes, so noId 12 becomes the quoted text "12". The cache key joins isInsert,
        /// webId, noId and groupName, so each edited channel id gets its own cached validator.
        /// </summary>
        public static FormValidator GetCacheGetFormValidator(Boolean isInsert, long webId, string noId, string groupName)
        {
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);
            var resultModel = (CacheHelper.Get(ChannelConfigManager.Command + "_GetCacheGetFormValidator_" + isInsert.ToString() + "_" + webId + "_" + noId + "_" + groupName) as FormValidator);
            if (resultModel == null)
            {

                resultModel = UIContextBase.SimpleFormValidator("基本信息", "ChannelCacheGetFormValidator_" + 0).SetGroup(groupName);

                // Configs are fetched with argument 0 whatever webId is; only the replaced Param
                // tokens make the fields site-specific.
                IList<ChannelConfig> configList = ChannelConfigManager.GetCacheList(0);
                if (configList != null)
                {
                    foreach (ChannelConfig li in configList)
                    {
                        resultModel.AddFormValidatorItem((op) =>
                        {
                            // A config without OnShow text falls back to its title followed by a
                            // fixed required-field suffix. That hint fills the first two SetOnShow
                            // arguments, and the third only when IsRequired is set; otherwise the
                            // third is empty. The length error text falls back to the raw OnShow
                            // value.
                            string onShow = string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow;
                            op.Creat(li.Title, li.Name, li.DoNetControl).SetParam((li.Param ?? "").Replace("{realWebId}", realWebId + "").Replace("{webId}", webId + "").Replace("{noId}", "\"" + noId + "\"")).SetDefaultValue(li.DefaultValue).SetDisable(li.IsDisabled).SetDisplay(li.IsDisplay).SetOnShow(onShow, onShow, (li.IsRequired ? onShow : "")).SetInputValidator(new InputValidator(li.FormValidType, (li.MinLength ?? ""), (li.MaxLength ?? ""), (string.IsNullOrWhiteSpace(li.LengthError) ? li.OnShow : li.LengthError)));
                            // A regex rule is attached only when the config names one other than
                            // the none value, so each field gets at most one rule here.
                            if (li.ValidList != RegexEnum.无)
                            {
                                op.SetRegexValidator(new RegexValidator(new RegexEnum[] { li.ValidList }, li.ValidError));
                            }
                        });

                    }

                    // The sync-target dropdown is added only to insert forms, and only when
                    // GetAllListbyCacheSyncAddId returns at least one linked site. It is inserted
                    // at index 1, after the first configured field. Its options come from
                    // GetSyncAddChannelList, where "0" means no sync and a negative key means the
                    // top level of another site.
                    if (isInsert)
                    {
                        IList<WebInfo> webInfoLanguageList = WebInfoManager.GetAllListbyCacheSyncAddId(0, webId);
                        if (webInfoLanguageList != null && webInfoLanguageList.Any())
                        {

                            resultModel.InsertFormValidatorItem(1, op =>
                            {
                                op
                                .Creat("同步添加到", "SyncAddChannelId", DoNetControl.单选下拉框)
                                .SetDefaultValue("")
                                .SetParam(GetSyncAddChannelList(webId, ""))
                                .SetOnShow("请选择同步添加到的分类", "请选择同步添加到的分类", "请选择同步添加到的分类")
                                .SetInputValidator(new InputValidator(FormValidType.数值类型, "1", int.MaxValue + "", "请选择同步添加到的分类"));
                            });
                        }
                    }


                }
                // The validator is cached even when no configs were returned, so an empty form
                // stays under this key until the entry is removed.
                CacheHelper.Set(ChannelConfigManager.Command + "_GetCacheGetFormValidator_" + isInsert.ToString() + "_" + webId + "_" + noId + "_" + groupName, resultModel);

            }
            return resultModel;
        }
        #endregion

        #region 转移
        /// <summary>
        /// Builds the move form. "channelId" lists the site's channels without the top-level entry,
        /// and "newchannelId" lists targets with Id excluded. Because GetChannelList stops
        /// descending at excluded channels, the moved channel's whole subtree is hidden from the
        /// target list.
        /// </summary>
        public static FormValidator GetChangeFormValidator(long webId, string groupName, long Id)
        {


            var formValidator = UIContextBase.SimpleFormValidator("基本信息", Command + "GetFormValidator")
                .SetGroup(groupName)
            .AddFormValidatorItem((op =>
            {
                op.Creat("原分类", "channelId", Lanravia.Enum.DoNetControl.单选下拉框)
                .SetDefaultValue("")
                .SetParam(GetChannelList(webId, "", false))
                .SetOnShow("请选择原分类", "请选择原分类", "请选择原分类")
                .SetInputValidator(new InputValidator(FormValidType.数值类型, "1", int.MaxValue + "", "请选择原分类"));
            }))
            .AddFormValidatorItem((op =>
            {
                op.Creat("目标分类", "newchannelId", Lanravia.Enum.DoNetControl.单选下拉框)
                .SetDefaultValue("")
                .SetParam(GetChannelList(webId, Id + ""))
                .SetOnShow("请选择目标分类", "请选择目标分类", "请选择目标分类")
                .SetInputValidator(new InputValidator(FormValidType.数值类型, "1", int.MaxValue + "", "请选择目标分类"));
            }))
            ;
            return formValidator;
        }
        #endregion

        #region 操作
        /// <summary>
        /// 清缓存
        /// </summary>
        /// <param name="webId"></param>
        public static void RemoveCache(long webId)
        {
            // A webId of 0 or less renumbers the tree of every site returned by
            // GetWebInfoSysPathList, using its keys as site ids; otherwise only the given site is
            // renumbered. Renumbering runs before the cache entries are removed, so cached reads
            // rebuild from the updated LeftId, RightId, Leveled and Count values.
            if (webId <= 0)
            {
                var webDictionary = WebInfoManager.GetWebInfoSysPathList();
                if (webDictionary != null)
                {
                    foreach (var webDictionaryItem in webDictionary)
                    {
                        Reset(webDictionaryItem.Key);
                    }
                }
            }
            else
            {
                Reset(webId);
            }
            // Removes the "Channel_" entries for all sites at once: per-id models, tree lists,
            // path lists and menu lists. Renumbering one site can change any of them. Article tag
            // caches are cleared as well.
            CacheHelper.RemoveStart(Command + "_");
            ArticleTagManager.RemoveCache();
        }
        /// <summary>
        /// Inserts a new channel after validating it with its own site's insert form. With no sync
        /// target the channel is stored alone. Otherwise a copy is placed in a linked site, and
        /// both rows are written in one InsertList call. After storing, a "{channelId}" token in
        /// Url is replaced by the new ID with a second update, the site tree and caches are
        /// rebuilt, and the route for the channel type is registered.
        /// </summary>
        public static ResultModel Insert(Models.Channel model)
        {
            ResultModel resultModel = new ResultModel(Command);
            // Result codes here: 1000 for a null model, 1002 for success with the model as data,
            // 1003 when the store fails, 1004 when the sync channel is not found, and 1005 when
            // the sync site is not found.
            if (model == null)
            {
                resultModel.Set(false, 1000, "获取信息失败！");
            }
            else
            {


                // The form is built for the channel's own site with no excluded id. The same form
                // later decides which fields are copied into the sync copy.
                resultModel = GetFormValidator(true, model.WebInfoId, "1", "").Check(model);
                if (resultModel.success)
                {

                    resultModel.Set(Command);
                    // Both null and 0 mean no copy to another site. AddTime doubles as LastTime
                    // and the request IP as both add and last IP; ChannelCode is seeded from the
                    // title.
                    if (model.SyncAddChannelId == null || model.SyncAddChannelId == 0)
                    {
                        model.AddTime = TimeHelper.Now;
                        model.AddIp = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIp = model.AddIp;
                        model.ChannelCode = model.Title;

                        model.ID = ChannelServices.Insert(model);
                        if (model.ID > 0)
                        {
                            // The Url may reference the channel's own ID, which is known only
                            // after the insert, so the token is filled and the row is written a
                            // second time. For example, "/list/{channelId}" with new ID 42 becomes
                            // "/list/42".
                            if (model.Url.IndexOf("{channelId}") > -1)
                            {
                                model.Url = model.Url.Replace("{channelId}", model.ID + "");
                                ChannelServices.Update(model);
                            }
                            // RemoveCache renumbers this site's tree, so the new channel gets its
                            // LeftId, RightId, Leveled and Count before any cached list is
                            // rebuilt.
                            RemoveCache(model.WebInfoId);
                            var typeInfo = WebInfoChannelTypeManager.GetModelbyCacheId(model.WebInfoChannelTypeId);
                            // Registers the front-end route from the channel's type record, Url,
                            // ChildUrl and paging flag.
                            RouteUpdate(model.WebInfoId, model.ID, typeInfo, model.Url, model.ChildUrl, model.IsPage);


                            resultModel.Set(true, 1002, "操作成功！", model);
                        }
                        else
                        {
                            resultModel.Set(false, 1003, "操作失败！");
                        }
                    }
                    else
                    {
                        long syncWebId = 0;
                        long syncParentId = 0;

                        // A negative SyncAddChannelId encodes a site rather than a channel. For
                        // example, -5 means the top level of site 5, so the copy gets WebInfoId 5
                        // and ParentId 0. A positive value is a channel ID, and the copy becomes
                        // that channel's child in that channel's site.
                        if (model.SyncAddChannelId != null && model.SyncAddChannelId < 0)
                        {
                            syncWebId = 0 - (model.SyncAddChannelId ?? 0);
                            syncParentId = 0;

                            // The site is checked only for existence. When it is found, success
                            // stays true and the copy step below runs.
                            if (WebInfoManager.GetModelbyCacheId(syncWebId) == null)
                            {

                                resultModel.Set(false, 1005, "未找到要同步添加到的网站目录！", model);

                            }
                        }
                        else
                        {
                            // The positive id is read through the per-id cache. The target
                            // channel's site becomes the copy's site, and the target itself
                            // becomes its parent.
                            var channelModel = GetModelbyCacheId(model.SyncAddChannelId ?? 0);
                            if (channelModel != null)
                            {
                                syncWebId = channelModel.WebInfoId;
                                syncParentId = channelModel.ID;
                            }
                            else
                            {

                                resultModel.Set(false, 1004, "未找到要同步添加到的栏目分类！", model);

                            }
                        }
                        if (resultModel.success)
                        {
                            // SetChangeValue copies only the fields present on the insert form
                            // into the new object. The site and parent are then overridden, and
                            // the text fields are converted to the target site's language; a
                            // target site that is not found gives language 0.
                            Models.Channel modelcopy = new Models.Channel();
                            UI.SetChangeValue(modelcopy, model, GetFormValidator(true, model.WebInfoId, "1", "").GetFormValidatorItemArray());
                            modelcopy.WebInfoId = syncWebId;
                            modelcopy.ParentId = syncParentId;
                            var webLanguage = WebInfoManager.GetModelbyCacheId(syncWebId)?.Language ?? 0;
                            modelcopy.Title = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Title);
                            modelcopy.TitleSub = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.TitleSub);
                            modelcopy.SeoTitle = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.SeoTitle);
                            modelcopy.SeoKeywords = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.SeoKeywords);
                            modelcopy.SeoDescription = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.SeoDescription);
                            modelcopy.Banner = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Banner);
                            modelcopy.Profile = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Profile);
                            modelcopy.TopDes = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.TopDes);
                            modelcopy.Comment = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Comment);
                            modelcopy.text1 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text1);
                            modelcopy.text2 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text2);
                            modelcopy.text3 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text3);
                            modelcopy.text4 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text4);
                            modelcopy.text5 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text5);
                            modelcopy.ArticleParams = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.ArticleParams);
                            // The copy is validated against the target site's form. A field that
                            // passed on the source site can still fail here, and that stops both
                            // inserts.
                            resultModel = GetFormValidator(true, modelcopy.WebInfoId, "1", "").Check(modelcopy);
                            if (resultModel.success)
                            {
                                resultModel.Set(Command);
                                // Each row gets its own timestamps and IP just before the batch
                                // insert. ChannelCode is seeded from each title, so the copy's
                                // code is its converted title.
                                model.AddTime = TimeHelper.Now;
                                model.AddIp = IPUrlHelper.GetIP();
                                model.LastTime = model.AddTime;
                                model.LastIp = model.AddIp;
                                model.ChannelCode = model.Title;
                                modelcopy.AddTime = TimeHelper.Now;
                                modelcopy.AddIp = IPUrlHelper.GetIP();
                                modelcopy.LastTime = modelcopy.AddTime;
                                modelcopy.LastIp = modelcopy.AddIp;
                                modelcopy.ChannelCode = modelcopy.Title;
 

                                // Both rows go in one call. If it fails, no placeholder, cache or
                                // route work runs. Afterwards the placeholder pass reads the ID of
                                // each object.
                                if (ChannelServices.InsertList(new List<Models.Channel>() { model, modelcopy }))
                                {
                                    if (model.Url.IndexOf("{channelId}") > -1)
                                    {
                                        model.Url = model.Url.Replace("{channelId}", model.ID + "");
                                        ChannelServices.Update(model);
                                    }
                                    // The cache is cleared once for each site, so both trees are
                                    // renumbered. The copy's route reuses the typeInfo resolved
                                    // from the source channel's type id.
                                    RemoveCache(model.WebInfoId);
                                    var typeInfo = WebInfoChannelTypeManager.GetModelbyCacheId(model.WebInfoChannelTypeId);
                                    RouteUpdate(model.WebInfoId, model.ID, typeInfo, model.Url, model.ChildUrl, model.IsPage);

                                    if (modelcopy.Url.IndexOf("{channelId}") > -1)
                                    {
                                        modelcopy.Url = modelcopy.Url.Replace("{channelId}", modelcopy.ID + "");
                                        ChannelServices.Update(modelcopy);
                                    }
                                    RemoveCache(modelcopy.WebInfoId);

                                    RouteUpdate(modelcopy.WebInfoId, modelcopy.ID, typeInfo, modelcopy.Url, modelcopy.ChildUrl, modelcopy.IsPage);

                                    resultModel.Set(true, 1002, "操作成功！", model);
                                }
                                else
                                {
                                    resultModel.Set(false, 1003, "操作失败！");
                                }
                            }
                        }
                    }

                }
            }
            return resultModel;
        }

        /// <summary>
        /// Updates a channel of webId. The stored row is reloaded by ID and must belong to webId.
        /// The edit form is built with the channel's own ID as noId, and only the fields on that
        /// form are copied onto the stored row. A new parent inside the channel's own subtree is
        /// refused with code 2001.
        /// </summary>
        public static ResultModel Update(Models.Channel model, long webId)
        {
            ResultModel resultModel = new ResultModel(Command);
            Models.Channel modelDb = GetModelbyId(model.ID);
            if (model == null || modelDb == null || modelDb.WebInfoId != webId)
            {
                resultModel.Set(false, 2000, "获取信息失败！");
            }
            else
            {
                resultModel = GetFormValidator(false, modelDb.WebInfoId, "1", modelDb.ID + "").Check(model);
                if (resultModel.success)
                {
                    resultModel.Set(Command);

                    Models.Channel newPModelDb = GetModelbyCacheId(model.ParentId);
                    if (newPModelDb != null)
                    {
                        // Nested-set containment: a node is in modelDb's subtree when its LeftId
                        // and RightId both fall inside modelDb's pair. With modelDb at (1,4) and
                        // its child at (2,3), choosing the child gives 2 >= 1 and 3 <= 4, so the
                        // move is rejected. Choosing the channel itself also matches. A ParentId
                        // that resolves to no channel skips the check.
                        if (newPModelDb.LeftId >= modelDb.LeftId && newPModelDb.RightId <= modelDb.RightId)
                        {
                            resultModel.Set(false, 2001, "分类不可以转移到自身或子分类下！");
                            return resultModel;
                        }
                    }

                    UI.SetChangeValue(modelDb, model, GetFormValidator(false, modelDb.WebInfoId, "1", modelDb.ID + "").GetFormValidatorItemArray());
                    modelDb.LastTime = TimeHelper.Now;
                    modelDb.LastIp = IPUrlHelper.GetIP();
                    // The token is filled from the posted model's ID, which matched modelDb in the
                    // lookup above, so the saved Url does not keep the "{channelId}" placeholder.
                    modelDb.Url = (model.Url).Replace("{channelId}", model.ID + "");

                    // An empty code is filled from the title, but an existing code is kept even
                    // when the title changes.
                    if (string.IsNullOrWhiteSpace(modelDb.ChannelCode))
                    {
                        modelDb.ChannelCode = modelDb.Title;
                    }

                    if (ChannelServices.Update(modelDb))
                    {
                        // RemoveCache renumbers the tree because the parent may have changed. The
                        // article cache keyed by this channel is cleared too.
                        RemoveCache(modelDb.WebInfoId);
                        ArticleManager.RemoveCache(modelDb.ID);
                        var typeInfo = WebInfoChannelTypeManager.GetModelbyCacheId(model.WebInfoChannelTypeId);

                        // A type id that resolves to no type record removes any route registered
                        // for this channel. Otherwise the route is rebuilt from the updated Url,
                        // ChildUrl and paging flag.
                        if (typeInfo != null)
                        {
                            RouteUpdate(modelDb.WebInfoId, modelDb.ID, typeInfo, modelDb.Url, modelDb.ChildUrl, modelDb.IsPage);
                        }
                        else
                        {
                            RouteDelete(modelDb.WebInfoId, modelDb.ID);
                        }

                        resultModel.Set(true, 2003, "操作成功！", modelDb);
                    }
                    else
                    {
                        resultModel.Set(false, 2004, "操作失败！");
                    }
                }

            }
            return resultModel;
        }
        /// <summary>
        /// Moves a channel under a new parent without touching its other fields. The same subtree
        /// check as Update blocks moving it onto itself or a descendant. Only ParentId, LastTime
        /// and LastIp change, and RemoveCache then renumbers the site tree so the whole subtree
        /// follows. Routes are not changed. Codes run from 5000 to 5003.
        /// </summary>
        public static ResultModel Change(long webId, Models.ChannelChange model)
        {
            ResultModel resultModel = new ResultModel(Command);
            // The channel to move is reloaded from the store and must belong to webId. The
            // validator is built with its id, so the target list hides it and its descendants.
            Models.Channel modelDb = GetModelbyId(model.channelId);
            if (model == null || modelDb == null || modelDb.WebInfoId != webId)
            {
                resultModel.Set(false, 5000, "获取信息失败！");
            }
            else
            {
                resultModel = GetChangeFormValidator(webId, "1", model.channelId).Check(model);
                if (resultModel.success)
                {
                    resultModel.Set(Command);

                    Models.Channel newPModelDb = GetModelbyCacheId(model.newchannelId);
                    if (newPModelDb != null)
                    {
                        if (newPModelDb.LeftId >= modelDb.LeftId && newPModelDb.RightId <= modelDb.RightId)
                        {
                            resultModel.Set(false, 5001, "分类不可以转移到自身或子分类下！");
                            return resultModel;
                        }
                    }

                    // Only ParentId is written. The nested-set numbers are recomputed by
                    // RemoveCache, and the existing Pid decides where the channel sits among its
                    // new siblings.
                    modelDb.ParentId = model.newchannelId;
                    modelDb.LastTime = TimeHelper.Now;
                    modelDb.LastIp = IPUrlHelper.GetIP();


                    if (ChannelServices.Update(modelDb))
                    {
                        RemoveCache(webId);


                        resultModel.Set(true, 5002, "操作成功！", modelDb);
                    }
                    else
                    {
                        resultModel.Set(false, 5003, "操作失败！");
                    }
                }
            }
            return resultModel;
        }
        /// <summary>
        /// Deletes one leaf channel. A channel that is not found is reported as success with code
        /// 3000, so a repeated delete does not fail. A channel of another site gives 3001, and a
        /// channel whose Count shows descendants gives 3002. After removal the tree is renumbered
        /// and the channel's route is dropped.
        /// </summary>
        public static ResultModel DeletebyId(long webId, long id)
        {
            ResultModel resultModel = new ResultModel(Command);

            // Reads through the per-id cache, so the Count used by the child check comes from the
            // cached model.
            Models.Channel model = GetModelbyCacheId(id);
            if (model == null)
            {
                resultModel.Set(true, 3000, "操作成功！", 0);
            }
            else if (model.WebInfoId != webId)
            {
                resultModel.Set(false, 3001, "未找到该信息！");
            }
            else if (model.Count > 0)
            {
                resultModel.Set(false, 3002, "请先删除该栏目的子栏目！");
            }
            else
            {
                if (ChannelServices.DeletebyId(id))
                {
                    RemoveCache(webId);
                    RouteDelete(webId, model.ID);
                    resultModel.Set(true, 3003, "操作成功！");

                }
                else
                {
                    resultModel.Set(false, 3004, "操作失败！");
                }
            }
            return resultModel;
        }
        /// <summary>
        /// Deletes several channels of one site in one call. The query filters out ids from other
        /// sites and ids already deleted. If any remaining channel still has descendants, the whole
        /// batch is refused with 4002 and nothing is deleted. For example, selecting ids 3 and 8
        /// when 8 has a child removes neither.
        /// </summary>
        public static ResultModel DeleteList(long webId, IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                // Starts from an always-true predicate and adds conditions with And, the pattern
                // this class uses to build optional filters.
                var linqWhere = MyExtensions.True<Models.Channel>();
                linqWhere = linqWhere.And(li => li.WebInfoId == webId && idlist.Contains(li.ID));
                var list = GetAllList(0, linqWhere);
                if (list == null || list.Count == 0)
                {
                    resultModel.Set(false, 4001, "未找到您要删除的信息，该信息或许已被删除！");
                }
                else
                {
                    Boolean canDelete = true;

                    List<long> newIdList = new List<long>();
                    // The loop stops at the first channel with descendants, leaving newIdList
                    // partial, but the list is used only when every channel passed.
                    foreach (var x in list)
                    {
                        if (x.Count > 0)
                        {
                            canDelete = false;
                            break;
                        }
                        newIdList.Add(x.ID);
                    }
                    if (!canDelete)
                    {
                        resultModel.Set(false, 4002, "要删除的栏目不可以有子栏目，请先删除子栏目！");
                    }
                    else
                    {
                        // Routes are removed after the rows are deleted and the tree renumbered,
                        // one call per deleted id.
                        if (ChannelServices.DeleteList(newIdList))
                        {
                            RemoveCache(webId);
                            foreach (var x in newIdList)
                            {
                                RouteDelete(webId, x);
                            }

                            resultModel.Set(true, 4003, "操作成功！");

                        }
                        else
                        {
                            resultModel.Set(false, 4004, "操作失败！");
                        }
                    }
                }
            }
            return resultModel;
        }
        /// <summary>
        /// Sets the enabled flag of one channel of webId and rebuilds the caches. Routes are not
        /// changed here.
        /// </summary>
        public static ResultModel Status(long Id, long webId, Boolean status)
        {
            ResultModel resultModel = new ResultModel(Command);
            Models.Channel model = GetModelbyId(Id);
            if (model == null || model.WebInfoId != webId)
            {
                resultModel.Set(false, 6000, "获取信息失败！");
            }
            else
            {
                model.Status = status;
                if (ChannelServices.Update(model))
                {
                    RemoveCache(webId);
                    resultModel.Set(true, 6001, "操作成功！");
                }
                else
                {
                    resultModel.Set(false, 6002, "操作失败！");
                }
            }
            return resultModel;
        }
        /// <summary>
        /// Submits channel addresses through UrlSubmitConfigManager.Push. The site must exist and
        /// be enabled. Only selected channels are sent that are enabled, belong to the site, have a
        /// channel type, and have a Url other than empty or "#". Codes 200000 to 200002 cover an
        /// empty selection, a disabled site and no eligible channel.
        /// </summary>
        public static ResultModel PushList(long webId, IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 200000, "请选择要推送的信息！");
            }
            else
            {

                var web = WebInfoManager.GetModelbyId(webId);
                if (web == null || web.status == false)
                {
                    resultModel.Set(false, 200001, "当前网站目录被禁止访问,该目录下链接不会被推送！");
                }
                else
                {
                    IList<Models.Channel> channelList = GetAllList(0, (li => idlist.Contains(li.ID) && li.Status == true && li.WebInfoId == webId && li.WebInfoChannelTypeId > 0 && li.Url != "" && li.Url != "#"));
                    if (channelList == null || channelList.Count == 0)
                    {
                        resultModel.Set(false, 200002, "请选择要推送的信息,禁止访问的栏目不会被推送！");
                    }
                    else
                    {
                        string rootUrl = Common.GetRootUrl() + "/";
                        // Each Url is resolved for the site. Absolute http or https addresses are
                        // kept, the void-JavaScript link becomes empty, and anything else is
                        // joined to the root after trimming leading slashes. For example, "/news/"
                        // becomes root + "/news/" with one slash. Duplicates and empty strings are
                        // removed before the push.
                        List<string> urlList = channelList.Select(x =>
                        {
                            string url = CommonMvc.GetWebUrl(web, "", x.Url);
                            if (url.ToLower().StartsWith("http://") || url.ToLower().StartsWith("https://"))
                            {
                                return url;
                            }
                            else if (url == "javascript:void(0);")
                            {
                                return "";
                            }
                            else
                            {
                                return rootUrl + url.TrimStart('/');
                            }

                        })?.Distinct()?.Where(x => x != "")?.ToList();
                        // The push result replaces resultModel entirely, so the returned code and
                        // message come from UrlSubmitConfigManager.
                        resultModel = UrlSubmitConfigManager.Push(false, urlList); 
                    }
                }
            }
            return resultModel;
        }
        #endregion 

        #region 列表
 
        /// <summary>
        /// The "0" entry stands for the default page and comes first. AddRangeOrCover then merges
        /// the site's Razor pages, replacing that entry if a page also uses key "0".
        /// </summary>
        public static Dictionary<string, string> GetRazorPageList(long webId)
        {
            var list = new Dictionary<string, string>() { { "0", "默认页面" } };

            list.Lanravia_AddRangeOrCover(RazorCshtmlManager.GetRazorPageList(webId));
            return list;
        }
        /// <summary>
        /// Keys are bool.ToString() values, "False" and "True", so a grid cell or posted value can
        /// be matched with flag.ToString(). The display, paging and login dictionaries below use
        /// the same keying.
        /// </summary>
        public static Dictionary<string, string> GetStatusDictionary()
        {
            return new Dictionary<string, string>() { { false.ToString(), "锁定" }, { true.ToString(), "正常" } };
        }
        /// <summary>
        /// Enumerates the allow-discuss enum values through one of its members, storing each value
        /// as both key and label.
        /// </summary>
        public static Dictionary<string, string> GetAllowDiscussDictionary()
        {
            var list = new Dictionary<string, string>();
            foreach (var x in ChannelAllowDiscuss.不允许留言.GetValueNameList())
            {
                list.Lanravia_AddOrCover(x.Value, x.Value);
            }
            return list;
        }
        public static Dictionary<string, string> GetDisplayDictionary()
        {
            return new Dictionary<string, string>() { { false.ToString(), "不显示" }, { true.ToString(), "显示" } };
        }
        public static Dictionary<string, string> GetIsPageShow()
        {
            return new Dictionary<string, string>() { { false.ToString(), "不分页" }, { true.ToString(), "分页" } };
        }
        public static Dictionary<string, string> GetIsLoginShow()
        {
            return new Dictionary<string, string>() { { false.ToString(), "无需登录" }, { true.ToString(), "必须登录" } };
        }
        /// <summary>
        /// Builds the parent-channel dropdown for a site. noId is a comma-separated list of ids to
        /// hide, and empty pieces are skipped: "3,,7" hides 3 and 7. A non-numeric piece makes
        /// Convert.ToInt64 throw. Hidden channels also hide their descendants, because
        /// GetAllChildList only descends through listed channels.
        /// </summary>
        public static Dictionary<string, string> GetChannelList(long webId, string noId, Boolean isShowTop = true)
        {
            var list = new Dictionary<string, string>();
            if (isShowTop)
            {
                list.Add("0", "├-顶级栏目");
            }
            IList<long> noList = new List<long>();
            foreach (var x in (noId ?? "").Split(new char[] { ',' }))
            {
                if (!string.IsNullOrWhiteSpace(x))
                {
                    noList.Add(Convert.ToInt64(x));
                }
            }
            // Starting at lid 0 walks the whole site tree in pre-order, so each channel appears
            // right after its parent and older siblings' subtrees.
            var data = GetAllChildList(webId, 0, noList);
            if (data != null && data.Count > 0)
            {
                foreach (var li in data)
                {
                    string prefix = "├-";
                    // With the top-level entry shown, each channel is indented one step deeper
                    // than without it. A Leveled 1 channel gets "├-" plus four dashes under the
                    // top entry, but a bare "├-" when isShowTop is false.
                    for (long i = isShowTop ? 0 : 1; i < li.Leveled; i++)
                    {
                        prefix += "----";
                    }
                    list.Add(li.ID + "", prefix + li.Title);
                }
            }
            return list;
        }

        /// <summary>
        /// Lists sync targets across each site linked to webId. Key "0" means no sync, a negative
        /// key such as "-5" means the top level of site 5, and positive keys are channel ids in
        /// those sites. Labels start with the site name so channels of different sites can be told
        /// apart. The noId filter is parsed again for each site and applied to each of them.
        /// </summary>
        public static Dictionary<string, string> GetSyncAddChannelList(long webId, string noId, Boolean isShowTop = true)
        {
            var list = new Dictionary<string, string>();
            list.Add("0", "不同步添加到其他版本");

            IList<WebInfo> languageWebInfoList = WebInfoManager.GetAllListbyCacheSyncAddId(0, webId);
            if (languageWebInfoList != null)
            {
                // leveled sets where indentation starts. With the per-site top entry shown, a
                // Leveled 1 channel is already one step deeper than that entry.
                long leveled = (isShowTop ? 0 : 1);
                foreach (var webInfo in languageWebInfoList)
                {
                    if (isShowTop)
                    {
                        // Negating the site id keeps these keys apart from positive channel ids;
                        // Insert reverses it with 0 - SyncAddChannelId.
                        list.Add((0 - webInfo.ID) + "", webInfo.Name + "----├-顶级栏目");
                    }
                    IList<long> noList = new List<long>();
                    foreach (var x in (noId ?? "").Split(new char[] { ',' }))
                    {
                        if (!string.IsNullOrWhiteSpace(x))
                        {
                            noList.Add(Convert.ToInt64(x));
                        }
                    }
                    var data = GetAllChildList(webInfo.ID, 0, noList);
                    if (data != null && data.Count > 0)
                    {
                        foreach (var li in data)
                        {
                            string prefix = webInfo.Name + "----├-";
                            for (long i = leveled; i < li.Leveled; i++)
                            {
                                prefix += "----";
                            }
                            list.Add(li.ID + "", prefix + li.Title);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Variant for the chosen-style dropdown, covering each linked site. When the web config
        /// has IsSelectTree set, each site's full tree is listed, and channels whose type differs
        /// from webTypeId are disabled; webTypeId 0 enables all of them. Otherwise the channels of
        /// that type are listed flat with an "[ID:n]" suffix, and a webTypeId of 0 drops the type
        /// filter there.
        /// </summary>
        public static IList<ChosenDisableModel> GetSyncAddWebTypeChannelList(long webId, long webTypeId, string noId)
        {
            IList<ChosenDisableModel> list = new List<ChosenDisableModel>();

            list.Add(new ChosenDisableModel() { Title = "不同步添加到其他版本", Value = "0", Disabled = false });


            IList<WebInfo> languageWebInfoList = WebInfoManager.GetAllListbyCacheSyncAddId(0, webId);
            if (languageWebInfoList != null)
            {

                foreach (var webInfo in languageWebInfoList)
                {
                    IList<long> noList = new List<long>();
                    foreach (var x in (noId ?? "").Split(new char[] { ',' }))
                    {
                        if (!string.IsNullOrWhiteSpace(x))
                        {
                            noList.Add(Convert.ToInt64(x));
                        }
                    }
                    if (WebConfigManager.GetConfigByCache()?.IsSelectTree ?? false)
                    {
                        var data = GetAllChildList(webInfo.ID, 0, null);
                        if (data != null && data.Count > 0)
                        {
                            foreach (var li in data)
                            {
                                string prefix = webInfo.Name + "----├-";
                                for (long i = 1; i < li.Leveled; i++)
                                {
                                    prefix += "----";
                                }
                                if (webTypeId == 0 || li.WebInfoChannelTypeId == webTypeId)
                                {
                                    list.Add(new ChosenDisableModel() { Value = li.ID + "", Title = prefix + li.Title, Disabled = false });
                                }
                                else
                                {
                                    list.Add(new ChosenDisableModel() { Value = li.ID + "", Title = prefix + li.Title, Disabled = true });
                                }

                            }
                        }
                    }
                    else
                    {
                        var data = GetAllIDTitleByType(webInfo.ID, webTypeId, noList);
                        if (data != null && data.Count > 0)
                        {

                            foreach (var li in data)
                            {
                                list.Add(new ChosenDisableModel() { Title = webInfo.Name + "----  " + li.Value.Title + string.Format("[ID:{0}]", li.Value.ID), Value = li.Value.ID + "", Disabled = false });

                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 获取一个栏目的菜单字符串
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="menuStyle">菜单样式模版</param>
        /// <param name="lid"></param>
        /// <param name="noList"></param>
        /// <param name="isMustDisplay"></param>
        /// <param name="isMustStatus"></param>
        /// <returns></returns>
        public static string GetAllListMenuString(MenuStyle menuStyle, long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            // Renders the menu below lid by passing each direct child to the recursive overload at
            // depth 0, concatenating the results in Pid order. A null style gives an empty string,
            // and a null noList is treated as empty. isMustDisplay keeps only IsDisplay channels
            // and isMustStatus only enabled ones, through the cached one-level lists.
            if (menuStyle == null)
            {
                return "";
            }
            if (noList == null)
            {
                noList = new List<long>();
            }

            StringBuilder builder = new StringBuilder();
            var childList = GetOneAllList(webId, lid, noList, isMustDisplay, isMustStatus);

            if (childList != null)
            {
                for (int i = 0; i < childList.Count; i++)
                {
                    Models.Channel li = childList[i];
                    builder.Append(GetAllListMenuString(menuStyle, webId, li.ID, noList, isMustDisplay, isMustStatus, li, i, childList.Count, 0));
                }

            }
            return builder.ToString();
        }

        /// <summary>
        /// 获取一个栏目的菜单字符串
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="menuStyle">菜单样式模版</param>
        /// <param name="lid"></param>
        /// <param name="noList"></param>
        /// <param name="isMustDisplay"></param>
        /// <param name="isMustStatus"></param>
        /// <returns></returns>
        static string GetAllListMenuString(MenuStyle menuStyle, long webId, long lid, IList<long> noList, Boolean isMustDisplay, Boolean isMustStatus, Models.Channel parent, int index, int count, int deep)
        {
            // Post-order rendering. The children of parent are rendered first, with
            // menuStyle.ChildMenuStyle when set or the same style otherwise, and joined into
            // ChildString. The style's CovertChannelToString callback then receives a MenuItem
            // with the channel, its Index among Count siblings, its Deep and the children's
            // markup; whatever it writes to Builder is returned. With no callback, the item and
            // its subtree render as an empty string.
            if (menuStyle == null)
            {
                return "";
            }
            if (noList == null)
            {
                noList = new List<long>();
            }

            StringBuilder builder = new StringBuilder();
            // lid is the parent's own ID in each recursive call, so the recursion ends at channels
            // with no children in the filtered list. For example, a top item with two children
            // passes them Index 0 and 1, Count 2, Deep 1.
            var childList = GetOneAllList(webId, lid, noList, isMustDisplay, isMustStatus);

            if (childList != null)
            {
                for (int i = 0; i < childList.Count; i++)
                {
                    Models.Channel li = childList[i];
                    builder.Append(GetAllListMenuString(menuStyle.ChildMenuStyle ?? menuStyle, webId, li.ID, noList, isMustDisplay, isMustStatus, li, i, childList.Count, deep + 1));
                }
            }

            MenuItem menuItem = new MenuItem() { Builder = new StringBuilder(), Channel = parent, ChildString = builder.ToString(), Index = index, Count = count, Deep = deep, ChildChannels = childList };

            menuStyle.CovertChannelToString?.Invoke(menuItem);
            return menuItem.Builder.ToString();
        }

        /// <summary>
        /// Footer counterpart of GetAllListMenuString. It walks GetOneFooterAllList, so
        /// isMustDisplay filters on IsFooterDisplay instead of IsDisplay, while the rendering
        /// contract is the same.
        /// </summary>
        public static string GetAllFooterListMenuString(MenuStyle menuStyle, long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            if (menuStyle == null)
            {
                return "";
            }
            if (noList == null)
            {
                noList = new List<long>();
            }

            StringBuilder builder = new StringBuilder();
            var childList = GetOneFooterAllList(webId, lid, noList, isMustDisplay, isMustStatus);

            if (childList != null)
            {
                for (int i = 0; i < childList.Count; i++)
                {
                    Models.Channel li = childList[i];
                    builder.Append(GetAllFooterListMenuString(menuStyle, webId, li.ID, noList, isMustDisplay, isMustStatus, li, i, childList.Count, 0));
                }

            }
            return builder.ToString();
        }

        /// <summary>
        /// 获取一个栏目的底部菜单字符串
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="menuStyle">菜单样式模版</param>
        /// <param name="lid"></param>
        /// <param name="noList"></param>
        /// <param name="isMustDisplay"></param>
        /// <param name="isMustStatus"></param>
        /// <returns></returns>
        static string GetAllFooterListMenuString(MenuStyle menuStyle, long webId, long lid, IList<long> noList, Boolean isMustDisplay, Boolean isMustStatus, Models.Channel parent, int index, int count, int deep)
        {
            // Same post-order rendering as the main menu overload, reading children through the
            // footer list so nested levels also follow IsFooterDisplay.
            if (menuStyle == null)
            {
                return "";
            }
            if (noList == null)
            {
                noList = new List<long>();
            }

            StringBuilder builder = new StringBuilder();
            var childList = GetOneFooterAllList(webId, lid, noList, isMustDisplay, isMustStatus);

            if (childList != null)
            {
                for (int i = 0; i < childList.Count; i++)
                {
                    Models.Channel li = childList[i];
                    builder.Append(GetAllFooterListMenuString(menuStyle.ChildMenuStyle ?? menuStyle, webId, li.ID, noList, isMustDisplay, isMustStatus, li, i, childList.Count, deep + 1));
                }
            }

            MenuItem menuItem = new MenuItem() { Builder = new StringBuilder(), Channel = parent, ChildString = builder.ToString(), Index = index, Count = count, Deep = deep, ChildChannels = childList };

            menuStyle.CovertChannelToString?.Invoke(menuItem);
            return menuItem.Builder.ToString();
        }


        /// <summary>
        /// Cached dropdown of channels across all sites (webId 0 drops the site filter), led by a
        /// "0" no-link entry. Indentation starts from 0, so a Leveled 1 channel already carries one
        /// four-dash step.
        /// </summary>
        public static Dictionary<string, string> GetUserConfigChannelList()
        {
            return CacheHelper.GetOrSet<Dictionary<string, string>>(Command + "_GetUserConfigChannelList", () =>
            {
                var list = new Dictionary<string, string>();
                list.Add("0", "├-无对应链接");
                var data = GetAllChildList(0, 0, null);
                if (data != null && data.Count > 0)
                {
                    foreach (var li in data)
                    {
                        string prefix = "├-";
                        for (long i = 0; i < li.Leveled; i++)
                        {
                            prefix += "----";
                        }
                        list.Add(li.ID + "", prefix + li.Title);
                    }
                }
                return list;
            });
        }
        #endregion
        #endregion

        /// <summary>
        /// 添加、修改路由
        /// </summary>
        /// <param name="typeInfo"></param>
        public static void RouteUpdate(long webId,long channelId,WebInfoChannelType typeInfo, string url, string childUrl, Boolean isPage)
        {
            // Delegates to RouteConfigHelper, passing the site and channel id with the type
            // record, Url, ChildUrl and paging flag.
            RouteConfigHelper.RouteUpdate(webId,channelId, typeInfo, url,childUrl, isPage);
        }
        /// <summary>
        /// 删除指定id的路由
        /// </summary>
        /// <param name="channelId"></param>
        public static void RouteDelete(long webId,long channelId)
        { 

            // Delegates removal of this channel's routes in the site to RouteConfigHelper.
            RouteConfigHelper.RemoveRoutes(webId, channelId);
        }

        #region 前台 
        /// <summary>
        /// Front-end chooser tied to one channel type. In tree mode (IsSelectTree) the whole site
        /// tree is shown, and channels of other types are disabled. Otherwise only channels of
        /// channelTypeId are listed, unindented. Tree prefixes start at level 1, so top-level
        /// channels show a bare "├-".
        /// </summary>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long webId, long channelTypeId)
        {
            IList<ChosenDisableModel> list = new List<ChosenDisableModel>();
            if (WebConfigManager.GetConfigByCache()?.IsSelectTree ?? false)
            {
                var data = GetAllChildList(webId, 0, null);
                if (data != null && data.Count > 0)
                {
                    foreach (var li in data)
                    {
                        string prefix = "├-";
                        for (long i = 1; i < li.Leveled; i++)
                        {
                            prefix += "----";
                        }
                        if (li.WebInfoChannelTypeId == channelTypeId)
                        {
                            list.Add(new ChosenDisableModel() { Value = li.ID + "", Title = prefix + li.Title, Disabled = false });
                        }
                        else
                        {
                            list.Add(new ChosenDisableModel() { Value = li.ID + "", Title = prefix + li.Title, Disabled = true });
                        }

                    }
                }
            }
            else
            {
                var data = GetAllIDTitleByType(webId, channelTypeId, null);
                if (data != null && data.Count > 0)
                {
                    foreach (var li in data)
                    {
                        list.Add(new ChosenDisableModel() { Value = li.Value.ID + "", Title = li.Value.Title, Disabled = false });

                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Maps channel id, as text, to title for one type in a site. A channelTypeId of 0 or less
        /// applies no type filter, so each channel of the site is returned.
        /// </summary>
        public static Dictionary<string, string> GetChannelChosen(long webId, long channelTypeId)
        {
            var data = GetAllIDTitleByType(webId, channelTypeId, null);
            var dic = new Dictionary<string, string>();
            if (data != null && data.Count > 0)
            {
                foreach (var li in data)
                {
                    dic[li.Key + ""] = li.Value.Title;

                }
            }
            return dic;
        }
        /// <summary>
        /// Merges the id-to-title maps of several types. The indexer overwrites rather than throws
        /// if an id repeats, and a null array yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, string> GetChannelChosen(long webId, long[] channelTypeIdList)
        {
            var dic = new Dictionary<string, string>();
            if (channelTypeIdList != null)
            {
                foreach (var channelTypeId in channelTypeIdList)
                {
                    var data = GetAllIDTitleByType(webId, channelTypeId, null);
                    if (data != null && data.Count > 0)
                    {
                        foreach (var li in data)
                        {
                            dic[li.Key + ""] = li.Value.Title;

                        }
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Inverse of the tree mode of GetChannelChosenDisable: channels of channelTypeId are
        /// disabled and the rest enabled, shown as an indented tree.
        /// </summary>
        public static IList<ChosenDisableModel> GetChannelChosenDisableNotType(long webId, long channelTypeId)
        {
            IList<ChosenDisableModel> list = new List<ChosenDisableModel>();
            var data = GetAllChildList(webId, 0, null);
            if (data != null && data.Count > 0)
            {
                foreach (var li in data)
                {
                    string prefix = "├-";
                    for (long i = 1; i < li.Leveled; i++)
                    {
                        prefix += "----";
                    }
                    if (li.WebInfoChannelTypeId != channelTypeId)
                    {
                        list.Add(new ChosenDisableModel() { Value = li.ID + "", Title = prefix + li.Title, Disabled = false });
                    }
                    else
                    {
                        list.Add(new ChosenDisableModel() { Value = li.ID + "", Title = prefix + li.Title, Disabled = true });
                    }

                }
            }
            return list;
        }
        /// <summary>
        /// Renumbers the nested set of one site. The site's channels are loaded ordered by ParentId
        /// and then Pid. The recursive Reset walks them from a virtual root, and only rows whose
        /// LeftId, RightId or Leveled changed are written back with UpdateList. The method returns
        /// false only when that batch update fails; a site with no channels returns true.
        /// </summary>
        public static bool Reset(long webId, long lid = 0, long leftid = 0)
        {
            int count = 0;

            var query = MyExtensions.True<Models.Channel>();
            query = query.And(m => m.WebInfoId == webId);
            var order = new Dictionary<Expression<Func<Models.Channel, object>>, bool>();
            order.Add(m => m.ParentId, false);
            order.Add(m => m.Pid, false);//如果没有下面的排序会很灵异
            // Reads through the data service rather than the channel caches, so the numbering
            // works on stored rows.
            var modelList = GetAllList(count, query, order);
            if (modelList != null && modelList.Count > 0)
            {
                long rightid = 0;
                long levelid = 0;
                // The walk starts from a null item at level 0 with left 0, so top-level channels
                // get Leveled 1, and the first of them gets LeftId 1.
                List<Models.Channel> resultModelList = Reset(null, levelid, leftid, out rightid, ref modelList);
                if (resultModelList != null && resultModelList.Count > 0)
                {
                    if (!ChannelServices.UpdateList(resultModelList))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Depth-first numbering. On entry, rightid is leftid + 1, the next free number. Each child
        /// is numbered recursively from there and hands back the next free number through rightid.
        /// The item then takes (leftid, rightid), and rightid is advanced once more for the caller.
        /// Example: with A (child C) and a sibling B, C gets (2,3), A gets (1,4) and B gets (5,6).
        /// </summary>
        private static List<Models.Channel> Reset(Models.Channel item, long levelid, long leftid, out long rightid, ref IList<Models.Channel> tlist)
        {
            List<Models.Channel> resultModelList = new List<Models.Channel>();

            rightid = leftid + 1;
            long Id = 0;
            if (item != null)
            {
                Id = item.ID;
            }

            if (tlist != null)
            {
                // Children are selected by ParentId in list order, which follows the query order,
                // so siblings are numbered by Pid. ToArray takes a snapshot because the recursion
                // removes items from tlist. A channel whose parent is not in the list is never
                // reached and keeps its old numbers.
                var models = tlist.Where(s => s.ParentId == Id).ToArray();
                if (models != null && models.Count() > 0)
                {
                    foreach (var model in models)
                    {
                        resultModelList.AddRange(Reset(model, levelid + 1, rightid, out rightid, ref tlist));
                    }
                }
            }

            if (item != null)
            {
                // Removing each visited item shrinks tlist, so later Where scans get shorter.
                tlist.Remove(item);
                // Count is derived from the span, because each descendant takes two numbers. For
                // example, (10 - 1 - 1) / 2 = 4 descendants, and a leaf at (2,3) gives 0. Only
                // changed rows are collected, keeping the write batch small.
                if (item.LeftId != leftid || item.RightId != rightid || item.Leveled != levelid)
                {
                    item.LeftId = leftid;
                    item.RightId = rightid;
                    item.Leveled = levelid;
                    item.Count = (item.RightId - item.LeftId - 1) / 2;
                    resultModelList.Add(item);
                }
            }
            rightid = rightid + 1;
            return resultModelList;
        }
        /// <summary>
        /// Returns the breadcrumb path from the top-level ancestor down to id, root first, by
        /// following ParentId through the per-id cache. For example, C under A gives [A, C]. A
        /// channel that is not found ends the walk, so an unknown id caches an empty list. The
        /// result is cached under the starting id because id is overwritten while climbing.
        /// </summary>
        public static IList<Models.Channel> GetPathList(long id)
        {
            long startId = id;
            var list = CacheHelper.Get(Command + "_GetPathList_" + id) as IList<Models.Channel>;
            if (list == null)
            {
                list = new List<Models.Channel>();
                do
                {
                    Models.Channel model = GetModelbyCacheId(id);
                    if (model != null)
                    {
                        list.Insert(0, model);
                        id = model.ParentId;
                    }
                    else
                    {
                        id = 0;
                    }
                }
                while (id != 0);
                CacheHelper.Set(Command + "_GetPathList_" + startId, list);
                return list;
            }
            return list;
        }

 
        /// <summary>
        /// Returns a site's channels in Pid order, or channels of all sites when webId is 0 or
        /// less. The result is cached only when the data service returns a list.
        /// </summary>
        public static IList<Models.Channel> GetWebAllList(long webId)
        {
            var list = CacheHelper.Get(Command + "_GetWebAllList_" + webId) as IList<Models.Channel>;
            if (list == null)
            {
                var linqWhere = MyExtensions.True<Models.Channel>();
                if (webId > 0)
                {
                    linqWhere = linqWhere.And(m => m.WebInfoId == webId);
                }
                list = GetAllList(0, linqWhere, m => m.Pid);
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetWebAllList_" + webId, list);
                }
                return list;
            }
            return list;
        }
        /// <summary>
        /// Returns the ids of channels with the given type across all sites. It is not cached, so
        /// each call queries the store.
        /// </summary>
        public static IList<long> GetChannelByType(long channelTypeId)
        {
            List<long> list = new List<long>();

            IList<Models.Channel> data = GetAllList(0, (li => li.WebInfoChannelTypeId == channelTypeId));
            if (data != null)
            {
                foreach (var li in data)
                {
                    list.Add(li.ID);
                }
            }
            return list;
        }

        #region MySystemClass
        /// <summary>
        /// Reads straight from the data service. The write paths use it to check ownership and
        /// nested-set numbers against the stored row.
        /// </summary>
        public static Models.Channel GetModelbyId(long ID)
        {

            return ChannelServices.GetModelbyId(ID);
        }

        /// <summary>
        /// Pass-through overloads onto the shared data service, for paged queries or count-limited
        /// ones with one or several order expressions.
        /// </summary>
        public static IList<Models.Channel> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Models.Channel, object>> linqOrder = null, Boolean isDesc = false, Expression<Func<Models.Channel, Boolean>> linqWhere = null)
        {
            return MySystemDataServiceBase<Models.Channel>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        public static IList<Models.Channel> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Models.Channel, object>>, Boolean> linqOrder, Expression<Func<Models.Channel, Boolean>> linqWhere = null)
        {
            return MySystemDataServiceBase<Models.Channel>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        public static IList<Models.Channel> GetAllList(int count = 0, Expression<Func<Models.Channel, Boolean>> linqWhere = null, Expression<Func<Models.Channel, object>> linqOrder = null, Boolean isDesc = false)
        {
            return MySystemDataServiceBase<Models.Channel>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        public static IList<Models.Channel> GetAllList(int count, Expression<Func<Models.Channel, Boolean>> linqWhere, Dictionary<Expression<Func<Models.Channel, object>>, Boolean> linqOrder)
        {
            return MySystemDataServiceBase<Models.Channel>.GetAllList(count, linqWhere, linqOrder);
        }
        #endregion 基本方法

        /// <summary>
        /// Returns the first channel, in any site and ordered by ID, whose title equals title
        /// exactly, or null.
        /// </summary>
        public static Models.Channel GetModelbyTitle(string title)
        {
            var list = GetAllList(1, (model => model.Title == title), (model => model.ID));
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns enabled, typed channels from all sites whose Url equals url exactly, ordered by
        /// Pid.
        /// </summary>
        public static IList<Models.Channel> GetModelbyUrlNotLink(string url)
        {
            return GetAllList(0, (model => model.Url == url && model.WebInfoChannelTypeId > 0 && model.Status == true), (model => model.Pid));
        }



        /// <summary>
        /// Per-id read-through cache. A found model stays under "Channel_Cache_" plus the id until
        /// RemoveCache clears the prefix. A miss is not cached, so repeated misses each reach the
        /// store.
        /// </summary>
        public static Models.Channel GetModelbyCacheId(long id)
        {
            Models.Channel model = CacheHelper.Get(Command + "_Cache_" + id) as Models.Channel;
            if (model == null)
            {
                model = GetModelbyId(id);
                if (model != null)
                {
                    CacheHelper.Set(Command + "_Cache_" + id, model);
                }
            }
            return model;
        }
        /// <summary>
        /// Returns the channel's title, or an empty string when the channel is not found.
        /// </summary>
        public static string GetChannelTitle(long id)
        {
            var model = GetModelbyCacheId(id);
            if (model != null)
            {
                return model.Title;
            }
            return "";
        }
        public static Models.Channel GetModelForTopOne(long id)
        {
            return GetModelForTopOne(GetModelbyCacheId(id));
        }
        /// <summary>
        /// Climbs ParentId links recursively and returns the first channel with ParentId 0. A link
        /// to a channel that is not found yields null.
        /// </summary>
        public static Models.Channel GetModelForTopOne(Models.Channel dictionaryChannel)
        {
            if (dictionaryChannel == null)
            {
                return null;
            }
            else
            {
                if (dictionaryChannel.ParentId == 0)
                {
                    return dictionaryChannel;
                }
                else
                {
                    return GetModelForTopOne(GetModelbyCacheId(dictionaryChannel.ParentId));
                }
            }

        }
        /// <summary>
        /// Counts the direct children of lid across all sites by querying. This differs from the
        /// nested-set Count, which covers all descendants.
        /// </summary>
        public static long GetCountByLid(long lid)
        {
            return GetCount(li => li.ParentId == lid);
        }
        /// <summary>
        /// Returns the highest Pid among the direct children of lid by reading one row in
        /// descending Pid order, or 0 when lid has no children.
        /// </summary>
        public static long GetMaxPid(long lid)
        {
            var list = GetAllList(1, (model => model.ParentId == lid), (m => m.Pid), true);
            if (list != null && list.Count > 0)
            {
                return list[0].Pid;
            }
            else
            {
                return 0;
            }
        }
        public static long GetCount(Expression<Func<Models.Channel, Boolean>> linqWhere = null)
        {
            return MySystemDataServiceBase<Models.Channel>.GetCount(linqWhere);
        }



        /// <summary>
        /// Returns the channel's Url, or an empty string when the channel is not found.
        /// </summary>
        public static string GetChannelUrl(long id)
        {
            var model = GetModelbyCacheId(id);
            if (model != null)
            {
                return model.Url;
            }
            return "";
        }
        /// <summary>
        /// Returns the channel's ChildUrl, or an empty string when the channel is not found.
        /// </summary>
        public static string GetChannelChildUrl(long id)
        {
            var model = GetModelbyCacheId(id);
            if (model != null)
            {
                return model.ChildUrl;
            }
            return "";
        }
  

        /// <summary>
        /// Maps each enabled channel whose type is in webTypeIdList to its type and site, across
        /// all sites. The cache key embeds the JSON text of the list, so the same ids in another
        /// order get a separate entry. A null list is treated as empty, and the membership filter
        /// then matches no channel. Entries last 365 days unless RemoveCache clears them first.
        /// </summary>
        public static Dictionary<long, (long WebInfoChannelTypeId, long WebInfoId)> GetWebInfoChannelTypeList(List<long> webTypeIdList)
        {
            if (webTypeIdList == null)
            {
                webTypeIdList = new List<long>();
            }
            Dictionary<long, (long WebInfoChannelTypeId, long WebInfoId)> list = CacheHelper.Get(Command + "_GetWebInfoChannelTypeList_" + JsonHelper.ToJsonString(webTypeIdList)) as Dictionary<long, (long WebInfoChannelTypeId, long WebInfoId)>;
            if (list == null)
            {
                var linqWhere = MyExtensions.True<Models.Channel>();
                if (webTypeIdList != null)
                {
                    linqWhere = linqWhere.And(li => webTypeIdList.Contains(li.WebInfoChannelTypeId));
                }
                linqWhere = linqWhere.And(li => li.Status);
                list = new Dictionary<long, (long WebInfoChannelTypeId, long WebInfoId)>();
                var data = GetAllList(0, linqWhere, m => m.Pid);
                if (data != null)
                {
                    foreach (var li in data)
                    {
                        list.Add(li.ID, (li.WebInfoChannelTypeId, li.WebInfoId));
                    }
                }
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetWebInfoChannelTypeList_" + JsonHelper.ToJsonString(webTypeIdList), list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;
        }

        /// <summary>
        /// Returns the direct children of lid as an id-to-title map, with the same filters as
        /// GetOneAllList and its own cache key.
        /// </summary>
        public static Dictionary<long, string> GetOneChildIDList(long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            if (noList == null)
            {
                noList = new List<long>();
            }
            // The key joins webId, lid, the JSON text of noList and both flags. Any change in
            // noList or a flag therefore creates a separate entry.
            Dictionary<long, string> list = CacheHelper.Get(Command + "_GetOneChildIDList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus) as Dictionary<long, string>;
            if (list == null)
            {
                var linqWhere = MyExtensions.True<Models.Channel>();
                if (webId > 0)
                {
                    linqWhere = linqWhere.And(li => li.WebInfoId == webId);
                }
                linqWhere = linqWhere.And(li => li.ParentId == lid && !noList.Contains(li.ID));
                if (isMustDisplay)
                {
                    linqWhere = linqWhere.And(li => li.IsDisplay == true);
                }
                if (isMustStatus)
                {
                    linqWhere = linqWhere.And(li => li.Status == true);
                }
                list = new Dictionary<long, string>();
                IList<Models.Channel> data = GetAllList(0, linqWhere, m => m.Pid);
                if (data != null)
                {
                    foreach (var li in data)
                    {
                        list.Add(li.ID, li.Title);
                    }
                }
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetOneChildIDList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus, list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;

        }
        /// <summary>
        /// Core one-level query behind the tree, menu and dropdown readers. It returns the direct
        /// children of lid in Pid order, limited to one site when webId is above 0, with the ids in
        /// noList excluded and optional IsDisplay and Status filters. Results are cached for 365
        /// days under a key built from all arguments, and RemoveCache drops them. lid 0 returns the
        /// top-level channels.
        /// </summary>
        public static IList<Models.Channel> GetOneAllList(long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            if (noList == null)
            {
                noList = new List<long>();
            }
            var list = CacheHelper.Get(Command + "_OneAllList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus) as IList<Models.Channel>;
            if (list == null)
            {
                var linqWhere = MyExtensions.True<Models.Channel>();
                if (webId > 0)
                {
                    linqWhere = linqWhere.And(li => li.WebInfoId == webId);
                }
                linqWhere = linqWhere.And(li => li.ParentId == lid && !noList.Contains(li.ID));
                if (isMustDisplay)
                {
                    linqWhere = linqWhere.And(li => li.IsDisplay == true);
                }
                if (isMustStatus)
                {
                    linqWhere = linqWhere.And(li => li.Status == true);
                }
                list = GetAllList(0, linqWhere, m => m.Pid);
                if (list != null)
                {
                    CacheHelper.Set(Command + "_OneAllList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus, list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;
        }

        /// <summary>
        /// Same as GetOneAllList, except that isMustDisplay filters on IsFooterDisplay, so header
        /// and footer menus can show different channels. It uses its own cache key.
        /// </summary>
        public static IList<Models.Channel> GetOneFooterAllList(long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            if (noList == null)
            {
                noList = new List<long>();
            }
            var list = CacheHelper.Get(Command + "_GetOneFooterAllList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus) as IList<Models.Channel>;
            if (list == null)
            {
                var linqWhere = MyExtensions.True<Models.Channel>();
                if (webId > 0)
                {
                    linqWhere = linqWhere.And(li => li.WebInfoId == webId);
                }
                linqWhere = linqWhere.And(li => li.ParentId == lid && !noList.Contains(li.ID));
                if (isMustDisplay)
                {
                    linqWhere = linqWhere.And(li => li.IsFooterDisplay == true);
                }
                if (isMustStatus)
                {
                    linqWhere = linqWhere.And(li => li.Status == true);
                }
                list = GetAllList(0, linqWhere, m => m.Pid);
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetOneFooterAllList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus, list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;
        }
        /// <summary>
        /// Flattens the subtree below lid in pre-order: each channel is followed immediately by its
        /// own descendants. With A (children C, D) and B, the result is A, C, D, B. Channels with
        /// Count 0 are not recursed into, which relies on Reset having kept Count current. The
        /// optional list argument lets a caller supply the collection to append to.
        /// </summary>
        public static IList<Models.Channel> GetAllChildList(long webId = 0, long lid = 0, IList<long> noList = null, Boolean isMustDisplay = false, Boolean isMustStatus = false, IList<Models.Channel> list = null)
        {
            if (list == null)
            {
                list = new List<Models.Channel>();
            }
            if (noList == null)
            {
                noList = new List<long>();
            }
            var data = GetOneAllList(webId, lid, noList, isMustDisplay, isMustStatus);
            if (data != null)
            {
                foreach (var li in data)
                {
                    list.Add(li);
                    if (li.Count > 0)
                    {
                        list.Lanravia_AddRange(GetAllChildList(webId, li.ID, noList, isMustDisplay, isMustStatus));
                    }
                }
            }
            return list;

        }

        /// <summary>
        /// Same walk as GetAllChildList, but it returns nested ChannelMenu nodes. SubChild is set
        /// only for channels with descendants, so leaves keep its default value.
        /// </summary>
        public static List<ChannelMenu> GetAllChildMenuList(long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            List<ChannelMenu> list = new List<ChannelMenu>();
            if (noList == null)
            {
                noList = new List<long>();
            }
            var data = GetOneAllList(webId, lid, noList, isMustDisplay, isMustStatus);
            if (data != null)
            {
                foreach (var li in data)
                {
                    ChannelMenu channelMenu = new ChannelMenu() { Channel = li };
                    if (li.Count > 0)
                    {
                        channelMenu.SubChild = GetAllChildMenuList(webId, li.ID, noList, isMustDisplay, isMustStatus);
                    }
                    list.Add(channelMenu);
                }
            }
            return list;

        }

        /// <summary>
        /// Footer version of GetAllChildList, built on GetOneFooterAllList, so IsFooterDisplay
        /// drives the display filter.
        /// </summary>
        public static IList<Models.Channel> GetAllFooterChildList(long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false, IList<Models.Channel> list = null)
        {
            if (list == null)
            {
                list = new List<Models.Channel>();
            }
            if (noList == null)
            {
                noList = new List<long>();
            }
            var data = GetOneFooterAllList(webId, lid, noList, isMustDisplay, isMustStatus);
            if (data != null)
            {
                foreach (var li in data)
                {
                    list.Add(li);
                    if (li.Count > 0)
                    {
                        list.Lanravia_AddRange(GetAllFooterChildList(webId, li.ID, noList, isMustDisplay, isMustStatus));
                    }
                }
            }
            return list;

        }

        /// <summary>
        /// Footer version of GetAllChildMenuList, built on GetOneFooterAllList.
        /// </summary>
        public static List<ChannelMenu> GetAllFooterChildMenuList(long webId, long lid, IList<long> noList, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            List<ChannelMenu> list = new List<ChannelMenu>();
            if (noList == null)
            {
                noList = new List<long>();
            }
            var data = GetOneFooterAllList(webId, lid, noList, isMustDisplay, isMustStatus);
            if (data != null)
            {
                foreach (var li in data)
                {
                    ChannelMenu channelMenu = new ChannelMenu() { Channel = li };
                    if (li.Count > 0)
                    {
                        channelMenu.SubChild = GetAllFooterChildMenuList(webId, li.ID, noList, isMustDisplay, isMustStatus);
                    }
                    list.Add(channelMenu);
                }
            }
            return list;

        }

        /// <summary>
        /// Returns a cached id-to-title map of the subtree below lid, filled from GetAllChildList
        /// with the same filters.
        /// </summary>
        public static Dictionary<long, string> GetAllChildIDList(long webId, long lid = 0, IList<long> noList = null, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {

            if (noList == null)
            {
                noList = new List<long>();
            }
            Dictionary<long, string> list = CacheHelper.Get(Command + "_GetAllChildIDList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus) as Dictionary<long, string>;
            if (list == null)
            {
                list = new Dictionary<long, string>();
                IList<Models.Channel> data = GetAllChildList(webId, lid, noList, isMustDisplay, isMustStatus, null);
                if (data != null)
                {
                    foreach (var li in data)
                    {
                        list.Add(li.ID, li.Title);
                    }
                }
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetAllChildIDList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus, list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;
        }
        /// <summary>
        /// Returns a cached map from each channel id in the subtree below lid to its ChildUrl.
        /// </summary>
        public static Dictionary<long, string> GetAllChildIDUrlList(long webId = 0, long lid = 0, IList<long> noList = null, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {

            if (noList == null)
            {
                noList = new List<long>();
            }
            Dictionary<long, string> list = CacheHelper.Get(Command + "_GetAllChildIDUrlList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus) as Dictionary<long, string>;
            if (list == null)
            {
                list = new Dictionary<long, string>();
                IList<Models.Channel> data = GetAllChildList(webId, lid, noList, isMustDisplay, isMustStatus, null);
                if (data != null)
                {
                    foreach (var li in data)
                    {
                        list.Add(li.ID, li.ChildUrl);
                    }
                }
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetAllChildIDUrlList_" + webId + "_" + lid + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus, list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;

        }

        /// <summary>
        /// Returns a cached id-to-model map of the channels of one type in one site. A webId or
        /// channelTypeId of 0 or less removes that filter, so (0, 0) returns each channel not in
        /// noList.
        /// </summary>
        public static Dictionary<long, Models.Channel> GetAllIDTitleByType(long webId, long channelTypeId, IList<long> noList = null, Boolean isMustDisplay = false, Boolean isMustStatus = false)
        {
            if (noList == null)
            {
                noList = new List<long>();
            }
            Dictionary<long, Models.Channel> list = CacheHelper.Get(Command + "_GetAllIDTitleByType_" + webId + "_" + channelTypeId + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus) as Dictionary<long, Models.Channel>;
            if (list == null)
            {
                var linqWhere = MyExtensions.True<Models.Channel>();

                if (webId > 0)
                {
                    linqWhere = linqWhere.And(li => li.WebInfoId == webId);
                }
                if (channelTypeId > 0)
                {
                    linqWhere = linqWhere.And(li => li.WebInfoChannelTypeId == channelTypeId);
                }
                linqWhere = linqWhere.And(li => !noList.Contains(li.ID));
                if (isMustDisplay)
                {
                    linqWhere = linqWhere.And(li => li.IsDisplay == true);
                }
                if (isMustStatus)
                {
                    linqWhere = linqWhere.And(li => li.Status == true);
                }
                list = new Dictionary<long, Models.Channel>();
                IList<Models.Channel> data = GetAllList(0, linqWhere, m => m.Pid);
                if (data != null)
                {
                    foreach (var li in data)
                    {
                        list.Add(li.ID, li);
                    }
                }
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetAllIDTitleByType_" + webId + "_" + channelTypeId + "_" + JsonHelper.ToJsonString(noList) + isMustDisplay + "_" + isMustStatus, list, new TimeSpan(365, 0, 0, 0));
                }
                return list;
            }
            return list;
        }
        /// <summary>
        /// Returns a cached id-to-ChannelCode map for the channels of all sites, ordered by LeftId.
        /// LeftId restarts in each site, so channels of different sites interleave. An empty result
        /// is not cached, so the query repeats until channels exist.
        /// </summary>
        public static Dictionary<long, string> GetChannelCodeList()
        {
            Dictionary<long, string> list = CacheHelper.Get(Command + "_GetChannelCodeList_") as Dictionary<long, string>;
            if (list == null)
            {
                list = new Dictionary<long, string>();
                IList<Models.Channel> data = GetAllList(0, linqOrder: m => m.LeftId);
                if (data != null && data.Count > 0)
                {
                    foreach (var li in data)
                    {
                        list.Add(li.ID, li.ChannelCode);
                    }
                    CacheHelper.Set(Command + "_GetChannelCodeList_", list);
                }
            }
            return list;
        }

        /// <summary>
        /// Reverse lookup from ChannelCode to channel across sites. When two channels share a code,
        /// the one later in LeftId order overwrites the earlier. Codes default to the title on
        /// insert, so equal titles share a code.
        /// </summary>
        public static Dictionary<string, Models.Channel> GetChannelCodeChannelList()
        {
            Dictionary<string, Models.Channel> list = CacheHelper.Get(Command + "_GetChannelCodeList_ChannelCn_") as Dictionary<string, Models.Channel>;
            if (list == null)
            {
                list = new Dictionary<string, Models.Channel>();
                IList<Models.Channel> data = GetAllList(0, linqOrder: m => m.LeftId);
                if (data != null && data.Count > 0)
                {
                    foreach (var li in data)
                    {
                        list[li.ChannelCode] = (li);
                    }
                    CacheHelper.Set(Command + "_GetChannelCodeList_ChannelCn_", list);
                }
            }
            return list;
        }



        /// <summary>
        /// Admin grid for the channels under one channel type. The local Command "ChannelSub"
        /// shadows the class property, so URLs and permission names carry that prefix and the type
        /// id. For example, type 7 gives permission "ChannelSubEdit_7" and edit link
        /// "ChannelSubEdit/7?id={id}". The parent filter uses GetChannelChosenDisable, so only
        /// channels of this type can be picked.
        /// </summary>
        public static FlexiGrid GetSubGrid(long webId, long webInfoChannelTypeId)
        {
            string Command = "ChannelSub";
            WebInfo webInfo = WebInfoManager.GetModelbyCacheId(webId);
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);
            // Subtree map of the whole site, used to show each row's parent title by id.
            var channelList = GetAllChildIDList(webId, 0, null);
            var channelTypeList = WebInfoChannelTypeManager.GetDictionaryList(realWebId);
            var targetList = ChannelTypeManager.GetTargetList();

            var displayList = GetDisplayDictionary();

            var statusList = ChannelManager.GetStatusDictionary();
            var grid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List/" + webInfoChannelTypeId).SetUsePager(false)
            .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<Models.Channel>(m => m.ID), false, "left", 50, false, false))
             .AddGridColumn(new GridColumn("上级栏目", "ParentId", GridServiceFun.Creat<Models.Channel>(m => channelList.GetStringValue(m.ParentId)), false, "left", 150, false, false))
            .AddGridColumn(new GridColumn("名称", "Title", GridServiceFun.Creat<Models.Channel>(m => m.Title), false, "left", 200, false, false))
            .AddGridColumn(new GridColumn("副标题", "TitleSub", GridServiceFun.Creat<Models.Channel>(m => m.TitleSub), false, "left", 150, false, false))
             .AddGridColumn(new GridColumn("图标", "Icon", GridServiceFun.Creat<Models.Channel>(m => LinkHelper.GetImage("followtips", m.Icon, m.IconCurrent, 56, 16)), false, "center", 60, false, false))
            .AddGridColumn(new GridColumn("Banner", "Banner", GridServiceFun.Creat<Models.Channel>(m =>
            {
                IList<ImageTextListModel> modelList = UIContextBase.UploaderImageText.GetListValue(m.Banner);
                if (modelList != null && modelList.Count > 0)
                {
                    return LinkHelper.GetImage("followtips", modelList[0].Image, "", 56, 16);
                }
                return LinkHelper.GetImage("followtips", m.Banner, "", 56, 16);
            }), false, "center", 70, false, false))
            .AddGridColumn(new GridColumn("栏目类型", "WebInfoChannelTypeId", GridServiceFun.Creat<Models.Channel>(m => channelTypeList.Lanravia_GetOrDefault(m.WebInfoChannelTypeId, "")), false, "left", 100, false, false))
                .AddGridColumn(new GridColumn("地址", "Url", GridServiceFun.Creat<Models.Channel>(m => LinkHelper.GetLink(m.Url, CommonMvc.GetWebUrl( webInfo, "", m.Url), "_blank", "", "")), false, "left", 120, false, false))
            .AddGridColumn(new GridColumn("权重", "ChannelWeight", GridServiceFun.Creat<Models.Channel>(m => m.ChannelWeight), false, "left", 50, false, false))
                    .AddGridColumn(new GridColumn("子信息地址", "ChildUrl", GridServiceFun.Creat<Models.Channel>(m => m.ChildUrl), false, "left", 150, false, false))
            .AddGridColumn(new GridColumn("权重", "ChildWeight", GridServiceFun.Creat<Models.Channel>(m => m.ChildWeight), false, "left", 50, false, false))
            .AddGridColumn(new GridColumn("排序", "Pid", GridServiceFun.Creat<Models.Channel>(m => m.Pid), false, "left", 50, false, false))
             .AddGridColumn(new GridColumn("导航", "IsDisplay", GridServiceFun.Creat<Models.Channel>(m => displayList.Lanravia_GetOrDefault(m.IsDisplay.ToString(), "")), false, "center", 50, false, false))
            .AddGridColumn(new GridColumn("底部导航", "IsFooterDisplay", GridServiceFun.Creat<Models.Channel>(m => displayList.Lanravia_GetOrDefault(m.IsFooterDisplay.ToString(), "")), false, "center", 70, false, false))
                            .AddGridColumn(new GridColumn("状态", "Status", GridServiceFun.Creat<Models.Channel>(m => statusList.Lanravia_GetOrDefault(m.Status.ToString(), "")), false, "center",80, false, false));

            AuthorizeIdentity<Models.PermissionsAdmin> adminOp = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            if (adminOp != null && adminOp.UserModel != null)
            {
                if (AdminHelper.CheckMenus(adminOp.UserModel, Command + "Edit_" + webInfoChannelTypeId).success)
                {
                    grid.AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.超链接, "修改", "Edit_ID", GridServiceFun.Creat<Models.Channel>(m => m.ID), "edit", Command + "Edit/" + webInfoChannelTypeId + "?id={id}", "", false, "center", 60, false, false));
                }

                if (AdminHelper.CheckMenus(adminOp.UserModel, Command + "Add_" + webInfoChannelTypeId).success)
                {
                    grid.AddGridButton(new GridButton("Article_Manager", GridButtonType.超链接, "Add", "添加", Command + "Add/" + webInfoChannelTypeId, "add", " "));
                }

                if (AdminHelper.CheckMenus(adminOp.UserModel, Command + "Delete_" + webInfoChannelTypeId).success)
                {
                    grid.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.AjaxTwo, "Delete", "删除", Command + "Delete/" + webInfoChannelTypeId, "delete", " "));
                }
            }
            grid.AddGridSearch(new GridSearch(DoNetControl.单选下拉框, false, "ParentId", "请选择分类", "", 0, GetChannelChosenDisable(webId, webInfoChannelTypeId)))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Title", "标题", "", 100))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉框, true, "IsDisplay", "请选择导航显示", "", 0, GetDisplayDictionary()))
                .AddGridSearch(new GridSearch(DoNetControl.单选下拉框, true, "Status", "请选择状态", "", 0, GetStatusDictionary()))
                ;
            return grid;
        }

        #region 添加修改
        /// <summary>
        /// Forwards to GetSubCacheGetFormValidator with the arguments reordered; groupName defaults
        /// to "1" and noId to empty.
        /// </summary>
        public static FormValidator GetSubFormValidator(Boolean isInsert, long webId, long webInfoChannelTypeId, string groupName = "1", string noId = "")
        {
            return GetSubCacheGetFormValidator(isInsert, webId, webInfoChannelTypeId, noId, groupName);
        }
        /// <summary>
        /// Builds, or returns from cache, the form for channels of one type, using that type's
        /// config list. A {WebInfoChannelTypeId} token in each Param is also replaced. When the
        /// type has no configs, the general form from GetCacheGetFormValidator is returned instead
        /// and is not stored under the sub key, so the type's config list is checked again on the
        /// next call. The sync field here uses the popup selector control.
        /// </summary>
        public static FormValidator GetSubCacheGetFormValidator(Boolean isInsert, long webId, long webInfoChannelTypeId, string noId, string groupName)
        {
            long realWebId = WebInfoManager.GetRealChannelTypeWebId(webId);
            var resultModel = (CacheHelper.Get(ChannelConfigManager.Command + "_GetSubCacheGetFormValidator_" + isInsert.ToString() + "_" + webId + "_" + noId + "_" + groupName + "_" + webInfoChannelTypeId) as FormValidator);
            if (resultModel == null)
            {

                resultModel = UIContextBase.SimpleFormValidator("基本信息", "ChannelGetSubCacheGetFormValidator_" + webInfoChannelTypeId).SetGroup(groupName);

                IList<ChannelConfig> configList = ChannelConfigManager.GetCacheList(webInfoChannelTypeId);
                if (configList != null && configList.Count > 0)
                {
                    foreach (ChannelConfig li in configList)
                    {
                        resultModel.AddFormValidatorItem((op) =>
                        {
                            string onShow = string.IsNullOrWhiteSpace(li.OnShow) ? li.Title + "是必填项" : li.OnShow;
                            op.Creat(li.Title, li.Name, li.DoNetControl).SetDefaultValue(li.DefaultValue).SetParam((li.Param ?? "").Replace("{realWebId}", realWebId + "").Replace("{webId}", webId + "").Replace("{noId}", "\"" + noId + "\"").Replace("{WebInfoChannelTypeId}", webInfoChannelTypeId + "")).SetDisable(li.IsDisabled).SetDisplay(li.IsDisplay).SetOnShow(onShow, onShow, (li.IsRequired ? onShow : "")).SetInputValidator(new InputValidator(li.FormValidType, (li.MinLength ?? ""), (li.MaxLength ?? ""), (string.IsNullOrWhiteSpace(li.LengthError) ? li.OnShow : li.LengthError)));
                            if (li.ValidList != RegexEnum.无)
                            {
                                op.SetRegexValidator(new RegexValidator(new RegexEnum[] { li.ValidList }, li.ValidError));
                            }
                        });

                    }

                    if (isInsert)
                    {
                        IList<WebInfo> webInfoLanguageList = WebInfoManager.GetAllListbyCacheSyncAddId(0, webId);
                        if (webInfoLanguageList != null && webInfoLanguageList.Any())
                        {
                            resultModel.InsertFormValidatorItem(1, op =>
                            {
                                op
                                .Creat("同步添加到", "SyncAddChannelId", Lanravia.Enum.DoNetControl.弹窗选择框)
                                .SetDefaultValue("")
                                .SetParam(GetSyncAddChannelList(webId, ""))
                                .SetOnShow("请选择同步添加到的分类", "请选择同步添加到的分类", "请选择同步添加到的分类")
                                .SetInputValidator(new InputValidator(FormValidType.数值类型, "1", int.MaxValue + "", "请选择同步添加到的分类"));
                            });
                        }
                    }
                    CacheHelper.Set(ChannelConfigManager.Command + "_GetSubCacheGetFormValidator_" + isInsert.ToString() + "_" + webId + "_" + noId + "_" + groupName + "_" + webInfoChannelTypeId, resultModel);

                }
                else
                {
                    return GetCacheGetFormValidator(isInsert, webId, noId, groupName);
                }
            }
            return resultModel;
        }
        #endregion

        public static ResultModel InsertSub(Models.Channel model, long parentWebInfoChannelTypeId)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (model == null)
            {
                resultModel.Set(false, 1000, "获取信息失败！");
            }
            else
            {


                // Validation and field copying use the form of parentWebInfoChannelTypeId. Apart
                // from that, the steps and result codes follow Insert, including the negative-site
                // and positive-channel sync rules.
                resultModel = GetSubFormValidator(true, model.WebInfoId, parentWebInfoChannelTypeId, "1", "").Check(model);
                if (resultModel.success)
                {

                    resultModel.Set(Command);
                    if (model.SyncAddChannelId == null || model.SyncAddChannelId == 0)
                    {
                        model.AddTime = TimeHelper.Now;
                        model.AddIp = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIp = model.AddIp;
                        model.ChannelCode = model.Title;

                        model.ID = ChannelServices.Insert(model);
                        if (model.ID > 0)
                        {
                            if (model.Url.IndexOf("{channelId}") > -1)
                            {
                                model.Url = model.Url.Replace("{channelId}", model.ID + "");
                                ChannelServices.Update(model);
                            }
                            RemoveCache(model.WebInfoId);
                            var typeInfo = WebInfoChannelTypeManager.GetModelbyCacheId(model.WebInfoChannelTypeId);
                            RouteUpdate(model.WebInfoId, model.ID, typeInfo, model.Url, model.ChildUrl, model.IsPage);


                            resultModel.Set(true, 1002, "操作成功！", model);
                        }
                        else
                        {
                            resultModel.Set(false, 1003, "操作失败！");
                        }
                    }
                    else
                    {
                        long syncWebId = 0;
                        long syncParentId = 0;

                        if (model.SyncAddChannelId != null && model.SyncAddChannelId < 0)
                        {
                            syncWebId = 0 - (model.SyncAddChannelId ?? 0);
                            syncParentId = 0;

                            if (WebInfoManager.GetModelbyCacheId(syncWebId) == null)
                            {

                                resultModel.Set(false, 1005, "未找到要同步添加到的网站目录！", model);

                            }
                        }
                        else
                        {
                            var channelModel = GetModelbyCacheId(model.SyncAddChannelId ?? 0);
                            if (channelModel != null)
                            {
                                syncWebId = channelModel.WebInfoId;
                                syncParentId = channelModel.ID;
                            }
                            else
                            {

                                resultModel.Set(false, 1004, "未找到要同步添加到的栏目分类！", model);

                            }
                        }
                        if (resultModel.success)
                        {
                            Models.Channel modelcopy = new Models.Channel();
                            // The copy takes only the fields of the sub-type insert form before
                            // its site, parent and language texts are set.
                            UI.SetChangeValue(modelcopy, model, GetSubFormValidator(true, model.WebInfoId, parentWebInfoChannelTypeId, "1", "").GetFormValidatorItemArray());
                            modelcopy.WebInfoId = syncWebId;
                            modelcopy.ParentId = syncParentId;
                            var webLanguage = WebInfoManager.GetModelbyCacheId(syncWebId)?.Language ?? 0;
                            modelcopy.Title = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Title);
                            modelcopy.TitleSub = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.TitleSub);
                            modelcopy.SeoTitle = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.SeoTitle);
                            modelcopy.SeoKeywords = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.SeoKeywords);
                            modelcopy.SeoDescription = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.SeoDescription);
                            modelcopy.Banner = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Banner);
                            modelcopy.Profile = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Profile);
                            modelcopy.TopDes = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.TopDes);
                            modelcopy.Comment = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.Comment);
                            modelcopy.text1 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text1);
                            modelcopy.text2 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text2);
                            modelcopy.text3 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text3);
                            modelcopy.text4 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text4);
                            modelcopy.text5 = WebInfoManager.ConvertToLanguageString(webLanguage, modelcopy.text5);
 
                            resultModel = GetSubFormValidator(true, modelcopy.WebInfoId, parentWebInfoChannelTypeId, "1", "").Check(modelcopy);
                            if (resultModel.success)
                            {
                                resultModel.Set(Command);
                                model.AddTime = TimeHelper.Now;
                                model.AddIp = IPUrlHelper.GetIP();
                                model.LastTime = model.AddTime;
                                model.LastIp = model.AddIp;
                                model.ChannelCode = model.Title;
                                modelcopy.AddTime = TimeHelper.Now;
                                modelcopy.AddIp = IPUrlHelper.GetIP();
                                modelcopy.LastTime = modelcopy.AddTime;
                                modelcopy.LastIp = modelcopy.AddIp;
                                modelcopy.ChannelCode = modelcopy.Title;

                                // Both rows are written together. The placeholder pass, cache
                                // rebuild and route registration then run once for each row's
                                // site, with the type record resolved from the source channel.
                                if (ChannelServices.InsertList(new List<Models.Channel>() { model, modelcopy }))
                                {
                                    if (model.Url.IndexOf("{channelId}") > -1)
                                    {
                                        model.Url = model.Url.Replace("{channelId}", model.ID + "");
                                        ChannelServices.Update(model);
                                    }
                                    RemoveCache(model.WebInfoId);
                                    var typeInfo = WebInfoChannelTypeManager.GetModelbyCacheId(model.WebInfoChannelTypeId);
                                    RouteUpdate(model.WebInfoId, model.ID, typeInfo, model.Url, model.ChildUrl, model.IsPage);

                                    if (modelcopy.Url.IndexOf("{channelId}") > -1)
                                    {
                                        modelcopy.Url = modelcopy.Url.Replace("{channelId}", modelcopy.ID + "");
                                        ChannelServices.Update(modelcopy);
                                    }
                                    RemoveCache(modelcopy.WebInfoId);

                                    RouteUpdate(modelcopy.WebInfoId, modelcopy.ID, typeInfo, modelcopy.Url, modelcopy.ChildUrl, modelcopy.IsPage);

                                    resultModel.Set(true, 1002, "操作成功！", model);
                                }
                                else
                                {
                                    resultModel.Set(false, 1003, "操作失败！");
                                }
                            }
                        }
                    }

                }
            }
            return resultModel;
        }

        /// <summary>
        /// Update counterpart for sub-type channels. The new parent must resolve to a channel whose
        /// type equals parentWebInfoChannelTypeId; otherwise code 2101 is returned. A ParentId that
        /// resolves to no channel is also refused with 2101. A move into the channel's own subtree
        /// gives 2001, as in Update.
        /// </summary>
        public static ResultModel UpdateSub(Models.Channel model, long webId, long parentWebInfoChannelTypeId)
        {
            ResultModel resultModel = new ResultModel(Command);
            Models.Channel modelDb = GetModelbyId(model.ID);
            if (model == null || modelDb == null || modelDb.WebInfoId != webId)
            {
                resultModel.Set(false, 2000, "获取信息失败！");
            }
            else
            {
                resultModel = GetSubFormValidator(false, modelDb.WebInfoId, parentWebInfoChannelTypeId, "1", modelDb.ID + "").Check(model);
                if (resultModel.success)
                {
                    resultModel.Set(Command);

                    Models.Channel newPModelDb = GetModelbyCacheId(model.ParentId);
                    if (newPModelDb != null)
                    {
                        if (newPModelDb.LeftId >= modelDb.LeftId && newPModelDb.RightId <= modelDb.RightId)
                        {
                            resultModel.Set(false, 2001, "分类不可以转移到自身或子分类下！");
                            return resultModel;
                        }
                        else if (parentWebInfoChannelTypeId != newPModelDb.WebInfoChannelTypeId)
                        {
                            resultModel.Set(false, 2101, "分类转移不符合当前规则！");
                            return resultModel;
                        }
                    }
                    else
                    {
                        resultModel.Set(false, 2101, "分类转移不符合当前规则！");
                        return resultModel;
                    }
                    // Fields are copied using the form for the new parent's type, which the checks
                    // above made equal to parentWebInfoChannelTypeId.
                    UI.SetChangeValue(modelDb, model, GetSubFormValidator(false, modelDb.WebInfoId, newPModelDb.WebInfoChannelTypeId, "1", modelDb.ID + "").GetFormValidatorItemArray());
                    modelDb.LastTime = TimeHelper.Now;
                    modelDb.LastIp = IPUrlHelper.GetIP();
                    modelDb.Url = (model.Url).Replace("{channelId}", model.ID + "");

                    if (string.IsNullOrWhiteSpace(modelDb.ChannelCode))
                    {
                        modelDb.ChannelCode = modelDb.Title;
                    }
                    if (ChannelServices.Update(modelDb))
                    {
                        RemoveCache(modelDb.WebInfoId);
                        ArticleManager.RemoveCache(modelDb.ID);
                        var typeInfo = WebInfoChannelTypeManager.GetModelbyCacheId(model.WebInfoChannelTypeId);

                        if (typeInfo != null)
                        {
                            RouteUpdate(modelDb.WebInfoId, modelDb.ID, typeInfo, modelDb.Url, modelDb.ChildUrl, modelDb.IsPage);
                        }
                        else
                        {
                            RouteDelete(modelDb.WebInfoId, modelDb.ID);
                        }

                        resultModel.Set(true, 2003, "操作成功！", modelDb);
                    }
                    else
                    {
                        resultModel.Set(false, 2004, "操作失败！");
                    }
                }

            }
            return resultModel;
        }
        /// <summary>
        /// Sub-type batch delete with the same leaf-only, all-or-nothing rules as DeleteList. When
        /// webInfoChannelTypeId is above 0, only channels whose parent has that type are
        /// considered. GetChannelByType searches across sites, but the WebInfoId condition still
        /// keeps the batch inside webId.
        /// </summary>
        public static ResultModel DeleteList(long webId, long webInfoChannelTypeId, IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                var linqWhere = MyExtensions.True<Models.Channel>();
                linqWhere = linqWhere.And(li => li.WebInfoId == webId && idlist.Contains(li.ID));
                if (webInfoChannelTypeId > 0)
                {
                    var typeIdList = GetChannelByType(webInfoChannelTypeId);
                    linqWhere = linqWhere.And(li => typeIdList.Contains(li.ParentId));
                }
                var list = GetAllList(0, linqWhere);
                if (list == null || list.Count == 0)
                {
                    resultModel.Set(false, 4001, "未找到您要删除的信息，该信息或许已被删除！");
                }
                else
                {
                    Boolean canDelete = true;

                    List<long> newIdList = new List<long>();
                    foreach (var x in list)
                    {
                        if (x.Count > 0)
                        {
                            canDelete = false;
                            break;
                        }
                        newIdList.Add(x.ID);
                    }
                    if (!canDelete)
                    {
                        resultModel.Set(false, 4002, "要删除的栏目不可以有子栏目，请先删除子栏目！");
                    }
                    else
                    {
                        if (ChannelServices.DeleteList(newIdList))
                        {
                            RemoveCache(webId);
                            foreach (var x in newIdList)
                            {
                                RouteDelete(webId, x);
                            }

                            resultModel.Set(true, 4003, "操作成功！");

                        }
                        else
                        {
                            resultModel.Set(false, 4004, "操作失败！");
                        }
                    }
                }
            }
            return resultModel;
        }




        #endregion
    }
}
