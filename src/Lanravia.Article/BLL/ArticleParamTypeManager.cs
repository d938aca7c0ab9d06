/*
 * Provides the admin-side business layer for article parameter categories, between the UI helpers
 * and ArticleParamTypeServices. GetGrid and GetFormValidator describe the list screen and the edit
 * form. Insert and Update reuse that same validator to check input before they write anything.
 * Each successful write calls RemoveCache, so the per-id entries and the two cached dictionaries
 * are rebuilt on the next read. Reads either go straight to the services through the GetAllList
 * overloads or pass through the cache-aside helpers, while UpdateCount recalculates each
 * category's Count from the related parameter rows.
 */
using Lanravia;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Web;

namespace Lanravia.BLL
{
    /// <summary>
    /// Every member is static; the only shared state is Command and whatever CacheHelper holds
    /// under keys built from it.
    /// </summary>
    public class ArticleParamTypeManager
    {
        /// <summary>
        /// Prefix reused for grid and form identifiers, permission menu names such as
        /// "ArticleParamTypeEdit", action URLs, cache keys such as "ArticleParamType_5", and the
        /// ResultModel each operation creates.
        /// </summary>
        private static string Command = "ArticleParamType";

        #region  生成Grid
        /// <summary>
        /// Builds the paged list grid with five columns, each filled by a selector lambda over
        /// ArticleParamType. It then adds action buttons only for the permissions the current admin
        /// holds, and finally a Title text search.
        /// </summary>
        public static UIContextBase.FlexiGrid GetGrid()
        {
            UIContextBase.FlexiGrid grid = Lanravia.UIContextBase.SimpleGrid("Article_ApiManager", Command + "List")
                .SetUsePager(true)
               .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ArticleParamType>(m =>
               {
                   return m.ID;
               }), false, "left", 50))
               .AddGridColumn(new GridColumn("名称", "Title", GridServiceFun.Creat<ArticleParamType>(m =>
               {
                   return m.Title;
               }), false, "left", 200))
               .AddGridColumn(new GridColumn("数量", "Count", GridServiceFun.Creat<ArticleParamType>(m =>
               {
                   return m.Count;
               }), false, "center", 80))
               .AddGridColumn(new GridColumn("添加时间", "AddTime", GridServiceFun.Creat<ArticleParamType>(m =>
               {
                   return TimeHelper.FormatTime(m.AddTime);
               }), false, "center", 120))
               .AddGridColumn(new GridColumn("添加IP", "AddIp", GridServiceFun.Creat<ArticleParamType>(m =>
               {
                   return m.AddIp;
               }), false, "center", 100))
               ;

