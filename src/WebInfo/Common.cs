/*
 * Builds site-relative and absolute URLs, chooses a visitor's root address through a configurable
 * IP-redirect class, copies posted form values onto models by reflection, and looks up
 * translations in per-language JSON files. The URL helpers only join strings, except GetRootUrl,
 * which reads the current request. For IP redirects, GetRouterTypes caches the router classes, and
 * GetCurrentRootUrl matches the configured full name against them or falls back to the default
 * router. The Lanravia.UI class forwards to Lanravia.Models.UI, where posted items are matched to
 * properties by name, ignoring case. Translation dictionaries are cached per cacheKey after the
 * first file read.
 */
using Lanravia.Enum;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Lanravia
{
    /// <summary>
    /// 公共路径
    /// </summary>
    public static class Common
    {
        /// <summary>
        /// 脚本目录(相对网站根，可用于路由)
        /// </summary>
        public static string ScriptPath { get; } = "Content/";

        /// <summary>
        /// 网站根地址(如 http://127.0.0.1:8080，不带结尾的/)
        /// </summary>
        public static string GetRootUrl()
        {
            var request = HttpContext.Current?.Request;
            // Outside an HTTP request there is no Request, so an empty root is returned.
            if (request == null)
            {
                return "";
            }
            return request.Url.Scheme + "://" + request.Url.Authority + (request.ApplicationPath ?? "").TrimEnd('/');
        }
    }

    /// <summary>
    /// 前台地址
    /// </summary>
    public static class CommonMvc
    {
        /// <summary>
        /// 站点下的地址(以/开头；已带站点路径或为完整地址时不再添加)
        /// </summary>
        public static string GetWebUrl(WebInfo webInfo, string sysPath, string url)
        {
            if (webInfo == null)
            {
                // A missing site yields a link that goes nowhere instead of throwing.
                return "javascript:void(0);";
            }
            return GetWebUrl(webInfo.WebPath, sysPath, url);
        }
        public static string GetWebUrl(string webPath, string sysPath, string url)
        {
            url = url ?? "";
            // Lowered before the leading slash is trimmed, so the prefix tests below see the
            // caller's original form.
            var lower = url.ToLower();
            // Absolute, protocol-relative and javascript: URLs are passed through unchanged.
            if (lower.StartsWith("http://") || lower.StartsWith("https://") || lower.StartsWith("//") || lower.StartsWith("javascript:"))
            {
                return url;
            }
            url = url.TrimStart('/');
            webPath = webPath ?? "";
            // With webPath "en/", the url "/en/news" is already under the site and becomes
            // "/en/news". With sysPath "admin/", the url "list" becomes "/en/admin/list".
            if (webPath != "" && lower.TrimStart('/').StartsWith(webPath.ToLower()))
            {
                return "/" + url;
            }
            return "/" + webPath + (sysPath ?? "") + url;
        }
        /// <summary>
        /// 详情地址，替换{channelId}、{articleId}
        /// </summary>
        public static string GetChildUrl(string childUrl, long channelId, long id)
        {
            // For example, "/news/{channelId}/{articleId}.html" with 5 and 12 becomes
            // "/news/5/12.html".
            return (childUrl ?? "").Replace("{channelId}", channelId.ToString()).Replace("{articleId}", id.ToString());
        }
        /// <summary>
        /// Api地址 /api/{路径}{控制器}/{方法}
        /// </summary>
        public static string GetSysApiUrl(string path, string controller, string action)
        {
            // path is joined as given, so it must end with its own slash: ("sys/", "User", "List")
            // gives "/api/sys/User/List".
            return "/api/" + (path ?? "") + controller + "/" + action;
        }
        /// <summary>
        /// 跳转到404页
        /// </summary>
        public static ActionResult RedirectToNotFoundResult()
        {
            return new RedirectResult("/error/404.html");
        }
    }

    /// <summary>
    /// 按访客IP跳转的默认方式：不跳转。其他方式继承此类并重写 GetRootUrl
    /// </summary>
    public class DefaultIPRedirectRouter
    {
        /// <summary>
        /// Shown as the display text in GetModeList.
        /// </summary>
        public virtual string Name => "不跳转";
        /// <summary>
        /// 访客应进入的根地址("/"为不跳转)
        /// </summary>
        public virtual string GetRootUrl(string ip)
        {
            // "/" means the visitor stays where they are.
            return "/";
        }
    }

    /// <summary>
    /// IP跳转
    /// </summary>
    public static class IPRedirectRouterHelper
    {
        private static IList<Type> GetRouterTypes()
        {
            // Cached under a fixed key. It holds every non-abstract subclass plus the default
            // class, and Distinct keeps the default from appearing twice.
            return CacheHelper.GetOrSet("IPRedirectRouterHelper_GetRouterTypes", () =>
                (AssemblyHelper.GetItemClassTypes(typeof(DefaultIPRedirectRouter)) ?? new List<Type>()).Where(t => !t.IsAbstract)
                .Concat(new[] { typeof(DefaultIPRedirectRouter) }).Distinct().ToList());
        }
        /// <summary>
        /// 跳转方式(类全名,名称)
        /// </summary>
        public static Dictionary<string, string> GetModeList()
        {
            // Each router is created with its parameterless constructor only to read its Name.
            return GetRouterTypes().ToDictionary(t => t.FullName, t => ((DefaultIPRedirectRouter)Activator.CreateInstance(t)).Name);
        }
        /// <summary>
        /// 按网站配置的跳转方式取当前访客的根地址
        /// </summary>
        public static string GetCurrentRootUrl()
        {
            var mode = WebConfigManager.GetConfigByCache()?.IPRedirectMode;
            // An empty or unknown configured mode falls back to DefaultIPRedirectRouter.
            var type = GetRouterTypes().FirstOrDefault(t => t.FullName == mode) ?? typeof(DefaultIPRedirectRouter);
            return ((DefaultIPRedirectRouter)Activator.CreateInstance(type)).GetRootUrl(IPUrlHelper.GetIP());
        }
    }

    /// <summary>
    /// 表单值(同 Lanravia.Models.UI)
    /// </summary>
    public static class UI
    {
        public static void GetPostValue(object model, UIContextBase.FormValidatorItem[] items) => Models.UI.GetPostValue(model, items);
        public static void SetChangeValue(object oldModel, object newModel, UIContextBase.FormValidatorItem[] items, string[] exceptFields = null, bool isSetAll = false) => Models.UI.SetChangeValue(oldModel, newModel, items, exceptFields, isSetAll);
        public static Dictionary<string, string> GetDoNetControlList() => Models.UI.GetDoNetControlList();
        public static Dictionary<string, string> GetFormValidTypeList() => Models.UI.GetFormValidTypeList();
        public static Dictionary<string, string> GetValidTypeList() => Models.UI.GetValidTypeList();
    }
}

