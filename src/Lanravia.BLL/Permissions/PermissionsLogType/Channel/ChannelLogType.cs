/*
 * Holds the ChannelList key string that ChannelLog registers with a label.
 */
using Lanravia;
using Lanravia.Enum;

namespace Lanravia.PermissionsLogType
{
	public class ChannelLogType
    {
        public static string ChannelList = "ChannelList";//栏目管理
}
}
