/*
 * Adds a lookup that returns default(TValue) instead of throwing when the dictionary is null or
 * lacks the key, for example 0 for an int value or null for a string value.
 */
using System.Collections.Generic;

namespace Lanravia
{
    /// <summary>
    /// 字典的扩展方法
    /// </summary>
    public static class DictionaryExtensions
    {
        #region 根据key取值
        /// <summary>
        /// 字典根据key获取value列表（避免未包含key时引发错误）
        /// </summary>
        /// <typeparam name="TKey">Key类型</typeparam>
        /// <typeparam name="TValue">Value类型</typeparam>
        /// <param name="dt">Dictionary类型</param>
        /// <param name="key">Key</param>
        /// <returns></returns>
        public static TValue GetValueOrDefault<TKey, TValue>(this Dictionary<TKey, TValue> dt, TKey key)
        {
            if (dt == null)
            {
                return default(TValue);
            }
            // A null key on a non-null dictionary still throws from ContainsKey.
            if (dt.ContainsKey(key))
            {
                return dt[key];
            }
            return default(TValue);
        }
        #endregion
    }
}
