/*
 * Clones a site's channel tree and the content attached to it into a new site. For a full or child
 * copy it first copies each channel, runs its text fields through ConvertToLanguageString for the
 * new Language, inserts it, and records source ID to new channel in copyDic. That map then drives
 * three batches (articles, about articles and channel links). Each batch is read by the old site's
 * ID, kept only if its channel was copied, converted, re-pointed at the new channel and
 * bulk-inserted. Channels must therefore be inserted before any content, because the content steps
 * read the new channel IDs from copyDic.
 */
using Lanravia.BLL;
using Lanravia.BLL.Ext;
using Lanravia.DAL;
using Lanravia.Enum;
using Lanravia.Models;
using Lanravia.Utility;
using Lanravia.Web.BLL.Ext;
using System;
using System.Collections.Generic;

namespace Lanravia
{
    public class ChannelCopyWebInfo : ICopyWebInfo
    {
        public override void Copy(WebInfo newWebInfo, WebInfo oldWebInfo)
        {
            // Any other CopyWebType value leaves this method without effect, so no channels or
            // content are copied by this class.
            if (newWebInfo.CopyWebType == CopyWebType.CopyWeb || newWebInfo.CopyWebType == CopyWebType.CopyChildWeb)
            {
                // The fetched list is walked in order, and that order matters for the parent
                // remapping below.
                IList<Channel> channelList = ChannelManager.GetAllChildList(oldWebInfo.ID, 0, null);
                if (channelList != null && channelList.Count > 0)
                {
                    // Keyed by source channel ID; Key holds the inserted copy and Value the source
                    // channel. Only channels whose insert succeeded are added, so membership in
                    // this map is the test every later section uses to decide whether a record is
                    // copied.
                    Dictionary<long, KeyValuePair<Channel, Channel>> copyDic = new Dictionary<long, KeyValuePair<Channel, Channel>>();

                    // One insert per channel, unlike the batched content inserts below, because
                    // each new ID must exist before child channels and content can reference it.
                    foreach (Channel channel in channelList)
                    {
                        // A fresh Channel is filled from the source; fields not reassigned below
                        // keep whatever CopyToModel produced.
                        Channel newChannel = channel.CopyToModel(new Channel());
                        // Each of these text fields, Banner included, goes through the same
                        // conversion with the new site's Language.
                        newChannel.Title = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.Title);
                        newChannel.TitleSub = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.TitleSub);
                        newChannel.SeoTitle = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.SeoTitle);
                        newChannel.SeoKeywords = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.SeoKeywords);
                        newChannel.SeoDescription = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.SeoDescription);
                        newChannel.Banner = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.Banner);
                        newChannel.Profile = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.Profile);
                        newChannel.TopDes = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.TopDes);
                        newChannel.Comment = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.Comment);
                        newChannel.text1 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.text1);
                        newChannel.text2 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.text2);
                        newChannel.text3 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.text3);
                        newChannel.text4 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.text4);
                        newChannel.text5 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, newChannel.text5);
                        newChannel.WebInfoId = newWebInfo.ID;
                        // Both the foreign key and the WebInfo reference point at the new site, so
                        // the inserted row and the in-memory object agree.
                        newChannel.WebInfo = newWebInfo;

                        // A parent is remapped only if it was inserted earlier in this loop.
                        // Example: list [A (ID 5, parent 0), B (ID 9, parent 5)]; A is inserted
                        // as, say, ID 40 and mapped 5 to A', so B' gets ParentId 40. If B came
                        // before A, or A's insert failed, B' would get ParentId 0.
                        if (copyDic.ContainsKey(channel.ParentId))
                        {
                            // Key is the inserted copy, so this takes its new ID rather than the
                            // source parent's ID.
                            newChannel.ParentId = copyDic[channel.ParentId].Key.ID;
                        }
                        else
                        {
                            newChannel.ParentId = 0;
                        }

                        // A result of 0 or less leaves the channel out of copyDic, so its children
                        // fall back to ParentId 0 and its articles, about articles and links are
                        // skipped. The new ID used later is read from newChannel's ID.
                        if (ChannelServices.Insert(newChannel) > 0)
                        {
                            copyDic.Add(channel.ID, new KeyValuePair<Channel, Channel>(newChannel, channel));
                        }

                    }

                    #region article
                    // Articles are selected through their Channel's WebInfoId, so all of the old
                    // site's articles are read, but only those whose channel is in copyDic are
                    // copied.
                    IList<Article> articleList = ArticleManager.GetAllList(0, li => li.Channel.WebInfoId == oldWebInfo.ID);
                    if (articleList != null && articleList.Count > 0)
                    {
                        List<Article> newArticleList = new List<Article>();
                        foreach (Article article in articleList)
                        {
                            // Articles whose channel was not copied are skipped entirely rather
                            // than attached to some other channel.
                            if (copyDic.ContainsKey(article.channelId))
                            {
                                //直接藕断丝连复制吧
                                Article resultArticle = article.CopyToModel(new Article());
                                // Empty or whitespace customUrl values stay as copied. Otherwise
                                // the old WebPath prefix, compared case-insensitively, is swapped
                                // for the new one, and a URL without that prefix gets the new
                                // WebPath prepended.
                                if (!string.IsNullOrWhiteSpace(resultArticle.customUrl))
                                {
                                    if (resultArticle.customUrl.ToLower().StartsWith(oldWebInfo.WebPath.ToLower()))
                                    {
                                        // Example: old WebPath "/en/", new "/fr/", customUrl
                                        // "/EN/news/1"; the lower-cased URL starts with "/en/",
                                        // Substring(4) gives "news/1", and the result is
                                        // "/fr/news/1". A URL "news/1" would instead become
                                        // "/fr/news/1" through the else branch.
                                        resultArticle.customUrl = newWebInfo.WebPath + resultArticle.customUrl.Substring(oldWebInfo.WebPath.Length);
                                    }
                                    else
                                    {
                                        resultArticle.customUrl = newWebInfo.WebPath + resultArticle.customUrl;
                                    }
                                }
                                // Title, SEO, image, profile, comment and text1 to text17 fields
                                // all pass through the same conversion; any field not listed keeps
                                // its copied value.
                                resultArticle.title = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.title);
                                resultArticle.titleSub = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.titleSub);
                                resultArticle.seoTitle = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.seoTitle);
                                resultArticle.seoKeywords = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.seoKeywords);
                                resultArticle.seoDescription = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.seoDescription);
                                resultArticle.img = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.img);
                                resultArticle.image = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.image);
                                resultArticle.images = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.images);
                                resultArticle.imagesTitle = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.imagesTitle);
                                resultArticle.profile = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.profile);
                                resultArticle.comment = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.comment);
                                resultArticle.text1 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text1);
                                resultArticle.text2 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text2);
                                resultArticle.text3 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text3);
                                resultArticle.text4 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text4);
                                resultArticle.text5 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text5);
                                resultArticle.text6 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text6);
                                resultArticle.text7 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text7);
                                resultArticle.text8 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text8);
                                resultArticle.text9 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text9);
                                resultArticle.text10 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text10);
                                resultArticle.text11 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text11);
                                resultArticle.text12 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text12);
                                resultArticle.text13 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text13);
                                resultArticle.text14 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text14);
                                resultArticle.text15 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text15);
                                resultArticle.text16 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text16);
                                resultArticle.text17 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultArticle.text17);
                                // Both channelId and the Channel reference are set to the inserted
                                // copy, so the article no longer refers to the old site's channel.
                                resultArticle.channelId = copyDic[article.channelId].Key.ID;
                                resultArticle.Channel = copyDic[article.channelId].Key;
                                newArticleList.Add(resultArticle);
                            }
                        }
                        // One batch insert for every kept article; if no article's channel is in
                        // copyDic, the list passed here is empty.
                        ArticleServices.InsertList(newArticleList);
                    }
                    #endregion

                    #region aboutarticle
                    // About articles follow the same pattern as articles (filter by old site, keep
                    // only if the channel was copied), but customUrl is not rewritten.
                    IList<ArticleAbout> aboutArticleList = ArticleAboutManager.GetAllList(0, li => li.Channel.WebInfoId == oldWebInfo.ID);
                    if (aboutArticleList != null && aboutArticleList.Count > 0)
                    {
                        List<ArticleAbout> newAboutArticleList = new List<ArticleAbout>();
                        foreach (ArticleAbout aboutArticle in aboutArticleList)
                        {
                            if (copyDic.ContainsKey(aboutArticle.channelId))
                            {
                                //直接藕断丝连复制吧
                                ArticleAbout resultAboutArticle = aboutArticle.CopyToModel(new ArticleAbout());
                                // Title, SEO, image, comment and text1 to text8 fields are
                                // converted; any other field keeps its copied value.
                                resultAboutArticle.title = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.title);
                                resultAboutArticle.titleSub = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.titleSub);
                                resultAboutArticle.seoTitle = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.seoTitle);
                                resultAboutArticle.seoKeywords = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.seoKeywords);
                                resultAboutArticle.seoDescription = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.seoDescription);
                                resultAboutArticle.img = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.img);
                                resultAboutArticle.image = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.image);
                                resultAboutArticle.images = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.images);
                                resultAboutArticle.imagesTitle = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.imagesTitle);
                                resultAboutArticle.comment = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.comment);
                                resultAboutArticle.text1 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text1);
                                resultAboutArticle.text2 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text2);
                                resultAboutArticle.text3 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text3);
                                resultAboutArticle.text4 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text4);
                                resultAboutArticle.text5 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text5);
                                resultAboutArticle.text6 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text6);
                                resultAboutArticle.text7 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text7);
                                resultAboutArticle.text8 = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultAboutArticle.text8);
                                // Re-pointed the same way as articles: to the new channel's ID
                                // from copyDic and to the copy object itself.
                                resultAboutArticle.channelId = copyDic[aboutArticle.channelId].Key.ID;
                                resultAboutArticle.Channel = copyDic[aboutArticle.channelId].Key;
                                newAboutArticleList.Add(resultAboutArticle);
                            }
                        }
                        // Like the article batch, this holds only records whose channel is in
                        // copyDic.
                        ArticleAboutServices.InsertList(newAboutArticleList);
                    }
                    #endregion

                    #region ChannelLink
                    // Channel links come last, with only Title and Comment converted; the
                    // ChannelId lookup in copyDic decides which links are kept.
                    IList<ChannelLink> linkList = ChannelLinkManager.GetAllList(0, li => li.Channel.WebInfoId == oldWebInfo.ID);
                    if (linkList != null && linkList.Count > 0)
                    {
                        List<ChannelLink> newLinkList = new List<ChannelLink>();
                        foreach (ChannelLink link in linkList)
                        {
                            if (copyDic.ContainsKey(link.ChannelId))
                            {
                                //直接藕断丝连复制吧
                                ChannelLink resultLink = link.CopyToModel(new ChannelLink());
                                resultLink.Title = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultLink.Title);
                                resultLink.Comment = WebInfoManager.ConvertToLanguageString(newWebInfo.Language, resultLink.Comment);
                                resultLink.ChannelId = copyDic[link.ChannelId].Key.ID;
                                resultLink.Channel = copyDic[link.ChannelId].Key;
                                newLinkList.Add(resultLink);
                            }
                        }
                        // Runs once per Copy call with every kept link; links whose channel failed
                        // to insert are dropped without any error.
                        ChannelLinkServices.InsertList(newLinkList);
                    }
                    #endregion
                }
            }
        }
    }
}
