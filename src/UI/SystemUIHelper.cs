/*
 * Builds the admin screens' grid and form HTML, with data- attributes that the client script
 * reads. ToHtml emits only the grid shell, with an empty tbody; the client then loads pages from
 * data-url, and ToResultJson returns each row's cells in the same order as the header columns.
 * FormHtml renders edit or read-only forms from a model by reflection, delegating each field to
 * Control, which picks markup by Kind and takes its options from GetOptions. Every text and
 * attribute goes through Html or Attr encoding, and every URL is built by GetUrl under the current
 * site's SysPath.
 */
using Lanravia.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using static Lanravia.UIContextBase;

namespace Lanravia
{
    /// <summary>
    /// 后台表格、表单的HTML生成及表格数据输出(前端由 /Content/manager.js 处理)
    /// </summary>
    public static class SystemUIHelper
    {
        /// <summary>
        /// 后台页面必需的脚本和样式(名称→地址)
        /// </summary>
        public static Dictionary<string, string> GetRequiredScriptList(bool isManager)
        {
            // jQuery is listed before manager.js, and a Dictionary keeps that order when it is
            // only added to.
            var list = new Dictionary<string, string>
            {
                { "jquery", "/Content/jquery.min.js" },
                { "manager", "/Content/manager.js" }
            };
            // Every grid and form in this class passes true, so the stylesheet is always included.
            if (isManager)
            {
                list.Add("managercss", "/Content/manager.css");
            }
            return list;
        }

        /// <summary>
        /// 表格HTML:搜索项、工具栏按钮、表头(列信息在 th 的 data- 属性中)和分页
        /// </summary>
        public static KeyValuePair<Dictionary<string, string>, string> ToHtml(FlexiGrid grid)
        {
            // The site root is read once per grid and reused for every URL.
            var sysRoot = GetSysRoot();
            var html = new StringBuilder();
            // The pager and Excel flags are written as "1" or "0" for the client to read.
            html.Append("<div class=\"lr-grid\" id=\"" + Attr(grid.tableId) + "\" data-url=\"" + Attr(GetUrl(sysRoot, grid.controller, grid.action)) + "\" data-pager=\"" + (grid.usePager ? "1" : "0") + "\" data-excel=\"" + (grid.isExcel ? "1" : "0") + "\">");
            html.Append("<form class=\"lr-search\">");
            foreach (var search in grid.GridSearchList)
            {
                // Search labels use the search translation table; the translated text serves as
                // both placeholder and title.
                var display = Translate(grid.searchTranslate, search.display);
                // The id is prefixed with the table id to keep it unique when a page has several
                // grids, while the name stays bare for submission. isSearch makes a select's empty
                // option show the placeholder.
                html.Append(Control(search.control, grid.tableId + "_" + search.name, search.name, search.defaultValue, search.param, display, display, search.width > 0 ? " style=\"width:" + search.width + "px\"" : "", false, true));
            }
            // Fixed labels such as the search text are translation keys, shown as-is when no
            // translation exists.
            html.Append("<button type=\"submit\" class=\"lr-btn\">" + Html(Translate(grid.searchTranslate, "搜索")) + "</button>");
            if (grid.isExcel)
            {
                html.Append("<button type=\"button\" class=\"lr-btn lr-excel\">" + Html(Translate(grid.buttonTranslate, "导出Excel")) + "</button>");
            }
            html.Append("</form><div class=\"lr-toolbar\">");
            foreach (var button in grid.GridButtonList)
            {
                // Buttons whose controller is an Api controller get data-open 0; the rest get 1.
                // The separator text is encoded and placed after the button.
                html.Append("<button type=\"button\" class=\"lr-btn lr-" + Attr(button.icon) + "\" data-name=\"" + Attr(button.name) + "\" data-url=\"" + Attr(GetUrl(sysRoot, button.controller, button.action)) + "\" data-open=\"" + (IsApi(button.controller) ? "0" : "1") + "\">" + Html(Translate(grid.buttonTranslate, button.display)) + "</button>" + Html(button.separator));
            }
            // The first column holds a select-all checkbox.
            html.Append("</div><table class=\"lr-table\"><thead><tr><th class=\"lr-check\"><input type=\"checkbox\" class=\"lr-all\" /></th>");
            foreach (var column in grid.GridColumnList)
            {
                // A hidden column is still emitted, so column positions keep matching the cell
                // arrays.
                html.Append("<th data-name=\"" + Attr(column.name) + "\" data-kind=\"" + column.kind + "\"" + (column.sortable ? " data-sortable=\"1\"" : "") + (column.hide ? " hidden" : ""));
                // Switch columns carry the URL to call when toggled.
                if (column is GridColumnSwitch sw)
                {
                    html.Append(" data-url=\"" + Attr(GetUrl(sysRoot, sw.controller, sw.action)) + "\"");
                }
                else if (column is GridColumnButton bt)
                {
                    // Button columns carry their URL, open mode, CSS class and translated caption
                    // for the client to build per-row buttons.
                    html.Append(" data-url=\"" + Attr(GetUrl(sysRoot, bt.controller, bt.action)) + "\" data-open=\"" + (IsApi(bt.controller) ? "0" : "1") + "\" data-css=\"" + Attr(bt.cssClass) + "\" data-text=\"" + Attr(Translate(grid.buttonTranslate, bt.display)) + "\"");
                }
                html.Append(" style=\"width:" + column.width + "px;text-align:" + Attr(column.align) + "\">" + Html(Translate(grid.gridTranslate, column.display)) + "</th>");
            }
            // The body and pager are left empty for the client to fill.
            html.Append("</tr></thead><tbody></tbody></table><div class=\"lr-pager\"></div></div>");
            return new KeyValuePair<Dictionary<string, string>, string>(GetRequiredScriptList(true), html.ToString());
        }

