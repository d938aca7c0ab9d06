/*
 * Copies each channel link config belonging to the old web info into the new one, unless the new
 * web info's CopyWebType is either of the two excluded values. Each copy is repointed to the new
 * web info by ID and reference before it is inserted.
 */
using System;

namespace Lanravia
{
    public class ChannelLinkConfigCopyWebInfo : ICopyWebInfo
    {
        public override void Copy(WebInfo newWebInfo, WebInfo oldWebInfo)
        {
            if (newWebInfo.CopyWebType != Enum.CopyWebType.不复制 && newWebInfo.CopyWebType != Enum.CopyWebType.复制站组属性)
            {
                var configs = ChannelLinkConfigManager.GetAllList(0, m => m.WebInfoID == oldWebInfo.ID);
                // A null or empty result skips the loop, so nothing is inserted.
                if (configs != null && configs.Count > 0)
                {
                    foreach (var config in configs)
                    {

                        var newConfig = config.CopyToModel(new Lanravia.ChannelLinkConfig());
                        newConfig.WebInfoID = newWebInfo.ID;
                        newConfig.WebInfo = newWebInfo;
                        DAL.ChannelLinkConfigServices.Insert(newConfig);
                    }
                }
            }
        }
    }
}
