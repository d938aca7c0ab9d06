/*
 * Wraps the process-wide HttpRuntime.Cache with absolute expiry only. Set treats a null value as a
 * removal, and GetOrSet relies on that: a null from the factory is returned but never cached, so
 * the factory runs again on the next call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.Caching;

namespace Lanravia
{
    /// <summary>
    /// 缓存帮助类（HttpRuntime.Cache）
    /// </summary>
    public static class CacheHelper
    {
        private static Cache Current => HttpRuntime.Cache;

        /// <summary>
        /// 获取缓存，不存在返回 null
        /// </summary>
        public static object Get(string key)
        {
            return Current.Get(key);
        }

        /// <summary>
        /// 设置缓存（不过期），值为 null 时移除
        /// </summary>
        public static void Set(string key, object value)
        {
            Set(key, value, TimeSpan.Zero);
        }

        /// <summary>
        /// 设置缓存，timeout 后过期（TimeSpan.Zero 为不过期），值为 null 时移除
        /// </summary>
        public static void Set(string key, object value, TimeSpan timeout)
        {
            if (value == null)
            {
                Remove(key);
                return;
            }
            // A zero or negative timeout means no expiry; a positive one fixes an absolute time,
            // so 10 minutes expires 10 minutes after the set no matter how often the entry is
            // read. Insert overwrites any existing entry.
            DateTime expire = timeout > TimeSpan.Zero ? DateTime.Now.Add(timeout) : Cache.NoAbsoluteExpiration;
            Current.Insert(key, value, null, expire, Cache.NoSlidingExpiration);
        }

        /// <summary>
        /// 获取缓存，不存在时由 factory 生成并缓存（结果为 null 时不缓存）
        /// </summary>
        public static T GetOrSet<T>(string key, Func<T> factory)
        {
            object value = Current.Get(key);
            // A value of another type under the key counts as a miss and is overwritten. The get
            // and set are not atomic, so concurrent callers may both run the factory, and the last
            // write wins.
            if (value is T t)
            {
                return t;
            }
            t = factory();
            Set(key, t);
            return t;
        }

        /// <summary>
        /// 移除缓存
        /// </summary>
        public static void Remove(string key)
        {
            Current.Remove(key);
        }

        /// <summary>
        /// 移除所有以 keyPrefix 开头的缓存
        /// </summary>
        public static void RemoveStart(string keyPrefix)
        {
            var keys = new List<string>();
            // Matching keys are collected first and removed after the loop, so the cache is not
            // changed during enumeration; the prefix match is ordinal and case-sensitive.
            foreach (DictionaryEntry item in Current)
            {
                if (item.Key is string key && key.StartsWith(keyPrefix, StringComparison.Ordinal))
                {
                    keys.Add(key);
                }
            }
            keys.ForEach(Remove);
        }
    }
}
