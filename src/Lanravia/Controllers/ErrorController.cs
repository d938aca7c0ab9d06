using Lanravia;
using Lanravia.Models;
using System.ComponentModel;
using System.Web.Mvc;

namespace Lanravia
{
    /// <summary>
    /// 错误页面
    /// </summary>
    public class ErrorController : Controller
    {
        #region 错误页
        /// <summary>
        /// 错误页
        /// </summary>
        /// <returns></returns>
        // 500 Internal_Server_Error-内部服务器错误
        [Description("错误页")]
        [PageError]
        public ActionResult InternalServerError()
        {
            /// <summary>
            /// 获取响应状态行
            /// </summary>
            Response.Status = "500 Internal Server Error";
            /// <summary>
            /// 获取或设置返回客户端的 HTTP 状态代码
            /// </summary>
            Response.StatusCode = 500;
            // The status is set before the view, so the page renders with a 500 code.
            return View("~/Views/Shared/Error.cshtml");
        }
        #endregion

        #region 错误页（404 Not found）
        /// <summary>
        /// 错误页（404 Not found）
        /// </summary>
        /// <returns></returns>
        // 404 Not found-未找到
        [Description("404错误页")]
        [PageError]
        public ActionResult NotFound()
        {
            /// <summary>
            /// 获取响应状态行
            /// </summary>
            Response.Status = "404 Not Found";

            /// <summary>
            /// 获取或设置返回客户端的 HTTP 状态代码
            /// </summary>
            Response.StatusCode = 404;
            // Also reached through the catch-all route in RouteConfig. The 404 code is set before
            // the view renders.
            return View("~/Views/Shared/404.cshtml");
        }
        #endregion
    }
}
