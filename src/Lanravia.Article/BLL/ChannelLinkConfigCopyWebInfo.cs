using System;

namespace Lanravia
{
    public class ChannelLinkConfigCopyWebInfo : ICopyWebInfo
    {
        public override void Copy(WebInfo newWebInfo, WebInfo oldWebInfo)
        {
            if (newWebInfo.CopyWebType != Enum.CopyWebType.不复制 && newWebInfo.CopyWebType != Enum.CopyWebType.复制站组属性)
            {
                var zlist = ChannelLinkConfigManager.GetAllList(0, m => m.WebInfoID == oldWebInfo.ID);
                if (zlist != null && zlist.Count > 0)
                {
                    foreach (var v in zlist)
                    {

                        var newv = v.CopyToModel(new Lanravia.ChannelLinkConfig());
                        newv.WebInfoID = newWebInfo.ID;
                        newv.WebInfo = newWebInfo;
                        DAL.ChannelLinkConfigServices.Insert(newv);
                    }
                }
            }
        }
    }
}
