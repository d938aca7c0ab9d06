/*
 * Writes content straight to the current response: either an HTML tips page or raw bytes,
 * optionally sent as a download. Output picks the mechanism from the request's handler. Under Web
 * API it throws HttpResponseException carrying a ready response message; under any other handler
 * it clears the HttpContext response and writes the bytes.
 */
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Web.Http;
using Lanravia.Enum;

namespace Lanravia
{
    /// <summary>
    /// 直接向当前请求输出内容（提示页、下载文件）
    /// </summary>
    public static class PrintHelper
    {
        /// <summary>
        /// 输出提示页面并结束当前请求
        /// </summary>
        public static void PrintTipsBody(PrintTipsType type, string title, string message)
        {
            // Title and message are HTML-encoded; the lower-cased enum name forms a CSS class, so
            // a value named Error gives "tips-error".
            string html = "<!DOCTYPE html><html><head><meta charset=\"utf-8\" /><title>" + HttpUtility.HtmlEncode(title) + "</title></head>"
                + "<body><div class=\"tips tips-" + type.ToString().ToLower() + "\"><h3>" + HttpUtility.HtmlEncode(title) + "</h3><p>" + HttpUtility.HtmlEncode(message) + "</p></div></body></html>";
            // With a null file name the page is sent without a Content-Disposition header.
            Output(Encoding.UTF8.GetBytes(html), "text/html; charset=utf-8", null);
        }

        /// <summary>
        /// 输出内容；fileName 不为空时作为附件下载。
        /// Web API 请求中抛出 HttpResponseException 由 Web API 输出并结束该请求；MVC 请求中写入 Response（动作随后返回 null）。
        /// </summary>
        internal static void Output(byte[] data, string contentType, string fileName)
        {
            var context = HttpContext.Current;
            // HttpControllerHandler marks a request that is being handled by Web API.
            if (context.Handler is System.Web.Http.WebHost.HttpControllerHandler)
            {
                var message = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(data) };
                message.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
                if (!string.IsNullOrEmpty(fileName))
                {
                    // FileNameStar emits the filename* parameter, which carries the name encoded
                    // so non-ASCII characters survive.
                    message.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileNameStar = fileName };
                }
                // Throwing stops the action at once; Web API turns the exception into this
                // response.
                throw new HttpResponseException(message);
            }
            var response = context.Response;
            // Clear drops anything already buffered, so only the data that follows is sent.
            response.Clear();
            response.ContentType = contentType;
            if (!string.IsNullOrEmpty(fileName))
            {
                // EscapeDataString percent-encodes the UTF-8 bytes of the name, so "a b.txt"
                // becomes "a%20b.txt".
                response.AddHeader("Content-Disposition", "attachment; filename*=UTF-8''" + System.Uri.EscapeDataString(fileName));
            }
            // The request is not ended here; the bytes go into the response and the calling action
            // returns afterwards.
            response.BinaryWrite(data);
        }
    }
}
