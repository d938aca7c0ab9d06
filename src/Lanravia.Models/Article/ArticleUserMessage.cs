using System;
using Lanravia.Models;

namespace Lanravia.Models
{
    /// <summary>
    /// 文章评论类
    /// </summary>
    [System.SerializableAttribute]
    public class ArticleUserMessage : IModels
    {
        /// <summary>
        /// ID
        /// </summary>
        public long ID { get; set; }
        /// <summary>
        /// 用户编号
        /// </summary>
        public long UserId { get; set; }
        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; } = string.Empty;
        /// <summary>
        /// 用户头像
        /// </summary>
        public string UserPic { get; set; } = string.Empty;
        /// <summary>
        /// 晒图
        /// </summary>
        public string Images { get; set; } = string.Empty;
        /// <summary>
        /// 文章编号
        /// </summary>
        public long ArticleId { get; set; }
        /// <summary>
        /// 短评
        /// </summary>
        public string Comment { get; set; } = string.Empty;
        /// <summary>
        /// 评论时间
        /// </summary>
        public DateTime addTime { get; set; } = TimeHelper.Now;
        /// <summary>
        /// 评论Ip
        /// </summary>
        public string addIp { get; set; } = "";
        /// <summary>
        /// 关联评论编号
        /// </summary>
        public long ReplyMessageId { get; set; }
        /// <summary>
        /// 关联用户
        /// </summary>
        public long ReplyUserId { get; set; }
        /// <summary>
        /// 关联文章表
        /// </summary>
        public virtual Article Article { get; set; }
    }
}
