/*
 * A tree node that pairs a channel with its nested child menus.
 */
using System.Collections.Generic;

namespace Lanravia
{
    public class ChannelMenu
    {
        public Models.Channel Channel { get; set; }
        public List<ChannelMenu> SubChild { get; set; }
    }
}