        /// <summary>
        /// 表格一页数据:{page,total,rows:[{id,cell:[按列顺序的单元格值]}]}
        /// </summary>
        public static object ToResultJson<T>(FlexiGrid grid, int page, long total, IEnumerable<T> list)
        {
            // A null list gives empty rows. The id comes from a property named ID, matched
            // case-insensitively, or is null when there is none or the item is null. Cells follow
            // GridColumnList order, the same order as the header.
            return new
            {
                page,
                total,
                rows = (list ?? new T[0]).Select(m => new
                {
                    id = m?.GetType().GetProperties().FirstOrDefault(p => p.Name.Equals("ID", StringComparison.OrdinalIgnoreCase))?.GetValue(m),
                    cell = grid.GridColumnList.Select(c => c.GetValue(m)).ToArray()
                }).ToList()
            };
        }

        /// <summary>
        /// 编辑表单HTML(值取自 model),提交时以JSON提交到表单的 controller/action
        /// </summary>
        public static KeyValuePair<Dictionary<string, string>, string> ToSetHtml(FormValidator form, object model)
        {
            // Same builder as the read-only form, but with submit URL, upload endpoint and submit
            // button.
            return FormHtml(form, model, false);
        }

        /// <summary>
        /// 只读表单HTML
        /// </summary>
        public static KeyValuePair<Dictionary<string, string>, string> ToViewHtml(FormValidator form, object model)
        {
            // Same builder, but values are shown as text and nothing is submitted.
            return FormHtml(form, model, true);
        }

