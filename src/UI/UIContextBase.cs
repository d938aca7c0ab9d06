/*
 * Creates admin UI descriptions and parses the string values posted by uploader controls.
 * SimpleGrid and SimpleFormValidator create the builders. FlexiGrid collects columns, toolbar
 * buttons and searches through chained Add methods. FlexiGrid<T> adds typed columns that also
 * record sort expressions by column name. The nested value classes turn a posted string into lists
 * or dictionaries through FromJson, which yields null for blank or malformed JSON.
 */
using Lanravia.Enum;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 后台界面生成:表格、表单及上传控件的值解析
    /// </summary>
    public partial class UIContextBase
    {
        /// <summary>
        /// 创建表格(数据来自 controller/action)
        /// </summary>
        public static FlexiGrid SimpleGrid(string controller, string action)
        {
            return new FlexiGrid(controller, action);
        }

        /// <summary>
        /// 创建强类型表格
        /// </summary>
        public static FlexiGrid<T> SimpleGrid<T>(string controller, string action) where T : class
        {
            // T is the row type that column delegates receive and that sort expressions are
            // written against.
            return new FlexiGrid<T>(controller, action);
        }

        /// <summary>
        /// 创建表单
        /// </summary>
        public static FormValidator SimpleFormValidator(string title, string name)
        {
            return new FormValidator(title, name);
        }

        /// <summary>
        /// 表格
        /// </summary>
        public class FlexiGrid
        {
            public string controller { get; set; }
            public string action { get; set; }
            /// <summary>
            /// 表格ID,也是工具栏按钮提交搜索项时的前缀
            /// </summary>
            public string tableId { get; set; } = "grid";
            public bool usePager { get; set; }
            public bool isExcel { get; set; }
            public long language { get; set; }
            public string searchTranslate { get; set; }
            public string buttonTranslate { get; set; }
            public string gridTranslate { get; set; }
            /// <summary>
            /// 列(含开关列、按钮列,按添加顺序)
            /// </summary>
            public IList<GridColumn> GridColumnList { get; } = new List<GridColumn>();
            public IList<GridButton> GridButtonList { get; } = new List<GridButton>();
            public IList<GridSearch> GridSearchList { get; } = new List<GridSearch>();

            public FlexiGrid(string controller, string action)
            {
                this.controller = controller;
                this.action = action;
            }

            public FlexiGrid SetUsePager(bool usePager)
            {
                this.usePager = usePager;
                return this;
            }

            public FlexiGrid SetIsExcel(bool isExcel)
            {
                this.isExcel = isExcel;
                return this;
            }

            public FlexiGrid AddGridColumn(GridColumn column)
            {
                // Adds the column as given and records no sort expression, even for a sortable
                // column.
                GridColumnList.Add(column);
                return this;
            }

            public FlexiGrid AddGridColumnButton(GridColumnButton button)
            {
                // Button columns share GridColumnList with the other columns, so their position
                // follows call order.
                GridColumnList.Add(button);
                return this;
            }

            public FlexiGrid AddGridButton(GridButton button)
            {
                GridButtonList.Add(button);
                return this;
            }

            public FlexiGrid AddGridSearch(GridSearch search)
            {
                GridSearchList.Add(search);
                return this;
            }

            /// <summary>
            /// 设置语言及搜索、按钮、表格、提示的翻译(JSON对象:原文→译文)
            /// </summary>
            public FlexiGrid SetLanguage(long language, string searchTranslate, string buttonTranslate, string gridTranslate, string alertTranslate)
            {
                this.language = language;
                this.searchTranslate = searchTranslate;
                this.buttonTranslate = buttonTranslate;
                this.gridTranslate = gridTranslate;
                return this;
            }
        }

        /// <summary>
        /// 强类型表格:列用委托取值,可排序列记录排序表达式
        /// </summary>
        public class FlexiGrid<T> : FlexiGrid
        {
            /// <summary>
            /// 列名→排序表达式
            /// </summary>
            public Dictionary<string, Expression<Func<T, object>>> GridColumnOrderList { get; } = new Dictionary<string, Expression<Func<T, object>>>();

            public FlexiGrid(string controller, string action) : base(controller, action)
            {
            }

            /// <summary>
            /// These methods use new to hide the base versions so chained calls keep the
            /// FlexiGrid&lt;T&gt; type. Through a FlexiGrid reference the base versions run
            /// instead, doing the same work but returning FlexiGrid.
            /// </summary>
            public new FlexiGrid<T> SetUsePager(bool usePager)
            {
                base.SetUsePager(usePager);
                return this;
            }

            public new FlexiGrid<T> SetIsExcel(bool isExcel)
            {
                base.SetIsExcel(isExcel);
                return this;
            }

            public new FlexiGrid<T> AddGridSearch(GridSearch search)
            {
                base.AddGridSearch(search);
                return this;
            }

            public FlexiGrid<T> AddGridColumn(string display, string name, Func<T, object> value, bool sortable, string align, int width, bool hide, bool isEdit, string editUrl, Expression<Func<T, object>> orderBy)
            {
                // Wraps the typed delegate with GridServiceFun.Creat and goes through AddColumn,
                // which records orderBy under the column name.
                return AddColumn(new GridColumn(display, name, GridServiceFun.Creat(value), sortable, align, width, hide, isEdit, editUrl), orderBy);
            }

            public FlexiGrid<T> AddGridColumnSwitch(string controller, string display, string name, Func<T, bool> value, string action, string param, bool sortable, int width, bool hide, Expression<Func<T, object>> orderBy)
            {
                // The bool delegate is wrapped in an object-returning one, which boxes the flag so
                // the generic GridServiceFun can hold it.
                return AddColumn(new GridColumnSwitch(controller, display, name, GridServiceFun.Creat<T>(m => value(m)), action, param, sortable, width, hide), orderBy);
            }

            public FlexiGrid<T> AddGridColumnButton(string controller, GridColumnButtonType type, string display, string name, Func<T, object> value, string cssClass, string action, string param, bool sortable, string align, int width, bool hide, bool isEdit)
            {
                // Passes null for orderBy, so button columns never get a sort expression, even
                // when sortable is true.
                return AddColumn(new GridColumnButton(controller, type, display, name, GridServiceFun.Creat(value), cssClass, action, param, sortable, align, width, hide, isEdit), null);
            }

            public FlexiGrid<T> AddGridButton(string controller, GridButtonType type, string name, string display, string action, string icon, string separator)
            {
                base.AddGridButton(new GridButton(controller, type, name, display, action, icon, separator));
                return this;
            }

            /// <summary>
            /// Appends the column, then maps its name to orderBy. A later column with the same name
            /// overwrites the earlier expression while both columns stay in the list. A null
            /// orderBy leaves any earlier entry untouched, and a null name with an orderBy throws
            /// ArgumentNullException.
            /// </summary>
            FlexiGrid<T> AddColumn(GridColumn column, Expression<Func<T, object>> orderBy)
            {
                GridColumnList.Add(column);
                if (orderBy != null)
                {
                    GridColumnOrderList[column.name] = orderBy;
                }
                return this;
            }
        }

        /// <summary>
        /// 带上传地址的控制器(按 UploadUrl 注册路由:Item1 路由模板,Item2 方法名)
        /// </summary>
        public interface ISkuTableVueHelper
        {
            Tuple<string, string> UploadUrl();
        }

        /// <summary>
        /// 多图片控件的值:逗号分隔或JSON数组
        /// </summary>
        public class UploaderImageList
        {
            public static IList<string> GetListValue(string value)
            {
                // There are two formats. Text that starts with '[' after trimming is read as a
                // JSON array, and anything else is split on commas. Example: " a.jpg, ,b.jpg"
                // gives a.jpg and b.jpg.
                if ((value ?? "").Trim().StartsWith("["))
                {
                    // Malformed JSON that starts with '[' yields an empty list and is not retried
                    // as a comma list.
                    return FromJson<List<string>>(value) ?? new List<string>();
                }
                // Entries are trimmed and blanks dropped, so null or "" gives an empty list.
                return (value ?? "").Split(',').Select(x => x.Trim()).Where(x => x.Length > 0).ToList();
            }
        }

        /// <summary>
        /// 图文列表控件的值(JSON数组)
        /// </summary>
        public class UploaderImageText
        {
            public static IList<ImageTextListModel> GetListValue(string value)
            {
                // Never returns null: blank or malformed input gives an empty list.
                return FromJson<List<ImageTextListModel>>(value) ?? new List<ImageTextListModel>();
            }
        }

        /// <summary>
        /// 图文组列表控件的值(JSON数组)
        /// </summary>
        public class UploaderImageText2
        {
            public static IList<ImageTextListModel> GetListValue(string value)
            {
                // Posted in the same JSON shape as UploaderImageText, so parsing is delegated to
                // it.
                return UploaderImageText.GetListValue(value);
            }
        }

        /// <summary>
        /// PDF图文列表控件的值(JSON数组,Image 为PDF地址)
        /// </summary>
        public class UploaderPDFTextList
        {
            public static IList<ImageTextListModel> GetListValue(string value)
            {
                // Parsed exactly as UploaderImageText, including the empty list for blank or bad
                // input.
                return UploaderImageText.GetListValue(value);
            }
        }

        /// <summary>
        /// 水印图片控件的值(JSON数组)
        /// </summary>
        public class WaterMarkList
        {
            public static IList<WaterMarkModel> GetListValue(string value)
            {
                // Never returns null: blank or malformed input gives an empty list.
                return FromJson<List<WaterMarkModel>>(value) ?? new List<WaterMarkModel>();
            }
        }

        /// <summary>
        /// 表格标题/值选择控件的值(JSON对象:标题→值)
        /// </summary>
        public class TableTitleValueSelect
        {
            public static Dictionary<string, string> GetListValue(string value)
            {
                // Unlike the list parsers, this returns null for blank or malformed input, so
                // callers must check for null.
                return FromJson<Dictionary<string, string>>(value);
            }
        }

        /// <summary>
        /// 解析JSON,不是有效JSON时返回null
        /// </summary>
        internal static T FromJson<T>(string value) where T : class
        {
            // Blank input returns null without calling the serializer.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            try
            {
                // The JSON literal null also deserializes to null.
                return JsonConvert.DeserializeObject<T>(value);
            }
            catch (JsonException)
            {
                // JsonException covers reader and serialization errors, so both bad syntax and a
                // shape mismatch, such as an object where an array is expected, return null.
                return null;
            }
        }
    }
}
