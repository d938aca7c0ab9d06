using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台管理员实体类
    /// </summary>
    [Serializable]
    public class PermissionsAdmin : IModels
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 登录名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// 密码(加盐散列)
        /// </summary>
        public string Password { get; set; } = string.Empty;

        /// <summary>
        /// 密码盐
        /// </summary>
        public string Salt { get; set; } = string.Empty;

        /// <summary>
        /// 是否超级管理员(拥有全部权限)
        /// </summary>
        public bool IsSuper { get; set; }

        /// <summary>
        /// 拥有的权限键(逗号分隔,对应PermissionsMenu.CheckKey)
        /// </summary>
        public string PermissionsList { get; set; } = string.Empty;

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

        /// <summary>
        /// 最近登录时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最近登录IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;
    }
}
