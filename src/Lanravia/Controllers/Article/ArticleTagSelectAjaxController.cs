/*
 * Serves paged article-tag choices for a chosen-style select box, and checks or resolves tag IDs
 * already stored in a field. GetChosenSelectAjaxList narrows tags to the requested site and an
 * optional title keyword, then pages the result. HasItems, HasItem and GetTitleSelectedList match
 * tags by ID alone, with no site or channel condition. Each tag becomes a ChosenSelectAjaxModel
 * whose value is its ID as text and whose name is its title.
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
    public class ArticleTagSelectAjaxController : IChosenSelectAjaxHelper
    {
        #region 获取接口URL
        /// <summary>
        /// 获取接口URL
        /// </summary>
        /// <returns></returns>
        public override string GetApiUrl()
        {
            // ApiParams is appended after the '?' so the client sends it back with each list
            // request.
            return "/selectapi/" + HttpContext.Current.Items["WebInfoSysPath"] + "ArticleTagSelectAjax?" + ApiParams;
        }
        #endregion

        /// <summary>
        /// 注册路由
        /// </summary>
        /// <returns></returns>
        public override KeyValuePair<string, string> GetRegUrl()
        {
            // WebApiConfig swaps {SysPath} for each site's system path and sends the resulting
            // route to this controller's GetChosenSelectAjaxList.
            return new KeyValuePair<string, string>("selectapi/{SysPath}ArticleTagSelectAjax", "ArticleTagSelectAjax");
        }

        #region 功能函数
        #region 获取标签列表
        /// <summary>
        /// 获取标签列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [ApiAdminValidate]
        [Description("获取标签列表")]
        public override ResultModel GetChosenSelectAjaxList(long webId, string keyWord = "", IList<ChosenSelectAjaxModel> selected = null, int page = 1, int limit = 10)
        {
            ResultModel ret = new ResultModel("ArticleTagSelectAjax");
            if (page <= 0)
            {
                page = 1;
            }
            // The page size is forced into 1 to 50, defaulting to 10.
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
            // ApiParams is set from the first '&'-separated piece of the request's parameter
            // string.
            SetApiParams((HttpContext.Current?.Request.Params.ToString() ?? "").Split('&').FirstOrDefault() ?? "");
            /// <summary>
            /// 查询条件
            /// </summary>
            System.Linq.Expressions.Expression<Func<ArticleTag, bool>> filter = MyExtensions.True<ArticleTag>();
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                filter = filter.And(li => li.Title.Contains(keyWord));
            }
            filter = filter.And(li => li.WebInfoId == webId);
            // Sorted by IsTop, SortTime and ID, each flagged true. total receives the full match
            // count used for paging.
            IList<ArticleTag> list = ArticleTagManager.GetAllList(limit, page, out total, new System.Collections.Generic.Dictionary<System.Linq.Expressions.Expression<Func<ArticleTag, object>>, bool>
            {
                { m=>m.IsTop,true },
                { m=>m.SortTime,true },
                { m=>m.ID,true }
            }, filter);
            List<ChosenSelectAjaxModel> data = new List<ChosenSelectAjaxModel>();
            if (list != null)
            {
                foreach (var li in list)
                {
                    // Selected when any posted item's value equals this tag's ID text, so a posted
                    // value "15" marks tag 15.
                    data.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = li.Title,
                        selected = selected.FirstOrDefault(m => m.value == (li.ID.ToString() ?? "")) != null,
                        disabled = false
                    });
                }
            }
            // pageSize holds the page count rounded up: total 41 with limit 20 gives 2 + 1 = 3.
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
            // True when the number of tags whose ID is in the list equals the number of parsed
            // IDs. With "3,9" where only tag 3 exists, 1 is not 2, so the result is false.
            return ArticleTagManager.GetCount(m => idlist.Contains(m.ID)) == idlist.Count;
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
            // Exactly one tag must carry this ID.
            return ArticleTagManager.GetCount(m => m.ID == ID) == 1;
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
                // Empty input returns null rather than an empty list.
                return null;
            }
            var idlist = SetHelper.GetLongList(IdList, ',');
            // Tags are found by ID alone, and missing IDs simply drop out of the result.
            System.Linq.Expressions.Expression<Func<ArticleTag, bool>> filter = li => idlist.Contains(li.ID);
            IList<ArticleTag> list = ArticleTagManager.GetAllList(0, filter, new System.Collections.Generic.Dictionary<System.Linq.Expressions.Expression<Func<ArticleTag, object>>, bool>
            {
                { m=>m.IsTop,true },
                { m=>m.SortTime,true },
                { m=>m.ID,true }
            });
            List<ChosenSelectAjaxModel> data = new List<ChosenSelectAjaxModel>();
            if (list != null)
            {
                foreach (var li in list)
                {
                    // Every returned tag is marked selected because it comes from the stored ID
                    // list.
                    data.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = li.Title,
                        selected = true,
                        disabled = false
                    });
                }
            }
            return data;
        } 
        #endregion
    }
}
