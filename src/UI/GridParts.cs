/*
 * Describes admin data grids as plain objects: columns, toolbar buttons and search fields.
 * GridServiceFun wraps a typed delegate so a column can compute its cell from an untyped row, and
 * GridColumn.GetValue invokes it. GridColumnSwitch and GridColumnButton extend GridColumn with a
 * controller, action and parameter. They override kind, which tells the renderer which widget to
 * draw. GridHelper.SimpleGrid forwards to UIContextBase to create the grid these parts are added
 * to.
 */
using Lanravia.Enum;
using System;

namespace Lanravia
{
    /// <summary>
    /// 表格单元格取值方法
    /// </summary>
    public class GridServiceFun
    {
        /// <summary>
        /// 取值委托(参数为行数据)
        /// </summary>
        public Func<object, object> Fun { get; private set; }

        /// <summary>
        /// 创建取值方法
        /// </summary>
        public static GridServiceFun Creat<T>(Func<T, object> fun)
        {
            // The typed delegate is wrapped behind a cast. A row that is not a T therefore throws
            // InvalidCastException when a cell is computed, not when the column is built.
            return new GridServiceFun { Fun = m => fun((T)m) };
        }
    }

    /// <summary>
    /// 表格列
    /// </summary>
    public class GridColumn
    {
        public string display { get; set; }
        public string name { get; set; }
        public GridServiceFun fun { get; set; }
        public bool sortable { get; set; }
        public string align { get; set; }
        public int width { get; set; }
        public bool hide { get; set; }
        /// <summary>
        /// 列类型:text、switch、button
        /// </summary>
        public virtual string kind => "text";

        /// <summary>
        /// isOrder becomes the sortable flag. With only the required arguments, the defaults give a
        /// visible, unsortable, left-aligned text column 100 wide.
        /// </summary>
        public GridColumn(string display, string name, GridServiceFun fun, bool isOrder = false, string align = "left", int width = 100, bool hide = false, bool isEdit = false, string editUrl = "")
        {
            this.display = display;
            this.name = name;
            this.fun = fun;
            this.sortable = isOrder;
            this.align = align;
            this.width = width;
            this.hide = hide;
        }

        /// <summary>
        /// 计算单元格的值
        /// </summary>
        public object GetValue(object model)
        {
            // Returns null when no function object or no delegate is set, so a column built with a
            // null fun renders empty instead of throwing. Otherwise the row goes to the wrapped
            // delegate.
            return fun?.Fun == null ? null : fun.Fun(model);
        }
    }

    /// <summary>
    /// 表格开关列(点击时提交 id 和 status)
    /// </summary>
    public class GridColumnSwitch : GridColumn
    {
        public string controller { get; set; }
        public string action { get; set; }
        public string param { get; set; }
        public override string kind => "switch";

        /// <summary>
        /// Switch columns are always centred, because align is fixed to "center" when the base
        /// constructor is called.
        /// </summary>
        public GridColumnSwitch(string controller, string display, string name, GridServiceFun fun, string action, string param, bool sortable, int width, bool hide = false)
            : base(display, name, fun, sortable, "center", width, hide)
        {
            this.controller = controller;
            this.action = action;
            this.param = param;
        }
    }

    /// <summary>
    /// 表格行按钮列:页面控制器的按钮打开页面({id}替换为单元格值),Api控制器的按钮提交 id 和 move(单元格值)
    /// </summary>
    public class GridColumnButton : GridColumn
    {
        public string controller { get; set; }
        public GridColumnButtonType type { get; set; }
        public string cssClass { get; set; }
        public string action { get; set; }
        public string param { get; set; }
        public override string kind => "button";

        /// <summary>
        /// With only the required arguments this gives an unsortable, centred button column 60 wide
        /// with an empty param.
        /// </summary>
        public GridColumnButton(string controller, GridColumnButtonType type, string display, string name, GridServiceFun fun, string cssClass, string action, string param = "", bool sortable = false, string align = "center", int width = 60, bool hide = false, bool isEdit = false)
            : base(display, name, fun, sortable, align, width, hide, isEdit)
        {
            this.controller = controller;
            this.type = type;
            this.cssClass = cssClass;
            this.action = action;
            this.param = param;
        }

        /// <summary>
        /// Positional overload: condition is passed on as param, and the column is always
        /// unsortable.
        /// </summary>
        public GridColumnButton(string controller, GridColumnButtonType type, string display, string name, GridServiceFun fun, string cssClass, string action, string condition, int width, string align, bool hide, bool isEdit)
            : this(controller, type, display, name, fun, cssClass, action, condition, false, align, width, hide, isEdit)
        {
        }
    }

    /// <summary>
    /// 表格工具栏按钮:页面控制器的按钮打开页面,Api控制器的按钮提交选中的ID
    /// </summary>
    public class GridButton
    {
        public string controller { get; set; }
        public GridButtonType type { get; set; }
        public string name { get; set; }
        public string display { get; set; }
        public string action { get; set; }
        public string icon { get; set; }
        public string separator { get; set; }

        /// <summary>
        /// separator falls back to a single space when omitted.
        /// </summary>
        public GridButton(string controller, GridButtonType type, string name, string display, string action, string icon, string separator = " ")
        {
            this.controller = controller;
            this.type = type;
            this.name = name;
            this.display = display;
            this.action = action;
            this.icon = icon;
            this.separator = separator;
        }
    }

    /// <summary>
    /// 表格搜索项
    /// </summary>
    public class GridSearch
    {
        public DoNetControl control { get; set; }
        public string name { get; set; }
        public string display { get; set; }
        public string defaultValue { get; set; }
        public long width { get; set; }
        public object param { get; set; }

        /// <summary>
        /// Keeps control, name, display, defaultValue, width and param. A width of 0 and a null
        /// param are the defaults.
        /// </summary>
        public GridSearch(DoNetControl control, bool isLike, string name, string display, string defaultValue = "", long width = 0, object param = null, string other = "")
        {
            this.control = control;
            this.name = name;
            this.display = display;
            this.defaultValue = defaultValue;
            this.width = width;
            this.param = param;
        }
    }

    /// <summary>
    /// 表格帮助
    /// </summary>
    public static class GridHelper
    {
        /// <summary>
        /// 创建表格
        /// </summary>
        public static UIContextBase.FlexiGrid SimpleGrid(string controller, string action)
        {
            // Same as calling UIContextBase.SimpleGrid. It yields an untyped FlexiGrid, so columns
            // are added as ready-built GridColumn objects and no sort expressions are recorded.
            return UIContextBase.SimpleGrid(controller, action);
        }
    }
}
