using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 后台菜单(权限)实体类
    /// </summary>
    [Serializable]
    public class PermissionsMenu : IModels
    {
        /// <summary>
        /// 编号
        /// </summary>
        public long ID { get; set; }

        /// <summary>
        /// 站点编号
        /// </summary>
        public long WebInfoId { get; set; }

        /// <summary>
        /// 上级编号
        /// </summary>
        public long ParentId { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public long PId { get; set; }

        /// <summary>
        /// 标题
        /// </summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// 链接
        /// </summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// 权限键
        /// </summary>
        public string CheckKey { get; set; } = string.Empty;

        /// <summary>
        /// 图标
        /// </summary>
        public string IconCode { get; set; } = string.Empty;

        /// <summary>
        /// 附属权限
        /// </summary>
        public string PermissionsList { get; set; } = string.Empty;

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay { get; set; } = true;

        /// <summary>
        /// 是否新窗口打开
        /// </summary>
        public bool IsOpenNew { get; set; }

        /// <summary>
        /// 是否验证权限
        /// </summary>
        public bool IsVerify { get; set; } = true;

        /// <summary>
        /// 状态
        /// </summary>
        public bool Status { get; set; } = true;

        /// <summary>
        /// 左值
        /// </summary>
        public int LeftId { get; set; }

        /// <summary>
        /// 右值
        /// </summary>
        public int RightId { get; set; }

        /// <summary>
        /// 层级
        /// </summary>
        public int Leveled { get; set; }

        /// <summary>
        /// 子级数量
        /// </summary>
        public int Count { get; set; }

        /// <summary>
        /// 添加时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 添加IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;

        /// <summary>
        /// 最近修改时间
        /// </summary>
        public DateTime LastTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 最近修改IP
        /// </summary>
        public string LastIp { get; set; } = string.Empty;
    }
}
