/*
 * Establishes the current site for MVC pages and offers the shared helpers other filters and
 * controllers use to read it. The site ID comes from the webId action parameter, falling back to
 * the siteRootID route value, and is stored with the site's system path in HttpContext.Items.
 * SetRouteWebId copies siteRootID into webId early in the pipeline so actions can bind a webId
 * parameter.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Lanravia.Models
{
    /// <summary>
    /// 页面站点上下文:按动作参数webId(后台路由为siteRootID)设置当前站点
    /// </summary>
    public class PageValidateAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Runs before every decorated action, so the site values are set even for actions that
            // never read them.
            SetWebInfo(GetWebId(filterContext.RouteData.Values, filterContext.ActionParameters));
        }

        /// <summary>
        /// 设置当前请求的站点(HttpContext.Items:WebInfoId、WebInfoSysPath)
        /// </summary>
        public static void SetWebInfo(long webInfoId)
        {
            var context = HttpContext.Current;
            if (context == null)
            {
                // Outside an HTTP request there are no Items to write, so nothing is stored.
                return;
            }
            context.Items["WebInfoId"] = webInfoId;
            // An unknown site still stores its ID, with an empty SysPath.
            context.Items["WebInfoSysPath"] = WebInfoManager.GetModelbyCacheId(webInfoId)?.SysPath ?? "";
        }

        /// <summary>
        /// 后台路由只带siteRootID,而动作参数为webId:在选择动作、绑定参数之前转交
        /// </summary>
        public static void SetRouteWebId(IDictionary<string, object> routeValues)
        {
            // An existing webId is never overwritten; only routes carrying siteRootID alone get
            // the copy, e.g. {siteRootID: "3"} gains webId "3".
            if (routeValues.ContainsKey("siteRootID") && !routeValues.ContainsKey("webId"))
            {
                routeValues["webId"] = routeValues["siteRootID"];
            }
        }

        /// <summary>
        /// 当前站点:动作参数webId,否则路由siteRootID
        /// </summary>
        public static long GetWebId(IDictionary<string, object> routeValues, IDictionary<string, object> actionParameters)
        {
            long webId = GetLong(actionParameters, "webId");
            // A missing, zero or negative webId parameter falls back to siteRootID; if both are
            // absent the result is 0.
            return webId > 0 ? webId : GetLong(routeValues, "siteRootID");
        }

        /// <summary>
        /// 动作参数或路由中的频道类型
        /// </summary>
        public static long GetWebInfoChannelTypeId(IDictionary<string, object> routeValues, IDictionary<string, object> actionParameters)
        {
            long id = GetLong(actionParameters, "webInfoChannelTypeId");
            // Same fallback as GetWebId, but the same key is looked up in both dictionaries.
            return id > 0 ? id : GetLong(routeValues, "webInfoChannelTypeId");
        }

        private static long GetLong(IDictionary<string, object> values, string key)
        {
            // A null dictionary, missing key or null value gives 0; otherwise the value's string
            // form goes through SetHelper.GetLong with 0 as the fallback argument.
            return values != null && values.TryGetValue(key, out object value) ? SetHelper.GetLong(value?.ToString(), 0) : 0;
        }
    }
}
