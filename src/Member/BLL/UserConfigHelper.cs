/*
 * Holds member-module settings: the login and logout pages read from appSettings with built-in
 * defaults, plus delegates that other modules register through the setter methods.
 */
using System;
using System.Collections.Generic;
using System.Web.Configuration;

namespace Lanravia.Models
{
    /// <summary>
    /// 会员模块配置:登录/退出地址,以及各模块注册的栏目地址方法
    /// </summary>
    public static class UserConfigHelper
    {
        /// <summary>
        /// Each delegate stays null until its setter is called; a later call replaces the earlier
        /// delegate.
        /// </summary>
        private static Func<long, string> getChannelUrl;
        private static Func<long, long, string> getChannelChildUrl;
        private static Func<Dictionary<string, string>> userConfigChannelList;

        /// <summary>
        /// 会员登录页(相对站点,appSettings:MemberLoginUrl,默认login.html)
        /// </summary>
        public static string LoginUrl
        {
            // Only a missing key falls back to "login.html"; a key present with an empty value
            // returns "".
            get { return WebConfigurationManager.AppSettings["MemberLoginUrl"] ?? "login.html"; }
        }

        /// <summary>
        /// 会员退出页(相对站点,appSettings:MemberLoginOutUrl,默认loginout.html)
        /// </summary>
        public static string LoginOutUrl
        {
            // Same rule as LoginUrl, with "loginout.html" as the fallback.
            get { return WebConfigurationManager.AppSettings["MemberLoginOutUrl"] ?? "loginout.html"; }
        }

        public static void SetGetChannelUrl(Func<long, string> fun)
        {
            getChannelUrl = fun;
        }

        public static void SetGetChannelChildUrl(Func<long, long, string> fun)
        {
            getChannelChildUrl = fun;
        }

        public static void SetUserConfigChannelList(Func<Dictionary<string, string>> fun)
        {
            userConfigChannelList = fun;
        }
    }
}
