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
            globalRegisters = AssemblyHelper.GetItemClassTypes(typeof(IGlobalRegister)).Select(t => (IGlobalRegister)Activator.CreateInstance(t)).ToList();
            foreach (var item in globalRegisters)
            {
                item.Application_Start(sender, e);
            }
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
