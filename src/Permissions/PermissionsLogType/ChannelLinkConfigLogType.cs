/*
 * Supplies the ChannelLinkConfig log type key as a static string.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
    public class ChannelLinkConfigLogType
    {
        public static string ChannelLinkConfig = "ChannelLinkConfig";//栏目设置信息
    }
}
