/*
 * Static business layer for ChannelLink records that belong to one web site, identified by webId.
 * It builds the admin grid and the form validator, and it performs insert, update, delete, copy
 * and status changes. It also serves a cached, sorted list of enabled links for each channel. Site
 * scoping comes from filtering on Channel.WebInfoId through the GetAllList wrappers, which
 * delegate to MySystemDataServiceBase<ChannelLink>. Writes go through ChannelLinkServices, and
 * every successful write calls RemoveCache so the cached per-channel lists are rebuilt on the next
 * read. Insert can also save a translated second copy into another site's channel in the same
 * InsertList call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanravia.Models;
using  Lanravia;
using static Lanravia.UIContextBase;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.MySystemData;

namespace Lanravia.BLL
{
    /// <summary>
    /// 链接。
    /// </summary>
    public class ChannelLinkManager
    {
        /// <summary>
        /// Command is the shared prefix for grid action URLs, permission menu names such as
        /// "ChannelLinkEdit", ResultModel tags and cache keys such as
        /// "ChannelLink_GetListbyChannelId_5". Renaming it changes all of these together.
        /// </summary>
        static string Command = "ChannelLink";

        #region 配置
        /// <summary>
        /// Builds the grid in three steps: first the columns, then the edit, add, copy and delete
        /// buttons (each only if the current admin passes the matching menu check), and last the
        /// search fields.
        /// </summary>
        public static FlexiGrid GetGrid(long webId)
        {
            // The dictionary is built once and captured by the channel column lambda, so rows do
            // not query channels again. Lookup is by ChannelId.ToString(); an unknown id shows ""
            // and ChannelId 0 shows "----".
            var channelList = ChannelLinkManager.GetChannelList(webId);
            FlexiGrid myFlexiGrid = GridHelper.SimpleGrid("Article_ApiManager", Command + "List").SetUsePager(true)
                .AddGridColumn(new GridColumn(@"ID", @"ID", GridServiceFun.Creat<ChannelLink>(m => m.ID), false, "left", 50))
                .AddGridColumn(new GridColumn(@"分类", @"ChannelId", GridServiceFun.Creat<ChannelLink>(m => channelList.Lanravia_GetOrDefault(m.ChannelId.ToString(), "")), false, "center", 100))
                .AddGridColumn(new GridColumn(@"名称", @"Title", GridServiceFun.Creat<ChannelLink>(m => m.Title), false, "left", 200))
                .AddGridColumn(new GridColumn(@"图片", @"Image", GridServiceFun.Creat<ChannelLink>(m => LinkHelper.GetImage("followtips", m.Image, m.Image, 56, 16)), false, "center", 60))
                .AddGridColumn(new GridColumn(@"背景图片", @"BackgroundImage", GridServiceFun.Creat<ChannelLink>(m => LinkHelper.GetImage("followtips", m.BackgroundImage, m.BackgroundImage, 56, 16)), false, "center", 60))
                .AddGridColumn(new GridColumn(@"排序", @"Pid", GridServiceFun.Creat<ChannelLink>(m => m.Pid), false, "center", 60))
                .AddGridColumn(new GridColumnSwitch("Article_ApiManager", @"状态", @"Status", GridServiceFun.Creat<ChannelLink>(m => m.Status), Command + "Status", "", false, 60))
                .AddGridColumn(new GridColumn(@"链接", @"Url", GridServiceFun.Creat<ChannelLink>(m => m.Url), false, "center", 120))
                .AddGridColumn(new GridColumn(@"更新时间", @"LastTime", GridServiceFun.Creat<ChannelLink>(m => TimeHelper.FormatTime(m.LastTime)), false, "center", 120))
                .AddGridColumn(new GridColumn(@"更新IP", @"LastIp", GridServiceFun.Creat<ChannelLink>(m => m.LastIp), false, "center", 100));
            // Without an admin principal or user model, the grid gets no action buttons at all,
            // only columns and search.
            var adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (adminIdentity != null && adminIdentity.UserModel != null)
            {
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Edit").success)
                {
                    myFlexiGrid.AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.edit, @"修改", "ID", GridServiceFun.Creat<ChannelLink>(m => m.ID), @"edit", Command + "Edit?id={id}"));
                }
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Add").success)
                {
                    myFlexiGrid.AddGridButton(new GridButton("Article_Manager", GridButtonType.add, "Add", @"添加", Command + "Add", @"add"));
                    // The copy button needs both the Add permission and the site config's isDeBug
                    // flag.
                    if (WebConfigManager.GetConfigByCache().isDeBug)
                    {
                        myFlexiGrid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.post, "Post", @"复制", Command + "Copy", @"post"));
                    }
                }
                if (AdminHelper.CheckMenus(adminIdentity.UserModel, Command + "Delete").success)
                {
                    myFlexiGrid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.post, "Delete", @"删除", Command + "Delete", @"delete"));
                }
            }
            // The channel search dropdown uses the indented tree from GetChannelChosenDisable, so
            // the options match the site's channel hierarchy.
            myFlexiGrid.AddGridSearch(new GridSearch(DoNetControl.ChosenSingle, true, @"ChannelId", @"请选择分类", "", 0, ChannelLinkManager.GetChannelChosenDisable(webId)))
                .AddGridSearch(new GridSearch(DoNetControl.Text, true, @"Title", @"标题", "", 100));
            return myFlexiGrid;
        }

        /// <summary>
        /// Delegates to ChannelLinkConfigManager. Every caller in this class passes group "1", with
        /// isInsert choosing the insert or the update rules.
        /// </summary>
        public static FormValidator GetFormValidator(bool isInsert, long webId, string groupName = "1")
        {
            return ChannelLinkConfigManager.GetCreatFormValidator(isInsert, webId, groupName);
        }
        #endregion
        /// <summary>
        /// Each channel of the site becomes a dropdown option whose value is its ID string. The
        /// title is prefixed with "├-" plus one "----" for each level above 1. For example, Leveled
        /// 3 loops twice and gives "├---------" followed by the title. No option is disabled, and
        /// an empty list is returned when the site has no channels.
        /// </summary>
        public static IList<ChosenDisableModel> GetChannelChosenDisable(long webId)
        {
            var myChosenDisableModel = new List<ChosenDisableModel>();
            var myChannelList = ChannelManager.GetAllChildList(webId);
            if (myChannelList != null && myChannelList.Count > 0)
            {
                foreach (var item in myChannelList)
                {
                    var title = "├-";
                    for (long i = 1; i < item.Leveled; i++)
                    {
                        title += "----";
                    }
                    myChosenDisableModel.Add(new ChosenDisableModel()
                    {
                        Value = item.ID.ToString(),
                        Title = title + item.Title,
                        Disabled = false,
                    });
                }
            }
            return myChosenDisableModel;
        }


        /// <summary>
        /// Maps channel ID strings to titles for the grid's channel column. The "0" entry is added
        /// first, so links with no channel display "----".
        /// </summary>
        public static Dictionary<string, string> GetChannelList(long webId)
        {
            var mydic = new Dictionary<string, string>();
            mydic.Add("0", "----");
            var myChannelIDList = ChannelManager.GetAllChildIDList(webId);
            if (myChannelIDList != null && myChannelIDList.Count > 0)
            {
                foreach (var item in myChannelIDList)
                {
                    mydic.Add(item.Key.ToString(), item.Value);
                }
            }
            return mydic;
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        public static void RemoveCache()
        {
            // Removes every cache entry whose key starts with "ChannelLink_", which covers all
            // per-channel lists cached by GetListbyChannelId.
            CacheHelper.RemoveStart(Command + "_");
        }

        #region 添加
        /// <summary>
        /// 添加
        /// </summary>
        public static ResultModel Insert(ChannelLink model, long webId)
        {
            // A null model returns code 1000, and a validation failure returns the validator's own
            // result unchanged. When SyncAddChannelId is null or 0, one record is inserted.
            // Otherwise the model plus a translated copy for the target channel are inserted
            // together.
            ResultModel myResultModel = new ResultModel(Command);
            if (model == null)
            {
                myResultModel.Set(false, 1000, @"获取信息失败！", null);
                return myResultModel;
            }
            myResultModel = GetFormValidator(true, webId, "1").Check(model);
            if (!myResultModel.success)
            {
                return myResultModel;
            }

            myResultModel.Set(Command);

            if (model.SyncAddChannelId == null || model.SyncAddChannelId == 0)
            {
                model.AddTime = TimeHelper.Now;
                model.AddIp = IPUrlHelper.GetIP();

                // A new record starts with its last-change time and IP equal to its creation
                // values.
                model.LastTime = model.AddTime;
                model.LastIp = model.AddIp;

                // The returned ID is the success test: a value above 0 gives code 1002 with the
                // model, anything else gives 1003.
                model.ID = ChannelLinkServices.Insert(model);
                if (model.ID > 0)
                {

                    RemoveCache();
                    myResultModel.Set(true, 1002, @"操作成功！", model);
                }
                else
                {
                    myResultModel.Set(false, 1003, @"操作失败！", null);
                }
                return myResultModel;
            }

            long channelid = 0, SyncWebInfoId = 0;
            // A negative sync channel id returns 1005 and an unknown channel returns 1004. Both
            // return the unsaved model and write nothing.
            if (model.SyncAddChannelId < 0)
            {
                myResultModel.Set(false, 1005, @"未找到要同步添加到的栏目分类！", model);
                return myResultModel;
            }
            // The target channel's WebInfoId, not the webId argument, decides which site, language
            // and validator the copy uses.
            Channel Channel = ChannelManager.GetModelbyCacheId((long)model.SyncAddChannelId);
            if (Channel != null)
            {
                SyncWebInfoId = Channel.WebInfoId;
                channelid = Channel.ID;
            }
            else
            {
                myResultModel.Set(false, 1004, @"未找到要同步添加到的栏目分类！", model);
                return myResultModel;
            }
            if (myResultModel.success)
            {
                var syncModel = new ChannelLink();
                // Only the fields listed in the insert form validator are copied from the model
                // into the new record. ChannelId is then overwritten with the target channel.
                UI.SetChangeValue(syncModel, model, GetFormValidator(true, webId, "1").GetFormValidatorItemArray(), null, true);
                syncModel.ChannelId = channelid;

                // The target site's language falls back to 0 when the site is not found in the
                // cache. Only Title and Comment are converted; the other copied fields keep the
                // source values.
                long Language = WebInfoManager.GetModelbyCacheId(SyncWebInfoId)?.Language ?? 0;//获取语言
                //标题
                syncModel.Title = WebInfoManager.ConvertToLanguageString(Language, syncModel.Title);
                //备注
                syncModel.Comment = WebInfoManager.ConvertToLanguageString(Language, syncModel.Comment);


                // The copy is validated with the target site's rules. If that fails, its result is
                // returned and neither record is saved.
                myResultModel = GetFormValidator(true, SyncWebInfoId, "1").Check(syncModel);
                if (myResultModel.success)
                {
                    myResultModel.Set(Command);
                    model.AddTime = TimeHelper.Now;
                    model.AddIp = IPUrlHelper.GetIP();

                    model.LastTime = model.AddTime;
                    model.LastIp = model.AddIp;

                    syncModel.AddTime = TimeHelper.Now;
                    syncModel.AddIp = IPUrlHelper.GetIP();
                    syncModel.LastTime = syncModel.AddTime;
                    syncModel.LastIp = syncModel.AddIp;

                    // The original and the copy are inserted in a single InsertList call. On
                    // success the result carries the original model with code 1002.
                    List<ChannelLink> newLinks = new List<ChannelLink>() { model, syncModel };
                    if (ChannelLinkServices.InsertList(newLinks))
                    {

                        RemoveCache();
                        myResultModel.Set(true, 1002, @"操作成功！", model);
                    }
                    else
                    {
                        myResultModel.Set(false, 1003, @"操作失败！", null);
                    }
                }
            }
            return myResultModel;
        }
        #endregion

        #region 修改
        /// <summary>
        /// 修改
        /// </summary>
        public static ResultModel Update(ChannelLink model, long webId)
        {
            // A null model returns 2000 and a validation failure returns the validator result. The
            // record is loaded with the site-scoped GetModelbyId, so an ID from another site is
            // reported as not found (2002).
            ResultModel myResultModel = new ResultModel(Command);
            if (model == null)
            {
                myResultModel.Set(false, 2000, @"获取信息失败！", null);
                return myResultModel;
            }
            myResultModel = GetFormValidator(false, webId, "1").Check(model);
            if (!myResultModel.success)
            {
                return myResultModel;
            }

            myResultModel.Set(Command);
            ChannelLink mychannellink = GetModelbyId(model.ID, webId);

            if (mychannellink == null)
            {
                myResultModel.Set(false, 2002, @"未找到该信息！", null);
                return myResultModel;
            }
            // Form fields are copied onto the stored entity rather than saving the posted model.
            // Fields outside the update form, such as AddTime and AddIp, therefore keep their
            // stored values.
            UI.SetChangeValue(mychannellink, model, GetFormValidator(false, webId, "1").GetFormValidatorItemArray(), null, true);
            mychannellink.LastTime = TimeHelper.Now;
            mychannellink.LastIp = IPUrlHelper.GetIP();

            if (ChannelLinkServices.Update(mychannellink))
            {

                RemoveCache();
                myResultModel.Set(true, 2003, @"操作成功！", mychannellink);
            }
            else
            {
                myResultModel.Set(false, 2004, @"操作失败！", null);
            }
            return myResultModel;
        }
        #endregion

        #region 删除
        /// <summary>
        ///  删除
        /// </summary>
        public static ResultModel DeletebyId(long webId, long id)
        {
            // Uses the unscoped lookup and then checks the site itself. A missing record, a null
            // Channel, or a channel of another site makes the ?. comparison fail, so success code
            // 3000 is returned without deleting anything.
            ResultModel myResultModel = new ResultModel(Command);
            var model = GetModelbyId(id);
            if (model == null || model.Channel?.WebInfoId != webId)
            {
                myResultModel.Set(true, 3000, "操作成功！", 0);
                return myResultModel;
            }
            if (ChannelLinkServices.DeletebyId(id))
            {

                RemoveCache();
                myResultModel.Set(true, 3002, @"操作成功！", null);
            }
            else
            {
                myResultModel.Set(false, 3003, @"操作失败！", null);
            }
            return myResultModel;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static ResultModel DeleteList(long webId, IList<long> idlist)
        {
            // An empty or null idlist fails with 4000. IDs that do not exist or belong to another
            // site are dropped by the query. If none remain, code 4001 is returned with success
            // false.
            ResultModel myResultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                myResultModel.Set(false, 4000, @"请选择要删除的信息！", null);
                return myResultModel;
            }
            // Count 0 means no row limit, so every matching record of this site is returned.
            IList<ChannelLink> mychannellinkList = GetAllList(0, li => li.Channel.WebInfoId == webId && idlist.Contains(li.ID));
            if (mychannellinkList == null || mychannellinkList.Count == 0)
            {
                myResultModel.Set(false, 4001, @"操作成功！", null);
                return myResultModel;
            }
            // Only IDs confirmed by the site-scoped query are passed to the delete, never the raw
            // idlist.
            List<long> ids = new List<long>();
            foreach (var item in mychannellinkList)
            {
                ids.Add(item.ID);
            }
            if (ChannelLinkServices.DeleteList(ids))
            {

                RemoveCache();
                myResultModel.Set(true, 4004, @"操作成功！", null);
            }
            else
            {
                myResultModel.Set(false, 4005, @"操作失败！", null);
            }
            return myResultModel;
        }
        #endregion

        #region 复制
        /// <summary>
        /// 复制
        /// </summary>
        public static ResultModel CopyList(long webId, IList<long> idlist)
        {
            // Uses the same site filter as DeleteList. Each found record is copied with
            // CopyToModel into a new ChannelLink, and all copies are inserted in one InsertList
            // call. Empty input gives 5000, no matches gives 5002, and the outcome is 5003 or
            // 5004.
            ResultModel myResultModel = new ResultModel(Command);
            if (idlist == null || idlist.Count == 0)
            {
                myResultModel.Set(false, 5000, @"请选择要复制的信息！", null);
                return myResultModel;
            }
            IList<ChannelLink> mychannellinkList = GetAllList(0, li => li.Channel.WebInfoId == webId && idlist.Contains(li.ID));
            if (mychannellinkList == null || mychannellinkList.Count == 0)
            {
                myResultModel.Set(false, 5002, @"请选择要复制的信息！", null);
                return myResultModel;
            }
            var copies = new List<ChannelLink>();
            foreach (var item in mychannellinkList)
            {
                copies.Add(item.CopyToModel<ChannelLink>(new ChannelLink()));

            }
            if (ChannelLinkServices.InsertList(copies))
            {

                RemoveCache();
                myResultModel.Set(true, 5003, @"操作成功！", null);
            }
            else
            {
                myResultModel.Set(false, 5004, @"操作失败！", null);
            }
            return myResultModel;
        }
        #endregion

        #region 状态变更
        /// <summary>
        /// 状态变更
        /// </summary>
        public static ResultModel Status(long Id, long webId, bool status)
        {
            // The lookup is site-scoped, and 6000 is returned if the record is not found. Only
            // Status is changed; unlike Update, LastTime and LastIp are left as they were.
            ResultModel myResultModel = new ResultModel(Command);
            ChannelLink mydata = GetModelbyId(Id, webId);

            if (mydata == null)
            {
                myResultModel.Set(false, 6000, @"获取信息失败！", null);
                return myResultModel;
            }

            mydata.Status = status;

            if (ChannelLinkServices.Update(mydata))
            {

                RemoveCache();
                myResultModel.Set(true, 6001, @"操作成功！", null);
            }
            else
            {
                myResultModel.Set(false, 6002, @"操作失败！", null);
            }

            return myResultModel;
        }
        #endregion

        #region 资源组件缓存
        /// <summary>
        /// 用ID获取模型
        /// </summary>
        public static ChannelLink GetModelbyId(long ID)
        {
            // Unscoped lookup by ID alone. Callers that need site checks, such as DeletebyId,
            // compare Channel.WebInfoId themselves.
            return ChannelLinkServices.GetModelbyId(ID);
        }

        /// <summary>
        /// 用ID获取模型
        /// </summary>
        public static ChannelLink GetModelbyId(long ID, long webId)
        {
            // Count 1 limits the query to a single row; null is returned when the ID is missing or
            // its channel belongs to another site.
            var mylist = GetAllList(1, m => m.ID == ID && m.Channel.WebInfoId == webId);
            if (mylist != null && mylist.Count > 0)
            {
                return mylist[0];
            }
            return null;
        }

        /// <summary>
        /// 用栏目ID获取菜单列表
        /// </summary>
        public static IList<ChannelLink> GetListbyChannelId(long channelId)
        {
            // The list is cached per channel id until the next RemoveCache. A channelId of 0 or
            // below skips the channel filter, so the list then holds enabled links from all
            // channels of every site.
            var mycachelink = (IList<ChannelLink>)CacheHelper.Get(Command + "_GetListbyChannelId_" + channelId);
            if (mycachelink == null)
            {
                // MyExtensions.True gives a match-all starting predicate that the And calls narrow
                // down.
                System.Linq.Expressions.Expression<Func<ChannelLink, bool>> linqWhere = MyExtensions.True<ChannelLink>();
                if (channelId > 0)
                {
                    linqWhere = linqWhere.And(m => m.ChannelId == channelId);
                }
                // Only links with Status true are listed.
                linqWhere = linqWhere.And(model => model.Status);

                // Sorted by Pid first and then LastTime, with direction flags false and true
                // respectively.
                var mylinkList = GetAllList(0, linqWhere, new Dictionary<System.Linq.Expressions.Expression<Func<ChannelLink, object>>, bool>() {
                    {model=>model.Pid, false},
                    {model=>model.LastTime, true},
                });
                // A null result is not cached, so the next call queries again. An empty list is
                // cached.
                if (mylinkList != null)
                {
                    CacheHelper.Set(Command + "_GetListbyChannelId_" + channelId, mylinkList);
                }
                return mylinkList;
            }
            return mycachelink;
        }

        /// <summary>
        /// 用栏目ID获取单个链接
        /// </summary>
        public static ChannelLink GetModelbyChannelId(long channelId)
        {
            // Returns the first enabled link of the channel in Pid/LastTime order, or null when
            // the list is null or empty.
            IList<ChannelLink> mylinkList = GetListbyChannelId(channelId);
            if (mylinkList == null)
            {
                return null;
            }
            return mylinkList.FirstOrDefault();
        }


        #endregion

        #region 缓存封装方法
        /// <summary>
        /// 根据条件得到列表
        /// </summary>
        /// <param name="pageSize">记录数大于0时候会使用分页</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总记录数</param>
        /// <param name="linqOrder">排序方式忽略则使用默认排序</param>
        /// <param name="isDesc">排序方向</param>
        /// <param name="linqWhere">查询条件</param>
        public static IList<ChannelLink> GetAllList(int pageSize, int pageIndex, out long doCount, System.Linq.Expressions.Expression<Func<ChannelLink, object>> linqOrder = null, bool isDesc = false, System.Linq.Expressions.Expression<Func<ChannelLink, bool>> linqWhere = null)
        {
            // This and the following GetAllList and GetCount overloads pass their arguments
            // straight to MySystemDataServiceBase<ChannelLink> with no caching. A pageSize above 0
            // turns on paging and doCount receives the total.
            return MySystemDataServiceBase<ChannelLink>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 根据条件得到列表
        /// </summary>
        /// <param name="pageSize">记录数大于0时候会使用分页</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总记录数</param>
        /// <param name="linqOrder">指定排序规则，实体为键，布尔是方向</param>
        /// <param name="linqWhere">查询条件</param>
        public static IList<ChannelLink> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<System.Linq.Expressions.Expression<Func<ChannelLink, object>>, bool> linqOrder, System.Linq.Expressions.Expression<Func<ChannelLink, bool>> linqWhere = null)
        {
            return MySystemDataServiceBase<ChannelLink>.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }


        /// <summary>
        /// 根据条件得到列表
        /// </summary>
        /// <param name="count">记录数大于0时候会获取固定记录数量</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="linqOrder">排序方式忽略则使用默认排序</param>
        /// <param name="isDesc">排序方向</param>
        public static IList<ChannelLink> GetAllList(int count = 0, System.Linq.Expressions.Expression<Func<ChannelLink, bool>> linqWhere = null, System.Linq.Expressions.Expression<Func<ChannelLink, object>> linqOrder = null, bool isDesc = false)
        {
            // This is the overload used inside this class for site-scoped lookups. Count 0 returns
            // every match, and a null linqWhere applies no filter.
            return MySystemDataServiceBase<ChannelLink>.GetAllList(count, linqWhere, linqOrder, isDesc);
        }


        /// <summary>
        /// 根据条件得到列表
        /// </summary>
        /// <param name="count">记录数大于0时候会获取固定记录数量</param>
        /// <param name="linqWhere">查询条件</param>
        /// <param name="linqOrder">指定排序规则，实体为键，布尔是方向</param>
        public static IList<ChannelLink> GetAllList(int count, System.Linq.Expressions.Expression<Func<ChannelLink, bool>> linqWhere, Dictionary<System.Linq.Expressions.Expression<Func<ChannelLink, object>>, bool> linqOrder)
        {
            // Takes several ordering keys, each with its own direction flag, as used by
            // GetListbyChannelId.
            return MySystemDataServiceBase<ChannelLink>.GetAllList(count, linqWhere, linqOrder);
        }

        /// <summary>
        /// 获取总数
        /// </summary>
        public static long GetCount(System.Linq.Expressions.Expression<Func<ChannelLink, bool>> linqWhere = null)
        {
            // Counts matching records, or all records when linqWhere is null.
            return MySystemDataServiceBase<ChannelLink>.GetCount(linqWhere);
        }
        #endregion
    }
}
