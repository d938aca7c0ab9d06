/*
 * Configures Web API formatting and routing at startup. It sets JSON serialization options and
 * query-string media type mappings, then maps attribute routes. It reads every site record and,
 * for each site with a SysPath, registers a general API route plus one route per concrete
 * IChosenSelectAjaxHelper and ISkuTableVueHelper subclass that AssemblyHelper finds. Channel-type
 * API routes follow the per-site ones, and the exception filter is added last.
 */
using System.Web.Http;
using Lanravia.BLL;
using System;
using System.Net.Http.Formatting;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using Lanravia.Models;

namespace Lanravia
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            // Web API 路由
            // 移除xml数据格式
            GlobalConfiguration.Configuration.Formatters.XmlFormatter.SupportedMediaTypes.Clear();
            /// <summary>
            /// json序列化处理
            /// </summary>
            GlobalConfiguration.Configuration.Formatters.JsonFormatter.SerializerSettings.ContractResolver = new DefaultContractResolver() { IgnoreSerializableAttribute = true };
            /// <summary>
            /// 始终最大的问题应该json.net序列化的时候遇到了 自己或者对象中包含自己的类型，就会报self referencing loop detected错误。解决办法：
            /// </summary>
            config.Formatters.JsonFormatter.SerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            /// <summary>
            /// 加入这个判断，可以用datatype=json返回json数据
            /// </summary>
            GlobalConfiguration.Configuration.Formatters.JsonFormatter.MediaTypeMappings.Add(
            new QueryStringMapping("datatype", "json", "application/json"));

            /// <summary>
            /// 设置datatype=xml返回xml数据
            /// </summary>
            GlobalConfiguration.Configuration.Formatters.XmlFormatter.MediaTypeMappings.Add(
            new QueryStringMapping("datatype", "xml", "application/xml"));
            /// <summary>
            /// 支持WebAPI属性路由谷
            /// </summary>
            config.MapHttpAttributeRoutes();
            // Routes exist only for the sites present when this runs.
            var siteInfoList = WebInfoManager.GetAllList(0, null, m => m.ID, false);

            if (siteInfoList != null)
            {
                // Helper types are collected once, outside the site loop, but a fresh instance of
                // each is created per site just to read its route.
                var selectAjaxHelperList = AssemblyHelper.GetItemClassTypes(typeof(IChosenSelectAjaxHelper));

                var skuTableVueHelperList = AssemblyHelper.GetItemClassTypes(typeof(UIContextBase.ISkuTableVueHelper));

                foreach (var item in siteInfoList)
                {
                    // A site without a SysPath gets none of the API routes below.
                    if (!string.IsNullOrWhiteSpace(item.SysPath))
                    {
                        // With SysPath "admin/", api/admin/Article/List/5 reaches the Article
                        // controller's List action with webInfoChannelTypeId 5 and siteRootID set
                        // to the site ID. Missing segments default to ApiManager and Activate.
                        config.Routes.MapHttpRoute(
                       name: "ApiManager_" + item.ID,
                       /// <summary>
                       /// 禁用使用api，现在改为可以使用api
                       /// </summary>
                       routeTemplate: "api/" + item.SysPath + "{controller}/{action}/{webInfoChannelTypeId}",

                       defaults: new
                       {
                           siteRootID = item.ID,
                           controller = "ApiManager",
                           action = "Activate",
                           webInfoChannelTypeId = RouteParameter.Optional
                       }
                   );

                        if (selectAjaxHelperList != null)
                        {
                            foreach (var controllerType in selectAjaxHelperList)
                            {
                                // Only concrete types are instantiated. Activator.CreateInstance
                                // also needs a public parameterless constructor; otherwise it
                                // throws and registration stops.
                                if (controllerType.IsAbstract || controllerType.IsInterface)
                                {
                                    continue;
                                }
                                var runController = (IChosenSelectAjaxHelper)Activator.CreateInstance(controllerType);
                                var reg = runController.GetRegUrl();
                                // Route names must be unique in the route collection, so the name
                                // adds an MD5 of the helper's full type name to the site ID. The
                                // action is always GetChosenSelectAjaxList.
                                config.Routes.MapHttpRoute(
                                name: "ApiManager_" + item.ID + "_" + EncodingHelper.GetMd5(controllerType.FullName),
                                routeTemplate: reg.Key.Replace("{SysPath}", item.SysPath),
                                defaults: new
                                {
                                    siteRootID = item.ID,
                                    controller = reg.Value,
                                    action = "GetChosenSelectAjaxList",
                                }
                            );
                            }
                        }
                        if (skuTableVueHelperList != null)
                        {
                            foreach (var controllerType in skuTableVueHelperList)
                            {
                                if (controllerType.IsAbstract || controllerType.IsInterface)
                                {
                                    continue;
                                }
                                var runController = (UIContextBase.ISkuTableVueHelper)Activator.CreateInstance(controllerType);
                                var reg = runController.UploadUrl();
                                // UploadUrl yields a route template and an action name. A blank
                                // template registers no route.
                                if (!string.IsNullOrWhiteSpace(reg.Item1))
                                {
                                    // Here the name hashes the template, so two helpers returning
                                    // the same template would give the same name, and the
                                    // collection rejects a duplicate name. Every "Controller" is
                                    // removed from the type name, so SkuTableController becomes
                                    // SkuTable.
                                    config.Routes.MapHttpRoute(
                                   name: "ApiManager_" + item.ID + "_" + EncodingHelper.GetMd5(reg.Item1),
                                   routeTemplate: reg.Item1.Replace("{SysPath}", item.SysPath),
                                   defaults: new
                                   {
                                       siteRootID = item.ID,
                                       controller = runController.GetType().Name.Replace("Controller", ""),
                                       action = reg.Item2,
                                   }
                                );
                                }
                            }
                        }

                    }
                }
            }
            // Channel-type routes are added after the per-site ones, so when both could match a
            // URL, the earlier route wins.
            ChannelTypeManager.RegisterApiRoutes(config.Routes);

            /// <summary>
            /// 异常过滤器
            /// </summary>
            config.Filters.Add(new ApiExceptionFilter());
        }
    }
}
