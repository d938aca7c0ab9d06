using System;

using System.ComponentModel.DataAnnotations;

using System.ComponentModel.DataAnnotations.Schema;//schema


namespace Lanravia.Models
{
    /// <summary>
    /// 参数类型实体类
    /// </summary>
    [Serializable]
    public class ArticleParamType : IModels
    {
        #region 公共属性

        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 文章数
        /// </summary>
        public long Count { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;



        #endregion

    }
}
