/*
 * Converts raw request strings into long, int, bool and long-list values, returning the given
 * default, or skipping the entry, when a value is null or invalid.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lanravia
{
    /// <summary>
    /// 字符串值转换帮助类
    /// </summary>
    public static class SetHelper
    {
        /// <summary>
        /// 转为long，失败返回默认值
        /// </summary>
        public static long GetLong(string value, long defaultValue)
        {
            // The value is trimmed first; null, empty, non-numeric or out-of-range text makes
            // TryParse fail and returns the default.
            return long.TryParse((value ?? "").Trim(), out long result) ? result : defaultValue;
        }

        /// <summary>
        /// 按分隔符拆分为不重复的long列表，忽略无效项
        /// </summary>
        public static List<long> GetLongList(string value, char separator)
        {
            // "3, 5,x,3,,7" gives [3,5,7]: invalid and empty entries are dropped and duplicates
            // removed, keeping the order of first appearance.
            return (value ?? "").Split(separator)
                .Select(m => long.TryParse(m.Trim(), out long id) ? (long?)id : null)
                .Where(m => m.HasValue).Select(m => m.Value).Distinct().ToList();
        }

        /// <summary>
        /// 转为int，失败返回默认值
        /// </summary>
        internal static int GetInt(string value, int defaultValue)
        {
            // Same rules as GetLong, within the int range.
            return int.TryParse((value ?? "").Trim(), out int result) ? result : defaultValue;
        }

        /// <summary>
        /// 转为bool（true/false、1/0、on/off），失败返回默认值
        /// </summary>
        internal static bool GetBool(string value, bool defaultValue)
        {
            // Matching is case-insensitive after trimming, so " ON " is true while "yes" returns
            // the default.
            switch ((value ?? "").Trim().ToLower())
            {
                case "true": case "1": case "on": return true;
                case "false": case "0": case "off": return false;
                default: return defaultValue;
            }
        }
    }
}
