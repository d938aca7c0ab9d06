/*
 * Backs article comments (留言): admin grid and form definitions, a member-facing add and delete
 * flow, and thin lookup and delete wrappers over ArticleUserMessageServices. GetFormValidator is
 * shared by the admin form and by AddArticleUserMessage, which checks the posted model with it
 * before anything else. Adding a message checks, in order, the article, its channel, the channel's
 * comment policy, the member and ownership of every attached image, then fills server-side fields
 * and inserts. User deletes require the message to be the caller's, while DeleteById and
 * DeleteList skip that check. All deletes treat an already missing record as a success.
 */
using Lanravia;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Member;
using Lanravia.Models;
using static Lanravia.UIContextBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia.BLL
{
    /// <summary>
    /// 文章留言管理
    /// </summary>
    public class ArticleUserMessageManager
    {
        /// <summary>
        /// Base name for grid actions and permission keys. Suffixes produce names such as
        /// ArticleUserMessageList, ArticleUserMessageView and ArticleUserMessageDelete.
        /// </summary>
        static string Command = "ArticleUserMessage";

        #region 后台方法
        /// <summary>
        /// 获取表格UI
        /// </summary>
        /// <returns>表格对象</returns>
        public static FlexiGrid GetGrid()
        {
            // Fetched once per grid build and captured by the thumbnail column, which needs its
            // rootPath to turn stored paths into image links.
            var fileData = UploadHelper.GetUploadList();
            // Nickname and content are user input, so those columns HTML-encode them before they
            // reach the grid markup. Every column is built with isOrder false.
            FlexiGrid mFlexiGrid = SimpleGrid("Article_ApiManager", Command + "List")
                .SetUsePager(true)
                .AddGridColumn(new GridColumn("ID", "ID", GridServiceFun.Creat<ArticleUserMessage>(m => m.ID), isOrder: false, align: "left", width: 50))
                .AddGridColumn(new GridColumn("信息ID", "ArticleId", GridServiceFun.Creat<ArticleUserMessage>(m => m.ArticleId), isOrder: false, align: "left", width: 100))
                .AddGridColumn(new GridColumn("用户ID", "UserId", GridServiceFun.Creat<ArticleUserMessage>(m => m.UserId), isOrder: false, align: "left", width: 100))
                .AddGridColumn(new GridColumn("缩略图", "Images", GridServiceFun.Creat<ArticleUserMessage>(m =>
               {
                   // Images holds a comma-separated list. Blank entries are dropped and only the
                   // first remaining path is shown, so "a.jpg,,b.jpg" shows a.jpg, while null or
                   // all-blank input gives an empty image.
                   var imgs = m.Images?.Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).ToList();
                   string img = imgs == null ? "" : imgs.Count > 0 ? imgs[0] : "";
                   return LinkHelper.GetImage(fileData.rootPath, img, img, 56, 16);
               }), isOrder: false, align: "center", width: 60))
                .AddGridColumn(new GridColumn("昵称", "NickName", GridServiceFun.Creat<ArticleUserMessage>(m => EncodingHelper.HtmlEncode(m.NickName)), isOrder: false, align: "left", width: 100))
                .AddGridColumn(new GridColumn("内容", "Comment", GridServiceFun.Creat<ArticleUserMessage>(m => EncodingHelper.HtmlEncode(m.Comment)), isOrder: false, align: "left", width: 300))
                .AddGridColumn(new GridColumn("添加时间", "addTime", GridServiceFun.Creat<ArticleUserMessage>(m => m.addTime.FormatTime()), isOrder: false, align: "center", width: 120)
                );
            // The row view button and the delete toolbar button are added only for a logged-in
            // admin whose menus pass CheckMenus for the matching action name. Without a principal,
            // neither button appears.
            AuthorizeIdentity<PermissionsAdmin> mAuthorizeIdentities = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            if (mAuthorizeIdentities != null && mAuthorizeIdentities.UserModel != null)
            {
                if (AdminHelper.CheckMenus(mAuthorizeIdentities.UserModel, Command + "View").success)
                {
                    // Opens the view action in a dialog, with the row's ID substituted for {id} in
                    // ArticleUserMessageView?id={id}.
                    mFlexiGrid.AddGridColumnButton(new GridColumnButton("Article_Manager", GridColumnButtonType.显示对话框, "查看", "View_ID", GridServiceFun.Creat<ArticleUserMessage>(m => m.ID), "view", Command + "View?id={id}", "", align: "center", width: 60));

                }
                if (AdminHelper.CheckMenus(mAuthorizeIdentities.UserModel, Command + "Delete").success)
                {
                    mFlexiGrid.AddGridButton(new GridButton("Article_ApiManager", GridButtonType.Ajax, "Delete", "删除", Command + "Delete", "delete", " "));
                }
            }
            mFlexiGrid.AddGridSearch(new GridSearch(DoNetControl.文本框, false, "ArticleId", "信息ID"))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "UserId", "用户ID"))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "NickName", "昵称"))
                .AddGridSearch(new GridSearch(DoNetControl.文本框, true, "Comment", "内容"))
                .AddGridSearch(new GridSearch(DoNetControl.文本框日期和时间, true, "MinTime", "开始时间"))
                .AddGridSearch(new GridSearch(DoNetControl.文本框日期和时间, true, "MaxTime", "结束时间")
                );
            return mFlexiGrid;
        }
        /// <summary>
        /// 获取表单验证器UI
        /// </summary>
        /// <returns>表单验证器对象</returns>
        public static FormValidator GetFormValidator(string groupName)
        {
            // The group name is applied with SetGroup, and AddArticleUserMessage passes "1". The
            // length rule on Comment has the bounds "1" and "1000". Images has only a default and
            // a prompt, so an empty image list passes validation.
            return SimpleFormValidator("基本信息", Command + "GetFormValidator").SetGroup(groupName)
                   .AddFormValidatorItem(op => op.Creat("图片", "Images", DoNetControl.HTML多图片上传_按钮拖拽及粘贴上传).SetDefaultValue("").SetOnShow("请上传图片", "请上传图片", ""))
                   .AddFormValidatorItem(op => op.Creat("内容", "Comment", DoNetControl.HTML多行文本框).SetDefaultValue("").SetOnShow("请输入内容", "请输入内容", "请输入内容").SetInputValidator(new InputValidator(Lanravia.Enum.FormValidType.判断长度, "1", "1000", "内容请输入1-500字符以内")));
        }
        /// <summary>
        /// 获查看表单验证器UI
        /// </summary>
        /// <returns>表单验证器对象</returns>
        public static FormValidator GetViewFormValidator(string groupName)
        {
            // Shows stored values to admins, including the server-filled UserPic, addTime and
            // addIp. The image list is set both disabled and read-only, so it displays without
            // accepting uploads.
            return SimpleFormValidator("基本信息", Command + "GetViewFormValidator").SetGroup(groupName)
                .AddFormValidatorItem(op => op.Creat("文章ID", "ArticleId", DoNetControl.文本框).SetDefaultValue(""))
                .AddFormValidatorItem(op => op.Creat("用户ID", "UserId", DoNetControl.文本框).SetDefaultValue(""))
                .AddFormValidatorItem(op => op.Creat("昵称", "NickName", DoNetControl.文本框).SetDefaultValue(""))
                .AddFormValidatorItem(op => op.Creat("头像", "UserPic", DoNetControl.远程图片显示).SetDefaultValue(""))
                .AddFormValidatorItem(op => op.Creat("内容", "Comment", DoNetControl.文本框).SetDefaultValue("").SetOnShow("请输入内容", "请输入内容", "请输入内容"))
                .AddFormValidatorItem(op => op.Creat("图片列表", "Images", DoNetControl.HTML多图片上传_按钮拖拽及粘贴上传).SetDisable(true).SetReadOnly(true).SetDefaultValue(""))
                .AddFormValidatorItem(op => op.Creat("提交时间", "addTime", DoNetControl.文本框).SetDefaultValue("").SetOnShow("请输入提交时间", "请输入提交时间", "请输入提交时间").SetInputValidator(new InputValidator(Lanravia.Enum.FormValidType.判断长度, "1", "100", "请输入提交时间")))
                .AddFormValidatorItem(op => op.Creat("提交IP", "addIp", DoNetControl.文本框).SetDefaultValue("").SetOnShow("请输入提交IP", "请输入提交IP", "请输入提交IP").SetInputValidator(new InputValidator(Lanravia.Enum.FormValidType.判断长度, "1", "100", "请输入提交IP")));
        }
        #endregion

        #region 前台方法
        /// <summary>
        /// 用户留言
        /// </summary>
        /// <param name="userId">用户Id</param>
        /// <param name="id">文章id</param>
        /// <param name="model">留言数据</param>
        /// <returns></returns>
        public static ResultModel AddArticleUserMessage(long userId, long id, ArticleUserMessage model)
        {
            // Codes 1000 to 1007 identify which check failed. Every failing check returns at once,
            // before anything is inserted.
            ResultModel mResult = new ResultModel("AddArticleUserMessage");
            if (model == null)
            {
                mResult.Set(false, 1000, "未找到您的留言信息！");
                return mResult;
            }
            else
            {
                // Validation replaces mResult, so a failed check is returned exactly as the
                // validator produced it and no later step runs.
                mResult = GetFormValidator("1").Check(model);
                if (mResult.success)
                {
                    mResult.Set(Command);
                    // The article must exist and have isShow set. A hidden article gets the same
                    // reply as a missing one.
                    var mArticle = ArticleManager.GetModelbyId(id);
                    if (mArticle == null || !mArticle.isShow)
                    {
                        mResult.Set(false, 1001, "未找到您要留言的信息！");
                        return mResult;
                    }
                    // The channel is read from the cache by the article's channelId and must exist
                    // with Status true. Code 1002 separates this case from 1001, although the
                    // message text is the same.
                    var mChannel = ChannelManager.GetModelbyCacheId(mArticle.channelId);
                    if (mChannel == null || !mChannel.Status)
                    {
                        mResult.Set(false, 1002, "未找到您要留言的信息！");
                        return mResult;
                    }
                    if (mChannel.AllowDiscuss == ChannelAllowDiscuss.不允许留言)
                    {
                        mResult.Set(false, 1003, "该信息不允许留言！");
                        return mResult;
                    }
                    // The user is looked up under every policy, but only the member-only policy
                    // requires an existing, active account. Under other policies a missing user
                    // leaves mUserInfo null, and the message is stored with the given userId and
                    // an empty avatar and nickname.
                    var mUserInfo = MemberUsersManager.GetModelbyId(userId);
                    if (mChannel.AllowDiscuss == ChannelAllowDiscuss.只允许会员留言)
                    {
                        if (mUserInfo == null || !mUserInfo.Status)
                        {
                            mResult.Set(false, 1004, "未找到您的账户信息！");
                            return mResult;
                        }
                    }
                    // Null Images becomes "" so that Split cannot throw and the stored value is
                    // never null.
                    model.Images = model.Images ?? "";
                    // Blank entries are dropped and duplicates removed, so "a.jpg,,b.jpg,a.jpg"
                    // becomes two paths. Without Distinct, a repeated path would raise the
                    // expected count while still matching only one file record.
                    var images = model.Images.Split(',').Where(x => !string.IsNullOrWhiteSpace(x)).Distinct().ToList();
                    // Every path must match a UserFiles record whose UserID is this userId. With
                    // two paths the query must return exactly two records; otherwise code 1007
                    // rejects the message, so a member can only attach files recorded under their
                    // own id.
                    int? foundCount = UserFilesManager.GetAllList(linqWhere: m => m.UserID == userId && images.Contains(m.FilePath))?.Count;
                    if (foundCount != images.Count)
                    {
                        mResult.Set(false, 1007, "图片信息核对失败！");
                        return mResult;
                    }
                    // The server sets the identity, article link, profile data, time and IP,
                    // overwriting whatever the client sent in those fields.
                    model.UserId = userId;
                    // Uses the loaded article's ID rather than the id argument, so the stored link
                    // always points at the record that passed the checks.
                    model.ArticleId = mArticle.ID;
                    model.UserPic = mUserInfo?.Avatar ?? "";
                    model.NickName = mUserInfo?.NickName ?? "";
                    model.addTime = TimeHelper.Now;
                    model.addIp = IPUrlHelper.GetIP();
                    // The ID returned by Insert is stored on the model. A value above zero counts
                    // as success, and the saved model is returned as the result data.
                    model.ID = ArticleUserMessageServices.Insert(model);
                    if (model.ID > 0)
                    {
                        // A member log entry is written only when a user record was found, which
                        // under the open policy may not be the case.
                        if (mUserInfo != null)
                        {
                            MemberUserLogManager.Insert(MemberUsersLogType.提交留言, mUserInfo.ID, mUserInfo.Mobile, mUserInfo.Email, mUserInfo.UserName, "留言成功！");
                        }
                        mResult.Set(true, 1005, "留言成功！", model);
                    }
                    else
                    {
                        mResult.Set(false, 1006, "留言失败！");
                    }
                }
            }
            return mResult;
        }
        /// <summary>
        /// 用户删除留言
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static ResultModel DeleteArticleUserMessage(long userId, long id)
        {
            // Only an existing, active member can delete, and only their own message.
            ResultModel mResult = new ResultModel(Command);
            var mUserInfo = MemberUsersManager.GetModelbyId(userId);
            if (mUserInfo == null || !mUserInfo.Status)
            {
                mResult.Set(false, 5000, "未找到您的账户信息！");
                return mResult;
            }
            var mArticleUserMessage = GetModelbyId(id);
            if (mArticleUserMessage == null)
            {
                // A missing message returns success with code 5001, so repeating a delete does not
                // report failure.
                mResult.Set(true, 5001, "该信息已删除！");
                return mResult;
            }
            // Ownership is decided by comparing the caller's id with the stored UserId.
            if (userId != mArticleUserMessage.UserId)
            {
                mResult.Set(false, 5002, "这不是您的留言！");
                return mResult;
            }
            if (ArticleUserMessageServices.DeletebyId(id))
            {
                // The log entry is written only after DeletebyId reports success.
                MemberUserLogManager.Insert(MemberUsersLogType.删除留言, mUserInfo.ID, mUserInfo.Mobile, mUserInfo.Email, mUserInfo.UserName, "删除成功！");
                mResult.Set(true, 5003, "操作成功！");
            }
            else
            {
                mResult.Set(false, 5004, "记录更新失败！");
            }
            return mResult;
        }
        #endregion

        /// <summary>
        /// 通过ID删除信息
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>返回一个操作结果</returns>
        public static ResultModel DeleteById(long id)
        {
            // Admin delete without any ownership check. DeleteList calls it once per id.
            ResultModel mResult = new ResultModel(Command);
            var mArticleUserMessage = GetModelbyId(id);
            if (mArticleUserMessage == null)
            {
                // An already missing record returns success with code 4000, so DeleteList counts
                // it as deleted.
                mResult.Set(true, 4000, "该信息已删除！");
                return mResult;
            }
            if (ArticleUserMessageServices.DeletebyId(id))
            {
                mResult.Set(true, 4002, "操作成功！");
            }
            else
            {
                mResult.Set(false, 4003, "记录更新失败！");
            }
            return mResult;
        }
        /// <summary>
        /// 根据ID批量删除信息列表
        /// </summary>
        /// <param name="idlist">ID列表</param>
        /// <returns>返回一个操作结果</returns>
        public static ResultModel DeleteList(IList<long> idlist)
        {
            ResultModel mResult = new ResultModel(Command);
            // A null or empty selection is rejected before any delete is attempted.
            if (idlist == null || idlist.Count == 0)
            {
                mResult.Set(false, 5000, "请选择要删除的信息！");
                return mResult;
            }
            int deleted = 0;
            int failed = 0;
            // Each id is deleted on its own, so one failure does not stop the remaining ids.
            foreach (var id in idlist)
            {
                if (DeleteById(id).success)
                {
                    deleted++;
                }
                else
                {
                    failed++;
                }
            }
            // Builds the summary. With ids 1, 2 and 3 where only 2 fails, deleted is 2 and failed
            // is 1, giving success with a partial-failure message. Only when every id fails is
            // success false. The code is 0 in every branch.
            if (deleted > 0 && failed > 0)
            {
                mResult.Set(true, 0, $"成功删除{deleted.ToString()}条信息，有{failed.ToString()}条删除失败！");
            }
            else if (failed > 0)
            {
                mResult.Set(false, 0, $"删除{failed.ToString()}条信息失败！");
            }
            else if (deleted > 0)
            {
                mResult.Set(true, 0, $"成功删除{deleted.ToString()}条信息！");
            }
            else
            {
                mResult.Set(false, 0, $"没有要删除的信息！");
            }

            return mResult;

        }
        /// <summary>
        /// Id查找数据
        /// </summary>
        /// <param name="ID">文章留言ID</param>
        /// <returns>返回文章留言</returns>
        public static ArticleUserMessage GetModelbyId(long ID)
        {
            // Plain pass-through. It returns whatever ArticleUserMessageServices returns for the
            // id, and callers here treat null as not found.
            return ArticleUserMessageServices.GetModelbyId(ID);
        }
        /// <summary>
        /// 用户,文章查找数据
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <param name="articleId">文章ID</param>
        /// <returns>返回文章留言</returns>
        public static ArticleUserMessage GetModelbyId(long userId, long articleId)
        {
            // Requests a count of 1 with a filter on both ids, then returns the first record or
            // null when the list is null or empty.
            var mList = GetAllList(1, m => m.UserId == userId && m.ArticleId == articleId);
            if (mList != null && mList.Count > 0)
            {
                return mList[0];
            }
            return null;
        }
        /// <summary>
        ///  获取文章留言分页列表
        /// </summary>
        /// <param name="pageSize">每页显示数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">总页数</param>
        /// <param name="linqOrder">排序对象</param>
        /// <param name="isDesc">是否倒序</param>
        /// <param name="linqWhere">查询条件</param>
        /// <returns>返回文章留言列表</returns>
        public static IList<ArticleUserMessage> GetAllList(int pageSize, int pageIndex, out long doCount, System.Linq.Expressions.Expression<Func<ArticleUserMessage, object>> linqOrder = null, bool isDesc = false, System.Linq.Expressions.Expression<Func<ArticleUserMessage, bool>> linqWhere = null)
        {
            // Paged overload passed straight through. The out doCount value is filled by
            // ArticleUserMessageServices.
            return ArticleUserMessageServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, isDesc, linqWhere);
        }
        /// <summary>
        ///  获取文章留言分页列表
        /// </summary>
        /// <param name="pageSize">每页显示数</param>
        /// <param name="pageIndex">当前页码</param>
        /// <param name="doCount">总页数</param>
        /// <param name="linqOrder">排序列表</param>
        /// <param name="linqWhere">查询条件</param>
        /// <returns>返回文章留言列表</returns>
        public static IList<ArticleUserMessage> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<System.Linq.Expressions.Expression<Func<ArticleUserMessage, object>>, bool> linqOrder, System.Linq.Expressions.Expression<Func<ArticleUserMessage, bool>> linqWhere = null)
        {
            // Same paged query, but it takes an ordering dictionary keyed by expression, with a
            // bool value per key, instead of a single expression and isDesc.
            return ArticleUserMessageServices.GetAllList(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }
        /// <summary>
        ///  获取文章留言列表
        /// </summary>
        /// <param name="count">个数</param>
        /// <param name="linqWhere">查询条件对象</param>
        /// <param name="linqOrder">排序对象</param>
        /// <param name="isDesc">是否倒序</param>
        /// <returns>返回文章留言列表</returns>
        public static IList<ArticleUserMessage> GetAllList(int count = 0, System.Linq.Expressions.Expression<Func<ArticleUserMessage, bool>> linqWhere = null, System.Linq.Expressions.Expression<Func<ArticleUserMessage, object>> linqOrder = null, bool isDesc = false)
        {
            // Non-paged overload that forwards count, filter, order and isDesc unchanged. Count
            // defaults to 0.
            return ArticleUserMessageServices.GetAllList(count, linqWhere, linqOrder, isDesc);
        }
        /// <summary>
        ///  获取文章留言列表
        /// </summary>
        /// <param name="count">个数</param>
        /// <param name="linqWhere">查询条件对象</param>
        /// <param name="linqOrder">排序字典</param>
        /// <returns>返回文章留言列表</returns>
        public static IList<ArticleUserMessage> GetAllList(int count, System.Linq.Expressions.Expression<Func<ArticleUserMessage, bool>> linqWhere, Dictionary<System.Linq.Expressions.Expression<Func<ArticleUserMessage, object>>, bool> linqOrder)
        {
            // Non-paged overload taking the ordering dictionary. Its parameters are required here,
            // so it does not clash with the defaulted overload above.
            return ArticleUserMessageServices.GetAllList(count, linqWhere, linqOrder);
        }
        /// <summary>
        ///  获取条数
        /// </summary>
        /// <param name="linqWhere">查询条件对象</param>
        /// <returns>返回条数</returns>
        public static long GetCount(System.Linq.Expressions.Expression<Func<ArticleUserMessage, bool>> linqWhere = null)
        {
            // A null linqWhere is forwarded unchanged, and the service returns the count as a
            // long.
            return ArticleUserMessageServices.GetCount(linqWhere);
        }
    }
}
