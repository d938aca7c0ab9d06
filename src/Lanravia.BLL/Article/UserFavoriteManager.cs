/*
 * Manages users' favorites of articles through static calls. GetGrid builds the admin list grid.
 * The add, delete and toggle methods check the member, article and channel before writing through
 * UserFavoriteServices, and the list and count methods pass their arguments straight to that
 * service. ToogleUserFavorite looks up the member's favorite for an article and hands off to
 * AddUserFavorite when none exists, or to DeleteUserFavorite when one does. Every write method
 * reports its outcome as a ResultModel with a success flag, a numeric code and a message.
 * Successful adds and member deletes also insert a member log entry and call
 * ArticleManager.UpdateLikes for the article.
 */
using Lanravia.Models;
using static Lanravia.UIContextBase;
using Lanravia.BLL;
using Lanravia.DAL;
using Lanravia.Enum;
using System.Collections.Generic;
using System.Linq.Expressions;
using System;

namespace Lanravia.BLL
{
    /// <summary>
    /// 信息收藏
    /// </summary>
    public class UserFavoriteManager
    {
        /// <summary>
        /// Shared prefix: the grid is named UserFavoriteList, the delete button and its permission
        /// check use UserFavoriteDelete, and delete results are tagged with this value.
        /// </summary>
        private static string Command = "UserFavorite";

        /// <summary>
        /// 返回信息收藏列表的灰太郎表格对象
        /// </summary>
        public static FlexiGrid GetGrid()
        {
            // Called before the grid is built; its return value is not used here.
            UploadHelper.GetUploadList();

            // The list name Command + "List" (UserFavoriteList) is paired with Article_ApiManager;
            // the columns below read UserFavorite properties through the lambdas given to
            // GridServiceFun.Creat.
            FlexiGrid grid = UIContextBase.SimpleGrid("Article_ApiManager", Command + "List");
            // Paging is on. The thumbnail column renders each row's Image through
            // LinkHelper.GetImage and the time column formats addTime through TimeHelper; the
            // other columns show the raw property.
            grid.SetUsePager(true).AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<UserFavorite>(m => m.ID), false, "left", 50, false))
            .AddGridColumn(new GridColumn("用户ID", "UserId", GridServiceFun.Creat<UserFavorite>(m => m.UserId), false, "left", 100))
            .AddGridColumn(new GridColumn("缩略图", "Image", GridServiceFun.Creat<UserFavorite>(m => LinkHelper.GetImage("followtips", m.Image, m.Image, 56, 16)), false, "center", 60))

            .AddGridColumn(new GridColumn("产品名称", "Title", GridServiceFun.Creat<UserFavorite>(m => m.Title), false, "left", 250))
            .AddGridColumn(new GridColumn("颜色", "Color", GridServiceFun.Creat<UserFavorite>(m => m.Color), false, "center", 60))
            .AddGridColumn(new GridColumn("添加时间", "addTime", GridServiceFun.Creat<UserFavorite>(m => TimeHelper.FormatTime( m.addTime)), false, "center", 120));

