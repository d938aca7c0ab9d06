/*
 * Business layer for ArticleAbout records. It builds the admin grid and its search fields,
 * validates and writes records through ArticleAboutServices, keeps their order by sortTime, and
 * serves cached lists and neighbours to front-end pages. Reads go through the GetAllList
 * overloads, which pass filters and order pairs to the service. Writes go through Insert, Update,
 * DeletebyId, DeleteList, CopyList, MoveOrderBy and ResetOrder, and each one that succeeds calls
 * RemoveCache. Every cached reader builds its key from the Command prefix, so one successful write
 * clears all cached lists, dictionaries and the column map together.
 */
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using static Lanravia.UIContextBase;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Web;

namespace Lanravia.BLL
{
    /// <summary>
    /// 关于我们
    /// </summary>
    public class ArticleAboutManager
    {
        /// <summary>
        /// Shared prefix used four ways: in the admin route paths (List/, Edit/, Move/, Copy/ and
        /// others), in the permission names checked against the menus (Edit_, Add_ or Delete_ plus
        /// the type id), as the ResultModel tag, and at the start of every cache key. Changing it
        /// changes all four together.
        /// </summary>
        private static string Command = "ArticleAbout";

        /// <summary>
        /// 获取表格
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webTypeId"></param>
        /// <returns></returns>
        public static FlexiGrid GetGrid(long webId, long webTypeId)
        {
            // Both lookups run once per grid build. The channel column formatter below closes over
            // them, so each row does a dictionary lookup rather than a query.
            var channelList = ArticleManager.GetChannelList(webId);
            var web = WebInfoManager.GetModelbyCacheId(webId);
            // The grid pages through this type's List route. Each column takes a formatter
            // delegate that turns one ArticleAbout into the text of its cell.
            FlexiGrid modelgrid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List/" + webTypeId.ToString())
                .SetUsePager(true)

                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ArticleAbout>(delegate (Models.ArticleAbout m) { return m.ID; }), false, "left", 50, false, false, ""))

