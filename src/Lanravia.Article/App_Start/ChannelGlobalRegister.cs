/*
 * Lets the user configuration layer build channel links and list channels without holding a
 * reference to the channel managers. On application start it registers three callbacks with
 * UserConfigHelper. The first two look up a cached channel and expand its Url or ChildUrl template
 * into a site address. The third forwards the user-config channel list. Application_End has
 * nothing to release.
 */
using Lanravia.BLL;
using Lanravia.Enum;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Web;

namespace Lanravia
{
    public class ChannelGlobalRegister : IGlobalRegister
    {
        /// <summary>
        /// 全局变量初始化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Application_Start(object sender, EventArgs e)
        {
            // A non-positive id, a missing channel, a blank Url or any exception all fall through
            // to the fallback below, so callers always get a string.
            UserConfigHelper.SetGetChannelUrl(new Func<long, string>(channelId =>
            {
                try
                {
                    if (channelId > 0)
                    {
                        var c = ChannelManager.GetModelbyCacheId(channelId);
                        if (!string.IsNullOrWhiteSpace(c?.Url))
                        {
                            // The channel's WebInfoId picks the site whose cached record is passed
                            // to CommonMvc.GetWebUrl, so the link carries that site's address.
                            return CommonMvc.GetWebUrl(WebInfoManager.GetModelbyCacheId(c.WebInfoId), "", c.Url);
                        }
                    }
                }
                catch
                {
                }
                // This inert javascript: link renders as a harmless anchor href when no real
                // address can be built.
                return "javascript:void(0);";
            }));
            UserConfigHelper.SetGetChannelChildUrl(new Func<long, long, string>((channelId, id) =>
            {
                try
                {
                    if (channelId > 0)
                    {
                        var c = ChannelManager.GetModelbyCacheId(channelId);
                        if (!string.IsNullOrWhiteSpace(c?.ChildUrl))
                        {
                            // Both placeholders are replaced literally. For example, a template
                            // "list/{channelId}/{articleId}" with channelId 3 and id 42 becomes
                            // "list/3/42".
                            return CommonMvc.GetWebUrl(WebInfoManager.GetModelbyCacheId(c.WebInfoId), "", c.ChildUrl.Replace("{channelId}", channelId + "").Replace("{articleId}", id + ""));
                        }
                    }
                }
                catch
                {
                }
                return "javascript:void(0);";
            }));

            // The call is deferred, so every invocation reads the current channel list rather than
            // a snapshot taken at start.
            UserConfigHelper.SetUserConfigChannelList(new Func<Dictionary<string, string>>(() =>
            {
                return ChannelManager.GetUserConfigChannelList();
            }));

        }
        /// <summary>
        /// 全局变量堆栈清除
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void Application_End(object sender, EventArgs e)
        {
        }
    }

}
