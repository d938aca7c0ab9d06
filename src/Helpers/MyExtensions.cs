/*
 * Provides chainable LINQ predicates, reflection-based property copying, reading and writing, list
 * and dictionary merging, enum listing and JSON shortcuts. True and False seed a predicate that
 * And, Or and AndIF extend, and every merge goes through Combine so the result stays a single
 * lambda. Get<T> and Set both convert values through ChangeType, so nullable and enum targets
 * behave the same in both.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json;

namespace Lanravia
{
    /// <summary>
    /// 扩展方法：查询条件拼接、对象属性读写、集合与JSON
    /// </summary>
    public static class MyExtensions
    {
        #region 查询条件

        /// <summary>
        /// Seed for a chain of And calls; start a chain of Or calls from False so that the seed
        /// itself never matches.
        /// </summary>
        public static Expression<Func<T, bool>> True<T>()
        {
            return m => true;
        }

        public static Expression<Func<T, bool>> False<T>()
        {
            return m => false;
        }

        /// <summary>
        /// 且
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // AndAlso short-circuits, so the right side is evaluated only when the left side
            // holds.
            return Combine(left, right, Expression.AndAlso);
        }

        /// <summary>
        /// 或
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // OrElse evaluates the right side only when the left side is false.
            return Combine(left, right, Expression.OrElse);
        }

        /// <summary>
        /// condition 为真时才追加“且”条件
        /// </summary>
        public static Expression<Func<T, bool>> AndIF<T>(this Expression<Func<T, bool>> left, bool condition, Expression<Func<T, bool>> right)
        {
            // When condition is false, the same left expression is returned unchanged.
            return condition ? left.And(right) : left;
        }

        /// <summary>
        /// Each lambda has its own ParameterExpression, so the right body is rewritten to use the
        /// left parameter. For example, m =&gt; m.Status And n =&gt; n.Pid &gt; 0 becomes m =&gt;
        /// m.Status &amp;&amp; m.Pid &gt; 0, with left.Parameters as the only parameter.
        /// </summary>
        private static Expression<Func<T, bool>> Combine<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right, Func<Expression, Expression, BinaryExpression> merge)
        {
            //右侧参数替换为左侧参数，EF可直接翻译
            Expression rightBody = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(merge(left.Body, rightBody), left.Parameters);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression from, to;

            public ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                this.from = from;
                this.to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Matches by reference, so only the right lambda's own parameter is swapped; any
                // other parameter, such as one in a nested lambda, stays as it is.
                return node == from ? to : base.VisitParameter(node);
            }
        }

        #endregion

        #region 对象属性

        /// <summary>
        /// 把 source 的同名可写属性复制到 target，返回 target
        /// </summary>
        public static T CopyToModel<T>(this object source, T target)
        {
            // With a null source or target, nothing is copied and target is returned as given.
            if (source == null || target == null)
            {
                return target;
            }
            foreach (PropertyInfo property in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo targetProperty = target.GetType().GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance);
                // Copies only readable, non-indexed properties whose target is writable with an
                // assignable type; no conversion happens here, so an int source and a long target
                // of the same name are skipped. Reference values are assigned as they are, not
                // cloned.
                if (property.CanRead && property.GetIndexParameters().Length == 0 && targetProperty != null && targetProperty.CanWrite
                    && targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
                {
                    targetProperty.SetValue(target, property.GetValue(source));
                }
            }
            return target;
        }

        /// <summary>
        /// 读取属性值，属性不存在返回 null
        /// </summary>
        public static object Get(this object model, string propertyName)
        {
            // A null model or a missing property gives null; the name lookup is case-sensitive.
            return model?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance)?.GetValue(model);
        }

        /// <summary>
        /// 读取属性值并转换为 T，属性不存在、为 null 或无法转换时返回 defaultValue
        /// </summary>
        public static T Get<T>(this object model, string propertyName, T defaultValue)
        {
            // A null model also ends up returning defaultValue.
            object value = model.Get(propertyName);
            try
            {
                // For example, a string property holding "12" read as int gives 12, while "abc"
                // throws FormatException and returns defaultValue.
                return value == null ? defaultValue : (T)ChangeType(value, typeof(T));
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                // Any other exception type is not caught and reaches the caller.
                return defaultValue;
            }
        }

        /// <summary>
        /// 设置属性值（按属性类型转换），属性不存在或不可写时忽略
        /// </summary>
        public static void Set(this object model, string propertyName, object value)
        {
            PropertyInfo property = model?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property != null && property.CanWrite)
            {
                // Conversion errors from ChangeType are not caught here, so a bad value throws
                // instead of being ignored.
                property.SetValue(model, value == null ? null : ChangeType(value, property.PropertyType));
            }
        }

        private static object ChangeType(object value, Type type)
        {
            // Nullable targets are unwrapped, so int? converts as int and the boxed result can
            // still be cast back to int?.
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
            {
                return value;
            }
            if (target.IsEnum)
            {
                // A string is parsed as a member name or a numeric text, case-sensitively, so
                // "Select" gives DoNetControl value 3; any other value is mapped by its number
                // through ToObject.
                return value is string text ? System.Enum.Parse(target, text) : System.Enum.ToObject(target, value);
            }
            // Convert.ChangeType works only for IConvertible values; otherwise it throws
            // InvalidCastException.
            return Convert.ChangeType(value, target);
        }

        #endregion

        #region 集合

        /// <summary>
        /// 追加多项（items 为 null 时忽略，已在列表中的项跳过）
        /// </summary>
        public static void Lanravia_AddRange<T>(this IList<T> list, IEnumerable<T> items)
        {
            if (items == null)
            {
                return;
            }
            // The items are snapshotted first, so passing the list itself as items does not modify
            // it during enumeration. Contains uses Equals, so [1,2] plus [2,3,3] gives [1,2,3].
            foreach (T item in items.ToList())
            {
                if (!list.Contains(item))
                {
                    list.Add(item);
                }
            }
        }

        /// <summary>
        /// 合并字典，已存在的键覆盖，返回原字典
        /// </summary>
        public static Dictionary<TKey, TValue> Lanravia_AddRangeOrCover<TKey, TValue>(this Dictionary<TKey, TValue> dic, IDictionary<TKey, TValue> items)
        {
            if (items != null)
            {
                foreach (var item in items)
                {
                    // The indexer adds new keys and overwrites existing ones, so the last value
                    // for a key wins.
                    dic[item.Key] = item.Value;
                }
            }
            return dic;
        }

        /// <summary>
        /// 添加或覆盖一项，返回原字典
        /// </summary>
        public static Dictionary<TKey, TValue> Lanravia_AddOrCover<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key, TValue value)
        {
            dic[key] = value;
            return dic;
        }

        /// <summary>
        /// 取值，不存在返回默认值
        /// </summary>
        public static TValue Lanravia_GetOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> dic, TKey key, TValue defaultValue)
        {
            // The null key check avoids the ArgumentNullException that TryGetValue throws; a null
            // dictionary also yields defaultValue.
            return dic != null && key != null && dic.TryGetValue(key, out TValue value) ? value : defaultValue;
        }

        /// <summary>
        /// 取字符串值，不存在返回默认值
        /// </summary>
        public static string GetStringValue<TKey>(this IDictionary<TKey, string> dic, TKey key, string defaultValue = "")
        {
            return dic.Lanravia_GetOrDefault(key, defaultValue);
        }

        /// <summary>
        /// 枚举的全部成员：键为数值，值为名称
        /// </summary>
        public static Dictionary<string, string> GetValueNameList(this System.Enum value)
        {
            Type type = value.GetType();
            // The value is used only for its type. For Target, this gives
            // {"0":"_self","1":"_parent","2":"_blank","3":"_top"}; the key is the numeric value
            // widened to long and printed.
            return System.Enum.GetValues(type).Cast<object>()
                .ToDictionary(m => Convert.ToInt64(m).ToString(), m => System.Enum.GetName(type, m));
        }

        #endregion

        #region JSON

        public static string Lanravia_ToJsonString(this object obj)
        {
            return JsonHelper.ToJsonString(obj);
        }

        public static T StringToJson<T>(this string json)
        {
            // Uses the default Newtonsoft settings, with no converters or settings passed.
            return JsonConvert.DeserializeObject<T>(json);
        }

        #endregion
    }
}
