using System;
using Lanravia.Enum;

namespace Lanravia.Models
{
    /// <summary>
    /// 会员操作日志实体类
    /// </summary>
    [Serializable]
    public class MemberUsersLog : IModels
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 日志类型
        /// </summary>
        public MemberUsersLogType LogType { get; set; }

        /// <summary>
        /// 会员编号
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; } = string.Empty;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; } = string.Empty;

        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 说明
        /// </summary>
        public string Message { get; set; } = string.Empty;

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
