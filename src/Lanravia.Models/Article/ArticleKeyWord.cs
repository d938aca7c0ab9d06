using System;

using System.ComponentModel.DataAnnotations;

using System.ComponentModel.DataAnnotations.Schema;//schema


namespace Lanravia.Models
{
    /// <summary>
    /// 信息关键词实体类
    /// </summary>
    [Serializable]
    public class ArticleKeyWord : IModels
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
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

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
        /// 链接
        /// </summary>
        public string Url { get; set; } = string.Empty;

        #endregion

    }
}
