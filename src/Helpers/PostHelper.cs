/*
 * Reads values posted in the current request, looking first in the form collection and then in a
 * JSON body. The body is read and parsed at most once per request, and the result is kept in
 * HttpContext.Items under JsonBodyKey, so later lookups, including those made by RequestHelper,
 * reuse it. The typed getters call GetString with a null default, so a missing value reaches
 * SetHelper as null and produces the caller's default.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Lanravia
{
    /// <summary>
    /// 读取当前请求POST的值（表单或JSON请求体）
    /// </summary>
    public static class PostHelper
    {
        /// <summary>
        /// The Items entry is stored even when the parse result is null, so a body that is not JSON
        /// or is invalid is not read again.
        /// </summary>
        private const string JsonBodyKey = "Lanravia_PostJsonBody";

        /// <summary>
        /// 获取POST的字符串值（先表单，后JSON请求体；数组以逗号连接），不存在返回默认值
        /// </summary>
        public static string GetString(string name, string defaultValue = "")
        {
            var request = HttpContext.Current?.Request;
            if (request == null)
            {
                return defaultValue;
            }
            // A form value takes precedence over a JSON value of the same name; Unvalidated reads
            // values without ASP.NET request validation.
            return request.Unvalidated.Form[name] ?? GetJsonValue(name) ?? defaultValue;
        }

        public static int GetInt(string name, int defaultValue)
        {
            return SetHelper.GetInt(GetString(name, null), defaultValue);
        }

        public static long GetLong(string name, long defaultValue)
        {
            return SetHelper.GetLong(GetString(name, null), defaultValue);
        }

        public static bool GetBool(string name, bool defaultValue)
        {
            return SetHelper.GetBool(GetString(name, null), defaultValue);
        }

        public static List<long> GetLongList(string name, char separator = ',')
        {
            return SetHelper.GetLongList(GetString(name, null), separator);
        }

        /// <summary>
        /// 从JSON请求体取值；请求体每个请求只读一次，缓存在 HttpContext.Items
        /// </summary>
        internal static string GetJsonValue(string name)
        {
            var context = HttpContext.Current;
            if (context == null)
            {
                return null;
            }
            // This checks Contains rather than null, so a cached null still counts as already
            // read.
            if (!context.Items.Contains(JsonBodyKey))
            {
                context.Items[JsonBodyKey] = ReadJsonBody(context.Request);
            }
            // Only top-level property names are matched, case-insensitively; a body that is not a
            // JSON object leaves the token null.
            var token = (context.Items[JsonBodyKey] as JObject)?.GetValue(name, System.StringComparison.OrdinalIgnoreCase);
            switch (token?.Type)
            {
                case null:
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                case JTokenType.Array:
                    // String elements are kept as they are and other elements become compact JSON,
                    // so ["a",2,{"b":1}] gives a,2,{"b":1}.
                    return string.Join(",", token.Select(m => m.Type == JTokenType.String ? (string)m : m.ToString(Formatting.None)));
                case JTokenType.Object:
                    // A nested object is returned as its compact JSON text.
                    return token.ToString(Formatting.None);
                default:
                    // Other scalars use JToken's explicit string conversion, so the number 12
                    // gives "12".
                    return (string)token;
            }
        }

        private static JObject ReadJsonBody(HttpRequest request)
        {
            // Only requests whose Content-Type contains "json", in any case, are parsed; all
            // others cache null.
            if (!(request.ContentType ?? "").ToLower().Contains("json"))
            {
                return null;
            }
            try
            {
                var stream = request.InputStream;
                // Rewinding before the read lets the body be read even if the stream was already
                // consumed; rewinding afterwards leaves the stream at the start for later readers.
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }
                // The body is always decoded as UTF-8, whatever charset the request declares.
                string body = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                if (stream.CanSeek)
                {
                    stream.Position = 0;
                }
                //字符串保持原样，不转为日期
                using (var reader = new JsonTextReader(new StringReader(body)) { DateParseHandling = DateParseHandling.None })
                {
                    // A top-level array or scalar is not a JObject, so the "as" cast gives null.
                    return JToken.ReadFrom(reader) as JObject;
                }
            }
            catch (JsonException)
            {
                // Malformed JSON is caught and cached as null, so lookups fall back to their
                // defaults; only JsonException is handled here.
                return null;
            }
        }
    }
}
