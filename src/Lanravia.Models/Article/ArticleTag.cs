using System;

using System.ComponentModel.DataAnnotations;

using System.ComponentModel.DataAnnotations.Schema;//schema

namespace Lanravia.Models
{
    /// <summary>
    /// 信息标签实体类
    /// </summary>
    [Serializable]
    public class ArticleTag : IModels
    {
        #region 公共属性

        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 关联编号
        /// </summary>
        public long WebInfoId { get; set; }

        /// <summary>
        /// 标签
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 副标题
        /// </summary>
        public string TitleSub { get; set; } = string.Empty;

        /// <summary>
        /// SEO标签
        /// </summary>
        public string SeoTitle { get; set; } = string.Empty;

        /// <summary>
        /// SEO关健词
        /// </summary>
        public string SeoKeywords { get; set; } = string.Empty;

        /// <summary>
        /// SEO描述
        /// </summary>
        public string SeoDescription { get; set; } = string.Empty;

        /// <summary>
        /// 发布时间
        /// </summary>
        public DateTime ReleaseTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 排序时间(统一用排序时间作为判定条件)
        /// </summary>
        public DateTime SortTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最近修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最近修改IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsShow { get; set; } = true;

        /// <summary>
        /// 是否置顶
        /// </summary>
        public bool IsTop { get; set; }

        /// <summary>
        /// 点击数
        /// </summary>
        public long Clicks { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public long Count { get; set; }

        /// <summary>
        /// 简介
        /// </summary>
        public string Profile { get; set; } = string.Empty;

        /// <summary>
        /// 备注
        /// </summary>
        public string Comment { get; set; } = string.Empty;
        #endregion

    }
}
