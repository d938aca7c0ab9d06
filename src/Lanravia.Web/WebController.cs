/*
 * Serves the public pages of a multi-site content system from channel records. Index picks a
 * channel from the request host or the configured default page, and QueryAndExe dispatches on the
 * action name of that channel's type. Each action (About, List, ListDetail, Tag and the rest)
 * resolves a root site and a current site, checks that the channel and its type match, fills a
 * WebModel and renders a Razor template chosen by id. WebModel holds what views share: the data
 * site versus the current site, the channel path, the signed-in member, head meta tags, and
 * helpers that build asset, API, template and translated-text values. Each action calls SetChannel
 * before SetLogin, because the login redirect compares the current channel's Url. Detail actions
 * also count views, redirect an article to its own channel's or custom address, and ListDownDetail
 * sends a stored file.
 */
using System.Collections;
using System.Collections.Generic;
using System.Web.Mvc;
using System;
using Lanravia.BLL;
using System.Web;
using Lanravia.Enum;
using Lanravia.Models;
using System.Text;
using System.Linq;
using Lanravia;
using System.IO;

namespace Lanravia
{
    /// <summary>
    /// Public actions take webId, the root site handed to WebModel, and realWebId, the site the
    /// visitor is on, which WebModel.GetCurrentWebInfo resolves against the request host. A channel
    /// whose type does not name controller "web" and the matching action is sent to the not-found
    /// page, so one channel type cannot be shown through another type's action.
    /// </summary>
    public class WebController : Controller
    {

