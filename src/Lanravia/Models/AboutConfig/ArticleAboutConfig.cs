using Lanravia.Enum;
using System;

namespace Lanravia
{
    /// <summary>
    /// One field definition for the article form of a channel type. Pid links a row to its parent
    /// row. MinLength and MaxLength are text, and default to the Int64 minimum and maximum, so an
    /// untouched row sets no length limit.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 关于文本配置表类
    /// </summary>
    public class ArticleAboutConfig : IModels
    {
        /// <summary>
        /// The parameterless constructor lets instances be created without arguments. Property
        /// initializers supply the defaults.
        /// </summary>
        public ArticleAboutConfig()
        {
        }
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 栏目编号
        /// </summary>
        public long WebInfoChannelTypeId { get; set; }

        /// <summary>
        /// 父级编号
        /// </summary>
        public long Pid { get; set; }

        /// <summary>
        /// 字段名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 字段标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 控件类型
        /// </summary>
        public DoNetControl DoNetControl { get; set; } = DoNetControl.TextBox;

        /// <summary>
        /// 参数
        /// </summary>
        public string Param { get; set; } = string.Empty;

        /// <summary>
        /// 文章页默认值
        /// </summary>
        public string DefaultValue { get; set; } = string.Empty;

        /// <summary>
        /// 加载显示脚本
        /// </summary>
        public string OnShow { get; set; } = string.Empty;

        /// <summary>
        /// 是否禁用
        /// </summary>
        public bool IsDisabled { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay { get; set; } = true;

        /// <summary>
        /// 是否必填
        /// </summary>
        public bool IsRequired { get; set; }

        /// <summary>
        /// 最小长度
        /// </summary>
        public string MinLength { get; set; } = Int64.MinValue.ToString();
        
        /// <summary>
        /// 最大长度
        /// </summary>
        public string MaxLength { get; set; } = Int64.MaxValue.ToString();

        /// <summary>
        /// 长度限制错误提示
        /// </summary>
        public string LengthError { get; set; } = string.Empty;
        /// <summary>
        /// 验证方式
        /// </summary>
        public FormValidType FormValidType { get; set; }

        /// <summary>
        /// 验证列表
        /// </summary>
        public RegexEnum ValidList { get; set; }

        /// <summary>
        /// 验证错误提示
        /// </summary>
        public string ValidError { get; set; } = string.Empty;

        /// <summary>
        /// 栏目节点类型类
        /// </summary>
        public virtual WebInfoChannelType WebInfoChannelType { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加者IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

    }
}
