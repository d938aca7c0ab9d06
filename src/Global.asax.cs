/*
 * Runs site startup and shutdown. Start creates tables and seed data, registers Web API routes
 * before MVC routes, then instantiates every IGlobalRegister found by reflection and calls its
 * start hook. End calls the end hooks on the same instances. Application_Error renders the MVC 404
 * page in place for requests that have a session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Routing;
using Lanravia.BLL;
using Lanravia.MySystemData;

namespace Lanravia
{
    /// <summary>
    /// 网站启动与结束
    /// </summary>
    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// 各模块的全局注册
        /// </summary>
        private static IList<IGlobalRegister> globalRegisters = new List<IGlobalRegister>();

        protected void Application_Start(object sender, EventArgs e)
        {
            // 建表、初始数据
            MySystemDataServiceInit.CreateTables();
            PermissionsAdminManager.Seed();
            SeedData.Load();
            // Web API 路由在 MVC 路由（最后是 {*catchall}）之前注册，api/ 才能到达 Web API
            GlobalConfiguration.Configure(WebApiConfig.Register);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
            // Each implementation needs a public parameterless constructor. The instances are kept
            // so Application_End reaches the same objects, and an exception in one start hook
            // stops the hooks after it.
            globalRegisters = AssemblyHelper.GetItemClassTypes(typeof(IGlobalRegister)).Select(t => (IGlobalRegister)Activator.CreateInstance(t)).ToList();
            foreach (var item in globalRegisters)
            {
                item.Application_Start(sender, e);
            }
        }

        // 找不到控制器或方法（HttpException 404）时就地以 404 页应答：Mono 的 customErrors 只会 302 转向（无会话的请求仍由它转向，404 页的 PageError 要用会话）
        protected void Application_Error(object sender, EventArgs e)
        {
            // Every other error, including a 404 on a request without a session, is left for
            // customErrors.
            if (Context.Session == null || (Server.GetLastError() as HttpException)?.GetHttpCode() != 404) return;
            // The error and any partial output are cleared first, so only the 404 page is written.
            Server.ClearError();
            Response.Clear();
            // Route values are built by hand so ErrorController runs NotFound directly.
            var routeData = new RouteData();
            routeData.Values["controller"] = "Error";
            routeData.Values["action"] = nameof(ErrorController.NotFound);
            ((System.Web.Mvc.IController)new ErrorController()).Execute(new RequestContext(new HttpContextWrapper(Context), routeData));
        }

        protected void Application_End(object sender, EventArgs e)
        {
            foreach (var item in globalRegisters)
            {
                item.Application_End(sender, e);
            }
        }
    }
}
