using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 会员登录设备(访问令牌)实体类
    /// </summary>
    [Serializable]
    public class UserLoginDevice : IModels
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// 访问令牌
        /// </summary>
        public string AccessToken { get; set; } = string.Empty;

        /// <summary>
        /// 过期时间
        /// </summary>
        public DateTime ExpireTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
    }
}
