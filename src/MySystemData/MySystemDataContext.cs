/*
 * Wraps an Entity Framework 6 context over MySQL, in which every public operation runs through Run
 * and then disposes the context, so each instance serves exactly one call. Queries run without
 * tracking. When no preOperation is given, single-valued navigations are included automatically
 * because lazy loading is off. Ordering is built dynamically and falls back to the primary key.
 * Inserts detach navigations, updates find each row and copy its values, and deletes load the
 * matching rows and remove them. The generic subclass fixes the entity type.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Linq.Expressions;
using MySqlConnector;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据上下文：每个实例只做一次操作，操作完成后自行释放
    /// </summary>
    public class MySystemDataContext : DbContext
    {
        static MySystemDataContext() { MySystemDataServiceInit.NoInitializer<MySystemDataContext>(); }

        /// <summary>
        /// The final true argument makes the context own the MySqlConnection and dispose it along
        /// with itself.
        /// </summary>
        public MySystemDataContext() : base(new MySqlConnection(MySystemDataServiceInit.ConnectionString), MySystemDataServiceInit.Model, true)
        {
            // With lazy loading and proxies off, navigations are filled only through Include,
            // which is what Query does.
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }

        #region 写入

        /// <summary>
        /// 插入一条记录（主键回写到 model）
        /// </summary>
        public bool InsertEntity<T>(T model) where T : class
        {
            return InsertListEntity<T>(new[] { model });
        }

        /// <summary>
        /// 插入多条记录（主键回写）；只插入记录本身，关联对象视为已存在
        /// </summary>
        public bool InsertListEntity<T>(IList<T> list) where T : class
        {
            return Run(() =>
            {
                // The navigation properties are nulled before AddRange so that related objects are
                // not inserted as new rows. The finally block puts them back, even when saving
                // fails.
                var navigations = EntityType<T>().NavigationProperties.Select(n => typeof(T).GetProperty(n.Name)).ToList();
                var related = list.Select(m => navigations.Select(p => p.GetValue(m)).ToList()).ToList();
                foreach (var model in list) navigations.ForEach(p => p.SetValue(model, null));
                try
                {
                    Set<T>().AddRange(list);
                    // True when the saved row count reaches the number of items; the generated
                    // keys are written back to the models by SaveChanges.
                    return SaveChanges() >= list.Count;
                }
                finally
                {
                    for (int i = 0; i < list.Count; i++) for (int j = 0; j < navigations.Count; j++) navigations[j].SetValue(list[i], related[i][j]);
                }
            });
        }

        /// <summary>
        /// 按主键更新一条记录的全部字段
        /// </summary>
        public bool UpdateEntity<T>(T model) where T : class
        {
            return UpdateListEntity<T>(new[] { model });
        }

        /// <summary>
        /// 按主键更新多条记录，有记录不存在时返回 false
        /// </summary>
        public bool UpdateListEntity<T>(IList<T> list) where T : class
        {
            return Run(() =>
            {
                var keys = EntityType<T>().KeyMembers.Select(k => typeof(T).GetProperty(k.Name)).ToList();
                foreach (var model in list)
                {
                    // Find takes the key values in the order of the key members, so composite keys
                    // work as well.
                    var row = Set<T>().Find(keys.Select(k => k.GetValue(model)).ToArray());
                    // Returning before SaveChanges means that if any row is missing, none of the
                    // changes is saved; Run then disposes the context and discards them.
                    if (row == null) return false;
                    // SetValues copies the scalar properties only; navigation properties on the
                    // model are ignored.
                    Entry(row).CurrentValues.SetValues(model);
                }
                SaveChanges();
                return true;
            });
        }

        /// <summary>
        /// 删除符合条件的记录
        /// </summary>
        public bool DeleteEntity<T>(Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation = null) where T : class
        {
            return Run(() =>
            {
                IQueryable<T> query = Set<T>();
                // preOperation is applied before the filter. The matching rows are loaded into
                // memory and deleted one by one by SaveChanges.
                Set<T>().RemoveRange((preOperation != null ? preOperation(query) : query).Where(linqWhere).ToList());
                SaveChanges();
                return true;
            });
        }

        /// <summary>
        /// 执行 SQL 语句，返回影响行数
        /// </summary>
        public int ExecuteSqlCommand(string sql, params object[] parameters)
        {
            // A null parameters array is replaced with an empty one before the SQL command runs.
            return Run(() => Database.ExecuteSqlCommand(sql, parameters ?? new object[0]));
        }

        #endregion

        #region 查询

        /// <summary>
        /// 计算符合条件的数量
        /// </summary>
        public long CountEntity<T>(Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation = null) where T : class
        {
            // Counting passes include as false, so no joins are added.
            return Run(() => Query(linqWhere, preOperation, false).LongCount());
        }

        /// <summary>
        /// 分页查询（pageIndex 从 1 开始）
        /// </summary>
        public IList<T> GetDataPageEntity<T>(int pageSize, int pageIndex, out long doCount, Expression<Func<T, object>> keySelector, bool isDesc, Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation = null) where T : class
        {
            return GetDataPageEntity(pageSize, pageIndex, out doCount, OrderOf(keySelector, isDesc), linqWhere, preOperation);
        }

        /// <summary>
        /// 分页查询，多字段排序（值为 true 时倒序）
        /// </summary>
        public IList<T> GetDataPageEntity<T>(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<T, object>>, bool> linqOrder, Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation = null) where T : class
        {
            long count = 0;
            // out parameters cannot be used inside a lambda, so the count goes through a local
            // variable and is assigned after Run.
            var list = Run(() =>
            {
                count = Query(linqWhere, preOperation, false).LongCount();
                // A pageIndex of zero or less is treated as page 1. For example, pageSize 20 and
                // pageIndex 3 skip 40 rows and take 20.
                return Order(Query(linqWhere, preOperation, true), linqOrder).Skip((Math.Max(pageIndex, 1) - 1) * pageSize).Take(pageSize).ToList();
            });
            doCount = count;
            return list;
        }

        /// <summary>
        /// 获取指定数量的数据（count 为 0 时取全部）
        /// </summary>
        public IList<T> GetDataEntity<T>(int count, Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation, Expression<Func<T, object>> keySelector, bool isDesc) where T : class
        {
            return GetSkipDataEntity(0, count, linqWhere, preOperation, OrderOf(keySelector, isDesc));
        }

        /// <summary>
        /// 获取指定数量的数据
        /// </summary>
        public IList<T> GetDataEntity<T>(int count, Expression<Func<T, bool>> linqWhere, Expression<Func<T, object>> keySelector, bool isDesc) where T : class
        {
            return GetDataEntity(count, linqWhere, null, keySelector, isDesc);
        }

        /// <summary>
        /// 获取指定数量的数据，多字段排序
        /// </summary>
        public IList<T> GetDataEntity<T>(int count, Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation, Dictionary<Expression<Func<T, object>>, bool> linqOrder) where T : class
        {
            return GetSkipDataEntity(0, count, linqWhere, preOperation, linqOrder);
        }

        /// <summary>
        /// 跳过 skipCount 条后取 count 条（count 为 0 时取全部）
        /// </summary>
        public IList<T> GetSkipDataEntity<T>(int skipCount, int count, Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation, Dictionary<Expression<Func<T, object>>, bool> linqOrder) where T : class
        {
            return Run(() =>
            {
                var query = Order(Query(linqWhere, preOperation, true), linqOrder);
                // A skipCount of zero or less skips nothing, and a count of zero or less takes
                // every remaining row.
                if (skipCount > 0) query = query.Skip(skipCount);
                if (count > 0) query = query.Take(count);
                return query.ToList();
            });
        }

        /// <summary>
        /// 按 groupBy 分组，返回分组键（可排序的键按 isDesc 排序）
        /// </summary>
        public IList<TS> GetGroupEntity<T, TS>(Expression<Func<T, TS>> groupBy, Expression<Func<T, bool>> linqWhere, bool isDesc) where T : class
        {
            return Run(() =>
            {
                var query = Query(linqWhere, null, false).GroupBy(groupBy).Select(g => g.Key);
                // Only key types that implement IComparable are sorted; any other key type keeps
                // the order the database returns.
                if (typeof(IComparable).IsAssignableFrom(typeof(TS))) query = isDesc ? query.OrderByDescending(k => k) : query.OrderBy(k => k);
                return query.ToList();
            });
        }

        /// <summary>
        /// 分组后按 resultSelector 生成结果，再按 linqOrder 排序取 count 条（count 为 0 时取全部）
        /// </summary>
        public IList<TResult> GetGroupByList<T, TKey, TResult>(int count, Expression<Func<T, bool>> linqWhere, Expression<Func<T, TKey>> keySelector, Expression<Func<TKey, IEnumerable<T>, TResult>> resultSelector, Func<TResult, object> linqOrder, bool isDesc = false) where T : class where TResult : class
        {
            return Run(() =>
            {
                // The grouping runs in the database; linqOrder is a compiled Func, so sorting and
                // Take run in memory after ToList.
                IEnumerable<TResult> list = Query(linqWhere, null, false).GroupBy(keySelector, resultSelector).ToList();
                if (linqOrder != null) list = isDesc ? list.OrderByDescending(linqOrder) : list.OrderBy(linqOrder);
                return (count > 0 ? list.Take(count) : list).ToList();
            });
        }

        #endregion

        //执行一次操作后释放上下文
        private TR Run<TR>(Func<TR> action)
        {
            // Disposes this context as soon as the action returns, even if the action throws.
            using (this) return action();
        }

        private EntityType EntityType<T>() where T : class
        {
            // Reads the EDM entity type, whose key and navigation metadata drive inserts, updates,
            // includes and default ordering.
            return ((IObjectContextAdapter)this).ObjectContext.CreateObjectSet<T>().EntitySet.ElementType;
        }

        //条件 + 预处理；未给预处理时载入全部单个关联对象（代替已关闭的延迟加载）
        private IQueryable<T> Query<T>(Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation, bool include) where T : class
        {
            // No tracking, because the results are only read and the context is disposed right
            // after the query.
            IQueryable<T> query = Set<T>().AsNoTracking();
            if (preOperation != null) query = preOperation(query);
            else if (include)
            {
                // Includes only reference navigations, never collections, which keeps the joins
                // from multiplying rows.
                foreach (var nav in EntityType<T>().NavigationProperties.Where(n => n.ToEndMember.RelationshipMultiplicity != RelationshipMultiplicity.Many))
                    query = query.Include(nav.Name);
            }
            return linqWhere == null ? query : query.Where(linqWhere);
        }

        private static Dictionary<Expression<Func<T, object>>, bool> OrderOf<T>(Expression<Func<T, object>> keySelector, bool isDesc)
        {
            // A null selector yields null, so Order falls back to sorting by primary key.
            return keySelector == null ? null : new Dictionary<Expression<Func<T, object>>, bool> { { keySelector, isDesc } };
        }

        //排序；去掉 object 装箱转换，未给排序时按主键
        private IQueryable<T> Order<T>(IQueryable<T> query, Dictionary<Expression<Func<T, object>>, bool> linqOrder) where T : class
        {
            var orders = linqOrder != null && linqOrder.Count > 0
                ? linqOrder.Select(o => (Expression.Lambda(o.Key.Body is UnaryExpression u && u.NodeType == ExpressionType.Convert ? u.Operand : o.Key.Body, o.Key.Parameters), o.Value))
                : EntityType<T>().KeyMembers.Select(k => { var m = Expression.Parameter(typeof(T), "m"); return (Expression.Lambda(Expression.Property(m, k.Name), m), false); });
            bool first = true;
            foreach (var (key, desc) in orders.ToList())
            {
                string method = (first ? "OrderBy" : "ThenBy") + (desc ? "Descending" : "");
                // The first key builds OrderBy or OrderByDescending and later keys build ThenBy or
                // ThenByDescending, with the key's actual return type as the second generic
                // argument.
                query = query.Provider.CreateQuery<T>(Expression.Call(typeof(Queryable), method, new[] { typeof(T), key.ReturnType }, query.Expression, Expression.Quote(key)));
                first = false;
            }
            return query;
        }
    }

    /// <summary>
    /// 绑定实体类型的数据上下文（可用未标类型的 lambda 删除）
    /// </summary>
    public class MySystemDataContext<T> : MySystemDataContext where T : class
    {
        /// <summary>
        /// A static constructor runs once for each closed generic type, so every entity type gets
        /// this call for its own context type.
        /// </summary>
        static MySystemDataContext() { MySystemDataServiceInit.NoInitializer<MySystemDataContext<T>>(); }

        /// <summary>
        /// 删除符合条件的记录
        /// </summary>
        public bool DeleteEntity(Expression<Func<T, bool>> linqWhere, PreOperation<T> preOperation = null)
        {
            return DeleteEntity<T>(linqWhere, preOperation);
        }
    }
}
