using Lanravia.Models;

namespace Lanravia.Models
{
    /// <summary>
    /// 栏目改变
    /// </summary>
    public class ChannelChange : IModels
    {
        /// <summary>
        /// 栏目编号
        /// </summary>
        public long channelId { get; set; }
        /// <summary>
        /// 新栏目编号
        /// </summary>
        public long newchannelId { get; set; }
    }
}
