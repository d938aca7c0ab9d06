/*
 * Back-office Web API for the article library: posts (Article), their per-channel supplementary
 * texts (ArticleAbout), supplementary-text and channel-link configs, keywords, parameters and
 * parameter types, tags, user messages and favorites, channels, sub-channels and channel links.
 * Most actions follow one path. They read form values through PostHelper, build a LINQ predicate
 * that starts from MyExtensions.True and gains one And clause per supplied filter, pass it and the
 * ids to the matching static *Manager, and write an audit entry through PermissionsLogManager on
 * both success and failure. They then set result.content as a hint for the page and return through
 * SetCurrentPostLang. List actions replace out-of-range paging values, pick a default sort and
 * wrap the rows with the manager's grid definition in SystemUIHelper.ToResultJson. The nested
 * Get*Model classes at the end are the JSON bodies that list and move actions bind with FromBody;
 * their null, zero or -1 members mean "no filter".
 */
using Lanravia.BLL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Http;
using static Lanravia.UIContextBase;

namespace Lanravia.Controllers
{
    /// <summary>
    /// 后台管理Api共用模块
    /// 
    /// 文章库:
    /// 信息管理
    /// 用户留言
    /// 标签管理
    /// 栏目层级
    /// 栏目管理
    /// 栏目参数
    /// 栏目文案
    /// 资料参数类型
    /// 资料参数
    /// 资料关键词
    /// </summary>
    public class Article_ApiManagerController : MyApiController
    {
        #region Article 信息管理

        /// <summary>
        /// 获取信息管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAllList")]
        [HttpPost, Description("获取信息管理列表")]
        public ResultModel ArticleAllList(long webId, long webInfoChannelTypeId, [FromBody]GetArticleListModel model)
        {
            // Pages the articles of one channel type for the admin grid, or exports them when
            // excel is true. Filters come from the bound model, while paging and the sort column
            // come from form fields. Plug-in IArticleListService instances may rewrite the filter
            // before it reaches ArticleManager. Unlike ArticleList, the channel clause matches the
            // channel type only, not webId, and the grid is fetched with true as its first
            // argument.
            ResultModel result = new ResultModel("ArticleList");

            // page and rp are read from the posted form, not from the bound model; when absent
            // they default to 1 and 23.
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            // Out-of-range values are replaced, not clamped: page 0 or -3 becomes 1; rp 0 or 5000
            // becomes 20, not the 23 default; rp 2000 is kept as is.
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            // Filled by GetAllList through its out parameter and handed to ToResultJson as the
            // total row count.
            long totalCount = 0;

            #region 过滤器
            // An always-true seed lets each optional filter below be added with And. With no
            // filter set, only the channel-type clause and any service rewrites narrow the rows.
            System.Linq.Expressions.Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();

            // Whitespace-only titles add no clause; otherwise the match is a substring test, so
            // "abc" also finds "xabcx".
            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.title.Contains(model.title));
            }
            // channelId is a non-nullable long, so 0 (its value when the body omits it) and
            // negative numbers mean no channel filter.
            if (model.channelId > 0)
            {
                exp = exp.And(li => li.channelId == model.channelId);
            }
            // The three flags are nullable: null adds no clause, while an explicit false keeps
            // only rows whose flag is false.
            if (model.isTop != null)
            {
                exp = exp.And(li => li.isTop == model.isTop);
            }
            if (model.IsHome != null)
            {
                exp = exp.And(li => li.IsHome == model.IsHome);
            }
            if (model.isShow != null)
            {
                exp = exp.And(li => li.isShow == model.isShow);
            }
            // Both ReleaseTime bounds are inclusive. MinTime alone gives an open-ended range, and
            // MinTime equal to MaxTime keeps only rows released at that exact instant.
            if (model.MinTime != null)
            {
                exp = exp.And(li => li.ReleaseTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.ReleaseTime <= model.MaxTime);
            }
            // Always added and checked through the Channel navigation, so an article matches only
            // when its channel carries this channel type; no webId clause is added in this action.
            exp = exp.And(li => li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);

            // 产品系列关联查询
            List<IArticleListService> listServices = ArticleManager.GetListServices();
            // A null service list skips the loop. Each service whose WebChannelTypeId equals the
            // requested type receives the current predicate and returns the one used next. With
            // two matching services, the second sees the first one's output, so list order
            // matters.
            if (listServices != null)
            {
                foreach (IArticleListService service in listServices)
                {
                    if (service.WebChannelTypeId == webInfoChannelTypeId)
                    {
                        exp = service.UpdateListExpression(webId, exp);
                    }
                }
            }

            #endregion

