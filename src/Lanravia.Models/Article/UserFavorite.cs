using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 用户收藏实体类
    /// </summary>
    [Serializable]
    public class UserFavorite : IModels
    {
        #region 公共属性

        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户编号
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 信息编号
        /// </summary>
        public long ArticleId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 图片
        /// </summary>
        public string Image { get; set; } = string.Empty;

        /// <summary>
        /// 颜色
        /// </summary>
        public string Color { get; set; } = string.Empty;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime addTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string addIp { get; set; } = string.Empty;
        #endregion

        #region 配置的关系数据
        public virtual Article Article { get; set; }

        public virtual MemberUsers MemberUsers { get; set; }
        #endregion
    }
}
