/*
 * Defines storage providers for uploaded files and the provider the site uses. LocalFileUpload
 * checks the extension against UploadHelper.AllowExtensions, writes the stream under rootPath in a
 * per-day folder with a freshly generated name, and returns the file's URL. UploadHelper exposes
 * that provider and collects the root URLs of the configured providers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 文件存储方式
    /// </summary>
    public abstract class FileUploadProvider
    {
        /// <summary>
        /// 存储的域名（如 http://img.a.com），空为本站
        /// </summary>
        public abstract string Domain { get; }

        /// <summary>
        /// 文件根地址（域名+根路径），以 / 结尾
        /// </summary>
        public abstract string GetRootUrl();

        /// <summary>
        /// 保存文件，返回访问地址；扩展名不允许时返回 null
        /// </summary>
        public abstract string Save(Stream stream, string fileName);
    }

    /// <summary>
    /// 本站文件夹存储：保存到站点下 rootPath 对应的文件夹（按日期分目录，文件名重新生成）
    /// </summary>
    public class LocalFileUpload : FileUploadProvider
    {
        /// <summary>
        /// A site-relative prefix such as "/upload/" that serves both as the URL prefix and,
        /// through FileHelper.MapPath, as the physical folder; Save appends to it directly, so it
        /// needs its trailing slash.
        /// </summary>
        private readonly string rootPath;

        public LocalFileUpload(string rootPath)
        {
            this.rootPath = rootPath;
        }

        public override string Domain => "";

        public override string GetRootUrl()
        {
            // Domain is empty, so the root URL is just rootPath.
            return Domain + rootPath;
        }

        public override string Save(Stream stream, string fileName)
        {
            string extension = FileHelper.GetFileExtension(fileName);
            // GetFileExtension lower-cases the extension, so "a.JPG" matches ".jpg"; a file with
            // no extension gives "" and is rejected.
            if (!UploadHelper.AllowExtensions.Contains(extension))
            {
                return null;
            }
            // The result looks like "/upload/<yyyyMMdd>/<32 hex chars>.png"; the uploaded name
            // contributes only its extension.
            string url = rootPath + DateTime.Now.ToString("yyyyMMdd") + "/" + Guid.NewGuid().ToString("N") + extension;
            string path = FileHelper.MapPath(url);
            // CreateDirectory also creates any missing parent folders and does nothing if the
            // folder exists.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var file = File.Create(path))
            {
                // Copies from the stream's current position; the stream is not disposed here.
                stream.CopyTo(file);
            }
            return Domain + url;
        }
    }

    /// <summary>
    /// 上传帮助类
    /// </summary>
    public class UploadHelper
    {
        /// <summary>
        /// 允许上传的扩展名
        /// </summary>
        public static readonly HashSet<string> AllowExtensions = new HashSet<string>(
            ".jpg .jpeg .png .gif .bmp .webp .ico .pdf .doc .docx .xls .xlsx .ppt .pptx .txt .csv .zip .rar .7z .mp3 .wav .mp4 .avi .mov .wmv .flv".Split(' '));

        /// <summary>
        /// 本地上传：站点 ~/upload/ 文件夹
        /// </summary>
        public static FileUploadProvider LocalUpload { get; } = new LocalFileUpload("/upload/");

        /// <summary>
        /// 静态文件（content/ 模板样式脚本等）的独立存储；本站未配置，为 null 时使用站点根目录
        /// </summary>
        public static FileUploadProvider StaticFileUpload => null;

        /// <summary>
        /// 当前上传根地址及已配置的全部存储的根地址
        /// </summary>
        public static (string rootPath, IList<string> list) GetUploadList()
        {
            // The tuple holds the local root plus the roots of all non-null providers; while
            // StaticFileUpload is null the list is just ["/upload/"].
            return (LocalUpload.GetRootUrl(), new[] { LocalUpload, StaticFileUpload }.Where(m => m != null).Select(m => m.GetRootUrl()).ToList());
        }
    }
}
