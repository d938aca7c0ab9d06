/*
 * Manages article keywords for each website. It describes the admin grid and input form, checks
 * and writes keyword records through the data layer, reorders them by SortTime, and on the front
 * end turns keyword occurrences in HTML content into links. Every successful write calls
 * RemoveCache, which drops all cache entries under the "ArticleKeyWord_" prefix, including each
 * website's Title-to-Url map and the flag that marks its keyword matcher as built. GetWordsSearch
 * rebuilds a website's matcher from that map once the flag is gone. ReplaceKeyWord uses the
 * matcher to find which keywords occur, then rewrites the text with the map's URLs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Linq.Expressions;
using Lanravia;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// All members are static; shared state is the matcher dictionary and its lock below, plus
    /// entries kept in CacheHelper.
    /// </summary>
    public class ArticleKeyWordManager
    {
        /// <summary>
        /// Serves as the prefix for cache keys ("ArticleKeyWord_..."), for permission menu names
        /// such as "ArticleKeyWordEdit" and for action URLs, so changing it moves all three at
        /// once.
        /// </summary>
        private static string Command = "ArticleKeyWord";
        /// <summary>
        /// Serializes every matcher rebuild in GetWordsSearch, for all websites, so a matcher is
        /// not built twice at the same time.
        /// </summary>
        private static object lockObj = new object();
        /// <summary>
        /// One matcher per website ID, created lazily inside the lock; entries are overwritten on
        /// rebuild and never removed here. Freshness is tracked by the "_WordsSearchisInit_" cache
        /// flag, not by the dictionary itself.
        /// </summary>
        private static System.Collections.Concurrent.ConcurrentDictionary<long, ToolGood.Words.WordsSearchEx3> _WordsMatchList = null;
        #region 列表

        /// <summary>
        /// Describes the admin list of keyword records; which row and toolbar buttons appear
        /// depends on the current admin's menu permissions, and with no admin identity only the
        /// data columns and searches are added.
        /// </summary>
        public static UIContextBase.FlexiGrid GetGrid(long webId)
        {
            WebInfoManager.GetModelbyCacheId(webId);
            //创建可编辑网格 ，可使用的方法请参考  Lanravia.UIContextBase.FlexiGrid；
            UIContextBase.FlexiGrid grid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List");
            //设置是否使用分页； 
            grid.SetUsePager(true);
            //添加网格列 参数对应的是 列标题、数据显示的列、服务器端将要填充的数据转换函数
			grid.AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<Models.ArticleKeyWord>(m => m.ID)));
			grid.AddGridColumn(new GridColumn("关键词", "Title", GridServiceFun.Creat<Models.ArticleKeyWord>(m => m.Title), false, "left", 200));
            // Visible rows show an empty cell; only disabled rows are marked.
            grid.AddGridColumn(new GridColumn("状态", "IsShow", GridServiceFun.Creat<Models.ArticleKeyWord>(m => m.IsShow ? "" : "禁用"), false, "center", 50));
            grid.AddGridColumn(new GridColumn("链接", "Url", GridServiceFun.Creat<Models.ArticleKeyWord>(m => m.Url), false, "center", 200));
            // SortTime is the ordering key that MoveOrderBy swaps and ResetOrder rewrites, shown
            // here as a formatted time.
            grid.AddGridColumn(new GridColumn("排序", "SortTime", GridServiceFun.Creat<Models.ArticleKeyWord>(m => TimeHelper.FormatTime(m.SortTime)), false, "center", 120));
            //判断是否管理员
            AuthorizeIdentity<Models.PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();

            // Move buttons require the Edit permission; their row value is false for down and true
            // for up, matching the move flag of MoveOrderBy.
            if (null != adminIdentity && null != adminIdentity.UserModel)
            {
                //修改
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Edit").success)
                {
                    //添加右键菜单
                    grid.AddGridColumnButton(new GridColumnButton("Article_ApiManager", Lanravia.Enum.GridColumnButtonType.Function, "下移", "Edit_moveDown", GridServiceFun.Creat<Models.ArticleKeyWord>(m => false), "layui-btn-moveDown", Command + "Move"));
                    //添加右键菜单
                    grid.AddGridColumnButton(new GridColumnButton("Article_ApiManager", Lanravia.Enum.GridColumnButtonType.Function, "上移", "Edit_moveUp", GridServiceFun.Creat<Models.ArticleKeyWord>(m => true), "layui-btn-moveUp", Command + "Move"));
                }
            }

            // Shows the last-change time and IP that Insert and Update stamp on each write.
            grid.AddGridColumn(new GridColumn("更新时间", "LastTime", GridServiceFun.Creat<Models.ArticleKeyWord>(m => TimeHelper.FormatTime(m.LastTime)), false, "center", 120));
            grid.AddGridColumn(new GridColumn("更新IP", "LastIp", GridServiceFun.Creat<Models.ArticleKeyWord>(m => m.LastIp), false, "center", 100));
            if (null != adminIdentity && null != adminIdentity.UserModel)
            {
                //修改
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Edit").success)
                {
                    //添加右键菜单
                    grid.AddGridColumnButton(new GridColumnButton("Article_Manager", Lanravia.Enum.GridColumnButtonType.Button, "修改", "Edit_ID", GridServiceFun.Creat<Models.ArticleKeyWord>(m => m.ID), "edit", Command + "Edit?id={id}", "", false, "center", 60));
                }
                //添加 
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Add").success)
                {
                    //添加网格按钮;
                    grid.AddGridButton(new GridButton("Article_Manager", Lanravia.Enum.GridButtonType.Button, "Add", "添加", Command + "Add", "add"));
                    // The reset-order button needs the Add permission and also only appears while
                    // the site config has debug switched on.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        //添加网格按钮;
                        grid.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.Function, "Order", "重置排序", Command + "ResetOrder", "post"));
                    }
                }
                //删除
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Delete").success)
                {
                    //添加网格按钮;
                    grid.AddGridButton(new GridButton("Article_ApiManager", Lanravia.Enum.GridButtonType.Function, "Delete", "删除", Command + "Delete", "delete"));
                }
            }

            grid.AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl.Text, true, "Title", "关键词"));
                 // Status filter options come from GetDisplayDictionary, so the values sent are
                 // "False" and "True".
                 grid.AddGridSearch(new GridSearch(Lanravia.Enum.DoNetControl.Select, true, "IsShow", "请选择状态", "", 0L, GetDisplayDictionary()));
             return grid;
        }

        #endregion

        #region 验证

        /// <summary>
        /// Defines four inputs: Title with length 1-100, IsShow, SortTime and Url with length
        /// 1-200; only Title and Url carry validators. Insert and Update run Check against it, and
        /// Update also hands its item array to UI.SetChangeValue, so adding or removing an item
        /// here changes what both receive.
        /// </summary>
        public static UIContextBase.FormValidator GetFormValidator(string groupName = "1")
        {
            return UIContextBase.SimpleFormValidator("基本信息", "WebInfoGetInsertFormValidator").SetGroup(groupName)
                .AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
        {
            op.Creat("关键词", "Title", Lanravia.Enum.DoNetControl.Text).SetDefaultValue("").SetOnShow("请输入关键词", "请输入关键词", "请输入关键词").SetInputValidator(new InputValidator(Lanravia.Enum.FormValidType.length, "1", "100", "关键词请输入1-100字符", true, true));
        })
			.AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
        {
            // IsShow has no validator; front-end queries and the cached keyword map skip records
            // where it is false.
            op.Creat("状态", "IsShow", Lanravia.Enum.DoNetControl.Checkbox).SetDefaultValue("").SetOnShow("请选择是否显示，不显示的信息前台不会显示", "请选择是否显示", "请选择是否显示");
        })
			.AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
        {
            op.Creat("排序时间", "SortTime", Lanravia.Enum.DoNetControl.Date).SetDefaultValue("").SetOnShow("请输入排序时间", "请输入排序时间", "请输入排序时间");
        })
			.AddFormValidatorItem(delegate (UIContextBase.FormValidatorItem op)
        {
            op.Creat("链接", "Url", Lanravia.Enum.DoNetControl.Text).SetDefaultValue("").SetOnShow("请输入链接", "请输入链接", "请输入链接").SetInputValidator(new InputValidator(Lanravia.Enum.FormValidType.length, "1", "200", "链接请输入1-200字符", true, true));
        })
			;
        }
        public static Dictionary<string, string> GetDisplayDictionary()
        {
             // Keys come from bool.ToString(), which gives "False" and "True"; the grid's IsShow
             // select sends these as filter values.
             return new Dictionary<string, string>() { { false.ToString(), "禁用" }, { true.ToString(), "显示" } };
        }
        #endregion

        #region 创建、更新、删除

        public static void RemoveCache()
        {
            // Prefix removal clears every website's cached Title-to-Url map and matcher flag, not
            // only the one that changed, so the next ReplaceKeyWord on any site rebuilds its
            // matcher.
            CacheHelper.RemoveStart(Command + "_");
        }
        /// <param name="model">要添加的对象</param>
        public static ResultModel Insert(Models.ArticleKeyWord model)
        {
            ResultModel result = new ResultModel(Command);
            // A null model ends with code 1000 and no database access.
            if (model == null)
            {
                result.Set(false, 1000, "获取信息失败！");
            }
            else
            {
                // The validator's result replaces the default one; when it fails it is returned as
                // is, with its own message.
                result = GetFormValidator("1").Check(model);
                if (result.success)
                {
                    // Resets the passing result to this command before the outcomes below
                    // overwrite it.
                    result.Set(Command);
                    // Titles must be unique within one website; the same title on another
                    // WebInfoId is allowed. GetCacheListbyWebId depends on this, since it keys a
                    // dictionary by Title.
                    if(GetModelbyTitle(model.Title, model.WebInfoId)!=null)
                        result.Set(false, 1001, "该关键词已存在！");
                    else
                    {
                        // Both audit pairs start equal, so a new record's last-change time and IP
                        // are its creation time and IP.
                        model.AddTime = TimeHelper.Now;
                        model.AddIp = IPUrlHelper.GetIP();
                        model.LastTime = model.AddTime;
                        model.LastIp = model.AddIp;

                        // The data layer returns the new key; a value of zero or less is treated
                        // as a failed insert with code 1003.
                        model.ID = DAL.ArticleKeyWordServices.Insert(model);
                        if (model.ID > 0)
                        {
                            // The cache is cleared only after a successful write, so a failure
                            // leaves cached maps untouched.
                            RemoveCache();
                            result.Set(true, 1002, "操作成功！", model);
                        }
                        else
                        {
                            result.Set(false, 1003, "操作失败！"); ;
                        }
                    }
                }
            }
            return result;
        }

        /// <param name="model">要更新的对象</param>
        public static ResultModel Update(Models.ArticleKeyWord model)
        {
            ResultModel result = new ResultModel(Command);
            if (model == null)
            {
                result.Set(false, 2000, "获取信息失败！");
            }
            else
            {
                result = GetFormValidator("1").Check(model);
                if (result.success)
                {
                    result.Set(Command);
                    // The duplicate check skips the record itself, so saving an unchanged title
                    // passes; only a different record with that title on the same website blocks
                    // it with 2001.
                    Models.ArticleKeyWord sameTitle = GetModelbyTitle(model.Title, model.WebInfoId);
                    if (sameTitle != null && sameTitle.ID!=model.ID)
                        result.Set(false, 2001, "该关键词已存在，不能修改为该关键词！");
                    else
                    {
                        // Loads the stored record by ID alone, without a website filter.
                        Models.ArticleKeyWord oldModel = GetModelbyId(model.ID);
                        if (oldModel == null)
                        {
                            result.Set(false, 2002, "未找到该信息！"); ;
                        }
                        else
                        {
                            //更新信息     
                            UI.SetChangeValue(oldModel, model, GetFormValidator("1").GetFormValidatorItemArray());
                                    
                            // The stored record, not the submitted model, is what gets saved; the
                            // submitted values reach it only through UI.SetChangeValue, and
                            // AddTime and AddIp are not set here.
                            oldModel.LastTime = TimeHelper.Now;
                            oldModel.LastIp = IPUrlHelper.GetIP();
// The saved record is returned as result data, not the submitted model.
if (DAL.ArticleKeyWordServices.Update(oldModel))
                            {
                                RemoveCache();
                                result.Set(true, 2003, "操作成功！", oldModel);
                            }
                            else
                            {
                                result.Set(false, 2004, "操作失败！"); ;
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <param name="id">要删除的对象主键</param>
        public static ResultModel DeletebyId(long webId, long id)
        {
            ResultModel result = new ResultModel(Command);
            Models.ArticleKeyWord model = GetModelbyId(id);

            // A record that no longer exists counts as success (3000, data 0), so deleting the
            // same ID twice does not report an error.
            if (model == null)
            {
                result.Set(true,3000, "操作成功！", 0);
            }
            else if (model.WebInfoId != webId)
            {
                // A record owned by another website is refused with 3001 instead of being deleted.
                result.Set(false, 3001, "该信息已更改，请刷新后再试！");
            }
            else if (DAL.ArticleKeyWordServices.DeletebyId(id))
            {
                RemoveCache();
                result.Set(true, 3002, "操作成功！");
            }
            else
            {
                result.Set(false, 3003, "操作失败！");
            }
            return result;
        }

        /// <param name="idlist">要删除的对象主键集合</param>
        public static ResultModel DeleteList(long webId, IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command);
            // A null or empty ID list stops with 4000 before any query.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 4000, "请选择要删除的信息！");
            }
            else
            {
                // Looks for any requested ID that belongs to a different website; one such record
                // refuses the whole batch with 3001, the same code DeletebyId uses. IDs that match
                // no record do not block the delete. Example: ids {5, 9} with 9 owned by site 2
                // and webId 1 deletes nothing.
                IList<Models.ArticleKeyWord> list = GetAllList(0, li => idlist.Contains(li.ID) && li.WebInfoId != webId);
                if (list != null && list.Count > 0)
                {
                    result.Set(false, 3001, "部分信息已更改，请刷新后再试！");
                }
                else if (DAL.ArticleKeyWordServices.DeleteList(idlist))
                {
                    RemoveCache();
                    result.Set(true, 4004, "操作成功！");
                }
                else
                {
                    result.Set(false, 4005, "操作失败！");
                }
            }
            return result;
        }

        /// <summary>
        /// 移动指定ID排序
        /// </summary>
        /// <param name="Id">移动的ID</param>
        /// <param name="exp">条件</param>
        /// <param name="move">true 上移，false 下移</param>
        /// <returns></returns>
        public static ResultModel MoveOrderBy(long Id, long webId, bool move, Expression<Func<Models.ArticleKeyWord, bool>> exp)
        {
            ResultModel result = new ResultModel(Command);
            // The lookup is scoped to webId, so a record from another website gives 6000.
            Models.ArticleKeyWord model = GetModelbyId(Id, webId);
            if (model == null)
            {
                result.Set(false, 6000, "获取信息失败！"); ;
            }
            else
            {
                // A missing caller filter becomes an always-true expression so the website and
                // time conditions can be chained onto it.
                if (exp==null)
                    exp = MyExtensions.True<Models.ArticleKeyWord>();
                exp = exp.And(li => li.WebInfoId == webId);
                // Keeps the original SortTime, because model.SortTime is overwritten below and in
                // a swap the neighbour must receive the old value.
                DateTime time = model.SortTime;
                IList<Models.ArticleKeyWord> nextmodel = null;
                if (move)
                {
                    // Moving up means toward a larger or equal SortTime, excluding the record
                    // itself; only one row is fetched, ordered by SortTime then ID with the
                    // opposite flags from the downward branch.
                    exp = exp.And(li => li.SortTime >= time && li.ID != Id);
                    nextmodel =GetAllList(1, exp, new Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> { { m => m.SortTime, false }, { m => m.ID, false } });
                }
                else
                {
                    // Moving down mirrors the upward branch with a smaller or equal SortTime and
                    // the sort flags reversed.
                    exp = exp.And(li => li.SortTime <= time && li.ID != Id);
                    nextmodel=GetAllList(1, exp, new Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> { { m => m.SortTime, true }, { m => m.ID, true } });
                }

                if (nextmodel != null && nextmodel.Count > 0)
                {
                    // When the neighbour has the same SortTime a swap would change nothing, so the
                    // moved record is shifted by one second instead: both at T, moving up gives
                    // the record T+1s and leaves the neighbour at T.
                    if (model.SortTime == nextmodel[0].SortTime)
                    {
                        model.SortTime = model.SortTime.AddSeconds(move ? 1 : -1);
                    }
                    else
                    {
                        // Otherwise the two values are swapped: record at T1 and neighbour at T2
                        // become record at T2 and neighbour at T1.
                        model.SortTime = nextmodel[0].SortTime;
                        nextmodel[0].SortTime = time;
                    }
                    // Both rows go to the data layer in one UpdateList call; the neighbour is
                    // included even when only the moved record changed.
                    if (DAL.ArticleKeyWordServices.UpdateList(new List<Models.ArticleKeyWord> { model, nextmodel[0] }))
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
                    // No neighbour means the record is already at the end in that direction;
                    // success is returned without writing or clearing the cache.
                    result.Set(true, 6001, "操作成功！");
                }
            }
            return result;
        }

        /// <summary>
        /// 重置排序
        /// </summary>
        /// <param name="webId">网站ID</param>
        /// <returns></returns>
        public static ResultModel ResetOrder(long webId, IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command);
            // Same empty-list rule as DeleteList, with code 7000.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 7000, "请选择要重置排序的信息！");
            }
            else
            {
                // Any selected ID owned by another website refuses the whole reset with 7001.
                IList<Models.ArticleKeyWord> list = GetAllList(0, li => idlist.Contains(li.ID) && li.WebInfoId != webId);
                if (list != null && list.Count > 0)
                {
                    result.Set(false, 7001, "部分信息已更改，请刷新后再试！");
                }
                else
                {
                    // Reloads only this website's selected records, ordered by SortTime then ID,
                    // which fixes the order the new times will keep; if none remain, 7000 is
                    // returned again.
                    list = GetAllList(0, li => idlist.Contains(li.ID)&&li.WebInfoId==webId, new Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> { { m => m.SortTime, false }, { m => m.ID, false } });
                    if (list == null || list.Count == 0)
                    {
                        result.Set(false, 7000, "请选择要重置排序的信息！");
                    }
                    else
                    {
                        DateTime time = TimeHelper.Now;
                        
                        // Walks backward so the last record in that order gets the current time
                        // and each earlier one a second less; three records become now-2s, now-1s
                        // and now. Afterwards every selected record has a distinct SortTime, so
                        // ties are gone.
                        for (int i = list.Count; i > 0; i--)
                        {
                            list[i - 1].SortTime = time;
                            time = time.AddSeconds(-1);
                        }
                        if (DAL.ArticleKeyWordServices.UpdateList(list))
                        {
                            RemoveCache();
                            result.Set(true, 7002, "操作成功！");
                        }
                        else
                        {
                            result.Set(false, 7003, "操作失败！"); ;
                        }
                    }
                }
            }
            return result;
        }
        #endregion

        #region 搜索
        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        /// <param name="ID">信息ID</param>
        /// <returns>数据实体对象</returns>
        public static Models.ArticleKeyWord GetModelbyId(long ID, long webId)
        {
            // Count 1 limits the query to one row; null is returned when the ID is missing or
            // belongs to another website.
            IList<Models.ArticleKeyWord> list = GetAllList(1, li => li.ID == ID && li.WebInfoId == webId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 根据关键词获取对象
        /// </summary>
        /// <returns>数据实体对象</returns>
        public static Models.ArticleKeyWord GetModelbyTitle(string title, long webId)
        {
            // Used by Insert and Update for the per-website uniqueness check on Title.
            IList<Models.ArticleKeyWord> list = GetAllList(1, li => li.Title == title && li.WebInfoId == webId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }

        /// <summary>
        /// 根据ID获取对象
        /// </summary>
        /// <param name="ID">信息ID</param>
        /// <returns>数据实体对象</returns>
        public static Models.ArticleKeyWord GetModelbyId(long ID)
        {
            // No website filter here; DeletebyId compares WebInfoId itself afterwards, while
            // Update uses the record as loaded.
            return DAL.ArticleKeyWordServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 获得符合条件的集合
        /// </summary>
        /// <returns>返回数据集合</returns>
        public static IList<Models.ArticleKeyWord> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Models.ArticleKeyWord, object>> linqOrder=null, bool isDesc = false, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere = null)
        {
            // The GetAllList overloads are thin wrappers over the shared generic data service and
            // add no filters of their own; callers in this class pass count 0 when they want every
            // matching record.
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(pageSize, pageIndex, out doCount, linqOrder,isDesc,linqWhere);
        }

        /// <summary>
        /// 获得符合条件的集合
        /// </summary>
        /// <returns>返回数据集合</returns>
        public static IList<Models.ArticleKeyWord> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> linqOrder, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere = null)
        {
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        /// 获得符合条件的集合
        /// </summary>
        /// <param name="count">数量</param>
        /// <param name="linqWhere">筛选条件</param>
        /// <returns>返回数据集合</returns>
        public static IList<Models.ArticleKeyWord> GetAllList(int count = 0, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere = null, Expression<Func<Models.ArticleKeyWord, object>> linqOrder = null, bool isDesc = false)
        {
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获得符合条件的集合
        /// </summary>
        /// <param name="count">数量</param>
        /// <param name="linqWhere">筛选条件</param>
        /// <returns>返回数据集合</returns>
        public static IList<Models.ArticleKeyWord> GetAllList(int count, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere, Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> linqOrder)
        {
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 根据条件查询数量
        /// </summary>
        /// <param name="linqWhere">筛选条件</param>
        /// <returns>返回数据集合</returns>
        public static long GetCount(Expression<Func<Models.ArticleKeyWord, bool>> linqWhere = null)
        {
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetCount(linqWhere);
        }

        #endregion

        #region 前台
        /// <summary>
        /// 获得符合条件的集合
        /// </summary>
        /// <returns>返回数据集合</returns>
        public static IList<Models.ArticleKeyWord> GetReceptionAllList(int count, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere,Expression<Func<Models.ArticleKeyWord, object>> linqOrder ,bool isDesc)
        {
            // Front-end queries always get IsShow == true appended to the caller's filter, so
            // disabled keywords cannot be returned through these overloads; a null filter becomes
            // always true and a null order becomes ID.
            if (null == linqWhere)
                linqWhere = MyExtensions.True<Models.ArticleKeyWord>();
            if (null == linqOrder)
                linqOrder = model => model.ID;
            linqWhere = linqWhere.And(li => li.IsShow == true);       
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(count, linqWhere, linqOrder,isDesc);
        }

/// <summary>
        /// 获得符合条件的集合
        /// </summary>
        /// <returns>返回数据集合</returns>
        public static IList<Models.ArticleKeyWord> GetReceptionAllList(int count, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere, Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> linqOrder = null)
        {
            if (null == linqWhere)
                linqWhere = MyExtensions.True<Models.ArticleKeyWord>();
            // Default order is SortTime then ID, with the same flags GetCacheListbyWebId passes
            // explicitly.
            if (null == linqOrder)
                linqOrder = new Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool>() { { model => model.SortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.IsShow == true);
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 根据分页条件获取
        /// </summary>
        /// <param name="pageSize">每页显示数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">符合条件的总数量</param>
        /// <param name="linqWhere">筛选条件</param>
        /// <param name="linqOrder">排序条件 如 model => model.addTime</param>
        /// <returns>返回集合</returns>
        public static IList<Models.ArticleKeyWord> GetReceptionAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<Models.ArticleKeyWord, bool>> linqWhere = null
            , Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> linqOrder = null)
        {

            if (null == linqWhere)
                linqWhere = MyExtensions.True<Models.ArticleKeyWord>();
            if (null == linqOrder)
                linqOrder = new Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool>() { { model => model.SortTime, true }, { model => model.ID, true } };
            linqWhere = linqWhere.And(li => li.IsShow == true);
            // Same visibility rule and default order as the previous overload, with paging and the
            // total count passed through.
            return MySystemData.MySystemDataServiceBase<Models.ArticleKeyWord>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        #endregion

        #region 缓存
        public static Dictionary<string,string> GetCacheListbyWebId(long webId)
        {
            // Cached per website; a missing entry, whether never built or cleared by RemoveCache,
            // triggers a rebuild.
            Dictionary<string, string> result = (Dictionary<string,string>)CacheHelper.Get(Command + "_GetCacheListbyWebId_"+ webId);
            if (result == null)
            {
                Expression<Func<Models.ArticleKeyWord, bool>> linqWhere= MyExtensions.True<Models.ArticleKeyWord>();
                linqWhere = linqWhere.And(m => m.WebInfoId == webId);
                // Built only from this website's visible keywords, mapping Title to Url;
                // ToDictionary throws on a repeated Title, which the uniqueness checks in Insert
                // and Update keep from arising for the records they write.
                result = GetReceptionAllList(0, linqWhere, new Dictionary<Expression<Func<Models.ArticleKeyWord, object>>, bool> { { model => model.SortTime, true }, { model => model.ID, true } })?.ToDictionary(x=>x.Title,x=>x.Url);
                // A null result is not cached, so the next call queries again.
                if (result != null)
                    CacheHelper.Set(Command + "_GetCacheListbyWebId_" + webId, result);
                return result;
            }
            return result;
        }
        /// <summary>
        /// Returns the keyword matcher for one website, rebuilding it when the dictionary is
        /// absent, has no entry for webId, or the "_WordsSearchisInit_" flag has left the cache.
        /// </summary>
        static ToolGood.Words.WordsSearchEx3 GetWordsSearch(long webId)
        {
            // The condition is checked once without the lock for the common case and again inside
            // it, so a request that waited while another built the matcher does not build it a
            // second time.
            if (_WordsMatchList == null || !_WordsMatchList.ContainsKey(webId)|| CacheHelper.Get(Command + "_WordsSearchisInit_" + webId) == null)
            {
                lock (lockObj)
                {
                    if (_WordsMatchList == null || !_WordsMatchList.ContainsKey(webId) || CacheHelper.Get(Command + "_WordsSearchisInit_" + webId) == null)
                    {
                        // Keywords are the keys of the cached Title-to-Url map, so hidden keywords
                        // are never matched.
                        List<string> keyWordsList = GetCacheListbyWebId(webId)?.Keys.ToList();
                        if (null == keyWordsList)
                            keyWordsList = new List<string>();
                        if (null == _WordsMatchList)
                            _WordsMatchList = new System.Collections.Concurrent.ConcurrentDictionary<long, ToolGood.Words.WordsSearchEx3>();
                        ToolGood.Words.WordsSearchEx3 wordsSearch = new ToolGood.Words.WordsSearchEx3();
                        // SetKeywords is skipped for an empty list; the website still gets a
                        // matcher, one with no keywords.
                        if (keyWordsList.Count > 0)
                            wordsSearch.SetKeywords(keyWordsList);
                        // The entry is stored before the flag is set, so whenever the flag is
                        // present the matcher already exists.
                        _WordsMatchList[webId] = wordsSearch;
                        CacheHelper.Set(Command + "_WordsSearchisInit_" + webId, true);
                    }
                }              
            }
            // Read outside the lock; the entry for webId exists either from this call or an
            // earlier one.
            return _WordsMatchList[webId];
        }

        #endregion

        #region 关键词
        public static string ReplaceKeyWord(long webId, string content)
        {
            // Null content is treated as an empty string, so the method never returns null.
            content = content ?? "";
            string result = content ?? "";
            // The matcher only decides which keywords occur; the replacement below searches the
            // text again with IndexOf.
            List<string> keys = GetWordsSearch(webId).FindAll(content)?.Select(x=>x.Keyword).Distinct()?.ToList();
            if (keys != null && keys.Count > 0)
            {
                // Only map entries whose Title was found are processed, in the map's enumeration
                // order; each pass works on the output of the previous one, which may already
                // contain inserted links.
                foreach (KeyValuePair<string, string> model in GetCacheListbyWebId(webId)?.Where(x => keys.Contains(x.Key)) ?? new Dictionary<string, string>())
                {
                    string newresult = "";
                    string remaining = result ?? "";
                    int indexkey = 0;
                    // Scans occurrences left to right, moving the text before each one into
                    // newresult. An occurrence is linked only if newresult is not inside an open a
                    // element (its last "<a " is not after its last "</a", case-insensitive) and
                    // not inside a tag (its last "<" is not after its last ">"); otherwise the
                    // keyword is copied as plain text and the scan goes on.
                    do
                    {
                        indexkey = remaining.IndexOf(model.Key);
                        if (indexkey < remaining.Length && indexkey > -1)
                        {
                            newresult += remaining.Substring(0, indexkey);
                            remaining = remaining.Substring(indexkey + model.Key.Length);
                            // Example with keyword K and URL U: in <b title="K">K</b> the first K
                            // follows an unclosed "<", so it stays plain; the second K follows ">"
                            // and becomes <a href="U" target="_blank">K</a>.
                            if (newresult.ToLower().LastIndexOf("<a ") <= newresult.ToLower().LastIndexOf("</a") && newresult.LastIndexOf("<") <= newresult.LastIndexOf(">"))
                            {
                                newresult += "<a href=\"" + model.Value + "\" target=\"_blank\">" + model.Key + "</a>";
                                // Setting -1 ends the loop, so only the first eligible occurrence
                                // of each keyword becomes a link.
                                indexkey = -1;
                            }
                            else
                                newresult += model.Key;
                        }
                    } while (indexkey > -1);
                    // Text after the last handled occurrence is appended unchanged; when IndexOf
                    // finds nothing more, this rebuilds the full text.
                    result = newresult + remaining;
                }
            }
            else
                result = content ?? "";
            return result;
        }
        #endregion
    }
}
