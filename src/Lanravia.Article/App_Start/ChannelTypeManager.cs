/*
 * Handles channel and article routing and the article picker endpoint. ChannelTypeManager maps
 * link-target enum values to display names. Its RegisterRoutes registers a route for every channel
 * tied to a channel type, then one for every article with a custom URL.
 * ArticleRouteSelectAjaxController serves an AJAX drop-down of articles. It pages through articles
 * filtered by keyword and by the channel type id taken from the route, and it checks that
 * submitted article id lists exist. It also rebuilds the already-selected entries for display.
 */
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Lanravia
{
    public class ChannelTypeManager
    {
        /// <summary>
        /// 获取表前缀
        /// </summary>
        /// <returns></returns>
        public static string Prefix()
        {
            return "";
        }

        /// <summary>
        /// 获取实际表
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public static string GetTable(string table)
        {
            // Appends whatever Prefix returns and lower-cases the whole result, so a mixed-case
            // input such as "Article" always comes out lower-case.
            return (table + Prefix()).ToLower();
        }

        /// <summary>
        /// 根据站点获取栏目类型字典
        /// </summary>
        /// <param name="webId"></param>
        /// <returns></returns>
        public static Dictionary<string, string> GetWebInfoChannelTypeList(long webId)
        {
            return WebInfoChannelTypeManager.GetWebInfoChannelTypeList(webId, true);
        }

        /// <summary>
        /// 获取全部打开方式
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetTargetList()
        {
            // Keys are the enum member names (for example "_self"). Each call builds a fresh
            // dictionary, and the four members are distinct, so Add never meets a duplicate.
            var dic = new Dictionary<string, string>();
            dic.Add(Target._self.ToString(), "同框架");
            dic.Add(Target._parent.ToString(), "父框架");
            dic.Add(Target._blank.ToString(), "新窗口");
            dic.Add(Target._top.ToString(), "整个窗口");
            return dic;
        }

        /// <summary>
        /// 获取打开方式
        /// </summary>
        /// <returns></returns>
        public static string GetTargetName(Target c)
        {
            // Falls back to the raw enum name for any Target member not in the list. The list is
            // rebuilt for the lookup and again for the read.
            if (GetTargetList().ContainsKey(c.ToString()))
            {
                return GetTargetList()[c.ToString()];
            }
            return c.ToString();
        }

        /// <summary>
        /// 更新栏目路由
        /// </summary>
        /// <param name="routes"></param>
        public static void RegisterRoutes(System.Web.Routing.RouteCollection routes)
        {
            // Channels whose WebInfoChannelTypeId is zero or less get no route. The others pass
            // their site, id, channel-type record, URL templates and IsPage flag to the route
            // helper.
            var channelList = ChannelManager.GetAllChildList(0, 0, null, false, true);

            if (channelList != null)
            {
                foreach (var li in channelList)
                {
                    if (li.WebInfoChannelTypeId > 0)
                    {
                        Web.RouteConfigHelper.RouteUpdate(li.WebInfoId, li.ID,
                            WebInfoChannelTypeManager.GetModelbyCacheId(li.WebInfoChannelTypeId),
                            li.Url, li.ChildUrl, li.IsPage);
                    }
                }
            }
            // The query keeps articles whose customUrl is not the empty literal. The check below
            // also skips values that are null or whitespace only.
            var customUrlArticles = ArticleManager.GetAllList(0, m => m.customUrl != "");
            if (customUrlArticles != null)
            {
                foreach (var li in customUrlArticles)
                {
                    if (!string.IsNullOrWhiteSpace(li.customUrl))
                    {
                        var channel = ChannelManager.GetModelbyCacheId(li.channelId);
                        // An article whose channel is not in the cache gets no route. Otherwise
                        // the route is keyed by that channel's site and type, plus the article id
                        // and its custom URL.
                        if (channel != null)
                        {
                            Web.RouteConfigHelper.RouteUpdate(channel.WebInfoId, channel.ID,
                            WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId),
                            li.ID, li.customUrl);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// API路由
        /// </summary>
        /// <param name="routes"></param>
        public static void RegisterApiRoutes(System.Web.Http.HttpRouteCollection routes)
        {

        }
    }


    /// <summary>
    /// 文章路由。
    /// </summary>
    public class ArticleRouteSelectAjaxController : Lanravia.IChosenSelectAjaxHelper
    {
        /// <summary>
        /// 重写Api地址
        /// </summary>
        /// <returns></returns>
        
        public override string GetApiUrl()
        {
            // WebInfoSysPath comes from the current request's Items. When it is absent, the
            // null-conditional yields null, which concatenates as nothing, giving
            // "/selectapi/ArticleSelectAjax?" followed by ApiParams.
            return "/selectapi/" + HttpContext.Current.Items["WebInfoSysPath"]?.ToString() + "ArticleSelectAjax?" + ApiParams;
        }
        /// <summary>
        /// 重写Api路由
        /// </summary>
        /// <returns></returns>

        public override KeyValuePair<string, string> GetRegUrl()
        {
            // The {SysPath} segment matches the prefix that GetApiUrl inserts.
            // {webInfoChannelTypeId} becomes the route value that GetChosenSelectAjaxList reads to
            // filter by channel type.
            return new KeyValuePair<string, string>("selectapi/{SysPath}ArticleSelectAjax/{webInfoChannelTypeId}", "ArticleSelectAjax");
        }
        /// <summary>
        /// 获取下拉菜单列表。
        /// </summary>
        /// <param name="webId">站点Id</param>
        /// <param name="keyWord">搜索关键字</param>
        /// <param name="selected">已选Id</param>
        /// <param name="page">当前页数</param>
        /// <param name="limit">页面大小</param>
        /// <returns>返回值</returns>
        [System.Web.Http.HttpGet]
        [ApiAdminValidate("", false)]
        [System.ComponentModel.Description("获取文章列表")]
        public override ResultModel GetChosenSelectAjaxList(long webId, string keyWord = "", IList<ChosenSelectAjaxModel> selected = null, int page = 1, int limit = 10)
        {
            ResultModel result = new ResultModel("ArticleSelectAjax");
            // Arguments are normalised before querying. For example, page -3 becomes 1, and limit
            // 0 or 100 becomes 10, so limit is always between 1 and 50. A null keyword or
            // selection list becomes empty so later code needs no null checks.
            if (page <= 0) { page = 1; }
            if (limit <= 0 || limit > 50) { limit = 10; }
            if (string.IsNullOrEmpty(keyWord)) { keyWord = ""; }
            if (selected == null) { selected = new List<ChosenSelectAjaxModel>(); }

            long writecount = 0;
            var exp = MyExtensions.True<Article>();
            if (!string.IsNullOrWhiteSpace(keyWord))
            {
                // One keyword matches the channel title, the article title or the profile. Any one
                // match keeps the article.
                exp = exp.And(li => li.Channel.Title.Contains(keyWord) || li.title.Contains(keyWord) || li.profile.Contains(keyWord));
            }
            // A missing route value becomes an empty string after the null-coalescing, so no type
            // filter is added.
            string webInfoChannelTypeId =( base.ControllerContext.RouteData.Values["webInfoChannelTypeId"]?.ToString() ?? "").Trim();
            if (!string.IsNullOrWhiteSpace(webInfoChannelTypeId))
            {
                // The id is compared as text because the route value is a string.
                exp = exp.And(li => li.Channel.WebInfoChannelTypeId + "" == webInfoChannelTypeId);
                
            }
            

            // writecount receives the total number of matching rows, not the page size. Rows are
            // ordered by isTop, then sortTime, then ID, each passed with the flag true.
            var list = ArticleManager.GetAllList(limit, page, out writecount,
                new Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>
                {
                     { m => m.isTop,true},
                    {m => m.sortTime,true},
                    {m=>m.ID,true }
                }, exp);
            List<ChosenSelectAjaxModel> resultlist = new List<ChosenSelectAjaxModel>();
            if (list != null)
            {
                foreach (var li in list)
                {
                    resultlist.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = "[" + li.Channel.Title + "]" + li.title,
                        selected = selected.FirstOrDefault(m => m.value == (li.ID.ToString() ?? "")) != null,
                        disabled = false
                    });
                }
            }
            return result.Set(true, 0, "加载成功！", new ChosenSelectAjaxResultModel
            {
                total = writecount,
                pageSize = (writecount % limit) == 0 ? (writecount / limit) : (writecount / limit) + 1,
                data = resultlist
            });
        }

        /// <summary>
        /// 验证一组Id是否有效。
        /// </summary>
        /// <param name="IdList">列表信息。</param>
        /// <returns></returns>
        public override bool HasItems(string IdList)
        {
            // An empty value counts as valid, so optional picker fields pass.
            if (string.IsNullOrEmpty(IdList))
            {
                return true;
            }
            var idlist = SetHelper.GetLongList(IdList, ',');
            // Valid only when the number of stored articles matching the parsed ids equals the
            // number of parsed ids.
            return ArticleManager.GetCount(li => idlist.Contains(li.ID)) == idlist.Count;
        }

        /// <summary>
        /// 验证一个Id是否有效。
        /// </summary>
        /// <param name="Id">Id信息。</param>
        /// <returns></returns>
        public override bool HasItem(string Id)
        {
            if (string.IsNullOrEmpty(Id))
            {
                return true;
            }
            // Text that does not parse becomes 0, and the result is true only when exactly one
            // article has the resulting id.
            long ID = SetHelper.GetLong(Id,0);
            return ArticleManager.GetCount(li => li.ID == ID) == 1;
        }

        /// <summary>
        /// 获取选中列表。
        /// </summary>
        /// <param name="IdList">列表信息。</param>
        /// <returns></returns>
        public override IList<ChosenSelectAjaxModel> GetTitleSelectedList(string IdList)
        {
            if (string.IsNullOrEmpty(IdList))
            {
                // Returns null, not an empty list, when nothing is selected, so callers must check
                // for null.
                return null;
            }
            var idlist = SetHelper.GetLongList(IdList, ',');
            var list= ArticleManager.GetAllList(0,m=>idlist.Contains(m.ID),new Dictionary<System.Linq.Expressions.Expression<Func<Article, object>>, bool>
                {
                     { m => m.isTop,true},
                    {m => m.sortTime,true},
                    {m=>m.ID,true }
                });
            List<ChosenSelectAjaxModel> resultlist = new List<ChosenSelectAjaxModel>();
            if (list != null)
            {
                foreach (var li in list)
                {
                    resultlist.Add(new ChosenSelectAjaxModel
                    {
                        value = li.ID.ToString(),
                        name = "[" + li.Channel.Title + "]" + li.title,
                        selected = true,
                        disabled = false
                    });
                }
            }
            return resultlist;
        }
    }
}
