/*
 * Describes an admin form and validates models against it on the server. A FormValidator holds an
 * ordered array of FormValidatorItem entries, each filled through a callback with chained setters,
 * plus the post target, scripts and translation settings. Check walks the items in order and reads
 * the matching model property by reflection. It trims strings when asked and stops at the first
 * failing input or regex validator.
 */
using Lanravia.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanravia
{
    public partial class UIContextBase
    {
        /// <summary>
        /// 表单:表单项、提交地址和服务器端验证
        /// </summary>
        public class FormValidator
        {
            public string title { get; set; }
            public string name { get; set; }
            /// <summary>
            /// Stays "1" until SetGroup changes it.
            /// </summary>
            public string groupName { get; set; } = "1";
            /// <summary>
            /// Starts as an empty array rather than null, so insertion and Check can use it
            /// directly. Each insert replaces it with a new array.
            /// </summary>
            public FormValidatorItem[] formValidatorArray { get; set; } = new FormValidatorItem[0];
            public string controller { get; set; }
            public string action { get; set; }
            public string successScript { get; set; }
            public string errorScript { get; set; }
            public string param { get; set; }
            public long language { get; set; }
            public string translate { get; set; }

            public FormValidator(string title, string name)
            {
                this.title = title;
                this.name = name;
            }

            public FormValidator SetGroup(string groupName)
            {
                this.groupName = groupName;
                return this;
            }

            public FormValidator AddFormValidatorItem(Action<FormValidatorItem> item)
            {
                // Appending is an insert at the current length, so items keep the order in which
                // they were added.
                return InsertFormValidatorItem(formValidatorArray.Length, item);
            }

            public FormValidator InsertFormValidatorItem(int index, Action<FormValidatorItem> item)
            {
                var model = new FormValidatorItem();
                // The callback fills a fresh item before it is placed. If the callback throws, the
                // array is left unchanged.
                item(model);
                var list = formValidatorArray.ToList();
                // The index is clamped to the range 0 to Count. With 3 items, index -2 inserts at
                // 0 and index 9 appends at position 3.
                list.Insert(Math.Min(Math.Max(index, 0), list.Count), model);
                // The array is rebuilt rather than changed in place, so an array returned earlier
                // by GetFormValidatorItemArray does not see the new item.
                formValidatorArray = list.ToArray();
                return this;
            }

            public FormValidatorItem[] GetFormValidatorItemArray()
            {
                return formValidatorArray;
            }

            /// <summary>
            /// 设置提交地址(controller/action)及成功、失败时执行的脚本,param 为附加提交的JSON属性
            /// </summary>
            public FormValidator SetPostFormValidator(string controller, string action, string successScript, string errorScript, string param, bool isDialog)
            {
                this.controller = controller;
                this.action = action;
                this.successScript = successScript;
                this.errorScript = errorScript;
                this.param = param;
                return this;
            }

            /// <summary>
            /// 设置语言及翻译(JSON对象:原文→译文)
            /// </summary>
            public FormValidator SetLanguage(long language, string translate)
            {
                this.language = language;
                this.translate = translate;
                return this;
            }

            /// <summary>
            /// 验证模型,返回第一个不通过的项的提示;禁用项页面不提交,不验证(如修改信息参数时的唯一值)
            /// </summary>
            public ResultModel Check(object model, bool isInsert = true)
            {
                // The result is tagged with the form name. Codes: 100 means the input validator
                // failed, 101 means the regex failed, 0 means everything passed.
                var result = new ResultModel(name);
                foreach (var item in formValidatorArray)
                {
                    // A null model, or an item name with no public instance property of that exact
                    // case, gives null here, and the item is then skipped rather than failed.
                    var property = model?.GetType().GetProperty(item.name);
                    // Items are skipped when they have no matching property, are disabled, or have
                    // neither validator. With a null model every item is skipped and Check reports
                    // success.
                    if (property == null || item.disable || (item.inputValidator == null && item.regexValidator == null))
                    {
                        continue;
                    }
                    var value = property.GetValue(model);
                    // Values are checked as text. A DateTime becomes yyyy-MM-dd HH:mm:ss, null
                    // becomes an empty string, and any other value uses ToString.
                    var text = value is DateTime time ? time.ToString("yyyy-MM-dd HH:mm:ss") : value?.ToString() ?? "";
                    if (item.inputValidator != null)
                    {
                        // Trimming applies only to string properties. When the property has a
                        // setter, the trimmed text is written back, so Check changes the caller's
                        // model, and the regex check below also sees the trimmed text.
                        if (item.inputValidator.isTrim && value is string)
                        {
                            text = text.Trim();
                            if (property.CanWrite)
                            {
                                property.SetValue(model, text);
                            }
                        }
                        if (!item.inputValidator.Check(text))
                        {
                            // An empty error text falls back to the item title plus a generic
                            // message. Check returns here without looking at later items.
                            return result.Set(false, 100, string.IsNullOrWhiteSpace(item.inputValidator.error) ? item.title + "输入有误！" : item.inputValidator.error);
                        }
                    }
                    // Runs only after any input validator has passed, on the same and possibly
                    // trimmed text.
                    if (item.regexValidator != null && !item.regexValidator.Check(text))
                    {
                        return result.Set(false, 101, string.IsNullOrWhiteSpace(item.regexValidator.error) ? item.title + "格式不正确！" : item.regexValidator.error);
                    }
                }
                return result.Set(true, 0, "验证通过！");
            }
        }

        /// <summary>
        /// 表单项
        /// </summary>
        public class FormValidatorItem
        {
            public string title { get; set; }
            public string name { get; set; }
            public DoNetControl doNetControl { get; set; }
            public string defaultvalue { get; set; }
            public object param { get; set; }
            public string onShow { get; set; }
            public string onFocus { get; set; }
            public InputValidator inputValidator { get; set; }
            public RegexValidator regexValidator { get; set; }
            public bool disable { get; set; }
            /// <summary>
            /// Starts true, so items are shown unless SetDisplay(false) is called.
            /// </summary>
            public bool display { get; set; } = true;
            public bool readOnly { get; set; }

            /// <summary>
            /// name is what Check looks up as a model property, with case-sensitive matching.
            /// </summary>
            public FormValidatorItem Creat(string title, string name, DoNetControl doNetControl)
            {
                this.title = title;
                this.name = name;
                this.doNetControl = doNetControl;
                return this;
            }

            public FormValidatorItem SetDefaultValue(string defaultValue)
            {
                defaultvalue = defaultValue;
                return this;
            }

            /// <summary>
            /// 选项:字典(值→标题)、IList&lt;ChosenDisableModel&gt; 或JSON对象字符串
            /// </summary>
            public FormValidatorItem SetParam(object param)
            {
                this.param = param;
                return this;
            }

            public FormValidatorItem SetOnShow(string onShow, string onFocus = "", string onEmpty = "", string onCorrect = null)
            {
                this.onShow = onShow;
                this.onFocus = onFocus;
                return this;
            }

            public FormValidatorItem SetInputValidator(InputValidator validator)
            {
                inputValidator = validator;
                return this;
            }

            public FormValidatorItem SetRegexValidator(RegexValidator validator)
            {
                regexValidator = validator;
                return this;
            }

            public FormValidatorItem SetDisable(bool disable)
            {
                // Disabled items are skipped by Check.
                this.disable = disable;
                return this;
            }

            public FormValidatorItem SetDisplay(bool display)
            {
                this.display = display;
                return this;
            }

            public FormValidatorItem SetReadOnly(bool readOnly)
            {
                // Only stored. Check does not read readOnly, so a read-only item is still
                // validated.
                this.readOnly = readOnly;
                return this;
            }
        }
    }
}
