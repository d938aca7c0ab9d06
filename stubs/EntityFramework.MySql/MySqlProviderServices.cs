// 替代品：MySQL/MariaDB 的 EF6 提供程序（MySql.Data.EntityFramework 等包在此不可得）。
// 借 EF 自带的 SqlProviderServices（标记 "2012"）生成命令的 SQL，改写成 MariaDB 语法后经 MySqlConnector 执行。
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.SqlServer;
using System.Text;
using System.Text.RegularExpressions;
using MySqlConnector;

namespace EntityFramework.MySql
{
    /// <summary>
    /// MariaDB 提供程序服务
    /// </summary>
    public sealed class MySqlProviderServices : DbProviderServices
    {
        public static readonly MySqlProviderServices Instance = new MySqlProviderServices();
        private const string Token = "2012";
        private static DbProviderServices Sql => SqlProviderServices.Instance;

        protected override string GetDbProviderManifestToken(DbConnection connection) => Token;

        /// <summary>
        /// The manifest is always SQL Server's for token "2012", and the connection is never
        /// inspected, so EF sees SQL Server store types rather than the MySQL types a MySQL
        /// provider's own manifest gives.
        /// </summary>
        protected override DbProviderManifest GetDbProviderManifest(string manifestToken) => Sql.GetProviderManifest(Token);

        protected override DbCommandDefinition CreateDbCommandDefinition(DbProviderManifest providerManifest, DbCommandTree commandTree)
        {
            // SQL is generated for SQL Server and rewritten only by Rules and by the TOP and
            // CHARINDEX passes in Rewrite; any other SQL Server syntax goes through unchanged,
            // whereas a MySQL provider generates MySQL SQL itself.
            var source = Sql.CreateCommandDefinition(providerManifest, commandTree).CreateCommand();
            var command = new MySqlCommand(Rewrite(source.CommandText));
            foreach (DbParameter p in source.Parameters)
            {
                //参数名不带@，EF 按原名设置参数值
                command.Parameters.Add(new MySqlParameter { ParameterName = p.ParameterName.TrimStart('@'), DbType = p.DbType, Direction = p.Direction, IsNullable = p.IsNullable, Value = p.Value });
            }
            return new Definition(command);
        }

        private sealed class Definition : DbCommandDefinition
        {
            private readonly MySqlCommand _prototype;
            public Definition(MySqlCommand prototype) { _prototype = prototype; }
            public override DbCommand CreateCommand() => _prototype.Clone();
        }

        private static readonly (Regex, string)[] Rules =
        {
            (new Regex(@"\bAS (bigint|int|smallint|tinyint|bit)\)", RegexOptions.IgnoreCase), "AS signed)"),
            (new Regex(@"\bAS n?varchar\(max\)\)", RegexOptions.IgnoreCase), "AS char)"),
            (new Regex(@"\bAS n?varchar\((\d+)\)\)", RegexOptions.IgnoreCase), "AS char($1))"),
            (new Regex(@"\bAS datetime2\)", RegexOptions.IgnoreCase), "AS datetime)"),
            (new Regex(@"\bCOUNT_BIG\(", RegexOptions.IgnoreCase), "COUNT("),
            (new Regex(@"\bSysDateTime\(\)", RegexOptions.IgnoreCase), "NOW()"),
            (new Regex(@"^DELETE (?!FROM )", RegexOptions.IgnoreCase), "DELETE FROM "),
            (new Regex(@"\s+SELECT (.*\s+FROM .*\s+)WHERE @@ROWCOUNT > 0 AND (.*) = scope_identity\(\)"), ";\nSELECT $1WHERE ROW_COUNT() > 0 AND $2 = LAST_INSERT_ID()"),
        };
        private static readonly Regex Top = new Regex(@"SELECT (DISTINCT )?TOP \(([^)]+)\) ");

        /// <summary>
        /// SQL Server 语法改写为 MariaDB 语法
        /// </summary>
        public static string Rewrite(string sql)
        {
            //字符串外的 [x] 改为 `x`
            var sb = new StringBuilder(sql.Length);
            bool inString = false;
            foreach (char c in sql)
            {
                if (c == '\'') inString = !inString;
                sb.Append(!inString && (c == '[' || c == ']') ? '`' : c);
            }
            sql = sb.ToString().Replace("`dbo`.", "");
            foreach (var (regex, replacement) in Rules) sql = regex.Replace(sql, replacement);
            //SELECT TOP (n) ... 改为 SELECT ... LIMIT n（放在该层查询末尾）
            for (var m = Top.Match(sql); m.Success; m = Top.Match(sql))
            {
                int start = m.Index + m.Length, i = start, depth = 0;
                inString = false;
                for (; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') inString = !inString;
                    else if (!inString && c == '(') depth++;
                    else if (!inString && c == ')' && depth-- == 0) break;
                }
                sql = sql.Substring(0, m.Index) + "SELECT " + m.Groups[1].Value + sql.Substring(start, i - start) + " LIMIT " + m.Groups[2].Value + sql.Substring(i);
            }
            //CHARINDEX(a + b, s) 改为 LOCATE(CONCAT(a, b), s)（Contains 的参数为拼接的字符串时；MariaDB 的 + 是数值加法）
            for (int at = sql.IndexOf("CHARINDEX("); at > -1; at = sql.IndexOf("CHARINDEX(", at))
            {
                var parts = new System.Collections.Generic.List<string>();
                int start = at + "CHARINDEX(".Length, i = start, depth = 0;
                inString = false;
                for (; i < sql.Length; i++)
                {
                    char c = sql[i];
                    if (c == '\'') inString = !inString;
                    else if (!inString && c == '(') depth++;
                    else if (!inString && c == ')') depth--;
                    else if (!inString && depth == 0 && (c == ',' || c == '+'))
                    {
                        parts.Add(sql.Substring(start, i - start).Trim());
                        start = i + 1;
                        if (c == ',') break;
                    }
                }
                sql = sql.Substring(0, at) + "LOCATE(" + (parts.Count > 1 ? "CONCAT(" + string.Join(", ", parts) + ")" : parts[0]) + "," + sql.Substring(i + 1);
            }
            return sql;
        }
    }
}
