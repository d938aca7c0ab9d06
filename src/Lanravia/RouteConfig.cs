/*
 * Registers MVC routes in match order: ignored .axd handlers, attribute routes, an editor template
 * route, per-site front and manager routes built from the site records, channel-type routes,
 * handler and error pages, and finally a catch-all. Routes are tried in the order they are added,
 * so each specific route must stay ahead of the catch-all.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Lanravia
{
    public class RouteConfig
    {
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            /// <summary>
            /// 支持MVC5的特性路由
            /// </summary>
            routes.MapMvcAttributeRoutes();
            routes.MapRoute(
                name: "Manager_KindTemplate_Default",
                url: Common.ScriptPath + "js/kindeditor/plugins/template/html/kindtemplate/Template_{id:long}.html",
                defaults: new { controller = "Manager", action = "KindTemplateShow", id = UrlParameter.Optional }
            );
            // Sites are read once here, and each one can add a front route and a manager route.
            var siteInfoList = WebInfoManager.GetAllList(0, null, m => m.ID, false);
            if (siteInfoList != null)
            {
                foreach (var item in siteInfoList)
                {
                    if (!string.IsNullOrWhiteSpace(item.WebPath))
                    {
                        // Matches the exact WebPath URL and redirects it: for WebPath "en/" the
                        // target is /en/index.html. A cloned site passes the site it copies as
                        // webInfoID, while siteRootID keeps its own ID.
                        routes.MapRoute(
                            name: "Manager_" + item.ID + "_Default",
                            url: item.WebPath??"",
                            defaults: new
                            {
                                webInfoID = item.CopyWebType == Enum.CopyWebType.CloneSite ? item.CopyWebInfoId : item.ID,
                                siteRootID = item.ID,
                                controller = "Web",
                                action = "RedirectUrl",
                                url = "/" + item.WebPath + "index.html",
                            }
                        );
                    }
                    if (!string.IsNullOrWhiteSpace(item.SysPath))
                    {
                        // A bare SysPath URL lands on Manager/Login. With SysPath "admin/",
                        // admin/Article/List/3 carries webInfoChannelTypeId 3.
                        routes.MapRoute(
                            name: "Manager_" + item.ID,
                            url: item.SysPath + "{controller}/{action}/{webInfoChannelTypeId}",
                            defaults: new
                            {
                                siteRootID = item.ID,
                                controller = "Manager",
                                action = "Login",
                                webInfoChannelTypeId = UrlParameter.Optional
                            }
                        );
                    }
                }
            }
            // These routes go to RouteTable.Routes rather than the routes argument, and they sit
            // after the per-site routes.
            ChannelTypeManager.RegisterRoutes(RouteTable.Routes);
            routes.MapRoute(
                name: "ValidateCode",
                url: "Handler/ValidateCode",
                defaults: new { controller = "Public", action = "ValidateCode", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "YzCode",
                url: "Handler/YzCode",
                defaults: new { controller = "Public", action = "YzCode", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "Error",
                url: "error/error"+ ".html",
                defaults: new { controller = "Error", action = nameof(ErrorController.InternalServerError), id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "404NotFound",
                url: "error/404" + ".html",
                defaults: new { controller = "Error", action = nameof(ErrorController.NotFound), id = UrlParameter.Optional }
            );
            // Any URL left unmatched reaches Error/NotFound, so a route added after this line
            // would never be reached.
            routes.MapRoute("404NotFoundAll", "{*catchall}", new
            {
                controller = "Error",
                action = "NotFound"
            });
        }
    }
}
