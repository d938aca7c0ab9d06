/*
 * Action filter that runs the base page-analytics hooks only when the cached config's
 * LogIllegalAccess flag is on, and on every action checks the session ID against the firewall,
 * answering 503 when that check fails.
 */
using System.Web.Mvc;
using System.Web.Mvc.Filters;

namespace Lanravia.Models
{
    public class PageErrorAttribute : PageAnalyticsAttribute
    {
        public PageErrorAttribute()
            : base()
        {
            
        }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (VisitAnalyticsConfigManager.GetConfigByCache().LogIllegalAccess)
            {
                base.OnActionExecuting(filterContext);
            }
            if (!BLL.PageClientIdSecurityManager.CheckFireWall(filterContext.HttpContext?.Session.SessionID))
            {
                // Setting Result here stops the action from running.
                filterContext.Result = new HttpStatusCodeResult(503);
            }
            
        }

        public override void OnResultExecuting(ResultExecutingContext context)
        {
            if (VisitAnalyticsConfigManager.GetConfigByCache().LogIllegalAccess)
            {
                base.OnResultExecuting(context);
            }
        }
    }
}
