/*
 * Business logic for article tags: building the admin grid and edit form, validated create, update
 * and delete, reordering by sort time, resolving tag page URLs and submitting them to search
 * engines, and the list queries used by the public site. Each write validates against the same
 * form definition from GetFormValidator, saves through DAL.ArticleTagServices and then calls
 * RemoveCache. RemoveCache clears every cache key beginning with "ArticleTag_", including the
 * cached tag URLs, so reads after a change rebuild them. Ordering rests on SortTime together with
 * IsTop and ID, and MoveOrderBy and ResetOrder rewrite SortTime values to change it. Most batch
 * operations first refuse if any requested ID belongs to a different website.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// ArticleTag表 
    /// 表说明：文章标签
    /// </summary>
    public class ArticleTagManager
    {

        /// <summary>
        /// 常用属性,方法字符串
        /// </summary>
        private static string Command = "ArticleTag";

        /// <summary>
        /// 获取搜索列表
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {

            // The website record is loaded once, outside the column lambdas, so every row's title
            // link can be resolved against the same site.
            var web = Lanravia.WebInfoManager.GetModelbyCacheId(webId);

            // The grid reads from the "ArticleTagList" action, with paging on; the columns below
            // are appended in display order.
            var grid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List").SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat((Models.ArticleTag m) => { return m.ID; }), false, "left", 50))
                .AddGridColumn(new GridColumn("标签名", "Title", GridServiceFun.Creat((Models.ArticleTag m) => {
                    // When no tag detail channel is configured, GetTagChildUrl yields "", so the
                    // URL is empty and the title is shown as plain text rather than a link.
                    var url = GetTagUrl(webId, m.ID);
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        // The relative tag URL is joined to the site's own address by GetWebUrl
                        // before being wrapped in a link.
                        return LinkHelper.GetLink(m.Title, Lanravia.CommonMvc.GetWebUrl(web, "", url));
                    }
                    else
                    {
                        return m.Title;
                    }
                }), false, "left", 200))
                .AddGridColumn(new GridColumn("置顶", "IsTop", GridServiceFun.Creat((Models.ArticleTag m) => { return m.IsTop ? "置顶" : ""; }), false, "center", 50))
                .AddGridColumn(new GridColumn("状态", "IsShow", GridServiceFun.Creat((Models.ArticleTag m) => { return m.IsShow ? "" : "禁用"; }), false, "center", 50))
                .AddGridColumn(new GridColumn("关联", "Count", GridServiceFun.Creat((Models.ArticleTag m) => { return m.Count; }), false, "center", 50))
                .AddGridColumn(new GridColumn("浏览", "Clicks", GridServiceFun.Creat((Models.ArticleTag m) => { return m.Clicks; }), false, "center", 50))
                .AddGridColumn(new GridColumn("排序", "SortTime", GridServiceFun.Creat((Models.ArticleTag m) => { return TimeHelper.FormatTime(m.SortTime); }), false, "center", 120))
                ;

            //操作
            var adminIdentity = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();
            // The move buttons need the Edit permission; the null checks keep an anonymous or
            // half-loaded identity from reaching CheckMenus.
            if (adminIdentity != null && adminIdentity.UserModel != null && AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Edit").success)
            {
                // The lambda's false is the row value sent by "Edit_moveDown"; it matches the move
                // argument of MoveOrderBy, where false means move down.
                grid.AddGridColumnButton(new GridColumnButton("Article_ApiManager", Enum.GridColumnButtonType.LayEvent, "下移", "Edit_moveDown", GridServiceFun.Creat((Models.ArticleTag m) => { return false; }), "layui-btn-moveDown", Command + "Move", "", false, "center", 80));
                // Returns true, which MoveOrderBy reads as move up.
                grid.AddGridColumnButton(new GridColumnButton("Article_ApiManager", Enum.GridColumnButtonType.LayEvent, "上移", "Edit_moveUp", GridServiceFun.Creat((Models.ArticleTag m) => { return true; }), "layui-btn-moveUp", Command + "Move", "", false, "center", 80));
            }

            // These columns come after the move buttons, so the two buttons sit between the sort
            // column and the time columns.
            grid.AddGridColumn(new GridColumn("发布时间", "ReleaseTime", GridServiceFun.Creat((Models.ArticleTag m) => { return TimeHelper.FormatTime(m.ReleaseTime); }), false, "center", 120))
             .AddGridColumn(new GridColumn("更新时间", "LastTime", GridServiceFun.Creat((Models.ArticleTag m) => { return TimeHelper.FormatTime(m.LastTime); }), false, "center", 120))
            .AddGridColumn(new GridColumn("更新IP", "LastIp", GridServiceFun.Creat((Models.ArticleTag m) => { return m.LastIp; }), false, "center", 100))
              ;
            // Each toolbar or row button below is added only if the admin holds the matching menu
            // permission, so a user without permissions sees a read-only grid.
            if (adminIdentity != null && adminIdentity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Edit").success)
                {
                    // "{id}" in the target is filled from the row value returned by the lambda,
                    // here the tag ID.
                    grid.AddGridColumnButton(new GridColumnButton("Article_Manager", Enum.GridColumnButtonType.LayOpen, "修改", "Edit_ID", GridServiceFun.Creat((Models.ArticleTag m) => { return m.ID; }), "edit", Command + "Edit?id={id}", "", false, "center", 60));
                }
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Add").success)
                {
                    // The add button shares the Add permission with the reset button below.
                    grid.AddGridButton(new GridButton("Article_Manager", Enum.GridButtonType.LayOpen, "Add", "添加", Command + "Add", "add", " "));
                    // Resetting order is offered only when the site configuration is in debug
                    // mode, on top of the Add permission.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        // Posts the selected IDs to the ResetOrder action.
                        grid.AddGridButton(new GridButton("Article_ApiManager", Enum.GridButtonType.LayConfirm, "Order", "重置排序", Command + "ResetOrder", "post", " "));
                    }
                }
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Delete").success)
                {
                    // Posts the selected IDs for bulk deletion; see DeleteList for the
                    // cross-website guard.
                    grid.AddGridButton(new GridButton("Article_ApiManager", Enum.GridButtonType.LayConfirm, "Delete", "删除", Command + "Delete", "delete", " "));
                }
                // This button is gated by the URL-submission permission, not by a tag permission,
                // because it drives PushList.
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, "UrlSubmitConfigPush").success)
                {
                    // Posts the selected IDs to PushList.
                    grid.AddGridButton(new GridButton("Article_ApiManager", Enum.GridButtonType.LayConfirm, "Push", "推送搜索引擎收录", Command + "Push", "post", " "));
                }
            }

            // MinTime and MaxTime both filter on release date, forming a from/to range; the status
            // dropdown uses the same "False"/"True" keys as GetDisplayDictionary.
            grid.AddGridSearch(new GridSearch(Enum.DoNetControl.文本框input, true, "Title", "标题"))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.下拉框select, true, "IsShow", "请选择状态", "", 0, GetDisplayDictionary()))
               .AddGridSearch(new GridSearch(Enum.DoNetControl.时间YYYY_MM_DD, true, "MinTime", "发布时间"))
                .AddGridSearch(new GridSearch(Enum.DoNetControl.时间YYYY_MM_DD, true, "MaxTime", "发布时间"))
                ;
            return grid;

        }

        /// <summary>
        /// 获取添加表单
        /// </summary>
        /// <returns></returns>
        public static UIContextBase.FormValidator GetFormValidator(string groupName = "1")
        {
            // Defines both the edit form and the server-side rules: Insert and Update run Check on
            // this object, and Update also passes its field list to SetChangeValue, so adding a
            // field here changes what gets validated and copied.
            var form = UIContextBase.SimpleFormValidator("基本信息", "WebInfoGetInsertFormValidator")
                .SetGroup(groupName)
                .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("标签名",
                        "Title", Enum.DoNetControl.文本框input)
                     .SetDefaultValue("").SetOnShow("请输入标签名", "请输入标签名", "请输入标签名")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.文本, "1", "100", "标签名请输入1-100字符", true, true));
                })
                .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("副标题",
                        "TitleSub", Enum.DoNetControl.文本框input)
                     .SetDefaultValue("").SetOnShow("请输入副标题", "请输入副标题", "")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.文本, "0", "100", "副标题请输入100字符以内", true, true));
                })
                 .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("SEO标题",
                        "SeoTitle", Enum.DoNetControl.文本框input)
                     .SetDefaultValue("").SetOnShow("请输入SEO标题,不填写则使用标签名+网站标题", "请输入SEO标题", "")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.文本, "0", "500", "SEO标题请输入500字符以内", true, true));
                })
                .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("SEO关键词",
                        "SeoKeywords", Enum.DoNetControl.文本域textarea)
                     .SetDefaultValue("").SetOnShow("请输入SEO关键词", "请输入SEO关键词", "")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.文本, "0", "2000", "SEO关键词请输入2000字符以内", true, true));
                })
                 .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("SEO描述",
                        "SeoDescription", Enum.DoNetControl.文本域textarea)
                     .SetDefaultValue("").SetOnShow("请输入SEO描述", "请输入SEO描述", "")
                    .SetInputValidator(new InputValidator(Enum.FormValidType.文本, "0", "9223372036854775807", "SEO描述请输入9223372036854775807字符以内", true, true));
                })
                .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("发布时间",
                        "ReleaseTime", Enum.DoNetControl.时间YYYY_MM_DD)
                     .SetDefaultValue("").SetOnShow("请输入发布时间", "请输入发布时间", "请输入发布时间")
                    ;
                }) .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("置顶",
                       "IsTop", Enum.DoNetControl.单选框radio)
                       .SetDefaultValue("").SetOnShow("请选择是否置顶，置顶的信息优先显示", "请选择是否置顶", "请选择是否置顶")
                     ;
                }) .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                {
                    //Creat
                    op.Creat("状态",
                       "IsShow", Enum.DoNetControl.单选框radio)
                       .SetDefaultValue("").SetOnShow("请选择是否显示，不显示的信息前台不会显示", "请选择是否显示", "请选择是否显示")
                     ;
                })
                 .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                 {
                     //Creat
                     op.Creat("排序时间",
                        "SortTime", Enum.DoNetControl.时间YYYY_MM_DD)
                      .SetDefaultValue("").SetOnShow("请输入排序时间", "请输入排序时间", "请输入排序时间")
                     ;
                 })

                 .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
                 {
                     //Creat
                     op.Creat("内容",
                        "Comment", Enum.DoNetControl.多行文本域textarea)
                      .SetDefaultValue("").SetOnShow("请输入内容", "请输入内容", "")
                     .SetInputValidator(new InputValidator(Enum.FormValidType.文本, "0", "9223372036854775807", "内容请输入9223372036854775807字符以内", true, true));
                 })
                ;

            // Only Title has a minimum length of 1; the other text fields accept empty input.
            return form;
        }

        /// <summary>
        /// 获取信息置顶的字典
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetIsTopDictionary()
        {
            // Keys are bool.ToString() output, "False" and "True", so a bool field's string form
            // can be looked up directly.
            return new Dictionary<string, string>()
            {
                {false.ToString(),"普通" },
                {true.ToString(),"置顶" },
            };
        }

        /// <summary>
        /// 获取信息状态的字典
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDisplayDictionary()
        {
            // Same key scheme as GetIsTopDictionary; the grid's status search dropdown is built
            // from it.
            return new Dictionary<string, string>()
            {
                {false.ToString(),"禁用" },
                {true.ToString(),"显示" },
            };
        }

        /// <summary>
        /// 移除相关缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Matches by prefix, so it clears every key built from Command plus "_", including the
            // GetTagChildUrl and GetTagChannelUrl entries.
            CacheHelper.RemoveStart(Command + "_");//移除缓存  
        }

        /// <summary>
        /// 插入
        /// </summary> 
        /// <returns></returns>
        public static ResultModel Insert(Models.ArticleTag model)
        {
            // Result codes 1000–1003 identify each exit of Insert.
            var result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 1000, "获取信息失败！");
                return result;
            }

            // The form rules run before the duplicate check; a failed Check result is returned as
            // is, with the validator's own message.
            result = GetFormValidator("1").Check(model);
            if (!result.success)
            {
                return result;
            }

            result.Set(Command);

            // Titles must be unique within one website; the same title may exist on another site.
            if (GetModelbyTitle(model.Title, model.WebInfoId) != null)
            {
                result.Set(false, 1001, "该标签已存在！");
                return result;
            }
            // A new tag starts with a click count of at least 1, so zero or negative values are
            // raised to 1.
            if (model.Clicks <= 0)
            {
                model.Clicks = 1;
            }
            // Add and last-modified stamps are set from one clock read and one IP lookup, so they
            // match exactly on a fresh record.
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();
            model.LastTime = model.AddTime;
            model.LastIp = model.AddIp;
            // When no summary was given, one is derived from Comment: HTML is stripped and the
            // text cut to 400 via GetLength.
            if (string.IsNullOrWhiteSpace(model.Profile))
            {
                model.Profile = StringHelper.GetLength(StringHelper.NoHTML(model.Comment), 400);
            }

            // The DAL returns the new key; a value of 0 or below is treated as a failed insert.
            model.ID = DAL.ArticleTagServices.Insert(model);

            if (model.ID > 0)
            {
                // The cache is cleared before UpdateCount so later reads do not serve lists that
                // predate the new tag.
                RemoveCache();
                //更新关联
                UpdateCount(model.ID);
                result.Set(true, 1002, "操作成功！", model);
            }
            else
            {
                result.Set(false, 1003, "操作失败！");
            }
            return result; 
        }

        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns> 
        public static ResultModel Update(Models.ArticleTag model)
        {
            // Result codes 2000–2004 identify each exit of Update.
            var result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 2000, "获取信息失败！");
                return result;
            }

            result = GetFormValidator("1").Check(model);
            if (!result.success)
            {
                return result;
            }
            result.Set(Command);

            // A title match is allowed only when it is the record being edited; example: editing
            // tag 5 with an unchanged title finds tag 5 itself and passes.
            var sameTitle = GetModelbyTitle(model.Title, model.WebInfoId);
            if (sameTitle != null && sameTitle.ID != model.ID)
            {
                result.Set(false, 2001, "该标签已存在，不能修改为该标签！");
                return result;
            }

            // Loaded by ID alone, with no website filter; the website scope in Update comes from
            // the title check on model.WebInfoId.
            var oldModel = GetModelbyId(model.ID);
            if (oldModel == null)
            {
                result.Set(false, 2002, "未找到该信息！");
                return result;
            }
            if (oldModel != null)
            { 
                // The stored record, the submitted one and this form's field list are passed to
                // SetChangeValue, so the saved record is oldModel after that call, not the raw
                // input.
                Lanravia.UI.SetChangeValue(oldModel, model, GetFormValidator("1").GetFormValidatorItemArray(), null, true);

                oldModel.LastTime = TimeHelper.Now;
                oldModel.LastIp = IPUrlHelper.GetIP();
                // Decided on the submitted Profile but derived from oldModel.Comment, which holds
                // the value in effect after SetChangeValue.
                if (string.IsNullOrWhiteSpace(model.Profile))
                {
                    oldModel.Profile = StringHelper.GetLength(StringHelper.NoHTML(oldModel.Comment), 400);
                }
                // Only the stored record is saved, so fields not covered by the form keep their
                // stored values apart from LastTime, LastIp and Profile.
                if (DAL.ArticleTagServices.Update(oldModel))
                {
                    RemoveCache();
                    //更新关联
                    UpdateCount(oldModel.ID);
                    result.Set(true, 2003, "操作成功！", oldModel);
                }
                else
                {
                    result.Set(false, 2004, "操作失败！");
                }
            }

            return result;

        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long webId, long id)
        {
            // Result codes 3000–3003 identify each exit of DeletebyId.
            var result = new ResultModel(Command);
            var model = GetModelbyId(id);
            // A missing record is reported as success (code 3000), so repeating a delete does not
            // raise an error.
            if (model == null)
            {
                result.Set(true, 3000, "操作成功！", 0);
                return result;
            }
            // Refuses to delete a tag owned by another website, asking the user to refresh.
            if (model.WebInfoId != webId)
            {
                result.Set(false, 3001, "该信息已更改，请刷新后再试！");
                return result;
            }
            // Unlike Insert and Update, no UpdateCount call follows a delete.
            if (DAL.ArticleTagServices.DeletebyId(id))
            {
                RemoveCache();
                result.Set(true, 3002, "操作成功！");
                return result;
            }
            result.Set(false, 3003, "操作失败！");
            return result;
        }
        /// <summary>
        /// 删除集合
        /// </summary> 
        /// <param name="idlist"></param>
        public static ResultModel DeleteList(long webId, IList<long> idlist)
        {
            // Result codes run from 4000 to 4005, and the cross-website refusal reuses 3001.
            var result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！");
                return result;
            }
            // Looks for any requested ID that belongs to another website; a single such row
            // refuses the whole batch before anything is deleted.
            var tags = GetAllList(0, li => idlist.Contains(li.ID) && li.WebInfoId != webId);
            if (tags != null && tags.Count > 0)
            {
                result.Set(false, 3001, "部分信息已更改，请刷新后再试！");
                return result;
            }
            // IDs that match no row cause no refusal; the DAL receives the list as given.
            if (DAL.ArticleTagServices.DeleteList(idlist))
            {
                RemoveCache();
                result.Set(true, 4004, "操作成功！");
                return result;
            }
            result.Set(false, 4005, "操作失败！");
            return result;

        }

        /// <summary>
        /// 改变排序
        /// </summary>
        /// <param name="Id"></param>
        /// <param name="move">是否上移，不是上移就是下移</param> 
        /// <returns></returns>
        public static ResultModel MoveOrderBy(long Id, long webId, bool move, Expression<Func<Models.ArticleTag, bool>> exp)
        {
            // Result codes 6000–6002; code 6001 also covers "nothing to swap with".
            var result = new ResultModel(Command);
            // Scoped lookup, so a tag from another website counts as not found.
            var model = GetModelbyId(Id, webId);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！");
                return result;
            }

            // Callers may pass extra filters; null starts from an always-true predicate so the
            // website and neighbour conditions can be ANDed on.
            if (exp == null)
            {
                exp = MyExtensions.True<Models.ArticleTag>();
            }
            exp = exp.And(li => li.WebInfoId == webId);

            // The original sort time is saved before model is changed, so it can be given to the
            // neighbour in a swap.
            DateTime time = model.SortTime;

            IList<Models.ArticleTag> nextList = null;
            if (move)
            {
                // Moving up takes rows sorted at or after this one, ordered by the false flags;
                // the first row is then the nearest later neighbour, read as ascending given the
                // isDesc overloads and given that the default public order uses true.
                exp = exp.And(li => li.SortTime >= time && li.ID != Id);
                nextList = GetAllList(1, exp, new Dictionary<Expression<Func<Models.ArticleTag, object>>, bool>() {
                { m => m.IsTop, false },
                { m => m.SortTime, false },
                { m => m.ID, false }
                });
            }
            else
            {
                // Moving down mirrors this: rows at or before this one, ordered with true flags,
                // so the first is the nearest earlier neighbour.
                exp = exp.And(li => li.SortTime <= time && li.ID != Id);
                nextList = GetAllList(1, exp, new Dictionary<Expression<Func<Models.ArticleTag, object>>, bool>() {
                { m => m.IsTop, true },
                { m => m.SortTime, true },
                { m => m.ID, true }
                });
            }
            // With no neighbour the tag is already at the end in that direction, and success is
            // returned without writing.
            if (nextList != null && nextList.Count > 0)
            {
                // Equal times cannot be swapped usefully, so the tag is nudged by one second;
                // example: both at 10:00:05 and moving up, the tag becomes 10:00:06 and the
                // neighbour stays.
                if (model.SortTime == nextList[0].SortTime)//相等就增加一秒
                {
                    model.SortTime = model.SortTime.AddSeconds(move ? 1 : -1);
                }
                else
                {
                    // Otherwise the two times are swapped; example: tag at 10:00:05 and neighbour
                    // at 10:00:08 moving up, the tag gets 10:00:08 and the neighbour 10:00:05.
                    model.SortTime = nextList[0].SortTime;
                    nextList[0].SortTime = time;
                }

                // Both rows go in one UpdateList call; in the equal-time case the neighbour is
                // saved unchanged.
                if (DAL.ArticleTagServices.UpdateList(new List<Models.ArticleTag>() { model, nextList[0] }))
                {
                    RemoveCache();
                    result.Set(true, 6001, "操作成功！");
                }
                else
                {
                    result.Set(false, 6002, "操作失败！");
                }
            }
            else
            {
                result.Set(true, 6001, "操作成功！");
            }

            return result;
        }
        /// <summary>
        /// 获取标签子级的地址
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static string GetTagChildUrl(long webId)
        {
            // Cached per website under an "ArticleTag_" key, so RemoveCache also clears it.
            var url = CacheHelper.Get(Command + "_GetTagChildUrl_" + webId) as string;
            // A blank cached value counts as a miss; since "" results below are never stored, a
            // site with no tag channel repeats the lookups on every call.
            if (string.IsNullOrWhiteSpace(url))
            {
                // The tag channel type is the first, by ID, whose controller is "web" and action
                // is "tag" (case-insensitive) for this website.
                var list = WebInfoChannelTypeManager.GetAllList(1, m => m.TargetWebInfoId == webId
                  && m.ControllerName.ToLower() == "web" && m.ActionName.ToLower() == "tag", m => m.ID);
                if (list == null || list.Count == 0)
                {
                    return "";
                }
                var webInfoChannelTypeId = list[0].ID;
                //获取站点详情地址
                var channels = ChannelManager.GetAllList(1, li => li.WebInfoChannelTypeId == webInfoChannelTypeId && li.Status, m => m.ID);
                if (channels == null || channels.Count == 0)
                {
                    return "";
                }
                // Example: a ChildUrl of "tag/{channelId}/{articleId}" with channel 7 becomes
                // "tag/7/{articleId}"; the article placeholder is left for GetTagUrl to fill.
                url = channels[0].ChildUrl.Replace("{channelId}", channels[0].ID.ToString());
                CacheHelper.Set(Command + "_GetTagChildUrl_" + webId, url);
            }
            return url;
        }

        /// <summary>
        /// 获取标签栏目
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static Models.Channel GetTagChannel(long webId)
        {
            // Uses the same two-step lookup as GetTagChildUrl but has no cache and returns the
            // channel record itself, or null.
            Models.Channel model = null;
            var list = WebInfoChannelTypeManager.GetAllList(1, m => m.TargetWebInfoId == webId
                  && m.ControllerName.ToLower() == "web" && m.ActionName.ToLower() == "tag", m => m.ID);
            if (list != null && list.Count > 0)
            {
                var webInfoChannelTypeId = list[0].ID;
                //获取站点详情地址
                var channels = ChannelManager.GetAllList(1, m => m.WebInfoChannelTypeId == webInfoChannelTypeId && m.Status, m => m.ID);
                if (channels != null && channels.Count > 0)
                {
                    model = channels[0];
                }
            }
            return model;
        }
        /// <summary>
        /// 获取标签地址
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static string GetTagChannelUrl(long webId)
        {
            // Uses its own cache key but the same "ArticleTag_" prefix, so RemoveCache clears it
            // too.
            var url = CacheHelper.Get(Command + "_GetTagChannelUrl_" + webId) as string;
            if (string.IsNullOrWhiteSpace(url))
            {
                var model = GetTagChannel(webId);
                // When no enabled tag channel exists, nothing is cached and the result is whatever
                // the cache returned, so callers should check for blank.
                if (model != null)
                {
                    //获取站点详情地址
                    url = model.Url.Replace("{channelId}", model.ID.ToString());
                    CacheHelper.Set(Command + "_GetTagChannelUrl_" + webId, url);
                }
            }
            return url;
        }



        /// <summary>
        /// 获取标签地址，不能确定是否推送，建议搜索前面的ID
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static string GetTagUrl(long webId, long Id)
        {
            // Fills "{articleId}" with the tag ID; example: "tag/7/{articleId}" for tag 42 gives
            // "tag/7/42". With no tag channel this returns "".
            return GetTagChildUrl(webId).Replace("{articleId}", Id.ToString());
        }

        #region 提交搜索引擎收录
        /// <summary>
        ///   推送搜索引擎
        /// </summary> 
        /// <param name="webId">网站ID</param>
        /// <param name="idlist">ID集合</param>  
        public static ResultModel PushList(long webId, IList<long> idlist)
        {
            // Result codes run from 200000 to 200005; the final result comes from
            // UrlSubmitConfigManager.Push.
            ResultModel result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 200000, "请选择要推送的信息！");
                return result;
            }

            var web = Lanravia.WebInfoManager.GetModelbyId(webId);
            // A missing or disabled website stops the push, since its links would not be
            // reachable.
            if (web == null || web.status == false)
            {
                result.Set(false, 200001, "当前网站目录被禁止访问,该目录下链接不会被推送！");
                return result;
            }
            var tagChildUrl = GetTagChildUrl(webId);

            // With no tag detail channel there is no URL pattern, so nothing could be built.
            if (string.IsNullOrWhiteSpace(tagChildUrl))
            {
                result.Set(false, 200005, "尚未创建标签详情页的栏目或栏目被禁止访问，请创建后再进行该操作！");
                return result;
            }

            // Same cross-website guard as DeleteList: one foreign ID refuses the whole request.
            var tags = GetAllList(0, li => idlist.Contains(li.ID) && li.WebInfoId != webId);
            if (tags != null && tags.Count > 0)
            {
                result.Set(false, 200002, "部分标签已更改，请刷新后再试！");
                return result;
            }
            // Hidden tags are dropped quietly; the request fails only if no visible tag remains.
            tags = GetAllList(0, li => idlist.Contains(li.ID) && li.IsShow && li.WebInfoId == webId);
            if (tags == null || tags.Count == 0)
            {
                result.Set(false, 200003, "请选择要推送的标签,禁止访问的标签地址不会被推送！");
                return result;
            }

            // Used to make site-relative links absolute; the trailing "/" pairs with
            // TrimStart('/') below to give exactly one slash.
            var rootUrl = Lanravia.Common.GetRootUrl() + "/";
            List<string> list = tags.Select(x =>
            {

                var url = GetTagUrl(webId, x.ID);
                if (!string.IsNullOrWhiteSpace(url))
                {
                    // GetWebUrl joins the path to the site, then GetChildUrl resolves it for this
                    // tag's ID.
                    var webUrl = Lanravia.CommonMvc.GetChildUrl(Lanravia.CommonMvc.GetWebUrl(web, "", url), 0, x.ID);
                    // Absolute http or https links are submitted as they are; the check ignores
                    // case.
                    if (webUrl.ToLower().StartsWith("http://") || webUrl.ToLower().StartsWith("https://"))
                    {
                        return webUrl;
                    }
                    // This placeholder link is turned into "" so the Where below removes it.
                    if (webUrl == "javascript:void(0);")
                    {
                        return "";
                    }
                    // Example: with root R and webUrl "/tag/7/42", the result is "R/tag/7/42".
                    return rootUrl + webUrl.TrimStart('/');
                }
                else
                {
                    return "";
                }
            }).Distinct().Where(x => x != "").Select(y => y).ToList();

            // Distinct removes duplicate URLs and empty entries are dropped before submission, so
            // the list can be shorter than the selection; the false flag is passed through
            // unchanged.
            result = UrlSubmitConfigManager.Push(false, list);

            return result;


        }
        #endregion


        /// <summary>
        /// 从单位表重置排序
        /// </summary>
        /// <param name="webId"></param>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel ResetOrder(long webId, IList<long> idlist)
        {
            // Result codes run from 7000 to 7003; 7000 is used both for an empty request and when
            // no matching rows remain.
            var result = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 7000, "请选择要重置排序的信息！");
                return result;
            }
            // Refuses the batch if any ID belongs to another website.
            var tags = GetAllList(0, li => idlist.Contains(li.ID) && li.WebInfoId != webId);
            if (tags != null && tags.Count > 0)
            {
                result.Set(false, 7001, "部分信息已更改，请刷新后再试！");
                return result;
            }
            // Loaded in current order (SortTime then ID, with the false flags used for upward
            // neighbours in MoveOrderBy), so the rewrite below keeps the relative order.
            tags = GetAllList(0, li => idlist.Contains(li.ID) && li.WebInfoId == webId, new Dictionary<Expression<Func<Models.ArticleTag, object>>, bool>() {
                { m => m.SortTime, false },
                { m => m.ID, false }
                });
            if (tags == null || tags.Count == 0)
            {
                result.Set(false, 7000, "请选择要重置排序的信息！");
                return result;
            }
            // Walks from the last tag back to the first, giving each a time one second earlier;
            // example: three tags at time T get T-2s, T-1s and T, evenly spaced and ending at now.
            DateTime time = TimeHelper.Now;
            for (int i = tags.Count; i > 0; i--)
            {
                tags[i - 1].SortTime = time;
                time = time.AddSeconds(-1);
            }
            // All rewritten tags are saved in one UpdateList call.
            if (DAL.ArticleTagServices.UpdateList(tags))
            {
                RemoveCache();
                result.Set(true, 7002, "操作成功！");
                return result;
            }
            result.Set(false, 7003, "操作失败！");
            return result;
        }



        #region 更新信息

        /// <summary>
        /// 获取信息
        /// ID=Id and WebInfoId=webId
        /// </summary>
        /// <param name="ID"></param> 
        /// <returns></returns>
        public static Models.ArticleTag GetModelbyId(long ID, long webId)
        {
            // Website-scoped lookup; a tag owned by another site returns null, just as a missing
            // one does.
            var list = GetAllList(1, li => li.ID == ID && li.WebInfoId == webId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        /// <summary>
        /// 获取ArticleTag表 按照标题Title查询
        /// </summary>
        /// <param name="title">标题</param>
        /// <returns></returns>
        public static Models.ArticleTag GetModelbyTitle(string title, long webId)
        {
            // Exact title match within one website, used by Insert and Update to enforce unique
            // titles per site.
            var list = GetAllList(1, li => li.Title == title && li.WebInfoId == webId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 获取表
        /// 表说明：文章标签
        /// </summary>
        /// <param name="ID">信息ID</param>
        /// <returns></returns>
        public static Models.ArticleTag GetModelbyId(long ID)
        {
            // Goes straight to the DAL with no website filter and no cache.
            return DAL.ArticleTagServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 更新表访问量
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static ResultModel UpdateClicks(long Id)
        {
            var result = new ResultModel(Command);
            // Any return of 0 or more counts as success, so an ID that matches no row still
            // reports success; codes 2001/2002 are also used by Update.
            if (DAL.ArticleTagServices.UpdateClicks(Id) > -1)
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
        /// 更新关联
        /// </summary>
        /// <param name="Id"></param>
        /// <returns></returns>
        public static ResultModel UpdateCount(long Id)
        {
            var result = new ResultModel(Command);
            // Recomputes the relation count for one tag; same success rule as UpdateClicks.
            if (DAL.ArticleTagServices.UpdateCount(Id) > -1)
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
        /// 更新所有关联
        /// </summary>
        /// <returns></returns>
        public static ResultModel UpdateCount()
        {
            var result = new ResultModel(Command);
            // Recomputes relation counts for every tag at once.
            if (DAL.ArticleTagServices.UpdateCount() > -1)
            {
                result.Set(true, 2001, "操作成功！");
            }
            else
            {
                result.Set(false, 2002, "操作失败！");
            }
            return result;
        }
        #endregion

        #region 通用方法
        /// <summary>
        /// 分页获得一个列表
        /// </summary>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetAllList(int pageSize, int pageIndex, out long doCount
            , Expression<Func<Models.ArticleTag, Object>> linqOrder = null
            , bool isDesc = false, Expression<Func<Models.ArticleTag, bool>> linqWhere = null)
        {

            // Thin pass-throughs to the shared generic data service; no visibility filter or cache
            // is added here.
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);

        }

        /// <summary>
        /// 分页获得一个列表
        /// </summary>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Models.ArticleTag, Object>>, bool> linqOrder, Expression<Func<Models.ArticleTag, bool>> linqWhere = null)
        {
            // Multi-key ordering: each expression maps to a bool flag, applied in insertion order.
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获得一个列表
        /// </summary>
        /// <param name="count">数量 </param>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetAllList(int count = 0, Expression<Func<Models.ArticleTag, bool>> linqWhere = null, Expression<Func<Models.ArticleTag, object>> linqOrder = null, bool isDesc = false)
        {

            // Called across this class with a count of 1 for single-row lookups and 0 for the bulk
            // ID queries.
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(count, linqWhere, linqOrder, isDesc);

        }

        /// <summary>
        /// 获得一个列表
        /// </summary>
        /// <param name="count">数量 </param>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetAllList(int count, Expression<Func<Models.ArticleTag, bool>> linqWhere
            , Dictionary<Expression<Func<Models.ArticleTag, Object>>, bool> linqOrder)
        {
            // Dictionary-ordered variant, used by MoveOrderBy and ResetOrder.
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(count, linqWhere, linqOrder);
        }


        /// <summary>
        /// 获取总数量
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<Models.ArticleTag, bool>> linqWhere = null)
        {
            // No filter is added; a null linqWhere is passed through as is.
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetCount(linqWhere);
        }
        #endregion
        #region 前台

        /// <summary>
        /// 前台方法使用，过滤掉没有审核的信息
        /// </summary>
        /// <param name="count"></param> 
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetReceptionAllList(int count, Expression<Func<Models.ArticleTag, bool>> linqWhere
            , Expression<Func<Models.ArticleTag, object>> linqOrder, bool isDesc)
        {
            // A null filter becomes an always-true predicate so the IsShow condition can be ANDed
            // on.
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Models.ArticleTag>();
            }
            if (linqOrder == null)
            {
                // With no order given, results come sorted by ID.
                linqOrder = model => model.ID;
            }
            // Every public-site query ends up with IsShow = true, so disabled tags never appear
            // there whatever filter the caller passes.
            linqWhere = linqWhere.And(li => li.IsShow == true);
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 前台方法使用，过滤掉没有审核的信息
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetReceptionAllList(int count, Expression<Func<Models.ArticleTag, bool>> linqWhere
            , Dictionary<Expression<Func<Models.ArticleTag, object>>, bool> linqOrder = null)
        {
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Models.ArticleTag>();
            }
            // The default public order puts pinned tags first, then SortTime, then ID, using the
            // true flags.
            if (linqOrder == null)
            {
                linqOrder = new Dictionary<Expression<Func<Models.ArticleTag, Object>>, bool>() {
                    { model => model.IsTop, true },
                    { model => model.SortTime, true },
                    { model => model.ID, true }};
            }
            // IsShow is ANDed after the defaults are applied, so a caller-supplied filter cannot
            // widen visibility.
            linqWhere = linqWhere.And(li => li.IsShow == true);
            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(count, linqWhere, linqOrder);
        }


        /// <summary>
        /// 前台方法使用，过滤掉没有审核的信息
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetReceptionAllList(int pageSize, int pageIndex, out long doCount
           , Expression<Func<Models.ArticleTag, bool>> linqWhere = null
           , Dictionary<Expression<Func<Models.ArticleTag, Object>>, bool> linqOrder = null)
        {
            // Paged version of the same rules: always-true default filter, pinned-first default
            // order and a forced IsShow filter.
            if (linqWhere == null)
            {
                linqWhere = MyExtensions.True<Models.ArticleTag>();
            }
            if (linqOrder == null)
            {
                linqOrder = new Dictionary<Expression<Func<Models.ArticleTag, Object>>, bool>() {
                    { model => model.IsTop, true },
                    { model => model.SortTime, true },
                    { model => model.ID, true }};
            }
            // The total written to doCount therefore counts only visible tags.
            linqWhere = linqWhere.And(li => li.IsShow == true);

            return MySystemData.MySystemDataServiceBase<Models.ArticleTag>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);

        }

        /// <summary>
        /// 获取标签集合
        /// </summary>
        /// <param name="strIdlist"></param>
        /// <returns></returns>
        public static IList<Models.ArticleTag> GetTagAllList(string strIdlist)
        {
            // Parses a comma-separated ID string; IDs of hidden or missing tags are left out of
            // the result.
            List<long> idlist = StringHelper.GetLongList(strIdlist, ',');
            // A null query result becomes an empty list, so callers never receive null.
            return GetReceptionAllList(0, m => idlist.Contains(m.ID))?.ToList() ?? new List<Models.ArticleTag>();
        }


        /// <summary>
        /// 获取标签集合
        /// </summary>
        /// <param name="strIdlist"></param>
        /// <returns></returns>
        public static IList<string> GetTagList(string strIdlist)
        {
            // Same parsing and visibility rules as GetTagAllList, but returns only titles.
            List<long> idlist = StringHelper.GetLongList(strIdlist, ',');
            // Titles follow the default public order, not the order of the IDs in the input
            // string.
            return GetReceptionAllList(0, m => idlist.Contains(m.ID))?.Select(x => x.Title).ToList() ?? new List<string>();
        }
        #endregion

 

    }
}
