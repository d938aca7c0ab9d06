/*
 * Web API action filter that checks the logged-in administrator against a permission key before
 * the action runs. It resolves the site from action arguments or route, stores it for the request,
 * builds the key (optionally suffixed with the channel type) and asks AdminHelper.CheckMenus. On
 * failure it replaces the response with the ResultModel, so the action itself never executes.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台接口:仅已登录且拥有权限键的管理员可调用,否则返回失败的ResultModel(errorCode 401未登录/403无权限)
    /// </summary>
    public class ApiAdminValidateAttribute : ActionFilterAttribute
    {
        /// <param name="checkKey">权限键,空则只需登录</param>
        /// <param name="isCheckWebInfoChannelType">按频道类型区分权限键</param>
        public ApiAdminValidateAttribute(string checkKey = "", bool isCheckWebInfoChannelType = true)
        {
            // An empty checkKey makes CheckMenus accept any active logged-in administrator.
            CheckKey = checkKey;
            IsCheckWebInfoChannelType = isCheckWebInfoChannelType;
        }

        public string CheckKey { get; private set; }
        public bool IsCheckWebInfoChannelType { get; private set; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            var routeValues = actionContext.ControllerContext.RouteData.Values;
            long webId = PageValidateAttribute.GetWebId(routeValues, actionContext.ActionArguments);
            // The site is stored in HttpContext.Items before the permission check, so it is set
            // even when the request is then rejected.
            PageValidateAttribute.SetWebInfo(webId);
            long webInfoChannelTypeId = PageValidateAttribute.GetWebInfoChannelTypeId(routeValues, actionContext.ActionArguments);
            var admin = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>()?.UserModel;
            // With channel-type keys on and id 5, a key "ArticleList" is checked as
            // "articlelist_5"; with id 0 the key is checked unchanged.
            ResultModel result = AdminHelper.CheckMenus(admin, AdminHelper.GetCheckKey(CheckKey, IsCheckWebInfoChannelType, webInfoChannelTypeId));
            if (!result.success)
            {
                result.command = actionContext.ActionDescriptor.ActionName;
                if (result.errorCode == 401)
                {
                    // Only the not-logged-in case (401) gets the login address in content; a 403
                    // result carries just the message.
                    result.content = AdminHelper.GetLoginUrl(webId);
                }
                // The failure is sent with HTTP 200, so clients must read success and errorCode in
                // the body rather than the status code.
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.OK, result);
            }
        }
    }
}
