/*
 * Builds HTML strings for anchors and thumbnail images. Attribute values pass through Attr, which
 * HTML-attribute-encodes them and drops empty ones. GetImage wraps its img tag in a GetLink anchor
 * that points at the large image.
 */
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 链接、图片HTML
    /// </summary>
    public static class LinkHelper
    {
        private static string Attr(string name, string value)
        {
            // A null or empty value yields "", so no empty attribute is emitted; otherwise the
            // result is a leading space plus name="encoded value".
            return string.IsNullOrEmpty(value) ? "" : " " + name + "=\"" + HttpUtility.HtmlAttributeEncode(value) + "\"";
        }

        /// <summary>
        /// 生成链接 &lt;a&gt;
        /// </summary>
        public static string GetLink(string text, string url, string target = "", string cssClass = "", string title = "", string other = "")
        {
            // text and other are inserted as given, without encoding, which is how GetImage can
            // pass an img tag as the link text.
            return "<a" + Attr("href", url) + Attr("target", target) + Attr("class", cssClass) + Attr("title", title)
                + (string.IsNullOrEmpty(other) ? "" : " " + other) + ">" + text + "</a>";
        }

        /// <summary>
        /// 生成缩略图（点击打开大图 bigSrc），src 为空时返回空
        /// </summary>
        public static string GetImage(string cssClass, string src, string bigSrc, int width, int height, string title = "")
        {
            if (string.IsNullOrWhiteSpace(src))
            {
                return "";
            }
            // When no large image is given, both data-src and the link fall back to the thumbnail
            // itself.
            string big = string.IsNullOrWhiteSpace(bigSrc) ? src : bigSrc;
            // Width and height are written only when positive; 0 or a negative value leaves them
            // out.
            string img = "<img" + Attr("class", cssClass) + Attr("src", src) + Attr("data-src", big) + Attr("title", title)
                + (width > 0 ? " width=\"" + width + "\"" : "") + (height > 0 ? " height=\"" + height + "\"" : "") + " />";
            return GetLink(img, big, "_blank");
        }
    }
}
