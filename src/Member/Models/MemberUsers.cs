using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 会员实体类
    /// </summary>
    [Serializable]
    public class MemberUsers : IModels
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 昵称
        /// </summary>
        public string NickName { get; set; } = string.Empty;

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; } = string.Empty;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// 头像
        /// </summary>
        public string Avatar { get; set; } = string.Empty;

        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; } = true;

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
