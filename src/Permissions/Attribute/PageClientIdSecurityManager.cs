/*
 * Rate-limits each session with a per-minute counter held in HttpRuntime.Cache. The first request
 * of a session creates a counter that expires one minute later; each call increments it and fails
 * once it passes the configured limit. The window is fixed from that first request, not sliding.
 */
using System;
using System.Web.Configuration;
using System.Threading;
using System.Web;
using System.Web.Caching;

namespace Lanravia.BLL
{
    /// <summary>
    /// 客户端会话防火墙:同一会话每分钟访问次数超过上限则拦截
    /// </summary>
    public class PageClientIdSecurityManager
    {
        /// <summary>
        /// 每分钟访问上限(appSettings:FireWallMaxRequestsPerMinute,默认600)
        /// </summary>
        private static int MaxRequestsPerMinute
        {
            get
            {
                // Read on every call, so a changed setting applies without restart; a missing or
                // non-numeric value falls back to 600.
                return int.TryParse(WebConfigurationManager.AppSettings["FireWallMaxRequestsPerMinute"], out int max) ? max : 600;
            }
        }

        /// <summary>
        /// 通过返回true,超过上限返回false
        /// </summary>
        public static bool CheckFireWall(string sessionId)
        {
            if (string.IsNullOrWhiteSpace(sessionId))
            {
                // Requests without a session ID are never limited.
                return true;
            }
            string key = "PageClientIdSecurity_" + sessionId;
            // The counter is a one-element int array so the cached object can be incremented in
            // place with Interlocked, without replacing the cache entry.
            var counter = HttpRuntime.Cache[key] as int[];
            if (counter == null)
            {
                counter = new int[1];
                HttpRuntime.Cache.Insert(key, counter, null, DateTime.UtcNow.AddMinutes(1), Cache.NoSlidingExpiration);
            }
            // With the default 600, requests 1 to 600 in the window return true and the 601st
            // returns false, until the entry expires and a new counter starts at zero.
            return Interlocked.Increment(ref counter[0]) <= MaxRequestsPerMinute;
        }
    }
}