        static KeyValuePair<Dictionary<string, string>, string> FormHtml(FormValidator form, object model, bool isView)
        {
            var sysRoot = GetSysRoot();
            var html = new StringBuilder();
            html.Append("<form class=\"lr-form\" id=\"" + Attr(form.name) + "\" data-group=\"" + Attr(form.groupName) + "\"");
            // A read-only form gets no URL or script attributes, so the client has nowhere to
            // submit it.
            if (!isView)
            {
                // The upload endpoint is always under /api plus the site root.
                html.Append(" data-url=\"" + Attr(GetUrl(sysRoot, form.controller, form.action)) + "\" data-upload=\"" + Attr("/api" + sysRoot + "UploadApi/Upload") + "\" data-param=\"" + Attr(form.param) + "\" data-success=\"" + Attr(form.successScript) + "\" data-error=\"" + Attr(form.errorScript) + "\"");
            }
            html.Append("><h3>" + Html(Translate(form.translate, form.title)) + "</h3>");
            foreach (var item in form.formValidatorArray)
            {
                // A field with no matching model property, or a null model, reads as null and
                // shows as empty.
                var property = model?.GetType().GetProperty(item.name);
                var raw = property?.GetValue(model);
                var value = FormatValue(raw, Kind(item.doNetControl));
                // The default applies only to empty values. DateTime.MinValue formats as empty and
                // gets it, while false formats as "False" and does not.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(item.defaultvalue))
                {
                    value = item.defaultvalue;
                }
                var title = Translate(form.translate, item.title);
                var param = item.param;
                var tip = item.onShow ?? "";
                if (param == null && tip.Contains("|"))
                {
                    // 无选项时,提示"是|否"作为 True|False 的标题
                    var labels = tip.Split('|');
                    // With onShow "启用|禁用" and no options, True shows as 启用 and False as 禁用, and
                    // the tip falls back to onFocus. There are always two labels, because the text
                    // contains '|'.
                    param = new Dictionary<string, string> { { "True", labels[0] }, { "False", labels[1] } };
                    tip = item.onFocus;
                }
                // A field counts as required when its validator rejects an empty string.
                var required = item.inputValidator != null && !item.inputValidator.Check("");
                // 枚举字段的数值,查看与编辑都按它匹配选项
                var enumValue = raw is System.Enum ? Convert.ToInt64(raw).ToString() : null;
                html.Append("<div class=\"lr-item\"" + (item.display ? "" : " hidden") + "><label for=\"" + Attr(item.name) + "\">" + Html(title) + (required && !isView ? "<em>*</em>" : "") + "</label><div class=\"lr-input\">");
                if (isView)
                {
                    // Shows the title of the option whose key equals the value or the enum number;
                    // with no match, the raw value is shown. Boolean values fall back to the 是/否
                    // options.
                    html.Append("<div class=\"lr-view\" id=\"" + Attr(item.name) + "\">" + Html(GetOptions(param, raw is bool).FirstOrDefault(o => o.Item1 == value || o.Item1 == enumValue)?.Item2 ?? value) + "</div>");
                }
                else
                {
                    // maxlength is set only for non-numeric validators whose max parses as a
                    // number below int.MaxValue; a max of "50" gives maxlength="50".
                    var attrs = (required ? " required" : "") + (item.disable ? " disabled" : "") + (item.readOnly ? " readonly" : "") + (item.inputValidator != null && !item.inputValidator.IsNumber() && decimal.TryParse(item.inputValidator.max, out var max) && max < int.MaxValue ? " maxlength=\"" + item.inputValidator.max + "\"" : "");
                    // The boolean flag comes from the value or, when the value is null, from the
                    // property's declared type. The enum number is passed as the alternate match.
                    html.Append(Control(item.doNetControl, item.name, item.name, value, param, Translate(form.translate, item.onShow), title, attrs, raw is bool || property?.PropertyType == typeof(bool), false, enumValue));
                    html.Append("<span class=\"lr-tip\">" + Html(Translate(form.translate, tip)) + "</span>");
                }
                html.Append("</div></div>");
            }
            if (!isView)
            {
                // The submit button exists only on editable forms.
                html.Append("<div class=\"lr-item\"><label></label><div class=\"lr-input\"><button type=\"submit\" class=\"lr-btn\">" + Html(Translate(form.translate, "提交")) + "</button></div></div>");
            }
            html.Append("</form>");
            return new KeyValuePair<Dictionary<string, string>, string>(GetRequiredScriptList(true), html.ToString());
        }

        /// <summary>
        /// 控件种类(按 DoNetControl 数值,别名同值)
        /// </summary>
        public static string Kind(DoNetControl control)
        {
            // Any control not listed falls to "file", which renders a text box with an upload
            // button.
            switch (control)
            {
                case DoNetControl.TextArea:
                case DoNetControl.Editor:
                    return "textarea";
                case DoNetControl.Select:
                case DoNetControl.DropDownList_Tree:
                    return "select";
                case DoNetControl.Radio:
                    return "radio";
                case DoNetControl.Date:
                    return "date";
                case DoNetControl.DateTime:
                    return "datetime-local";
                case DoNetControl.Number:
                    return "number";
                case DoNetControl.Color:
                    return "color";
                case DoNetControl.Images:
                    // Images are kept as a comma-separated list, and the list kinds below as JSON;
                    // Control passes this on to the client as data-list.
                    return "comma";
                case DoNetControl.ImageList:
                case DoNetControl.ImageTextList:
                case DoNetControl.WaterMark:
                case DoNetControl.PDFTextList:
                case DoNetControl.VideoList:
                    return "json";
                case DoNetControl.ShowText:
                case DoNetControl.RemoteImage:
                    return "show";
                case DoNetControl.TextBox:
                    return "text";
                default:
                    return "file";
            }
        }

