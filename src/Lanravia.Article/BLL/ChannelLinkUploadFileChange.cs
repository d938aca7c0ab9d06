/*
 * Moves file references in every ChannelLink record, across all sites, to the upload root. It
 * handles BackgroundImage and Image through ChangeFilePath and the Comment HTML through
 * ChangeHtml. Files that succeed and fail are counted, then all records are saved in one Update
 * call and the two counts are returned.
 */
using Lanravia;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Web;

namespace Lanravia.BLL
{
    /// <summary>
    /// 批量处理文件替换.
    /// </summary>
    public class ChannelLinkUploadFileChange : UploadFileChange
    {
        /// <summary>
        /// 执行处理文件格式.
        /// </summary>
        /// <returns>成功数量、失败数量.</returns>
        public override (long, long) Change()
        {
            long fileok = 0, errors = 0;
            // Any value already starting with this root URL counts as moved and is skipped, so a
            // rerun does not process or count it again.
            var roothost = FileUpload.GetRootUrl();
            var myCMSLink = ChannelLinkManager.GetAllList(0);
            if (myCMSLink != null && myCMSLink.Count > 0)
            {
                foreach (var item in myCMSLink)
                {
                    if (!string.IsNullOrWhiteSpace(item.BackgroundImage) && !item.BackgroundImage.StartsWith(roothost))
                    {//背景图片
                        // On failure the old path is kept and only the error count increases.
                        var (isok, newimgurl) = ChangeFilePath(item.BackgroundImage, UploadType.CMSLink, item.ID);
                        if (isok)
                        {
                            item.BackgroundImage = newimgurl;
                            fileok++;
                        }
                        else
                        {
                            errors++;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.Image) && !item.Image.StartsWith(roothost))
                    {
                        (bool imageIsok, string imageUrl) = ChangeFilePath(item.Image, UploadType.CMSLink, item.ID);
                        if (imageIsok)
                        {
                            item.Image = imageUrl;
                            fileok++;
                        }
                        else
                        {
                            errors++;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.Comment))
                    {//替换内容中的项目
                        // ChangeHtml returns its own success and failure counts, which are added
                        // to the totals. Comment always takes the returned HTML.
                        var (commentFileOK, commentErrorok, newComment) = ChangeHtml(item.Comment, item.ID);
                        item.Comment = newComment;
                        fileok += commentFileOK;
                        errors += commentErrorok;
                    }
                }
                // The whole list is written back in one call, including records that did not
                // change.
                ChannelLinkServices.Update(myCMSLink);
            }
            return (fileok, errors);
        }
    }
}
