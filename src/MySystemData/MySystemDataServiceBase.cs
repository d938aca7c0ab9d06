/*
 * Supplies the base every entity data service derives from. The non-generic class holds the
 * column-type markers, the Unicode flag and the abstract ModelCreating hook that each service
 * fills in to map its table. The generic class hides the context properties with typed ones and
 * wraps the read queries: paged lists, count-limited lists and counts, each with a single-key or
 * multi-key ordering. Every access to WriteContext or ReadContext constructs a new context, so no
 * context or change tracking is shared between calls, and both properties construct the same
 * context type.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 查询前的预处理（如 Include 关联表）
    /// </summary>
    public delegate IQueryable<T> PreOperation<T>(IQueryable<T> list);

    /// <summary>
    /// 数据帮助基类
    /// </summary>
    public abstract class MyDataHelperAbstract
    {
        /// <summary>
        /// 字符串列是否使用 Unicode
        /// </summary>
        public static bool IsUnicode => true;
    }

    /// <summary>
    /// 数据服务基类
    /// </summary>
    public abstract class MySystemDataServiceBase
    {
        /// <summary>
        /// 写库上下文（每次取得新的上下文，操作后即释放）
        /// </summary>
        public static MySystemDataContext WriteContext => new MySystemDataContext();

        /// <summary>
        /// 读库上下文
        /// </summary>
        public static MySystemDataContext ReadContext => new MySystemDataContext();

        /// <summary>
        /// 定长文本列（varchar(HasMaxLength)，默认 ''）
        /// </summary>
        public static string ColumnType_LimitText => "varchar";

        /// <summary>
        /// 长文本列（longtext）
        /// </summary>
        public static string ColumnType_LongText => "longtext";

        /// <summary>
        /// 时间列（datetime，默认当前时间）
        /// </summary>
        public static string ColumnType_DateTime => "datetime";

        /// <summary>
        /// 字符串列是否使用 Unicode
        /// </summary>
        public static bool IsUnicode => MyDataHelperAbstract.IsUnicode;

        /// <summary>
        /// 配置数据表
        /// </summary>
        public abstract void ModelCreating(DbModelBuilder builder);
    }

    /// <summary>
    /// 实体数据服务基类
    /// </summary>
    public abstract class MySystemDataServiceBase<T> : MySystemDataServiceBase where T : class
    {
        /// <summary>
        /// 写库上下文
        /// </summary>
        public static new MySystemDataContext<T> WriteContext => new MySystemDataContext<T>();

        /// <summary>
        /// 读库上下文
        /// </summary>
        public static new MySystemDataContext<T> ReadContext => new MySystemDataContext<T>();

        /// <summary>
        /// 分页查询
        /// </summary>
        public static IList<T> GetAllList(int pageSize, int pageIndex, out long doCount, Expression<Func<T, object>> keySelector = null, bool isDesc = false, Expression<Func<T, bool>> linqWhere = null)
        {
            // doCount is filled by GetDataPageEntity and passed straight back out; keySelector and
            // linqWhere may both stay null.
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, keySelector, isDesc, linqWhere);
        }

        /// <summary>
        /// 分页查询，多字段排序（值为 true 时倒序）
        /// </summary>
        public static IList<T> GetAllList(int pageSize, int pageIndex, out long doCount, Dictionary<Expression<Func<T, object>>, bool> linqOrder, Expression<Func<T, bool>> linqWhere = null)
        {
            // The dictionary carries one entry per sort key with its direction; the order in which
            // keys are applied is decided by GetDataPageEntity.
            return ReadContext.GetDataPageEntity(pageSize, pageIndex, out doCount, linqOrder, linqWhere);
        }

        /// <summary>
        /// 获取指定数量的数据（count 为 0 时取全部）
        /// </summary>
        public static IList<T> GetAllList(int count = 0, Expression<Func<T, bool>> linqWhere = null, Expression<Func<T, object>> keySelector = null, bool isDesc = false)
        {
            // The third argument to GetDataEntity is always null from this class, so no query
            // preprocessing is applied through these wrappers.
            return ReadContext.GetDataEntity(count, linqWhere, null, keySelector, isDesc);
        }

        /// <summary>
        /// 获取指定数量的数据，多字段排序
        /// </summary>
        public static IList<T> GetAllList(int count, Expression<Func<T, bool>> linqWhere, Dictionary<Expression<Func<T, object>>, bool> linqOrder)
        {
            // Unlike the single-key overload, none of these parameters has a default, so count,
            // filter and ordering must all be given.
            return ReadContext.GetDataEntity(count, linqWhere, null, linqOrder);
        }

        /// <summary>
        /// 计算符合条件的数量
        /// </summary>
        public static long GetCount(Expression<Func<T, bool>> linqWhere = null)
        {
            // A null linqWhere is passed through unchanged to CountEntity.
            return ReadContext.CountEntity(linqWhere);
        }
    }
}
