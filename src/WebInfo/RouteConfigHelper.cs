/*
 * Maintains front-end MVC routes for channel and article custom URLs in the global RouteTable
 * while the site runs. Each added route carries data tokens with the site, channel and article
 * ids, and RemoveRoutes finds routes by those tokens. Article id 0 marks channel-level routes.
 * Both RouteUpdate overloads first remove the old tagged routes, then turn the URL into a
 * site-relative path. New routes are inserted under the write lock ahead of the 404 catch-all, so
 * they are tried before it.
 */
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;

namespace Lanravia.Web
{
    /// <summary>
    /// 栏目、信息自定义地址的前台路由(运行时增删 RouteTable.Routes，插在404兜底路由之前)
    /// </summary>
    public static class RouteConfigHelper
    {
        /// <summary>
        /// Token keys stamped on every route added here; Is compares them as long values.
        /// </summary>
        private const string KeyWebId = "Lanravia_WebId";
        private const string KeyChannelId = "Lanravia_ChannelId";
        private const string KeyArticleId = "Lanravia_ArticleId";

        /// <summary>
        /// 更新栏目路由：栏目地址→类型的方法；分页地址{地址}-{页码}.html；详情地址(含{articleId})→方法+Detail
        /// </summary>
        public static void RouteUpdate(long webId, long channelId, WebInfoChannelType typeInfo, string url, string childUrl, bool isPage)
        {
            // Removes only routes tagged with article id 0, that is this channel's list, paging
            // and detail routes. Article custom-URL routes are left in place.
            RemoveRoutes(webId, channelId, 0);
            var web = WebInfoManager.GetModelbyCacheId(webId);
            // If the site, type, controller name or URL is missing, the channel ends with no
            // routes after the removal above.
            if (web == null || typeInfo == null || string.IsNullOrWhiteSpace(typeInfo.ControllerName) || string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            // The {channelId} placeholder is filled in before the path is resolved, so the route
            // template holds the literal id.
            var path = GetRoutePath(web, url.Replace("{channelId}", channelId.ToString()));
            if (path == null)
            {
                return;
            }
            AddRoute(web, channelId, 0, path, typeInfo.ControllerName, typeInfo.ActionName);
            if (isPage)
            {
                int dot = path.LastIndexOf('.');
                // If the last dot comes after the last slash, the page number goes before the
                // extension: "news/list.html" becomes "news/list-{pageIndex}.html". Otherwise it
                // is appended as a segment: "news/" becomes "news/{pageIndex}".
                var pagePath = dot > path.LastIndexOf('/') ? path.Substring(0, dot) + "-{pageIndex}" + path.Substring(dot) : path.TrimEnd('/') + "/{pageIndex}";
                AddRoute(web, channelId, 0, pagePath, typeInfo.ControllerName, typeInfo.ActionName);
            }
            var childPath = GetRoutePath(web, (childUrl ?? "").Replace("{channelId}", channelId.ToString()));
            // A detail route is added only when the child URL contains {articleId}, which the
            // route binds; its action is the type's action with "Detail" appended.
            if (childPath != null && childPath.Contains("{articleId}"))
            {
                AddRoute(web, channelId, 0, childPath, typeInfo.ControllerName, typeInfo.ActionName + "Detail");
            }
        }

        /// <summary>
        /// 更新信息自定义地址路由(→类型的方法+Detail)
        /// </summary>
        public static void RouteUpdate(long webId, long channelId, WebInfoChannelType typeInfo, long articleId, string customUrl)
        {
            // Removes only routes tagged with this article id, so the channel's own routes stay.
            RemoveRoutes(webId, channelId, articleId);
            var web = WebInfoManager.GetModelbyCacheId(webId);
            // Null when the site or type is missing or when the URL cannot serve as a local route
            // path.
            var path = web == null || typeInfo == null ? null : GetRoutePath(web, customUrl);
            if (path != null && !string.IsNullOrWhiteSpace(typeInfo.ControllerName))
            {
                AddRoute(web, channelId, articleId, path, typeInfo.ControllerName, typeInfo.ActionName + "Detail");
            }
        }

        /// <summary>
        /// 删除栏目的全部路由(含其信息的自定义地址)
        /// </summary>
        public static void RemoveRoutes(long webId, long channelId)
        {
            // Matches on site and channel only, so routes with any article id are removed as well.
            Remove(r => Is(r, KeyWebId, webId) && Is(r, KeyChannelId, channelId));
        }

        /// <summary>
        /// 删除信息的自定义地址路由
        /// </summary>
        public static void RemoveRoutes(long webId, long channelId, long articleId)
        {
            Remove(r => Is(r, KeyWebId, webId) && Is(r, KeyChannelId, channelId) && Is(r, KeyArticleId, articleId));
        }

        /// <summary>
        /// 站点下的路由地址(不以/开头)；外部地址、含?#或空时为null
        /// </summary>
        private static string GetRoutePath(WebInfo web, string url)
        {
            // The URL is resolved through CommonMvc.GetWebUrl for the site. The result is kept
            // only when it starts with exactly one slash and has no query or fragment, e.g.
            // "/news/list.html" becomes "news/list.html", while "//x/y" or "/a?b=1" give null.
            var path = CommonMvc.GetWebUrl(web, "", url?.Trim());
            if (string.IsNullOrWhiteSpace(url) || !path.StartsWith("/") || path.StartsWith("//") || path.IndexOfAny(new[] { '?', '#' }) > -1)
            {
                return null;
            }
            return path.TrimStart('/');
        }

        private static bool Is(RouteBase route, string key, long value)
        {
            // Only Route instances whose token under the key is a long equal to the value match;
            // other RouteBase types and untagged routes never do.
            return route is Route r && r.DataTokens != null && r.DataTokens[key] is long v && v == value;
        }

        private static void Remove(System.Func<RouteBase, bool> match)
        {
            var routes = RouteTable.Routes;
            // The write lock keeps request threads from reading the route table while it changes.
            using (routes.GetWriteLock())
            {
                // Matches are copied to a list first, because the collection cannot be modified
                // while it is being enumerated.
                foreach (var r in routes.Where(match).ToList())
                {
                    routes.Remove(r);
                }
            }
        }

        private static void AddRoute(WebInfo web, long channelId, long articleId, string path, string controller, string action)
        {
            // webId为数据站点(克隆站点用源站点的数据)，realWebId为当前站点
            var defaults = new RouteValueDictionary(new { controller, action, webId = WebInfoManager.GetRealDataWebId(web.ID), realWebId = web.ID, channelId, articleId, pageIndex = 0 });
            // Constraints are set only for placeholders the template contains, so {articleId} and
            // {pageIndex} match digits only; a non-numeric segment falls through to later routes.
            var constraints = new RouteValueDictionary();
            if (path.Contains("{articleId}")) constraints["articleId"] = @"\d+";
            if (path.Contains("{pageIndex}")) constraints["pageIndex"] = @"\d+";
            // Tokens hold web.ID, the current site, not the data site id, so RemoveRoutes must be
            // called with the same site id that was passed to RouteUpdate.
            var tokens = new RouteValueDictionary { { KeyWebId, web.ID }, { KeyChannelId, channelId }, { KeyArticleId, articleId } };
            var route = new Route(path, defaults, constraints, tokens, new MvcRouteHandler());
            var routes = RouteTable.Routes;
            using (routes.GetWriteLock())
            {
                // 放在兜底路由(404NotFoundAll)之前；启动注册时兜底路由尚未加入则追加到末尾
                var catchAll = routes["404NotFoundAll"];
                // routes[name] returns null when no route has that name, leaving index -1 and the
                // route appended at the end.
                int index = catchAll == null ? -1 : routes.IndexOf(catchAll);
                if (index < 0)
                {
                    routes.Add(route);
                }
                else
                {
                    routes.Insert(index, route);
                }
            }
        }
    }
}
