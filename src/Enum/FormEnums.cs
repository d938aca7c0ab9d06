/*
 * Declares the enums for form validation and list-page buttons. Many alias names share one value,
 * so parsing any alias yields the same value, but ToString on a shared value may return any of its
 * names. RegexEnum carries each regular expression in a Description attribute. TableListValueType
 * tells how a header value string is split.
 */
using System.ComponentModel;

namespace Lanravia.Enum
{
    /// <summary>
    /// 表单输入校验类型（各版本叫法为别名，数值相同；每组第一个为标准名）
    /// </summary>
    public enum FormValidType
    {
        /// <summary>
        /// 字符长度在[最小值,最大值]之间
        /// </summary>
        [Description("字符长度")]
        String = 0, Length = String, length = String, Required = String, 文本 = String, 判断长度 = String, 字符串限制 = String, 字符长度 = String,
        /// <summary>
        /// 数值在[最小值,最大值]之间
        /// </summary>
        [Description("数值范围")]
        Number = 1, Range = Number, 数值类型 = Number, 数字限制 = Number, 数量值 = Number,
    }

    /// <summary>
    /// 正则校验预设，[Description]为正则表达式
    /// </summary>
    public enum RegexEnum
    {
        /// <summary>
        /// 不验证
        /// </summary>
        [Description("")]
        无 = 0, 不验证 = 无,
        [Description(@"^[\w.+-]+@[\w-]+(\.[\w-]+)+$")]
        邮箱 = 1,
        /// <summary>
        /// Eleven digits starting with 1 and then 3–9: 13812345678 matches, 12812345678 does not.
        /// </summary>
        [Description(@"^1[3-9]\d{9}$")]
        手机号码 = 2,
        /// <summary>
        /// Optional area code of 0 plus 2–3 digits with an optional hyphen, a 7–8 digit number and
        /// an optional hyphenated extension of 1–6 digits, as in 010-12345678-123.
        /// </summary>
        [Description(@"^(0\d{2,3}-?)?\d{7,8}(-\d{1,6})?$")]
        电话号码 = 3,
        /// <summary>
        /// Accepts http, https or protocol-relative "//" with no whitespace; other schemes fail.
        /// </summary>
        [Description(@"^(https?:)?//[^\s]+$")]
        网址 = 4,
        /// <summary>
        /// Allows a leading minus and a decimal part, but no plus sign, exponent or bare ".5".
        /// </summary>
        [Description(@"^-?\d+(\.\d+)?$")]
        数字 = 5,
        [Description(@"^-?\d+$")]
        整数 = 6,
        /// <summary>
        /// Only characters in the range U+4E00–U+9FA5 pass, so Chinese punctuation fails.
        /// </summary>
        [Description(@"^[\u4e00-\u9fa5]+$")]
        中文 = 7,
        [Description(@"^[A-Za-z]+$")]
        英文字母 = 8,
        [Description(@"^[A-Za-z0-9]+$")]
        字母或数字 = 9,
        /// <summary>
        /// Checks only the shape of 17 digits plus a digit or X; the check digit is not computed.
        /// </summary>
        [Description(@"^\d{17}[\dXx]$")]
        身份证号 = 10,
        [Description(@"^\d{6}$")]
        邮政编码 = 11,
    }

    /// <summary>
    /// 多个正则的比较方式
    /// </summary>
    public enum RegexValidatorCompareType
    {
        /// <summary>
        /// 须符合所列全部类型
        /// </summary>
        包含 = 0,
        /// <summary>
        /// 符合所列类型中任意一类即可
        /// </summary>
        必须符合所列类型中的一类 = 1,
    }

    /// <summary>
    /// 正则匹配参数
    /// </summary>
    public enum RegexValidatorParam
    {
        无 = 0,
        忽略大小写 = 1,
    }

    /// <summary>
    /// 列表工具栏按钮类型（各版本叫法为别名；每组第一个为标准名）
    /// </summary>
    public enum GridButtonType
    {
        /// <summary>
        /// 打开页面（添加、导入、导出等，链接指向页面控制器）
        /// </summary>
        Add = 0, add = Add, command = Add, RedirectURL = Add, LayOpen = Add, Button = Add, AJAX_GET = Add, AjaxOne = Add, 超链接 = Add, 有参数 = Add, 选中都传链接 = Add,
        /// <summary>
        /// 把选中行的ID提交到接口（复制、删除、排序、推送等）
        /// </summary>
        PostList = 1, post = PostList, Ajax = PostList, AjaxTwo = PostList, AJAXPOST = PostList, AJAX_POST = PostList, Function = PostList, LayConfirm = PostList, Role = PostList, selectedMan = PostList, 选中传ID = PostList, 参数 = PostList,
    }

    /// <summary>
    /// 列表行内按钮类型（各版本叫法为别名；每组第一个为标准名）
    /// </summary>
    public enum GridColumnButtonType
    {
        /// <summary>
        /// 打开页面（链接中{id}替换为本行值）
        /// </summary>
        Edit = 0, edit = Edit, EDIT = Edit, Button = Edit, box = Edit, LayOpen = Edit, AJAX_GET = Edit, 主键后缀 = Edit, 显示对话框 = Edit, 超链接 = Edit, 参数 = Edit,
        /// <summary>
        /// 把本行ID和按钮值提交到接口（上移、下移）
        /// </summary>
        Move = 1, LayEvent = Move, Function = Move, ORDERPOST = Move, AJAX_POST = Move,
    }

    /// <summary>
    /// 表格标题值列表的值类型
    /// </summary>
    public enum TableListValueType
    {
        /// <summary>
        /// 单个值
        /// </summary>
        Text = 0,
        /// <summary>
        /// 逗号分隔的多个值
        /// </summary>
        List = 1,
        /// <summary>
        /// 以/分隔的数值
        /// </summary>
        Number = 2,
        /// <summary>
        /// 以+分隔的文件列表
        /// </summary>
        FileList = 3,
    }
}
