using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.Annotations;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using EntityFramework.MySql;

namespace Lanravia.MySystemData
{
    /// <summary>
    /// 数据层初始化：连接字符串、由全部数据服务生成的 EF 模型、建表及列配置
    /// </summary>
    public static class MySystemDataServiceInit
    {
        private const string DefaultValueAnnotation = "DefaultValue";
        private const string ColumnTypeAnnotation = "ColumnType";
        private static readonly Lazy<DbModel> model = new Lazy<DbModel>(BuildModel);
        private static readonly Lazy<DbCompiledModel> compiledModel = new Lazy<DbCompiledModel>(() => model.Value.Compile());

        static MySystemDataServiceInit()
        {
            DbConfiguration.SetConfiguration(new MySqlDbConfiguration());
        }

        //上下文不做数据库初始化（不迁移，表由 CreateTables 创建）
        internal static void NoInitializer<TContext>() where TContext : DbContext
        {
            Database.SetInitializer<TContext>(null);
        }

        /// <summary>
        /// 数据库连接字符串（配置文件 connectionStrings 中名为 Lanravia 的项），首次使用时读取一次；
        /// 在网站以外的进程（测试）中，Mono 的 System.Web 初始化后换掉配置系统，读不到时改从该进程的配置文件读取
        /// </summary>
        public static string ConnectionString { get; } = ConfigurationManager.ConnectionStrings["Lanravia"]?.ConnectionString
            ?? ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).ConnectionStrings.ConnectionStrings["Lanravia"]?.ConnectionString;

        /// <summary>
        /// 编译后的 EF 模型
        /// </summary>
        internal static DbCompiledModel Model => compiledModel.Value;