namespace Lanravia.Models
{
    /// <summary>
    /// 表单值读取与复制
    /// </summary>
    public static class UI
    {
        /// <summary>
        /// 把提交的表单项值写入model(按表单项name对应属性，未提交的不变)
        /// </summary>
        public static void GetPostValue(object model, UIContextBase.FormValidatorItem[] items)
        {
            // Does nothing for null input or outside a request, because the values come from the
            // posted form.
            if (model == null || items == null || HttpContext.Current == null)
            {
                return;
            }
            foreach (var item in items)
            {
                // null means the field was not posted, so its property is left unchanged. An empty
                // string was posted and still goes to ConvertTo.
                var value = PostHelper.GetString(item.name, null);
                // IgnoreCase lets "title" match Title. A null name becomes "", which matches no
                // property.
                var p = model.GetType().GetProperty(item.name ?? "", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase);
                if (value != null && p != null && p.CanWrite)
                {
                    // ConvertTo can throw on text it cannot parse, for example "abc" for an int.
                    p.SetValue(model, ConvertTo(value, p.PropertyType));
                }
            }
        }
        /// <summary>
        /// 把newModel中表单项的值复制到oldModel(isSetAll为false时只复制本次提交了的项)
        /// </summary>
        public static void SetChangeValue(object oldModel, object newModel, UIContextBase.FormValidatorItem[] items, string[] exceptFields = null, bool isSetAll = false)
        {
            if (oldModel == null || newModel == null || items == null)
            {
                return;
            }
            foreach (var item in items)
            {
                // && binds before ||, so an item is skipped if it is excluded, or if isSetAll is
                // false and the field was not posted.
                if (exceptFields != null && exceptFields.Contains(item.name, StringComparer.OrdinalIgnoreCase) || !isSetAll && PostHelper.GetString(item.name, null) == null)
                {
                    continue;
                }
                var flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase;
                var oldProperty = oldModel.GetType().GetProperty(item.name ?? "", flags);
                var newProperty = newModel.GetType().GetProperty(item.name ?? "", flags);
                // The type check stops values from being copied into an incompatible property,
                // such as a long into an int.
                if (oldProperty != null && newProperty != null && oldProperty.CanWrite && oldProperty.PropertyType.IsAssignableFrom(newProperty.PropertyType))
                {
                    oldProperty.SetValue(oldModel, newProperty.GetValue(newModel));
                }
            }
        }
        /// <summary>
        /// 提交的字符串转为属性类型(多选以逗号连接；布尔接受 True/on/1)
        /// </summary>
        private static object ConvertTo(string value, Type type)
        {
            // A nullable type is unwrapped, so int? is converted as int.
            var t = Nullable.GetUnderlyingType(type) ?? type;
            if (t == typeof(string))
            {
                // Strings are kept exactly as posted, without trimming.
                return value;
            }
            value = value.Trim();
            if (value == "")
            {
                // Empty input gives the default value for non-nullable value types (0, false) and
                // null for nullable ones.
                return type == t ? Activator.CreateInstance(t) : null;
            }
            if (t == typeof(bool))
            {
                // Multi-value posts are joined by commas and only the last part counts: "0,on"
                // gives true, and "true,false" gives false.
                return value.Split(',').Last().Trim().ToLower() is string b && (b == "true" || b == "on" || b == "1");
            }
            if (t.IsEnum)
            {
                // Ignores case and accepts a member name or its number. An unknown name throws.
                return System.Enum.Parse(t, value, true);
            }
            // InvariantCulture makes "1.5" parse the same on any server culture.
            return Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// 控件列表(名称,名称)
        /// </summary>
        public static Dictionary<string, string> GetDoNetControlList() => GetEnumList(typeof(DoNetControl));
        /// <summary>
        /// 限制类型列表
        /// </summary>
        public static Dictionary<string, string> GetFormValidTypeList() => GetEnumList(typeof(FormValidType));
        /// <summary>
        /// 正则验证列表
        /// </summary>
        public static Dictionary<string, string> GetValidTypeList() => GetEnumList(typeof(RegexEnum));
        private static Dictionary<string, string> GetEnumList(Type enumType)
        {
            // Both key and value are the enum member name.
            return System.Enum.GetNames(enumType).ToDictionary(n => n, n => n);
        }
    }