            // When there is no principal or user model, the grid is returned with its columns and
            // search box but with no edit, add or delete buttons.
            AuthorizeIdentity<PermissionsAdmin> authorizeIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (authorizeIdentity != null && authorizeIdentity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Edit").success)
                {
                    // The selector supplies the row's ID for this button, whose target URL carries
                    // an {id} placeholder.
                    grid.AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.box, "修改", "Edit_ID", GridServiceFun.Creat<ArticleParamType>(m =>
                    {
                        return m.ID;
                    }), "edit", Command + "Edit?id={id}", ""));
                }
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Add").success)
                {
                    grid.AddGridButton(new GridButton("Article_Manager", GridButtonType.command, "Add", "添加", Command + "Add", "add", " "));
                }
                if (AdminHelper.CheckMenus(authorizeIdentity.UserModel, Command + "Delete").success)
                {
                    grid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.selectedMan, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }

            grid.AddGridSearch(new GridSearch(DoNetControl.text, false, "Title", "标题"));

            return grid;
        }
        #endregion

        #region  生成表单验证
        /// <summary>
        /// Defines the only editable field, Title. Insert and Update both call this with group "1",
        /// and Update also passes its item array to UI.SetChangeValue.
        /// </summary>
        public static UIContextBase.FormValidator GetFormValidator(string groupName = "1")
        {
            return Lanravia.UIContextBase.SimpleFormValidator("基本信息", Command + "GetFormValidator")
                 .SetGroup(groupName)
                 .AddFormValidatorItem(op =>
               {
                   // Title must be 1 to 50 characters long, so an empty title fails Check in
                   // Insert and Update before any database lookup.
                   op.Creat("标题", "Title", DoNetControl.text).SetDefaultValue("").SetOnShow("请输入标题", "请输入标题").SetInputValidator(new InputValidator(FormValidType.Length, "1", "50", "标题请输入50字符以内"));
               })
                 ;
        }
        #endregion

        #region  缓存
        /// <summary>
        /// Called after each successful insert, update or delete. The id only forms the exact
        /// per-record key, so DeleteList passes 0.
        /// </summary>
        public static void RemoveCache(long Id)
        {
            Lanravia.CacheHelper.Remove(Command + "_" + Id);
            // "ArticleParamType_" is the shared start of the per-id keys and of the
            // "_GetChannelList_" and "_GetDictionaryList_" keys, so the cached dictionaries are
            // cleared too and cannot keep an old title.
            Lanravia.CacheHelper.RemoveStart(Command + "_");
        }
        #endregion

        #region 添加
        /// <summary>
        /// 添加文章参数分类
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static ResultModel Insert(ArticleParamType model)
        {
            ResultModel resultModel = new ResultModel(Command, 0, false);
            // A null model fails at once with code 1000. Insert uses codes 1000 to 1003, Update
            // 2000 to 2004, DeletebyId 3000 to 3003 and DeleteList 4000 to 4005.
            if (model == null)
            {
                resultModel.Set(false, 1000, "获取信息失败！");
                return resultModel;
            }
            // The validator's own result replaces resultModel and is returned as it is when
            // validation fails.
            resultModel = ArticleParamTypeManager.GetFormValidator("1").Check(model);
            if (resultModel.success == false)
            {
                return resultModel;
            }

            resultModel.Set(Command);
            // Titles must be unique, so any existing row with exactly this title blocks the insert
            // with code 1001.
            if (ArticleParamTypeManager.GetModelbyName(model.Title) != null)
            {
                resultModel.Set(false, 1001, "该分类名称已存在！");
                return resultModel;
            }

            // The server sets the audit fields here instead of taking them from the posted model.
            model.AddTime = TimeHelper.Now;
            model.AddIp = IPUrlHelper.GetIP();

            // The services return the new key; a value of 0 or less counts as a failed insert and
            // is reported with code 1003.
            model.ID = ArticleParamTypeServices.Insert(model);
            if (model.ID > 0)
            {
                ArticleParamTypeManager.RemoveCache(model.ID);
                resultModel.Set(true, 1002, "操作成功！", model);
                return resultModel;
            }
            else
            {
                resultModel.Set(false, 1003, "操作失败！");
                return resultModel;
            }
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改文章参数分类
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static Lanravia.ResultModel Update(Lanravia.Models.ArticleParamType model)
        {
            Lanravia.ResultModel resultModel = new ResultModel(Command, 0, false);
            if (model == null)
            {
                resultModel.Set(false, 2000, "获取信息失败！");
                return resultModel;
            }
            resultModel = ArticleParamTypeManager.GetFormValidator("1").Check(model);
            if (resultModel.success == false)
            {
                return resultModel;
            }
            resultModel.Set(Command);
            // A match on the record's own ID is allowed. Saving record 7 with its unchanged title
            // passes, while taking the title of record 9 fails with code 2001.
            ArticleParamType sameTitle = ArticleParamTypeManager.GetModelbyName(model.Title);
            if (sameTitle != null && sameTitle.ID != model.ID)
            {
                resultModel.Set(false, 2001, "该分类名称已存在！");
                return resultModel;
            }
            ArticleParamType oldModel = ArticleParamTypeManager.GetModelbyId(model.ID);
            if (oldModel == null)
            {
                resultModel.Set(false, 2002, "未找到该信息！");
                return resultModel;
            }

            // Gets the stored row, the posted model and the validator's items; oldModel, not the
            // posted model, is the object then saved and returned.
            UI.SetChangeValue(oldModel, model, ArticleParamTypeManager.GetFormValidator("1").GetFormValidatorItemArray());
            
            if (Lanravia.DAL.ArticleParamTypeServices.Update(oldModel))
            {
                ArticleParamTypeManager.RemoveCache(oldModel.ID);
                resultModel.Set(true, 2003, "操作成功！", oldModel);
                return resultModel;
            }
            else
            {
                resultModel.Set(false, 2004, "操作失败！");
                return resultModel;
            }
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除文章参数分类
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeletebyId(long id)
        {
            ResultModel resultModel = new ResultModel(Command, 0, false);

            // Deleting an id that does not exist reports success with code 3000 and data 0, so a
            // repeated delete is not an error.
            ArticleParamType model = ArticleParamTypeManager.GetModelbyId(id);
            if (model == null)
            {
                resultModel.Set(true, 3000, "操作成功！", 0);
                return resultModel;
            }

            if (ArticleParamTypeServices.DeletebyId(id))
            {
                ArticleParamTypeManager.RemoveCache(model.ID);
                resultModel.Set(true, 3002, "操作成功！");

                return resultModel;
            }
            else
            {
                resultModel.Set(false, 3003, "操作失败！");
                return resultModel;
            }
        }

        /// <summary>
        /// Removes several categories in one services call, after checking that at least one of the
        /// ids exists; a null or empty list fails with code 4000.
        /// </summary>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel resultModel = new ResultModel(Command, 0, false);
            if (idlist == null || idlist.Count == 0)
            {
                resultModel.Set(false, 4000, "请选择要删除的信息！", null);
                return resultModel;
            }

            // Loads the matching rows (count 0) only to see whether any of the ids exist. When
            // none do, it returns without deleting, with success false and code 4001.
            IList<ArticleParamType> list = ArticleParamTypeManager.GetAllList(0, li => idlist.Contains(li.ID));
            if (list == null || list.Count == 0)
            {
                resultModel.Set(false, 4001, "操作成功！");
                return resultModel;
            }

            // The whole idlist is passed on, including ids that were not found.
            if (ArticleParamTypeServices.DeleteList(idlist))
            {
                // 0 is passed because no single id applies; the prefix removal in RemoveCache
                // still covers the per-id and dictionary keys.
                ArticleParamTypeManager.RemoveCache(0);
                resultModel.Set(true, 4004, "操作成功！");

                return resultModel;
            }
            else
            {
                resultModel.Set(false, 4005, "操作失败！");
                return resultModel;
            }


        }
        #endregion

        #region 获取实体
        /// <summary>
        /// 查询文章参数分类
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        public static ArticleParamType GetModelbyId(long ID)
        {
            return ArticleParamTypeServices.GetModelbyId(ID);
        }


        #endregion

        #region 查询列表
        /// <summary>
        /// Paged overloads pass pageSize, pageIndex and the out doCount straight to the services.
        /// This one takes a single sort key with isDesc; the next takes a dictionary of sort keys,
        /// each paired with a bool.
        /// </summary>
        public static IList<ArticleParamType> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<ArticleParamType, object>> linqOrder = null, bool isDesc = false, Expression<Func<ArticleParamType, bool>> linqWhere = null)
        {
            return ArticleParamTypeServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        public static IList<ArticleParamType> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<ArticleParamType, object>>, bool> linqOrder, Expression<Func<ArticleParamType, bool>> linqWhere = null)
        {
            return ArticleParamTypeServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// Unpaged overloads limited by count. This class passes 1 in GetModelbyName and 0 in
        /// DeleteList, UpdateCount and the dictionary builders.
        /// </summary>
        public static IList<ArticleParamType> GetAllList(int count = 0, Expression<Func<ArticleParamType, bool>> linqWhere = null, Expression<Func<ArticleParamType, object>> linqOrder = null, bool isDesc = false)
        {
            return ArticleParamTypeServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        public static IList<ArticleParamType> GetAllList(int count, Expression<Func<ArticleParamType, bool>> linqWhere, Dictionary<Expression<Func<ArticleParamType, object>>, bool> linqOrder)
        {
            return ArticleParamTypeServices.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// Passes the filter to the services' count, including a null filter.
        /// </summary>
        public static long GetCount(Expression<Func<ArticleParamType, bool>> linqWhere = null)
        {
            return ArticleParamTypeServices.GetCount(linqWhere);
        }

        #endregion 

        /// <summary>
        /// Looks up by exact title equality, asks for at most one row, and returns null when
        /// nothing matches. Insert and Update use it for their uniqueness check.
        /// </summary>
        public static ArticleParamType GetModelbyName(string title)
        {
            IList<ArticleParamType> list = ArticleParamTypeManager.GetAllList(1, param => param.Title == title);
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
        /// Cache-aside read keyed by "ArticleParamType_" plus the id, so id 7 uses
        /// "ArticleParamType_7"; writes clear it through RemoveCache.
        /// </summary>
        public static ArticleParamType GetModelbyCacheId(long id)
        {
            ArticleParamType m = (ArticleParamType)Lanravia.CacheHelper.Get(Command + "_" + id);
            if (m == null)
            {
                m = ArticleParamTypeManager.GetModelbyId(id);
                // A missing record is not cached, so each lookup of an absent id goes to the
                // database again.
                if (m != null)
                {
                    Lanravia.CacheHelper.Set(Command + "_" + id, m);
                }
            }

            return m;
        }

        #region 更新数量
        /// <summary>
        /// 更新分类下的参数数量
        /// </summary>
        /// <param name="idList"></param>
        /// <returns></returns>
        public static ResultModel UpdateCount(IList<long> idList = null)
        {
            ResultModel resultModel = new ResultModel(Command, 0, false);
            // A non-empty idList recounts only those categories; a null or empty list recounts
            // every category.
            if (idList != null && idList.Count > 0)
            {
                IList<ArticleParamType> paramTypes = ArticleParamTypeManager.GetAllList(0, li => idList.Contains(li.ID), null, false);
                if (paramTypes != null && paramTypes.Count > 0)
                {
                    foreach (var paramType in paramTypes)
                    {
                        // Count becomes the number of ArticleParam rows whose ArticleParamTypeId
                        // equals this category's ID, with one count query per category. A category
                        // with three parameters gets Count 3.
                        paramType.Count = ArticleParamManager.GetCount(m => m.ArticleParamTypeId == paramType.ID);
                    }
                    // All recalculated rows are saved together in one UpdateList call.
                    ArticleParamTypeServices.UpdateList(paramTypes);
                }
            }
            else
            {
                IList<ArticleParamType> allParamTypes = ArticleParamTypeManager.GetAllList(0, null, null, false);
                if (allParamTypes != null && allParamTypes.Count > 0)
                {
                    foreach (var paramType in allParamTypes)
                    {
                        paramType.Count = ArticleParamManager.GetCount(m => m.ArticleParamTypeId == paramType.ID);
                    }
                    ArticleParamTypeServices.UpdateList(allParamTypes);
                }
            }

            // Success with code 1000 is reported in every case, even when no categories were
            // found.
            resultModel.Set(true, 1000, "更新成功！");
            return resultModel;

        }
        #endregion

        /// <summary>
        /// 分类列表，附带缓存
        /// </summary>
        /// <returns></returns>
        public static Dictionary<long, string> GetChannelList()
        {
            // Maps each category ID to its Title, sorted by ascending ID, and caches the map under
            // "ArticleParamType_GetChannelList_".
            Dictionary<long, string> d = (Dictionary<long, string>)Lanravia.CacheHelper.Get(Command + "_GetChannelList_");
            if (d == null)
            {
                d = new Dictionary<long, string>();
                IList<ArticleParamType> list = ArticleParamTypeManager.GetAllList(0, null, m => m.ID);
                if (list != null && list.Count > 0)
                {
                    foreach (var paramType in list)
                    {
                        d.Add(paramType.ID, paramType.Title);
                    }

                    // The map is cached only when at least one category exists; with none, an
                    // empty dictionary is returned and the next call queries again.
                    Lanravia.CacheHelper.Set(Command + "_GetChannelList_", d);
                }
            }
            return d;
        }

        /// <summary>
        /// 分类列表，附带缓存
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetDictionaryList()
        {
            // Same as GetChannelList but with string keys, kept under a separate cache key that
            // RemoveCache also clears.
            Dictionary<string, string> d = (Dictionary<string, string>)Lanravia.CacheHelper.Get(Command + "_GetDictionaryList_");
            if (d == null)
            {
                d = new Dictionary<string, string>();
                Expression<Func<ArticleParamType, bool>> wc = MyExtensions.True<ArticleParamType>();
                IList<ArticleParamType> list = ArticleParamTypeManager.GetAllList(0, wc, m => m.ID);
                if (list != null && list.Count > 0)
                {
                    foreach (var paramType in list)
                    {
                        // ID + "" turns the numeric key into text, so ID 12 becomes the key "12".
                        d.Add(paramType.ID + "", paramType.Title);
                    }

                    Lanravia.CacheHelper.Set(Command + "_GetDictionaryList_", d);
                }
            }
            return d;
        }
    }
}