                .AddGridColumn(new GridColumn("分类", "channelId", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m)
                {
                    // A row whose channelId is not among this site's channels shows an empty cell
                    // rather than throwing.
                    var channelTitle = "";
                    if (channelList.ContainsKey(m.channelId))
                    {
                        var channel = channelList[m.channelId];
                        // The link target is built from the site record and the channel's Url, and
                        // it opens in a new window.
                        channelTitle = Lanravia.LinkHelper.GetLink(channel.Title, CommonMvc.GetWebUrl(web, "", channel.Url), "_blank");
                    }
                    return channelTitle;
                }), false, "center", 100, false, false, ""))
                .AddGridColumn(new GridColumn("名称", "title", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return m.title; }), false, "left", 200, false, false, ""))
                .AddGridColumn(new GridColumn("图片", "image", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return Lanravia.LinkHelper.GetImage("followtips", m.image, m.image, 56, 16); }), false, "center", 60, false, false, ""))
                .AddGridColumn(new GridColumn("状态", "isShow", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return m.isShow ? "" : "禁用"; }), false, "center", 50, false, false, ""))
                .AddGridColumn(new GridColumn("排序", "sortTime", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return Lanravia.TimeHelper.FormatTime(m.sortTime); }), false, "center", 120, false, false, ""));

            #region 操作
            // The current admin principal may be absent. Each permission block checks it and its
            // UserModel for null first, so without a logged-in admin the grid still gets its
            // columns and search fields but no buttons.
            var modelAuthorizeIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // The move buttons use the Edit permission for this type id, the same permission as
            // the edit button further down.
            if (modelAuthorizeIdentity != null && modelAuthorizeIdentity.UserModel != null
                && AdminHelper.CheckMenus(modelAuthorizeIdentity.UserModel, Command + "Edit_" + webTypeId).success)
            {
                //上移下移 
                modelgrid.AddGridColumnButton(
                    new GridColumnButton("Article_ApiManager", GridColumnButtonType.AJAX_POST, "下移", "Edit_moveDown", GridServiceFun.Creat<Models.ArticleAbout>(delegate (Models.ArticleAbout m) { return false; }), "layui-btn-moveDown", Command + "Move/" + webTypeId));
                // Both move buttons post to the same Move route. Their value delegates return a
                // constant false for the move-down button and true for the move-up button, not a
                // row id.
                modelgrid.AddGridColumnButton(
                    new GridColumnButton("Article_ApiManager", GridColumnButtonType.AJAX_POST, "上移", "Edit_moveUp", GridServiceFun.Creat<Models.ArticleAbout>(delegate (Models.ArticleAbout m) { return true; }), "layui-btn-moveUp", Command + "Move/" + webTypeId));
            }

            // The add and update stamps shown in these columns are written by Insert and Update
            // from TimeHelper.Now and IPUrlHelper.GetIP.
            modelgrid.AddGridColumn(new GridColumn("添加时间", "addTime", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return Lanravia.TimeHelper.FormatTime(m.addTime); }), false, "center", 120, false, false, ""))
                .AddGridColumn(new GridColumn("添加IP", "addIp", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return m.addIp; }), false, "center", 100, false, false, ""));
            modelgrid.AddGridColumn(new GridColumn("更新时间", "lastTime", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return Lanravia.TimeHelper.FormatTime(m.lastTime); }), false, "center", 120, false, false, ""))
                .AddGridColumn(new GridColumn("更新IP", "lastIp", GridServiceFun.Creat<ArticleAbout>(delegate (ArticleAbout m) { return m.lastIp; }), false, "center", 100, false, false, ""));

            if (modelAuthorizeIdentity != null && modelAuthorizeIdentity.UserModel != null)
            {
                // Each action is gated by its own menu permission, named Command plus the action
                // plus the type id. For example, type 5 checks ArticleAboutEdit_5,
                // ArticleAboutAdd_5 and ArticleAboutDelete_5.
                if (AdminHelper.CheckMenus(modelAuthorizeIdentity.UserModel, Command + "Edit_" + webTypeId).success)
                {
                    modelgrid.AddGridColumnButton(
                   new GridColumnButton("Article_Manager", GridColumnButtonType.AJAX_GET, "修改", "Edit_ID", GridServiceFun.Creat<Models.ArticleAbout>(delegate (Models.ArticleAbout m) { return m.ID; }), "edit", Command + "Edit/" + webTypeId + "?id={id}"));
                }
                if (AdminHelper.CheckMenus(modelAuthorizeIdentity.UserModel, Command + "Add_" + webTypeId).success)
                {
                    modelgrid.AddGridButton(new GridButton("Article_Manager", GridButtonType.AJAX_GET, "Add", "添加", Command + "Add/" + webTypeId, "add", " "));

                    // The Copy and reset-order buttons appear only when the cached site config has
                    // isDeBug set, and only for admins who also hold the Add permission.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        modelgrid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.AJAX_POST, "Post", "复制", Command + "Copy/" + webTypeId, "post", " "));

                        modelgrid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.AJAX_POST, "Order", "重置排序", Command + "ResetOrder/" + webTypeId, "post", " "));
                    }
                }
                // The Delete button depends only on the Delete permission, not on the Edit or Add
                // checks above.
                if (AdminHelper.CheckMenus(modelAuthorizeIdentity.UserModel, Command + "Delete_" + webTypeId).success)
                {
                    modelgrid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.AJAX_POST, "Delete", "删除", Command + "Delete/" + webTypeId, "delete", " "));
                }
            }
            #endregion

            // The channel options come from ArticleManager for this site and type, and the isShow
            // options come from GetDisplayDictionary. MinTime and MaxTime are two date fields,
            // both labelled as add time.
            modelgrid.AddGridSearch(new GridSearch(DoNetControl.JQ_T_DropDownList, true, "channelId", "请选择分类", "", 0, ArticleManager.GetChannelChosenDisable(webId, webTypeId)))
                .AddGridSearch(new GridSearch(DoNetControl.JQ_Text, true, "title", "标题"))
                .AddGridSearch(new GridSearch(DoNetControl.JQ_T_DropDownList, true, "isShow", "请选择状态", "", 0, GetDisplayDictionary()))
                .AddGridSearch(new GridSearch(DoNetControl.JQ_TimeDate, true, "MinTime", "添加时间"))
                .AddGridSearch(new GridSearch(DoNetControl.JQ_TimeDate, true, "MaxTime", "添加时间"));
            return modelgrid;
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="isInsert"></param>
        /// <param name="webId"></param>
        /// <param name="groupName"></param>
        /// <param name="noId">不能重复的id</param>
        /// <returns></returns>
        public static FormValidator GetFormValidator(bool isInsert, long webId, long webInfoChannelTypeId, string groupName = "1", string noId = "")
        {
            // Forwards every argument unchanged to ArticleAboutConfigManager, so insert and update
            // rules are fixed per site and channel type there. groupName defaults to "1", which is
            // the value every caller in this class passes.
            return ArticleAboutConfigManager.GetFormValidator(isInsert, webId, webInfoChannelTypeId, groupName, noId);
        }


        /// <summary>
        /// 是否显示
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDisplayDictionary()
        {
            // The keys are built with bool.ToString(), so they are "False" and "True", the string
            // forms of the two isShow values.
            return new Dictionary<string, string>()
            {
                { false.ToString(),"禁用"},
                { true.ToString(),"显示"},
            };
        }

        /// <summary>
        /// 格式化，分类不可用列表
        /// </summary>
        /// <returns></returns>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long webId, long channelTypeId)
        {
            // Returns an empty list, not null, when the site has no channels.
            IList<ChosenDisableModel> list = new List<ChosenDisableModel>();
            // Channels keep the order in which ChannelManager returns them. Each one gets a tree
            // prefix based on its Leveled depth.
            var channels = ChannelManager.GetAllChildList(webId, 0);
            if (channels != null && channels.Count > 0)
            {
                foreach (var m in channels)
                {
                    // Worked example: Leveled 1 gives "├-". Leveled 3 adds the dash group twice,
                    // giving "├-" followed by eight dashes. A Leveled of 0 or less keeps only
                    // "├-".
                    var title = "├-";
                    for (long i = 1; i < m.Leveled; i++)
                    {
                        title += "----";
                    }
                    // Every channel stays in the list so the tree shape is kept. Only channels of
                    // the requested channel type can be chosen; all others are marked Disabled.
                    if (m.WebInfoChannelTypeId == channelTypeId)
                    {
                        list.Add(new ChosenDisableModel() { Value = m.ID.ToString(), Title = title + m.Title, Disabled = false });
                    }
                    else
                    {
                        list.Add(new ChosenDisableModel() { Value = m.ID.ToString(), Title = title + m.Title, Disabled = true });
                    }
                }
            }
            return list;
        }



        #region ======获取分类列表======

        public static Dictionary<long, Channel> GetChannelList(long webId)
        {
            // Returns a dictionary keyed by channel id, which is the shape the grid's channel
            // column expects when it looks up channelId.
            return ChannelManager.GetAllIDTitleByType(webId, 0);
        }

        #endregion

        #region Cache


        /// <summary>
        /// 
        /// </summary>
        public static void RemoveCache()
        {
            // Every cache key built in this class starts with Command plus an underscore. This one
            // prefix call therefore covers the column map, the per-channel models and lists, and
            // both dictionary caches.
            CacheHelper.RemoveStart(Command + "_");
        }

        #endregion

        #region  GetModelList

        #region ======获取列项======

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetColumnList()
        {
            // The column map depends only on the model type, so it is cached under one fixed key.
            Dictionary<string, string> list = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetColumnList_");
            if (list == null)
            {
                list = new Dictionary<string, string>();
                try
                {
                    // Public properties are read by reflection. ID, the Channel property and
                    // SyncAddChannelId are left out, and each remaining property name maps to
                    // itself.
                    PropertyInfo[] properties = typeof(Models.ArticleAbout).GetProperties();
                    if (properties != null)
                    {
                        foreach (PropertyInfo p in properties)
                        {
                            if (p.Name != "ID" && p.Name != "Channel" && p.Name != "SyncAddChannelId")
                            {
                                list[p.Name] = p.Name;
                            }
                        }
                    }
                }
                catch { }

                // Any exception during reflection is swallowed. Whatever was gathered, even an
                // empty map, is still cached.
                CacheHelper.Set(Command + "_GetColumnList_", list);
            }
            return list;
        }

        #endregion

        #endregion

        #region  增删改

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        /// <param name="webId">网站id</param>
        /// <returns></returns>
        public static ResultModel Insert(Models.ArticleAbout model, long webId, long webTypeId)
        {
            // Result codes in this method run from 1000 to 1005, and 1002 is the only success.
            ResultModel r = new ResultModel(Command);

            // A null model fails with 1000 before any validation or lookup.
            if (model == null)
            {
                r.Set(false, 1000, "获取信息失败！", null);
                return r;
            }

            // Validation uses the insert rules of the caller's site and type. Its result replaces
            // r, so a failure is returned with the validator's own message.
            var formValidator = GetFormValidator(true, webId, webTypeId, "1");
            r = formValidator.Check(model);

            if (!r.success)
            {
                return r;
            }
            #region 保存


            r.Set(Command);

            // A null or zero SyncAddChannelId means a single plain insert. Any other value asks
            // for a second copy in another channel, possibly on another site.
            if (model.SyncAddChannelId.HasValue == false || model.SyncAddChannelId == 0)
            {
                // The add and last-change stamps start out equal, with both times taken from one
                // TimeHelper.Now reading.
                model.addTime = TimeHelper.Now;
                model.addIp = IPUrlHelper.GetIP();

                model.lastTime = model.addTime;
                model.lastIp = model.addIp;

                // The service returns the new id. Any value that is not above zero counts as
                // failure, and the cache is left alone.
                model.ID = ArticleAboutServices.Insert(model);
                if (model.ID > 0)
                {
                    RemoveCache();

                    r.Set(true, 1002, "操作成功！", model);
                    return r;
                }

                r.Set(false, 1003, "操作失败！", null);
                return r;
            }
            else
            {
                long syncWebId = 0;
                long syncChannelId = 0;

                // A negative id is rejected with 1005 before any lookup. A positive id that
                // matches no channel fails with 1004.
                if (model.SyncAddChannelId < 0)
                {
                    r.Set(false, 1005, "未找到要同步添加到的栏目分类！", model);
                    return r;
                }
                else
                {
                    var channel = ChannelManager.GetModelbyCacheId(model.SyncAddChannelId.Value);

                    if (channel != null)
                    {
                        // The target channel decides the target site, which may differ from webId.
                        syncWebId = channel.WebInfoId;
                        syncChannelId = channel.ID;
                    }
                    else
                    {
                        r.Set(false, 1004, "未找到要同步添加到的栏目分类！", model);
                        return r;
                    }
                }
                if (r.success)
                {
                    // The copy starts as a new object. It is passed with the submitted model to
                    // Lanravia.UI.SetChangeValue, together with the item array of the caller's
                    // insert validator.
                    Models.ArticleAbout syncModel = new Models.ArticleAbout();
                    Lanravia.UI.SetChangeValue(syncModel, model, GetFormValidator(true, webId, webTypeId, "1").GetFormValidatorItemArray());

                    // channelId is set after that step, so the second record always lands in the
                    // channel found above.
                    syncModel.channelId = syncChannelId;

                    // If the target site cannot be loaded, language falls back to 0, and that
                    // value is still passed to every conversion below.
                    var language = WebInfoManager.GetModelbyCacheId(syncWebId)?.Language ?? 0;

                    // The title, SEO, image, comment and text1 to text8 fields are each run
                    // through ConvertToLanguageString for the target site's language. No other
                    // field is touched here.
                    syncModel.title = WebInfoManager.ConvertToLanguageString(language, syncModel.title);
                    syncModel.titleSub = WebInfoManager.ConvertToLanguageString(language, syncModel.titleSub);

                    syncModel.seoTitle = WebInfoManager.ConvertToLanguageString(language, syncModel.seoTitle);
                    syncModel.seoKeywords = WebInfoManager.ConvertToLanguageString(language, syncModel.seoKeywords);
                    syncModel.seoDescription = WebInfoManager.ConvertToLanguageString(language, syncModel.seoDescription);

                    syncModel.img = WebInfoManager.ConvertToLanguageString(language, syncModel.img);
                    syncModel.image = WebInfoManager.ConvertToLanguageString(language, syncModel.image);
                    syncModel.images = WebInfoManager.ConvertToLanguageString(language, syncModel.images);
                    syncModel.imagesTitle = WebInfoManager.ConvertToLanguageString(language, syncModel.imagesTitle);
                    syncModel.comment = WebInfoManager.ConvertToLanguageString(language, syncModel.comment);
                    syncModel.text1 = WebInfoManager.ConvertToLanguageString(language, syncModel.text1);
                    syncModel.text2 = WebInfoManager.ConvertToLanguageString(language, syncModel.text2);
                    syncModel.text3 = WebInfoManager.ConvertToLanguageString(language, syncModel.text3);
                    syncModel.text4 = WebInfoManager.ConvertToLanguageString(language, syncModel.text4);
                    syncModel.text5 = WebInfoManager.ConvertToLanguageString(language, syncModel.text5);
                    syncModel.text6 = WebInfoManager.ConvertToLanguageString(language, syncModel.text6);
                    syncModel.text7 = WebInfoManager.ConvertToLanguageString(language, syncModel.text7);
                    syncModel.text8 = WebInfoManager.ConvertToLanguageString(language, syncModel.text8);

                    // The converted copy is checked against the target site's insert rules, using
                    // the caller's webTypeId. If this fails, r carries that failure out of the
                    // method and nothing is written.
                    r = GetFormValidator(true, syncWebId, webTypeId, "1").Check(syncModel);

                    if (r.success)
                    {
                        r.Set(Command);

                        // Both records are stamped only after both validations pass, and each
                        // stamp uses its own TimeHelper.Now call.
                        model.addTime = TimeHelper.Now;
                        model.addIp = IPUrlHelper.GetIP();

                        model.lastTime = model.addTime;
                        model.lastIp = model.addIp;

                        syncModel.addTime = TimeHelper.Now;
                        syncModel.addIp = IPUrlHelper.GetIP();

                        syncModel.lastTime = syncModel.addTime;
                        syncModel.lastIp = syncModel.addIp;
                        // Both rows go to the service in one InsertList call, so the pair gets a
                        // single success or failure. On success the data returned is the submitted
                        // model, not the copy.
                        if (ArticleAboutServices.InsertList(new List<Models.ArticleAbout>() { model, syncModel }))
                        {
                            RemoveCache();

                            r.Set(true, 1002, "操作成功！", model);
                            return r;
                        }

                        r.Set(false, 1003, "操作失败！", null);
                    }
                }
            }
            #endregion
            return r;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Update(Models.ArticleAbout model, long webId, long webTypeId)
        {
            // Result codes run from 2000 to 2004. Success is 2003, and it carries the stored row
            // rather than the submitted one.
            ResultModel r = new ResultModel(Command);

            if (model == null)
            {
                r.Set(false, 2000, "获取信息失败！", null);
                return r;
            }

            var formValidator = GetFormValidator(false, webId, webTypeId, "1");
            // A validation failure is returned as is, with the validator's result in r.
            r = formValidator.Check(model);

            if (r.success)
            {
                r.Set(Command);


                // The stored row is loaded by id alone. It is then passed with the submitted model
                // to Lanravia.UI.SetChangeValue using the update validator's item array, and the
                // stored row is what gets saved.
                var modelDb = GetModelbyId(model.ID);
                if (modelDb == null)
                {
                    // An id with no stored row fails with 2002, and nothing is written.
                    r.Set(false, 2002, "未找到该信息！", null);
                    return r;
                }

                Lanravia.UI.SetChangeValue(modelDb, model, GetFormValidator(false, webId, webTypeId, "1").GetFormValidatorItemArray());

                // This method sets only lastTime and lastIp. It never writes addTime or addIp
                // itself.
                modelDb.lastTime = TimeHelper.Now;
                modelDb.lastIp = IPUrlHelper.GetIP();

                if (ArticleAboutServices.Update(modelDb))
                {
                    RemoveCache();

                    r.Set(true, 2003, "操作成功！", modelDb);
                    return r;
                }

                r.Set(false, 2004, "操作失败！", null);
            }
            return r;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webTypeId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long webId, long webTypeId, long id)
        {
            ResultModel r = new ResultModel(Command);

            // A row that no longer exists returns success 3000 with data 0, so deleting the same
            // id twice does not report an error.
            var model = GetModelbyId(id);
            if (model == null)
            {
                r.Set(true, 3000, "操作成功！", 0);
                return r;
            }
            // When the row's channel is loaded, it must still belong to the caller's site and
            // channel type, or the delete is refused with 3001. A row whose Channel is null skips
            // this check.
            if (model.Channel != null)
            {
                if (model.Channel.WebInfoId != webId || model.Channel.WebInfoChannelTypeId != webTypeId)
                {
                    r.Set(false, 3001, "该信息已更改分类，请刷新后再试！", null);
                    return r;
                }
            }

            // A failed service delete returns 3003 and leaves the cache alone.
            if (ArticleAboutServices.DeletebyId(id))
            {
                RemoveCache();

                r.Set(true, 3002, "操作成功！", null);
                return r;
            }

            r.Set(false, 3003, "操作失败！", null);
            return r;
        }


        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webTypeId"></param>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel DeleteList(long webId, long webTypeId, IList<long> idlist)
        {
            ResultModel r = new ResultModel(Command);
            // A null or empty id list fails with 4000 before any query.
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 4000, "请选择要删除的信息！", null);
                return r;
            }

            // This query searches for the rows to reject: selected rows whose channel is on
            // another site or type. Any match refuses the whole batch, so nothing is deleted in
            // part. Ids with no row, or rows with a null Channel, do not match and pass.
            var list = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && (li.Channel.WebInfoId != webId || li.Channel.WebInfoChannelTypeId != webTypeId), null);
            if (list != null && list.Count > 0)
            {

                r.Set(false, 3001, "部分信息已更改分类，请刷新后再试！", null);
                return r;
            }


            // The caller's id list goes to the service unchanged, including any ids that matched
            // no row.
            if (ArticleAboutServices.DeleteList(idlist))
            {
                RemoveCache();

                r.Set(true, 4004, "操作成功！", null);
                return r;
            }


            r.Set(false, 4005, "操作失败！", null);
            return r;
        }


        /// <summary>
        /// 复制模型  复原始位置
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webTypeId"></param>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel CopyList(long webId, long webTypeId, IList<long> idlist)
        {
            ResultModel r = new ResultModel(Command);
            // A null or empty id list fails with 5000.
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 5000, "请选择要复制的信息！", null);
                return r;
            }

            // Same scope guard as DeleteList: if any selected row now sits under another site or
            // type, the whole copy is refused with 5001.
            var list = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && (li.Channel.WebInfoId != webId || li.Channel.WebInfoChannelTypeId != webTypeId), null);
            if (list != null && list.Count > 0)
            {

                r.Set(false, 5001, "部分信息已更改分类，请刷新后再试！", null);
                return r;
            }

            // The second query loads every selected row. If none of them still exist, the call
            // fails with 5002 even though ids were given.
            list = GetAllList(0, li => idlist.Contains(li.ID), null);
            if (list == null || list.Count == 0)
            {

                r.Set(false, 5002, "请选择要复制的信息！", null);
                return r;
            }

            List<ArticleAbout> insertList = new List<ArticleAbout>();

            foreach (var item in list)
            {
                // Each row is copied into a new ArticleAbout with CopyToModel. This method changes
                // no field on the copies, and all of them are inserted in one InsertList call.
                insertList.Add(item.CopyToModel<ArticleAbout>(new ArticleAbout()));
            }

            if (ArticleAboutServices.InsertList(insertList))
            {
                RemoveCache();

                r.Set(true, 5003, "操作成功！", null);
                return r;
            }
            r.Set(false, 5004, "操作失败！", null);

            return r;
        }

        /// <summary>
        /// 上移、下移
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="webInfoChannelTypeId"></param>
        /// <param name="move"></param>
        /// <param name="exp"></param>
        /// <returns></returns>
        public static ResultModel MoveOrderBy(long Id, long webId, long webInfoChannelTypeId, bool move, Expression<Func<Models.ArticleAbout, bool>> exp)
        {
            ResultModel r = new ResultModel(Command);

            // The row is loaded through the overload filtered by site and type, so a row that has
            // moved to another channel type fails with 6000.
            var model = GetModelbyId(Id, webId, webInfoChannelTypeId);
            if (model == null)
            {
                r.Set(false, 6000, "获取信息失败！", null);
                return r;
            }

            // A null extra filter is replaced with the always-true expression, so the scope and
            // position filters below can be And-ed onto it.
            if (exp == null)
            {
                exp = MyExtensions.True<Models.ArticleAbout>();
            }
            // Li.Channel is read inside the filter, so only rows whose channel is on this site and
            // of this type are candidates for the swap.
            exp = exp.And(li => li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
            // The original sortTime is saved in a local before the model changes. The filters
            // capture this old value, and the swap below hands it to the neighbour.
            DateTime sortTime = model.sortTime;
            IList<ArticleAbout> list = null;
            // When move is true, the search looks at rows at or after the current sortTime; when
            // it is false, at rows at or before it. The row itself is excluded by id.
            if (move)
            {
                exp = exp.And(li => li.sortTime >= sortTime && li.ID != Id);

                // Only one row is fetched. It is the nearest neighbour only if the false flag
                // sorts ascending here and the true flag sorts descending below, the same pairing
                // GetPrevModel and GetNextModel rely on.
                list = GetAllList(1, exp, new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { m => m.sortTime, false }, { m => m.ID, false } });
            }
            else
            {
                exp = exp.And(li => li.sortTime <= sortTime && li.ID != Id);

                list = GetAllList(1, exp, new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { m => m.sortTime, true }, { m => m.ID, true } });
            }
            if (list != null && list.Count > 0)
            {
                // Worked example: a row at 10:00:00 with a neighbour at 10:00:05 swaps times with
                // it. If the neighbour also has 10:00:00, only the current row moves, by one
                // second, to 10:00:01 when moving up or 09:59:59 when moving down.
                if (model.sortTime == list[0].sortTime)
                {
                    model.sortTime = model.sortTime.AddSeconds(move == true ? 1 : -1);
                }
                else
                {
                    model.sortTime = list[0].sortTime;
                    list[0].sortTime = sortTime;
                }
                // Both rows are written in one UpdateList call, even in the tie case where the
                // neighbour's value is unchanged.
                if (ArticleAboutServices.UpdateList(new List<ArticleAbout>() { model, list[0] }))
                {
                    RemoveCache();

                    r.Set(true, 6001, "操作成功！", null);
                    return r;
                }

                r.Set(false, 6002, "操作失败！", null);
                return r;
            }
            // No neighbour means the row is already at the end in that direction. This is reported
            // as success 6001, with no write and no cache clear.
            r.Set(true, 6001, "操作成功！", null);
            return r;
        }


        /// <summary>
        /// 重置排序
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webTypeId"></param>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel ResetOrder(long webId, long webTypeId, IList<long> idlist)
        {
            ResultModel r = new ResultModel(Command);
            // A null or empty id list fails with 7000.
            if (idlist == null || idlist.Count == 0)
            {
                r.Set(false, 7000, "请选择要重置排序的信息！", null);
                return r;
            }

            // Same scope guard as the batch delete: any selected row now under another site or
            // type refuses the whole batch with 7001.
            var list = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && (li.Channel.WebInfoId != webId || li.Channel.WebInfoChannelTypeId != webTypeId), null);
            if (list != null && list.Count > 0)
            {
                r.Set(false, 7001, "部分信息已更改分类，请刷新后再试！", null);
                return r;
            }


            // Only rows still in scope are reloaded, ordered by sortTime then ID with the false
            // flags. If none remain, the call fails with 7000 again.
            list = GetAllList(0, li => idlist.Contains(li.ID) && li.Channel != null && li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webTypeId, new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { m => m.sortTime, false }, { m => m.ID, false } });

            if (list == null || list.Count == 0)
            {
                r.Set(false, 7000, "请选择要重置排序的信息！", null);
                return r;
            }

            // Times are assigned from the end of the list backwards, one second apart. This keeps
            // the list's order, makes sortTime strictly increasing along it and breaks any ties.
            // With three rows, list[2] gets now, list[1] now minus 1 s and list[0] now minus 2 s.
            DateTime sortTime = TimeHelper.Now;
            for (int i = list.Count; i > 0; i--)
            {
                list[i - 1].sortTime = sortTime;
                sortTime = sortTime.AddSeconds(-1);
            }

            if (ArticleAboutServices.UpdateList(list))
            {
                RemoveCache();

                r.Set(true, 7002, "操作成功！", null);
                return r;
            }

            r.Set(false, 7003, "操作失败！", null);
            return r;
        }
        #endregion
        #region  GetModel

        /// <summary>
        /// 根据id
        /// </summary>
        /// <returns></returns>
        public static ArticleAbout GetModelbyId(long ID, long webId, long webInfoChannelTypeId)
        {
            // Fetches at most one row. Channel is read inside the filter, so the id matches only
            // if its channel's site and type also match.
            IList<ArticleAbout> list = GetAllList(1, li => li.ID == ID && li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }

            return null;
        }

        /// <summary>
        /// 根据id
        /// </summary>
        /// <returns></returns>
        public static ArticleAbout GetModelbyId(long ID)
        {
            // Looks up by id only, with no scope check. Callers that need the site and type check
            // use the three-argument overload.
            return ArticleAboutServices.GetModelbyId(ID);
        }
        #endregion

        #region ====GetAllList====

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleAbout, object>> linqOrder = null, bool isDesc = false, Expression<Func<ArticleAbout, bool>> linqWhere = null)
        {
            // The four GetAllList overloads add no logic. They pass the paging or count, filter
            // and order straight to ArticleAboutServices. The order is either one expression with
            // an isDesc flag, or a dictionary of expressions that each carry their own flag.
            return ArticleAboutServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleAbout, object>>, bool> linqOrder, Expression<Func<ArticleAbout, bool>> linqWhere = null)
        {
            return ArticleAboutServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int count = 0, Expression<Func<ArticleAbout, bool>> linqWhere = null, Expression<Func<ArticleAbout, object>> linqOrder = null, bool isDesc = false)
        {
            // Most calls in this class use the count forms, with 0 or 1 as the count.
            return ArticleAboutServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetAllList(int count, Expression<Func<ArticleAbout, bool>> linqWhere, Dictionary<Expression<Func<ArticleAbout, object>>, bool> linqOrder)
        {
            return ArticleAboutServices.GetAllList(count, linqWhere, linqOrder);
        }

        #region No Cache
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public static long GetCount(Expression<Func<ArticleAbout, bool>> linqWhere = null)
        {
            // Not cached: each call counts through the service.
            return ArticleAboutServices.GetCount(linqWhere);
        }
        #endregion

        /// <summary>
        /// 前台使用
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetReceptionAllList(int count, Expression<Func<ArticleAbout, bool>> linqWhere, Expression<Func<ArticleAbout, object>> linqOrder, bool isDesc)
        {
            // Front-end readers always add isShow == true on top of the caller's filter, so hidden
            // rows never come back through these overloads. A null filter starts from the
            // always-true expression.
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<ArticleAbout>();
            }
            if (linqOrder == null)
            {
                // Without an order, this overload sorts by ID using the caller's isDesc.
                linqOrder = model => model.ID;
            }

            linqWhere = linqWhere.And(li => li.isShow == true);
            return ArticleAboutServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 前台使用
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetReceptionAllList(int count, Expression<Func<ArticleAbout, bool>> linqWhere, Dictionary<Expression<Func<ArticleAbout, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<ArticleAbout>();
            }
            if (linqOrder == null)
            {
                // The default order for the dictionary forms is sortTime then ID, both with the
                // true flag. The cached lid readers below use the same order.
                linqOrder = new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() {
                    { model => model.sortTime,true},{ model => model.ID,true}
                };
            }

            linqWhere = linqWhere.And(li => li.isShow == true);
            return ArticleAboutServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 前台使用
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetReceptionAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleAbout, bool>> linqWhere = null, Dictionary<Expression<Func<ArticleAbout, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<ArticleAbout>();
            }
            if (linqOrder == null)
            {
                linqOrder = new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() {
                    { model => model.sortTime,true},{ model => model.ID,true}
                };
            }

            linqWhere = linqWhere.And(li => li.isShow == true);
            // The service fills doCount for the filtered set, so hidden rows are not counted.
            return ArticleAboutServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="Id"></param>
        /// <param name="sortTime"></param>
        /// <returns></returns>
        public static ArticleAbout GetPrevModel(long channelId, long Id, DateTime sortTime)
        {
            // "Previous" means a lower sortTime, or the same sortTime with a lower ID, within one
            // channel and among shown rows only. The ID tie-break lets rows with equal sortTime
            // still be stepped through one at a time. The row taken is the first of the
            // true-ordered result.
            var list = GetAllList(1, li => li.channelId == channelId && li.isShow == true && li.ID != Id && (li.sortTime < sortTime || (li.sortTime == sortTime && li.ID < Id)), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { model => model.sortTime, true }, { model => model.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="channelId"></param>
        /// <param name="Id"></param>
        /// <param name="sortTime"></param>
        /// <returns></returns>
        public static ArticleAbout GetNextModel(long channelId, long Id, DateTime sortTime)
        {
            // Mirror of the previous lookup, with greater-than comparisons and false order flags.
            // With a count of 1 the list holds at most one row, so list[list.Count - 1] is that
            // row.
            var list = GetAllList(1, li => li.channelId == channelId && li.isShow == true && li.ID != Id && (li.sortTime > sortTime || (li.sortTime == sortTime && li.ID > Id)), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { model => model.sortTime, false }, { model => model.ID, false } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ArticleAbout GetPrevModel(ArticleAbout model)
        {
            if (model == null)
            {
                return null;
            }
            // A null model returns null without querying.
            return GetPrevModel(model.channelId, model.ID, model.sortTime);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ArticleAbout GetNextModel(ArticleAbout model)
        {
            if (model == null)
            {
                return null;
            }
            // A null model returns null here as well; otherwise the model's own channelId, ID and
            // sortTime are forwarded.
            return GetNextModel(model.channelId, model.ID, model.sortTime);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ArticleAbout GetPrevTypeModel(ArticleAbout model)
        {
            if (model == null)
            {
                return null;
            }
            // Unlike GetPrevModel, this searches every channel of the same channel type, with no
            // site filter. model.Channel must be loaded, because it is read here before any query.
            var channelTypeId = model.Channel.WebInfoChannelTypeId;
            var list = GetAllList(1, li => li.Channel.WebInfoChannelTypeId == channelTypeId && li.isShow == true && li.ID != model.ID && (li.sortTime < model.sortTime || (li.sortTime == model.sortTime && li.ID < model.ID)), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { m => m.sortTime, true }, { m => m.ID, true } });
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ArticleAbout GetNextTypeModel(ArticleAbout model)
        {
            if (model == null)
            {
                return null;
            }
            var channelTypeId = model.Channel.WebInfoChannelTypeId;
            // Mirror of GetPrevTypeModel, with greater-than comparisons and false flags. The one
            // row fetched is returned through list[list.Count - 1].
            var list = GetAllList(1, li => li.Channel.WebInfoChannelTypeId == channelTypeId && li.isShow == true && li.ID != model.ID && (li.sortTime > model.sortTime || (li.sortTime == model.sortTime && li.ID > model.ID)), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { m => m.sortTime, false }, { m => m.ID, false } });
            if (list != null && list.Count > 0)
            {
                return list[list.Count - 1];
            }
            return null;
        }


        #region ====前台使用====

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lid"></param>
        /// <returns></returns>
        public static ArticleAbout GetModelbyLid(long lid)
        {
            // The result is cached for 365 days per lid, but only when a row is found. A lid with
            // no shown rows is therefore queried again on every call until one exists.
            ArticleAbout data = (ArticleAbout)CacheHelper.Get(Command + "_Cache_model_" + lid.ToString());
            if (data == null)
            {
                // Takes the first shown row of the channel, ordered by sortTime then ID with the
                // true flags.
                var list = GetAllList(1, (li => li.channelId == lid && li.isShow == true), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() {
                    { model => model.sortTime,true},{ model => model.ID,true}
                    });
                if (list != null && list.Count > 0)
                {
                    data = list[0];
                    CacheHelper.Set(Command + "_Cache_model_" + lid.ToString(), data, TimeSpan.FromDays(365));
                }
            }
            return data;
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="lid"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetListbyLid(long lid, int count = 0)
        {
            // The key includes count, so each count has its own entry. An empty result is still
            // non-null and is cached as well.
            IList<ArticleAbout> data = (IList<ArticleAbout>)CacheHelper.Get(Command + "_Cache_" + lid.ToString() + "_" + count.ToString());
            if (data == null)
            {
                data = GetAllList(count, (li => li.channelId == lid && li.isShow == true), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() {
                    { model => model.sortTime,true},{ model => model.ID,true}
                    });
                if (data != null)
                {
                    CacheHelper.Set(Command + "_Cache_" + lid.ToString() + "_" + count.ToString(), data, TimeSpan.FromDays(365));
                }
            }

            return data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lid"></param>
        /// <param name="notId"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetListbyLid(long lid, IList<long> notId, int count = 0)
        {
            // A null exclusion list is treated as empty, so it shares a cache entry with a call
            // that passes an empty list.
            if (notId == null)
            {
                notId = new List<long>();
            }
            // The exclusion list is serialised to JSON for the key, so [1,2] and [2,1] produce
            // separate entries. This overload stores without the 365-day lifetime its sibling
            // overloads pass.
            IList<ArticleAbout> data = (IList<ArticleAbout>)CacheHelper.Get(Command + "_Cache_" + lid.ToString() + "_" + JsonHelper.ToJsonString(notId) + "_" + count.ToString());
            if (data == null)
            {
                data = GetAllList(count, (li => li.channelId == lid && !notId.Contains(li.ID) && li.isShow == true), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() {
                    { model => model.sortTime,true},{ model => model.ID,true}
                    });
                if (data != null)
                {
                    CacheHelper.Set(Command + "_Cache_" + lid.ToString() + "_" + JsonHelper.ToJsonString(notId) + "_" + count.ToString(), data);
                }
            }

            return data;
        }



        /// <summary>
        /// 
        /// </summary>
        /// <param name="lid"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetListbyLid(IList<long> lid, int count)
        {
            // A null or empty channel list returns null, not an empty list, and nothing is cached.
            if (lid == null || lid.Count == 0)
            {
                return null;
            }

            // The key is the JSON form of the channel id list plus count, so the same ids in a
            // different order produce a separate entry.
            IList<ArticleAbout> data = (IList<ArticleAbout>)CacheHelper.Get(Command + "_Cache_" + JsonHelper.ToJsonString(lid) + "_" + count.ToString());
            if (data == null)
            {
                data = GetAllList(count, (li => lid.Contains(li.channelId) && li.isShow == true), new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() {
                    { model => model.sortTime,true},{ model => model.ID,true}
                    });
                if (data != null)
                {
                    CacheHelper.Set(Command + "_Cache_" + JsonHelper.ToJsonString(lid) + "_" + count.ToString(), data, TimeSpan.FromDays(365));
                }
            }

            return data;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lid"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList(long lid)
        {
            // Maps each row's ID, as a string, to its title for one channel's shown rows. The map
            // is cached only when it is not empty, so an empty channel is queried again on each
            // call.
            var list = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetDictionaryList_" + lid.ToString());
            if (list == null)
            {
                list = new Dictionary<string, string>();
                var exp = MyExtensions.True<ArticleAbout>();
                exp = exp.And(m => m.channelId == lid && m.isShow == true);
                var listdb = GetAllList(0, exp, new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { model => model.sortTime, true }, { model => model.ID, true } });
                if (listdb != null && listdb.Count > 0)
                {
                    foreach (var m in listdb)
                    {
                        list.Add(m.ID.ToString(), m.title);
                    }

                    CacheHelper.Set(Command + "_GetDictionaryList_" + lid.ToString(), list);
                }
            }
            return list;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webInfoChannelTypeId"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList(long webId, long webInfoChannelTypeId)
        {
            // Same as the lid version, but over all shown rows of one channel type on one site.
            // The key combines both ids, and an empty result is again not cached.
            var list = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetDictionaryList_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString());
            if (list == null)
            {
                list = new Dictionary<string, string>();
                var exp = MyExtensions.True<ArticleAbout>();
                exp = exp.And(m => m.Channel.WebInfoId == webId && m.isShow == true && m.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
                var listdb = GetAllList(0, exp, new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { model => model.sortTime, true }, { model => model.ID, true } });
                if (listdb != null && listdb.Count > 0)
                {
                    foreach (var m in listdb)
                    {
                        list.Add(m.ID.ToString(), m.title);
                    }

                    CacheHelper.Set(Command + "_GetDictionaryList_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString(), list);
                }
            }
            return list;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webInfoChannelTypeId"></param>
        /// <returns></returns>
        public static IList<ArticleAbout> GetListbyChannelId(long webId, long webInfoChannelTypeId)
        {
            // Shown rows of every channel of one type on one site. The list is cached whenever the
            // service returns non-null, even if it is empty.
            IList<ArticleAbout> list = (IList<ArticleAbout>)CacheHelper.Get(Command + "_GetListbyChannelId_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString());
            if (list == null)
            {
                var exp = MyExtensions.True<ArticleAbout>();
                exp = exp.And(m => m.Channel.WebInfoId == webId && m.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
                exp = exp.And(model => model.isShow);
                list = GetAllList(0, exp, new Dictionary<Expression<Func<ArticleAbout, object>>, bool>() { { model => model.sortTime, true }, { model => model.ID, true } });
                if (list != null)
                {
                    CacheHelper.Set(Command + "_GetListbyChannelId_" + webId.ToString() + "_" + webInfoChannelTypeId.ToString(), list);
                }
                return list;
            }

            return list;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="webInfoChannelTypeId"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionarybyChannelTypeId(long webId, long webInfoChannelTypeId)
        {
            // Built fresh on each call from the cached list, so the dictionary is never null.
            // Labels read "[channel title]titleSub-title"; for example, channel News, titleSub Sub
            // and title Main give "[News]Sub-Main". li.Channel must be loaded.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            var list = GetListbyChannelId(webId, webInfoChannelTypeId);
            if (list != null)
            {
                foreach (var li in list)
                {
                    dic.Add(li.ID.ToString(), "[" + li.Channel.Title + "]" + li.titleSub + "-" + li.title);
                }
            }
            return dic;
        }


        #endregion
        #endregion
    }
}
