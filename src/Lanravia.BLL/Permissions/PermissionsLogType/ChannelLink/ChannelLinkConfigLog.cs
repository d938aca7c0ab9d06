/*
 * Registers the ChannelLinkConfig permission log key with its channel-settings label; each
 * RegistTo call returns a new one-entry dictionary.
 */
using Lanravia;

namespace Lanravia.PermissionsLogType
{
	public class ChannelLinkConfigLog:IPermissionsLogType
    {
        /// <summary>
        /// 自定义权限日志值;提示，本文档为自动生成
        /// </summary>
        public MyDictionary<string,string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();
            dic.Add(ChannelLinkConfigLogType.ChannelLinkConfig, "栏目设置信息");

            return dic;
        }
    }
}