        /// <summary>
        /// 生成控件HTML;isBool 时无选项的下拉/单选用 True/False
        /// </summary>
        static string Control(DoNetControl control, string id, string name, string value, object param, string placeholder, string title, string attrs, bool isBool, bool isSearch, string alt = null)
        {
            // Search and form controls share this method; isSearch only changes the select's
            // empty-option text.
            var kind = Kind(control);
            var head = " id=\"" + Attr(id) + "\" name=\"" + Attr(name) + "\"" + attrs;
            // A null value renders as empty.
            value = value ?? "";
            // Radio buttons always get the True/False fallback when no options are found; selects
            // get it only for boolean fields.
            var options = GetOptions(param, isBool || kind == "radio");
            switch (kind)
            {
                case "select":
                    // The empty first option lets a search mean "any"; on forms it reads 请选择
                    // followed by the title.
                    var select = new StringBuilder("<select" + head + "><option value=\"\">" + Html(isSearch ? placeholder : "请选择" + title) + "</option>");
                    foreach (var o in options)
                    {
                        // An option is selected when it equals the value or the alternate enum
                        // number.
                        select.Append("<option value=\"" + Attr(o.Item1) + "\"" + (o.Item1 == value || o.Item1 == alt ? " selected" : "") + (o.Item3 ? " disabled" : "") + ">" + Html(o.Item2) + "</option>");
                    }
                    return select.Append("</select>").ToString();
                case "radio":
                    var list = new StringBuilder("<span class=\"lr-options\" id=\"" + Attr(id) + "\">");
                    foreach (var o in options)
                    {
                        // attrs is repeated on every radio input, so required and disabled apply
                        // to each.
                        list.Append("<label><input type=\"radio\" name=\"" + Attr(name) + "\" value=\"" + Attr(o.Item1) + "\"" + attrs + (o.Item1 == value || o.Item1 == alt ? " checked" : "") + " />" + Html(o.Item2) + "</label>");
                    }
                    return list.Append("</span>").ToString();
                case "textarea":
                    return "<textarea" + head + " placeholder=\"" + Attr(placeholder) + "\">" + Html(value) + "</textarea>";
                case "comma":
                case "json":
                    // The upload input points at the textarea through data-for; data-list tells
                    // the client how to append uploaded files.
                    return "<textarea" + head + " data-list=\"" + kind + "\">" + Html(value) + "</textarea><input type=\"file\" class=\"lr-upload\" data-for=\"" + Attr(id) + "\" />";
                case "file":
                    // Unlisted control kinds render as a text box plus an upload input.
                    return "<input type=\"text\"" + head + " value=\"" + Attr(value) + "\" /><input type=\"file\" class=\"lr-upload\" data-for=\"" + Attr(id) + "\" />";
                case "show":
                    // The hidden input keeps the value in the submitted form, while the span only
                    // displays it; RemoteImage displays it as an image.
                    return "<input type=\"hidden\"" + head + " value=\"" + Attr(value) + "\" /><span class=\"lr-show\">" + (control == DoNetControl.RemoteImage ? "<img src=\"" + Attr(value) + "\" />" : Html(value)) + "</span>";
                default:
                    // step 1 lets datetime-local accept seconds, which FormatValue always writes.
                    return "<input type=\"" + kind + "\"" + head + (kind == "datetime-local" ? " step=\"1\"" : "") + " value=\"" + Attr(value) + "\" placeholder=\"" + Attr(placeholder) + "\" />";
            }
        }

        /// <summary>
        /// 选项(值,标题,禁用):字典、ChosenDisableModel列表或JSON对象;布尔字段默认 True/False
        /// </summary>
        static List<Tuple<string, string, bool>> GetOptions(object param, bool isBool)
        {
            var result = new List<Tuple<string, string, bool>>();
            if (param is string json)
            {
                // A string ending in ')' is treated as a method call spec, and any other string as
                // a JSON key-to-title object. The call's result then goes through the same type
                // checks below.
                param = json.TrimEnd().EndsWith(")") ? CallParam(json.Trim()) : FromJson<Dictionary<string, string>>(json);
            }
            if (param is IDictionary dictionary)
            {
                foreach (DictionaryEntry entry in dictionary)
                {
                    result.Add(Tuple.Create(entry.Key?.ToString() ?? "", entry.Value?.ToString() ?? "", false));
                }
            }
            else if (param is IEnumerable<ChosenDisableModel> chosen)
            {
                // Each entry supplies its own disabled flag; null value or title becomes empty.
                result.AddRange(chosen.Select(m => Tuple.Create(m.Value ?? "", m.Title ?? "", m.Disabled)));
            }
            // The True/False fallback applies only when no option was found and isBool is set.
            if (result.Count == 0 && isBool)
            {
                result.Add(Tuple.Create("True", "是", false));
                result.Add(Tuple.Create("False", "否", false));
            }
            return result;
        }

