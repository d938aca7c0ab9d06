/*
 * Serves paged article choices for a chosen-style select box, and checks or resolves article IDs
 * already stored in a field. Every query starts from getDefaultFilter, which keeps only articles
 * of the channel type whose ID is parsed from ApiParams. GetChosenSelectAjaxList sets ApiParams
 * from the request before it builds its filter. HasItems, HasItem and GetTitleSelectedList use
 * whatever ApiParams the instance already holds.
 */
using Lanravia;
using Lanravia.BLL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Web;
using System.Web.Http;

namespace Lanravia
{
    public class ArticleSelectAjaxController : IChosenSelectAjaxHelper
    {
        #region 获取接口URL
        /// <summary>
        /// 获取接口URL
        /// </summary>
        /// <returns></returns>
        public override string GetApiUrl()
        {
            // ApiParams is appended after the '?' so the list request can read the channel type ID
            // back. This throws if HttpContext.Current is null.
            return "/selectapi/" + HttpContext.Current.Items["WebInfoSysPath"] + "ArticleSelectAjax?" + ApiParams;
        }
        #endregion

        /// <summary>
        /// 注册路由
        /// </summary>
        /// <returns></returns>
        public override KeyValuePair<string, string> GetRegUrl()
        {
            // WebApiConfig replaces {SysPath} with each site's system path, so SysPath "admin/"
            // gives selectapi/admin/ArticleSelectAjax, routed to this controller.
            return new KeyValuePair<string, string>("selectapi/{SysPath}ArticleSelectAjax", "ArticleSelectAjax");
        }

        #region 获取ajax搜索条件
        /// <summary>
        /// 获取ajax搜索条件
        /// </summary>
        /// <returns></returns>
        private System.Linq.Expressions.Expression<Func<Article, bool>> getDefaultFilter()
        {
            System.Linq.Expressions.Expression<Func<Article, bool>> filter = MyExtensions.True<Article>();

            // '/' is trimmed before '?', so "?12" and "12/" both become 12, but "?/12" is left as
            // "/12".
            long webInfoChannelTypeId = SetHelper.GetLong(ApiParams.Trim('/').Trim('?'), 0);
            filter = filter.And(li => li.Channel.WebInfoChannelTypeId == webInfoChannelTypeId);
            return filter;
        }
        #endregion

