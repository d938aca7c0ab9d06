/*
 * Holds the JSON envelope that API actions return: a success flag, the calling command name, an
 * error code, a message and arbitrary content. Callers create one with the command name and
 * complete it with a fluent Set overload; SetCurrentPostLang can then translate the message using
 * the site taken from the current route. ResultModel<T> exposes the same content slot through a
 * typed property.
 */
using System.Collections.Generic;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 通用返回结果（接口以JSON返回）
    /// </summary>
    public class ResultModel
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 命令（调用方名称）
        /// </summary>
        public string command { get; set; } = "";

        /// <summary>
        /// 错误码
        /// </summary>
        public int errorCode { get; set; }

        /// <summary>
        /// 提示信息
        /// </summary>
        public string showMessage { get; set; } = "";

        /// <summary>
        /// 返回内容
        /// </summary>
        public object content { get; set; }

        public ResultModel()
        {
        }

        /// <summary>
        /// Starts as a failure with errorCode 0 until a Set overload fills in the result.
        /// </summary>
        public ResultModel(string command) : this(command, 0, false)
        {
        }

        public ResultModel(string command, int errorCode) : this(command, errorCode, false)
        {
        }

        public ResultModel(string command, int errorCode, bool success)
        {
            // A null command is stored as "", so command is never null in the output.
            this.command = command ?? "";
            this.errorCode = errorCode;
            this.success = success;
        }

        /// <summary>
        /// 设置命令
        /// </summary>
        public ResultModel Set(string command)
        {
            this.command = command ?? "";
            return this;
        }

        /// <summary>
        /// 设置结果
        /// </summary>
        /// <param name="isCache">内容是否取自缓存（仅作标记，不影响输出）</param>
        public ResultModel Set(bool success, int errorCode, string showMessage, object content = null, bool isCache = false)
        {
            this.success = success;
            this.errorCode = errorCode;
            this.showMessage = showMessage ?? "";
            // Content is always overwritten, so calling Set without content clears any content set
            // earlier.
            this.content = content;
            return this;
        }

        /// <summary>
        /// 设置结果及命令
        /// </summary>
        public ResultModel Set(bool success, string command, int errorCode, string showMessage, object content)
        {
            // The command is set first, then the four-value overload fills in the rest.
            Set(command);
            return Set(success, errorCode, showMessage, content);
        }

        /// <summary>
        /// 设置结果，提示信息为模板及占位符的值，如 ("共新增{COUNT}条", {"{COUNT}", 5})
        /// </summary>
        public ResultModel Set(bool success, int errorCode, KeyValuePair<string, MyDictionary<string, object>> message, object content = null)
        {
            // A null template gives "". Placeholders are replaced one after another with plain
            // string replacement, a null value becomes "", and a key missing from the template has
            // no effect.
            string text = message.Key ?? "";
            if (message.Value != null)
            {
                foreach (var item in message.Value)
                {
                    text = text.Replace(item.Key, item.Value?.ToString() ?? "");
                }
            }
            return Set(success, errorCode, text, content);
        }

        /// <summary>
        /// 把提示信息转换为当前请求站点的语言
        /// </summary>
        public ResultModel SetCurrentPostLang()
        {
            // Reads webInfoID and falls back to siteRootID; outside a request, or with a
            // non-numeric value, webId stays 0 and the message is left as it is.
            var values = HttpContext.Current?.Request.RequestContext?.RouteData?.Values;
            long webId = 0;
            if (values != null)
            {
                long.TryParse((values["webInfoID"] ?? values["siteRootID"])?.ToString(), out webId);
            }
            var webInfo = webId > 0 ? WebInfoManager.GetModelbyCacheId(webId) : null;
            // An empty message is left untranslated.
            if (webInfo != null && !string.IsNullOrEmpty(showMessage))
            {
                showMessage = WebInfoManager.ConvertToLanguageString(webInfo.Language, showMessage);
            }
            return this;
        }
    }

    /// <summary>
    /// 带类型内容的返回结果
    /// </summary>
    public class ResultModel<T> : ResultModel
    {
        public ResultModel()
        {
        }

        public ResultModel(string command) : base(command)
        {
        }

        /// <summary>
        /// 返回内容
        /// </summary>
        public new T content
        {
            // If the base content holds a value of another type, for example one set through the
            // base class, the getter returns default(T) instead of throwing. This property hides
            // the base one, so code holding the object as ResultModel reads the untyped property.
            get { return base.content is T value ? value : default(T); }
            set { base.content = value; }
        }
    }
}