    /// <summary>
    /// 语言包：App_Data/Lang/{键}.json，内容为 {"原文":"译文"}
    /// </summary>
    public static class LangHelper
    {
        /// <summary>
        /// 取译文，无语言包或无对应译文时返回默认文字
        /// </summary>
        public static string GetLang(int language, string cacheKey, string key, string defaultStr, bool isShowTranslate, int defaultTextLanguage)
        {
            // No lookup happens when translation is off, when the page is already in the default
            // text language, or when there is no key.
            if (!isShowTranslate || language == defaultTextLanguage || string.IsNullOrEmpty(key))
            {
                return defaultStr;
            }
            return GetLangText(cacheKey, key) ?? defaultStr;
        }
        /// <summary>
        /// 取译文并做HTML编码
        /// </summary>
        public static string GetLangHtml(int language, string cacheKey, string key, string defaultStr, bool isShowTranslate, int defaultTextLanguage)
        {
            // Encoding happens after the fallback, so default text is encoded as well.
            return HttpUtility.HtmlEncode(GetLang(language, cacheKey, key, defaultStr, isShowTranslate, defaultTextLanguage));
        }
        /// <summary>
        /// 语言包中key的译文，没有时为null
        /// </summary>
        public static string GetLangText(string cacheKey, string key)
        {
            // Each language file is read once per cacheKey and then served from the cache. A
            // missing file caches an empty dictionary.
            var dic = CacheHelper.GetOrSet("LangHelper_" + cacheKey, () =>
            {
                var path = FileHelper.MapPath("~/App_Data/Lang/" + cacheKey + ".json");
                return File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            });
            // The null check covers a file whose JSON is null. Empty translations count as
            // missing, so the caller's default is used.
            return dic != null && dic.TryGetValue(key, out var text) && !string.IsNullOrEmpty(text) ? text : null;
        }
    }
}
