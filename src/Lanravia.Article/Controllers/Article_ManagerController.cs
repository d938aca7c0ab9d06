/*
 * Builds the admin back-office pages for articles and their related records: extra info, column
 * copy settings, Excel upload, keywords, parameters and parameter types, tags, user messages,
 * channels, channel links and their settings, sub-channels and user favorites, plus an Excel
 * export of site URLs. Each GET action first loads the site by webId and returns 404 when Check404
 * rejects it. It then renders either a FlexiGrid into the shared List view, or a form built from a
 * manager's form validator and a model into the shared Add view. Forms post to Article_ApiManager
 * under the page's action name, with webInfoChannelTypeId appended where the action takes one.
 * Script text is gathered in a fixed order: the iframe script, then the script paths the rendered
 * HTML needs, then page-specific jQuery bindings.
 */
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using static Lanravia.UIContextBase;

namespace Lanravia.Controllers
{
    public partial class Article_ManagerController : ManagerDefaultController
    {
        #region 信息管理

        /// <summary>
        /// 信息管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAllList", true, true)]
        [Description("信息管理列表")]
        public ActionResult ArticleAllList(long webId, long webInfoChannelTypeId = 0)
        {
            // The site comes from the cache by webId, and Check404 decides whether it may be
            // served. A rejection ends the request with a 404 before any grid or script work is
            // done. Every action in this controller opens with this same guard, so a change to the
            // site check here has to be repeated in all of them to keep the pages consistent.
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            // The ListModel is built from the site so that the shared list view can take its
            // language and system URLs from the same WebInfo used for the translations below.
            ListModel model = new ListModel(modelWebInfo, "信息管理列表");
            // The true flag is the only thing that separates this page from ArticleList, which
            // passes false with the same webId and channel type. webInfoChannelTypeId is 0 when
            // the request does not supply it, and it is passed to the grid builder unchanged.
            FlexiGrid grid = ArticleManager.GetGrid(true, webId, webInfoChannelTypeId);
            // SetLanguage runs before ToHtml so that the search, button, grid and alert texts are
            // produced with the site's translations. ToHtml returns a pair: Value is the grid
            // HTML, and Key is merged into the script list below. That merge is how the grid's own
            // script needs reach the page.
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            // Order matters here. The iframe script aimed at the system's main URL goes first. The
            // required script list follows, with the grid's Key merged in through
            // Lanravia_AddRangeOrCover. The whole text is then stored as raw HTML in ScriptCss, so
            // it is emitted into the page without encoding.
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            // All list actions share this view path and differ only in Content and ScriptCss, so a
            // change to the view affects every list page here.
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 信息管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleList", true, true)]
        [Description("信息管理列表")]
        public ActionResult ArticleList(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "信息管理列表");
            // This follows the same flow as ArticleAllList, passing false instead of true to
            // ArticleManager.GetGrid. The page carries its own permission key, ArticleList,
            // separate from ArticleAllList, while its description text is the same.
            FlexiGrid grid = ArticleManager.GetGrid(false, webId, webInfoChannelTypeId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑信息管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleEdit", true, true)]
        [Description("编辑信息管理")]
        public ActionResult ArticleEdit(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            // AddModel carries the page title and site for the shared Add view. FormItemList and
            // ScriptCss are filled in further down, depending on whether the record was found.
            AddModel model = new AddModel(modelWebInfo, "编辑信息管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // The record id is read with GetHelper.GetLong under the key id, defaulting to 0. When
            // GetModelbyId gives null, the else branch renders an empty form together with a
            // not-found alert.
            Article modelbyID = ArticleManager.GetModelbyId(GetHelper.GetLong("id", 0));
            if (modelbyID != null)
            {
                // lid is the channel picked on the client. The reload binding added below
                // navigates to ?id=<article id>&lid=<selected channel>, and this action then reads
                // both values. A positive lid replaces the stored channelId before the validator
                // is built, so the form follows the newly chosen channel. A lid of 0 or less keeps
                // the article's own channel.
                long lid = GetHelper.GetLong("lid");

                if (lid > 0)
                {
                    modelbyID.channelId = lid;
                }
                // The site id handed to the validator is the article's Channel.WebInfoId, not the
                // webId argument, while the channel id is the possibly overridden channelId. The
                // form posts to Article_ApiManager at ArticleEdit/ followed by the channel type:
                // for type 3 the target is ArticleEdit/3.
                var FormValidator = ArticleManager.GetFormValidator(false, modelbyID.Channel.WebInfoId, webInfoChannelTypeId, modelbyID.channelId, "1").SetPostFormValidator("Article_ApiManager", "ArticleEdit/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
                // ToSetHtml pairs the validator's fields with the values on modelbyID. The
                // channelId assigned above is therefore the value the channel field is rendered
                // with.
                var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));

                // The reload script is emitted only when some field uses a DropDownList_Tree
                // control; otherwise a channel change does nothing beyond the select itself. The
                // script shows a loading tip, then reloads with the article id and the selected
                // option as lid. Keeping the id in the URL is what lets this action find the same
                // record again on the next request.
                if (FormValidator.formValidatorArray.FirstOrDefault(x => x.doNetControl == DoNetControl.DropDownList_Tree) != null)
                {
                    ScriptStr.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#channelId", "change", "loadTips('loading...', null); window.location.href=\"?id=" + modelbyID.ID.ToString() + "&lid=\"+$(this).find(\"option:selected\").val();"), ""));
                }
            }
            else
            {
                // When no record is found, a new Article supplies the values. The form is still
                // built, using the webId argument and the new article's channelId. The appended
                // Alert script then reports the missing record and goes back.
                modelbyID = new Article();
                var FormValidator = ArticleManager.GetFormValidator(false, webId, webInfoChannelTypeId, modelbyID.channelId, "1").SetPostFormValidator("Article_ApiManager", "ArticleEdit/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
                var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            // Both branches end with cascading region selects. Changing #provinceId reloads
            // #cityId from the city select endpoint, sending the chosen province and the current
            // city. Changing #cityId reloads #areaId in the same way from the area endpoint. Each
            // reload calls renderForm() when it completes, and both bindings are wrapped in a
            // single jQuery script.
            ScriptStr.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#provinceId", "change", "bindselect(\"#cityId\",\"/api/web/getcityselect\",{\"provinceId\":$(this).find(\"option:selected\").val(),\"cityId\":$(\"#cityId\").find(\"option:selected\").val()},function(){renderForm();});") + ScriptHelper.GetBindScript("#cityId", "change", "bindselect(\"#areaId\",\"/api/web/getareaselect\",{\"cityId\":$(this).find(\"option:selected\").val(),\"areaId\":$(\"#areaId\").find(\"option:selected\").val()},function(){renderForm();});"), ""));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加信息管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAdd", true, true)]
        [Description("添加信息管理")]
        public ActionResult ArticleAdd(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加信息管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // lid becomes the new article's channel. It is set on t before GetFormValidator so
            // that the form is built for that channel.
            long lid = GetHelper.GetLong("lid");
            var t = new Article();
            t.channelId = lid;
            // The signed-in admin principal is read here and used after the default loop to fill
            // Author. A missing principal or user model leaves the author as an empty string.
            var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // isShow and isNewEditor are set before the default loop, so a non-blank validator
            // default for either field can still replace them.
            t.isShow = true;
            t.isNewEditor = true;
            var FormValidator = ArticleManager.GetFormValidator(true, webId, webInfoChannelTypeId, t.channelId, "1").SetPostFormValidator("Article_ApiManager", "ArticleAdd/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
            // Defaults are applied only when the validator actually has a field array; with a null
            // array, t keeps just the values set above.
            if (FormValidator.formValidatorArray != null)
            {
                foreach (var item in FormValidator.formValidatorArray)
                {
                    // A field whose current value on t is a DateTime gets TimeHelper.Now and never
                    // its defaultvalue. Both the successful path and the path where Set throws
                    // continue to the next field.
                    if (t.Get(item.name).GetType() == typeof(DateTime))
                    {
                        try
                        {
                            t.Set(item.name, TimeHelper.Now);
                            continue;
                        }
                        catch { }
                        continue;
                    }
                    // Any other field with a non-blank defaultvalue is set from it. A Set that
                    // throws, for example on a value that does not fit the property, is swallowed
                    // and leaves the field unchanged.
                    if (!string.IsNullOrWhiteSpace(item.defaultvalue))
                    {
                        try
                        {
                            t.Set(item.name, item.defaultvalue);
                        }
                        catch { }
                    }
                }
            }
            // Author and channelId are written after the loop, so validator defaults for either
            // field cannot replace the signed-in name or the lid. For example, a channelId default
            // of 5 with lid 9 ends as 9.
            t.Author = identity?.UserModel?.Name ?? "";
            t.channelId = lid;
            // The form is rendered from t after all presets and defaults, so what the user sees on
            // an empty add form is exactly the state reached at this point.
            var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            // The same province, city and area cascade as on the edit page is bound here, so both
            // forms behave the same for region selection.
            ScriptStr.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#provinceId", "change", "bindselect(\"#cityId\",\"/api/web/getcityselect\",{\"provinceId\":$(this).find(\"option:selected\").val(),\"cityId\":$(\"#cityId\").find(\"option:selected\").val()},function(){renderForm();});") + ScriptHelper.GetBindScript("#cityId", "change", "bindselect(\"#areaId\",\"/api/web/getareaselect\",{\"cityId\":$(this).find(\"option:selected\").val(),\"areaId\":$(\"#areaId\").find(\"option:selected\").val()},function(){renderForm();});"), ""));
            // As on the edit page, a tree channel select triggers a reload when it changes. Here
            // only lid is sent, so ArticleAdd runs again and rebuilds the form for the chosen
            // channel from a fresh Article.
            if (FormValidator.formValidatorArray.FirstOrDefault(x => x.doNetControl == DoNetControl.DropDownList_Tree) != null)
            {
                ScriptStr.Append(ScriptHelper.GetJqueryScript(ScriptHelper.GetBindScript("#channelId", "change", "loadTips('loading...', null); window.location.href=\"?lid=\"+$(this).find(\"option:selected\").val();"), ""));
            }
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion 信息管理

        #region 附加信息管理

        /// <summary>
        /// 附加信息管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAboutList", true, true)]
        [Description("附加信息管理列表")]
        public ActionResult ArticleAboutList(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "附加信息管理列表");
            // The extra-info grid takes only webId and the channel type, with no flag as
            // ArticleManager.GetGrid has.
            FlexiGrid grid = ArticleAboutManager.GetGrid(webId, webInfoChannelTypeId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑附加信息管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAboutEdit", true, true)]
        [Description("编辑附加信息管理")]
        public ActionResult ArticleAboutEdit(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑附加信息管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // The id is read the same way as on the article edit page, under key id with default
            // 0.
            ArticleAbout modelbyID = ArticleAboutManager.GetModelbyId(GetHelper.GetLong("id", 0));
            // Unlike ArticleEdit, the record must belong to this site: its Channel.WebInfoId has
            // to equal webId, otherwise the not-found branch runs even for an existing id. The &&
            // keeps Channel from being read when the record is null.
            if (modelbyID != null && modelbyID.Channel.WebInfoId == webId)
            {
                // The validator call is identical in both branches. The found branch differs only
                // in filling the form from the record and in having no alert.
                var FormValidator = ArticleAboutManager.GetFormValidator(false, webId, webInfoChannelTypeId, "1", "").SetPostFormValidator("Article_ApiManager", "ArticleAboutEdit/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
                var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleAbout();
                var FormValidator = ArticleAboutManager.GetFormValidator(false, webId, webInfoChannelTypeId, "1", "").SetPostFormValidator("Article_ApiManager", "ArticleAboutEdit/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
                var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加附加信息管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAboutAdd", true, true)]
        [Description("添加附加信息管理")]
        public ActionResult ArticleAboutAdd(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加附加信息管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // lid is read before the defaults but written to channelId only after the loop, so it
            // wins over any channelId default.
            long lid = GetHelper.GetLong("lid");
            var t = new ArticleAbout();
            // Unlike ArticleManager.GetFormValidator, this call receives no channel id, so lid has
            // no part in choosing the fields.
            var FormValidator = ArticleAboutManager.GetFormValidator(true, webId, webInfoChannelTypeId, "1", "").SetPostFormValidator("Article_ApiManager", "ArticleAboutAdd/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
            if (FormValidator.formValidatorArray != null)
            {
                // Unlike ArticleAdd there is no DateTime handling. Every field with a non-blank
                // defaultvalue is attempted, and a failing Set is ignored.
                foreach (var item in FormValidator.formValidatorArray)
                {
                    if (!string.IsNullOrWhiteSpace(item.defaultvalue))
                    {
                        try
                        {
                            t.Set(item.name, item.defaultvalue);
                        }
                        catch { }
                    }
                }
            }
            t.channelId = lid;
            var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion 附加信息管理
        #region 栏目文案设置

        /// <summary>
        /// 栏目文案设置列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAboutConfigList", true, false)]
        [Description("栏目文案设置列表")]
        public ActionResult ArticleAboutConfigList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "栏目文案设置列表");
            // Column copy settings are listed by webId alone. These actions take no
            // webInfoChannelTypeId, and their PageAdminValidate third argument is false, matching
            // the other actions here that take no channel type.
            FlexiGrid grid = ArticleAboutConfigManager.GetGrid(webId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 栏目文案设置配置
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAboutConfigEdit", true, false)]
        [Description("栏目文案设置配置")]
        public ActionResult ArticleAboutConfigEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "栏目文案设置配置");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // The post target for this form has no channel type suffix, so both branches post to
            // ArticleAboutConfigEdit.
            ArticleAboutConfig modelbyID = ArticleAboutConfigManager.GetModelbyId(GetHelper.GetLong("id", 0));
            if (modelbyID != null)
            {
                var FormValidator = ArticleAboutConfigManager.GetFormValidator(webId, "1").SetPostFormValidator("Article_ApiManager", "ArticleAboutConfigEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
                var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleAboutConfig();
                var FormValidator = ArticleAboutConfigManager.GetFormValidator(webId, "1").SetPostFormValidator("Article_ApiManager", "ArticleAboutConfigEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
                var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加栏目文案设置
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleAboutConfigAdd", true, false)]
        [Description("添加栏目文案设置")]
        public ActionResult ArticleAboutConfigAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加栏目文案设置");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // A new ArticleAboutConfig fills the form with no defaults applied, so the fields show
            // whatever initial values the model type gives them.
            var t = new ArticleAboutConfig();
            var FormValidator = ArticleAboutConfigManager.GetFormValidator(webId, "1").SetPostFormValidator("Article_ApiManager", "ArticleAboutConfigAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
            var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 栏目文案设置
        #region 信息excel上传

        /// <summary>
        /// 上传信息管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleExcel", true, true)]
        [Description("上传信息管理")]
        public ActionResult ArticleExcel(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "上传信息管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // lid and permissionId are both read by key. lid becomes the channel of the Article
            // that fills the upload form. permissionId is passed to the validator and is also
            // appended to the post URL as a query value.
            long lid = GetHelper.GetLong("lid");
            long permissionId = GetHelper.GetLong("permissionId");
            var t = new Article();
            t.channelId = lid;
            var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            // As on the add page, the author comes from the signed-in admin, with an empty string
            // when none is found.
            t.Author = identity?.UserModel?.Name ?? "";
            // The generic argument selects the import service type the Excel form is built for.
            // The post URL carries both the channel type and the permission: type 2 with
            // permission 7 posts to ArticleExcel/2?permissionId=7.
            var FormValidator = ArticleManager.GetExcelFormValidator<IArticleExcelImportService>(permissionId, webId, webInfoChannelTypeId, "1").SetPostFormValidator("Article_ApiManager", "ArticleExcel/" + webInfoChannelTypeId.ToString() + "?permissionId=" + permissionId, "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
            var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }


        /// <summary>
        /// 上传信息管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleExcel", true, true)]
        [Description("上传信息管理")]
        public ActionResult ArticleExcelNoDt(long webId, long webInfoChannelTypeId = 0)
        {
            // This page shares the ArticleExcel permission key and title with the previous action.
            // It differs in the import service type and in posting to ArticleExcelNoDt.
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "上传信息管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            long lid = GetHelper.GetLong("lid");
            long permissionId = GetHelper.GetLong("permissionId");
            var t = new Article();
            t.channelId = lid;
            var identity = AuthorizeIHelper.GetPrincipal<PermissionsAdmin>();
            t.Author = identity?.UserModel?.Name ?? "";
            // With type 2 and permission 7 the form posts to ArticleExcelNoDt/2?permissionId=7,
            // and the rest of the page matches ArticleExcel.
            var FormValidator = ArticleManager.GetExcelFormValidator<IArticleExcelNoDtImportService>(permissionId, webId, webInfoChannelTypeId, "1").SetPostFormValidator("Article_ApiManager", "ArticleExcelNoDt/" + webInfoChannelTypeId.ToString() + "?permissionId=" + permissionId, "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
            var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 信息excel上传
        #region 关键词管理

        /// <summary>
        /// 关键词管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleKeyWordList", true, false)]
        [Description("关键词管理列表")]
        public ActionResult ArticleKeyWordList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "关键词管理列表");
            // Keywords are listed by webId. The same site drives the translations applied to the
            // grid.
            FlexiGrid grid = ArticleKeyWordManager.GetGrid(webId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑关键词管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleKeyWordEdit", true, false)]
        [Description("编辑关键词管理")]
        public ActionResult ArticleKeyWordEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑关键词管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ArticleKeyWord modelbyID = ArticleKeyWordManager.GetModelbyId(GetHelper.GetLong("id", 0));
            // The keyword must belong to the requested site: its WebInfoId has to equal webId, or
            // the empty form and alert are shown instead.
            if (modelbyID != null && modelbyID.WebInfoId == webId)
            {
                // This validator receives no site id, so the site check is done only by the
                // comparison above.
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleKeyWordManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleKeyWordEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleKeyWord();
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleKeyWordManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleKeyWordEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加关键词管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleKeyWordAdd", true, false)]
        [Description("添加关键词管理")]
        public ActionResult ArticleKeyWordAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加关键词管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            var t = new ArticleKeyWord();
            // New keywords start with IsShow true, and it is the only preset value.
            t.IsShow = true;
            var htmlResult = SystemUIHelper.ToSetHtml(ArticleKeyWordManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleKeyWordAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 关键词管理
        #region 信息参数管理

        /// <summary>
        /// 信息参数列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleParamList", true, false)]
        [Description("信息参数列表")]
        public ActionResult ArticleParamList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "信息参数列表");
            // ArticleParamManager.GetGrid takes no arguments, so webId here serves only to load
            // the site, pick its translations and pass the 404 guard.
            FlexiGrid grid = ArticleParamManager.GetGrid();
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑信息参数
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleParamEdit", true, false)]
        [Description("编辑信息参数")]
        public ActionResult ArticleParamEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑信息参数");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ArticleParam modelbyID = ArticleParamManager.GetModelbyId(GetHelper.GetLong("id", 0));
            if (modelbyID != null)
            {
                // The second argument to GetFormValidator is true on this edit page and false in
                // ArticleParamAdd. No site comparison is made before the record's form is shown.
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleParamManager.GetFormValidator("1", true).SetPostFormValidator("Article_ApiManager", "ArticleParamEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleParam();
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleParamManager.GetFormValidator("1", true).SetPostFormValidator("Article_ApiManager", "ArticleParamEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加信息参数
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleParamAdd", true, false)]
        [Description("添加信息参数")]
        public ActionResult ArticleParamAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加信息参数");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            long lid = GetHelper.GetLong("lid");
            var t = new ArticleParam();
            // On this page lid preselects the parameter type of the new parameter rather than a
            // channel.
            t.ArticleParamTypeId = lid;
            var htmlResult = SystemUIHelper.ToSetHtml(ArticleParamManager.GetFormValidator("1", false).SetPostFormValidator("Article_ApiManager", "ArticleParamAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 信息参数管理
        #region 信息参数类型管理

        /// <summary>
        /// 信息参数类型管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleParamTypeList", true, false)]
        [Description("信息参数类型管理列表")]
        public ActionResult ArticleParamTypeList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "信息参数类型管理列表");
            // Parameter types are listed by a grid that takes no arguments, so the site only
            // supplies the language and the 404 guard.
            FlexiGrid grid = ArticleParamTypeManager.GetGrid();
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑信息参数类型管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleParamTypeEdit", true, false)]
        [Description("编辑信息参数类型管理")]
        public ActionResult ArticleParamTypeEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑信息参数类型管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // A record that is found is shown without any site comparison. A null one falls back
            // to an empty form with the alert.
            ArticleParamType modelbyID = ArticleParamTypeManager.GetModelbyId(GetHelper.GetLong("id", 0));
            if (modelbyID != null)
            {
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleParamTypeManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleParamTypeEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleParamType();
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleParamTypeManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleParamTypeEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加信息参数类型管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleParamTypeAdd", true, false)]
        [Description("添加信息参数类型管理")]
        public ActionResult ArticleParamTypeAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加信息参数类型管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            long lid = GetHelper.GetLong("lid");
            // The add form starts from a new ArticleParamType with no presets.
            var t = new ArticleParamType();
            var htmlResult = SystemUIHelper.ToSetHtml(ArticleParamTypeManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleParamTypeAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 信息参数类型管理
        #region 标签管理

        /// <summary>
        /// 标签管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleTagList", true, false)]
        [Description("标签管理列表")]
        public ActionResult ArticleTagList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "标签管理列表");
            // Tags are listed by webId, in the same way as keywords.
            FlexiGrid grid = ArticleTagManager.GetGrid(webId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑标签管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleTagEdit", true, false)]
        [Description("编辑标签管理")]
        public ActionResult ArticleTagEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑标签管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ArticleTag modelbyID = ArticleTagManager.GetModelbyId(GetHelper.GetLong("id", 0));
            // A tag is edited only when its WebInfoId equals webId; anything else gets the empty
            // form and the not-found alert.
            if (modelbyID != null && modelbyID.WebInfoId == webId)
            {
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleTagManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleTagEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleTag();
                var htmlResult = SystemUIHelper.ToSetHtml(ArticleTagManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleTagEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加标签管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleTagAdd", true, false)]
        [Description("添加标签管理")]
        public ActionResult ArticleTagAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加标签管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            var t = new ArticleTag();
            // New tags start visible, which also matters for the export below, since only tags
            // with IsShow true are exported.
            t.IsShow = true;
            var htmlResult = SystemUIHelper.ToSetHtml(ArticleTagManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ArticleTagAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 标签管理
        #region 用户留言管理

        /// <summary>
        /// 用户留言管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleUserMessageList", true, false)]
        [Description("用户留言管理")]
        public ActionResult ArticleUserMessageList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "用户留言管理");
            // The user message grid takes no arguments, so webId only selects the language and
            // passes the guard.
            FlexiGrid grid = ArticleUserMessageManager.GetGrid();
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 查看用户留言信息
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ArticleUserMessageView", true, false)]
        [Description("查看用户留言信息")]
        public ActionResult ArticleUserMessageView(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            // The page title here is the online message text, which differs from the action's
            // Description.
            AddModel model = new AddModel(modelWebInfo, "在线留言信息");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ArticleUserMessage modelbyID = ArticleUserMessageManager.GetModelbyId(GetHelper.GetLong("id", 0));
            if (modelbyID != null)
            {
                // The page is read-only: it uses ToViewHtml with GetViewFormValidator and calls no
                // SetPostFormValidator, so it has no post target. It still renders into the shared
                // Add view.
                var htmlResult = SystemUIHelper.ToViewHtml(ArticleUserMessageManager.GetViewFormValidator("1").SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ArticleUserMessage();
                var htmlResult = SystemUIHelper.ToViewHtml(ArticleUserMessageManager.GetViewFormValidator("1").SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 用户留言管理
        #region 栏目管理

        /// <summary>
        /// 栏目管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelList", true, false)]
        [Description("栏目管理列表")]
        public ActionResult ChannelList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "栏目管理列表");
            // Channels are listed by webId through ChannelManager.GetGrid. Sub-channels have their
            // own grid further down.
            FlexiGrid grid = ChannelManager.GetGrid(webId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑栏目管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelEdit", true, false)]
        [Description("编辑栏目管理")]
        public ActionResult ChannelEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑栏目管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            Channel modelbyID = ChannelManager.GetModelbyId(GetHelper.GetLong("id", 0));
            // A channel is edited only when its WebInfoId equals webId.
            if (modelbyID != null && modelbyID.WebInfoId == webId)
            {
                // The channel's own id is passed as the last argument to GetFormValidator in the
                // found branch only. The not-found branch uses the overload without it.
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelManager.GetFormValidator(false, webId, "1", modelbyID.ID.ToString()).SetPostFormValidator("Article_ApiManager", "ChannelEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new Channel();
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelManager.GetFormValidator(false, webId, "1").SetPostFormValidator("Article_ApiManager", "ChannelEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }
            // Changes to #Url and #IsPage both run the script from GetUrlChange. #Url passes
            // false, so in the non-detail case ChildUrl is overwritten unconditionally. #IsPage
            // passes true, so in that case ChildUrl is filled only when empty. No change is
            // triggered on load, so the saved ChildUrl stays as stored until the user edits.
            var hc = new StringBuilder();
            hc.Append(ScriptHelper.GetBindScript("#Url", "change", GetUrlChange(false)));
            hc.Append(ScriptHelper.GetBindScript("#IsPage", "change", GetUrlChange(true)));
            ScriptStr.Append(ScriptHelper.GetJqueryScript(hc.ToString(), ""));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        /// <summary>
        /// Produces the client script that trims #Url, writes it back to the field, and derives
        /// #ChildUrl from it. When IsPage is "True", or ChildUrl already contains
        /// detail-{articleId}.html, the text from the last dot onward is cut from the URL and
        /// detail-{articleId}.html is appended. Otherwise ChildUrl gets the trimmed URL itself.
        /// With isPage true, that second branch applies only while ChildUrl is empty.
        /// </summary>
        static string GetUrlChange(bool isPage)
        {
            // Example with IsPage "True" and Url news.html: the last dot is at index 4, url
            // becomes news, and ChildUrl becomes newsdetail-{articleId}.html. With IsPage "False"
            // and ChildUrl x.html, a Url change sets ChildUrl to news.html. An IsPage change keeps
            // x.html because it is not empty. When isPage is false, AppendLine("") leaves a blank
            // line between else and the block, which JavaScript accepts.
            return new StringBuilder().AppendLine("var url=$(\"#Url\").val();")
                                     .AppendLine("url=url.trim();")
                                     .AppendLine("$(\"#Url\").val(url);")
                                     .AppendLine(" if($(\"#IsPage option:selected\").val()==\"True\"||$(\"#ChildUrl\").val().indexOf(\"detail-{articleId}.html\")>-1){")
                                     .AppendLine("     if(url.lastIndexOf('.')>-1){")
                                     .AppendLine("         url=url.substring(0,url.lastIndexOf('.'));")
                                     .AppendLine("     }")
                                     .AppendLine("     $(\"#ChildUrl\").val(url+\"detail-{articleId}.html\");")
                                     .AppendLine("}else")
                                     .AppendLine(isPage ? " if($(\"#ChildUrl\").val()=='')" : "")
                                     .AppendLine("{")
                                     .AppendLine("$(\"#ChildUrl\").val(url);")
                                     .AppendLine(" }").ToString();
        }
        /// <summary>
        /// 添加栏目管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelAdd", true, false)]
        [Description("添加栏目管理")]
        public ActionResult ChannelAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加栏目管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            long lid = GetHelper.GetLong("lid");
            var t = new Channel();
            // lid is the parent of the new channel. The Url preset keeps the {channelId}
            // placeholder, which the export below replaces with the saved channel's id.
            t.ParentId = lid;
            t.Url = "channel-{channelId}.html";
            var htmlResult = SystemUIHelper.ToSetHtml(ChannelManager.GetFormValidator(true, webId, "1").SetPostFormValidator("Article_ApiManager", "ChannelAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            var hc = new StringBuilder();
            hc.AppendLine(ScriptHelper.GetBindScript("#Url", "change", GetUrlChange(false)));
            hc.AppendLine(ScriptHelper.GetBindScript("#IsPage", "change", GetUrlChange(true)));
            // Triggering change on #Url once on load runs the same script as a user edit, so
            // ChildUrl is derived from the preset straight away. With IsPage not "True" and no
            // detail pattern in ChildUrl, it becomes channel-{channelId}.html. This line depends
            // on the bindings above being registered first.
            hc.AppendLine("$(\"#Url\").change();");
            ScriptStr.Append(ScriptHelper.GetJqueryScript(hc.ToString(), ""));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 栏目管理转移
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelChange", true, false)]
        [Description("栏目管理转移")]
        public ActionResult ChannelChange(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "栏目管理转移");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // The channel to move is read from key id rather than lid. It goes into the change
            // validator and onto the ChannelChange model that fills the form, so the form shows
            // that channel as its source.
            long lid = GetHelper.GetLong("id");
            var t = new ChannelChange();
            t.channelId = lid;
            var htmlResult = SystemUIHelper.ToSetHtml(ChannelManager.GetChangeFormValidator(webId, "1", lid).SetPostFormValidator("Article_ApiManager", "ChannelChange", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 栏目管理
        #region 栏目链接管理

        /// <summary>
        /// 栏目链接管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelLinkList", true, false)]
        [Description("栏目链接管理列表")]
        public ActionResult ChannelLinkList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "栏目链接管理列表");
            // Channel links are listed by webId.
            FlexiGrid grid = ChannelLinkManager.GetGrid(webId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑栏目链接管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelLinkEdit", true, false)]
        [Description("编辑栏目链接管理")]
        public ActionResult ChannelLinkEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑栏目链接管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // The lookup itself takes webId, so no separate site comparison follows it, unlike the
            // channel edit page.
            ChannelLink modelbyID = ChannelLinkManager.GetModelbyId(GetHelper.GetLong("id", 0), webId);
            if (modelbyID != null)
            {
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelLinkManager.GetFormValidator(false, webId, "1").SetPostFormValidator("Article_ApiManager", "ChannelLinkEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ChannelLink();
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelLinkManager.GetFormValidator(false, webId, "1").SetPostFormValidator("Article_ApiManager", "ChannelLinkEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加栏目链接管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelLinkAdd", true, false)]
        [Description("添加栏目链接管理")]
        public ActionResult ChannelLinkAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加栏目链接管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            long lid = GetHelper.GetLong("lid");
            var t = new ChannelLink();
            // On this form lid preselects the channel that the new link belongs to.
            t.ChannelId = lid;
            var htmlResult = SystemUIHelper.ToSetHtml(ChannelLinkManager.GetFormValidator(true, webId, "1").SetPostFormValidator("Article_ApiManager", "ChannelLinkAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }
        #endregion 栏目链接管理
        #region 栏目链接参数管理

        /// <summary>
        /// 栏目链接参数列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelLinkConfigList", true, false)]
        [Description("栏目链接参数列表")]
        public ActionResult ChannelLinkConfigList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "栏目链接参数列表");
            // The link settings grid takes no arguments, so webId only selects the language and
            // passes the guard.
            FlexiGrid grid = ChannelLinkConfigManager.GetGrid();
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 栏目链接参数配置
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelLinkConfigEdit", true, false)]
        [Description("栏目链接参数配置")]
        public ActionResult ChannelLinkConfigEdit(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "栏目链接参数配置");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            // A settings record that is found is shown without any site comparison. A null one
            // gives the empty form and the alert.
            ChannelLinkConfig modelbyID = ChannelLinkConfigManager.GetModelbyId(GetHelper.GetLong("id", 0));
            if (modelbyID != null)
            {
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelLinkConfigManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ChannelLinkConfigEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            }
            else
            {
                modelbyID = new ChannelLinkConfig();
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelLinkConfigManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ChannelLinkConfigEdit", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加栏目链接参数
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelLinkConfigAdd", true, false)]
        [Description("添加栏目链接参数")]
        public ActionResult ChannelLinkConfigAdd(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加栏目链接参数");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // The add form starts from a new ChannelLinkConfig with no presets.
            var t = new ChannelLinkConfig();
            var htmlResult = SystemUIHelper.ToSetHtml(ChannelLinkConfigManager.GetFormValidator("1").SetPostFormValidator("Article_ApiManager", "ChannelLinkConfigAdd", "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion 栏目链接参数管理
        #region 栏目管理

        /// <summary>
        /// 栏目管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelSubList", true, true)]
        [Description("栏目管理列表")]
        public ActionResult ChannelSubList(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "栏目管理列表");
            // Sub-channels are listed by webId together with the channel type, through GetSubGrid
            // rather than the plain channel grid.
            FlexiGrid grid = ChannelManager.GetSubGrid(webId, webInfoChannelTypeId);
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }

        /// <summary>
        /// 编辑栏目管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelSubEdit", true, true)]
        [Description("编辑栏目管理")]
        public ActionResult ChannelSubEdit(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "编辑栏目管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            Channel modelbyID = ChannelManager.GetModelbyId(GetHelper.GetLong("id", 0));
            // The channel must belong to the site before its parent is examined.
            if (modelbyID != null && modelbyID.WebInfoId == webId)
            {
                // The parent decides whether the channel belongs to the requested channel type. A
                // missing parent, or one whose WebInfoChannelTypeId differs from the argument,
                // leads to the not-found alert.
                var parent = ChannelManager.GetModelbyId(modelbyID.ParentId);
                if (parent == null || parent.WebInfoChannelTypeId != webInfoChannelTypeId)
                {
                    // In this case no form is produced, so FormItemList stays unset and only the
                    // base required scripts load before the alert. This differs from the other
                    // not-found paths, which still render an empty form.
                    ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true)));
                    ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
                }
                else
                {
                    // The post target includes the channel type, so for type 4 the form posts to
                    // ChannelSubEdit/4. The channel id is passed as the validator's last argument.
                    var htmlResult = SystemUIHelper.ToSetHtml(ChannelManager.GetSubFormValidator(false, webId, webInfoChannelTypeId, "1", modelbyID.ID.ToString()).SetPostFormValidator("Article_ApiManager", "ChannelSubEdit/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                    model.FormItemList = new HtmlString(htmlResult.Value);
                    ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                }
            }
            else
            {
                modelbyID = new Channel();
                var htmlResult = SystemUIHelper.ToSetHtml(ChannelManager.GetSubFormValidator(false, webId, webInfoChannelTypeId, "1").SetPostFormValidator("Article_ApiManager", "ChannelSubEdit/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate), modelbyID);
                model.FormItemList = new HtmlString(htmlResult.Value);
                ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
                ScriptStr.Append(ScriptHelper.GetJqueryScript("Alert('未找到该信息！',3,'back',false,'error',true);", "") + Environment.NewLine);
            }

            var hc = new StringBuilder();
            ScriptStr.Append(ScriptHelper.GetJqueryScript(hc.ToString(), ""));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        /// <summary>
        /// 添加栏目管理
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ChannelSubAdd", true, true)]
        [Description("添加栏目管理")]
        public ActionResult ChannelSubAdd(long webId, long webInfoChannelTypeId = 0)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            AddModel model = new AddModel(modelWebInfo, "添加栏目管理");
            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));

            // lid is the parent of the new sub-channel. It is set before the defaults and written
            // again after them so that it wins.
            long lid = GetHelper.GetLong("lid");
            var t = new Channel();
            t.ParentId = lid;
            var FormValidator = ChannelManager.GetSubFormValidator(true, webId, webInfoChannelTypeId, "1").SetPostFormValidator("Article_ApiManager", "ChannelSubAdd/" + webInfoChannelTypeId.ToString(), "", "", "", false).SetLanguage(modelWebInfo.Language, modelWebInfo.AddEditTranslate);
            if (FormValidator.formValidatorArray != null)
            {
                foreach (var item in FormValidator.formValidatorArray)
                {
                    if (!string.IsNullOrWhiteSpace(item.defaultvalue))
                    {
                        try
                        {
                            // As on the other add pages, a non-blank defaultvalue is set by field
                            // name, and a Set that throws is ignored.
                            t.Set(item.name, item.defaultvalue);
                        }
                        catch { }
                    }
                }
            }
            // A default for ParentId would otherwise replace the parent chosen in the request;
            // this assignment restores lid.
            t.ParentId = lid;
            var htmlResult = SystemUIHelper.ToSetHtml(FormValidator, t);
            model.FormItemList = new HtmlString(htmlResult.Value);
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            var hc = new StringBuilder();
            ScriptStr.Append(ScriptHelper.GetJqueryScript(hc.ToString(), ""));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/Add.cshtml", model);
        }

        #endregion 栏目管理

        /// <summary>
        /// 信息管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("ExportWebUrl", true, false)]
        [Description("信息管理列表")]
        public ActionResult ExportWebUrl(long webId)
        {
            // Builds a single URL-and-title table for channel pages, then article pages, then tag
            // pages, across all sites, and writes it as an .xls file. The webId argument is used
            // only for the guard. None of the queries below receive it.
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }

            // The table has two string columns, holding the URL and the title, and every row below
            // fills both.
            DataTable dtExport = new DataTable();
            dtExport.Columns.Add(new DataColumn("网址", typeof(string)));
            dtExport.Columns.Add(new DataColumn("标题", typeof(string)));
            // urlRoot is what each relative URL is made absolute against. It is read once and
            // shared by all three passes.
            var urlRoot = Common.GetRootUrl();
            // This holds each site id's WebInfo, shared across all three passes, so each site is
            // loaded at most once. The cached entry is reused both for building URLs and for the
            // title suffix.
            Dictionary<long, WebInfo> webInfos = new Dictionary<long, WebInfo>();
            //栏目
            var channelList = ChannelManager.GetAllChildList();
            if (channelList != null)
            {
                foreach (var channel in channelList)
                {
                    // Only channels with a positive WebInfoChannelTypeId and a non-blank Url
                    // produce a row; all others are skipped.
                    if (channel.WebInfoChannelTypeId > 0 && !string.IsNullOrWhiteSpace(channel.Url))
                    {
                        if (!webInfos.ContainsKey(channel.WebInfoId))
                        {
                            webInfos.Add(channel.WebInfoId, WebInfoManager.GetModelbyCacheId(channel.WebInfoId));
                        }
                        // {channelId} in the channel's Url is replaced by its id, so
                        // channel-{channelId}.html for channel 12 gives channel-12.html. GetWebUrl
                        // then places that path under the channel's site.
                        var url = Lanravia.CommonMvc.GetWebUrl(webInfos[channel.WebInfoId], "", channel.Url.Replace("{channelId}", channel.ID.ToString()));
                        if (!url.StartsWith(urlRoot) && !url.StartsWith("http://") && !url.StartsWith("https://"))
                        {
                            if (url.StartsWith("/"))
                            {
                                url = urlRoot + url;
                            }
                            else
                            {
                                url = urlRoot + "/" + url;
                            }
                        }
                        string titleChannel = "";
                        // When Url and ChildUrl match ignoring case, the title comes from the
                        // first article GetReceptionAllList returns for this channel. Articles of
                        // such channels are left out of the article pass below, so this row is
                        // their only entry.
                        if (channel.Url.ToLower() == channel.ChildUrl.ToLower())
                        {
                            var articleList = ArticleManager.GetReceptionAllList(1, m => m.channelId == channel.ID);
                            if (articleList != null && articleList.Count > 0)
                            {
                                titleChannel = articleList[0].seoTitle.Replace("{page}", "1");
                            }
                        }
                        // The title falls back first to the channel's SeoTitle with {page}
                        // replaced by 1, so Products {page} becomes Products 1.
                        if (string.IsNullOrWhiteSpace(titleChannel))
                        {
                            titleChannel = channel.SeoTitle.Replace("{page}", "1");
                        }

                        // The last fallback is the channel Title followed directly by the site
                        // Title, with no separator: Products and Demo Site give ProductsDemo Site.
                        // The site title is added only when it is non-blank.
                        if (string.IsNullOrWhiteSpace(titleChannel))
                        {
                            titleChannel = channel.Title;
                            if (!string.IsNullOrWhiteSpace(webInfos[channel.WebInfoId]?.Title))
                            {
                                titleChannel += webInfos[channel.WebInfoId]?.Title;
                            }
                        }
                        System.Data.DataRow dr = dtExport.NewRow();
                        dr["网址"] = url;
                        dr["标题"] = titleChannel;
                        dtExport.Rows.Add(dr);
                    }
                }
            }

            // channelDic maps channel ids to the URL pattern used for that channel's articles.
            // Lookups below go through GetStringValue with the article's channelId.
            var channelDic = ChannelManager.GetAllChildIDUrlList();
            //信息
            int count = 0;
            // Articles are exported when their channel's site id is positive, they are shown, and
            // their channel's Url differs from its ChildUrl. The last condition complements the
            // channel pass, where matching Url and ChildUrl gave the channel its title from the
            // first article.
            System.Linq.Expressions.Expression<Func<Lanravia.Models.Article, bool>> expArticle = m => (m.Channel.WebInfo.ID > 0 && m.isShow && m.Channel.Url != m.Channel.ChildUrl);
            {
                // The query is given a single ordering on ID, with the flag false.
                Dictionary<System.Linq.Expressions.Expression<Func<Lanravia.Models.Article, Object>>, bool> dicOrderBy = new Dictionary<System.Linq.Expressions.Expression<Func<Lanravia.Models.Article, Object>>, bool>();
                dicOrderBy.Add((m => m.ID), false);
                var articles = ArticleManager.GetReceptionAllList(count, expArticle, dicOrderBy);
                if (articles != null)
                {
                    foreach (var article in articles)
                    {
                        // An article's site is found through its channel and cached in the same
                        // dictionary as in the channel pass.
                        if (!webInfos.ContainsKey(article.Channel.WebInfoId))
                        {
                            webInfos.Add(article.Channel.WebInfoId, WebInfoManager.GetModelbyCacheId(article.Channel.WebInfoId));
                        }
                        // Both {channelId} and {articleId} in the pattern are replaced. With
                        // pattern news/detail-{articleId}.html, channel 3 and article 42, the
                        // result is news/detail-42.html. GetWebUrl then places it under the
                        // article's site before the same absolute-URL step.
                        var url = Lanravia.CommonMvc.GetWebUrl(webInfos[article.Channel.WebInfoId], "", channelDic.GetStringValue(article.channelId).Replace("{channelId}", article.channelId.ToString()).Replace("{articleId}", article.ID.ToString()));
                        if (!url.StartsWith(urlRoot) && !url.StartsWith("http://") && !url.StartsWith("https://"))
                        {
                            if (url.StartsWith("/"))
                            {
                                url = urlRoot + url;
                            }
                            else
                            {
                                url = urlRoot + "/" + url;
                            }
                        }
                        // The article title uses seoTitle with {page} set to 1. When that is
                        // blank, it uses the article title followed directly by the site title, in
                        // the same way as for channels.
                        var title = article.seoTitle.Replace("{page}", "1");
                        if (string.IsNullOrWhiteSpace(title))
                        {
                            title = article.title;
                            if (!string.IsNullOrWhiteSpace(webInfos[article.Channel.WebInfoId]?.Title))
                            {
                                title += webInfos[article.Channel.WebInfoId]?.Title;
                            }
                        }
                        System.Data.DataRow dr = dtExport.NewRow();
                        dr["网址"] = url;
                        dr["标题"] = title;
                        dtExport.Rows.Add(dr);
                    }
                }
            }
            // count is still 0 at this point, so the tag query receives the same first argument as
            // the article query.
            count = 0;

            // Tags are exported when their id is positive and IsShow is true.
            System.Linq.Expressions.Expression<Func<Lanravia.Models.ArticleTag, bool>> expArticleTag = (m => m.ID > 0 && m.IsShow);
            {
                Dictionary<System.Linq.Expressions.Expression<Func<Lanravia.Models.ArticleTag, Object>>, bool> dicOrderBy = new Dictionary<System.Linq.Expressions.Expression<Func<Lanravia.Models.ArticleTag, Object>>, bool>();
                dicOrderBy.Add((m => m.ID), false);
                var tags = ArticleTagManager.GetReceptionAllList(count, expArticleTag, dicOrderBy);
                // tagChannels holds the result of GetTagChannel for each site id, so it is fetched
                // at most once per site, even when that result is null.
                var tagChannels = new Dictionary<long, Lanravia.Models.Channel>();
                if (tags != null)
                {
                    foreach (var tag in tags)
                    {
                        if (!tagChannels.ContainsKey(tag.WebInfoId))
                        {
                            tagChannels[tag.WebInfoId] = ArticleTagManager.GetTagChannel(tag.WebInfoId);
                        }
                        if (!webInfos.ContainsKey(tag.WebInfoId))
                        {
                            webInfos.Add(tag.WebInfoId, WebInfoManager.GetModelbyCacheId(tag.WebInfoId));
                        }
                        // A tag produces a row only when both its site and that site's tag channel
                        // were found. Otherwise the tag is skipped with no row.
                        if (webInfos[tag.WebInfoId] != null && tagChannels[tag.WebInfoId] != null)
                        {
                            // The tag's path comes from GetTagUrl for its site and id, then goes
                            // through GetWebUrl and the same absolute-URL step as the other
                            // passes.
                            var url = Lanravia.CommonMvc.GetWebUrl(webInfos[tag.WebInfoId], "", ArticleTagManager.GetTagUrl(tag.WebInfoId, tag.ID));
                            if (!url.StartsWith(urlRoot) && !url.StartsWith("http://") && !url.StartsWith("https://"))
                            {
                                if (url.StartsWith("/"))
                                {
                                    url = urlRoot + url;
                                }
                                else
                                {
                                    url = urlRoot + "/" + url;
                                }
                            }
                            // The tag title follows the same fallback: SeoTitle with {page} set to
                            // 1, then the tag Title followed directly by the site title.
                            var title = tag.SeoTitle.Replace("{page}", "1");
                            if (string.IsNullOrWhiteSpace(title))
                            {
                                title = tag.Title;
                                if (!string.IsNullOrWhiteSpace(webInfos[tag.WebInfoId]?.Title))
                                {
                                    title += webInfos[tag.WebInfoId]?.Title;
                                }
                            }
                            System.Data.DataRow dr = dtExport.NewRow();
                            dr["网址"] = url;
                            dr["标题"] = title;
                            dtExport.Rows.Add(dr);
                        }
                    }
                }
            }
            // The file name is the Chinese word for site links followed by the current date as
            // yyyy-MM-dd and the .xls extension.
            var filename = "网站链接" + TimeHelper.Now.ToString("yyyy-MM-dd") + ".xls";
            // ExcelXLSOut receives the completed table and the file name, with true as the third
            // argument. The action returns null afterwards, which MVC treats as an empty result,
            // so no view is rendered after the file.
            ExcelHelper.ExcelXLSOut(dtExport, filename, true);
            return null;
        }

        #region 用户收藏管理

        /// <summary>
        /// 用户收藏管理列表
        /// </summary>
        [HttpGet]
        [PageAdminValidate("UserFavoriteList", true, false)]
        [Description("用户收藏管理")]
        public ActionResult UserFavoriteList(long webId)
        {
            WebInfo modelWebInfo = WebInfoManager.GetModelbyCacheId(webId);
            if (!WebInfoManager.Check404(modelWebInfo))
            {
                return new HttpNotFoundResult();
            }
            ListModel model = new ListModel(modelWebInfo, "用户收藏管理");
            // The favorites grid takes no arguments, so webId only selects the language and passes
            // the 404 guard, as in the other list pages built this way.
            FlexiGrid grid = UserFavoriteManager.GetGrid();
            var htmlResult = SystemUIHelper.ToHtml(grid.SetLanguage(modelWebInfo.Language, modelWebInfo.ListSearchTranslate, modelWebInfo.ListButtonTranslate, modelWebInfo.ListGridTranslate, modelWebInfo.AlertTranslate));
            model.Content = new HtmlString(htmlResult.Value);

            System.Text.StringBuilder ScriptStr = new System.Text.StringBuilder();
            ScriptStr.Append(ScriptHelper.GetInIframeScript(model.GetSysUrl("main")));
            ScriptStr.Append(ScriptHelper.GetScriptPath(SystemUIHelper.GetRequiredScriptList(true).Lanravia_AddRangeOrCover(htmlResult.Key)));
            model.ScriptCss = new HtmlString(ScriptStr.ToString());
            return View("~/Views/Manager/List.cshtml", model);
        }
        #endregion 用户收藏管理
    }
}
