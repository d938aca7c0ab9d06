using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台操作日志实体类
    /// </summary>
    [Serializable]
    public class PermissionsLog : IModels
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 日志类型(IPermissionsLogType注册的键)
        /// </summary>
        public string LogType { get; set; } = string.Empty;

        /// <summary>
        /// 日志类型名称
        /// </summary>
        public string LogTypeName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员编号
        /// </summary>
        public long UserId { get; set; }

        /// <summary>
        /// 管理员登录名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 管理员姓名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 操作说明
        /// </summary>
        public string Message { get; set; } = string.Empty;

        /// <summary>
        /// 操作数据(json)
        /// </summary>
        public string Content { get; set; } = string.Empty;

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
