/*
 * Collects property names from lambda expressions into a dictionary that maps each name to a key
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Lanravia
{
    /// <summary>
    /// 属性名帮助类
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// 把 property 的属性名加入字典（值为是否主键），返回该字典
        /// </summary>
        public static Dictionary<string, bool> AddProperty<T>(this Dictionary<string, bool> properties, Expression<Func<T, object>> property, bool isKey = false)
        {
            // The object return type wraps value-type properties in a Convert node, so the
            // UnaryExpression is unwrapped first; m => m.ID yields "ID".
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            // Indexer assignment means that adding the same name again overwrites its flag instead
            // of throwing; a body that is not a member access throws InvalidCastException.
            properties[((MemberExpression)body).Member.Name] = isKey;
            return properties;
        }
    }
}
