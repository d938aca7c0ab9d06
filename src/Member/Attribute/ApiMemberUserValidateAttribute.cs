/*
 * A Web API action filter that can pick the current site from the route before the action runs,
 * and can refuse requests without a logged-in member. A refusal is sent as a failed ResultModel
 * with code 401 inside an HTTP 200 response, carrying the configured login URL.
 */
using System.Net;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Lanravia.BLL;

namespace Lanravia.Models
{
    /// <summary>
    /// 前台会员接口:需要登录时,无有效访问令牌(或会员被禁用)返回失败的ResultModel(errorCode 401)
    /// </summary>
    public class ApiMemberUserValidateAttribute : ActionFilterAttribute
    {
        /// <param name="isCheckWebInfo">按路由设置当前站点</param>
        /// <param name="isCheckLogin">必须登录</param>
        public ApiMemberUserValidateAttribute(bool isCheckWebInfo, bool isCheckLogin)
        {
            IsCheckWebInfo = isCheckWebInfo;
            IsCheckLogin = isCheckLogin;
        }

        public bool IsCheckWebInfo { get; private set; }
        public bool IsCheckLogin { get; private set; }

        public override void OnActionExecuting(HttpActionContext actionContext)
        {
            if (IsCheckWebInfo)
            {
                // The site is set from route values and action arguments before the login check
                // runs.
                PageValidateAttribute.SetWebInfo(PageValidateAttribute.GetWebId(actionContext.ControllerContext.RouteData.Values, actionContext.ActionArguments));
            }
            // When IsCheckLogin is false, requests without a member pass through unchanged.
            if (IsCheckLogin && MemberUsersManager.GetLoginMember() == null)
            {
                ResultModel result = new ResultModel(actionContext.ActionDescriptor.ActionName).Set(false, 401, "请先登录", UserConfigHelper.LoginUrl);
                // Setting Response in OnActionExecuting short-circuits the pipeline, so the action
                // itself does not run.
                actionContext.Response = actionContext.Request.CreateResponse(HttpStatusCode.OK, result);
            }
        }
    }
}
