using System;

namespace Lanravia
{
    /// <summary>
    /// 时间帮助类
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// 当前时间
        /// </summary>
        public static DateTime Now => DateTime.Now;

        /// <summary>
        /// 格式化为 yyyy-MM-dd HH:mm:ss
        /// </summary>
        public static string FormatTime(this DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }
}
