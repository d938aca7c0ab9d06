/*
 * Builds HTML snippets for pages. These include script and stylesheet tags from a name-to-URL
 * list, inline script blocks, and jQuery ready and event-binding wrappers. They also include a
 * link back to the admin home that appears when a page is opened outside a frame. GetjQuery and
 * GetLayUI pick one keyed entry from SystemUIHelper's required list and render it through
 * GetScriptPath.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 页面脚本片段
    /// </summary>
    public static class ScriptHelper
    {
        /// <summary>
        /// 脚本、样式列表(名称→地址)转为标签,.css 为样式
        /// </summary>
        public static string GetScriptPath(Dictionary<string, string> scriptList)
        {
            var html = new StringBuilder();
            // A null list yields an empty string. The same URL listed under two names produces
            // only one tag.
            foreach (var path in (scriptList ?? new Dictionary<string, string>()).Values.Distinct())
            {
                var src = HttpUtility.HtmlAttributeEncode(path);
                // The tag type is decided on the lower-cased path with any query string cut off,
                // so "a.CSS?v=2" becomes a stylesheet link and anything else becomes a script tag.
                // The attribute-encoded src goes into the tag, and the raw path is used only for
                // this test.
                html.AppendLine(path.ToLower().Split('?')[0].EndsWith(".css") ? "<link rel=\"stylesheet\" href=\"" + src + "\" />" : "<script src=\"" + src + "\"></script>");
            }
            return html.ToString();
        }

        /// <summary>
        /// 后台页面需在管理框架中打开:单独打开时在页面顶部显示返回管理首页(url)的链接
        /// </summary>
        public static string GetInIframeScript(string url)
        {
            // The URL is JavaScript-string-encoded with quotes, so it enters the script as a
            // literal. The link is added only when the page is the top window, meaning it is not
            // inside a frame.
            return GetJavaScript("if(window.top===window.self){document.addEventListener('DOMContentLoaded',function(){var a=document.createElement('a');a.href=" + HttpUtility.JavaScriptStringEncode(url, true) + ";a.className='lr-main';a.textContent='管理首页';document.body.insertBefore(a,document.body.firstChild);});}");
        }

        /// <summary>
        /// 页面加载完成后执行的jQuery脚本,other 为页面加载前执行的脚本
        /// </summary>
        public static string GetJqueryScript(string script, string other)
        {
            // other is placed before the ready handler, unwrapped, so it runs as soon as the tag
            // is parsed, while script waits for DOM ready.
            return GetJavaScript(other + "$(function(){\n" + script + "\n});");
        }

        /// <summary>
        /// 绑定事件的jQuery脚本
        /// </summary>
        public static string GetBindScript(string selector, string eventName, string script)
        {
            // The selector and event name become quoted string literals, but script is inserted as
            // is, so it must already be valid JavaScript. No script tag is added, so the result
            // can be passed as script to GetJqueryScript.
            return "$(" + HttpUtility.JavaScriptStringEncode(selector, true) + ").on(" + HttpUtility.JavaScriptStringEncode(eventName, true) + ",function(){\n" + script + "\n});\n";
        }

        /// <summary>
        /// 脚本标签
        /// </summary>
        public static string GetJavaScript(string script)
        {
            return "<script>\n" + script + "\n</script>\n";
        }

        /// <summary>
        /// jQuery
        /// </summary>
        public static string GetjQuery()
        {
            // Keeps only the entry keyed "jquery". If the list has no such entry, the result is an
            // empty string.
            return GetScriptPath(SystemUIHelper.GetRequiredScriptList(false).Where(x => x.Key == "jquery").ToDictionary(x => x.Key, x => x.Value));
        }

        /// <summary>
        /// 前台公共脚本(提示、提交、表单验证:Alert、postdata、getQueryString、jQuery.formValidator)
        /// </summary>
        public static string GetLayUI()
        {
            // Keeps only the entry keyed "manager". If the list has no such entry, the result is
            // an empty string.
            return GetScriptPath(SystemUIHelper.GetRequiredScriptList(false).Where(x => x.Key == "manager").ToDictionary(x => x.Key, x => x.Value));
        }
    }
}
