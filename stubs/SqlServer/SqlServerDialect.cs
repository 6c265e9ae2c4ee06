// Stand-in for SQL Server: what of its dialect SQLite lacks, rewritten statement by statement, and
// the loading of the schema script (T-SQL batches separated by GO, stored procedures included).
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace GalraNo.Stubs.SqlServer
{
    internal static class SqlServerDialect
    {
        private const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.Singleline;

        /// <summary>
        /// One statement in SQLite's dialect.
        /// </summary>
        public static string Rewrite(string sql)
        {
            sql = Regex.Replace(sql, @"\bWITH\s*\(\s*NOLOCK\s*\)|\(\s*NOLOCK\s*\)", string.Empty, Options);
            sql = Regex.Replace(sql, @"\bdbo\.", string.Empty, Options);
            sql = Regex.Replace(sql, @"\bINFORMATION_SCHEMA\.(\w+)", "INFORMATION_SCHEMA_$1", Options);
            sql = Regex.Replace(sql, @"(?<![\w'])N'", "'", Options);
            sql = Regex.Replace(sql, @"\bISNULL\s*\(", "IFNULL(", Options);
            sql = Regex.Replace(sql, @"\bLEN\s*\(", "LENGTH(", Options);
            // An ODBC escape: { fn NOW() } is the server's time.
            sql = Regex.Replace(sql, @"\{\s*fn\s+NOW\s*\(\s*\)\s*\}", "GETDATE()", Options);
            // A + beside a text literal joins text.
            sql = Regex.Replace(sql, @"'\s*\+(?!\s*\d)|(?<!\d\s*)\+\s*'", m => m.Value.Replace("+", "||"), Options);
            // Functions whose first argument is a type or date part take it as text.
            sql = Regex.Replace(sql, @"\b(CONVERT|DATEADD|DATEDIFF|DATEPART)\s*\(\s*(\w+(?:\s*\(\s*\d+\s*\))?)\s*,", "$1('$2',", Options);
            // A TOP in a derived table ends that table with a LIMIT.
            Match inner;
            while ((inner = Regex.Match(sql, @"\(\s*SELECT\s+(?:DISTINCT\s+)?(TOP\s*(\d+)\s*)", Options)).Success)
            {
                int end = inner.Index + 1;
                for (int depth = 0; depth > 0 || sql[end] != ')'; end++)
                    depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                sql = sql.Substring(0, end) + " LIMIT " + inner.Groups[2].Value + sql.Substring(end);
                sql = sql.Remove(inner.Groups[1].Index, inner.Groups[1].Length);
            }
            Match top = Regex.Match(sql, @"^(\s*SELECT\s+(?:DISTINCT\s+)?)TOP\s*(?:\(\s*(\w+|@\w+)\s*\)|(\d+|@\w+))\s*", Options);
            if (top.Success)
                sql = top.Groups[1].Value + sql.Substring(top.Length) + " LIMIT " + (top.Groups[2].Success ? top.Groups[2].Value : top.Groups[3].Value);
            return sql;
        }

        /// <summary>
        /// Puts the body of each scalar function of the schema in place of its calls, with the
        /// call's arguments for the function's parameters.
        /// </summary>
        public static string ExpandFunctions(string sql, IDictionary<string, string[]> functions)
        {
            foreach (KeyValuePair<string, string[]> function in functions)
            {
                Match call;
                while ((call = Regex.Match(sql, @"(?:\bdbo\.)?\b" + function.Key + @"\s*\(", Options)).Success)
                {
                    int end = call.Index + call.Length;
                    for (int depth = 0; depth > 0 || sql[end] != ')'; end++)
                        depth += sql[end] == '(' ? 1 : sql[end] == ')' ? -1 : 0;
                    string[] arguments = Split(sql.Substring(call.Index + call.Length, end - call.Index - call.Length), ',').ToArray();
                    string[] parameters = function.Value[0].Split(new[] { ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    string body = function.Value[1];
                    for (int i = 0; i < parameters.Length; i++)
                        body = Regex.Replace(body, parameters[i] + @"\b", "(" + arguments[i].Trim() + ")", Options);
                    sql = sql.Substring(0, call.Index) + "(" + body + ")" + sql.Substring(end + 1);
                }
            }
            return sql;
        }

        /// <summary>
        /// Splits text at a separator that stands outside quotes, brackets and parentheses.
        /// </summary>
        public static List<string> Split(string text, char separator)
        {
            var parts = new List<string>();
            var current = new StringBuilder();
            int depth = 0;
            char quote = '\0';
            foreach (char c in text)
            {
                if (quote != '\0')
                {
                    if (c == quote)
                        quote = '\0';
                }
                else if (c == '\'' || c == '"')
                    quote = c;
                else if (c == '[')
                    quote = ']';
                else if (c == '(')
                    depth++;
                else if (c == ')')
                    depth--;
                else if (c == separator && depth == 0)
                {
                    parts.Add(current.ToString());
                    current.Clear();
                    continue;
                }
                current.Append(c);
            }
            parts.Add(current.ToString());
            return parts;
        }

        /// <summary>
        /// Runs the schema script on a new database: tables take SQL Server's case-insensitive
        /// text comparison, and each stored procedure is kept with its parameters for the commands
        /// that call it.
        /// </summary>
        public static void LoadSchema(SqliteConnection connection, string script)
        {
            using (SqliteTransaction transaction = connection.BeginTransaction())
            {
                Run(connection, "CREATE TABLE standin_procedures (name varchar(128) COLLATE NOCASE PRIMARY KEY, body text)");
                Run(connection, "CREATE TABLE standin_functions (name varchar(128) COLLATE NOCASE PRIMARY KEY, parameters text, body text)");
                Run(connection, "CREATE TABLE INFORMATION_SCHEMA_PARAMETERS (SPECIFIC_NAME varchar(128) COLLATE NOCASE, PARAMETER_NAME varchar(128) COLLATE NOCASE, ORDINAL_POSITION int, PARAMETER_MODE varchar(10), DATA_TYPE varchar(128), PARAMETER_DEFAULT text)");
                script = Regex.Replace(script, @"^\s*--.*$", string.Empty, RegexOptions.Multiline);
                foreach (string batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline))
                {
                    Match procedure = Regex.Match(batch, @"^\s*CREATE\s+PROC(?:EDURE)?\s+(?:dbo\.)?\[?(\w+)\]?(.*?)\bAS\b(.*)$", Options);
                    Match function = Regex.Match(batch, @"^\s*CREATE\s+FUNCTION\s+(?:dbo\.)?\[?(\w+)\]?\s*\((.*?)\)\s*RETURNS\s+.*?\bAS\s+BEGIN\s+RETURN\s*(.*?);?\s*END\s*$", Options);
                    if (function.Success)
                        Run(connection, "INSERT INTO standin_functions (name, parameters, body) VALUES (@name, @parameters, @body)",
                            "@name", function.Groups[1].Value, "@parameters", string.Join(",", Regex.Matches(function.Groups[2].Value, @"@\w+").Cast<Match>().Select(m => m.Value)),
                            "@body", function.Groups[3].Value);
                    else if (procedure.Success)
                        AddProcedure(connection, procedure.Groups[1].Value, procedure.Groups[2].Value, procedure.Groups[3].Value);
                    else if (batch.Trim().Length > 0)
                    {
                        string sql = Regex.Replace(batch, @"^(\s*\[?\w+\]?\s+(?:n?(?:var)?char\s*\(\s*\w+\s*\)|uniqueidentifier|n?text))", "$1 COLLATE NOCASE", RegexOptions.IgnoreCase | RegexOptions.Multiline);
                        foreach (string statement in Split(sql, ';'))
                        {
                            if (statement.Trim().Length > 0)
                                Run(connection, Rewrite(statement));
                        }
                    }
                }
                transaction.Commit();
            }
        }

        private static void AddProcedure(SqliteConnection connection, string name, string parameters, string body)
        {
            body = Regex.Replace(body.Trim(), @"^BEGIN\b(.*)\bEND$", "$1", Options);
            Run(connection, "INSERT INTO standin_procedures (name, body) VALUES (@name, @body)", "@name", name, "@body", body);
            int position = 0;
            parameters = Regex.Replace(parameters.Trim(), @"^\((.*)\)$", "$1", Options);
            foreach (string parameter in Split(parameters, ','))
            {
                Match match = Regex.Match(parameter, @"^\s*(@\w+)\s+(\w+(?:\s*\([^)]*\))?)\s*(?:=\s*(.*?))?\s*(OUT|OUTPUT)?\s*$", Options);
                if (!match.Success)
                    continue;
                Run(connection, "INSERT INTO INFORMATION_SCHEMA_PARAMETERS VALUES (@name, @parameter, @position, @mode, @type, @default)",
                    "@name", name, "@parameter", match.Groups[1].Value, "@position", ++position,
                    "@mode", match.Groups[4].Success ? "INOUT" : "IN", "@type", match.Groups[2].Value,
                    "@default", match.Groups[3].Success && match.Groups[3].Value.Length > 0 ? match.Groups[3].Value : null);
            }
        }

        /// <summary>
        /// SQL Server's catalog views that the code queries, over SQLite's own catalog.
        /// </summary>
        public static void CreateSystemViews(SqliteConnection connection)
        {
            Run(connection, "CREATE TEMP VIEW IF NOT EXISTS INFORMATION_SCHEMA_COLUMNS AS SELECT m.name COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.type AS DATA_TYPE, p.cid + 1 AS ORDINAL_POSITION FROM sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table', 'view')");
            Run(connection, "CREATE TEMP VIEW IF NOT EXISTS sysobjects AS SELECT name COLLATE NOCASE AS name, CASE type WHEN 'table' THEN 'U' WHEN 'view' THEN 'V' ELSE type END AS xtype FROM sqlite_master UNION ALL SELECT name, 'P' FROM standin_procedures");
        }

        private static void Run(SqliteConnection connection, string sql, params object[] parameters)
        {
            using (var command = new SqliteCommand(sql, connection))
            {
                for (int i = 0; i < parameters.Length; i += 2)
                    command.Parameters.Add(new SqliteParameter((string)parameters[i], parameters[i + 1]));
                command.ExecuteNonQuery();
            }
        }
    }
}
