/*
 * Writes back-office operation logs and keeps the catalogue of log type names. The catalogue is
 * built by scanning for IPermissionsLogType implementations, creating each and merging what it
 * registers, then cached. Insert uses that catalogue to store the readable type name next to the
 * type key.
 */
using System;
using System.Collections.Generic;
using Lanravia.DAL;
using Lanravia.Models;

namespace Lanravia.BLL
{
    /// <summary>
    /// 后台操作日志
    /// </summary>
    public class PermissionsLogManager
    {
        /// <summary>
        /// 全部已注册的日志类型(IPermissionsLogType),键:日志类型,值:名称
        /// </summary>
        public static Dictionary<string, string> GetLogTypeList()
        {
            // The scan and instantiation run only when the cache has no entry under this key.
            return CacheHelper.GetOrSet("PermissionsLog_GetLogTypeList", () =>
            {
                var dic = new Dictionary<string, string>();
                foreach (var type in AssemblyHelper.GetItemClassTypes(typeof(IPermissionsLogType)))
                {
                    // Abstract types and interfaces cannot be instantiated, so they are skipped;
                    // the rest need a parameterless constructor for Activator.CreateInstance.
                    if (!type.IsAbstract && !type.IsInterface)
                    {
                        dic.Lanravia_AddRangeOrCover(((IPermissionsLogType)Activator.CreateInstance(type)).RegistTo());
                    }
                }
                return dic;
            });
        }

        /// <summary>
        /// 写入操作日志
        /// </summary>
        /// <param name="logType">日志类型</param>
        /// <param name="model">操作的数据,序列化后保存</param>
        public static void Insert(string logType, long userId, string userName, string name, string message, object model = null)
        {
            // Every string field is replaced with "" when null, and a null logType is looked up as
            // "" in the catalogue.
            PermissionsLogServices.Insert(new PermissionsLog()
            {
                LogType = logType ?? "",
                LogTypeName = GetLogTypeList().GetStringValue(logType ?? ""),
                UserId = userId,
                UserName = userName ?? "",
                Name = name ?? "",
                Message = message ?? "",
                Content = model == null ? "" : JsonHelper.ToJsonString(model),
                AddTime = TimeHelper.Now,
                AddIp = IPUrlHelper.GetIP(),
            });
        }
    }
}
