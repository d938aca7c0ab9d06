/*
 * Reads the client address and parts of the URL of the current HTTP request; every method returns
 * an empty string when there is no current request.
 */
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 当前请求的IP与地址
    /// </summary>
    public static class IPUrlHelper
    {
        /// <summary>
        /// 客户端IP（有代理时取 X-Forwarded-For 的第一个），无请求时返回空
        /// </summary>
        public static string GetIP()
        {
            var request = HttpContext.Current?.Request;
            if (request == null)
            {
                return "";
            }
            string ip = request.Headers["X-Forwarded-For"]?.Split(',')[0].Trim();
            return string.IsNullOrEmpty(ip) ? request.UserHostAddress ?? "" : ip;
        }

        /// <summary>
        /// 当前完整地址，如 http://www.a.com/news/1.html?x=1
        /// </summary>
        public static string GetUrl()
        {
            return HttpContext.Current?.Request.Url.AbsoluteUri ?? "";
        }

        /// <summary>
        /// 当前协议+域名(+端口)，如 http://www.a.com
        /// </summary>
        public static string GetAuthorityUrl()
        {
            return HttpContext.Current?.Request.Url.GetLeftPart(System.UriPartial.Authority) ?? "";
        }

        /// <summary>
        /// 当前页面路径及参数（已解码），如 /news/1.html?x=1
        /// </summary>
        public static string GetCurrentPage()
        {
            // RawUrl holds the path and query as sent; UrlDecode turns escapes such as %20, and
            // also "+", into spaces.
            return HttpUtility.UrlDecode(HttpContext.Current?.Request.RawUrl ?? "");
        }
    }
}
