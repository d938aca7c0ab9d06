// 替代品：Z.EntityFramework.Extensions（EF6 版，商业包，在此不可得）中的 BulkMerge 及其选项。
// 经 EF 实现：按主键列匹配已有行，匹配到的更新输入列，其余插入。
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Z.EntityFramework.Extensions;

namespace Z.EntityFramework.Extensions
{
    /// <summary>
    /// 批量操作选项
    /// </summary>
    public class EntityBulkOperation<T> : Z.BulkOperations.BulkOperation where T : class
    {
        /// <summary>执行操作所用的上下文</summary>
        public Func<System.Data.Entity.DbContext, System.Data.Entity.DbContext> ContextFactory { get; set; }
        /// <summary>用于匹配的列</summary>
        public Expression<Func<T, object>> ColumnPrimaryKeyExpression { get; set; }
        /// <summary>要写入的列</summary>
        public Expression<Func<T, object>> ColumnInputExpression { get; set; }
    }
}

namespace Z.BulkOperations
{
    /// <summary>
    /// 批量操作的通用选项
    /// </summary>
    public class BulkOperation
    {
        /// <summary>是否把生成的主键值写回传入的实体</summary>
        public bool AutoMapOutputDirection { get; set; } = true;
        /// <summary>每批条数</summary>
        public int BatchSize { get; set; }
        /// <summary>仅插入不存在的行（合并时不匹配的行总会插入）</summary>
        public bool InsertIfNotExists { get; set; }
    }
}

namespace System.Data.Entity
{
    /// <summary>
    /// DbContext 批量扩展
    /// </summary>
    public static class ZDbContextBulkExtensions
    {
        /// <summary>
        /// 批量合并：主键列匹配的行更新输入列，其余插入
        /// </summary>
        public static void BulkMerge<T>(this DbContext context, IEnumerable<T> entities, Action<EntityBulkOperation<T>> options) where T : class
        {
            var op = new EntityBulkOperation<T>();
            options?.Invoke(op);
            var db = op.ContextFactory?.Invoke(context) ?? context;
            var list = entities.ToList();
            // Columns dereferences both expressions, so leaving ColumnPrimaryKeyExpression or
            // ColumnInputExpression unset throws NullReferenceException here, where
            // Z.EntityFramework.Extensions falls back to the entity key and all columns.
            var keys = Columns(op.ColumnPrimaryKeyExpression);
            var inputs = Columns(op.ColumnInputExpression);
            int size = op.BatchSize > 0 ? op.BatchSize : Math.Max(list.Count, 1);
            for (int i = 0; i < list.Count; i += size)
            {
                var batch = list.Skip(i).Take(size).ToList();
                //按第一主键列 IN 取出候选行，再按全部主键列匹配
                var first = keys[0];
                var values = Array.CreateInstance(first.PropertyType, batch.Count);
                for (int j = 0; j < batch.Count; j++) values.SetValue(first.GetValue(batch[j]), j);
                var row = Expression.Parameter(typeof(T), "m");
                var where = Expression.Lambda<Func<T, bool>>(Expression.Call(typeof(Enumerable), "Contains", new[] { first.PropertyType }, Expression.Constant(values), Expression.Property(row, first)), row);
                var found = db.Set<T>().Where(where).ToList().GroupBy(m => KeyOf(keys, m), StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First(), StringComparer.OrdinalIgnoreCase);
                var added = new List<KeyValuePair<T, T>>();
                foreach (var item in batch)
                {
                    if (found.TryGetValue(KeyOf(keys, item), out var target))
                    {
                        foreach (var p in inputs) db.Entry(target).Property(p.Name).CurrentValue = p.GetValue(item);
                        continue;
                    }
                    var copy = db.Set<T>().Create();
                    CopyScalars(item, copy);
                    db.Set<T>().Add(copy);
                    added.Add(new KeyValuePair<T, T>(item, copy));
                }
                // Each batch is loaded, tracked and saved through the change tracker with
                // SaveChanges, and new rows take every scalar property rather than only the input
                // columns; the library writes bulk SQL without tracking.
                db.SaveChanges();
                if (op.AutoMapOutputDirection) added.ForEach(pair => CopyScalars(pair.Value, pair.Key));
            }
        }

        //表达式 c => new { c.A, c.B } 或 c => c.A 中的属性
        private static List<PropertyInfo> Columns<T>(Expression<Func<T, object>> expression)
        {
            var body = expression.Body is UnaryExpression u ? u.Operand : expression.Body;
            var members = body is NewExpression n ? n.Arguments : (IEnumerable<Expression>)new[] { body };
            return members.Select(m => (PropertyInfo)((MemberExpression)(m is UnaryExpression c ? c.Operand : m)).Member).ToList();
        }

        //复制值类型和字符串属性（不带导航属性，免得把关联对象一并插入）
        private static void CopyScalars<T>(T from, T to)
        {
            foreach (var p in typeof(T).GetProperties().Where(p => p.CanRead && p.CanWrite && (p.PropertyType.IsValueType || p.PropertyType == typeof(string))))
                p.SetValue(to, p.GetValue(from));
        }

        private static string KeyOf<T>(List<PropertyInfo> keys, T model)
        {
            return string.Join("\u0001", keys.Select(k => Convert.ToString(k.GetValue(model), CultureInfo.InvariantCulture)));
        }
    }
}
