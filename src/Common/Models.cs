using Lanravia.Enum;
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 字典（权限日志注册、提示信息占位符等）
    /// </summary>
    public class MyDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    /// <summary>
    /// 下拉选项（可禁用）
    /// </summary>
    public class ChosenDisableModel
    {
        /// <summary>
        /// 显示文字
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool Disabled { get; set; }
    }

    /// <summary>
    /// ajax下拉选项
    /// </summary>
    public class ChosenSelectAjaxModel
    {
        /// <summary>
        /// 值
        /// </summary>
        public string value { get; set; }

        /// <summary>
        /// 显示文字
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool selected { get; set; }

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool disabled { get; set; }
    }

    /// <summary>
    /// ajax下拉选项分页结果
    /// </summary>
    public class ChosenSelectAjaxResultModel
    {
        /// <summary>
        /// 总数量
        /// </summary>
        public long total { get; set; }

        /// <summary>
        /// 总页数
        /// </summary>
        public long pageSize { get; set; }

        /// <summary>
        /// 当前页数据
        /// </summary>
        public List<ChosenSelectAjaxModel> data { get; set; }
    }

    /// <summary>
    /// 表格标题及可选值（栏目ArticleParams中的JSON）
    /// </summary>
    public class TableTitleValueListModel
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// 值类型
        /// </summary>
        public TableListValueType ValueType { get; set; }

        /// <summary>
        /// 已有的值
        /// </summary>
        public List<string> Values { get; set; }
    }
}
