/*
 * Serializes objects to JSON with Newtonsoft, using one shared settings instance.
 */
using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// JSON帮助类（Newtonsoft）
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// With reference loops ignored, a property that points back to an object already being
        /// serialized is skipped instead of making serialization throw.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        /// <summary>
        /// 对象转JSON字符串
        /// </summary>
        public static string ToJsonString(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }
    }
}
