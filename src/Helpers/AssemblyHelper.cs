/*
 * Finds concrete classes that derive from or implement a given type, scanning this assembly and
 * the loaded assemblies whose name starts with Lanravia. The subscriber loader and startup code
 * both instantiate what it returns, in scan order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lanravia
{
    /// <summary>
    /// 程序集帮助类：查找插件类型
    /// </summary>
    public static class AssemblyHelper
    {
        /// <summary>
        /// 获取本程序集及已加载的 Lanravia* 程序集中继承/实现 baseType 的非抽象类
        /// </summary>
        public static IList<Type> GetItemClassTypes(Type baseType)
        {
            // Only assemblies already loaded into the AppDomain are scanned, so a plugin assembly
            // that is not yet loaded is missed.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == typeof(AssemblyHelper).Assembly || (a.GetName().Name ?? "").StartsWith("Lanravia", StringComparison.OrdinalIgnoreCase))
                .Distinct();
            var result = new List<Type>();
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    // When some types fail to load, the ones that did load are still scanned
                    // instead of skipping the whole assembly.
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                result.AddRange(types.Where(t => t != baseType && t.IsClass && !t.IsAbstract && baseType.IsAssignableFrom(t)));
            }
            return result;
        }
    }
}
