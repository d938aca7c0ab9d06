/*
 * Registers the ChannelLinkList permission log key with its channel-link management label,
 * building a new one-entry dictionary on every RegistTo call.
 */
using Lanravia;
using Lanravia.Enum;
using System;

namespace Lanravia.PermissionsLogType
{
    /// <summary>
    /// 自定义权限日志值;提示，本文档为自动生成
    /// </summary>
    [System.Serializable]
    public class ChannelLinkLog : IPermissionsLogType
    {
        public MyDictionary<string,string> RegistTo()
        {
            MyDictionary<string, string> dic = new MyDictionary<string, string>();

            dic.Add(ChannelLinkLogType.ChannelLinkList, "栏目链接管理");
            return dic;
        }


    }
}