        /// <summary>
        /// 依频道控制器加载页面
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult About(long webId, long realWebId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            // Two sites are resolved: the root site from webId here and the current site from
            // realWebId below. A missing or disabled site on either side ends in the not-found
            // redirect before any channel is read.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if(rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            // The nested type is named in full because the local variable WebModel declared below
            // is in scope across the whole method body, so a bare WebModel here would refer to
            // that variable before its declaration.
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null|| !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            // The constructor runs Load, so CurrentWebInfo, WebPath, SysPath, logos, footer and
            // public scripts are set before SetMeta and GetCshtmlPath use them further down.
            var WebModel = new WebModel<Models.Article>(rootWebInfo, webInfo.ID);
            WebModel.isDetail = false;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            // The type's names are compared in lower case, so "Web"/"About" also match. The null
            // check comes first so that a missing type record is turned away before its names are
            // read.
            if (webInfoChannelType == null ||webInfoChannelType.ControllerName.ToLower()!= "web"|| webInfoChannelType.ActionName.ToLower()!="about")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            // SetChannel fills channel, pathList and the parent and top ids, and it must run
            // before SetLogin, which reads channel.Url to decide whether the login redirect
            // carries a backUrl.
            WebModel.SetChannel(channel);
            // SetLogin returns Key true with a redirect to the login page when the channel
            // requires login and no active member is signed in; that redirect is returned
            // unchanged. Otherwise Key is false, and User and userId are filled whenever an active
            // member is found.
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;
           
            // Page numbers below 1, including the default 0, are stored as 1. For example,
            // pageIndex 0 or -3 gives WebModel.pageIndex 1, and pageIndex 4 stays 4.
            if (pageIndex < 1)
            {
                WebModel.pageIndex = 1;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }
            WebModel.keyText = keyText;
            // An About channel is bound to one article, found through its channel id. When none
            // exists the page still renders with channel data only, Content stays unset, and the
            // SEO values come from the channel.
            Lanravia.Models.Article content = Lanravia.BLL.ArticleManager.GetModelbyLid(channel.ID);
            if (content != null)
            {
                WebModel.articleId = content.ID;
                WebModel.Content = content;
                seoTitle = content.seoTitle;
                seoKeywords = content.seoKeywords;
                seoDescription = content.seoDescription;
                //浏览量加1
                Lanravia.BLL.ArticleManager.UpdateClicks(content.ID);
            }
            // The title falls back to the channel's SeoTitle on its own, independent of the
            // keywords and description test below.
            if (string.IsNullOrWhiteSpace(seoTitle))
            {
                seoTitle = WebModel.channel.SeoTitle;
            }
            // Keywords and description fall back to the channel's values together, and only when
            // both are blank. For example, article keywords "a,b" with an empty description keep
            // the empty description rather than taking the channel's.
            if (string.IsNullOrWhiteSpace(seoKeywords) && string.IsNullOrWhiteSpace(seoDescription))
            {
                seoKeywords = WebModel.channel.SeoKeywords;
                seoDescription = WebModel.channel.SeoDescription;
            }
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            // {page} in the SEO title is filled from the raw pageIndex argument, not from the
            // clamped model value. For example, "News {page}" with pageIndex 3 becomes "News 3".
            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            // The template is picked by id from the RazorCshtml dictionary: the channel's own
            // RazorCshtmlId when it is a key, otherwise the channel type's. The record's Name plus
            // ".cshtml" goes to GetCshtmlPath, which prefers the current site's view folder. If
            // the type's id is absent too, ?.Name yields null and the file name is just ".cshtml".
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if (cshtmlList.ContainsKey(channel.RazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }
        /// <summary>
        /// 依频道控制器加载页面
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult ArticleAbout(long webId, long realWebId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            // Follows the same steps as About, but builds a WebModel<ArticleAbout>, reads the
            // ArticleAbout record bound to the channel, and accepts only channel types whose
            // action is "articleabout".
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel<Models.ArticleAbout>(rootWebInfo, webInfo.ID);
            WebModel.isDetail = false;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "web" || webInfoChannelType.ActionName.ToLower() != "articleabout")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;

            if (pageIndex < 1)
            {
                WebModel.pageIndex = 1;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }
            WebModel.keyText = keyText;
            // The ArticleAbout record only supplies Content, articleId and the SEO fields. No
            // click count is written on this path.
            Lanravia.Models.ArticleAbout content = Lanravia.BLL.ArticleAboutManager.GetModelbyLid(channel.ID);
            if (content != null)
            {
                WebModel.articleId = content.ID;
                WebModel.Content = content;
                seoTitle = content.seoTitle;
                seoKeywords = content.seoKeywords;
                seoDescription = content.seoDescription;
            }
            if (string.IsNullOrWhiteSpace(seoTitle))
            {
                seoTitle = WebModel.channel.SeoTitle;
            }
            if (string.IsNullOrWhiteSpace(seoKeywords) && string.IsNullOrWhiteSpace(seoDescription))
            {
                seoKeywords = WebModel.channel.SeoKeywords;
                seoDescription = WebModel.channel.SeoDescription;
            }
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if (cshtmlList.ContainsKey(channel.RazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }
        /// <summary>
        /// 依地址加载页面
        /// </summary>
        /// <returns></returns>
        [Route("")]
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult Index()
        {
            // An IP redirect mode set in config, other than the default router's full type name
            // and registered in the helper's mode list, may send the visitor elsewhere first. An
            // empty root URL or "/" is ignored so that the home page does not redirect to itself.
            string Mode = WebConfigManager.GetConfigByCache().IPRedirectMode;
            if (!string.IsNullOrWhiteSpace(Mode) && Mode != typeof(DefaultIPRedirectRouter).FullName && IPRedirectRouterHelper.GetModeList().ContainsKey(Mode))
            {
                var url = IPRedirectRouterHelper.GetCurrentRootUrl();
                if(!string.IsNullOrWhiteSpace(url) && url != "/")
                {
                    return this.Redirect(url);
                }
            }
            string defaultPage = "";
            // The host part of the request is lowercased before lookup, so the domain map is
            // matched case-insensitively as long as its keys are stored in lower case.
            var authorityUrl = IPUrlHelper.GetAuthorityUrl().ToLower();
            var yuMingList = Lanravia.WebInfoManager.GetYuMingList();
            if (yuMingList.ContainsKey(authorityUrl))
            {
                // A host bound to a site goes straight to that site's home channel. The empty url
                // becomes "index.html" inside QueryAndExe. When no page is found, null falls
                // through to the config checks below.
                var action = QueryAndExe(yuMingList[authorityUrl].Key, "");
                if (action != null)
                {
                    return action;
                }
            }
            var webConfig = Lanravia.WebConfigManager.GetConfigByCache();
            if (webConfig!=null&&!string.IsNullOrWhiteSpace(webConfig.DefaultPage))
            {
                if (webConfig.DefaultPage.StartsWith("/")|| webConfig.DefaultPage.StartsWith("http://", StringComparison.OrdinalIgnoreCase)|| webConfig.DefaultPage.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    return new RedirectResult(webConfig.DefaultPage);
                }
                defaultPage = webConfig.DefaultPage;
            }
           
            // Only a blank or "index.html" default page triggers the channel search. Any other
            // relative name skips it and is redirected to at the end.
            if (string.IsNullOrWhiteSpace(defaultPage)|| defaultPage == "index.html")
            {
                var channels = Lanravia.BLL.ChannelManager.GetModelbyUrlNotLink("index.html");
                Lanravia.Models.Channel indexChannel = null;
                if (channels != null &&channels.Count()>0)
                {
                    foreach (var item in channels)
                    {
                        var channelWebInfo = WebInfoManager.GetModelbyCacheId(item.WebInfoId);
                        // Among all channels with url "index.html", one whose site has WebPath
                        // "default/" (case-insensitive) wins. If none does, the first in the
                        // returned order is used.
                        if (channelWebInfo != null && channelWebInfo.WebPath.ToLower()=="default/")
                        {
                            indexChannel = item;
                            break;
                        }
                    }
                    if (indexChannel==null)
                    {
                        indexChannel = channels.ElementAt(0);
                    }
                }
                if (indexChannel != null)
                {
                    // defaultPage is empty or "index.html" here, and both lead QueryAndExe to look
                    // up "index.html" within the chosen channel's site.
                    var action = QueryAndExe(indexChannel.WebInfoId, defaultPage);
                    if (action != null)
                    {
                        return action;
                    }
                }
               
            }
            // When nothing rendered, the browser is sent to a relative "index.html" or to the
            // configured page name.
            if (string.IsNullOrWhiteSpace(defaultPage))
            {
                defaultPage = "index.html";
            }
            return new RedirectResult(defaultPage);
        }
        /// <summary>
        /// 自动重定向
        /// </summary>
        /// <param name="webId">网站Id</param>
        /// <param name="url">地址</param>
        /// <returns></returns>
        private ActionResult QueryAndExe(long webId, string url)
        {
            // A blank address means the site's home page, looked up as the channel whose url is
            // "index.html".
            if (string.IsNullOrWhiteSpace(url))
            {
                url = "index.html";
            }
            // Channels are matched by url across all sites and then narrowed to the requested
            // site. When several remain, the first in the returned order is used.
            var channel = Lanravia.BLL.ChannelManager.GetModelbyUrlNotLink(url).Where(m=>m.WebInfoId== webId).FirstOrDefault();

            if (channel != null)
            {

                var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
                if (webInfoChannelType != null)
                {
                    var rootWebInfo = Lanravia.WebInfoManager.GetModelbyCacheId(channel.WebInfoId);
                    // Only types bound to this controller are run in-process. Types naming another
                    // controller are redirected to that controller further down.
                    if (webInfoChannelType.ControllerName.ToLower() == "web")
                    {
                        // The action methods are called directly, so MVC filter attributes on
                        // them, such as PageMemberUserValidate, are not run by the framework for
                        // this call. PageValidateAttribute.SetWebInfo is given the channel's site
                        // id first.
                        Lanravia.Models.PageValidateAttribute.SetWebInfo(rootWebInfo.ID);
                        switch (webInfoChannelType.ActionName.ToLower())
                        {
                            case "about":
                                // When the channel's site has CopyWebType.一致, the root webId
                                // becomes its CopyWebInfoId; otherwise it is the channel's own
                                // site. realWebId is always the channel's site. For example, site
                                // 8 with CopyWebType.一致 and CopyWebInfoId 2 calls About(2, 8,
                                // channelId, 0, null).
                                return this.About(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, channel.ID, 0, null);
                            case "list":
                                return this.List(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, channel.ID, 0, null);
                            case "listdetail":
                                // ListDetail takes articleId before channelId, so articleId 0 is
                                // passed and the channel id goes in the fourth position.
                                return this.ListDetail(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, 0, channel.ID, 0, null);
                            case "articleabout":
                                return this.ArticleAbout(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, channel.ID, 0, null);
                            case "emptylist":
                                return this.EmptyList(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, channel.ID, 0, null);
                            case "listdown":
                                return this.ListDown(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, channel.ID, 0, null);
                            case "tag":
                                return this.Tag(rootWebInfo.CopyWebType == CopyWebType.一致 ? rootWebInfo.CopyWebInfoId : channel.WebInfoId, channel.WebInfoId, channel.ID, 0, null);
                            // An action name not listed here falls through to the null result, and
                            // the caller tries its next option.
                            default:
                                break;
                        }
                    }
                    else if (!string.IsNullOrWhiteSpace(webInfoChannelType.ControllerName) && !string.IsNullOrWhiteSpace(webInfoChannelType.ActionName))
                    {
                        // Route values mirror the web actions' parameters, with webId and
                        // realWebId both set to the channel's site and an empty keyText.
                        return RedirectToAction(webInfoChannelType.ActionName, webInfoChannelType.ControllerName, new { webId = channel.WebInfoId, realWebId = channel.WebInfoId, channelId= channel.ID, pageIndex = 0, keyText = "" });
                    }
                }

            }
            // Null means no page was produced. Index then moves on to the config default page or
            // the final redirect.
            return null;
        }
        /// <summary>
        /// 重定向到某个地址
        /// </summary>
        /// <param name="url">地址</param>
        /// <returns></returns>
        public ActionResult RedirectUrl(string url)
        {
            // Url.IsLocalUrl accepts paths such as "/news" or "~/news" but rejects absolute and
            // protocol-relative addresses like "//host/x". A blank or non-local url gets a plain
            // 404 result rather than the not-found redirect used by the other actions.
            if (!string.IsNullOrWhiteSpace(url) && Url.IsLocalUrl(url))
            {
                return new RedirectResult(url);
            }
            return new HttpNotFoundResult();
        }
        /// <summary>
        /// 依频道控制器加载页面
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult EmptyList(long webId, long realWebId=0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
           
            // Renders a channel page without any article lookup. Title and SEO values come only
            // from the channel, and the channel type must have the action "emptylist".
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel(rootWebInfo, webInfo.ID);
            WebModel.isDetail = false;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            if (pageIndex < 1)
            {
                WebModel.pageIndex = 1;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }

            WebModel.keyText = keyText;
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "web" || webInfoChannelType.ActionName.ToLower() != "emptylist")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;
        
            seoTitle = WebModel.channel.SeoTitle;
            seoKeywords = WebModel.channel.SeoKeywords;
            seoDescription = WebModel.channel.SeoDescription;
            // The search text is recorded only when the clamped page is 1, so moving through later
            // pages does not record the same search again. A request with pageIndex 0 counts as
            // page 1.
            if (WebModel.pageIndex == 1)
            {
                Lanravia.BLL.SearchKeysManager.Insert(WebModel.CurrentWebId, WebModel.keyText);
            }
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if (cshtmlList.ContainsKey(channel.RazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }
        /// <summary>
        /// 依频道控制器加载内容
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult EmptyListDetail(long webId, long realWebId =0, long articleId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
           
            // Detail page under an "emptylist" channel. The articleId is only stored on the model
            // and no article is read here. The type check still expects "emptylist", and the
            // template comes from the Child template ids.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel(rootWebInfo, webInfo.ID);
            WebModel.isDetail = true;
           
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            
            // pageIndex is stored without clamping, unlike the list actions, so 0 stays 0 on the
            // model.
            WebModel.pageIndex = pageIndex;
            WebModel.keyText = keyText;
            WebModel.articleId = articleId;
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null ||webInfoChannelType.ControllerName.ToLower()!="web" || webInfoChannelType.ActionName.ToLower()!="emptylist")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.channelId = channelId;
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;

            seoTitle = WebModel.channel.SeoTitle;
            seoKeywords = WebModel.channel.SeoKeywords;
            seoDescription = WebModel.channel.SeoDescription;
            StringBuilder scriptCss = new StringBuilder();

                WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            // With isDetail true, SetMeta treats this as a channel page only when articleId is 0.
            // That decides whether GetMeta may fall back to the site's own keywords and
            // description.
            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            // Detail pages use ChildRazorCshtmlId: the channel's own when it is a dictionary key,
            // otherwise the channel type's child template.
            if (cshtmlList.ContainsKey(channel.ChildRazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.ChildRazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.ChildRazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }
        /// <summary>
        /// 依频道控制器加载页面
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult List(long webId, long realWebId =0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
          
            // Renders a channel's list page for types with action "list". No list items are loaded
            // here; the model carries the clamped page number and keyText, and SEO values come
            // from the channel alone.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel(rootWebInfo, webInfo.ID);
            WebModel.isDetail = false;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            if (pageIndex < 1)
            {
                WebModel.pageIndex = 1;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }
            WebModel.keyText = keyText;
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "web" || webInfoChannelType.ActionName.ToLower() != "list")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;
         
            seoTitle = WebModel.channel.SeoTitle;
            seoKeywords = WebModel.channel.SeoKeywords;
            seoDescription = WebModel.channel.SeoDescription;
            // The search text is logged only for the first page of results, including when keyText
            // is null or empty.
            if (WebModel.pageIndex == 1)
            {
                SearchKeysManager.Insert(WebModel.CurrentWebId, WebModel.keyText);
            }
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());
           
            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if(cshtmlList.ContainsKey(channel.RazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }


        /// <summary>
        /// 依频道控制器加载内容
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult ListDetail(long webId, long realWebId =0, long articleId = 0, long channelId = 0, int pageIndex = 0, string keyText = null )
        {
            // Shows one article in a list channel. It loads the article, redirects it to its own
            // channel's address or its custom address when the request came in another way, counts
            // the view, checks the login, then renders the child template. The requested channel
            // must be of type "list".
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel<Models.Article>(rootWebInfo, webInfo.ID);
            WebModel.isDetail = true;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
          
            // pageIndex is taken as given, with no clamping, and only fills {page} in the SEO
            // title.
            WebModel.pageIndex = pageIndex;
            WebModel.keyText = keyText;
           
            // A missing article or one with isShow false gives not-found before any channel is
            // consulted.
            Lanravia.Models.Article content = Lanravia.BLL.ArticleManager.GetModelbyId(articleId);
            if (content == null || !content.isShow)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if(content.channelId!= channelId)
            {
                // When the article belongs to another channel, the request is kept only if both
                // channels have the same child URL pattern, compared case-insensitively and
                // null-safe. For example, channels 3 and 5 with the same pattern render in place;
                // different patterns redirect to the article's own channel.
                if (Lanravia.BLL.ChannelManager.GetChannelChildUrl(content.channelId)?.ToLower() != Lanravia.BLL.ChannelManager.GetChannelChildUrl(channelId)?.ToLower())
                {
                    var newChannel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(content.channelId);
                    if(newChannel==null)
                    {
                        return CommonMvc.RedirectToNotFoundResult();
                    }
                    if (!newChannel.Status)
                    {
                        return CommonMvc.RedirectToNotFoundResult();
                    }
                    // The redirect target fills {channelId} and {articleId} in the owning
                    // channel's ChildUrl, or in its Url when ChildUrl is blank. For example,
                    // "news/{channelId}/{articleId}.html" for article 7 in channel 3 becomes
                    // "news/3/7.html" before GetWebUrl makes it site-relative.
                    if (!string.IsNullOrWhiteSpace(newChannel.ChildUrl))
                    {
                        return new RedirectResult(WebModel.GetWebUrl(newChannel.ChildUrl.Replace("{channelId}", "" + content.channelId).Replace("{articleId}", "" + content.ID)));
                    }
                    return new RedirectResult(WebModel.GetWebUrl(newChannel.Url.Replace("{channelId}", "" + content.channelId).Replace("{articleId}", "" + content.ID)));
                }
            }
            var webConfig = WebConfigManager.GetConfigByCache();
            // An article with a customUrl is redirected there unless the current page address
            // already contains it (case-insensitive) or the mode is CustomUrlRedirectMode.不重定向.
            // This keeps a request to the custom address from redirecting to itself.
            if (!string.IsNullOrWhiteSpace(content.customUrl)&&!IPUrlHelper.GetCurrentPage().ToLower().Contains(content.customUrl.ToLower()) && webConfig.CustomUrlRedirectMode != Lanravia.Enum.CustomUrlRedirectMode.不重定向)
            {
                // The second RedirectResult argument is the permanent flag. Every mode except
                // CustomUrlRedirectMode.短效重定向 sends a permanent (301) redirect, and that mode
                // sends a temporary (302) one.
                return new RedirectResult(WebModel.GetWebUrl(content.customUrl), webConfig.CustomUrlRedirectMode!= Lanravia.Enum.CustomUrlRedirectMode.短效重定向);
            }
            WebModel.articleId = content.ID;
            // The in-memory count is raised so the view shows the new total. UpdateClicks stores
            // the increment, before the login check further down runs.
            content.clicks =content.clicks+1;
            WebModel.Content = content;
            seoTitle = content.seoTitle;
            seoKeywords = content.seoKeywords;
            seoDescription = content.seoDescription;
            //浏览量加1
            Lanravia.BLL.ArticleManager.UpdateClicks(content.ID);

            // The page's channel is the article's own channel, not the requested channelId. Path,
            // parent ids and the login requirement all follow the article's channel.
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(content.channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = content.title;
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            // isDetail is true and articleId is set, so SetMeta passes isChannel false. GetMeta
            // then adds no site-level keywords or description when the article's are blank.
            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            // The requested channel is still checked, and its type must have the action "list"
            // even when the article was accepted from a sibling channel with the same child URL
            // pattern.
            var listChannel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (listChannel==null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(listChannel.WebInfoChannelTypeId);
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "web" || webInfoChannelType.ActionName.ToLower() != "list")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            // The article's channel's ChildRazorCshtmlId is tried first. The fallback is the
            // requested list channel's type's child template.
            if (cshtmlList.ContainsKey(channel.ChildRazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.ChildRazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.ChildRazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }
        /// <summary>
        /// 依频道控制器加载页面
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult ListDown(long webId, long realWebId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            // Same steps as List, for channel types whose action is "listdown", including
            // recording the search text on page 1.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel(rootWebInfo, webInfo.ID);
            WebModel.isDetail = false;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            if (pageIndex < 1)
            {
                WebModel.pageIndex = 1;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }
            WebModel.keyText = keyText;
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null ||webInfoChannelType.ControllerName.ToLower()!="web" || webInfoChannelType.ActionName.ToLower()!="listdown")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;

            seoTitle = WebModel.channel.SeoTitle;
            seoKeywords = WebModel.channel.SeoKeywords;
            seoDescription = WebModel.channel.SeoDescription;
            if (WebModel.pageIndex == 1)
            {
                SearchKeysManager.Insert(WebModel.CurrentWebId, WebModel.keyText);
            }
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if (cshtmlList.ContainsKey(channel.RazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }
        /// <summary>
        /// 依扩展名获取MIME类型
        /// </summary>
        private string GetContentType(string fileName)
        {
            // Maps a file name's extension to the Content-Type of a download. The lookup is built
            // on each call and lists only PDF and five image types.
            var contentTypeMap = new Dictionary<string, string>
    {
        { ".pdf", "application/pdf" },
        { ".jpg", "image/jpeg" },
        { ".jpeg", "image/jpeg" },
        { ".png", "image/png" },
        { ".gif", "image/gif" },
        { ".webp", "image/webp" }
    };

            // The extension is lowercased with its dot, so "report.PDF" gives ".pdf" and
            // "application/pdf". A name without an extension gives "" and takes the generic binary
            // default.
            var fileExtension = Path.GetExtension(fileName).ToLowerInvariant();

            if (contentTypeMap.TryGetValue(fileExtension, out var contentType))
            {
                return contentType;
            }

            return "application/octet-stream"; // 默认类型为通用二进制类型
        }
        /// <summary>
        /// 依频道控制器加载内容
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult ListDownDetail(long webId, long realWebId = 0, long articleId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            // Runs the same article checks, canonical-channel and custom-URL redirects and click
            // counting as ListDetail. Then, instead of rendering a view, it sends the article's
            // attachment from content.url as a file or redirects to it.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel<Models.Article>(rootWebInfo, webInfo.ID);
            WebModel.isDetail = true;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";

            WebModel.pageIndex = pageIndex;
            WebModel.keyText = keyText;

            Lanravia.Models.Article content = Lanravia.BLL.ArticleManager.GetModelbyId(articleId);
            if (content == null || !content.isShow)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (content.channelId != channelId)
            {
                if (Lanravia.BLL.ChannelManager.GetChannelChildUrl(content.channelId)?.ToLower() != Lanravia.BLL.ChannelManager.GetChannelChildUrl(channelId)?.ToLower())
                {
                    var newChannel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(content.channelId);
                    if (newChannel == null)
                    {
                        return CommonMvc.RedirectToNotFoundResult();
                    }
                    if (!newChannel.Status)
                    {
                        return CommonMvc.RedirectToNotFoundResult();
                    }
                    if (!string.IsNullOrWhiteSpace(newChannel.ChildUrl))
                    {
                        return new RedirectResult(WebModel.GetWebUrl(newChannel.ChildUrl.Replace("{channelId}", "" + content.channelId).Replace("{articleId}", "" + content.ID)));
                    }
                    return new RedirectResult(WebModel.GetWebUrl(newChannel.Url.Replace("{channelId}", "" + content.channelId).Replace("{articleId}", "" + content.ID)));
                }
            }
            var webConfig = WebConfigManager.GetConfigByCache();
            if (!string.IsNullOrWhiteSpace(content.customUrl) && !IPUrlHelper.GetCurrentPage().ToLower().Contains(content.customUrl.ToLower()) && webConfig.CustomUrlRedirectMode != Lanravia.Enum.CustomUrlRedirectMode.不重定向)
            {
                return new RedirectResult(WebModel.GetWebUrl(content.customUrl), webConfig.CustomUrlRedirectMode != Lanravia.Enum.CustomUrlRedirectMode.短效重定向);
            }
            WebModel.articleId = content.ID;
            content.clicks = content.clicks + 1;
            WebModel.Content = content;
            seoTitle = content.seoTitle;
            seoKeywords = content.seoKeywords;
            seoDescription = content.seoDescription;
            //浏览量加1
            Lanravia.BLL.ArticleManager.UpdateClicks(content.ID);

            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(content.channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = content.title;
            StringBuilder scriptCss = new StringBuilder();

            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
           
            // Here the type check uses the article's own channel, not the requested channelId, and
            // requires the action "listdown".
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "web" || webInfoChannelType.ActionName.ToLower() != "listdown")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }

            var attachmentURL = content.url;
            // An address outside the local upload domain, or one that is absolute or
            // protocol-relative, is handed to the browser as a redirect. Only a path under the
            // upload domain is read from disk.
            if (!attachmentURL.ToLower().StartsWith(UploadHelper.LocalUpload.Domain)|| attachmentURL.ToLower().StartsWith("http://")|| attachmentURL.ToLower().StartsWith("https://")|| attachmentURL.ToLower().StartsWith("//"))
            {
                return new RedirectResult(attachmentURL);
            }
            // The stored address is mapped to a path under the web root. A file that does not
            // exist there gives not-found rather than an exception from File.
            attachmentURL= FileHelper.WwwrootMapPath(attachmentURL);
            if(!System.IO.File.Exists(attachmentURL))
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            // The download name is the article title. When FileHelper reports a different
            // extension for the title than for the stored file, the file's extension is appended
            // so the saved copy keeps a usable type.
            var fileName = content.title;
            var fileExtension = FileHelper.GetFileExtension(fileName);
            var attachmentExtension = FileHelper.GetFileExtension(attachmentURL);
            if (fileExtension != attachmentExtension)
            {
                fileName += attachmentExtension;
            }
            var contentType = GetContentType(attachmentURL);
            // Controller.File with a download name sends the file as an attachment under that
            // name, with the Content-Type from GetContentType.
            return File(attachmentURL, contentType, fileName);
        }


        /// <summary>
        /// 依频道控制器加载页面
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult Tag(long webId, long realWebId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {

            // Same steps as List, for channel types whose action is "tag", including recording the
            // search text on page 1.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel(rootWebInfo, webInfo.ID);
            WebModel.isDetail = false;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";
            if (pageIndex < 1)
            {
                WebModel.pageIndex = 1;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }
            WebModel.keyText = keyText;
            var channel = Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
            if (channel == null)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            if (!channel.Status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            if (webInfoChannelType == null || webInfoChannelType.ControllerName.ToLower() != "web" || webInfoChannelType.ActionName.ToLower() != "tag")
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = channel.Title;

            seoTitle = WebModel.channel.SeoTitle;
            seoKeywords = WebModel.channel.SeoKeywords;
            seoDescription = WebModel.channel.SeoDescription;
            if (WebModel.pageIndex == 1)
            {
                SearchKeysManager.Insert(WebModel.CurrentWebId, WebModel.keyText);
            }
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());

            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if (cshtmlList.ContainsKey(channel.RazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.RazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }

        /// <summary>
        /// 依频道控制器加载内容
        /// </summary>
        /// <returns></returns>
        [ValidateInput(false)]
        [PageMemberUserValidate]
        public ActionResult TagDetail(long webId, long realWebId = 0, long articleId = 0, long channelId = 0, int pageIndex = 0, string keyText = null)
        {
            // Shows one ArticleTag under a "tag" channel. Failed checks here return a plain 404
            // result instead of the not-found redirect, and the template comes from the Child
            // template ids.
            WebInfo rootWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (rootWebInfo == null || !rootWebInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            WebInfo webInfo = WebController.WebModel.GetCurrentWebInfo(realWebId);
            if (webInfo == null || !webInfo.status)
            {
                return CommonMvc.RedirectToNotFoundResult();
            }
            var WebModel = new WebModel<Models.ArticleTag>(rootWebInfo, webInfo.ID);
            WebModel.isDetail = true;
            string seoTitle = "";
            string seoKeywords = "";
            string seoDescription = "";

            // Only negative page numbers are raised, and to 0 rather than 1, so pageIndex 0 stays
            // 0 and -2 becomes 0.
            if (pageIndex < 0)
            {
                WebModel.pageIndex = 0;
            }
            else
            {
                WebModel.pageIndex = pageIndex;
            }
            WebModel.keyText = keyText;

            Lanravia.Models.ArticleTag content = Lanravia.BLL.ArticleTagManager.GetModelbyId(articleId);
          
            var channel =  Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
           
            WebInfoChannelType webInfoChannelType = null;
            if (channel != null)
            {
                webInfoChannelType = Lanravia.BLL.WebInfoChannelTypeManager.GetModelbyCacheId(channel.WebInfoChannelTypeId);
            }
            // Tag, channel and type are all looked up before any check, and one test covers a
            // missing or hidden tag and a missing or disabled channel.
            if (content == null || !content.IsShow || channel == null || !channel.Status) {

                return new HttpNotFoundResult();
            }
            // With ?. a missing type yields null, which is not equal to "web", so a channel
            // without a type record also gets 404.
            if (webInfoChannelType?.ControllerName.ToLower() != "web" || webInfoChannelType?.ActionName.ToLower() != "tag")
            {
                return new HttpNotFoundResult();
            }
           
            WebModel.articleId = content.ID;
            // The click is counted and stored before SetLogin, so a visitor sent to the login page
            // still adds one view.
            content.Clicks = content.Clicks + 1;
            WebModel.Content = content;
            seoTitle = content.SeoTitle;
            seoKeywords = content.SeoKeywords;
            seoDescription = content.SeoDescription;
            //浏览量加1
            Lanravia.BLL.ArticleTagManager.UpdateClicks(content.ID);
            WebModel.SetChannel(channel);
            var r = WebModel.SetLogin(channel.IsLogin);
            if (r.Key)
            {
                return r.Value;
            }
            WebModel.Title = content.Title;
            StringBuilder scriptCss = new StringBuilder();

            WebModel.ScriptCss = new HtmlString(scriptCss.ToString());


            WebModel.SetMeta(WebModel.Title, seoTitle.Replace("{page}", pageIndex.ToString()), seoKeywords, seoDescription);
            var cshtmlList = Lanravia.BLL.RazorCshtmlManager.GetAllDictionaryTo();
            if (cshtmlList.ContainsKey(channel.ChildRazorCshtmlId))
            {
                return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(channel.ChildRazorCshtmlId)?.Name + ".cshtml"), WebModel);
            }
            return View(WebModel.GetCshtmlPath(cshtmlList.GetValueOrDefault(webInfoChannelType.ChildRazorCshtmlId)?.Name + ".cshtml"), WebModel);
        }

        /// <summary>
        /// 公共Script和Css
        /// </summary>
        /// <returns></returns>
        public static HtmlString GetPublicScriptCss(bool hasJquery = true, long? lang = null)
        {
            // Builds the shared head fragment: jQuery only when asked, then LayUI, then a global
            // langweb script when a language id is given. For example, lang 2 adds a script that
            // sets langweb=2.
            StringBuilder scriptCss = new StringBuilder();
            if (hasJquery)
            {
                scriptCss.Append(ScriptHelper.GetjQuery());
            }
            scriptCss.Append(ScriptHelper.GetLayUI());
            if (lang != null)
            {
                scriptCss.Append(ScriptHelper.GetJavaScript("langweb=" + lang.Value + ";"));
            }
            return new HtmlString(scriptCss.ToString());
        }
        /// <summary>
        /// Holds the head fragments GetMeta builds: the page title text, keyword and og:title tags,
        /// description tags, and other tags such as favicon and og:image.
        /// </summary>
        public class MetaModel
        {
            public HtmlString Title { get; set; }
            public HtmlString Keywords { get; set; }
            public HtmlString Description { get; set; }
            public HtmlString Other { get; set; }
        }
        /// <summary>
        /// One node of a menu tree. subMenuList holds child nodes of the same type, so a menu nests
        /// to any depth.
        /// </summary>
        public class MenuListModel
        {

            /// <summary>
            /// ID
            /// </summary>
            public long ID { get; set; }
            /// <summary>
            /// 标题
            /// </summary>
            public string title { get; set; }
            /// <summary>
            /// 副标题
            /// </summary>
            public string titleSub { get; set; }
            /// <summary>
            /// 图片
            /// </summary>
            public string image { get; set; }
            /// <summary>
            /// 网址
            /// </summary>
            public string url { get; set; }
            /// <summary>
            /// 打开方式
            /// </summary>
            public string target { get; set; }
            /// <summary>
            /// 是否为选中的
            /// </summary>
            public bool isSelected { get; set; }

            public string elementId { get; set; }



            /// <summary>
            /// 子菜单
            /// </summary>
            public List<MenuListModel> subMenuList { get; set; }
        }
        /// <summary>
        /// 获取Meta信息
        /// </summary>
        private static MetaModel GetMeta(WebInfo item, bool isChannel, string Tit, string seoTitle, string seoKey, string seoDes)
        {
            // Builds a MetaModel from the site record, title pieces and SEO strings. When
            // isChannel is true, blank keywords or description may be filled from the site
            // record's own SEO fields.
            MetaModel metaModel = new MetaModel();

            StringBuilder info = new StringBuilder();

            WebConfig webConfig = WebConfigManager.GetConfigByCache();
            if (webConfig != null)
            {
                if (!string.IsNullOrWhiteSpace(webConfig.Favicon))
                {
                    // The favicon path from config is prefixed with the root URL, so config stores
                    // a path relative to the site root.
                    info.Append("<link rel=\"shortcut icon\" href=\"" + Common.GetRootUrl() + webConfig.Favicon + "\" />");
                }

            }
            if (item != null)
            {
                if (!string.IsNullOrWhiteSpace(item.Logo))
                {
                    if (item.Logo.ToLower().StartsWith("https://") || item.Logo.ToLower().StartsWith("http://") || item.Logo.ToLower().StartsWith("//"))
                    {
                        info.Append("<meta rel=\"bookmark\" property=\"og:image\" content=\"" + item.Logo + "\" />");
                    }
                    else
                    {
                        info.Append("<meta rel=\"bookmark\" property=\"og:image\" content=\"" + Common.GetRootUrl() + item.Logo + "\" />");
                    }
                }
            }
            string titInfo;
            // Without an SEO title, the trimmed title has the site title appended with no
            // separator. For example, Tit "About" and site title "Acme" give "AboutAcme", and a
            // blank Tit gives "Acme". With no site record, the trimmed Tit stands alone.
            if (string.IsNullOrWhiteSpace(seoTitle))
            {
                titInfo = (Tit + "").Trim();
                if (item != null)
                {
                    if (string.IsNullOrEmpty(titInfo))
                    {
                        titInfo = item.Title;
                    }
                    else
                    {
                        titInfo += item.Title;
                    }
                }
            }
            else
            {
                titInfo = seoTitle;
            }
            // An og:title tag carrying the computed title is part of every Keywords value, so it
            // is emitted even when no keywords exist.
            if (!string.IsNullOrWhiteSpace(seoKey))
            {
                metaModel.Keywords = new HtmlString("<meta name=\"keywords\" content=\"" + seoKey + "\" /><meta property=\"og:title\" content=\"" + titInfo + "\" />");
            }
            else if (isChannel && !string.IsNullOrWhiteSpace(item.seoKeywords))
            {
                metaModel.Keywords = new HtmlString("<meta name=\"keywords\" content=\"" + item.seoKeywords + "\" /><meta property=\"og:title\" content=\"" + titInfo + "\" />");
            }
            else
            {
                metaModel.Keywords = new HtmlString("<meta property=\"og:title\" content=\"" + titInfo + "\" />");
            }
            // With no SEO description and no site-level fallback, Description stays null and no
            // description tag is produced.
            if (!string.IsNullOrWhiteSpace(seoDes))
            {
                metaModel.Description = new HtmlString("<meta name=\"description\" content=\"" + seoDes + "\" /><meta property=\"og:description\" content=\"" + seoDes + "\" />");
            }
            else if (isChannel && !string.IsNullOrWhiteSpace(item.seoDescription))
            {
                metaModel.Description = new HtmlString("<meta name=\"description\" content=\"" + item.seoDescription + "\" /><meta property=\"og:description\" content=\"" + item.seoDescription + "\" />");
            }
            metaModel.Other = new HtmlString(info.ToString());
            metaModel.Title = new HtmlString(titInfo);
            return metaModel;
        }
        /// <summary>
        /// Adds a typed Content property to WebModel. The detail actions use
        /// WebModel&lt;Article&gt;, WebModel&lt;ArticleAbout&gt; or WebModel&lt;ArticleTag&gt;, and
        /// list actions use the plain base.
        /// </summary>
        public class WebModel<T> : WebModel
        {
            public T Content
            { get; set; }
            public override WebModel CommonModel
            {
                get
                {
                    return this;
                }
            }
            public WebModel(WebInfo web, long realWebId):base(web, realWebId)
            {

            }
        }
        /// <summary>
        /// The view model shared by all web actions. Its constructor loads site-wide values,
        /// SetChannel and SetLogin add request-specific state, and the remaining members give
        /// templates URL, language and form-script helpers that depend on CurrentWebInfo.
        /// </summary>
        public class WebModel
        {
            #region 属性
            /// <summary>
            /// 所有频道
            /// </summary>
            public Dictionary<string, Channel> AllChannel { get; set; }
            /// <summary>
            /// 当前栏目
            /// </summary>
            public Channel channel { get; set; }

            public string Title { get; set; }
            /// <summary>
            /// 数据网站Id
            /// </summary>
            public long DataWebInfoId { get; set; }
            /// <summary>
            /// DataWebInfo is the site given by WebInfoManager.GetRealDataWebId for the current
            /// site. CurrentWebInfo is the site being visited. When the two ids differ, asset and
            /// template lookups try the current site's folder first and fall back to the data
            /// site's.
            /// </summary>
            public WebInfo DataWebInfo { get; set; }
            public long CurrentWebId { get; set; }
            public WebInfo CurrentWebInfo { get; set; }
            /// <summary>
            /// 栏目Id
            /// </summary>
            public long channelId { get; set; }
            public long parentId { get; set; }
            /// <summary>
            /// 当前顶级栏目Id
            /// </summary>
            public long topParentId { get; set; }
            /// <summary>
            /// 顶级栏目
            /// </summary>
            public Channel TopParent { get; set; }
            /// <summary>
            /// 上级栏目
            /// </summary>
            public Channel ParentChannel { get; set; }


            /// <summary>
            /// 栏目路径列表
            /// </summary>
            public IList<Channel> pathList { get; set; }
            /// <summary>
            /// 内容Id
            /// </summary>
            public long articleId { get; set; }
            /// <summary>
            /// 页码
            /// </summary>
            public int pageIndex { get; set; }
            /// <summary>
            /// 搜索字段
            /// </summary>
            public string keyText { get; set; }
            /// <summary>
            /// 显示栏目缩略图
            /// </summary>
            public bool isShowBanner { get; set; } = true;
            /// <summary>
            /// Set by each action before SetMeta. Together with articleId it decides whether meta
            /// tags may fall back to site-level SEO values.
            /// </summary>
            public bool isDetail { get; set; }
            public long userId { get; set; }
            public Models.MemberUsers User
            {
                get; set;
            }
           
            /// <summary>
            /// Starts as an empty MetaModel, so views can read metaModel before SetMeta has run
            /// without meeting a null object.
            /// </summary>
            private MetaModel _metaModel= new MetaModel();
            public MetaModel metaModel
            {
                get
                {
                    return _metaModel;
                }
                set
                {
                    _metaModel = value;
                }
            }
            /// <summary>
            /// WebPath is the folder name used for templates, static assets and web API URLs;
            /// SysPath is used for system API URLs. Both are filled by Load.
            /// </summary>
            public string WebPath { get; set; } = string.Empty;
            public string SysPath { get; set; } = string.Empty;
            /// <summary>
            /// 公共Script和Css
            /// </summary>
            public HtmlString PublicScriptCss { get; set; }
            /// <summary>
            /// 页面的Script和Css
            /// </summary>
            public HtmlString ScriptCss { get; set; }

            public HtmlString Logo { get; set; }
            public HtmlString MobileLogo { get; set; }
            public string FootHtml { get; set; }
            #endregion
            #region 方法
            /// <summary>
            /// CurrentWebId is set before Load runs. Load itself only reads its parameter and does
            /// not update CurrentWebId.
            /// </summary>
            public WebModel(WebInfo web,long currentWebId)
            {
                this.CurrentWebId = currentWebId;
                this.Load(web, currentWebId);
            }
            /// <summary>
            /// 加载公共参数和meta
            /// </summary>
            public void Load(WebInfo webInfo,long currentWebId)
            {
                // The data site id is derived from the current site, not from the root site passed
                // in, and all channels are cached by channel code in AllChannel.
                this.DataWebInfoId = WebInfoManager.GetRealDataWebId(currentWebId);
                

                this.DataWebInfo = WebInfoManager.GetModelbyCacheId(this.DataWebInfoId);
             
                this.AllChannel = Lanravia.BLL.ChannelManager.GetChannelCodeChannelList();
               
                // When the data site differs from the current site, paths, logos and footer come
                // from the current site's record. Otherwise CurrentWebInfo is the data site and
                // the display values come from the root webInfo argument.
                if (this.DataWebInfoId != currentWebId)
                {
                    this.CurrentWebInfo = WebInfoManager.GetModelbyCacheId(currentWebId);
                    WebPath = this.CurrentWebInfo.WebPath;
                    SysPath = this.CurrentWebInfo.SysPath;
                    Logo = new HtmlString(this.CurrentWebInfo.Logo);
                    MobileLogo = new HtmlString(this.CurrentWebInfo.MobileLogo);
                    // {YEAR} in the footer HTML becomes the current year from TimeHelper. A
                    // non-blank footer script is appended wrapped by ScriptHelper.GetJavaScript.
                    FootHtml = this.CurrentWebInfo.FooterHtml.Replace("{YEAR}", TimeHelper.Now.Year + "");
                    if (!string.IsNullOrWhiteSpace(this.CurrentWebInfo.FooterScript))
                    {
                        FootHtml += ScriptHelper.GetJavaScript(this.CurrentWebInfo.FooterScript);
                    }
                }
                else
                {
                    this.CurrentWebInfo = DataWebInfo;
                    WebPath = webInfo.WebPath;
                    SysPath = webInfo.SysPath;
                    Logo = new HtmlString(webInfo.Logo);
                    MobileLogo = new HtmlString(webInfo.MobileLogo);
                    FootHtml = webInfo.FooterHtml.Replace("{YEAR}", TimeHelper.Now.Year + "");
                    if (!string.IsNullOrWhiteSpace(this.CurrentWebInfo.FooterScript))
                    {
                        FootHtml += ScriptHelper.GetJavaScript(this.CurrentWebInfo.FooterScript);
                    }
                }
               
                // The public fragment is built without jQuery and with the current site's language
                // id, which becomes the langweb script variable.
                PublicScriptCss = WebController.GetPublicScriptCss(false, CurrentWebInfo.Language);
            }

            
            /// <summary>
            /// 获取表单项元素Id
            /// </summary>
            public string GetFormItemId(long formTypeID, string id)
            {
                // Joins the form type id and field id into an element id. For example, (12,
                // "name") gives "form12_name".
                return "form" + formTypeID + "_" + id;
            }
            public IHtmlString GetFormItemIdHtmlString(long formTypeID, string id)
            {
                return new HtmlString(GetFormItemId(formTypeID, id));
            }
            public string Lang(string txt)
            {
                return Lang(txt, txt);
            }
            public string Lang(string key, string defaultStr, bool isShowTranslate = true)
            {
               // Texts are looked up in a per-site group named "Web_Language_" plus CurrentWebId,
               // for example "Web_Language_5", in the current site's language. The default string
               // is used as given when no entry exists.
               return LangHelper.GetLang(CurrentWebInfo.Language, "Web_Language_" + CurrentWebId, key, defaultStr, isShowTranslate, CurrentWebInfo.DefaultTextLanguage);
            }
            public IHtmlString LangHtmlString(string txt)
            {
                return LangHtmlString(txt, txt);
            }
            public IHtmlString LangHtmlString(string key, string defaultStr, bool isShowTranslate = true)
            {
                
                return new HtmlString(Lang(key, defaultStr, isShowTranslate));
            }
            public string HtmlLang(string txt)
            {
                return HtmlLang(txt, txt);
            }
            public string HtmlLang(string key, string defaultStr, bool isShowTranslate = true)
            {
                // Same lookup as Lang, through LangHelper.GetLangHtml for text placed inside HTML.
                return Lanravia.Models.LangHelper.GetLangHtml(CurrentWebInfo.Language, "Web_Language_" + CurrentWebId, key, defaultStr, isShowTranslate, CurrentWebInfo.DefaultTextLanguage);
            }
            public IHtmlString HtmlLangHtmlString(string txt)
            {
                return HtmlLangHtmlString(txt, txt);
            }
            public IHtmlString HtmlLangHtmlString(string key, string defaultStr, bool isShowTranslate = true)
            {

                return new HtmlString(HtmlLang(key, defaultStr, isShowTranslate));
            }

            /// <summary>
            /// Returns this object; views that hold a WebModel&lt;T&gt; can pass it on as the plain
            /// base type.
            /// </summary>
            public virtual WebModel CommonModel
            {
                get
                {
                    return this;
                }
            }
            #endregion

            #region 方法
             

            /// <summary>
            /// Returns (true, redirect) when the page needs login and no active member is found,
            /// and (false, null) otherwise. A signed-in member is loaded even on pages that do not
            /// require login, so templates can read User whenever someone active is signed in.
            /// </summary>
            public KeyValuePair<bool, ActionResult> SetLogin(bool isLogin)
            {
                var AuthorizeIdentity = AuthorizeIHelper.GetPrincipal<UserLoginDevice>();
                if (AuthorizeIdentity != null)
                {
                    Lanravia.Models.UserLoginDevice model = AuthorizeIdentity.UserModel;
                    // A principal without a UserModel looks up user id 0, which leads to the same
                    // handling as a missing or disabled member.
                    Models.MemberUsers memberUsers = BLL.MemberUsersManager.GetModelbyId(model?.UserID??0);
                    if (memberUsers == null||!memberUsers.Status)
                    {
                        if (isLogin)
                        {
                            string url = this.GetWebUrl(Lanravia.Models.UserConfigHelper.LoginUrl);
                            // The backUrl holding the current address is added unless the current
                            // channel's url is the configured logout address. That keeps a visitor
                            // from being sent back to the logout page after signing in.
                            if ((channel?.Url ?? "").ToLower() != Lanravia.Models.UserConfigHelper.LoginOutUrl.ToLower())
                            {
                                url += "?backUrl=" + EncodingHelper.UrlEncode(IPUrlHelper.GetUrl());
                            }
                            else if (model != null)
                            {
                                // On the logout page with a stale sign-in, the device token is
                                // signed out through UserLoginDeviceManager.LoginOut before
                                // redirecting to the login page without a backUrl.
                                Lanravia.BLL.UserLoginDeviceManager.LoginOut(model.UserID, model.AccessToken);
                            }
                            return new KeyValuePair<bool, ActionResult>(true, new RedirectResult(url));
                        }
                    }
                    else
                    {
                        User = memberUsers;
                        this.userId = memberUsers.ID;
                    }
                }
                else
                {
                    if (isLogin)
                    {
                        string url = this.GetWebUrl(Lanravia.Models.UserConfigHelper.LoginUrl);
                        if ((channel?.Url ?? "").ToLower() != Lanravia.Models.UserConfigHelper.LoginOutUrl.ToLower())
                        {
                            url += "?backUrl=" + EncodingHelper.UrlEncode(IPUrlHelper.GetUrl());
                        }
                        return new KeyValuePair<bool, ActionResult>(true, new RedirectResult(url));
                    }
                }



                return new KeyValuePair<bool, ActionResult>(false, null);
            }
            /// <summary>
            /// 获取当前网站信息
            /// </summary>
            public static WebInfo GetCurrentWebInfo(long webId)
            {
                // The request host, lowercased, is looked up in the filtered domain map. The
                // host's site is returned only when it is the requested site or a copy of it
                // (CopyWebInfoId equals webId). A host mapped to a missing site gives null.
                var authorityUrl = IPUrlHelper.GetAuthorityUrl().ToLower();
                var yuMingList = Lanravia.WebInfoManager.GetFilterYuMingList();
                if (yuMingList.ContainsKey(authorityUrl))
                {
                    long domainWebId= yuMingList.GetValueOrDefault(authorityUrl).Key;
                    var domainWebInfo = WebInfoManager.GetModelbyCacheId(domainWebId);
                    if (domainWebInfo == null)
                    {
                        return null;
                    }
                    if (domainWebId==webId||domainWebInfo.CopyWebInfoId == webId)
                    {
                        return domainWebInfo;
                    }
                }
                // Hosts not in the map, or bound to an unrelated site, fall back to the site with
                // the requested id.
                return WebInfoManager.GetModelbyCacheId(webId);
            }

            /// <summary>
            /// 设置频道
            /// </summary>
            public void SetChannel(Channel channel)
            {
                // Path indexes are read as top first and parent second to last. With an empty or
                // null path, the channel itself is its own parent and top.
                if (channel != null)
                {
                    this.channel = channel;
                    this.pathList = Lanravia.BLL.ChannelManager.GetPathList(channel.ID);
                    this.channelId = channel.ID;
                    this.parentId = channel.ID;
                    this.topParentId = channel.ID;
                    this.TopParent = channel;
                    this.ParentChannel = channel;
                    if (this.pathList != null && this.pathList.Count > 0)
                    {
                        // For a path [A, B, C], top is A and parent is B. With a single entry [A],
                        // top and parent are both A.
                        if (this.pathList.Count > 1)
                        {
                            this.topParentId = this.pathList[0].ID;
                            this.TopParent = this.pathList[0];
                            this.parentId = this.pathList[this.pathList.Count - 2].ID;
                            this.ParentChannel = this.pathList[this.pathList.Count - 2];
                        }
                        else
                        {
                            this.topParentId = this.pathList[0].ID;
                            this.parentId = this.pathList[0].ID;
                            this.ParentChannel = this.pathList[0];
                            this.TopParent = this.pathList[0];
                        }

                    }

                }
                else
                {
                    // Passing null clears all channel state, so later code sees channelId 0 and a
                    // null channel.
                    this.channel = null;
                    this.channelId = 0;
                    this.parentId = 0;
                    this.topParentId = 0;
                    this.TopParent = null;
                    this.pathList = null;
                    this.ParentChannel = null;
                }

            }
            /// <summary>
            /// 设置Meta
            /// </summary>
            public void SetMeta(string Tit, string seoTitle, string seoKey, string seoDes)
            {
                // The title goes through Lang only when both DefaultTextLanguage and Language of
                // the current site are 0 or 1. Any other pair uses the title untranslated.
                // isChannel is true for list pages and for detail pages without an article id.
                if(CurrentWebInfo.DefaultTextLanguage == 0 || CurrentWebInfo.DefaultTextLanguage == 1)
                {
                    if (CurrentWebInfo.Language == 0 || CurrentWebInfo.Language == 1)
                    {
                        metaModel = WebController.GetMeta(CurrentWebInfo, articleId == 0 || !isDetail, Lang(Tit), seoTitle, seoKey, seoDes);
                        return;
                    }
                }
                metaModel = WebController.GetMeta(CurrentWebInfo, articleId == 0 || !isDetail, Tit, seoTitle, seoKey, seoDes);



            }

            /// <summary>
            /// 获取脚本路径
            /// </summary>
            public string GetScriptUrl(string url)
            {
                // A site that is not its own data site may override a script: the current site's
                // folder ("default/" when blank) under the static root and "content/" is used if
                // the file exists there. For example, root "/", WebPath "blue/" and url "js/a.js"
                // give "/content/blue/js/a.js".
                if (CurrentWebId != DataWebInfoId && CurrentWebInfo != null)
                {
                    var webPath = CurrentWebInfo.WebPath;
                    if (string.IsNullOrWhiteSpace(webPath))
                    {
                        webPath = "default/";
                    }
                    webPath = (UploadHelper.StaticFileUpload?.GetRootUrl() ?? "/") + "content/" + webPath + url;
                    if (System.IO.File.Exists(FileHelper.MapPath(webPath)))
                    {
                        return webPath + "?time=" + CurrentWebInfo.LastTime.ToString("yyyyMMddHHmmss");
                    }
                }
                if (DataWebInfo != null)
                {
                    var dataWebPath = DataWebInfo.WebPath;
                    if (string.IsNullOrWhiteSpace(dataWebPath))
                    {
                        dataWebPath = "default/";
                    }
                    // Every returned address ends with "?time=" and the current site's LastTime as
                    // 14 digits, so browsers fetch a new copy after the site record changes. The
                    // data site's path is returned without checking that the file exists.
                    return (UploadHelper.StaticFileUpload?.GetRootUrl()??"/") + "content/" + dataWebPath + url + "?time=" + CurrentWebInfo.LastTime.ToString("yyyyMMddHHmmss");
                }
                return url + "?time=" + CurrentWebInfo.LastTime.ToString("yyyyMMddHHmmss");
            }

            /// <summary>
            /// 获取脚本路径
            /// </summary>
            public IHtmlString GetScriptUrlHtmlString(string url)
            {
                return new HtmlString(GetScriptUrl(url));
            }

            /// <summary>
            /// 获取脚本路径
            /// </summary>
            public IHtmlString GetPublicScriptUrlHtmlString(string url)
            {
                // Shared assets sit directly under "content/" with no site folder. A path that
                // does not exist there falls back to the bare url, still with the time stamp.
                var webPath = (UploadHelper.StaticFileUpload?.GetRootUrl() ?? "/") + "content/" + url;
             
                if (System.IO.File.Exists(FileHelper.MapPath(webPath)))
                {
                    return new HtmlString(webPath + "?time=" + CurrentWebInfo.LastTime.ToString("yyyyMMddHHmmss"));
                }
                return new HtmlString(url + "?time=" + CurrentWebInfo.LastTime.ToString("yyyyMMddHHmmss"));
            }
            /// <summary>
            /// 获取网站根路径
            /// </summary>
            public string GetWebUrl(string url)
            {
                // Delegates to CommonMvc.GetWebUrl with the current site and an empty second
                // argument.
                return Lanravia.CommonMvc.GetWebUrl(CurrentWebInfo, "", url);
            }
            /// <summary>
            /// 获取网站根路径
            /// </summary>
            public static string GetWebUrl(WebInfo webInfo, string url)
            {
                // With no site record the url is returned unchanged, which GetStaticWebChildUrl
                // relies on when its channel is missing.
                if (webInfo!=null)
                {
                    return Lanravia.CommonMvc.GetWebUrl(webInfo, "", url);
                }
                return url;
            }
            public IHtmlString GetWebUrlHtmlString(string url)
            {
                return new HtmlString(GetWebUrl(url));
            }
            /// <summary>
            /// 获取网页子级地址
            /// </summary>
            public string GetWebChildUrl(string url, long Id, long channelId = 0, string customUrl = null)
            {
                // A custom URL replaces the pattern entirely. Otherwise placeholders are filled;
                // for example, "detail/{channelId}/{articleId}.html" with Id 7 and channelId 3
                // gives "detail/3/7.html".
                if (string.IsNullOrWhiteSpace(customUrl))
                {
                    return GetWebUrl(url.Replace("{channelId}", "" + channelId).Replace("{articleId}", "" + Id));
                }
                return this.GetWebUrl(customUrl);
            }
            public IHtmlString GetWebChildUrlHtmlString(string url, long Id, long channelId = 0, string customUrl = null)
            {
                return new HtmlString(GetWebChildUrl(url, Id, channelId, customUrl));
            }
            /// <summary>
            /// 静态化获取网页子级地址
            /// </summary>
            public static string GetStaticWebChildUrl(string url, long articleId, long channelId, string customUrl)
            {
                // Works without a model instance: the site comes from the channel's WebInfoId, or
                // id 0 when the channel is not found.
                var channel =  Lanravia.BLL.ChannelManager.GetModelbyCacheId(channelId);
                var webInfo = WebInfoManager.GetModelbyCacheId(channel?.WebInfoId??0);
                if (string.IsNullOrWhiteSpace(customUrl))
                {
                    return GetWebUrl(webInfo, url.Replace("{channelId}", "" + channelId).Replace("{articleId}", "" + articleId));
                }
                return WebModel.GetWebUrl(webInfo, customUrl);
            }
            /// <summary>
            /// 获取文件路径
            /// </summary>
            public string GetImageUrl(string url)
            {
                // Like GetScriptUrl but without a time stamp or a "default/" folder for a blank
                // WebPath. The current site's copy is used only if the file exists; otherwise the
                // data site's path is returned unchecked.
                if (CurrentWebId != DataWebInfoId && CurrentWebInfo != null)
                {
                    var webPath = (UploadHelper.StaticFileUpload?.GetRootUrl() ?? "/") + "content/" + CurrentWebInfo.WebPath + url;
                    if (System.IO.File.Exists(FileHelper.MapPath(webPath)))
                    {
                        return webPath;
                    }
                }
                if (DataWebInfo != null)
                {
                    return (UploadHelper.StaticFileUpload?.GetRootUrl() ?? "/") + "content/" + DataWebInfo.WebPath + url;
                }
                return url;
            }
            /// <summary>
            /// 获取文件路径
            /// </summary>
            public IHtmlString GetImageUrlHtmlString(string url)
            {
                return new HtmlString(GetImageUrl(url));
            }
            /// <summary>
            /// 获取WebApi地址
            /// </summary>
            public string GetWebApiUrl(string  controller, string url)
            {
                // Web API addresses use WebPath, while GetSysApiUrl below uses SysPath with the
                // same CommonMvc helper.
                return CommonMvc.GetSysApiUrl(WebPath, controller, url);
            }
            /// <summary>
            /// 获取WebApi地址
            /// </summary>
            public IHtmlString GetWebApiUrlHtmlString(string controller, string url)
            {
                return new HtmlString(GetWebApiUrl(controller, url));
            }
            /// <summary>
            /// 获取SysApi地址
            /// </summary>
            public string GetSysApiUrl(string controller, string url)
            {
                return CommonMvc.GetSysApiUrl(SysPath, controller, url);
            }
            /// <summary>
            /// 获取SysApi地址
            /// </summary>
            public IHtmlString GetSysApiUrlHtmlString(string controller, string url)
            {
                return new HtmlString(GetSysApiUrl(controller, url));
            }

            /// <summary>
            /// 获取指定模板页面Cshtml方法，用于调用指定模板
            /// </summary>
            public string GetCshtmlPath(string url)
            {
                
                // Template paths are built as "~/Views/" plus the site folder ("Default/" when
                // blank) plus the file name. For example, WebPath "blue/" and "list.cshtml" give
                // "~/Views/blue/list.cshtml" if that file exists; otherwise the data site's folder
                // is used without checking.
                if (CurrentWebId != DataWebInfoId && CurrentWebInfo != null)
                {
                    var webPath = CurrentWebInfo.WebPath;
                    if (string.IsNullOrWhiteSpace(webPath))
                    {
                        webPath = "Default/";
                    }
                    webPath ="~/Views/" + webPath + url;
                    if (System.IO.File.Exists(FileHelper.MapPath(webPath)))
                    {
                        return webPath;
                    }
                }
                if (DataWebInfo != null)
                {
                    var dataWebPath = DataWebInfo.WebPath;
                    if (string.IsNullOrWhiteSpace(dataWebPath))
                    {
                        dataWebPath = "Default/";
                    }
                    return "~/Views/" + dataWebPath + url;
                }
                return url;
            }
            /// <summary>
            /// 获取提交表单脚本 + GetPostFormNoValidator
            /// </summary>
            public string GetPostFormNoValidator(string btn, string action, string parm = "", string success = null, string error = null)
            {
                // Builds a jQuery click handler as script text: the button is skipped while
                // disabled, the callback passed last to postdata disables it, and the response
                // handler enables it again after every reply.
                StringBuilder info = new StringBuilder();
                info.Append("$(\"" + btn + "\").on(\"click\", function(){" + Environment.NewLine);


                info.Append(" var that=$(this);" + Environment.NewLine);
                info.Append(" if(!$(that).prop(\"disabled\")){" + Environment.NewLine);

                // parm is inserted right after the id pair inside an object literal, so it must
                // start with a comma. For example, ",\"type\":1" posts {"id":…, "type":1}, and the
                // id comes from the page's query string.
                info.Append("         var dat =$.extend(true,{},{\"id\":getQueryString(\"id\")" + parm + "});" + Environment.NewLine);
                info.Append("         postdata(\"" + action + "\",dat,function(msg){" + Environment.NewLine);
                // The element #codeimg is clicked after every response, success or failure.
                info.Append("            $(\"#codeimg\").click();" + Environment.NewLine);
                info.Append("            if(msg.success) { " + Environment.NewLine);

                if (!string.IsNullOrWhiteSpace(success))
                {
                    info.AppendLine(success);
                }
                else
                {
                    info.Append("                 Alert(msg.showMessage,3,msg.content,false,\"succeed\");" + Environment.NewLine);
                }
                info.Append("             } else{ " + Environment.NewLine);
                // When the response has isNeedLogin set, the default error alert is always shown
                // and the custom error script is not used.
                info.Append("                if(msg.isNeedLogin){ " + Environment.NewLine);
                info.Append("	                    Alert(msg.showMessage,3,msg.content,false,\"error\");" + Environment.NewLine);
                info.Append("                } else { " + Environment.NewLine);

                if (!string.IsNullOrWhiteSpace(error))
                {
                    info.AppendLine(error);
                }
                else
                {
                    info.Append("	                 Alert(msg.showMessage,3,msg.content,false,\"error\");" + Environment.NewLine);
                }
                info.Append("                }" + Environment.NewLine);
                info.Append("            }" + Environment.NewLine);
                info.Append("            $(that).prop(\"disabled\",false);" + Environment.NewLine);
                info.Append("         },true,true,function(){" + Environment.NewLine);
                info.Append("	            $(that).prop(\"disabled\",true);	" + Environment.NewLine);
                info.Append("         });  " + Environment.NewLine);
                info.Append(" }" + Environment.NewLine);
                info.Append(" return false;" + Environment.NewLine);
                info.Append("});" + Environment.NewLine);
                return info.ToString();
            }
            /// <summary>
            /// 获取提交表单脚本 + GetPostFormValidator
            /// </summary>
            public string GetPostFormValidator(string btn, string action, string parm = "", int group = 1, string success = null, string error = null)
            {
                // Same handler as GetPostFormNoValidator, but it posts only when
                // jQuery.formValidator.pageIsValid passes for the group. The fields come from a
                // function named groupName plus the group number; for example, group 2 calls
                // groupName2(), and a falsy result becomes {}.
                StringBuilder info = new StringBuilder();
                info.Append("$(\"" + btn + "\").on(\"click\", function(){" + Environment.NewLine);


                info.Append(" var that=$(this);" + Environment.NewLine);
                info.Append(" if(!$(that).prop(\"disabled\")){" + Environment.NewLine);

                info.Append("     var s = jQuery.formValidator.pageIsValid(\"" + group + "\");" + Environment.NewLine);
                info.Append("     if (s) {" + Environment.NewLine);
                info.Append("         var dat =$.extend(true,groupName" + group + "()|| {},{\"id\":getQueryString(\"id\")" + parm + "});" + Environment.NewLine);
                info.Append("         postdata(\"" + action + "\",dat,function(msg){" + Environment.NewLine);
                info.Append("            $(\"#codeimg\").click();" + Environment.NewLine);
                info.Append("            if(msg.success) { " + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(success))
                {
                    info.AppendLine(success);
                }
                else
                {
                    info.Append("                 Alert(msg.showMessage,3,msg.content,false,\"succeed\");" + Environment.NewLine);
                }
                info.Append("             } else{ " + Environment.NewLine);
                info.Append("                if(msg.isNeedLogin){ " + Environment.NewLine);
                info.Append("	                    Alert(msg.showMessage,3,msg.content,false,\"error\");" + Environment.NewLine);
                info.Append("                } else { " + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    info.AppendLine(error);
                }
                else
                {
                    info.Append("	                 Alert(msg.showMessage,3,msg.content,false,\"error\");" + Environment.NewLine);
                }
                info.Append("                }" + Environment.NewLine);
                info.Append("            }" + Environment.NewLine);
                info.Append("            $(that).prop(\"disabled\",false);" + Environment.NewLine);
                info.Append("         },true,true,function(){" + Environment.NewLine);
                info.Append("	            $(that).prop(\"disabled\",true);	" + Environment.NewLine);
                info.Append("         })  " + Environment.NewLine);
                info.Append("      }" + Environment.NewLine);

                info.Append(" }" + Environment.NewLine);
                info.Append(" return false;" + Environment.NewLine);
                info.Append("});" + Environment.NewLine);
                return info.ToString();
            }
            /// <summary>
            /// 获取提交登录表单脚本 + GetPostLoginFormValidator
            /// </summary>
            public string GetPostLoginFormValidator(string btn, string action, string parm = "", int group = 1, string success = null, string error = null)
            {
                // Same validated post as GetPostFormValidator, but its default success handler
                // sends the visitor on after login. Here the isNeedLogin branch sits beside
                // success instead of inside the failure branch.
                StringBuilder info = new StringBuilder();
                info.Append("$(\"" + btn + "\").on(\"click\", function(){" + Environment.NewLine);


                info.Append(" var that=$(this);" + Environment.NewLine);
                info.Append(" if(!$(that).prop(\"disabled\")){" + Environment.NewLine);

                info.Append("     var s = jQuery.formValidator.pageIsValid(\"" + group + "\");" + Environment.NewLine);
                info.Append("     if (s) {" + Environment.NewLine);
                info.Append("         var dat =$.extend(true,groupName" + group + "()|| {},{\"id\":getQueryString(\"id\")" + parm + "});" + Environment.NewLine);
                info.Append("         postdata(\"" + action + "\",dat,function(msg){" + Environment.NewLine);
                info.Append("            $(\"#codeimg\").click();" + Environment.NewLine);
                info.Append("            if(msg.success) { " + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(success))
                {
                    info.AppendLine(success);
                }
                else
                {
                    // After a successful login the address passed to Alert is the decoded backUrl
                    // query value added by SetLogin's redirect, or msg.content when backUrl is
                    // absent or empty.
                    info.Append("                 var url = getQueryString('backUrl');" + Environment.NewLine);
                    info.Append("                 if (url == undefined||url==null || url == '') {" + Environment.NewLine);
                    info.Append("                    url = msg.content;" + Environment.NewLine);
                    info.Append("                 } else {" + Environment.NewLine);
                    info.Append("                     url = decodeURIComponent(url);" + Environment.NewLine);
                    info.Append("                 }" + Environment.NewLine);
                    info.Append("                 Alert(msg.showMessage,3,url,false,\"succeed\");" + Environment.NewLine);
                }
                info.Append("             } else if(msg.isNeedLogin){ " + Environment.NewLine);
                info.Append("	                Alert(msg.showMessage,3,msg.content,false,\"error\");" + Environment.NewLine);
                info.Append("            } else { " + Environment.NewLine);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    info.AppendLine(error);
                }
                else
                {
                    info.Append("	               Alert(msg.showMessage,3,msg.content,false,\"error\");" + Environment.NewLine);
                }
                info.Append("            }" + Environment.NewLine);
                info.Append("            $(that).prop(\"disabled\",false);" + Environment.NewLine);
                info.Append("         },true,true,function(){" + Environment.NewLine);
                info.Append("	            $(that).prop(\"disabled\",true);	" + Environment.NewLine);
                info.Append("         })  " + Environment.NewLine);
                info.Append("      }" + Environment.NewLine);
                info.Append(" }" + Environment.NewLine);
                info.Append(" return false;" + Environment.NewLine);
                info.Append("});" + Environment.NewLine);
                return info.ToString();
            }

            #endregion
        }

    }
}