        /// <summary>
        /// 字段配置的选项方法 "命名空间.类.静态方法(参数,...)"(参数为JSON值，如 1,"",true)：调用并返回结果，找不到时为null
        /// </summary>
        static object CallParam(string call)
        {
            // For "Ns.Cls.Method(1,\"a\")" the split gives type "Ns.Cls", method "Method" and the
            // JSON array [1,"a"]. The caller has already ensured the text ends in ')'.
            int open = call.IndexOf('(');
            // Searches backward from the parenthesis, so dots inside the arguments are not used.
            // No '(' or no dot leaves every later step null, and the result is null.
            int dot = open < 0 ? -1 : call.LastIndexOf('.', open);
            var args = dot < 0 ? null : FromJson<JArray>("[" + call.Substring(open + 1, call.Length - open - 2) + "]");
            // The first loaded assembly that defines the type supplies it.
            var type = args == null ? null : AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(call.Substring(0, dot))).FirstOrDefault(t => t != null);
            // Takes the first public static method with that name that accepts at least the given
            // arguments, with any remaining parameters optional.
            var method = type?.GetMethods(BindingFlags.Public | BindingFlags.Static).FirstOrDefault(m => m.Name == call.Substring(dot + 1, open - dot - 1)
                && m.GetParameters().Length >= args.Count && m.GetParameters().Skip(args.Count).All(p => p.IsOptional));
            // Each JSON argument is converted to its parameter's type; omitted optional parameters
            // take their default values.
            return method?.Invoke(null, method.GetParameters().Select((p, i) => i < args.Count ? args[i].ToObject(p.ParameterType) : p.DefaultValue).ToArray());
        }

        /// <summary>
        /// 字段值转为控件值
        /// </summary>
        static string FormatValue(object value, string kind)
        {
            if (value is DateTime time)
            {
                // An unset DateTime shows empty. date inputs get only the date, datetime-local
                // needs the 'T' separator, and other kinds get a space.
                return time == DateTime.MinValue ? "" : time.ToString(kind == "date" ? "yyyy-MM-dd" : kind == "datetime-local" ? "yyyy-MM-ddTHH:mm:ss" : "yyyy-MM-dd HH:mm:ss");
            }
            return value?.ToString() ?? "";
        }

        /// <summary>
        /// 翻译(translate 为JSON对象:原文→译文),没有译文时返回原文
        /// </summary>
        static string Translate(string translate, string text)
        {
            var list = FromJson<Dictionary<string, string>>(translate);
            // A null table or text, or a text with no entry, returns the text unchanged.
            return list != null && text != null && list.TryGetValue(text, out var value) ? value : text;
        }

        /// <summary>
        /// 当前站点后台根地址:/{SysPath}
        /// </summary>
        static string GetSysRoot()
        {
            // Reads the site id from the route value siteRootID and looks up its SysPath from the
            // cache; with no id or no site the root is just "/".
            var id = HttpContext.Current?.Request.RequestContext?.RouteData?.Values["siteRootID"];
            return "/" + (id == null ? "" : WebInfoManager.GetModelbyCacheId(Convert.ToInt64(id))?.SysPath ?? "");
        }

        static bool IsApi(string controller)
        {
            // Any controller whose name contains "Api" (case-sensitive) is treated as an API
            // controller.
            return (controller ?? "").Contains("Api");
        }

        /// <summary>
        /// 页面控制器:/{SysPath}controller/action;Api控制器:/api/{SysPath}controller/action
        /// </summary>
        static string GetUrl(string sysRoot, string controller, string action)
        {
            // If SysPath were "admin/", ("News","List") would give "/admin/News/List" and
            // ("NewsApi","Delete") "/api/admin/NewsApi/Delete".
            return (IsApi(controller) ? "/api" : "") + sysRoot + controller + "/" + action;
        }

        static string Html(string text)
        {
            // Null becomes empty text, so callers can pass missing labels directly.
            return HttpUtility.HtmlEncode(text ?? "");
        }

        static string Attr(string text)
        {
            // Null becomes empty text; the result is meant for attribute values inside double
            // quotes.
            return HttpUtility.HtmlAttributeEncode(text ?? "");
        }
    }
}
