/*
 * Provides MD5 hex, HTML-encoding and UTF-8 URL-encoding helpers, each treating null input as "".
 */
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 编码帮助类
    /// </summary>
    public static class EncodingHelper
    {
        /// <summary>
        /// 32位小写MD5（UTF-8）
        /// </summary>
        public static string GetMd5(string text)
        {
            using (var md5 = MD5.Create())
            {
                var sb = new StringBuilder();
                foreach (byte b in md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? "")))
                {
                    // "x2" writes two lowercase hex digits per byte, so the 16-byte hash becomes
                    // 32 characters.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// HTML编码
        /// </summary>
        public static string HtmlEncode(string text)
        {
            return HttpUtility.HtmlEncode(text ?? "");
        }

        /// <summary>
        /// URL编码（UTF-8）
        /// </summary>
        public static string UrlEncode(string text)
        {
            return HttpUtility.UrlEncode(text ?? "", Encoding.UTF8);
        }
    }
}
