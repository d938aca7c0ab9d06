/*
 * View models for image-text list items, watermark entries and the admin list and add/edit pages.
 * ListModel carries the site, a title and prebuilt HTML for the table and for scripts and styles.
 * AddModel extends it with the form HTML. GetSysUrl builds admin links from the site's SysPath.
 */
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 图文列表项
    /// </summary>
    public class ImageTextListModel
    {
        public string Image { get; set; }
        public string Title { get; set; }
        public string Url { get; set; }
        public string Comment { get; set; }
    }

    /// <summary>
    /// 水印图片项
    /// </summary>
    public class WaterMarkModel
    {
        public string markUrl { get; set; }
    }

    /// <summary>
    /// 后台列表页模型(~/Views/Manager/List.cshtml)
    /// </summary>
    public class ListModel
    {
        public WebInfo WebInfo { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// 表格HTML
        /// </summary>
        public HtmlString Content { get; set; }
        public HtmlString ScriptCss { get; set; }

        public ListModel(WebInfo webInfo, string title)
        {
            WebInfo = webInfo;
            Title = title;
        }

        /// <summary>
        /// 后台地址:/{SysPath}{path}
        /// </summary>
        public string GetSysUrl(string path)
        {
            // A null WebInfo or SysPath gives an empty prefix, so path "Channel/List" becomes
            // "/Channel/List". With SysPath "admin/" the same path becomes "/admin/Channel/List".
            // No slash is inserted between SysPath and path, so the separator must come from one
            // of them.
            return "/" + (WebInfo?.SysPath ?? "") + path;
        }
    }

    /// <summary>
    /// 后台添加/编辑页模型(~/Views/Manager/Add.cshtml)
    /// </summary>
    public class AddModel : ListModel
    {
        /// <summary>
        /// 表单HTML
        /// </summary>
        public HtmlString FormItemList { get; set; }

        public AddModel(WebInfo webInfo, string title) : base(webInfo, title)
        {
        }
    }
}
