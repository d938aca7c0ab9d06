/*
 * Rewrites the stored upload-file references in channel records and counts how many references
 * were changed and how many were not. Field configurations are read once and limited to the
 * control kinds in GetChangeControlFunction's keys, then grouped by WebInfoChannelTypeId. For each
 * group, the matching channels are loaded and each configured field is passed through
 * ChangeFilePath or ChangeHtml. New values are written back with model.Set, and the changed
 * channels of that group are saved in a single UpdateList call. The returned tuple sums the
 * per-reference counts across every group.
 */
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia.BLL
{
    /// <summary>
    /// 栏目上传文件更换
    /// </summary>
    public class ChannelUploadFileChange : UploadFileChange
    {
        /// <summary>
        /// 更换
        /// </summary>
        /// <returns></returns>
        public override (long success, long error) Change()
        {
            #region 初始化
            // Both counters run across every group, channel and field, and they count individual
            // file references, not channels. A channel with three rewritten images adds three to
            // successCount.
            long successCount = 0;
            long failCount = 0;
            string rootUrl = FileUpload.GetRootUrl();

            // Only the dictionary's keys are used here, and they decide which control kinds are
            // processed at all. A control kind that has a case in the switch below but is missing
            // from these keys is never loaded, so it is never changed.
            var changeList = GetChangeControlFunction().Keys;
            // The cast to List is needed because FindAll is used on configList later. A null
            // result casts to null and is caught by the next check, in which case Change returns
            // (0, 0) without touching any channel.
            var configList = (List<ChannelConfig>)ChannelConfigManager.GetAllList(0, li => changeList.Contains(li.DoNetControl));
            #endregion

            // With no matching configuration, nothing below runs and both counts stay zero.
            if (configList != null)
            {
                // This builds the distinct channel-type ids that have at least one selected
                // config, in order of first appearance. Contains is a linear scan, so each id is
                // added only once.
                List<long> webTypeIdList = new List<long>();

                foreach (var config in configList)
                {
                    if (!webTypeIdList.Contains(config.WebInfoChannelTypeId))
                    {
                        webTypeIdList.Add(config.WebInfoChannelTypeId);
                    }
                }

                // Each distinct type id is handled as an independent batch: load, rewrite, then
                // save.
                foreach (var webTypeId in webTypeIdList)
                {
                    IList<Lanravia.Models.Channel> channelList = null;
                    // A non-zero id selects exactly the channels of that type.
                    if (webTypeId != 0)
                    {
                        channelList = ChannelManager.GetAllList(0, li => li.WebInfoChannelTypeId == webTypeId);
                    }
                    else
                    {
                        // Id 0 is a catch-all group. It selects channels of type 0 plus any
                        // channel whose type id has no selected config. For example, with configs
                        // for types 0 and 5, a channel of type 7 lands here and is processed with
                        // the type-0 configs. If no config has type 0, channels like that type-7
                        // one are never visited.
                        channelList = ChannelManager.GetAllList(0, li => li.WebInfoChannelTypeId == 0 || !webTypeIdList.Contains(li.WebInfoChannelTypeId));
                    }

                    // A new list is made per group, so each UpdateList call saves only that
                    // group's channels.
                    List<Lanravia.Models.Channel> updateChannelList = new List<Lanravia.Models.Channel>();

                    if (channelList != null && channelList.Count > 0)
                    {
                        foreach (var model in channelList)
                        {
                            // Tracks whether any field of this channel was rewritten; only such
                            // channels are saved.
                            bool hasChange = false;

                            // The configs are filtered by the group's webTypeId, not the channel's
                            // own type id. This is what lets catch-all channels use the type-0
                            // field definitions.
                            var currentConfigList = configList.FindAll(t => t.WebInfoChannelTypeId == webTypeId);

                            foreach (var config in currentConfigList)
                            {
                                // config.Name is the field key read through model.Get with a ""
                                // default. In every case, a blank or whitespace value is skipped
                                // without adding to either counter.
                                switch (config.DoNetControl)
                                {
                                    // In the single-path cases, the whole field value is one path.
                                    // When ChangeFilePath reports hasChange, the field takes the
                                    // returned path and successCount rises. Any other result adds
                                    // to failCount, so the error total includes every reference
                                    // left as it was, whatever the reason.
                                    case DoNetControl.单图:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            // The UploadType chosen here, together with the
                                            // channel's ID, is passed along with the current path;
                                            // the cases below differ from this one only in that
                                            // UploadType.
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目单图, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // PDF fields follow the single-path pattern, using the 栏目PDF
                                    // upload type.
                                    case DoNetControl.PDF:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目PDF, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // File fields follow the single-path pattern, using 栏目文件.
                                    case DoNetControl.文件:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目文件, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // Audio fields follow the single-path pattern, using 栏目音频.
                                    case DoNetControl.音频:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目音频, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // Video fields follow the single-path pattern, using 栏目视频.
                                    case DoNetControl.视频:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目视频, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // Thumbnail fields follow the single-path pattern, using
                                    // 栏目缩略图.
                                    case DoNetControl.缩略图:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目缩略图, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // Attachment fields follow the single-path pattern, using
                                    // 栏目附件.
                                    case DoNetControl.附件:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目附件, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // Archive fields follow the single-path pattern, using 栏目压缩包.
                                    case DoNetControl.压缩包:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeFilePath(model.Get<string>(config.Name, ""), UploadType.栏目压缩包, model.ID);

                                            if (changeRes.hasChange)
                                            {
                                                model.Set(config.Name, changeRes.filePath);
                                                hasChange = true;
                                                successCount++;
                                            }
                                            else
                                            {
                                                failCount++;
                                            }
                                        }
                                        break;
                                    // Rich text is handed whole to ChangeHtml, which returns the
                                    // rewritten html and its own success and error counts; both
                                    // counts are added to the totals. hasChange is set even when
                                    // ChangeHtml reports zero successes, so any channel with
                                    // non-blank rich text in a selected field is saved.
                                    case DoNetControl.富文本:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            var changeRes = ChangeHtml(model.Get<string>(config.Name, ""), model.ID);
                                            model.Set(config.Name, changeRes.html);

                                            hasChange = true;
                                            successCount += changeRes.success;
                                            failCount += changeRes.error;
                                        }
                                        break;
                                    // In the list cases, the stored string is parsed into items,
                                    // and each item's path is rewritten with string.Replace on the
                                    // raw text, so the stored format stays as it was. Replace
                                    // substitutes every occurrence. If the same path appears in
                                    // two items, the first item's call rewrites both, and the
                                    // second call replaces nothing but is still counted.
                                    case DoNetControl.图文列表:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            string tempValue = model.Get<string>(config.Name, "");
                                            // The parse uses the value read again from the model;
                                            // this is the same string held in tempValue.
                                            var imageList = UIContextBase.UploaderImageList.GetListValue(model.Get<string>(config.Name, ""));

                                            if (imageList != null && imageList.Count > 0)
                                            {
                                                foreach (var image in imageList)
                                                {
                                                    var changeRes = ChangeFilePath(image, UploadType.栏目单图, model.ID);

                                                    if (changeRes.hasChange)
                                                    {
                                                        // Later replacements work on the already-updated
                                                        // tempValue, so each step builds on the one before.
                                                        tempValue = tempValue.Replace(image, changeRes.filePath);
                                                        hasChange = true;
                                                        successCount++;
                                                    }
                                                    else
                                                    {
                                                        failCount++;
                                                    }
                                                }
                                            }

                                            // The value is written back even when no item changed.
                                            // That alone does not mark the channel for saving.
                                            model.Set(config.Name, tempValue);
                                        }
                                        break;
                                    // For image-text groups, only each item's Image is rewritten,
                                    // always with the 栏目单图 type; any other member of an item stays
                                    // as stored.
                                    case DoNetControl.图文组列表:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            string tempValue = model.Get<string>(config.Name, "");
                                            var imageTextList = UIContextBase.UploaderImageText.GetListValue(model.Get<string>(config.Name, ""));

                                            if (imageTextList != null && imageTextList.Count > 0)
                                            {
                                                foreach (var imageText in imageTextList)
                                                {
                                                    var changeRes = ChangeFilePath(imageText.Image, UploadType.栏目单图, model.ID);

                                                    if (changeRes.hasChange)
                                                    {
                                                        // Only the text of the old Image path is replaced in
                                                        // the raw value; the item structure is never
                                                        // re-serialized.
                                                        tempValue = tempValue.Replace(imageText.Image, changeRes.filePath);
                                                        hasChange = true;
                                                        successCount++;
                                                    }
                                                    else
                                                    {
                                                        failCount++;
                                                    }
                                                }
                                            }

                                            model.Set(config.Name, tempValue);
                                        }
                                        break;
                                    // For watermark lists, each item's markUrl is the path that
                                    // gets rewritten, using 栏目单图.
                                    case DoNetControl.水印图片:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            string tempValue = model.Get<string>(config.Name, "");
                                            var imageList = UIContextBase.WaterMarkList.GetListValue(model.Get<string>(config.Name, ""));

                                            if (imageList != null && imageList.Count > 0)
                                            {
                                                foreach (var image in imageList)
                                                {
                                                    var changeRes = ChangeFilePath(image.markUrl, UploadType.栏目单图, model.ID);

                                                    if (changeRes.hasChange)
                                                    {
                                                        tempValue = tempValue.Replace(image.markUrl, changeRes.filePath);
                                                        hasChange = true;
                                                        successCount++;
                                                    }
                                                    else
                                                    {
                                                        failCount++;
                                                    }
                                                }
                                            }

                                            model.Set(config.Name, tempValue);
                                        }
                                        break;
                                    // Video lists are parsed with UploaderImageText2, and only
                                    // each item's Image is rewritten, using 栏目单图.
                                    case DoNetControl.视频列表:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            string tempValue = model.Get<string>(config.Name, "");
                                            var imageTextList = UIContextBase.UploaderImageText2.GetListValue(model.Get<string>(config.Name, ""));

                                            if (imageTextList != null && imageTextList.Count > 0)
                                            {
                                                foreach (var imageText in imageTextList)
                                                {
                                                    var changeRes = ChangeFilePath(imageText.Image, UploadType.栏目单图, model.ID);

                                                    if (changeRes.hasChange)
                                                    {
                                                        tempValue = tempValue.Replace(imageText.Image, changeRes.filePath);
                                                        hasChange = true;
                                                        successCount++;
                                                    }
                                                    else
                                                    {
                                                        failCount++;
                                                    }
                                                }
                                            }

                                            model.Set(config.Name, tempValue);
                                        }
                                        break;
                                    // For PDF lists, each item's Image is rewritten using the
                                    // 栏目PDF type, unlike the other list cases.
                                    case DoNetControl.PDF图文列表:
                                        if (!string.IsNullOrWhiteSpace(model.Get<string>(config.Name, "")))
                                        {
                                            string tempValue = model.Get<string>(config.Name, "");
                                            var pdfTextList = UIContextBase.UploaderPDFTextList.GetListValue(model.Get<string>(config.Name, ""));

                                            if (pdfTextList != null && pdfTextList.Count > 0)
                                            {
                                                foreach (var item in pdfTextList)
                                                {
                                                    var changeRes = ChangeFilePath(item.Image, UploadType.栏目PDF, model.ID);

                                                    if (changeRes.hasChange)
                                                    {
                                                        tempValue = tempValue.Replace(item.Image, changeRes.filePath);
                                                        hasChange = true;
                                                        successCount++;
                                                    }
                                                    else
                                                    {
                                                        failCount++;
                                                    }
                                                }
                                            }

                                            model.Set(config.Name, tempValue);
                                        }
                                        break;
                                    // A selected control kind without a case here is loaded but
                                    // left unchanged and uncounted.
                                    default:
                                        break;
                                }
                            }

                            // Only channels with at least one rewritten reference are queued,
                            // which keeps untouched rows out of the update.
                            if (hasChange)
                            {
                                updateChannelList.Add(model);
                            }
                        }

                        if (updateChannelList != null && updateChannelList.Count > 0)
                        {
                            // All changed channels of the group are saved together. The counters
                            // were already raised before this call, so if it throws, Change exits
                            // without returning them.
                            DAL.ChannelServices.UpdateList(updateChannelList);
                        }
                    }
                }
            }

            // Totals cover every group. For example, one channel with a changed thumbnail and rich
            // text reporting 3 successes and 1 error gives (4, 1).
            return (successCount, failCount);
        }
    }
}