        //找出本程序集中全部 MySystemDataServiceBase<T> 子类，由它们的 ModelCreating 生成一个模型
        private static DbModel BuildModel()
        {
            var builder = new DbModelBuilder();
            Type[] types;
            try { types = typeof(MySystemDataServiceInit).Assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
            foreach (var type in types.Where(t => !t.IsAbstract && !t.ContainsGenericParameters && typeof(MySystemDataServiceBase).IsAssignableFrom(t)).OrderBy(t => t.FullName))
            {
                ((MySystemDataServiceBase)Activator.CreateInstance(type)).ModelCreating(builder);
            }
            return builder.Build(new DbProviderInfo(MySqlDbConfiguration.ProviderName, "2012"));
        }

        /// <summary>
        /// 创建模型中全部缺少的数据表（启动时调用）
        /// </summary>
        public static void CreateTables()
        {
            var store = model.Value.StoreModel;
            var tables = store.Container.EntitySets.ToDictionary(s => s.ElementType, s => s.Table ?? s.Name);
            var sql = new StringBuilder("SET FOREIGN_KEY_CHECKS=0;\n");
            foreach (var set in store.Container.EntitySets)
            {
                var entity = set.ElementType;
                var lines = entity.Properties.Select(p => "`" + p.Name + "` " + ColumnType(p) + (p.Nullable ? " NULL" : " NOT NULL") + (p.IsStoreGeneratedIdentity ? " AUTO_INCREMENT" : DefaultOf(p))).ToList();
                lines.Add("PRIMARY KEY (" + Names(entity.KeyProperties) + ")");
                //索引（HasIndex）
                var indexes = entity.Properties.SelectMany(p => p.MetadataProperties.Select(m => m.Value).OfType<IndexAnnotation>().SelectMany(a => a.Indexes).Select(i => new { p, i }));
                foreach (var index in indexes.GroupBy(x => x.i.Name ?? "IX_" + x.p.Name))
                {
                    var columns = index.OrderBy(x => x.i.Order).Select(x => "`" + x.p.Name + "`" + (ColumnType(x.p) == "longtext" ? "(191)" : ""));
                    lines.Add((index.Any(x => x.i.IsUnique) ? "UNIQUE KEY `" : "KEY `") + index.Key + "` (" + string.Join(", ", columns) + ")");
                }
                //外键（WillCascadeOnDelete 时级联删除）
                foreach (var fk in store.AssociationTypes.Where(a => a.Constraint != null && a.Constraint.ToRole.GetEntityType() == entity))
                {
                    var c = fk.Constraint;
                    string name = ("FK_" + fk.Name).Length > 64 ? ("FK_" + fk.Name).Substring(0, 64) : "FK_" + fk.Name;
                    lines.Add("CONSTRAINT `" + name + "` FOREIGN KEY (" + Names(c.ToProperties) + ") REFERENCES `" + tables[c.FromRole.GetEntityType()] + "` (" + Names(c.FromProperties) + ")"
                        + (c.FromRole.DeleteBehavior == OperationAction.Cascade ? " ON DELETE CASCADE" : ""));
                }
                sql.Append("CREATE TABLE IF NOT EXISTS `" + tables[entity] + "` (\n  " + string.Join(",\n  ", lines) + "\n) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;\n");
            }
            sql.Append("SET FOREIGN_KEY_CHECKS=1;");
            using (var context = new MySystemDataContext())
            {
                context.Database.ExecuteSqlCommand(TransactionalBehavior.DoNotEnsureTransaction, sql.ToString());
            }
        }

        private static string Names(IEnumerable<EdmProperty> properties)
        {
            return string.Join(", ", properties.Select(p => "`" + p.Name + "`"));
        }

        private static string Annotation(EdmProperty property, string name)
        {
            return property.MetadataProperties.FirstOrDefault(m => m.Name.EndsWith(":" + name))?.Value as string;
        }

        //由模型中的存储类型得出 MariaDB 列类型
        private static string ColumnType(EdmProperty p)
        {
            var annotated = Annotation(p, ColumnTypeAnnotation);
            if (annotated != null) return annotated;
            switch (p.TypeName)
            {
                case "nvarchar": case "varchar": case "nchar": case "char": return "varchar(" + p.MaxLength + ")";
                case "nvarchar(max)": case "varchar(max)": case "ntext": case "text": return "longtext";
                case "bit": return "tinyint(1)";
                case "tinyint": return "tinyint unsigned";
                case "datetime2": case "smalldatetime": return "datetime";
                case "decimal": case "numeric": return "decimal(" + p.Precision + "," + p.Scale + ")";
                case "float": return "double";
                case "real": return "float";
                default: return p.TypeName;
            }
        }

        private static string DefaultOf(EdmProperty p)
        {
            var value = Annotation(p, DefaultValueAnnotation);
            return value == null ? "" : " DEFAULT " + value;
        }

        #region 列配置

        /// <summary>
        /// 字符串列设置是否 Unicode（其他类型的列不受影响）
        /// </summary>
        public static TP IsUnicode<TP>(TP property, bool isUnicode) where TP : PrimitivePropertyConfiguration
        {
            (property as StringPropertyConfiguration)?.IsUnicode(isUnicode);
            return property;
        }

        /// <summary>
        /// 列默认值：ColumnType_LimitText 为 ''，ColumnType_LongText 无默认值，ColumnType_DateTime 为当前时间，其余为值本身
        /// </summary>
        public static TP HasDefaultValue<TP>(TP property, object defaultValue) where TP : PrimitivePropertyConfiguration
        {
            string sql;
            if (Equals(defaultValue, MySystemDataServiceBase.ColumnType_LimitText)) sql = "''";
            else if (Equals(defaultValue, MySystemDataServiceBase.ColumnType_LongText)) sql = null;
            else if (Equals(defaultValue, MySystemDataServiceBase.ColumnType_DateTime)) sql = "CURRENT_TIMESTAMP";
            else if (defaultValue is bool b) sql = b ? "1" : "0";
            else if (defaultValue is System.Enum) sql = Convert.ToInt64(defaultValue).ToString(CultureInfo.InvariantCulture);
            else if (defaultValue is string s) sql = "'" + s.Replace("'", "''") + "'";
            else sql = Convert.ToString(defaultValue, CultureInfo.InvariantCulture);
            if (sql != null) property.HasColumnAnnotation(DefaultValueAnnotation, sql);
            return property;
        }

        /// <summary>
        /// 枚举列按 int 存储
        /// </summary>
        public static TP HasEnumColumnType<TP>(TP property) where TP : PrimitivePropertyConfiguration
        {
            property.HasColumnAnnotation(ColumnTypeAnnotation, "int");
            return property;
        }

        #endregion
    }

    /// <summary>
    /// 列配置扩展方法
    /// </summary>
    public static class MySystemDataConfigurationExtensions
    {
        /// <summary>
        /// 字符串列设置是否 Unicode（其他类型的列不受影响）
        /// </summary>
        public static TP IsUnicode<TP>(this TP property, bool isUnicode) where TP : PrimitivePropertyConfiguration
        {
            return MySystemDataServiceInit.IsUnicode(property, isUnicode);
        }

        /// <summary>
        /// 列默认值
        /// </summary>
        public static TP HasDefaultValue<TP>(this TP property, object defaultValue) where TP : PrimitivePropertyConfiguration
        {
            return MySystemDataServiceInit.HasDefaultValue(property, defaultValue);
        }

        /// <summary>
        /// 枚举列按 int 存储
        /// </summary>
        public static TP HasEnumColumnType<TP>(this TP property) where TP : PrimitivePropertyConfiguration
        {
            return MySystemDataServiceInit.HasEnumColumnType(property);
        }
    }
}
