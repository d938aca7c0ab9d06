/*
 * Rewrites stored file URLs so they point at the current upload storage after a storage switch.
 * ChangeFilePath handles one URL by swapping an old root prefix, taken from the local storage in
 * plain and domain-qualified form, for the root of FileUpload. ChangeText applies that to every
 * regex match in a longer text. ChangeHtml and the control table from GetChangeControlFunction
 * send HTML, list values and single-file values to the matching path. Subclasses implement Change
 * to walk their own data and report counts. FileUpload must hold the new storage before Change
 * runs, because every call reads the new root from it.
 */
using Lanravia.Enum;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanravia
{
    /// <summary>
    /// 上传存储更换后，把已保存的文件地址从旧存储的根地址改为新存储（FileUpload）的根地址
    /// </summary>
    public abstract class UploadFileChange
    {
        /// <summary>
        /// 执行更换
        /// </summary>
        /// <returns>成功数量、失败数量</returns>
        public abstract (long success, long error) Change();

        /// <summary>
        /// 当前（新）存储：配置了静态文件存储时为静态文件存储，否则为本地存储；更换存储的模块先设为新存储，再调用各实现的 Change()
        /// </summary>
        public static FileUploadProvider FileUpload { get; set; } = UploadHelper.StaticFileUpload ?? UploadHelper.LocalUpload;

        /// <summary>
        /// 旧存储的根地址（本地存储的根地址及带域名的形式），长的在前
        /// </summary>
        private static List<string> GetOldRootList(string newRoot)
        {
            // Only the local storage's root counts as old; URLs under any other earlier storage
            // are left unchanged.
            var list = new List<string>();
            var local = UploadHelper.LocalUpload;
            var root = local?.GetRootUrl();
            if (!string.IsNullOrWhiteSpace(root))
            {
                list.Add(root);
                if (root.StartsWith("/") && !root.StartsWith("//") && !string.IsNullOrWhiteSpace(local.Domain))
                {
                    list.Add(local.Domain.TrimEnd('/') + root);
                }
            }
            // Removing the new root stops URLs that already use it from being rewritten, so when
            // the local storage is itself the new storage the list is empty. Longest first lets
            // the more specific root win when one root is a prefix of another.
            return list.Where(m => !string.Equals(m, newRoot, StringComparison.OrdinalIgnoreCase)).OrderByDescending(m => m.Length).ToList();
        }

        /// <summary>
        /// 更换单个文件地址
        /// </summary>
        /// <param name="filePath">原地址</param>
        /// <param name="uploadType">文件类型</param>
        /// <param name="id">所属数据编号</param>
        /// <returns>是否更换、新地址（未更换时为原地址）</returns>
        public static (bool hasChange, string filePath) ChangeFilePath(string filePath, UploadType uploadType, long id)
        {
            string newRoot = FileUpload?.GetRootUrl();
            // An empty path, a missing new root, or a path that already starts with the new root
            // (compared case-insensitively) is returned unchanged.
            if (string.IsNullOrWhiteSpace(filePath) || string.IsNullOrWhiteSpace(newRoot) || filePath.StartsWith(newRoot, StringComparison.OrdinalIgnoreCase))
            {
                return (false, filePath);
            }
            foreach (var oldRoot in GetOldRootList(newRoot))
            {
                if (filePath.StartsWith(oldRoot, StringComparison.OrdinalIgnoreCase))
                {
                    return (true, newRoot.TrimEnd('/') + "/" + filePath.Substring(oldRoot.Length).TrimStart('/'));
                }
            }
            // A path under no old root keeps its value and reports no change.
            return (false, filePath);
        }

        /// <summary>
        /// 更换HTML中src、href等属性里的文件地址
        /// </summary>
        /// <returns>成功数量、失败数量、新HTML</returns>
        public static (long success, long error, string html) ChangeHtml(string html, long id)
        {
            return ChangeText(html, HtmlUrlRegex, UploadType.栏目文件, id);
        }

        /// <summary>
        /// The lookbehind requires src, href, poster or data-src, then "=", then an optional quote,
        /// and the match runs up to a quote, whitespace or "&gt;": in &lt;img
        /// src="/upload/a.jpg"&gt; it matches /upload/a.jpg.
        /// </summary>
        private static readonly Regex HtmlUrlRegex = new Regex(@"(?<=\b(?:src|href|poster|data-src)\s*=\s*[""']?)[^""'\s>]+", RegexOptions.IgnoreCase);

        /// <summary>
        /// 列表类控件值（JSON或逗号分隔）中的地址
        /// </summary>
        private static readonly Regex ListUrlRegex = new Regex(@"[^""',\s\[\]{}]+");

        /// <summary>
        /// 更换文本中匹配到的文件地址；只统计属于旧存储的地址
        /// </summary>
        private static (long success, long error, string html) ChangeText(string text, Regex urlRegex, UploadType uploadType, long id)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return (0, 0, text);
            }
            long success = 0, error = 0;
            // The old roots are computed once for the whole text instead of once per match.
            var oldRoots = GetOldRootList(FileUpload?.GetRootUrl());
            // The evaluator increments the captured counters; Regex.Replace calls it
            // synchronously, so the counts are final when Replace returns.
            string result = urlRegex.Replace(text, match =>
            {
                // Matches outside the old roots, such as other links or plain words in list
                // values, are kept and counted neither as success nor as error.
                if (!oldRoots.Any(root => match.Value.StartsWith(root, StringComparison.OrdinalIgnoreCase)))
                {
                    return match.Value;
                }
                // An error is counted only when an old-root URL is not rewritten, for example when
                // FileUpload has no root URL. In that case GetOldRootList(null) keeps every old
                // root and ChangeFilePath returns no change.
                var change = ChangeFilePath(match.Value, uploadType, id);
                if (change.hasChange)
                {
                    success++;
                }
                else
                {
                    error++;
                }
                return change.filePath;
            });
            return (success, error, result);
        }

        /// <summary>
        /// 含上传文件的控件及其地址更换方法
        /// </summary>
        public static Dictionary<DoNetControl, Func<string, long, (bool, string)>> GetChangeControlFunction()
        {
            // Treats the whole value as one URL for a fixed upload type.
            Func<UploadType, Func<string, long, (bool, string)>> single = uploadType => (value, id) => ChangeFilePath(value, uploadType, id);
            Func<UploadType, Func<string, long, (bool, string)>> list = uploadType => (value, id) =>
            {
                // A list value counts as changed when at least one URL in it was rewritten; the
                // error count is dropped here.
                var r = ChangeText(value, ListUrlRegex, uploadType, id);
                return (r.success > 0, r.html);
            };
            // The dictionary and its delegates are rebuilt on every call. Controls with no entry,
            // such as plain text fields, are not in it.
            return new Dictionary<DoNetControl, Func<string, long, (bool, string)>>
            {
                { DoNetControl.Image, single(UploadType.栏目单图) },
                { DoNetControl.Thumbnail, single(UploadType.栏目缩略图) },
                { DoNetControl.File, single(UploadType.栏目文件) },
                { DoNetControl.Excel, single(UploadType.栏目文件) },
                { DoNetControl.PDF, single(UploadType.栏目PDF) },
                { DoNetControl.Audio, single(UploadType.栏目音频) },
                { DoNetControl.Video, single(UploadType.栏目视频) },
                { DoNetControl.Attachment, single(UploadType.栏目附件) },
                { DoNetControl.Zip, single(UploadType.栏目压缩包) },
                { DoNetControl.Images, list(UploadType.栏目单图) },
                { DoNetControl.ImageList, list(UploadType.栏目单图) },
                { DoNetControl.ImageTextList, list(UploadType.栏目单图) },
                { DoNetControl.WaterMark, list(UploadType.栏目单图) },
                { DoNetControl.VideoList, list(UploadType.栏目视频) },
                { DoNetControl.PDFTextList, list(UploadType.栏目PDF) },
                { DoNetControl.Editor, (value, id) => { var r = ChangeHtml(value, id); return (r.success > 0, r.html); } },
            };
        }

        /// <summary>
        /// 按控件类型更换值中的文件地址
        /// </summary>
        /// <returns>是否更换、新值（未更换时为原值）</returns>
        public static (bool, string) ChangeDotNetControl(DoNetControl control, string value, long id)
        {
            // A control without an entry comes back as (false, value), unchanged.
            if (GetChangeControlFunction().TryGetValue(control, out var fun))
            {
                return fun(value, id);
            }
            return (false, value);
        }
    }
}
