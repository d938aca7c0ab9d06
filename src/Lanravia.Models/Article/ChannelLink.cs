using System;

using System.ComponentModel.DataAnnotations.Schema;

namespace Lanravia.Models
{
    /// <summary>
    /// 栏目链接实体类
    /// </summary>
    [Serializable]
    public class ChannelLink : IModels
    {
        #region 公共属性

        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 所属栏目
        /// </summary>
        public long ChannelId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// 图片
        /// </summary>
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// 图片颜色
        /// </summary>
        public string ImageColor { get; set; } = string.Empty;

        /// <summary>
        /// 背景图片
        /// </summary>
        public string BackgroundImage { get; set; } = string.Empty;

        /// <summary>
        /// 背景颜色
        /// </summary>
        public string BackgroundColor { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; } = string.Empty;

        /// <summary>
        /// 排序
        /// </summary>
        public long Pid { get; set; }

        /// <summary>
        /// 链接地址
        /// </summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 最近修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最近修改IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;

        /// <summary>
        /// 扩展字段1-10
        /// </summary>
        public string text1 { get; set; } = string.Empty;
        public string text2 { get; set; } = string.Empty;
        public string text3 { get; set; } = string.Empty;
        public string text4 { get; set; } = string.Empty;
        public string text5 { get; set; } = string.Empty;
        public string text6 { get; set; } = string.Empty;
        public string text7 { get; set; } = string.Empty;
        public string text8 { get; set; } = string.Empty;
        public string text9 { get; set; } = string.Empty;
        public string text10 { get; set; } = string.Empty;
        #endregion

        #region 配置的关系数据
        public virtual Channel Channel { get; set; }
        #endregion

        #region 临时用的DbNotMapped
        /// <summary>
        /// 用于同步的时候使用
        /// </summary>
        [NotMapped]
        public long? SyncAddChannelId { get; set; }
        #endregion
    }
}
