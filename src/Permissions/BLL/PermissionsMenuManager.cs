/*
 * Serves back-office menus from a cache of the full menu table, with a lookup by site and
 * permission key. Cache keys share the "PermissionsMenu_" prefix, so RemoveCache clears every menu
 * entry at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 后台菜单
    /// </summary>
    public class PermissionsMenuManager
    {
        private static string Command = "PermissionsMenu";

        /// <summary>
        /// 全部菜单(缓存)
        /// </summary>
        public static IList<PermissionsMenu> GetCacheList()
        {
            // Loads all rows (count 0) ordered by ID ascending; a null result is cached as an
            // empty list.
            return CacheHelper.GetOrSet(Command + "_GetCacheList", () => PermissionsMenuServices.GetAllList(0, null, m => m.ID, false) ?? new List<PermissionsMenu>());
        }

        public static PermissionsMenu GetModelbyCheckKey(long webInfoId, string checkKey)
        {
            // Returns the first cached menu for the site whose CheckKey matches ignoring case, or
            // null.
            return GetCacheList().FirstOrDefault(m => m.WebInfoId == webInfoId && string.Equals(m.CheckKey, checkKey, StringComparison.OrdinalIgnoreCase));
        }

        public static IList<PermissionsMenu> GetAllList(int count, Expression<Func<PermissionsMenu, bool>> linqWhere, Expression<Func<PermissionsMenu, object>> keySelector, bool isDesc)
        {
            // Queries the database directly and does not use or refresh the cache.
            return PermissionsMenuServices.GetAllList(count, linqWhere, keySelector, isDesc);
        }

        public static void RemoveCache()
        {
            // Must be called after menus change, or GetCacheList keeps returning the old list.
            CacheHelper.RemoveStart(Command + "_");
        }
    }
}
