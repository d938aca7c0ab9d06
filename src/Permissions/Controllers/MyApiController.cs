/*
 * Base for Web API controllers: copies the route's siteRootID to webId at the start of
 * ExecuteAsync, before action selection and parameter binding, mirroring ManagerDefaultController
 * for MVC.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 后台/前台接口控制器基类
    /// </summary>
    public abstract class MyApiController : ApiController
    {
        /// <summary>
        /// 后台路由的siteRootID转交给动作参数webId(须在选择动作之前)
        /// </summary>
        public override Task<HttpResponseMessage> ExecuteAsync(HttpControllerContext controllerContext, CancellationToken cancellationToken)
        {
            // Must run before base.ExecuteAsync, because action selection and binding happen
            // inside that call.
            PageValidateAttribute.SetRouteWebId(controllerContext.RouteData.Values);
            return base.ExecuteAsync(controllerContext, cancellationToken);
        }
    }
}
