using System;
using Lanravia.Models;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 信息系统栏目
    /// </summary>
    [System.SerializableAttribute]
    public class Channel : IModels
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 栏目模型编码
        /// </summary>
        public string ChannelCode { get; set; } = string.Empty;
        /// <summary>
        /// 所属信息系统
        /// </summary>
        public long WebInfoId { get; set; }
        /// <summary>
        /// 父类编号
        /// </summary>
        public long ParentId { get; set; }
        /// <summary>
        /// 栏目标题
        /// </summary>
        public string Title { get; set; } = string.Empty;
        /// <summary>
        /// 栏目副标题
        /// </summary>
        public string TitleSub { get; set; } = string.Empty;
        /// <summary>
        /// 栏目图标
        /// </summary>
        public string Icon { get; set; } = string.Empty;
        /// <summary>
        /// 栏目选中时显示图标
        /// </summary>
        public string IconCurrent { get; set; } = string.Empty;
        /// <summary>
        /// 栏目横幅
        /// </summary>
        public string Banner { get; set; } = string.Empty;
        /// <summary>
        /// 系统类型编号
        /// </summary>
        public long WebInfoChannelTypeId { get; set; }
        /// <summary>
        /// 链接网址
        /// </summary>
        public string Url { get; set; } = string.Empty;
        /// <summary>
        /// 栏目打开方式
        /// </summary>
        public Target Target { get; set; }
        /// <summary>
        /// 栏目权重,数字越大,排序越靠前
        /// </summary>
        public int ChannelWeight { get; set; }
        /// <summary>
        /// 子栏目权重,数字越大,排序越靠前
        /// </summary>
        public int ChildWeight { get; set; }
        /// <summary>
        /// 栏目模板编号
        /// </summary>
        public long RazorCshtmlId { get; set; }
        /// <summary>
        /// 子栏目模板编号
        /// </summary>
        public long ChildRazorCshtmlId { get; set; }
        /// <summary>
        /// 父栏目ID
        /// </summary>
        public long Pid { get; set; }
        /// <summary>
        /// 左节点
        /// </summary>
        public long LeftId { get; set; }
        /// <summary>
        /// 右节点
        /// </summary>
        public long RightId { get; set; }
        /// <summary>
        /// 级数
        /// </summary>
        public long Leveled { get; set; }
        /// <summary>
        /// 子栏目链接
        /// </summary>
        public string ChildUrl { get; set; } = string.Empty;
        /// <summary>
        /// 标题
        /// </summary>
        public string SeoTitle { get; set; } = string.Empty;
        /// <summary>
        /// 栏目关键字
        /// </summary>
        public string SeoKeywords { get; set; } = string.Empty;
        /// <summary>
        /// 栏目描述
        /// </summary>
        public string SeoDescription { get; set; } = string.Empty;
        /// <summary>
        /// 简介
        /// </summary>
        public string Profile { get; set; } = string.Empty;
        /// <summary>
        /// 头部自定义显示
        /// </summary>
        public string TopDes { get; set; } = string.Empty;
        /// <summary>
        /// 栏目备注
        /// </summary>
        public string Comment { get; set; } = string.Empty;
        /// <summary>
        /// 自定义1
        /// </summary>
        public string text1 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义2
        /// </summary>
        public string text2 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义3
        /// </summary>
        public string text3 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义4
        /// </summary>
        public string text4 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义5
        /// </summary>
        public string text5 { get; set; } = string.Empty;
        /// <summary>
        /// 自定义栏目属性
        /// </summary>
        public long Count { get; set; }
        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay { get; set; } = true;
        /// <summary>
        /// 是否在底部显示(跳转链接记录可以取消)
        /// </summary>
        public bool IsFooterDisplay { get; set; } = true;
        /// <summary>
        /// 是否独立子页面
        /// </summary>
        public bool IsPage { get; set; }
        /// <summary>
        /// 访问信息类参数记录(注意:自定义参数时候, 记得添写备注)
        /// </summary>
        public string ArticleParams { get; set; } = string.Empty;
        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; } = true;
        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;
        /// <summary>
        /// 创建IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
        /// <summary>
        /// 最后修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;
        /// <summary>
        /// 最后修改IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;
        /// <summary>
        /// 是否需要登录访问
        /// </summary>
        public bool IsLogin { get; set; }
        /// <summary>
        /// 栏目是否允许点赞
        /// </summary>
        public bool AllowGiveThumbsup { get; set; }
        /// <summary>
        /// 栏目是否允许评论
        /// </summary>
        public ChannelAllowDiscuss AllowDiscuss { get; set; }
        /// <summary>
        /// 关联站点
        /// </summary>
        public virtual WebInfo WebInfo { get; set; }
        /// <summary>
        /// 同步添加到其他栏目下
        /// </summary>
        [System.ComponentModel.DataAnnotations.Schema.NotMapped()]
        public long? SyncAddChannelId { get; set; }
    }
}
