/*
 * Reads a query-string value of the current request without request validation and parses it as a
 * long via SetHelper, falling back to the default.
 */
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 读取当前请求地址栏（QueryString）的值
    /// </summary>
    public static class GetHelper
    {
        public static long GetLong(string name, long defaultValue = 0)
        {
            return SetHelper.GetLong(HttpContext.Current?.Request.Unvalidated.QueryString[name], defaultValue);
        }
    }
}
