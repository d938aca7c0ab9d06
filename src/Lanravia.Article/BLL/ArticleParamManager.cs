/*
 * Business layer for article parameters. It builds the admin grid and the form validator, then
 * checks and saves inserts, updates, deletes and copies through ArticleParamServices, reorders
 * rows by exchanging SortTime values, and serves lists and dictionaries from the cache. Value must
 * be unique within one site (WebInfoId) and one parameter type, and Insert and Update check this
 * before writing. After each successful write, RemoveCache clears every cached reader result.
 * Insert, Update, both deletes and CopyList also call ArticleParamTypeManager.UpdateCount for each
 * type whose membership may have changed.
 */
using Lanravia.DAL;
using static Lanravia.UIContextBase;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Linq.Expressions;
namespace Lanravia.BLL
{
    public class ArticleParamManager
    {
        #region 配置相关
        /// <summary>
        /// Prefix shared by the grid name, the action URLs (List, Edit, Add, Move, Copy,
        /// ResetOrder, Delete), the validator key, every ResultModel and every cache key.
        /// RemoveCache depends on all cache keys starting with this value followed by an
        /// underscore.
        /// </summary>
        private static string Command = "ArticleParam";

        /// <summary>
        /// 获取flexigird配置
        /// </summary>
        /// <returns></returns>
        public static FlexiGrid GetGrid()
        {
            // Loaded once per grid build and captured by the category column's lambda. Each row's
            // type id is looked up as a string, and an id with no entry shows as an empty cell.
            Dictionary<string, string> paramTypeList = ArticleParamTypeManager.GetDictionaryList();

            // Columns are shown in the order they are added, so the move buttons added below sit
            // between SortTime and the AddTime/AddIp columns.
            FlexiGrid gride = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List")
                        .SetUsePager(true)
                      .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ArticleParam>((m) => { return m.ID; })))
                       .AddGridColumn(new GridColumn("分类", "ArticleParamTypeId", GridServiceFun.Creat<ArticleParam>((m) => { return paramTypeList.Lanravia_GetOrDefault(m.ArticleParamTypeId.ToString(), ""); }), align: "center", width: 100))
                       .AddGridColumn(new GridColumn("名称", "Title", GridServiceFun.Creat<ArticleParam>((m) => { return m.Title; }), align: "left", width: 200))
                       .AddGridColumn(new GridColumn("图片", "Image", GridServiceFun.Creat<ArticleParam>((m) => { return LinkHelper.GetImage("followtips", m.Image, m.Image, 56, 16, ""); }), align: "center", width: 60))
                       .AddGridColumn(new GridColumn("值", "Value", GridServiceFun.Creat<ArticleParam>((m) => { return m.Value; }), align: "center", width: 50))
                       .AddGridColumn(new GridColumn("排序时间", "SortTime", GridServiceFun.Creat<ArticleParam>((m) => { return m.SortTime.FormatTime(); }), align: "center", width: 120));


                    #region 操作按钮
            // Operation buttons are added only when an admin principal with a user model is
            // present. Without one, the grid is read-only apart from its search fields.
            AuthorizeIdentity<PermissionsAdmin> authorizeIdentity = null;
            authorizeIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (authorizeIdentity != null && authorizeIdentity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Edit").success)
                {
                    // The per-row value is a constant: false for the move-down button and true for
                    // move-up. This matches the move flag of MoveOrderBy, where true moves a row
                    // up.
                    gride.AddGridColumnButton(new GridColumnButton("Article_ApiManager", Lanravia.Enum.GridColumnButtonType.ORDERPOST, "下移", "Edit_moveDown", GridServiceFun.Creat<ArticleParam>((m) => { return false; }), "layui-btn-moveDown", Command + "Move", width: 80));
                    gride.AddGridColumnButton(new GridColumnButton("Article_ApiManager", Lanravia.Enum.GridColumnButtonType.ORDERPOST, "上移", "Edit_moveUp", GridServiceFun.Creat<ArticleParam>((m) => { return true; }), "layui-btn-moveUp", Command + "Move", width: 80));
                }
            }

