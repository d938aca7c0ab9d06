using System;

namespace Lanravia.Models
{
    /// <summary>
    /// 页面访问记录实体类
    /// </summary>
    [Serializable]
    public class PageVisitLog : IModels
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
        /// 访问地址
        /// </summary>
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// 来源地址
        /// </summary>
        public string UrlReferrer { get; set; } = string.Empty;

        /// <summary>
        /// 浏览器标识
        /// </summary>
        public string UserAgent { get; set; } = string.Empty;

        /// <summary>
        /// 会话编号
        /// </summary>
        public string SessionId { get; set; } = string.Empty;

        /// <summary>
        /// 响应状态码
        /// </summary>
        public int StatusCode { get; set; }

        /// <summary>
        /// 访问时间
        /// </summary>
        public DateTime AddTime { get; set; } = TimeHelper.Now;

        /// <summary>
        /// 访问IP
        /// </summary>
        public string AddIp { get; set; } = string.Empty;
    }
}