        #region 获取信息列表
        /// <summary>
        /// 获取信息列表
        /// </summary>
        /// <param name="webId">站点ID</param>
        /// <param name="keyWord">关键词</param>
        /// <param name="selected">已选中数据</param>
        /// <param name="page">页码</param>
        /// <param name="limit">每页条数</param>
        /// <returns></returns>
        [HttpGet]
        [ApiAdminValidate]
        [Description("获取信息列表")]
        public override ResultModel GetChosenSelectAjaxList(long webId, string keyWord = "", IList<ChosenSelectAjaxModel> selected = null, int page = 1, int limit = 10)
        {
            ResultModel ret = new ResultModel("ArticleSelectAjax");
            if (page <= 0)
            {
                page = 1;
            }
            // Any limit outside 1 to 50 falls back to 10, so the page size passed on always stays
            // within 1 to 50.
            if (limit <= 0 || limit > 50)
            {
                limit = 10;
            }
            if (string.IsNullOrEmpty(keyWord))
            {
                keyWord = "";
            }
            if (selected == null)
            {
                selected = new List<ChosenSelectAjaxModel>();
            }
            /// <summary>
            /// 总数量
            /// </summary>
            long total = 0;
            // Only the first '&'-separated piece of the request's parameter string becomes
            // ApiParams. This must run before getDefaultFilter on the next line, because that
            // method parses ApiParams.
            SetApiParams((HttpContext.Current?.Request.Params.ToString() ?? "").Split('&').FirstOrDefault() ?? "");
            /// <summary>
            /// 查询条件
            /// </summary>
            System.Linq.Expressions.Expression<Func<Article, bool>> filter = getDefaultFilter().And(li => li.Channel.WebInfoId == webId);
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                filter = filter.And(li => li.title.Contains(keyWord));
            }
            // Sorted by isTop, then sortTime, then ID, each flagged true. total receives the full
            // match count used for paging.
            IList<Article> list = ArticleManager.GetAllList(limit, page, out total, new System.Collections.Generic.Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>
            {
                { m=>m.isTop,true },
                { m=>m.sortTime,true },
                { m=>m.ID,true }
            }, filter);
            List<ChosenSelectAjaxModel> data = new List<ChosenSelectAjaxModel>();
            if (list != null)
            {
                foreach (var li in list)
                {
                    // An item is marked selected when any posted item's value equals this
                    // article's ID text. The name reads like [ID:7][Title].
                    data.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = string.Format("[ID:{0}][{1}]", li.ID, li.title),
                        selected = selected.FirstOrDefault(m => m.value == (li.ID.ToString() ?? "")) != null,
                        disabled = false
                    });
                }
            }
            // pageSize is the page count, rounded up: total 23 with limit 10 gives 2 + 1 = 3,
            // total 20 gives 2, and total 0 gives 0.
            return ret.Set(true, 0, "加载成功！", new ChosenSelectAjaxResultModel
            {
                total = total,
                pageSize = total % limit == 0 ? total / limit : total / limit + 1,
                data = data
            });
        }
        #endregion

        /// <summary>
        /// 检测数据项是否都存在
        /// </summary>
        /// <param name="IdList">以逗号分隔开的ID</param>
        /// <returns></returns>
        public override bool HasItems(string IdList)
        {
            // An empty ID string counts as all items present.
            if (string.IsNullOrEmpty(IdList))
            {
                return true;
            }
            var idlist = SetHelper.GetLongList(IdList, ',');
            // True only when the count of matching articles equals the number of parsed IDs, so an
            // ID that is missing or outside the channel type makes it false. If the parsed list
            // repeats an ID, the count also falls short.
            return ArticleManager.GetCount(getDefaultFilter().And(li => idlist.Contains(li.ID))) == idlist.Count;
        }

        /// <summary>
        /// 检测数据项是否存在
        /// </summary>
        /// <param name="Id">编号</param>
        /// <returns></returns>
        public override bool HasItem(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return true;
            }
            long ID = SetHelper.GetLong(Id, 0);
            // Exactly one article with this ID must pass the channel type filter.
            return ArticleManager.GetCount(getDefaultFilter().And(li => li.ID == ID)) == 1;
        }

        /// <summary>
        /// 获取以逗号分隔的标题列表
        /// </summary>
        /// <param name="IdList">以逗号分隔开的ID</param>
        /// <returns></returns>
        public override IList<ChosenSelectAjaxModel> GetTitleSelectedList(string IdList)
        {
            if (string.IsNullOrEmpty(IdList))
            {
                // Empty input gives null, not an empty list.
                return null;
            }
            var idlist = SetHelper.GetLongList(IdList, ',');
            var filter = getDefaultFilter();
            filter = filter.And(li => idlist.Contains(li.ID));
            // IDs with no match in the channel type drop out of the result. Results follow the
            // sort below rather than the order of the IDs in the string.
            IList<Article> list = ArticleManager.GetAllList(0, filter, new System.Collections.Generic.Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>
            {
                { m=>m.isTop,true },
                { m=>m.sortTime,true },
                { m=>m.ID,true }
            });
            List<ChosenSelectAjaxModel> data = new List<ChosenSelectAjaxModel>();
            if (list != null)
            {
                foreach (var li in list)
                {
                    data.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = string.Format("[ID:{0}][{1}]", li.ID, li.title),
                        selected = true,
                        disabled = false
                    });
                }
            }
            return data;
        }
    }
}
