/*
 * Base for back-office MVC controllers: copies the route's siteRootID to webId during Initialize,
 * before action selection and parameter binding, so actions can bind a webId parameter.
 */
using System.Web.Mvc;
using System.Web.Routing;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 后台页面控制器基类
    /// </summary>
    public abstract class ManagerDefaultController : Controller
    {
        /// <summary>
        /// 后台路由的siteRootID转交给动作参数webId
        /// </summary>
        protected override void Initialize(RequestContext requestContext)
        {
            // Placed before base.Initialize, so the route values already contain webId when the
            // rest of the pipeline reads them.
            PageValidateAttribute.SetRouteWebId(requestContext.RouteData.Values);
            base.Initialize(requestContext);
        }
    }
}
