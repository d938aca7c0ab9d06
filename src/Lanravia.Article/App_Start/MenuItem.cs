/*
 * Drives menu rendering from channel data. MenuItem carries the state for one entry: the channel,
 * its children, its position among siblings, the sibling count, the depth, an output StringBuilder
 * and the already-rendered child markup. MenuStyle wraps a caller-supplied render callback, taking
 * anywhere from three of those values up to the whole item, into one uniform Action<MenuItem>.
 * That callback writes into item.Builder. An optional ChildMenuStyle holds a separate style for
 * the next level of the menu.
 */
using Lanravia.BLL;
using Lanravia.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Lanravia
{
    /// <summary>
    /// 菜单输出
    /// </summary>
    [Serializable]
    public class MenuItem
    {
        /// <summary>
        /// 当前栏目
        /// </summary>
        public Channel Channel { set; get; }

        /// <summary>
        /// 子栏目
        /// </summary>
        public IList<Channel> ChildChannels { set; get; }

        /// <summary>
        /// 当前序号
        /// </summary>
        public int Index { set; get; }

        /// <summary>
        /// 总数
        /// </summary>
        public int Count { set; get; }

        /// <summary>
        /// 深度
        /// </summary>
        public int Deep { set; get; }

        /// <summary>
        /// 字符串缓存
        /// </summary>
        public StringBuilder Builder { set; get; } = new StringBuilder();

        /// <summary>
        /// 子栏目字符串
        /// </summary>
        public string ChildString { set; get; } = String.Empty;
    }

    /// <summary>
    /// 菜单的基本样式
    /// </summary>
    public class MenuStyle
    {
        /// <summary>
        /// 将栏目转换为菜单项。
        /// </summary>
        public Action<MenuItem> CovertChannelToString { private set; get; }

        /// <summary>
        /// 子栏目的菜单样式
        /// </summary>
        public MenuStyle ChildMenuStyle { private set; get; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="covertchanneltostring">转换方法。</param>
        public MenuStyle(Action<StringBuilder, Channel, string> covertchanneltostring, MenuStyle menustyle = null)
        {
            // The wrapper reads Builder, Channel and ChildString when it runs, not when it is
            // built. So the item's fields, and ChildString in particular, must be filled in before
            // invoking it.
            CovertChannelToString = item => covertchanneltostring.Invoke(item.Builder, item.Channel, item.ChildString);
            // Left null when no child style is given.
            ChildMenuStyle = menustyle;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="covertchanneltostring">转换方法。</param>
        public MenuStyle(Action<StringBuilder, Channel, string, int> covertchanneltostring, MenuStyle menustyle = null)
        {
            // Same adapter, but it also passes the item's Index, so the callback can style entries
            // by position.
            CovertChannelToString = item => covertchanneltostring.Invoke(item.Builder, item.Channel, item.ChildString, item.Index);
            ChildMenuStyle = menustyle;
        }
        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="covertchanneltostring">转换方法。</param>
        public MenuStyle(Action<StringBuilder, Channel, string, int, int> covertchanneltostring, MenuStyle menustyle = null)
        {
            // Adds Count as well, so a callback can spot the last sibling, for example Index ==
            // Count - 1 when Index is zero-based.
            CovertChannelToString = item => covertchanneltostring.Invoke(item.Builder, item.Channel, item.ChildString, item.Index, item.Count);
            ChildMenuStyle = menustyle;
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="covertchanneltostring">转换方法。</param>
        public MenuStyle(Action<StringBuilder, Channel, string, int, int, int> covertchanneltostring, MenuStyle menustyle = null)
        {
            // Adds Deep so one callback can vary its markup by nesting level.
            CovertChannelToString = item => covertchanneltostring.Invoke(item.Builder, item.Channel, item.ChildString, item.Index, item.Count,item.Deep);
            ChildMenuStyle = menustyle;
        }
        public MenuStyle(Action<MenuItem> covertchanneltostring, MenuStyle menustyle = null)
        {
            // Stored as given, so the callback sees the whole MenuItem, including ChildChannels,
            // which none of the narrower overloads pass along.
            CovertChannelToString = covertchanneltostring;
            ChildMenuStyle = menustyle;
        }
    }
}