            // A null or false excel takes the grid path. Export passes the finished predicate to
            // ExportData with no paging or sort; result is never Set on this path, so the response
            // is the ResultModel as constructed.
            if (model.excel != null && model.excel == true)
            {
                ArticleManager.ExportData(exp, webId, webInfoChannelTypeId, true);
            }
            else
            {
                // 获取页面表格字段
                UIContextBase.FlexiGrid<Article> gmodel = ArticleManager.GetGrid(true, webId, webInfoChannelTypeId);

                // Default order is isTop, then sortTime, then ID, each carrying true. That is the
                // flag the override below sets when sortBy is "desc".
                Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool> orderby = new Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>() {
                    { m => m.isTop , true},
                    { m => m.sortTime , true},
                    { m => m.ID , true}
                };

                // The client's sortName replaces the whole default order only when two checks
                // pass. It must be a key of GridColumnOrderList, and the GridColumnList column of
                // that name must be marked sortable. A null sortName is looked up as "", so it
                // keeps the default unless "" is itself a sortable key.
                if (gmodel.GridColumnOrderList.ContainsKey(model.sortName ?? "") && gmodel.GridColumnList.FirstOrDefault(m => m.name == (model.sortName ?? ""))?.sortable == true)
                {
                    // The replacement has a single key, the mapped column expression. Its flag is
                    // true only when sortBy lower-cased equals "desc", so "DESC" and "desc" agree,
                    // while "asc" or a missing sortBy give false.
                    orderby = new Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>() {
                        { gmodel.GridColumnOrderList.GetValueOrDefault(model.sortName??"") ,model.sortBy?.ToLower() == "desc"}
                    };
                }

                // Fetches page number page of pageSize rows under the predicate and order, and
                // sets totalCount to the count of all matching rows.
                IList<Article> modelList = ArticleManager.GetAllList(pageSize, page, out totalCount, orderby, exp);

                // Success with code 0; the grid definition, page, total and rows serialized by
                // ToResultJson become the content.
                result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(gmodel, page, totalCount, modelList));
            }
            // SetCurrentPostLang is applied on the return path of every action in this controller.
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 获取信息管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleList")]
        [HttpPost, Description("获取信息管理列表")]
        public ResultModel ArticleList(long webId, long webInfoChannelTypeId, [FromBody]GetArticleListModel model)
        {
            // Same paging, filters, service hook, export branch and sort override as
            // ArticleAllList, with two differences. The channel clause also requires the channel's
            // WebInfoId to equal webId, and ArticleManager.GetGrid receives false instead of true.
            // The filter blocks of the two methods are separate copies, so a change to one does
            // not reach the other, nor ArticleMove and ArticleAllMove, which repeat part of it.
            ResultModel result = new ResultModel("ArticleList");

            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            // Same replacement rule as every list here: rp outside 1..2000 becomes 20, page below
            // 1 becomes 1.
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the optional clauses; each one below is added only when its model member is
            // set.
            System.Linq.Expressions.Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();

            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.title.Contains(model.title));
            }
            if (model.channelId > 0)
            {
                exp = exp.And(li => li.channelId == model.channelId);
            }
            if (model.isTop != null)
            {
                exp = exp.And(li => li.isTop == model.isTop);
            }
            if (model.IsHome != null)
            {
                exp = exp.And(li => li.IsHome == model.IsHome);
            }
            if (model.isShow != null)
            {
                exp = exp.And(li => li.isShow == model.isShow);
            }
            if (model.MinTime != null)
            {
                exp = exp.And(li => li.ReleaseTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.ReleaseTime <= model.MaxTime);
            }
            // Restricts to channels of this site and this channel type; this combined clause is
            // the only filter that differs from ArticleAllList.
            exp = exp.And(li => li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);

            // 产品系列关联查询
            List<IArticleListService> listServices = ArticleManager.GetListServices();
            // Services run here too, in list order, each receiving webId and the predicate built
            // so far.
            if (listServices != null)
            {
                foreach (IArticleListService service in listServices)
                {
                    if (service.WebChannelTypeId == webInfoChannelTypeId)
                    {
                        exp = service.UpdateListExpression(webId, exp);
                    }
                }
            }
            
            #endregion

            // Export ignores paging and sort; the response is the unset ResultModel.
            if (model.excel != null && model.excel == true)
            {
                ArticleManager.ExportData(exp, webId, webInfoChannelTypeId, true);
            }
            else
            {
                // 获取页面表格字段
                UIContextBase.FlexiGrid<Article> gmodel = ArticleManager.GetGrid(false, webId, webInfoChannelTypeId);

                // Fallback order, replaced only when the client names a sortable grid column.
                Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool> orderby = new Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>() {
                    { m => m.isTop , true},
                    { m => m.sortTime , true},
                    { m => m.ID , true}
                };

                // The column set comes from GetGrid(false, ...), so the sortable names accepted
                // here may differ from those ArticleAllList accepts.
                if (gmodel.GridColumnOrderList.ContainsKey(model.sortName ?? "") && gmodel.GridColumnList.FirstOrDefault(m => m.name == (model.sortName ?? ""))?.sortable == true)
                {
                    orderby = new Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>() {
                        { gmodel.GridColumnOrderList.GetValueOrDefault(model.sortName??"") ,model.sortBy?.ToLower() == "desc"}
                    };
                }

                // totalCount counts every matching row, not just this page.
                IList<Article> modelList = ArticleManager.GetAllList(pageSize, page, out totalCount, orderby, exp);

                // Rows and grid definition go back together so the page can render the columns the
                // grid describes.
                result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(gmodel, page, totalCount, modelList));
            }
            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleEdit")]
        [HttpPost, Description("编辑信息管理")]
        public ResultModel ArticleEdit(long webId, long webInfoChannelTypeId)
        {
            // Updates one article from posted form fields. The channel id is read before the
            // validator is built because GetFormValidator depends on it. The validator's field
            // array then tells Models.UI.GetPostValue which posted values to copy into the model.
            // The update result replaces the ResultModel created here, and both outcomes are
            // audited under ArticleList with the model as payload.
            ResultModel result = new ResultModel("ArticleEditAPI");
            // Identity of the signed-in admin; its UserModel ID, UserName and Name go into every
            // audit entry below.
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            Article model = new Article();

            // A missing id field yields 0; what Update does with 0 is left to ArticleManager.
            model.ID = PostHelper.GetLong("id", 0);
            // Needed before GetFormValidator, which receives it as its last argument.
            model.channelId = PostHelper.GetLong("channelId", 0);//栏目Id

            // Built before the form is read, so the log shows the posted id whatever happens next.
            string logString = "修改信息管理[ID:" + model.ID + "]";

            // false selects the edit form, while ArticleAdd passes true; only fields named in
            // formValidatorArray are copied from the post.
            Models.UI.GetPostValue(model, ArticleManager.GetFormValidator(false, webId, webInfoChannelTypeId, model.channelId).formValidatorArray);
            // Update receives webId and the channel type together with the filled model; its
            // ResultModel becomes the response.
            result = ArticleManager.Update(model, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // On success, content is replaced with the marker "location", whatever Update had
                // put there.
                result.content = "location";
            }
            else
            {
                // The failure entry appends the manager's showMessage; content is then cleared to
                // null.
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 添加信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAdd")]
        [HttpPost, Description("添加信息管理")]
        public ResultModel ArticleAdd(long webId, long webInfoChannelTypeId)
        {
            // Creates an article with the same form-driven flow as ArticleEdit, using the add
            // validator (true) and ArticleManager.Insert. No id is read, and success returns a
            // query string naming the article's channel.
            ResultModel result = new ResultModel("ArticleAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            Article model = new Article();
            // Read first because the add validator also depends on the channel.
            model.channelId = PostHelper.GetLong("channelId", 0);//栏目Id

            // Fills title, channelId and the other validator fields from the post.
            Models.UI.GetPostValue(model, ArticleManager.GetFormValidator(true, webId, webInfoChannelTypeId, model.channelId).formValidatorArray);
            // Built after GetPostValue, so it carries the posted title.
            string logString = "添加信息管理[" + model.title + "]";
            // Insert receives the populated model plus site and channel type.
            result = ArticleManager.Insert(model, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // Uses model.channelId after GetPostValue and Insert: a value of 12 gives
                // "?lid=12".
                result.content = "?lid=" + model.channelId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleDelete")]
        [HttpPost, Description("删除信息管理")]
        public ResultModel ArticleDelete(long webId, long webInfoChannelTypeId)
        {
            // Deletes the posted article ids. A missing or empty id list fails with code 10000
            // before any manager call and without an audit entry. Otherwise DeleteList's result
            // replaces the local ResultModel and the outcome is logged with the id list as
            // payload. Most bulk actions below repeat this guard, log and content pattern.
            ResultModel result = new ResultModel("ArticleDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Ids come from the form field id, split on commas.
            List<long> ids = PostHelper.GetLongList("id", ',');
            // A null list and an empty list are treated alike.
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // The ids are serialized with JsonHelper, so the audit text records exactly which
                // rows were targeted.
                string logString = "删除信息管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Only the channel type and ids are passed; webId is not part of this call.
                result = ArticleManager.DeleteList(webInfoChannelTypeId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    // Success returns an empty string as content; on failure content stays as
                    // DeleteList returned it.
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 复制信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAdd")]
        [HttpPost, Description("复制信息")]
        public ResultModel ArticleCopy(long webId, long webInfoChannelTypeId)
        {
            // Copies the posted article ids through ArticleManager.CopyList, gated by the
            // ArticleAdd permission. Guard and logging match ArticleDelete.
            ResultModel result = new ResultModel("ArticleCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "复制信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Like DeleteList, CopyList receives only the channel type and the ids.
                result = ArticleManager.CopyList(webInfoChannelTypeId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 修改信息分类
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleChangeChannel")]
        [HttpPost, Description("修改信息分类")]
        public ResultModel ArticleChangeChannel(long webId, long webInfoChannelTypeId)
        {
            // Moves the posted articles into another channel. The target channel comes from a form
            // field whose name is derived from the grid's tableId, so the client must post it
            // under that prefixed name.
            ResultModel result = new ResultModel("ArticleChangeChannelAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Articles to move, from the comma-separated id field.
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // GetGrid(true, ...) is built here only to read tableId. A tableId of T makes the
                // key T_channelId, and a missing field yields 0.
                long channelId = PostHelper.GetLong(ArticleManager.GetGrid(true, webId, webInfoChannelTypeId).tableId + "_channelId", 0);
                string logString = "修改信息分类[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // ChangeChannel receives the channel type, the target channel and the ids; a
                // target of 0 is passed on unchanged.
                result = ArticleManager.ChangeChannel(webInfoChannelTypeId, channelId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 重置信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAdd")]
        [HttpPost, Description("重置信息排序")]
        public ResultModel ArticleResetOrder(long webId, long webInfoChannelTypeId)
        {
            // Resets the sort order of the posted articles with the direction flag true, which the
            // log text labels forward order. ArticleResetOrder2 is identical except that it passes
            // false. Both are gated by the ArticleAdd permission.
            ResultModel result = new ResultModel("ArticleResetOrderAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // The log text names the direction so forward and reverse resets can be told apart
                // in the audit trail.
                string logString = "重置信息排序(正序)[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // true here; the reverse variant below passes false.
                result = ArticleManager.ResetOrder(webInfoChannelTypeId, ids, true);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 重置信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAdd")]
        [HttpPost, Description("重置信息排序")]
        public ResultModel ArticleResetOrder2(long webId, long webInfoChannelTypeId)
        {
            // Reverse counterpart of ArticleResetOrder, with the same guard and logging;
            // ResetOrder is called with false.
            ResultModel result = new ResultModel("ArticleResetOrder2API");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "重置信息排序(反序)[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // false selects the reverse order named in the log text.
                result = ArticleManager.ResetOrder(webInfoChannelTypeId, ids, false);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleEdit")]
        [HttpPost, Description("编辑信息排序")]
        public ResultModel ArticleMove(long webId, long webInfoChannelTypeId, [FromBody] GetArticleListModel model)
        {
            // Moves one article a step within the set selected by the bound filters. The filter is
            // narrower than the list's: title, channelId, isShow and the ReleaseTime range only.
            // It has no isTop, IsHome, channel-type or service clauses, and webId and the channel
            // type go to MoveOrderBy as separate arguments.
            ResultModel result = new ResultModel("ArticleEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Article to move; 0 when not posted.
            long id = PostHelper.GetLong("id", 0);
            // Direction flag, true when absent; how true and false map to a direction is decided
            // inside MoveOrderBy.
            bool move = PostHelper.GetBool("move", true);
            // Logged with the id alone; the bound filter model is the audit payload.
            string logString = "修改信息排序[ID:" + id + "]";
            // Seed for the optional clauses taken from the same body the list was requested with.
            System.Linq.Expressions.Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();


            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.title.Contains(model.title));
            }
            if (model.channelId > 0)
            {
                exp = exp.And(li => li.channelId == model.channelId);
            }
            if (model.isShow != null)
            {
                exp = exp.And(li => li.isShow == model.isShow);
            }
            if (model.MinTime != null)
            {
                exp = exp.And(li => li.ReleaseTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.ReleaseTime <= model.MaxTime);
            }

            // Overload taking id, webId, channel type, direction and predicate.
            result = ArticleManager.MoveOrderBy(id, webId, webInfoChannelTypeId, move, exp);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // Success clears content; the failure path leaves the manager's content as it is.
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 编辑信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleEdit")]
        [HttpPost, Description("编辑信息排序")]
        public ResultModel ArticleAllMove(long webId, long webInfoChannelTypeId, [FromBody] GetArticleListModel model)
        {
            // Counterpart of ArticleMove for the cross-site list. It uses the same filters plus
            // the IArticleListService rewrites, and calls the four-argument MoveOrderBy, which
            // takes no webId, just as ArticleAllList adds no site clause.
            ResultModel result = new ResultModel("ArticleEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            // Defaults to true when the move field is missing.
            bool move = PostHelper.GetBool("move", true);
            string logString = "修改信息排序[ID:" + id + "]";
            System.Linq.Expressions.Expression<Func<Article, bool>> exp = MyExtensions.True<Article>();

            // Title, channelId, isShow and ReleaseTime range, as in ArticleMove.
            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.title.Contains(model.title));
            }
            if (model.channelId > 0)
            {
                exp = exp.And(li => li.channelId == model.channelId);
            }
            if (model.isShow != null)
            {
                exp = exp.And(li => li.isShow == model.isShow);
            }
            if (model.MinTime != null)
            {
                exp = exp.And(li => li.ReleaseTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.ReleaseTime <= model.MaxTime);
            }

            // Same service loop as the list actions, so the predicate here matches the one those
            // services produce for the list; a null list means no rewrite.
            List<IArticleListService> listServices = ArticleManager.GetListServices();
            if (listServices != null)
            {
                foreach (IArticleListService service in listServices)
                {
                    if (service.WebChannelTypeId == webInfoChannelTypeId)
                    {
                        exp = service.UpdateListExpression(webId, exp);
                    }
                }
            }
            // No webId on this path; only id, channel type, direction and predicate are passed.
            result = ArticleManager.MoveOrderBy(id, webInfoChannelTypeId, move, exp);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 信息推送收录
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("UrlSubmitConfigPush",false)]
        [HttpPost, Description("信息推送收录管理")]
        public ResultModel ArticlePush(long webId, long webInfoChannelTypeId)
        {
            // Submits the posted articles through ArticleManager.PushList and audits the outcome.
            // The push result's content is written into the log as the links part, then removed
            // from the response, so those links never reach the client. It is gated by
            // UrlSubmitConfigPush, the permission shared with ArticleTagPush and ChannelPush.
            ResultModel result = new ResultModel("ArticleDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // Called before the log text is formatted, because the text embeds this call's
                // content.
                result = ArticleManager.PushList(webInfoChannelTypeId, ids);

                string logString = "信息推送收录[ID:{0}][Links:{1}]资料";

                // {0} receives the id list and {1} the serialized result content.
                logString = string.Format(logString, JsonHelper.ToJsonString(ids), JsonHelper.ToJsonString(result.content));
                // Cleared after formatting; it then becomes "" on success and stays null on
                // failure.
                result.content = null;

                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 编辑信息置顶推荐
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleEdit")]
        [HttpPost, Description("编辑信息置顶推荐")]
        public ResultModel ArticleIsTop(long webId, long webInfoChannelTypeId, [FromBody] GetArticleListModel model)
        {
            // Sets one article's top flag from the posted status field. The bound model is not
            // used for the update; it is only the audit payload.
            ResultModel result = new ResultModel("ArticleEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Target article; 0 when not posted.
            long id = PostHelper.GetLong("id", 0);
            string logString = "修改信息置顶推荐[ID:" + id + "]";

            // status defaults to false, so a request without it clears the flag.
            result = ArticleManager.IsTop(id, webInfoChannelTypeId, PostHelper.GetBool("status", false));
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 编辑信息状态
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleEdit")]
        [HttpPost, Description("编辑信息状态")]
        public ResultModel ArticleStatus(long webId, long webInfoChannelTypeId, [FromBody] GetArticleListModel model)
        {
            // Same shape as ArticleIsTop, applied through ArticleManager.Status.
            ResultModel result = new ResultModel("ArticleEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            string logString = "修改信息状态[ID:" + id + "]";

            // A missing status field means false.
            result = ArticleManager.Status(id, webInfoChannelTypeId, PostHelper.GetBool("status", false));
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 编辑信息状态
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleEdit")]
        [HttpPost, Description("编辑信息状态")]
        public ResultModel ArticleHome(long webId, long webInfoChannelTypeId, [FromBody] GetArticleListModel model)
        {
            // Same shape again, for the home-page flag through ArticleManager.Home; the log text
            // names the home recommendation status.
            ResultModel result = new ResultModel("ArticleEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            string logString = "修改信息首页推荐状态[ID:" + id + "]";

            // A missing status field means false.
            result = ArticleManager.Home(id, webInfoChannelTypeId, PostHelper.GetBool("status", false));
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        #endregion

        #region ArticleAbout 附加信息管理


        /// <summary>
        /// 获取附加信息管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutList")]
        [HttpPost, Description("获取附加信息管理列表")]
        public ResultModel ArticleAboutList(long webId, long webInfoChannelTypeId, [FromBody]GetArticleAboutListModel model)
        {
            // Pages the supplementary texts (ArticleAbout) of one site and channel type. There is
            // no export branch and no client sort: the order is fixed to sortTime then ID, and the
            // time range filters addTime rather than ReleaseTime.
            ResultModel result = new ResultModel("ArticleAboutList");

            // Same form-field paging and replacement rule as the article lists.
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the optional clauses from GetArticleAboutListModel.
            System.Linq.Expressions.Expression<Func<ArticleAbout, bool>> exp = MyExtensions.True<ArticleAbout>();

            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.title.Contains(model.title));
            }
            // 0 or less means no channel filter.
            if (model.channelId > 0)
            {
                exp = exp.And(li => li.channelId == model.channelId);
            }
            if (model.isShow != null)
            {
                exp = exp.And(li => li.isShow == model.isShow);
            }
            if (model.MinTime != null)
            {
                // Inclusive lower bound on addTime; the upper bound below is inclusive too.
                exp = exp.And(li => li.addTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.addTime <= model.MaxTime);
            }
            // Always added; both site and channel type must match through Channel.
            exp = exp.And(li => li.Channel.WebInfoId == webId && li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);

            #endregion

            // Fixed order with both keys flagged true, as in the article defaults.
            IList<ArticleAbout> modelList = ArticleAboutManager.GetAllList(pageSize, page, out totalCount, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleAbout, object>>, bool>() {
                { m => m.sortTime , true},
                { m => m.ID , true}
            }, exp);

            // The grid definition is fetched per call from ArticleAboutManager.GetGrid with site
            // and channel type.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleAboutManager.GetGrid(webId, webInfoChannelTypeId), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }
        
        /// <summary>
        /// 编辑附加信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutEdit")]
        [HttpPost, Description("编辑附加信息管理")]
        public ResultModel ArticleAboutEdit(long webId, long webInfoChannelTypeId)
        {
            // Updates one supplementary text. Unlike ArticleEdit, no channel id is read first,
            // because ArticleAboutManager.GetFormValidator takes only the edit flag, site and
            // channel type.
            ResultModel result = new ResultModel("ArticleAboutEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleAbout model = new ArticleAbout();

            // Record to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);

            string logString = "修改附加信息管理[ID:" + model.ID + "]";

            // false selects the edit form.
            Models.UI.GetPostValue(model, ArticleAboutManager.GetFormValidator(false, webId, webInfoChannelTypeId).formValidatorArray);
            result = ArticleAboutManager.Update(model, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // "location" on success, null on failure.
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 添加附加信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutAdd")]
        [HttpPost, Description("添加附加信息管理")]
        public ResultModel ArticleAboutAdd(long webId, long webInfoChannelTypeId)
        {
            // Creates a supplementary text from the add form and, on success, returns ?lid= with
            // its channel.
            ResultModel result = new ResultModel("ArticleAboutAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            ArticleAbout model = new ArticleAbout();

            // true selects the add form.
            Models.UI.GetPostValue(model, ArticleAboutManager.GetFormValidator(true, webId, webInfoChannelTypeId).formValidatorArray);
            // After GetPostValue, so the title is the posted one.
            string logString = "添加附加信息管理[" + model.title + "]";
            result = ArticleAboutManager.Insert(model, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // A channelId of 7 after Insert returns "?lid=7".
                result.content = "?lid=" + model.channelId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除附加信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutDelete")]
        [HttpPost, Description("删除附加信息管理")]
        public ResultModel ArticleAboutDelete(long webId, long webInfoChannelTypeId)
        {
            // Bulk delete with the standard guard; unlike ArticleDelete, DeleteList here receives
            // webId as well as the channel type.
            ResultModel result = new ResultModel("ArticleAboutDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除附加信息管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site, channel type and ids, in that order.
                result = ArticleAboutManager.DeleteList(webId, webInfoChannelTypeId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 复制附加信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutAdd")]
        [HttpPost, Description("复制附加信息")]
        public ResultModel ArticleAboutCopy(long webId, long webInfoChannelTypeId)
        {
            // Bulk copy gated by ArticleAboutAdd; CopyList receives site, channel type and ids.
            ResultModel result = new ResultModel("ArticleAboutCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "复制附加信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ArticleAboutManager.CopyList(webId, webInfoChannelTypeId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 重置附加信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutAdd")]
        [HttpPost, Description("重置附加信息排序")]
        public ResultModel ArticleAboutResetOrder(long webId, long webInfoChannelTypeId)
        {
            // Resets the order of the posted texts. There is no direction flag, unlike the two
            // article variants.
            ResultModel result = new ResultModel("ArticleAboutResetOrderAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "重置附加信息排序[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site, channel type and ids.
                result = ArticleAboutManager.ResetOrder(webId, webInfoChannelTypeId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑附加信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutEdit")]
        [HttpPost, Description("编辑附加信息排序")]
        public ResultModel ArticleAboutMove(long webId, long webInfoChannelTypeId, [FromBody] GetArticleAboutListModel model)
        {
            // Moves one supplementary text in the order. The predicate covers title, channelId and
            // isShow only; site and channel type go to MoveOrderBy as arguments rather than as
            // clauses.
            ResultModel result = new ResultModel("ArticleAboutEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            // Defaults to true when not posted.
            bool move = PostHelper.GetBool("move", true);
            string logString = "修改附加信息排序[ID:" + id + "]";
            System.Linq.Expressions.Expression<Func<ArticleAbout, bool>> exp = MyExtensions.True<ArticleAbout>();

            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.title.Contains(model.title));
            }
            if (model.channelId > 0)
            {
                exp = exp.And(li => li.channelId == model.channelId);
            }
            if (model.isShow != null)
            {
                exp = exp.And(li => li.isShow == model.isShow);
            }

            // Same argument order as ArticleMove's call.
            result = ArticleAboutManager.MoveOrderBy(id, webId, webInfoChannelTypeId, move, exp);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutLogType.ArticleAboutList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 获取栏目文案置列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutConfigList", false)]
        [HttpPost, Description("获取栏目文案置列表")]
        public ResultModel ArticleAboutConfigList(long webId, [FromBody]GetArticleAboutConfigModel model)
        {
            // Pages supplementary-text config rows. The predicate has no site clause, and webId is
            // used only to build the grid. Rows are ordered by WebInfoChannelTypeId then Pid, both
            // flagged false.
            ResultModel result = new ResultModel("ArticleAboutConfigList");
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            System.Linq.Expressions.Expression<Func<ArticleAboutConfig, bool>> exp = MyExtensions.True<ArticleAboutConfig>();

            // Nullable, so 0 is a real filter value here, unlike the long ids in the other models.
            if (model.WebInfoChannelTypeId != null)
            {
                exp = exp.And(li => li.WebInfoChannelTypeId == model.WebInfoChannelTypeId);
            }
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                // Title and Name are independent substring filters; both may apply at once.
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (!string.IsNullOrWhiteSpace(model.Name))
            {
                exp = exp.And(li => li.Name.Contains(model.Name));
            }

            #endregion

            // Paged with the clamped page and rp.
            IList<ArticleAboutConfig> modelList = ArticleAboutConfigManager.GetAllList(pageSize, page, out totalCount, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleAboutConfig, object>>, bool>() {
                { m => m.WebInfoChannelTypeId , false},
                { m => m.Pid , false}
            }, exp);

            // Grid built from webId.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleAboutConfigManager.GetGrid(webId), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑栏目文案置信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutConfigEdit", false)]
        [HttpPost, Description("编辑栏目文案置信息")]
        public ResultModel ArticleAboutConfigEdit(long webId)
        {
            // Updates one config row. Audit entries for config actions carry no payload, and on
            // failure content is left as the manager set it.
            ResultModel result = new ResultModel("ArticleAboutConfigEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleAboutConfig model = new ArticleAboutConfig();
            // Row to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改栏目文案置信息[ID:" + model.ID + "]";
            // This validator takes only webId, so add and edit share one field set.
            Models.UI.GetPostValue(model, ArticleAboutConfigManager.GetFormValidator(webId).formValidatorArray);
            // Update receives the model and the site.
            result = ArticleAboutConfigManager.Update(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加栏目文案置信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutConfigAdd", false)]
        [HttpPost, Description("添加栏目文案置信息")]
        public ResultModel ArticleAboutConfigAdd(long webId)
        {
            // Creates a config row; success returns "location", not a ?lid query.
            ResultModel result = new ResultModel("ArticleAboutConfigAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleAboutConfig model = new ArticleAboutConfig();
            // Same parameterless-per-site validator as the edit.
            Models.UI.GetPostValue(model, ArticleAboutConfigManager.GetFormValidator(webId).formValidatorArray);
            // Logged by Name, a field the list also filters on.
            string logString = "添加栏目文案置信息[" + model.Name + "]";
            result = ArticleAboutConfigManager.Insert(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除栏目文案置信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutConfigDelete", false)]
        [HttpPost, Description("删除栏目文案置信息")]
        public ResultModel ArticleAboutConfigDelete(long webId)
        {
            // Bulk delete of config rows; this manager's DeleteList takes the ids first and webId
            // second.
            ResultModel result = new ResultModel("ArticleAboutConfigDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除栏目文案置参数信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Argument order is ids, then webId.
                result = ArticleAboutConfigManager.DeleteList(ids, webId);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
                };
            }
            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 复制附加栏目参数
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleAboutConfigAdd", false)]
        [HttpPost, Description("复制附加栏目参数")]
        public ResultModel ArticleAboutConfigCopy(long webId)
        {
            // Bulk copy gated by ArticleAboutConfigAdd; CopyList takes only the ids, no site.
            ResultModel result = new ResultModel("ArticleAboutConfigCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "复制附加栏目参数[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ArticleAboutConfigManager.CopyList(ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleAboutConfigLogType.ArticleAboutConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
                };
            }
            return result.SetCurrentPostLang();
        }
        #endregion

        #region Article 信息管理

        /// <summary>
        /// 上传信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleExcel")]
        [HttpPost, Description("上传信息管理")]
        public ResultModel ArticleExcel(long webId, long webInfoChannelTypeId)
        {
            // Imports articles from a spreadsheet upload form. permissionId is read from the query
            // string through GetHelper, not from the form. It selects the import validator and is
            // passed to ArticleManager.Excel as well. The validator is typed on
            // IArticleExcelImportService.
            ResultModel result = new ResultModel("ArticleExcelAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            // 0 when the query string lacks permissionId.
            long permissionId = GetHelper.GetLong("permissionId", 0);
            Article model = new Article();

            // The generic argument picks which import service's form fields are read into the
            // model.
            Models.UI.GetPostValue(model, ArticleManager.GetExcelFormValidator<IArticleExcelImportService>(permissionId, webId, webInfoChannelTypeId).formValidatorArray);
            string logString = "上传信息管理[" + model.title + "]";
            // Excel receives the filled model, permissionId, site and channel type.
            result = ArticleManager.Excel(model, permissionId, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // Success returns ?lid= with model.channelId; on failure content is left as Excel
                // returned it.
                result.content = "?lid=" + model.channelId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 上传信息管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleExcel")]
        [HttpPost, Description("上传信息管理")]
        public ResultModel ArticleExcelNoDt(long webId, long webInfoChannelTypeId)
        {
            // Variant of ArticleExcel that types the validator on IArticleExcelNoDtImportService
            // and imports through ExcelNoDataTable; logging and content handling are identical.
            ResultModel result = new ResultModel("ArticleExcelAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // Also taken from the query string, defaulting to 0.
            long permissionId = GetHelper.GetLong("permissionId", 0);

            Article model = new Article();

            // Form fields are read per the no-DataTable import service.
            Models.UI.GetPostValue(model, ArticleManager.GetExcelFormValidator<IArticleExcelNoDtImportService>(permissionId, webId, webInfoChannelTypeId).formValidatorArray);
            string logString = "上传信息管理[" + model.title + "]";
            // Same arguments as ArticleManager.Excel.
            result = ArticleManager.ExcelNoDataTable(model, permissionId, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "?lid=" + model.channelId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleLogType.ArticleList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }

        #endregion

        #region ArticleKeyWord 关键词管理

        /// <summary>
        /// 获取关键词管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleKeyWordList", false)]
        [HttpPost, Description("获取关键词管理列表")]
        public ResultModel ArticleKeyWordList(long webId, [FromBody]GetArticleKeyWordListModel model)
        {
            // Lists a site's keywords, or exports them to an .xls file when excel is true. The
            // export builds its own DataTable and honours an optional selection posted as flexIDs.
            // The grid path pages with a fixed SortTime, ID order.
            ResultModel result = new ResultModel("ArticleKeyWordList");

            // Same form-field paging and replacement rule as the other lists.
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the optional Title and IsShow clauses.
            System.Linq.Expressions.Expression<Func<ArticleKeyWord, bool>> exp = MyExtensions.True<ArticleKeyWord>();

            // Substring match on Title; whitespace-only input adds nothing.
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            // null means any display state.
            if (model.IsShow != null)
            {
                exp = exp.And(li => li.IsShow == model.IsShow);
            }
            // The site clause is added before the export branch, so exports are limited to this
            // site too.
            exp = exp.And(li => li.WebInfoId == webId);

            // 导出
            if (model.excel != null && model.excel == true)
            {
                // 导出excel
                // 检查是否传入了需要导出项的ID值
                List<long> idlist = PostHelper.GetLongList("flexIDs");
                // Selected ids narrow the export; with none posted, every keyword matching the
                // filters is written.
                if (idlist != null && idlist.Count > 0)
                {
                    // The id list is captured in the predicate and tested with Contains.
                    exp = exp.And(li => idlist.Contains(li.ID));
                }

                // Every column is a string, so status and times are written as display text.
                System.Data.DataTable outDt = new System.Data.DataTable();

                outDt.Columns.Add(new System.Data.DataColumn("关键词", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("状态", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("排序时间", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("链接", typeof(System.String)));

                // Unpaged overload: 0, the predicate, then the same SortTime, ID order the grid
                // uses.
                IList<ArticleKeyWord> exportList = ArticleKeyWordManager.GetAllList(0, exp, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleKeyWord, object>>, bool>() {
                    { m => m.SortTime , true},
                    { m => m.ID , true}
                });

                // A null list leaves the table with its columns and no rows.
                if (exportList != null)
                {
                    foreach (ArticleKeyWord keyword in exportList)
                    {
                        System.Data.DataRow dr = outDt.NewRow();

                        dr["关键词"] = keyword.Title;
                        // The text of IsShow.ToString() is the dictionary key; a key not found
                        // yields "".
                        dr["状态"] = ArticleKeyWordManager.GetDisplayDictionary().GetStringValue(keyword.IsShow.ToString(), "");
                        // Sort time as TimeHelper formats it.
                        dr["排序时间"] = TimeHelper.FormatTime(keyword.SortTime);
                        dr["链接"] = keyword.Url;

                        outDt.Rows.Add(dr);
                    }
                }

                // Named 关键词管理 followed by the current date as yyyy-MM-dd and .xls; TimeHelper.Now
                // supplies the date.
                string keywordFileName = "关键词管理" + TimeHelper.Now.ToString("yyyy-MM-dd") + ".xls";

                // result is not Set on the export path.
                Lanravia.ExcelHelper.ExcelXLSOut(outDt, keywordFileName, true);
            }
            else
            {
                // Grid path: paged, ordered by SortTime then ID, both flagged true.
                IList<ArticleKeyWord> modelList = ArticleKeyWordManager.GetAllList(pageSize, page, out totalCount, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleKeyWord, object>>, bool>() {
                    { m => m.SortTime , true},
                    { m => m.ID , true}
                }, exp);

                // Grid definition for this site.
                result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleKeyWordManager.GetGrid(webId), page, totalCount, modelList));
            }
            #endregion
            
            
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑关键词管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleKeyWordEdit", false)]
        [HttpPost, Description("编辑关键词管理")]
        public ResultModel ArticleKeyWordEdit(long webId)
        {
            // Updates a keyword. WebInfoId is set from the route value before the form is read,
            // and Update is then called with the model alone.
            ResultModel result = new ResultModel("ArticleKeyWordEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleKeyWord model = new ArticleKeyWord();
            // Keyword to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            model.WebInfoId = webId;
            string logString = "修改关键词管理[ID:" + model.ID + "]";
            // The keyword validator takes no arguments, so add and edit share one field set.
            Models.UI.GetPostValue(model, ArticleKeyWordManager.GetFormValidator().formValidatorArray);
            result = ArticleKeyWordManager.Update(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加关键词管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleKeyWordAdd", false)]
        [HttpPost, Description("添加关键词管理")]
        public ResultModel ArticleKeyWordAdd(long webId)
        {
            // Creates a keyword for this site with the same parameterless validator; success
            // returns "location".
            ResultModel result = new ResultModel("ArticleKeyWordAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleKeyWord model = new ArticleKeyWord();
            // Set before GetPostValue, then Insert receives the model alone.
            model.WebInfoId = webId;
            Models.UI.GetPostValue(model, ArticleKeyWordManager.GetFormValidator().formValidatorArray);
            string logString = "添加关键词管理[" + model.Title + "]";
            result = ArticleKeyWordManager.Insert(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除关键词管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleKeyWordDelete", false)]
        [HttpPost, Description("删除关键词管理")]
        public ResultModel ArticleKeyWordDelete(long webId)
        {
            // Bulk delete of keywords scoped by webId; the empty-selection message names keywords.
            ResultModel result = new ResultModel("ArticleKeyWordDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的关键词");
            }
            else
            {
                string logString = "删除关键词管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site first, then ids.
                result = ArticleKeyWordManager.DeleteList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 重置关键词排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleKeyWordAdd", false)]
        [HttpPost, Description("重置关键词排序")]
        public ResultModel ArticleKeyWordResetOrder(long webId)
        {
            // Resets the order of the posted keywords within the site, gated by ArticleKeyWordAdd.
            ResultModel result = new ResultModel("ArticleKeyWordResetOrderAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的关键词");
            }
            else
            {
                string logString = "重置关键词排序[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site and ids; no direction flag.
                result = ArticleKeyWordManager.ResetOrder(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑关键词排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleKeyWordEdit", false)]
        [HttpPost, Description("编辑关键词排序")]
        public ResultModel ArticleKeyWordMove(long webId, [FromBody] GetArticleKeyWordListModel model)
        {
            // Moves one keyword. The predicate covers Title and IsShow only, and webId is passed
            // to MoveOrderBy rather than added as a clause.
            ResultModel result = new ResultModel("ArticleKeyWordEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            // true when not posted.
            bool move = PostHelper.GetBool("move", true);
            string logString = "修改关键词排序[ID:" + id + "]";
            System.Linq.Expressions.Expression<Func<ArticleKeyWord, bool>> exp = MyExtensions.True<ArticleKeyWord>();

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (model.IsShow != null)
            {
                exp = exp.And(li => li.IsShow == model.IsShow);
            }

            // Id, site, direction, predicate.
            result = ArticleKeyWordManager.MoveOrderBy(id, webId, move, exp);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleKeyWordLogType.ArticleKeyWordList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }

        #endregion
        #region Param 信息参数

        /// <summary>
        /// 获取信息参数列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamList", false)]
        [HttpPost, Description("获取信息参数列表")]
        public ResultModel ArticleParamList(long webId, [FromBody]GetArticleParamListModel model)
        {
            // Pages a site's article parameters, optionally narrowed by title and parameter type.
            ResultModel result = new ResultModel("ArticleParamList");

            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the title and type clauses.
            System.Linq.Expressions.Expression<Func<ArticleParam, bool>> exp = MyExtensions.True<ArticleParam>();

            if (!string.IsNullOrWhiteSpace(model.title))
            {
                // The model's lower-case title filters the entity's Title.
                exp = exp.And(li => li.Title.Contains(model.title));
            }
            // 0, the default, means every type.
            if (model.ArticleParamTypeId > 0)
            {
                exp = exp.And(li => li.ArticleParamTypeId == model.ArticleParamTypeId);
            }
            // Always scoped to the site.
            exp = exp.And(li => li.WebInfoId == webId);

            #endregion

            // Grouped by ArticleParamTypeId with flag false, then SortTime with flag true.
            IList<ArticleParam> modelList = ArticleParamManager.GetAllList(pageSize, page, out totalCount, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleParam, object>>, bool>() {
                
                { m => m.ArticleParamTypeId , false},
                { m => m.SortTime , true}
            }, exp);

            // GetGrid takes no site argument for parameters.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleParamManager.GetGrid(), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑信息参数
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamEdit", false)]
        [HttpPost, Description("编辑信息参数")]
        public ResultModel ArticleParamEdit(long webId)
        {
            // Updates a parameter. The validator is built with the literal "1" and true, where
            // ArticleParamAdd passes "1" and false, and Update receives webId.
            ResultModel result = new ResultModel("ArticleParamEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleParam model = new ArticleParam();
            // Parameter to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改信息参数[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ArticleParamManager.GetFormValidator("1", true).formValidatorArray);
            // Model and site.
            result = ArticleParamManager.Update(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加信息参数
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamAdd", false)]
        [HttpPost, Description("添加信息参数")]
        public ResultModel ArticleParamAdd(long webId)
        {
            // Creates a parameter owned by this site, with WebInfoId set before the form is read,
            // and returns ?lid= with its parameter type.
            ResultModel result = new ResultModel("ArticleParamAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleParam model = new ArticleParam();
            model.WebInfoId = webId;
            Models.UI.GetPostValue(model, ArticleParamManager.GetFormValidator("1", false).formValidatorArray);
            string logString = "添加信息参数[" + model.Title + "]";
            // Insert receives the model alone; the site travels in WebInfoId.
            result = ArticleParamManager.Insert(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // A parameter type id of 3 returns "?lid=3".
                result.content = "?lid=" + model.ArticleParamTypeId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 删除信息参数
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamDelete", false)]
        [HttpPost, Description("删除信息参数")]
        public ResultModel ArticleParamDelete(long webId)
        {
            // Bulk delete of parameters scoped by webId.
            ResultModel result = new ResultModel("ArticleParamDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除信息参数[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site first, then ids.
                result = ArticleParamManager.DeleteList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 复制信息参数
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamAdd", false)]
        [HttpPost, Description("复制信息参数")]
        public ResultModel ArticleParamCopy(long webId)
        {
            // Bulk copy within the site, gated by ArticleParamAdd.
            ResultModel result = new ResultModel("ArticleParamCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "复制信息参数[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site and ids.
                result = ArticleParamManager.CopyList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 重置信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamAdd", false)]
        [HttpPost, Description("重置信息排序")]
        public ResultModel ArticleParamResetOrder(long webId)
        {
            // Resets the order of the posted parameters; ResetOrder receives only the ids.
            ResultModel result = new ResultModel("ArticleParamResetOrderAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "重置信息排序[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ArticleParamManager.ResetOrder(ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑信息排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamEdit", false)]
        [HttpPost, Description("编辑信息排序")]
        public ResultModel ArticleParamMove(long webId, [FromBody] GetArticleParamListModel model)
        {
            // Moves one parameter. Unlike the keyword and tag moves, the site clause is both in
            // the predicate and passed as webId.
            ResultModel result = new ResultModel("ArticleParamEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            // true when not posted.
            bool move = PostHelper.GetBool("move", true);
            string logString = "修改信息排序[ID:" + id + "]";
            System.Linq.Expressions.Expression<Func<ArticleParam, bool>> exp = MyExtensions.True<ArticleParam>();

            if (!string.IsNullOrWhiteSpace(model.title))
            {
                exp = exp.And(li => li.Title.Contains(model.title));
            }
            if (model.ArticleParamTypeId > 0)
            {
                exp = exp.And(li => li.ArticleParamTypeId == model.ArticleParamTypeId);
            }
            // Site clause added to the predicate as well.
            exp = exp.And(li => li.WebInfoId == webId);

            // Id, site, direction, predicate.
            result = ArticleParamManager.MoveOrderBy(id, webId, move, exp);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamLogType.ArticleParamList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        #endregion
        #region ArticleParamType 信息参数类型

        /// <summary>
        /// 获取信息参数类型列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamTypeList", false)]
        [HttpPost, Description("获取信息参数类型列表")]
        public ResultModel ArticleParamTypeList(long webId, [FromBody]GetArticleParamTypeListModel model)
        {
            // Returns parameter types that match an optional title, ordered by ID with flag false.
            // The query call passes a leading 0, the predicate and a single order key, with no
            // page arguments.
            ResultModel result = new ResultModel("ArticleParamTypeList");
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Only a title clause is possible; no site clause is added.
            System.Linq.Expressions.Expression<Func<ArticleParamType, bool>> exp = MyExtensions.True<ArticleParamType>();

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }

            #endregion

            // Single-key overload: ID, flag false.
            IList<ArticleParamType> modelList = ArticleParamTypeManager.GetAllList(0, exp, m => m.ID, false);

            // GetGrid takes no arguments here.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleParamTypeManager.GetGrid(), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑信息参数类型
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamTypeEdit", false)]
        [HttpPost, Description("编辑信息参数类型")]
        public ResultModel ArticleParamTypeEdit(long webId)
        {
            // Updates a parameter type. The type validator, Update and Insert take no site
            // argument, so these calls do not scope types by webId.
            ResultModel result = new ResultModel("ArticleParamTypeEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleParamType model = new ArticleParamType();
            // Type to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改信息参数类型[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ArticleParamTypeManager.GetFormValidator().formValidatorArray);
            result = ArticleParamTypeManager.Update(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamTypeLogType.ArticleParamTypeList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamTypeLogType.ArticleParamTypeList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加信息参数类型
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamTypeAdd", false)]
        [HttpPost, Description("添加信息参数类型")]
        public ResultModel ArticleParamTypeAdd(long webId)
        {
            // Creates a parameter type through the parameterless validator; success returns
            // "location".
            ResultModel result = new ResultModel("ArticleParamTypeAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleParamType model = new ArticleParamType();
            Models.UI.GetPostValue(model, ArticleParamTypeManager.GetFormValidator().formValidatorArray);
            string logString = "添加信息参数类型[" + model.Title + "]";
            result = ArticleParamTypeManager.Insert(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamTypeLogType.ArticleParamTypeList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleParamTypeLogType.ArticleParamTypeList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除信息参数类型
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleParamTypeDelete", false)]
        [HttpPost, Description("删除信息参数类型")]
        public ResultModel ArticleParamTypeDelete(long webId)
        {
            // Bulk delete of parameter types; DeleteList receives only the ids.
            ResultModel result = new ResultModel("ArticleParamTypeDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除信息参数类型[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ArticleParamTypeManager.DeleteList(ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamTypeLogType.ArticleParamTypeList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleParamTypeLogType.ArticleParamTypeList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }
        #endregion
        #region ArticleTag 标签管理
        /// <summary>
        /// 获取标签管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleTagList", false)]
        [HttpPost, Description("获取标签管理列表")]
        public ResultModel ArticleTagList(long webId, [FromBody]GetArticleTagListModel model)
        {
            // Lists a site's tags, or exports them to .xls when excel is true. Filters, export
            // selection by flexIDs and the IsTop, SortTime, ID order mirror the keyword list, with
            // extra SEO and content columns.
            ResultModel result = new ResultModel("ArticleTagList");

            // Same form-field paging and replacement rule as the other lists.
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the optional clauses from GetArticleTagListModel.
            System.Linq.Expressions.Expression<Func<ArticleTag, bool>> exp = MyExtensions.True<ArticleTag>();

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (model.IsShow != null)
            {
                exp = exp.And(li => li.IsShow == model.IsShow);
            }
            // Inclusive ReleaseTime range, as in the article lists.
            if (model.MinTime != null)
            {
                exp = exp.And(li => li.ReleaseTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.ReleaseTime <= model.MaxTime);
            }
            // Site clause added before the export branch, so it also limits exports.
            exp = exp.And(li => li.WebInfoId == webId);

            // 导出
            if (model.excel != null && model.excel == true)
            {
                // 导出excel
                // 检查是否传入了需要导出项的ID值
                List<long> idlist = PostHelper.GetLongList("flexIDs");
                // Ids selected in the grid; with none posted, every filtered tag is exported.
                if (idlist != null && idlist.Count > 0)
                {
                    exp = exp.And(li => idlist.Contains(li.ID));
                }

                // Ten string columns, filled per tag below.
                System.Data.DataTable outDt = new System.Data.DataTable();

                outDt.Columns.Add(new System.Data.DataColumn("标签名", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("SEO标题", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("SEO关键词", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("SEO描述", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("发布时间", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("置顶", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("状态", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("排序时间", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("简介", typeof(System.String)));
                outDt.Columns.Add(new System.Data.DataColumn("内容", typeof(System.String)));

                // Same three-key order as the grid path.
                IList<ArticleTag> exportList = ArticleTagManager.GetAllList(0, exp, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleTag, object>>, bool>() {
                    { m => m.IsTop , true},
                    { m => m.SortTime , true},
                    { m => m.ID , true}
                });

                // A null list leaves only the column headers in the table.
                if (exportList != null)
                {
                    foreach (ArticleTag artTag in exportList)
                    {
                        System.Data.DataRow dr = outDt.NewRow();

                        dr["标签名"] = artTag.Title;
                        dr["SEO标题"] = artTag.SeoTitle;
                        dr["SEO关键词"] = artTag.SeoKeywords;
                        dr["SEO描述"] = artTag.SeoDescription;
                        // ReleaseTime as TimeHelper formats it.
                        dr["发布时间"] = TimeHelper.FormatTime(artTag.ReleaseTime);
                        // IsTop and IsShow become display text through their dictionaries; keys
                        // not found become "".
                        dr["置顶"] = ArticleTagManager.GetIsTopDictionary().GetStringValue(artTag.IsTop.ToString(), "");
                        dr["状态"] = ArticleTagManager.GetDisplayDictionary().GetStringValue(artTag.IsShow.ToString(), "");
                        dr["排序时间"] = TimeHelper.FormatTime(artTag.SortTime);
                        dr["简介"] = artTag.Profile;
                        dr["内容"] = artTag.Comment;

                        outDt.Rows.Add(dr);
                    }
                }

                // File name is 标签管理, the current date as yyyy-MM-dd, and .xls.
                string tagFileName = "标签管理" + TimeHelper.Now.ToString("yyyy-MM-dd") + ".xls";

                // result is not Set on the export path.
                Lanravia.ExcelHelper.ExcelXLSOut(outDt, tagFileName, true);
            }
            else
            {
                // Paged grid path.
                IList<ArticleTag> modelList = ArticleTagManager.GetAllList(pageSize, page, out totalCount, new Dictionary<System.Linq.Expressions.Expression<Func<ArticleTag, object>>, bool>() {
                    { m => m.IsTop , true},
                    { m => m.SortTime , true},
                    { m => m.ID , true}
                }, exp);

                // Grid definition for this site.
                result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleTagManager.GetGrid(webId), page, totalCount, modelList));
            }
            #endregion
            
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑标签管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleTagEdit", false)]
        [HttpPost, Description("编辑标签管理")]
        public ResultModel ArticleTagEdit(long webId)
        {
            // Updates a tag; WebInfoId is set from the route before GetPostValue, and Update
            // receives the model alone.
            ResultModel result = new ResultModel("ArticleTagEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleTag model = new ArticleTag();
            // Tag to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            model.WebInfoId = webId;
            string logString = "修改标签管理[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ArticleTagManager.GetFormValidator().formValidatorArray);
            result = ArticleTagManager.Update(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加标签管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleTagAdd", false)]
        [HttpPost, Description("添加标签管理")]
        public ResultModel ArticleTagAdd(long webId)
        {
            // Creates a tag for this site; success returns "location".
            ResultModel result = new ResultModel("ArticleTagAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ArticleTag model = new ArticleTag();
            // Set before the form is read.
            model.WebInfoId = webId;
            Models.UI.GetPostValue(model, ArticleTagManager.GetFormValidator().formValidatorArray);
            string logString = "添加标签管理[" + model.Title + "]";
            result = ArticleTagManager.Insert(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 标签推送收录
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("UrlSubmitConfigPush",false)]
        [HttpPost, Description("标签推送收录管理")]
        public ResultModel ArticleTagPush(long webId)
        {
            // Pushes the posted tags through ArticleTagManager.PushList with the site id. As in
            // ArticlePush, the returned content goes into the log as links and is then dropped
            // from the response.
            ResultModel result = new ResultModel("ArticleTagDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // Called before formatting, because the log text embeds its content.
                result = ArticleTagManager.PushList(webId, ids);

                string logString = "标签推送收录[ID:{0}][Links:{1}]资料";

                // Formatted before content is cleared, since {1} reads it.
                logString = string.Format(logString, JsonHelper.ToJsonString(ids), JsonHelper.ToJsonString(result.content));
                result.content = null;

                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    // "" on success; null remains on failure.
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除标签管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleTagDelete", false)]
        [HttpPost, Description("删除标签管理")]
        public ResultModel ArticleTagDelete(long webId)
        {
            // Bulk delete of tags scoped by webId; the empty-selection message names tags.
            ResultModel result = new ResultModel("ArticleTagDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的标签");
            }
            else
            {
                string logString = "删除标签管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site first, then ids.
                result = ArticleTagManager.DeleteList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 重置标签排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleTagAdd", false)]
        [HttpPost, Description("重置标签排序")]
        public ResultModel ArticleTagResetOrder(long webId)
        {
            // Resets the order of the posted tags within the site, gated by ArticleTagAdd.
            ResultModel result = new ResultModel("ArticleTagResetOrderAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的标签");
            }
            else
            {
                string logString = "重置标签排序[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site and ids; no direction flag.
                result = ArticleTagManager.ResetOrder(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑标签排序
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleTagEdit", false)]
        [HttpPost, Description("编辑标签排序")]
        public ResultModel ArticleTagMove(long webId, [FromBody] GetArticleTagListModel model)
        {
            // Moves one tag. The filters match the tag list minus the export selection, and the
            // site goes to MoveOrderBy as webId rather than as a clause.
            ResultModel result = new ResultModel("ArticleTagEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            // true when not posted.
            bool move = PostHelper.GetBool("move", true);
            string logString = "修改标签排序[ID:" + id + "]";
            System.Linq.Expressions.Expression<Func<ArticleTag, bool>> exp = MyExtensions.True<ArticleTag>();

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (model.IsShow != null)
            {
                exp = exp.And(li => li.IsShow == model.IsShow);
            }
            if (model.MinTime != null)
            {
                exp = exp.And(li => li.ReleaseTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                exp = exp.And(li => li.ReleaseTime <= model.MaxTime);
            }

            // Id, site, direction, predicate.
            result = ArticleTagManager.MoveOrderBy(id, webId, move, exp);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ArticleTagLogType.ArticleTagList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }
        #endregion

        #region ArticleUserMessage 用户留言


        /// <summary>
        /// 用户留言
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [Models.ApiMemberUserValidate(false,false)]
        [Route("api/web/addArticleUserMessage"), HttpPost, Description("用户留言")]
        public ResultModel ArticleUserMessage([FromBody]Models.ArticleUserMessage model)
        {
            // Member-facing endpoint at a fixed route that adds a message to an article. The
            // article id comes from the id request value and the message text from the bound
            // model. There is no audit entry for this member action.
            ResultModel result = new ResultModel("ArticleUserMessage");
            // Null-conditional chain: with no principal or no UserModel the user id becomes 0, and
            // 0 is passed on rather than rejected here.
            long userId = AuthorizeIHelper.GetPrincipal<UserLoginDevice>()?.UserModel?.UserID ?? 0;

            // id is read through RequestHelper and is 0 when missing.
            result = ArticleUserMessageManager.AddArticleUserMessage(userId, RequestHelper.GetLong("id", 0), model);

            if (result.success)
            {
                // "location" on success, null on failure.
                result.content = "location";
            }
            else
            {
                result.content = null;
            }

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 删除用户留言
        /// </summary>
        /// <returns></returns>
        [Models.ApiMemberUserValidate(false, true)]
        [Route("api/web/delArticleUserMessage"), HttpPost, Description("删除用户留言")]
        public ResultModel DelArticleUserMessage()
        {
            // Member endpoint that passes the signed-in user's id together with a message id to
            // DeleteArticleUserMessage.
            ResultModel result = new ResultModel("DelArticleUserMessage");

            // Dereferenced without null checks, so this line expects the validation attribute to
            // have set a principal with a UserModel.
            long userId = Models.AuthorizeIHelper.GetPrincipal<Models.UserLoginDevice>().UserModel.UserID;

            // Message id from the request; 0 when missing.
            result = ArticleUserMessageManager.DeleteArticleUserMessage(userId, RequestHelper.GetLong("id", 0));

            if (result.success)
            {
                result.content = "location";
            }
            else
            {
                result.content = null;
            }

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 获取用户留言列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleUserMessageList", false)]
        [HttpPost, HttpGet, Description("获取用户留言列表")]
        public ResultModel ArticleUserMessageList(long webId, [FromBody]GetArticleUserMessageListModel model)
        {
            // Admin list of user messages, reachable by POST or GET. A GET carries no body, so the
            // bound model may be null; it is then replaced by an empty one whose zero ids and null
            // strings and times add no clauses. Results are paged and ordered by ID with flag
            // true.
            ResultModel result = new ResultModel("ArticleUserMessageList");
            // Keeps the filter code below free of null checks on model.
            model = model ?? new GetArticleUserMessageListModel();

            Models.AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();

            // RequestHelper is used here, as in the other GET-capable list, instead of PostHelper.
            int page = RequestHelper.GetInt("page", 1);
            int pageSize = RequestHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            System.Linq.Expressions.Expression<Func<ArticleUserMessage, bool>> exp = MyExtensions.True<ArticleUserMessage>();

            // ArticleId and UserId of 0 mean no filter.
            if (model.ArticleId > 0)
            {
                exp = exp.And(li => li.ArticleId == model.ArticleId);
            }
            if (model.UserId > 0)
            {
                exp = exp.And(li => li.UserId == model.UserId);
            }  
            // Substring matches on NickName and Comment; whitespace-only input is ignored.
            if (!string.IsNullOrWhiteSpace(model.NickName))
            {
                exp = exp.And(li => li.NickName.Contains(model.NickName));
            }
            if (!string.IsNullOrWhiteSpace(model.Comment))
            {
                exp = exp.And(li => li.Comment.Contains(model.Comment));
            }
            if (model.MinTime != null)
            {
                // Inclusive lower bound on addTime.
                exp = exp.And(li => li.addTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                // The upper bound is exclusive, unlike the article lists: a MaxTime at midnight
                // keeps messages added before that instant and drops one added exactly at it.
                exp = exp.And(li => li.addTime < model.MaxTime);
            }

            #endregion

            // Single-key overload: order by ID with flag true, then the predicate.
            IList<ArticleUserMessage> modelList = ArticleUserMessageManager.GetAllList(pageSize, page, out totalCount, m => m.ID, true, exp);

            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ArticleUserMessageManager.GetGrid(), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除用户留言信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ArticleUserMessageDelete", false)]
        [HttpPost, Description("删除用户留言信息")]
        public ResultModel ArticleUserMessageDelete(long webId)
        {
            // Admin bulk delete of messages. DeleteList takes only the ids, and the log type comes
            // from ArticleUserMessageType rather than PermissionsLogType; no payload is logged.
            ResultModel result = new ResultModel("ArticleUserMessageDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除用户留言信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Ids only, with no site scope.
                result = ArticleUserMessageManager.DeleteList(ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(ArticleUserMessageType.ArticleUserMessageLogType.ArticleUserMessageList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(ArticleUserMessageType.ArticleUserMessageLogType.ArticleUserMessageList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
                };
            }
            return result.SetCurrentPostLang();
        }
        #endregion

        #region Channel 栏目层级

        /// <summary>
        /// 获取栏目管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelList", false)]
        [HttpPost, Description("获取栏目管理列表")]
        public ResultModel ChannelList(long webId, [FromBody]GetChannelListModel model)
        {
            // Returns a site's channels, optionally filtered by title, status, display flag and
            // parent. The query is unpaged and ordered by LeftId with flag false.
            ResultModel result = new ResultModel("ChannelList");

            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the optional clauses from GetChannelListModel.
            System.Linq.Expressions.Expression<Func<Channel, bool>> exp = MyExtensions.True<Channel>();

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            // Nullable flags: null adds no clause.
            if (model.Status != null)
            {
                exp = exp.And(li => li.Status == model.Status);
            }
            if (model.IsDisplay != null)
            {
                exp = exp.And(li => li.IsDisplay == model.IsDisplay);
            }
            // ParentId defaults to -1 in GetChannelListModel, so this clause is skipped unless a
            // value is posted; 0 is a valid filter.
            if (model.ParentId >= 0)
            {
                exp = exp.And(li => li.ParentId == model.ParentId);
            }
            // Always scoped to the site.
            exp = exp.And(li => li.WebInfoId == webId);

            #endregion

            // Unpaged: a leading 0, the predicate, then LeftId with flag false.
            IList<Channel> modelList = ChannelManager.GetAllList(0, exp, m => m.LeftId, false);

            // Grid definition for this site.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ChannelManager.GetGrid(webId), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 编辑栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelEdit", false)]
        [HttpPost, Description("编辑栏目管理")]
        public ResultModel ChannelEdit(long webId)
        {
            // Updates a channel through the edit validator (false) and ChannelManager.Update with
            // the site.
            ResultModel result = new ResultModel("ChannelEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            Channel model = new Channel();
            // Channel to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改栏目管理[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ChannelManager.GetFormValidator(false, webId).formValidatorArray);
            
            result = ChannelManager.Update(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                // Failure clears content.
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelAdd", false)]
        [HttpPost, Description("添加栏目管理")]
        public ResultModel ChannelAdd(long webId)
        {
            // Creates a channel in this site and returns ?lid= with its parent.
            ResultModel result = new ResultModel("ChannelAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            
            Channel model = new Channel();
            // true selects the add form.
            Models.UI.GetPostValue(model, ChannelManager.GetFormValidator(true, webId).formValidatorArray);
            // Assigned after GetPostValue, so Insert sees the route's webId whatever the form
            // held.
            model.WebInfoId = webId;
            // Interpolates the title and SyncAddChannelId into the log text.
            string logString = $"添加栏目管理[{model.Title}][同步ID:{model.SyncAddChannelId}]";

            // Insert receives the model alone.
            result = ChannelManager.Insert(model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // A ParentId of 5 returns "?lid=5".
                result.content = "?lid=" + model.ParentId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelDelete", false)]
        [HttpPost, Description("删除栏目管理")]
        public ResultModel ChannelDelete(long webId)
        {
            // Bulk delete of channels within the site through ChannelManager.DeleteList(webId,
            // ids).
            ResultModel result = new ResultModel("ChannelDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除栏目管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ChannelManager.DeleteList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 转移栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelChange", false)]
        [HttpPost, Description("转移栏目管理")]
        public ResultModel ChannelChange(long webId)
        {
            // Relocates a channel. Form fields are bound into a ChannelChange model through
            // GetChangeFormValidator(webId, "1", 0) and handed to ChannelManager.Change with the
            // site.
            ResultModel result = new ResultModel("ChannelChangeAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ChannelChange model = new ChannelChange();
            // The validator is built with the site, the literal "1" and 0.
            Models.UI.GetPostValue(model, ChannelManager.GetChangeFormValidator(webId, "1", 0).formValidatorArray);
            // Logs the channel id bound from the form.
            string logString = "转移栏目管理[ID:" + model.channelId + "]";
            
            // 是转移不是复制
            result = ChannelManager.Change(webId, model);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // "location" on success; on failure content keeps the manager's value.
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 栏目推送收录
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("UrlSubmitConfigPush", false)]
        [HttpPost, Description("栏目推送收录管理")]
        public ResultModel ChannelPush(long webId)
        {
            // Pushes the posted channels with the site id. The log embeds the returned content as
            // links before it is removed from the response.
            ResultModel result = new ResultModel("ChannelDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                // Called before formatting, because the log text reads its content.
                result = ChannelManager.PushList(webId, ids);

                string logString = "栏目推送收录[ID:{0}][Links:{1}]资料";

                logString = string.Format(logString, JsonHelper.ToJsonString(ids), JsonHelper.ToJsonString(result.content));
                // Cleared after formatting; "" on success, null on failure.
                result.content = null;

                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑栏目状态
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelEdit", false)]
        [HttpPost, Description("编辑栏目状态")]
        public ResultModel ChannelStatus(long webId, [FromBody]GetChannelListModel model)
        {
            // Sets one channel's status from the posted status value, false when missing; the
            // bound model is only the audit payload.
            ResultModel result = new ResultModel("ChannelEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            string logString = "修改栏目状态[ID:" + id + "]";

            // Id, site and the posted flag.
            result = ChannelManager.Status(id, webId, PostHelper.GetBool("status", false));
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }

        #endregion

        #region ChannelLink 栏目链接管理


        /// <summary>
        /// 获取栏目链接管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkList", false)]
        [HttpPost, Description("获取栏目链接管理列表")]
        public ResultModel ChannelLinkList(long webId, [FromBody]GetChannelLinkListModel model)
        {
            // Lists a site's channel links by title, URL substring and channel. The site is
            // matched through the link's Channel. The query is unpaged, ordered by ChannelId then
            // Pid, both with flag false.
            ResultModel result = new ResultModel("ChannelLinkList");
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            System.Linq.Expressions.Expression<Func<ChannelLink, bool>> exp = MyExtensions.True<ChannelLink>();

            // Title and Url are independent substring filters.
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (!string.IsNullOrWhiteSpace(model.Url))
            {
                exp = exp.And(li => li.Url.Contains(model.Url));
            }
            // 0 means any channel.
            if (model.ChannelId > 0)
            {
                exp = exp.And(li => li.ChannelId == model.ChannelId);
            }
            // Site scoping goes through the owning channel, not a column on the link.
            exp = exp.And(li => li.Channel.WebInfoId == webId);

            #endregion

            // Unpaged: a leading 0, the predicate, then the two-key order.
            IList<ChannelLink> modelList = ChannelLinkManager.GetAllList(0, exp, new Dictionary<System.Linq.Expressions.Expression<Func<ChannelLink, object>>, bool>() {
                { m => m.ChannelId , false},
                { m => m.Pid , false}
            });

            // Grid definition for this site.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ChannelLinkManager.GetGrid(webId), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑栏目链接管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkEdit", false)]
        [HttpPost, Description("编辑栏目链接管理")]
        public ResultModel ChannelLinkEdit(long webId)
        {
            // Updates a channel link through the edit validator (false); Update receives the site.
            ResultModel result = new ResultModel("ChannelLinkEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ChannelLink model = new ChannelLink();
            // Link to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改栏目链接管理[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ChannelLinkManager.GetFormValidator(false, webId).formValidatorArray);
            result = ChannelLinkManager.Update(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                // Failure clears content.
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加栏目链接管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkAdd", false)]
        [HttpPost, Description("添加栏目链接管理")]
        public ResultModel ChannelLinkAdd(long webId)
        {
            // Creates a channel link and returns ?lid= with its channel.
            ResultModel result = new ResultModel("ChannelLinkAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ChannelLink model = new ChannelLink();
            Models.UI.GetPostValue(model, ChannelLinkManager.GetFormValidator(true, webId).formValidatorArray);
            string logString = "添加栏目链接管理[" + model.Title + "]";
            // Insert receives the model and the site.
            result = ChannelLinkManager.Insert(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // A ChannelId of 8 returns "?lid=8".
                result.content = "?lid=" + model.ChannelId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 删除栏目链接管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkDelete", false)]
        [HttpPost, Description("删除栏目链接管理")]
        public ResultModel ChannelLinkDelete(long webId)
        {
            // Bulk delete of channel links within the site; the empty-selection message names
            // channel links.
            ResultModel result = new ResultModel("ChannelLinkDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的栏目链接");
            }
            else
            {
                string logString = "删除栏目链接管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ChannelLinkManager.DeleteList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 复制栏目链接信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkAdd", false)]
        [HttpPost, Description("复制栏目链接信息")]
        public ResultModel ChannelLinkCopy(long webId)
        {
            // Bulk copy of channel links within the site, gated by ChannelLinkAdd.
            ResultModel result = new ResultModel("ChannelLinkCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "复制栏目链接信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ChannelLinkManager.CopyList(webId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑栏目链接信息状态
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkEdit", false)]
        [HttpPost, Description("编辑栏目链接信息状态")]
        public ResultModel ChannelLinkStatus(long webId, [FromBody]GetChannelLinkListModel model)
        {
            // Sets one link's status from the posted status value, false when missing; the bound
            // model is only the audit payload.
            ResultModel result = new ResultModel("ChannelLinkEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            long id = PostHelper.GetLong("id", 0);
            string logString = "修改栏目链接信息状态[ID:" + id + "]";

            // Id, site and the posted flag.
            result = ChannelLinkManager.Status(id, webId, PostHelper.GetBool("status", false));
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = null;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkLogType.ChannelLinkList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
            };

            return result.SetCurrentPostLang();
        }

        #endregion

        #region ChannelLinkConfig 栏目链接参数管理


        /// <summary>
        /// 获取栏目链接参数列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkConfigList", false)]
        [HttpPost, Description("获取栏目链接参数列表")]
        public ResultModel ChannelLinkConfigList(long webId, [FromBody]GetChannelLinkConfigModel model)
        {
            // Pages a site's channel-link config rows. The site clause comes first, then optional
            // Title and Name substring filters; the order is WebInfoID then Pid, both flagged
            // false.
            ResultModel result = new ResultModel("ChannelLinkConfigList");
            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            System.Linq.Expressions.Expression<Func<ChannelLinkConfig, bool>> exp = MyExtensions.True<ChannelLinkConfig>();
            // This entity spells the site column WebInfoID.
            exp = exp.And(li => li.WebInfoID == webId);
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (!string.IsNullOrWhiteSpace(model.Name))
            {
                exp = exp.And(li => li.Name.Contains(model.Name));
            }

            #endregion

            // Paged with the clamped page and rp.
            IList<ChannelLinkConfig> modelList = ChannelLinkConfigManager.GetAllList(pageSize, page, out totalCount, new Dictionary<System.Linq.Expressions.Expression<Func<ChannelLinkConfig, object>>, bool>() {
                { m => m.WebInfoID , false},
                { m => m.Pid , false}
            }, exp);

            // GetGrid takes no arguments here.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ChannelLinkConfigManager.GetGrid(), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 编辑栏目链接参数信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkConfigEdit", false)]
        [HttpPost, Description("编辑栏目链接参数信息")]
        public ResultModel ChannelLinkConfigEdit(long webId)
        {
            // Updates a channel-link config row. WebInfoID is set from the route before the form
            // is read, and no audit payload is recorded.
            ResultModel result = new ResultModel("ChannelLinkConfigEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ChannelLinkConfig model = new ChannelLinkConfig();
            model.WebInfoID = webId;
            // Row to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改栏目链接参数信息[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ChannelLinkConfigManager.GetFormValidator().formValidatorArray);
            // Update receives the model and the site.
            result = ChannelLinkConfigManager.Update(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加栏目链接参数信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkConfigAdd", false)]
        [HttpPost, Description("添加栏目链接参数信息")]
        public ResultModel ChannelLinkConfigAdd(long webId)
        {
            // Creates a channel-link config row for this site; success returns "location", and
            // failure leaves the manager's content.
            ResultModel result = new ResultModel("ChannelLinkConfigAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            ChannelLinkConfig model = new ChannelLinkConfig();
            model.WebInfoID = webId;
            // Parameterless validator shared with the edit.
            Models.UI.GetPostValue(model, ChannelLinkConfigManager.GetFormValidator().formValidatorArray);
            string logString = "添加栏目链接参数信息[" + model.Name + "]";
            result = ChannelLinkConfigManager.Insert(model, webId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 删除栏目链接参数信息
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkConfigDelete", false)]
        [HttpPost, Description("删除栏目链接参数信息")]
        public ResultModel ChannelLinkConfigDelete(long webId)
        {
            // Bulk delete of config rows; DeleteList takes the ids first and webId second.
            ResultModel result = new ResultModel("ChannelLinkConfigDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除栏目链接参数参数信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ChannelLinkConfigManager.DeleteList(ids, webId);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
                };
            }
            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 复制栏目参数
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelLinkConfigAdd", false)]
        [HttpPost, Description("复制栏目参数")]
        public ResultModel ChannelLinkConfigCopy(long webId)
        {
            // Bulk copy of config rows gated by ChannelLinkConfigAdd; CopyList takes only the ids.
            ResultModel result = new ResultModel("ChannelLinkConfigCopyAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "复制栏目参数[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                result = ChannelLinkConfigManager.CopyList(ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLinkConfigLogType.ChannelLinkConfig, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
                };
            }
            return result.SetCurrentPostLang();
        }
        #endregion
        #region Channel 子栏目层级

        /// <summary>
        /// 获取栏目管理列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelSubList")]
        [HttpPost, Description("获取栏目管理列表")]
        public ResultModel ChannelSubList(long webId, long webInfoChannelTypeId, [FromBody]GetChannelSubListModel model)
        {
            // Lists the children of the channels that belong to one channel type within a site. It
            // first loads every channel with that WebInfoChannelTypeId and takes their ids. It
            // then keeps site channels whose ParentId is among those ids. The result is unpaged
            // and ordered by LeftId with flag false.
            ResultModel result = new ResultModel("ChannelSubList");

            int page = PostHelper.GetInt("page", 1);
            int pageSize = PostHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            // Seed for the optional clauses from GetChannelSubListModel.
            System.Linq.Expressions.Expression<Func<Channel, bool>> exp = MyExtensions.True<Channel>();

            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            // Nullable, so 0 filters and null adds no clause.
            if (model.ParentId != null)
            {
                exp = exp.And(li => li.ParentId == model.ParentId);
            }
            if (model.Status != null)
            {
                exp = exp.And(li => li.Status == model.Status);
            }
            if (model.IsDisplay != null)
            {
                exp = exp.And(li => li.IsDisplay == model.IsDisplay);
            }
            // This lookup has no site clause; the site is applied to the child rows below.
            IList<Channel> models = ChannelManager.GetAllList(0, m=>m.WebInfoChannelTypeId == webInfoChannelTypeId);
            // Null-conditional: if GetAllList returns null, idList is null.
            IEnumerable<long> idList = models?.Select(x => x.ID);
            // Example: if channels 4 and 9 carry the type, only rows with ParentId 4 or 9 remain;
            // if no channel carries it, the list is empty and so is the result.
            exp = exp.And(li => idList.Contains(li.ParentId));
            // Site clause on the child rows.
            exp = exp.And(li => li.WebInfoId == webId);

            #endregion

            // Unpaged: a leading 0, the predicate, LeftId with flag false.
            IList<Channel> modelList = ChannelManager.GetAllList(0, exp, m => m.LeftId, false);

            // GetSubGrid takes both site and channel type.
            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(ChannelManager.GetSubGrid(webId, webInfoChannelTypeId), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 编辑栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelSubEdit")]
        [HttpPost, Description("编辑栏目管理")]
        public ResultModel ChannelSubEdit(long webId, long webInfoChannelTypeId)
        {
            // Updates a sub-channel through the sub form validator and UpdateSub; it is audited
            // under the same ChannelList log type as top-level channels.
            ResultModel result = new ResultModel("ChannelSubEditAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            Channel model = new Channel();
            // Channel to update; 0 when missing.
            model.ID = PostHelper.GetLong("id", 0);
            string logString = "修改栏目管理[ID:" + model.ID + "]";
            Models.UI.GetPostValue(model, ChannelManager.GetSubFormValidator(false, webId, webInfoChannelTypeId).formValidatorArray);
            // Model, site and channel type.
            result = ChannelManager.UpdateSub(model, webId, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                result.content = "location";
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 添加栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelSubAdd")]
        [HttpPost, Description("添加栏目管理")]
        public ResultModel ChannelSubAdd(long webId, long webInfoChannelTypeId)
        {
            // Creates a sub-channel. WebInfoId is set before the form is read, and InsertSub
            // receives the channel type but not webId.
            ResultModel result = new ResultModel("ChannelSubAddAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();

            Channel model = new Channel();
            model.WebInfoId = webId;
            Models.UI.GetPostValue(model, ChannelManager.GetSubFormValidator(true, webId, webInfoChannelTypeId).formValidatorArray);
            string logString = "添加栏目管理[" + model.Title + "]";
            // Model and channel type only.
            result = ChannelManager.InsertSub(model, webInfoChannelTypeId);
            if (result.success)
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, model);
                // Returns ?lid= with the new channel's ParentId.
                result.content = "?lid=" + model.ParentId;
            }
            else
            {
                PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, model);
                result.content = null;
            };

            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除栏目管理
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("ChannelSubDelete")]
        [HttpPost, Description("删除栏目管理")]
        public ResultModel ChannelSubDelete(long webId, long webInfoChannelTypeId)
        {
            // Bulk delete of sub-channels through the three-argument DeleteList with site and
            // channel type.
            ResultModel result = new ResultModel("ChannelSubDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除栏目管理[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Site, channel type, then ids.
                result = ChannelManager.DeleteList(webId, webInfoChannelTypeId, ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString, ids);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(PermissionsLogType.ChannelLogType.ChannelList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage, ids);
                };
            }
            return result.SetCurrentPostLang();
        }
        #endregion
        #region UserFavorite 用户收藏


        /// <summary>
        /// 用户收藏
        /// </summary>
        /// <returns></returns>
        [Models.ApiMemberUserValidate(false, true)]
        [Route("api/web/addUserFavorite"), HttpPost, Description("用户收藏")]
        public ResultModel UserFavorite()
        {
            // Member endpoint that adds the article id from the request to the signed-in user's
            // favorites. The user id is read without null checks, so a principal with a UserModel
            // is expected from the validation attribute.
            ResultModel result = new ResultModel("UserFavorite");

            // User id and the request's id value, which is 0 when missing.
            result = UserFavoriteManager.AddUserFavorite(Models.AuthorizeIHelper.GetPrincipal<Models.UserLoginDevice>().UserModel.UserID, RequestHelper.GetLong("id", 0));

            if (result.success)
            {
                // "location" on success, null on failure.
                result.content = "location";
            }
            else
            {
                result.content = null;
            }

            return result.SetCurrentPostLang();
        }


        /// <summary>
        /// 删除用户收藏
        /// </summary>
        /// <returns></returns>
        [Models.ApiMemberUserValidate(false, true)]
        [Route("api/web/delUserFavorite"), HttpPost, Description("删除用户收藏")]
        public ResultModel DelUserFavorite()
        {
            // Removes a favorite by id for the signed-in user through DeleteUserFavorite; same
            // content convention as the add.
            ResultModel result = new ResultModel("DelUserFavorite");
            // Same unchecked principal access as UserFavorite.
            result = UserFavoriteManager.DeleteUserFavorite(Models.AuthorizeIHelper.GetPrincipal<Models.UserLoginDevice>().UserModel.UserID, RequestHelper.GetLong("id", 0));

            if (result.success)
            {
                result.content = "location";
            }
            else
            {
                result.content = null;
            }

            return result.SetCurrentPostLang();
        }
        /// <summary>
        /// 获取用户收藏列表
        /// </summary>
        /// <param name="model">查询条件</param>
        /// <returns></returns>
        [Models.ApiAdminValidate("UserFavoriteList", false)]
        [HttpPost, HttpGet, Description("获取用户收藏列表")]
        public ResultModel UserFavoriteList(long webId, [FromBody]GetUserFavoriteListModel model)
        {
            // Admin list of favorites by POST or GET, in which a missing body becomes an empty
            // model. Filters are UserId, a Title substring and an addTime range; results are paged
            // and ordered by ID with flag true.
            ResultModel result = new ResultModel("UserFavoriteList");
            // Keeps the filter code below free of null checks on model.
            model = model ?? new GetUserFavoriteListModel();

            Models.AuthorizeIHelper.GetPrincipal<Models.PermissionsAdmin>();

            // RequestHelper rather than PostHelper, as in the message list.
            int page = RequestHelper.GetInt("page", 1);
            int pageSize = RequestHelper.GetInt("rp", 23);
            if (page < 1) { page = 1; };
            if (pageSize < 1 || pageSize > 2000) { pageSize = 20; };

            long totalCount = 0;

            #region 过滤器
            System.Linq.Expressions.Expression<Func<UserFavorite, bool>> exp = MyExtensions.True<UserFavorite>();

            // 0 means any user.
            if (model.UserId > 0)
            {
                exp = exp.And(li => li.UserId == model.UserId);
            }
            if (!string.IsNullOrWhiteSpace(model.Title))
            {
                exp = exp.And(li => li.Title.Contains(model.Title));
            }
            if (model.MinTime != null)
            {
                // Inclusive lower bound on addTime.
                exp = exp.And(li => li.addTime >= model.MinTime);
            }
            if (model.MaxTime != null)
            {
                // Exclusive upper bound, as in the message list.
                exp = exp.And(li => li.addTime < model.MaxTime);
            }

            #endregion

            // Single-key overload: order by ID with flag true, then the predicate.
            IList<UserFavorite> modelList = UserFavoriteManager.GetAllList(pageSize, page, out totalCount, m => m.ID, true, exp);

            result.Set(true, 0, "获取数据成功！", SystemUIHelper.ToResultJson(UserFavoriteManager.GetGrid(), page, totalCount, modelList));
            return result.SetCurrentPostLang();
        }

        /// <summary>
        /// 删除用户收藏信息
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        [Models.ApiAdminValidate("UserFavoriteDelete", false)]
        [HttpPost, Description("删除用户收藏信息")]
        public ResultModel UserFavoriteDelete(long webId)
        {
            // Admin bulk delete of favorites by id. The log type comes from UserFavoriteType, and
            // no payload is logged.
            ResultModel result = new ResultModel("UserFavoriteDeleteAPI");
            AuthorizeIdentity<PermissionsAdmin> adminIdentity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            List<long> ids = PostHelper.GetLongList("id", ',');
            if (ids == null || ids.Count == 0)
            {
                result.Set(false, 10000, "请选择要操作的信息");
            }
            else
            {
                string logString = "删除用户收藏信息[ID:" + JsonHelper.ToJsonString(ids) + "]资料";
                // Ids only, with no site scope.
                result = UserFavoriteManager.DeleteList(ids);
                if (result.success)
                {
                    PermissionsLogManager.Insert(UserFavoriteType.UserFavoriteLogType.UserFavoriteList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, "成功" + logString);
                    result.content = "";
                }
                else
                {
                    PermissionsLogManager.Insert(UserFavoriteType.UserFavoriteLogType.UserFavoriteList, adminIdentity.UserModel.ID, adminIdentity.UserModel.UserName, adminIdentity.UserModel.Name, logString + "失败:" + result.showMessage);
                };
            }
            return result.SetCurrentPostLang();
        }
        #endregion

        #region 查询条件模型

        /// <summary>
        /// Body of the article list and move actions; every member is optional.
        /// </summary>
        public class GetArticleListModel
        {
            public string title { get; set; }
            /// <summary>
            /// 0, the value when omitted, disables the channel filter.
            /// </summary>
            public long channelId { get; set; }
            /// <summary>
            /// isTop, IsHome and isShow: null adds no clause, while true or false filters.
            /// </summary>
            public bool? isTop { get; set; }
            public bool? IsHome { get; set; }
            public bool? isShow { get; set; }
            /// <summary>
            /// Inclusive ReleaseTime bounds in the article actions.
            /// </summary>
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
            /// <summary>
            /// Only true selects export; null or false returns grid data.
            /// </summary>
            public bool? excel { get; set; }
            /// <summary>
            /// Must name a sortable grid column to replace the default order.
            /// </summary>
            public string sortName { get; set; }
            /// <summary>
            /// Compared lower-cased with "desc"; any other value sorts with the false flag.
            /// </summary>
            public string sortBy { get; set; }
        }

        /// <summary>
        /// Body of ArticleAboutList and ArticleAboutMove; its time bounds filter addTime in the
        /// list.
        /// </summary>
        public class GetArticleAboutListModel
        {
            public string title { get; set; }
            /// <summary>
            /// 0 means any channel.
            /// </summary>
            public long channelId { get; set; }
            public bool? isShow { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
            public bool? excel { get; set; }
        }

        /// <summary>
        /// Body of ArticleAboutConfigList.
        /// </summary>
        public class GetArticleAboutConfigModel
        {
            /// <summary>
            /// Nullable so that 0 can be a real filter value.
            /// </summary>
            public long? WebInfoChannelTypeId { get; set; }
            public string Title { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Body of the keyword list and move; excel is read only by the list.
        /// </summary>
        public class GetArticleKeyWordListModel
        {
            public string Title { get; set; }
            /// <summary>
            /// null means any display state.
            /// </summary>
            public bool? IsShow { get; set; }
            public bool? excel { get; set; }
        }

        /// <summary>
        /// Body of the parameter list and move.
        /// </summary>
        public class GetArticleParamListModel
        {
            public string title { get; set; }
            /// <summary>
            /// 0 means every parameter type.
            /// </summary>
            public long ArticleParamTypeId { get; set; }
        }

        /// <summary>
        /// Title filter for parameter types.
        /// </summary>
        public class GetArticleParamTypeListModel
        {
            public string Title { get; set; }
        }

        /// <summary>
        /// Body of the tag list and move; the time bounds filter ReleaseTime inclusively.
        /// </summary>
        public class GetArticleTagListModel
        {
            public string Title { get; set; }
            public bool? IsShow { get; set; }
            public DateTime? MinTime { get; set; }
            public DateTime? MaxTime { get; set; }
            public bool? excel { get; set; }
        }

        /// <summary>
        /// Body of ArticleUserMessageList; it may be absent on GET and is then replaced by a new
        /// instance.
        /// </summary>
        public class GetArticleUserMessageListModel
        {
            /// <summary>
            /// ArticleId and UserId of 0 mean no filter.
            /// </summary>
            public long ArticleId { get; set; }
            public long UserId { get; set; }
            public string NickName { get; set; }
            public string Comment { get; set; }
            public DateTime? MinTime { get; set; }
            /// <summary>
            /// Exclusive upper bound on addTime.
            /// </summary>
            public DateTime? MaxTime { get; set; }
        }

        /// <summary>
        /// Body of ChannelList and ChannelStatus.
        /// </summary>
        public class GetChannelListModel
        {
            public string Title { get; set; }
            public bool? Status { get; set; }
            public bool? IsDisplay { get; set; }
            /// <summary>
            /// Defaults to -1 so that an omitted ParentId differs from 0; ChannelList filters only
            /// when it is 0 or more.
            /// </summary>
            public long ParentId { get; set; } = -1;
        }

        /// <summary>
        /// Body of ChannelLinkList and ChannelLinkStatus.
        /// </summary>
        public class GetChannelLinkListModel
        {
            public string Url { get; set; }
            public string Title { get; set; }
            /// <summary>
            /// 0 means any channel.
            /// </summary>
            public long ChannelId { get; set; }
        }

        /// <summary>
        /// Body of ChannelLinkConfigList.
        /// </summary>
        public class GetChannelLinkConfigModel
        {
            public string Title { get; set; }
            public string Name { get; set; }
        }

        /// <summary>
        /// Body of ChannelSubList.
        /// </summary>
        public class GetChannelSubListModel
        {
            public string Title { get; set; }
            /// <summary>
            /// Nullable here, unlike the -1 default in GetChannelListModel.
            /// </summary>
            public long? ParentId { get; set; }
            public bool? Status { get; set; }
            public bool? IsDisplay { get; set; }
        }

        /// <summary>
        /// Body of UserFavoriteList; replaced by a new instance when absent.
        /// </summary>
        public class GetUserFavoriteListModel
        {
            /// <summary>
            /// 0 means any user.
            /// </summary>
            public long UserId { get; set; }
            public string Title { get; set; }
            public DateTime? MinTime { get; set; }
            /// <summary>
            /// Exclusive upper bound on addTime.
            /// </summary>
            public DateTime? MaxTime { get; set; }
        }

        #endregion
    }
}