            gride.AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<ArticleParam>((m) => { return m.AddTime.FormatTime(); }), align: "center", width: 120))
                       .AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<ArticleParam>((m) => { return m.AddIp; }), align: "center", width: 100));
            if (authorizeIdentity != null && authorizeIdentity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Edit").success)
                {
                    // The edit button takes each row's ID, which fills the {id} placeholder in the
                    // Edit URL.
                    gride.AddGridColumnButton(new GridColumnButton("Article_Manager", Lanravia.Enum.GridColumnButtonType.EDIT, "修改", "Edit_ID", GridServiceFun.Creat<ArticleParam>((m) => { return m.ID; }), "edit", Command + "Edit?id={id}", width: 60));
                }
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Add").success)
                {
                    gride.AddGridButton(new GridButton("Article_Manager", GridButtonType.RedirectURL, "Add", "添加", Command + "Add", "add", " "));
                    // Copy and reset-order are offered only when the cached web config has its
                    // debug flag set, and only to users who also hold the Add permission.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        gride.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.AJAXPOST, "Post", "复制", Command + "Copy", "post", " "))
                            .AddGridButton(new GridButton("Article_ApiManager", GridButtonType.AJAXPOST, "Order", "重置排序", Command + "ResetOrder", "post", " "));
                    }
                }
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Delete").success)
                {
                    gride.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.AJAXPOST, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }
            #endregion

            #region 查询条件


            // The category filter is built from a fresh call to the same type dictionary that the
            // grid column uses.
            gride.AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl.SELECT, false, "ArticleParamTypeId", "请选择分类", "", 0, ArticleParamTypeManager.GetDictionaryList()))
                .AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl.TEXT, true, "Title", "标题", "", 100));
            #endregion

            return gride;
        }

        /// <summary>
        /// Insert and Update both validate against group "1". The isUpdate flag changes only the
        /// Value field, which is disabled when editing. Validation covers the category (at least
        /// one character), Title (1 to 200 characters), Image (1 to 200), Theme (1 to 50) and Value
        /// (the range 1 to 99999999). SortTime has no validator.
        /// </summary>
        public static FormValidator GetFormValidator(string groupName, bool isUpdate)
        {
            return UIContextBase.SimpleFormValidator("基本信息", Command + "GetFormValidator_")
                 .SetGroup(groupName)
                 .AddFormValidatorItem((op) =>
                 {
                     op.Creat("所属分类", "ArticleParamTypeId", Lanravia.Enum.DoNetControl.SELECT).SetDefaultValue("")
                     .SetParam(ArticleParamTypeManager.GetDictionaryList())
                     .SetOnShow("请选择所属分类", "请选择所属分类", "请选择所属分类")
                     .SetInputValidator(new InputValidator(FormValidType.String, "1", int.MaxValue.ToString(), "请选择所属分类"));
                 })
                 .AddFormValidatorItem((op) =>
                 {
                     op.Creat("标题", "Title", Lanravia.Enum.DoNetControl.TEXT).SetDefaultValue("")                      
                     .SetOnShow("请输入标题", "请输入标题", "请输入标题")
                     .SetInputValidator(new InputValidator(FormValidType.String, "1", 200.ToString(), "标题请输入200字符以内"));
                 })
                  .AddFormValidatorItem((op) =>
                  {
                      op.Creat("排序时间", "SortTime", Lanravia.Enum.DoNetControl.DATETIME).SetDefaultValue("")
                      .SetOnShow("排序用于前台展示并对多条信息进行排序，排序大者先显示", "请输入排序", "请输入排序");
                  })
                 .AddFormValidatorItem((op) =>
                 {
                     op.Creat("图片", "Image", Lanravia.Enum.DoNetControl.PHOTO).SetDefaultValue("").SetOnShow("请上传图片", "请上传图片", "")
                     .SetInputValidator(new InputValidator(FormValidType.String, "1", 200.ToString(), "图片地址长度应在1-200字符之间"));
                 })
                 .AddFormValidatorItem((op) =>
                 {
                     op.Creat("主题", "Theme", Lanravia.Enum.DoNetControl.COLOR).SetDefaultValue("").SetOnShow("请输入主题", "请输入主题", "")
                     .SetInputValidator(new InputValidator(FormValidType.String, "1", 50.ToString(), "主题长度应在1-50字符之间"));
                 })
                 .AddFormValidatorItem((op) =>
                 {
                     // Value is the field checked for uniqueness. On update it is disabled in the
                     // form, so the key normally stays as it was.
                     op.Creat("唯一值", "Value", Lanravia.Enum.DoNetControl.INT).SetDefaultValue("").SetDisable(isUpdate).SetOnShow("请输入唯一值", "请输入唯一值", "请输入唯一值")
                 .SetInputValidator(new InputValidator(FormValidType.Range, "1", "99999999", "唯一值请输入[1,99999999]区间的数字"));
                 });
        }

        /// <summary>
        /// Removes every key beginning with "ArticleParam_". This clears the GetListbyChannelId and
        /// GetDictionaryList entries for all sites and types, not just the ones that changed.
        /// </summary>
        public static void RemoveCache()
        {
            CacheHelper.RemoveStart(Command + "_");
        }

        #endregion

        #region 编辑相关
        /// <summary>
        /// 添加(必须)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Insert(ArticleParam model)
        {
            // Result codes 1000 to 1003 identify the step at which the insert stopped.
            ResultModel resultModel = new ResultModel(Command);
            if (model == null)
            {
                resultModel.Set(false, 1000, "获取信息失败！");
                return resultModel;
            }
            // On a validation failure, the validator's own ResultModel, with its message, is
            // returned unchanged.
            resultModel = GetFormValidator("1", false).Check(model);
            if (resultModel.success)
            {
                resultModel.Set(Command);
                // Uniqueness is looked up by the submitted WebInfoId, ArticleParamTypeId and
                // Value. Any existing row with the same three values blocks the insert.
                if (GetModelbyValue(model.WebInfoId, model.ArticleParamTypeId, model.Value) != null)
                {
                    resultModel.Set(false, 1001, "该参数值已存在！");
                    return resultModel;
                }
                // AddTime and AddIp are set here on the server. SortTime is not set and keeps
                // whatever the submitted model holds.
                model.AddTime = TimeHelper.Now;
                model.AddIp = IPUrlHelper.GetIP();
                model.ID = ArticleParamServices.Insert(model);
                // The data layer signals failure with an ID of zero or less. Only a positive ID
                // counts as saved.
                if (model.ID > 0)
                {
                    // The new row's type is recounted before the cache is cleared.
                    ArticleParamTypeManager.UpdateCount(new List<long>() { model.ArticleParamTypeId });
                    RemoveCache();
                    resultModel.Set(true, 1002, "操作成功！", model);
                    return resultModel;
                }
                resultModel.Set(false, 1003, "操作失败！");
                return resultModel;
            }
            return resultModel;
        }
        /// <summary>
        /// 修改(必须)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Update(ArticleParam model, long webId)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (model == null)
            {
                resultModel.Set(false, 2000, "获取信息失败！");
                return resultModel;
            }
            // Uses the same validator as GetFormValidator(…, true), so the disabled Value field is
            // part of the item list.
            resultModel = GetFormValidator("1", true).Check(model);
            if (resultModel.success)
            {
                resultModel.Set(Command);
                // A match on the same site, type and Value is allowed only when it is this record
                // itself. For example, re-saving ID 7 finds ID 7 and passes, but finding ID 9
                // fails with 1001. This check uses the submitted WebInfoId and runs before the
                // record is loaded.
                ArticleParam sameValue = GetModelbyValue(model.WebInfoId, model.ArticleParamTypeId, model.Value);
                if (sameValue != null && sameValue.ID != model.ID)
                {
                    resultModel.Set(false, 1001, "该参数值已存在！");
                    return resultModel;
                }
                ArticleParam oldModel = GetModelbyId(model.ID);
                // A record that belongs to another site is reported as not found, so webId limits
                // edits to the caller's site.
                if (oldModel == null || oldModel.WebInfoId != webId)
                {
                    resultModel.Set(false, 2002, "未找到该信息！");
                    return resultModel;
                }
                // Saved before SetChangeValue overwrites the type. UpdateCount can then recount
                // both the old and the new category when a parameter moves between types. When the
                // type is unchanged, the same id is passed twice.
                long oldParamTypeId = oldModel.ArticleParamTypeId;
                // Changes are copied onto the loaded record, and that record is what gets saved
                // and returned. The validator's item list is passed to decide which values carry
                // over from the submitted model.
                UI.SetChangeValue(oldModel, model, GetFormValidator("1", true).GetFormValidatorItemArray());

                if (ArticleParamServices.Update(oldModel))
                {
                    ArticleParamTypeManager.UpdateCount(new List<long>() { oldParamTypeId, oldModel.ArticleParamTypeId });
                    RemoveCache();
                    resultModel.Set(true, 2003, "操作成功！", oldModel);
                    return resultModel;
                }

                resultModel.Set(false, 2004, "操作失败！");
                return resultModel;
            }
            return resultModel;
        }
        #endregion

        #region 操作相关
        /// <summary>
        /// 删除(必须)
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long webId, long id)
        {
            // Result codes 3000 to 3003 identify the outcome of a single delete.
            ResultModel resultModel = new ResultModel(Command);
            ArticleParam model;
            model = GetModelbyId(id);
            // A missing id, or one owned by another site, returns success (3000, data 0) without
            // deleting anything. Deleting an id that is already gone therefore does not report an
            // error.
            if (model == null || model.WebInfoId != webId)
            {
                resultModel.Set(true, 3000, "操作成功！", 0);
                return resultModel;
            }
            if (ArticleParamServices.DeletebyId(id))
            {
                // The deleted row's type count is refreshed from the row that was loaded before
                // the delete.
                ArticleParamTypeManager.UpdateCount(new List<long>() { model.ArticleParamTypeId });
                RemoveCache();

                resultModel.Set(true, 3002, "操作成功！");
                return resultModel;
            }
            resultModel.Set(false, 3003, "操作失败！");
            return resultModel;
        }
        /// <summary>
        /// 批量删除(必须)
        /// </summary>
        /// <param name="idlist"></param>
        public static ResultModel DeleteList(long webId, IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 4000, "请选择要删除的信息！");
                return resultModel;
            }
            IList<ArticleParam> li;

            // A count of 0 fetches every match. Ids that belong to other sites are filtered out
            // here, not rejected.
            li = GetAllList(0, (m) => m.WebInfoId == webId && idlist.Contains(m.ID));
            if (li == null || li.Count == 0)
            {
                // No matching rows on this site returns a result with success false and code 4001.
                resultModel.Set(false, 4001, "操作成功！");
                return resultModel;
            }
            // The ids come from the fetched rows, not from idlist, so only rows owned by webId
            // reach the delete.
            List<long> ids = new List<long>();
            foreach (ArticleParam param in li)
            {
                ids.Add(param.ID);
            }

            if (ArticleParamServices.DeleteList(ids))//批量删除
            {
                // Type ids are taken from the fetched rows and may repeat. For example, three
                // deleted rows of type 4 pass [4, 4, 4].
                IEnumerable<long> paramTypeIds = li.Select(m => m.ArticleParamTypeId);
                ArticleParamTypeManager.UpdateCount(paramTypeIds == null ? null : paramTypeIds.ToList());

                RemoveCache();
                resultModel.Set(true, 4004, "操作成功！");
                return resultModel;
            }
            resultModel.Set(false, 4005, "操作失败！");
            return resultModel;
        }
        /// <summary>
        /// 复制(必须)
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel CopyList(long webId, IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);

            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 5000, "请选择要复制的信息！");
                return resultModel;
            }
            IList<ArticleParam> li;

            // Copying uses the same site filter as DeleteList, so only rows owned by webId are
            // duplicated.
            li = GetAllList(0, (m) => m.WebInfoId == webId && idlist.Contains(m.ID));
            if (li == null || li.Count == 0)
            {
                resultModel.Set(false, 5002, "请选择要复制的信息！");
                return resultModel;
            }
            List<ArticleParam> copies = new List<ArticleParam>();
            foreach (ArticleParam param in li)
            {
                // Each source row's values are copied into a new ArticleParam by CopyToModel, and
                // the resulting list is inserted in one batch.
                copies.Add(param.CopyToModel(new ArticleParam()));
            }


            if (ArticleParamServices.InsertList(copies))//批量插入
            {
                // Distinct is applied so each affected type is recounted once. For example, copies
                // of types [2, 2, 5] recount [2, 5].
                ArticleParamTypeManager.UpdateCount(copies.Select(m => m.ArticleParamTypeId).Distinct().ToList());
                RemoveCache();
                resultModel.Set(true, 5003, "操作成功！");
                return resultModel;
            }
            resultModel.Set(false, 5004, "操作失败！");
            return resultModel;
        }

        /// <summary>
        /// Moves one row a step up or down among rows of the same type. It finds the nearest
        /// neighbour in the chosen direction and exchanges SortTime values with it. A webId of 0 or
        /// less skips both the ownership check and the site filter. The caller's exp narrows the
        /// set of neighbours further.
        /// </summary>
        public static ResultModel MoveOrderBy(long Id, long webId, bool move, Expression<Func<ArticleParam, bool>> exp)
        {
            ResultModel resultModel = new ResultModel(Command);

            ArticleParam model = GetModelbyId(Id);
            if (model == null || (webId > 0 && model.WebInfoId != webId))
            {
                resultModel.Set(false, 6000, "获取信息失败！");
                return resultModel;
            }
            if (exp == null)
            {
                // A missing filter becomes an always-true expression, so the And calls below have
                // something to build on.
                exp = MyExtensions.True<ArticleParam>();
            }
            // Copied into a local so that the expression captures a plain value rather than the
            // loaded model.
            long paramTypeId = model.ArticleParamTypeId;

            exp = exp.AndIF(webId > 0, (m) => m.WebInfoId == webId).And((m) => m.ArticleParamTypeId == paramTypeId);//搜索条件
            DateTime time = model.SortTime;

            IList<ArticleParam> li = null;
            //如果上移、
            if (move)
            {
                // Up looks for rows with SortTime at or above the current one, and the row itself
                // is excluded by ID. The query returns one row, ordered by SortTime and then ID.
                exp = exp.And((m) => m.SortTime >= time && m.ID != Id);

                li = GetAllList(1, exp, new Dictionary<Expression<Func<ArticleParam, object>>, bool>() { { (m) => m.SortTime, false }, { (m) => m.ID, false } });
            }
            else//下移
            {
                // Down is the mirror case: rows at or below the current SortTime, with the
                // opposite sort direction, also limited to one row.
                exp = exp.And((m) => m.SortTime <= time && m.ID != Id);

                li = GetAllList(1, exp, new Dictionary<Expression<Func<ArticleParam, object>>, bool>() { { (m) => m.SortTime, true }, { (m) => m.ID, true } });
            }
            if (li != null && li.Count > 0)
            {
                // If the neighbour has exactly the same SortTime, exchanging the values would
                // change nothing. The moved row is shifted by one second instead. For example,
                // both rows at 10:00:05 moving up gives the moved row 10:00:06. The neighbour
                // keeps 10:00:05 but is still written.
                if (model.SortTime == li[0].SortTime)
                {
                    model.SortTime = model.SortTime.AddSeconds(move ? 1 : -1);
                }
                else
                {
                    // Otherwise the two times are exchanged. For example, moved row 10:00:05 and
                    // neighbour 10:00:09 become 10:00:09 and 10:00:05. The local time keeps the
                    // original value for the neighbour.
                    model.SortTime = li[0].SortTime;
                    li[0].SortTime = time;
                }
                //值互换
                if (ArticleParamServices.UpdateList(new List<ArticleParam>() { model, li[0] }))
                {
                    RemoveCache();

                    resultModel.Set(true, 6001, "操作成功！");
                    return resultModel;
                }
                resultModel.Set(false, 6002, "操作失败！");
                return resultModel;
            }
            else
            {
                // No neighbour means the row is already at the end in that direction. This is
                // reported as success without any write.
                resultModel.Set(true, 6001, "操作成功！");
                return resultModel;
            }




        }

        /// <summary>
        /// 重置排序
        /// </summary>
        /// <param name="idlist"></param>
        /// <returns></returns>
        public static ResultModel ResetOrder(IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command);

            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 7000, "请选择要重置排序的信息！");
                return resultModel;
            }
            IList<ArticleParam> li;
            // Rows are fetched ordered by SortTime and then ID. That order decides which row gets
            // the latest time.
            li = GetAllList(0, (m) => idlist.Contains(m.ID), new Dictionary<Expression<Func<ArticleParam, object>>, bool>() { { (m) => m.SortTime, false }, { (m) => m.ID, false } });
            if (li == null || li.Count == 0)
            {
                resultModel.Set(false, 7000, "请选择要重置排序的信息！");
                return resultModel;
            }
            DateTime time = TimeHelper.Now;
            // The loop runs from the last row to the first, starting at the current time and
            // stepping back one second each time. For three rows at T, li[2] gets T, li[1] gets
            // T-1s and li[0] gets T-2s. Ties in the old SortTime values are therefore broken by
            // ID.
            for (int i = li.Count; i > 0; i--)
            {
                li[i - 1].SortTime = time;
                time = time.AddSeconds(-1);
            }
            //批量更新
            if (ArticleParamServices.UpdateList(li))
            {
                RemoveCache();
                resultModel.Set(true, 7002, "操作成功！");
                return resultModel;
            }
            resultModel.Set(false, 7003, "操作失败！");
            return resultModel;
        }
        #endregion

        #region 特有

        #region Get
        /// <summary>
        /// 获取一个实体(必须)
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ArticleParam GetModelbyId(long ID)
        {
            // A direct pass-through with no caching and no site check. Callers compare WebInfoId
            // themselves.
            return ArticleParamServices.GetModelbyId(ID);
        }
        public static ArticleParam GetModelbyValue(long webId, long paramTypeId, long value)
        {
            IList<ArticleParam> li;

            // A count of 1 limits the query to one row. GetModelbyValue returns that row or null,
            // which is the lookup behind the uniqueness checks in Insert and Update.
            li = GetAllList(1, (m) => m.ArticleParamTypeId == paramTypeId && m.Value == value && m.WebInfoId == webId);
            if (li != null && li.Count > 0)
            {
                return li[0];
            }
            return null;
        }
        /// <summary>
        /// 获取一栏目的参数列表
        /// </summary>
        /// <param name="paramTypeId"></param>
        /// <returns></returns>
        public static IList<ArticleParam> GetListbyChannelId(long webId, long paramTypeId)
        {
            // The cache key combines the site and the type, for example
            // "ArticleParam_GetListbyChannelId_3_12". Any write clears it through RemoveCache.
            IList<ArticleParam> li = (IList<ArticleParam>)CacheHelper.Get(Command + "_GetListbyChannelId_" + webId + "_" + paramTypeId);

            if (li != null)
            {
                return li;
            }
            Expression<Func<ArticleParam, bool>> exp = MyExtensions.True<ArticleParam>();
            exp = exp.And((m) => m.WebInfoId == webId && m.ArticleParamTypeId == paramTypeId);

            // Ordered by SortTime and then AddTime. The comment on the SortTime field says a
            // larger value is shown first.
            li = GetAllList(0, exp, new Dictionary<Expression<Func<ArticleParam, object>>, bool>() { { model => model.SortTime, true }, { model => model.AddTime, true } });
            // Only a non-null result is cached, so a null from the data layer is queried again on
            // each call.
            if (li != null)
            {
                CacheHelper.Set(Command + "_GetListbyChannelId_" + webId + "_" + paramTypeId, li);
            }
            return li;
        }



        #endregion

        #region GET List
        /// <summary>
        /// 分页获取列表(必须)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static IList<ArticleParam> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleParam, object>> linqOrder = null, bool isDesc = false, Expression<Func<ArticleParam, bool>> linqWhere = null)
        {
            // Paged pass-through. The total number of matches is returned through doCount.
            return ArticleParamServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        /// 分页获取列表(必须)
        /// </summary>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <param name="doCount"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ArticleParam> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleParam, object>>, bool> linqOrder, Expression<Func<ArticleParam, bool>> linqWhere = null)
        {
            return ArticleParamServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        /// 获得列表(必须)
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <param name="isDesc"></param>
        /// <returns></returns>
        public static IList<ArticleParam> GetAllList(int count = 0, Expression<Func<ArticleParam, bool>> linqWhere = null, Expression<Func<ArticleParam, object>> linqOrder = null, bool isDesc = false)
        {
            // Callers in this class pass 0 for a full list and 1 when they need a single row.
            return ArticleParamServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        /// 获得列表(必须)
        /// </summary>
        /// <param name="count"></param>
        /// <param name="linqWhere"></param>
        /// <param name="linqOrder"></param>
        /// <returns></returns>
        public static IList<ArticleParam> GetAllList(int count, Expression<Func<ArticleParam, bool>> linqWhere, Dictionary<Expression<Func<ArticleParam, object>>, bool> linqOrder)
        {
            // Overload that takes several order keys. The dictionary's bool is the sort direction
            // for each key, and the keys are applied in insertion order.
            return ArticleParamServices.GetAllList(count, linqWhere, linqOrder);
        }

        #endregion

        #region GetCount
        /// <summary>
        /// 获取总数(必须)
        /// </summary>
        /// <param name="linqWhere"></param>
        /// <returns></returns>
        public static long GetCount(Expression<Func<ArticleParam, bool>> linqWhere = null)
        {
            // Pass-through count with an optional filter.
            return ArticleParamServices.GetCount(linqWhere);
        }
        /// <summary>
        /// 获取一栏目的参数列表
        /// </summary>
        /// <param name="paramTypeId"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList(long webId, long paramTypeId)
        {
            // Maps each parameter's Value, as a string, to its Title for one site and type. It is
            // cached under a key that includes webId.
            Dictionary<string, string> li = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetDictionaryList_" + webId + "_" + paramTypeId);

            if (li == null)
            {

                li = new Dictionary<string, string>();

                Expression<Func<ArticleParam, bool>> exp = MyExtensions.True<ArticleParam>();
                exp = exp.And((m) => m.WebInfoId == webId && m.ArticleParamTypeId == paramTypeId);

                IList<ArticleParam> paramList = GetAllList(0, exp, new Dictionary<Expression<Func<ArticleParam, object>>, bool>() { { model => model.SortTime, true }, { model => model.AddTime, true } });
                // An empty result is returned as an empty dictionary but is not cached, so it is
                // rebuilt on every call until rows exist.
                if (paramList != null && paramList.Count > 0)
                {
                    foreach (ArticleParam param in paramList)
                    {
                        // Assigning by index means that when two rows share a Value, the one later
                        // in sort order wins.
                        li[param.Value.ToString() ?? ""] = param.Title;
                    }
                    CacheHelper.Set(Command + "_GetDictionaryList_" + webId + "_" + paramTypeId, li);
                }
            }
            return li;
        }
        /// <summary>
        /// 获取一栏目的参数列表
        /// </summary>
        /// <param name="paramTypeId"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList(long paramTypeId)
        {
            // The cache key has no site part, so it cannot collide with the keys built by the
            // two-argument overload.
            Dictionary<string, string> li = (Dictionary<string, string>)CacheHelper.Get(Command + "_GetDictionaryList_" + paramTypeId);

            if (li == null)
            {

                li = new Dictionary<string, string>();

                Expression<Func<ArticleParam, bool>> exp = MyExtensions.True<ArticleParam>();
                // No site filter is applied. Rows from different sites with the same Value
                // collapse into one entry, and the last one in sort order supplies the Title.
                exp = exp.And((m) => m.ArticleParamTypeId == paramTypeId);

                IList<ArticleParam> paramList = GetAllList(0, exp, new Dictionary<Expression<Func<ArticleParam, object>>, bool>() { { model => model.SortTime, true }, { model => model.AddTime, true } });
                if (paramList != null && paramList.Count > 0)
                {
                    foreach (ArticleParam param in paramList)
                    {
                        li[param.Value.ToString() ?? ""] = param.Title;
                    }
                    // As in the site-scoped version, only a non-empty dictionary is cached.
                    CacheHelper.Set(Command + "_GetDictionaryList_" + paramTypeId, li);
                }
            }
            return li;
        }
        #endregion



        #endregion



    }
}
