/*
 * Holds the administrator permission rules used by the page and API filters: the login and
 * permission check, construction of channel-type-specific keys, and the site's login URL.
 * CheckMenus returns a ResultModel whose errorCode separates not logged in (401) from lacking the
 * key (403).
 */
using System;
using Lanravia.Models;

namespace Lanravia
{
    /// <summary>
    /// 管理员权限
    /// </summary>
    public static class AdminHelper
    {
        /// <summary>
        /// 管理员是否拥有权限键(超级管理员拥有全部权限;空键只需登录)
        /// </summary>
        public static ResultModel CheckMenus(PermissionsAdmin admin, string checkKey)
        {
            ResultModel result = new ResultModel("CheckMenus");
            // A disabled administrator is treated exactly like an anonymous one and gets 401.
            if (admin == null || !admin.Status)
            {
                return result.Set(false, 401, "请先登录");
            }
            // Both sides are wrapped in commas so only whole entries match: for PermissionsList
            // "a,ab", key "a" matches but key "b" does not; the comparison ignores case and trims
            // the key.
            if (admin.IsSuper || string.IsNullOrWhiteSpace(checkKey)
                || ("," + admin.PermissionsList + ",").IndexOf("," + checkKey.Trim() + ",", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                return result.Set(true, 0, "");
            }
            return result.Set(false, 403, "没有权限");
        }

        /// <summary>
        /// 按频道类型区分的权限键,如 ArticleAboutList + 5 => articleaboutlist_5
        /// </summary>
        public static string GetCheckKey(string checkKey, bool isCheckWebInfoChannelType, long webInfoChannelTypeId)
        {
            // The key is returned unchanged when the feature is off, the channel type ID is 0 or
            // less, or the key is blank.
            if (isCheckWebInfoChannelType && webInfoChannelTypeId > 0 && !string.IsNullOrWhiteSpace(checkKey))
            {
                return (checkKey + "_" + webInfoChannelTypeId).ToLower();
            }
            return checkKey;
        }

        /// <summary>
        /// 后台登录页地址
        /// </summary>
        public static string GetLoginUrl(long webInfoId)
        {
            // An unknown site has a null SysPath, which concatenates as empty and gives
            // "/Manager/Login".
            return "/" + WebInfoManager.GetModelbyCacheId(webInfoId)?.SysPath + "Manager/Login";
        }
    }
}
