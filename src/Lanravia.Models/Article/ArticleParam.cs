using System;

using System.ComponentModel.DataAnnotations;

using System.ComponentModel.DataAnnotations.Schema;//schema


namespace Lanravia.Models
{
    /// <summary>
    /// 信息参数实体类
    /// </summary>
    [Serializable]
    public class ArticleParam : IModels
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
        /// 名称
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 所属类型
        /// </summary>
        public long ArticleParamTypeId { get; set; }

        /// <summary>
        /// 图像
        /// </summary>
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// 主题色
        /// </summary>
        public string Theme { get; set; } = string.Empty;

        /// <summary>
        /// 大小
        /// </summary>
        public long Value { get; set; }

        /// <summary>
        /// 排序时间(统一用排序时间作为判定条件)
        /// </summary>
        public DateTime SortTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
        #endregion

        #region 配置的关系数据
        /// <summary>
        /// ArticleParamTypeId is the navigation name plus Id, the Entity Framework convention for
        /// its foreign key; virtual allows the type to be loaded lazily.
        /// </summary>
        public virtual ArticleParamType ArticleParamType { get; set; }
        #endregion

    }
}
