/*
 * Records one visit row per MVC action. OnActionExecuting builds the log entry from the request
 * and parks it in HttpContext.Items; OnResultExecuting adds the response status code and inserts
 * it. Both hooks must run on the same request for a row to be written.
 */
using System;
using System.Web.Mvc;
using Lanravia.DAL;

namespace Lanravia.Models
{
    /// <summary>
    /// 访问统计:记录页面访问(地址、来源、IP、会话、状态码)
    /// </summary>
    public class PageAnalyticsAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// Shared Items key that carries the half-built log entry from the action hook to the
        /// result hook.
        /// </summary>
        private const string ItemKey = "PageAnalytics_PageVisitLog";

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            var request = filterContext.HttpContext.Request;
            // StatusCode is left unset here because the response status is only known once the
            // action has produced its result.
            filterContext.HttpContext.Items[ItemKey] = new PageVisitLog()
            {
                WebInfoId = PageValidateAttribute.GetWebId(filterContext.RouteData.Values, filterContext.ActionParameters),
                Url = request.Url?.ToString() ?? "",
                UrlReferrer = request.UrlReferrer?.ToString() ?? "",
                UserAgent = request.UserAgent ?? "",
                SessionId = filterContext.HttpContext.Session?.SessionID ?? "",
                AddTime = TimeHelper.Now,
                AddIp = IPUrlHelper.GetIP(),
            };
        }

        public override void OnResultExecuting(ResultExecutingContext filterContext)
        {
            // If the action hook did not run for this request, nothing is stored under the key and
            // no row is written.
            if (filterContext.HttpContext.Items[ItemKey] is PageVisitLog model)
            {
                // The status is read before the result executes, so a status changed during result
                // execution is not recorded.
                model.StatusCode = filterContext.HttpContext.Response.StatusCode;
                try
                {
                    PageVisitLogServices.Insert(model);
                }
                catch (Exception)
                {
                    //统计失败不影响页面(错误页在数据库不可用时也要显示)
                }
            }
        }
    }
}
