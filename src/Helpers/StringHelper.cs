/*
 * Provides string utilities: truncation to a length, long-list parsing delegated to SetHelper, and
 * HTML-to-text conversion with regular expressions.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 字符串帮助类
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 截取前 length 个字符
        /// </summary>
        public static string GetLength(string text, int length)
        {
            text = text ?? "";
            // Null becomes "", and a text no longer than length is returned unchanged.
            return text.Length > length ? text.Substring(0, length) : text;
        }

        /// <summary>
        /// 按分隔符拆分为long列表
        /// </summary>
        public static List<long> GetLongList(string value, char separator)
        {
            // Delegates to SetHelper, so the result has the same de-duplicated, invalid-skipping
            // behaviour.
            return SetHelper.GetLongList(value, separator);
        }

        /// <summary>
        /// 去除HTML标签、脚本样式及多余空白，得到纯文本
        /// </summary>
        public static string NoHTML(string html)
        {
            // Script and style elements are removed together with their content first; the \1
            // backreference requires the matching closing tag.
            string text = Regex.Replace(html ?? "", @"<(script|style)[^>]*>[\s\S]*?</\1>", "", RegexOptions.IgnoreCase);
            text = HttpUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            // "<p>a&amp;b</p>\n<script>x</script> c" becomes "a&b c": the remaining tags are
            // stripped, entities decoded, and whitespace runs collapsed to single spaces.
            return Regex.Replace(text, @"\s+", " ").Trim();
        }
    }
}
