/*
 * Rewrites upload addresses in article fields whose editor control is one of the keys returned by
 * GetChangeControlFunction. It first loads the channel-type field definitions that use those
 * controls and collects their distinct channel-type ids. For each id it loads the articles whose
 * channel has that type and passes every matching field of each article through
 * ChangeDotNetControl. Only articles with at least one field reported as changed are saved, with
 * one UpdateList call per channel type.
 */
using Lanravia;
using Lanravia.DAL;
using Lanravia.Member;
using Lanravia.Models;
using static Lanravia.UploadHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia.BLL
{
    /// <summary>
    /// 变更文章中的图片地址
    /// </summary>
    public class ArticleUploadFileChange : UploadFileChange
    {
        public override (long success, long error) Change()
        {
            long _success = 0;
            long _errors = 0;
            var mroot = FileUpload.GetRootUrl();
            var changeList = GetChangeControlFunction().Keys;
            var mWebInfoChannelTypeLists = WebInfoChannelTypeListManager.GetAllList(linqWhere: li => changeList.Contains(li.DoNetControl));
            if (mWebInfoChannelTypeLists != null)
            {
                // Removes duplicate type ids, so each channel type's articles are loaded and
                // processed once even when that type has several qualifying fields.
                List<long> webTypeIdList = new List<long>();
                foreach (var mWebInfoChannelTypeList in mWebInfoChannelTypeLists)
                {
                    if (!webTypeIdList.Contains(mWebInfoChannelTypeList.WebInfoChannelTypeId))
                    {
                        webTypeIdList.Add(mWebInfoChannelTypeList.WebInfoChannelTypeId);
                    }
                }
                foreach (long webTypeId in webTypeIdList)
                {
                    var mListModel = ArticleManager.GetAllList(linqWhere: li => li.Channel.WebInfoChannelTypeId == webTypeId);
                    List<Article> ListModel = new List<Article>();
                    if (mListModel != null && mListModel.Count > 0)
                    {
                        foreach (var r in mListModel)
                        {
                            bool changed = false;
                            // Only the field definitions of the current channel type apply to its
                            // articles.
                            foreach (var field in mWebInfoChannelTypeLists.FindAll(t => t.WebInfoChannelTypeId == webTypeId))
                            {
                                // Reads the field by name with an empty-string default, so an
                                // absent value is passed on as "" rather than null.
                                var mresult = ChangeDotNetControl(field.DoNetControl, r.Get<string>(field.Name, ""), r.ID);
                                changed |= mresult.Item1;
                                string html = mresult.Item2;
                                // The returned text is written back even when Item1 is false. Such
                                // an article is still saved only if another of its fields changed.
                                r.Set(field.Name, html);
                                // Counts are kept per field, not per article. An article with
                                // three qualifying fields adds three to the totals, and each false
                                // result counts as an error.
                                if (mresult.Item1)
                                {
                                    _success++;
                                }
                                else
                                {
                                    _errors++;
                                }
                            }
                            if (changed)
                            {
                                ListModel.Add(r);
                            }
                        }
                        if (ListModel != null && ListModel.Count > 0)
                        {
                            ArticleServices.UpdateList(ListModel);
                        }
                    }
                }

            }
            return (_success, _errors);
        }
    }
}
