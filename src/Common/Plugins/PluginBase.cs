/*
 * Defines the plugin contracts that modules implement and the host finds by reflection: startup
 * and shutdown hooks, site-copy handlers, typed message subscribers and ajax dropdown Web API
 * controllers. DefaultSubscribeManager publishes a message by walking a per-type subscriber list,
 * which Subscribers<T> builds once through AssemblyHelper.GetItemClassTypes on first use of that
 * T. The dropdown base class carries ChosenSelectAjaxBindingAttribute so its selected list binds
 * from the query string. ApiExceptionFilter turns an unhandled action exception into a failed
 * ResultModel sent with HTTP 200.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Lanravia
{
    /// <summary>
    /// 实体标记接口
    /// </summary>
    public interface IModels
    {
    }

    /// <summary>
    /// 全局注册（网站启动、停止时由宿主调用）
    /// </summary>
    public interface IGlobalRegister
    {
        /// <summary>
        /// MvcApplication calls this once per discovered implementation, after tables, seed data
        /// and routes are set up.
        /// </summary>
        void Application_Start(object sender, EventArgs e);

        /// <summary>
        /// Called at shutdown on the same instances that received Application_Start.
        /// </summary>
        void Application_End(object sender, EventArgs e);
    }

    /// <summary>
    /// 复制站点时复制本模块的数据
    /// </summary>
    public abstract class ICopyWebInfo
    {
        /// <summary>
        /// 复制
        /// </summary>
        /// <param name="newWebInfo">新站点</param>
        /// <param name="oldWebInfo">源站点</param>
        public abstract void Copy(WebInfo newWebInfo, WebInfo oldWebInfo);
    }

    /// <summary>
    /// 订阅者，接收发布的T类型消息
    /// </summary>
    public abstract class ISubscriber<T>
    {
        /// <summary>
        /// 键，同一消息类型下键相同的订阅者只通知一个
        /// </summary>
        public abstract string GetKey();

        /// <summary>
        /// 接收消息
        /// </summary>
        public abstract void Accept(T subject);
    }

    /// <summary>
    /// 默认订阅管理：把发布的消息交给程序中该类型的全部订阅者
    /// </summary>
    public class DefaultSubscribeManager
    {
        /// <summary>
        /// 实例
        /// </summary>
        public static DefaultSubscribeManager Instanse { get; } = new DefaultSubscribeManager();

        /// <summary>
        /// 发布消息：依次通知订阅者，某个订阅者出错不影响其他订阅者，出错时返回的任务带有异常
        /// </summary>
        public Task PublishAsync<T>(T subject)
        {
            // Accept runs synchronously on the caller's thread, so the returned task is already
            // finished; failures surface only as an AggregateException on that task, and a caller
            // that neither awaits nor inspects it never sees them.
            var errors = new List<Exception>();
            // Subscribers are notified in the order their types were discovered, with at most one
            // per key.
            foreach (var subscriber in Subscribers<T>.List)
            {
                try
                {
                    subscriber.Accept(subject);
                }
                catch (Exception ex)
                {
                    errors.Add(ex);
                }
            }
            // With no subscribers for T the list is empty and a completed task is returned.
            return errors.Count == 0 ? Task.CompletedTask : Task.FromException(new AggregateException(errors));
        }

        /// <summary>
        /// 某类型的订阅者（首次使用时查找并实例化）
        /// </summary>
        private static class Subscribers<T>
        {
            /// <summary>
            /// Each closed T gets its own static list, built once by the type initializer;
            /// assemblies loaded after that are not scanned again. If Load throws, for example on a
            /// subscriber without a parameterless constructor, every later access throws
            /// TypeInitializationException.
            /// </summary>
            public static readonly IList<ISubscriber<T>> List = Load();

            private static IList<ISubscriber<T>> Load()
            {
                var result = new List<ISubscriber<T>>();
                var types = AssemblyHelper.GetItemClassTypes(typeof(ISubscriber<T>));
                if (types != null)
                {
                    // GetItemClassTypes already drops abstract classes; this also skips open
                    // generic types, which Activator.CreateInstance cannot build.
                    foreach (var type in types.Where(t => !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters))
                    {
                        var subscriber = (ISubscriber<T>)Activator.CreateInstance(type);
                        // The first type found for a key wins. A later type with the same key is
                        // still instantiated, because CreateInstance runs before this check, and
                        // is then discarded: two subscribers that both return "sms" leave only the
                        // first one receiving messages.
                        if (!result.Any(m => m.GetKey() == subscriber.GetKey()))
                        {
                            result.Add(subscriber);
                        }
                    }
                }
                return result;
            }
        }
    }

    /// <summary>
    /// ajax下拉选择接口的基类，实现类为Web API控制器，由WebApiConfig按GetRegUrl()注册路由(路由的siteRootID由MyApiController转为webId)
    /// </summary>
    [ChosenSelectAjaxBinding]
    public abstract class IChosenSelectAjaxHelper : MyApiController
    {
        /// <summary>
        /// 附加参数（接口地址?后的部分）
        /// </summary>
        public string ApiParams { get; private set; } = "";

        /// <summary>
        /// 设置附加参数
        /// </summary>
        [NonAction]
        public IChosenSelectAjaxHelper SetApiParams(string apiParams)
        {
            // Null is stored as "", so ApiParams is never null; returning this lets the call be
            // chained with another member.
            ApiParams = apiParams ?? "";
            return this;
        }

        /// <summary>
        /// 获取接口地址
        /// </summary>
        [NonAction]
        public abstract string GetApiUrl();

        /// <summary>
        /// 获取注册路由：Key为路由模板（含{SysPath}），Value为控制器名
        /// </summary>
        [NonAction]
        public abstract KeyValuePair<string, string> GetRegUrl();

        /// <summary>
        /// 获取下拉选项分页列表，content为ChosenSelectAjaxResultModel
        /// </summary>
        public abstract ResultModel GetChosenSelectAjaxList(long webId, string keyWord = "", IList<ChosenSelectAjaxModel> selected = null, int page = 1, int limit = 10);

        /// <summary>
        /// 检测逗号分隔的数据项是否都存在
        /// </summary>
        [NonAction]
        public abstract bool HasItems(string IdList);

        /// <summary>
        /// 检测数据项是否存在
        /// </summary>
        [NonAction]
        public abstract bool HasItem(string Id);

        /// <summary>
        /// 获取逗号分隔的数据项的选项列表
        /// </summary>
        [NonAction]
        public abstract IList<ChosenSelectAjaxModel> GetTitleSelectedList(string IdList);
    }

    /// <summary>
    /// ajax下拉选择接口为GET请求：已选中数据selected从查询字符串绑定
    /// </summary>
    public class ChosenSelectAjaxBindingAttribute : Attribute, IControllerConfiguration
    {
        public void Initialize(HttpControllerSettings controllerSettings, HttpControllerDescriptor controllerDescriptor)
        {
            // Inserting at index 0 puts this rule ahead of the default binding rules, so an
            // IList<ChosenSelectAjaxModel> parameter such as selected is read from the URI on a
            // GET instead of from the body.
            controllerSettings.ParameterBindingRules.Insert(0, typeof(IList<ChosenSelectAjaxModel>), p => p.BindWithAttribute(new FromUriAttribute()));
        }
    }

    /// <summary>
    /// Web API 异常过滤器：返回失败的ResultModel
    /// </summary>
    public class ApiExceptionFilter : ExceptionFilterAttribute
    {
        public override void OnException(HttpActionExecutedContext actionExecutedContext)
        {
            // The action name becomes the command, falling back to "" when the context has no
            // action descriptor.
            var result = new ResultModel(actionExecutedContext.ActionContext?.ActionDescriptor?.ActionName ?? "")
                .Set(false, 500, "服务器错误：" + actionExecutedContext.Exception?.Message);
            // Assigning Response makes this result the reply. It goes out with status 200, so
            // clients must read success and errorCode 500 from the body instead of relying on the
            // HTTP status.
            actionExecutedContext.Response = actionExecutedContext.Request.CreateResponse(HttpStatusCode.OK, result);
        }
    }
}
