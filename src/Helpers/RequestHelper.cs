/*
 * Looks a name up in the query string, then the form, then the JSON body cached by PostHelper, and
 * parses the first value found with SetHelper.
 */
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 读取当前请求的值（地址栏、表单、JSON请求体依次查找）
    /// </summary>
    public static class RequestHelper
    {
        private static string GetString(string name)
        {
            var request = HttpContext.Current?.Request;
            // The first non-null source wins even if it fails to parse, so ?id=x together with
            // form id=5 yields the default.
            return request == null ? null : request.Unvalidated.QueryString[name] ?? request.Unvalidated.Form[name] ?? PostHelper.GetJsonValue(name);
        }

        public static int GetInt(string name, int defaultValue)
        {
            return SetHelper.GetInt(GetString(name), defaultValue);
        }

        public static long GetLong(string name, long defaultValue)
        {
            return SetHelper.GetLong(GetString(name), defaultValue);
        }
    }
}