            // The delete button appears only when a logged-in admin principal with a user model
            // passes the menu check for UserFavoriteDelete; a null principal or model hides the
            // button without throwing.
            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (admin != null && admin.UserModel != null
                && AdminHelper.CheckMenus(admin.UserModel, Command + "Delete").success)
            {
                grid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.Role, "Delete", "删除", Command + "Delete", "delete", " "));
            }
            // Four search fields are added. UserId and Title are UserFavorite properties, while
            // MinTime and MaxTime are search names for a time range rather than properties of the
            // entity.
            grid.AddGridSearch(new GridSearch(DoNetControl.TextBox, false, "UserId", "用户ID"))
                .AddGridSearch(new GridSearch(DoNetControl.TextBox, true, "Title", "产品名称"))
                .AddGridSearch(new GridSearch(DoNetControl.DateTime, true, "MinTime", "开始时间"))
                .AddGridSearch(new GridSearch(DoNetControl.DateTime, true, "MaxTime", "结束时间"));

            return grid;
        }

        #region 添加
        /// <summary>
        /// 添加信息收藏（插入）
        /// </summary>
        public static ResultModel AddUserFavorite(long userId, long id)
        {
            // Starts as a failure; every return path below overwrites it with Set, so callers
            // always get an explicit code.
            ResultModel result = new ResultModel("AddUserFavorite", 0, false);

            MemberUsers user = MemberUsersManager.GetModelbyId(userId);
            // A missing member, or one whose Status is false, stops here with code 1001 before any
            // article lookup.
            if (null == user || !user.Status)
            {
                result.Set(false, 1001, "未找到您的账户信息！", null);
                return result;
            }

            Article article = ArticleManager.GetModelbyId(id);
            // Hidden articles (isShow false) are treated like missing ones and share code 1002.
            if (null == article || !article.isShow)
            {
                result.Set(false, 1002, "未找到您要收藏的信息！", null);
                return result;
            }
            // The channel comes from ChannelManager's cache by the article's channelId. A missing
            // or disabled channel also yields 1002, so the caller cannot tell which of the three
            // lookups failed.
            Channel channel = ChannelManager.GetModelbyCacheId(article.channelId);
            if (null == channel || !channel.Status)
            {
                result.Set(false, 1002, "未找到您要收藏的信息！", null);
                return result;
            }
            // Favoriting is gated by the channel's AllowGiveThumbsup flag; false gives code 1003.
            if (!channel.AllowGiveThumbsup)
            {
                result.Set(false, 1003, "该信息不允许收藏！", null);
                return result;
            }


            // ToogleUserFavorite looks for an existing favorite of the pair before calling in;
            // this method itself inserts whenever the checks above pass.
            UserFavorite model = new UserFavorite();
            // Title and Image are copied from the article at this moment; Color keeps its empty
            // default.
            model.UserId = user.ID;
            model.Title = article.title;
            model.Image = article.image;
            model.ArticleId = article.ID;

            // The time and the request IP come from TimeHelper.Now and IPUrlHelper.GetIP at insert
            // time.
            model.addTime = TimeHelper.Now;
            model.addIp = IPUrlHelper.GetIP();

            //insert
            model.ID = UserFavoriteServices.Insert(model);
            // Insert's return value becomes the new key. A value above zero means success; zero or
            // below is reported as code 1006.
            if (model.ID > 0)
            {
                // Logging and UpdateLikes run only after a successful insert, so a failed insert
                // leaves both the log and the article untouched.
                MemberUserLogManager.Insert(MemberUsersLogType.MemberUserInfoCollect, user.ID, user.Mobile, user.Email, user.UserName, "收藏成功！");
                ArticleManager.UpdateLikes(id);
                result.Set(true, 1005, "收藏成功！", null);
            }
            else
            {
                result.Set(false, 1006, "收藏失败！", null);
            }

            return result;
        }

        /// <summary>
        /// Loads the favorite by its own ID, not the article ID, then defers to the overload. An
        /// unknown ID reaches the overload as null and comes back as success 5001.
        /// </summary>
        public static ResultModel DeleteUserFavorite(long userId,long id)
        {
            UserFavorite model = GetModelbyId(id);
            return DeleteUserFavorite(userId,model);
        }

        public static ResultModel DeleteUserFavorite(long userId, UserFavorite model)
        {
            ResultModel result = new ResultModel(Command, 0, false);

            // A null favorite is treated as already removed and reported as success 5001, so
            // repeated deletes do not fail.
            if (model == null)
            {
                result.Set(true, 5001, "操作成功！", null);
                return result;
            }

            // Ownership is checked before the member lookup, so another member's favorite yields
            // 5002 without touching the record.
            if (userId != model.UserId)
            {
                result.Set(false, 5002, "这不是您的收藏！", null);
                return result;
            }

            // The member must still exist and be enabled; otherwise the result is 5000 and nothing
            // is deleted.
            MemberUsers user = MemberUsersManager.GetModelbyId(userId);
            if (null == user || !user.Status)
            {
                result.Set(false, 5000, "未找到您的账户信息！", null);
                return result;
            }

            // The row is deleted by the favorite's own ID; UpdateLikes then receives
            // model.ArticleId, the article the favorite pointed to.
            if (UserFavoriteServices.DeletebyId(model.ID))
            {
                MemberUserLogManager.Insert(MemberUsersLogType.MemberUserInfoCancelCollect, user.ID, user.Mobile, user.Email, user.UserName, "取消成功！");
                ArticleManager.UpdateLikes(model.ArticleId);
                result.Set(true, 5003, "操作成功！", null);
            }
            else
            {
                result.Set(false, 5004, "记录更新失败！", null);
            }
            return result;
        }

        /// <summary>
        /// Toggles by article ID: an existing favorite for this member and article is deleted,
        /// otherwise one is added. Example: a first call with (7, 42) adds a row, and a second call
        /// with (7, 42) finds that row and deletes it.
        /// </summary>
        public static ResultModel ToogleUserFavorite(long userId, long id)
        {
            // This initial value is always replaced by the result of AddUserFavorite or
            // DeleteUserFavorite.
            ResultModel result = new ResultModel(Command, 0, false);

            UserFavorite model = GetModelbyId(userId, id); 
            if (model == null)
            {
                result= AddUserFavorite(userId,id);
            }
            else
            {
                result =  DeleteUserFavorite(userId, model);
            }

            return result;
        }




        #endregion

        #region 删除

        /// <summary>
        /// 通过ID删除信息收藏（真删除，请谨慎使用）
        /// </summary>
        /// <param name="id">信息收藏ID</param>
        public static ResultModel DeleteById(long id)
        {
            ResultModel result = new ResultModel(Command, 0, false);

            // An ID with no record counts as success 4000, so DeleteList tallies it among the
            // successes. Unlike DeleteUserFavorite, this path checks no owner, writes no member
            // log and does not call UpdateLikes.
            if (null == GetModelbyId(id))/*未找到*/
            {
                result.Set(true, 4000, "该信息已删除！", null);
                return result;
            }

            if (UserFavoriteServices.DeletebyId(id))
            {
                result.Set(true, 4002, "操作成功！", null);
            }
            else
            {
                result.Set(false, 4003, "记录更新失败！", null);
            }

            return result;
        }

        /// <summary>
        /// 删除信息收藏（真删除，请谨慎使用）
        /// </summary>
        /// <param name="idlist">要删除的ID</param>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel result = new ResultModel(Command, 0, false);

            // A null or empty list returns 5000 before any delete is tried.
            if (idlist == null || idlist.Count == 0)
            {
                result.Set(false, 5000, "请选择要删除的信息！", null);
                return result;
            }

            // Each ID goes through DeleteById on its own, so one failure does not stop the rest.
            int successCount = 0, failCount = 0;
            foreach (long id in idlist)
            {
                ResultModel rs = DeleteById(id);
                if (rs.success)
                {
                    ++successCount;
                }
                else
                {
                    failCount++;
                }
            }

            // The summary code is 0 in all four cases, and success is true whenever at least one
            // delete succeeded. Example: 3 IDs with 2 successes and 1 failure give success true
            // and a message naming 2 deleted and 1 failed.
            if (successCount > 0 && failCount > 0)
                result.Set(true, 0, "成功删除" + successCount.ToString() + "条信息，有" + failCount.ToString() + "条删除失败！", null);
            else if (failCount > 0)
                result.Set(false, 0, "删除" + failCount.ToString() + "条信息失败！", null);
            else if (successCount > 0)
                result.Set(true, 0, "成功删除" + successCount.ToString() + "条信息！", null);
            else
                result.Set(false, 0, "没有要删除的信息！", null);

            return result;
        }
        #endregion

        #region 获取信息收藏数据实体

        /// <summary>
        /// 通过ID获取信息收藏Model(会检查是否已删除)
        /// </summary>
        /// <param name="ID">信息收藏ID</param>
        public static UserFavorite GetModelbyId(long ID)
        {
            // Returns UserFavoriteServices' lookup by the favorite's own ID unchanged.
            return UserFavoriteServices.GetModelbyId(ID);
        }

        /// <summary>
        /// Finds a member's favorite of one article by asking GetAllList for at most one matching
        /// row, and returns the first row. It returns null when the list is null or empty.
        /// </summary>
        public static UserFavorite GetModelbyId(long userId,long articleId)
        {
            var list = UserFavoriteManager.GetAllList(1,m=>m.UserId==userId && m.ArticleId == articleId);
            if (list != null && list.Count > 0)
            {
                return list[0];
            }
            return null;
        }
        #region 获取信息收藏列表
        /// <summary>
        /// 获取信息收藏列表
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总数</param>
        /// <param name="linqWhere">操作实体类（条件）</param>
        /// <param name="linqOrder">操作实体类（排序）</param>
        /// <param name="isDesc">是否倒序</param>
        /// <returns>IList</returns>
        public static IList<UserFavorite> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<UserFavorite, object>> linqOrder = null, bool isDesc = false, Expression<Func<UserFavorite, bool>> linqWhere = null)
        {
            // Passes every argument to UserFavoriteServices unchanged; doCount receives whatever
            // total the service reports.
            return UserFavoriteServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }

        /// <summary>
        /// 获取信息收藏列表
        /// </summary>
        /// <param name="pageSize">每页数量</param>
        /// <param name="pageIndex">页码</param>
        /// <param name="doCount">总数</param>
        /// <param name="linqWhere">操作实体类（条件）</param>
        /// <param name="linqOrder">操作实体类（排序）</param>
        /// <returns>IList</returns>
        public static IList<UserFavorite> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<UserFavorite, object>>, bool> linqOrder, Expression<Func<UserFavorite, bool>> linqWhere = null)
        {
            return UserFavoriteServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取信息收藏列表
        /// </summary>
        /// <param name="count">获取数量</param>
        /// <param name="linqWhere">操作实体类（条件）</param>
        /// <param name="linqOrder">操作实体类（排序）</param>
        /// <param name="isDesc">是否倒序</param>
        /// <returns>IList</returns>
        public static IList<UserFavorite> GetAllList(int count = 0, Expression<Func<UserFavorite, bool>> linqWhere = null, Expression<Func<UserFavorite, object>> linqOrder = null, bool isDesc = false)
        {
            // count defaults to 0; what 0 means is decided by UserFavoriteServices.
            return UserFavoriteServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }

        /// <summary>
        /// 获取信息收藏列表
        /// </summary>
        /// <param name="count">获取数量</param>
        /// <param name="linqWhere">操作实体类（条件）</param>
        /// <param name="linqOrder">操作实体类（排序）</param>
        /// <returns>IList</returns>
        public static IList<UserFavorite> GetAllList(int count, Expression<Func<UserFavorite, bool>> linqWhere, Dictionary<Expression<Func<UserFavorite, object>>, bool> linqOrder)
        {
            return UserFavoriteServices.GetAllList(count, linqWhere, linqOrder);
        }

        #endregion

        #region 返回总数
        /// <summary>
        /// 返回总数
        /// </summary>
        /// <param name="linqWhere">操作实体类（条件）</param>
        /// <returns>long</returns>
        public static long GetCount(Expression<Func<UserFavorite, bool>> linqWhere = null)
        {
            // Counts through the service; a null filter is passed on as null.
            return UserFavoriteServices.GetCount(linqWhere);
        }

        #endregion
        #endregion


    }
}
