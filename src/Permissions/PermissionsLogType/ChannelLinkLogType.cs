/*
 * Supplies the ChannelLinkList log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ChannelLinkLogType
    {
        public static string ChannelLinkList = "ChannelLinkList";//栏目链接管理
    }
}
