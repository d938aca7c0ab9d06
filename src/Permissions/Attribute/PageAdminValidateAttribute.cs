/*
 * MVC page filter for back-office pages: after the base filter sets the current site, it
 * optionally returns 404 for an unknown site, then checks the administrator's permission key. Any
 * failure, whether not logged in or lacking the key, redirects to the site's login page with the
 * current address as backUrl.
 */
using System.Web.Mvc;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台页面:仅已登录且拥有权限键的管理员可访问,否则转到登录页
    /// </summary>
    public class PageAdminValidateAttribute : PageValidateAttribute
    {
        /// <param name="checkKey">权限键</param>
        /// <param name="isCheckWebInfo">站点不存在时返回404</param>
        /// <param name="isCheckWebInfoChannelType">按频道类型区分权限键</param>
        public PageAdminValidateAttribute(string checkKey, bool isCheckWebInfo, bool isCheckWebInfoChannelType)
        {
            CheckKey = checkKey;
            IsCheckWebInfo = isCheckWebInfo;
            IsCheckWebInfoChannelType = isCheckWebInfoChannelType;
        }

        public string CheckKey { get; private set; }
        public bool IsCheckWebInfo { get; private set; }
        public bool IsCheckWebInfoChannelType { get; private set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Runs the base filter first so the site is already stored in HttpContext.Items when
            // the checks below run.
            base.OnActionExecuting(filterContext);
            long webId = GetWebId(filterContext.RouteData.Values, filterContext.ActionParameters);
            // The site check runs before the login check, so an unknown site gives 404 even to a
            // logged-in administrator.
            if (IsCheckWebInfo && WebInfoManager.GetModelbyCacheId(webId) == null)
            {
                filterContext.Result = new HttpNotFoundResult();
                return;
            }
            long webInfoChannelTypeId = GetWebInfoChannelTypeId(filterContext.RouteData.Values, filterContext.ActionParameters);
            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>()?.UserModel;
            // Both 401 and 403 from CheckMenus take the same redirect; a logged-in administrator
            // without the key also lands on the login page.
            if (!AdminHelper.CheckMenus(admin, AdminHelper.GetCheckKey(CheckKey, IsCheckWebInfoChannelType, webInfoChannelTypeId)).success)
            {
                // For RawUrl "/admin/list?page=2" the target is the login URL plus "?backUrl=" and
                // the URL-encoded "/admin/list?page=2"; LoginPost only follows it back if it is a
                // local URL.
                filterContext.Result = new RedirectResult(AdminHelper.GetLoginUrl(webId) + "?backUrl=" + EncodingHelper.UrlEncode(filterContext.HttpContext.Request.RawUrl));
            }
        }
    }
}
