/*
 * Turns site-relative paths into physical paths and reads extensions from file names. MapPath
 * strips leading "~", "/" and "\" so that "/a", "~/a" and "a" all resolve the same way. It uses
 * the ASP.NET hosting environment when the code runs inside a hosted site, and otherwise falls
 * back to the application base directory.
 */
using System;
using System.IO;
using System.Web.Hosting;

namespace Lanravia
{
    /// <summary>
    /// 文件帮助类
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 站点相对路径（/xx、~/xx 或 xx）转为物理路径
        /// </summary>
        public static string MapPath(string path)
        {
            // TrimStart removes every leading occurrence of any of the three characters, so
            // "~/upload/x.png" becomes "upload/x.png"; null becomes "".
            string relative = (path ?? "").TrimStart('~', '/', '\\');
            if (HostingEnvironment.IsHosted)
            {
                return HostingEnvironment.MapPath("~/" + relative);
            }
            // Outside a hosted site, forward slashes are converted to the platform separator
            // before combining with the base directory.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, relative.Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// 网站根目录（站点文件夹）下的物理路径
        /// </summary>
        public static string WwwrootMapPath(string path)
        {
            return MapPath(path);
        }

        /// <summary>
        /// 文件是否存在
        /// </summary>
        public static bool IsExist(string path)
        {
            return !string.IsNullOrEmpty(path) && File.Exists(path);
        }

        /// <summary>
        /// 获取文件扩展名（小写，含点），无扩展名返回空
        /// </summary>
        public static string GetFileExtension(string fileName)
        {
            string name = fileName ?? "";
            // Drops any directory part first, so a dot in a folder name such as "a.b/file" is not
            // taken as the extension; with no separator LastIndexOfAny gives -1 and +1 keeps the
            // whole name.
            name = name.Substring(name.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            int index = name.LastIndexOf('.');
            // "Photo.JPG" gives ".jpg", "file" gives "" and "name." gives ".".
            return index < 0 ? "" : name.Substring(index).ToLower();
        }
    }
}
