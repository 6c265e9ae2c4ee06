// Stand-in for SQL Server: a command that runs SQL Server statements and stored procedures on
// SQLite. Statements are rewritten by SqlServerDialect; a stored procedure (CommandType
// StoredProcedure, or EXEC in the text) runs its body from the schema statement by statement.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace GalraNo.Stubs.SqlServer
{
    public sealed class SqlServerCommand : DbCommand
    {
        private readonly SqlServerParameterCollection _parameters = new SqlServerParameterCollection();
        private SqlServerConnection _connection;

        public override string CommandText { get; set; }

        public override int CommandTimeout { get; set; }

        public override CommandType CommandType { get; set; }

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlServerConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return _parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public override void Cancel()
        {
        }

        public override void Prepare()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return new SqlServerParameter();
        }

        public override int ExecuteNonQuery()
        {
            return Run(command => command.ExecuteNonQuery());
        }

        public override object ExecuteScalar()
        {
            return Run(command => command.ExecuteScalar());
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return Run(command => command.ExecuteReader(behavior));
        }

        private T Run<T>(Func<SqliteCommand, T> execute)
        {
            var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (DbParameter parameter in _parameters)
                variables["@" + parameter.ParameterName.TrimStart('@')] = parameter.Value;

            if (CommandType == CommandType.StoredProcedure)
                return RunProcedure(CommandText.Trim(), variables.ToDictionary(v => v.Key, v => v.Value, StringComparer.OrdinalIgnoreCase), execute);

            Match exec = Regex.Match(CommandText, @"^\s*EXEC(?:UTE)?\s+(?:dbo\.)?\[?(\w+)\]?(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (exec.Success)
            {
                var arguments = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                List<string> names = ProcedureParameters(exec.Groups[1].Value).Select(p => p.Item1).ToList();
                string[] values = SqlServerDialect.Split(exec.Groups[2].Value, ',').Where(v => v.Trim().Length > 0).ToArray();
                for (int i = 0; i < values.Length; i++)
                {
                    Match named = Regex.Match(values[i], @"^\s*(@\w+)\s*=\s*(.+)$", RegexOptions.Singleline);
                    arguments[named.Success ? named.Groups[1].Value : names[i]] = Evaluate(named.Success ? named.Groups[2].Value : values[i], variables);
                }
                return RunProcedure(exec.Groups[1].Value, arguments, execute);
            }

            List<string> statements = SqlServerDialect.Split(CommandText, ';').Where(s => s.Trim().Length > 0).ToList();
            for (int i = 0; i < statements.Count - 1; i++)
                Execute(statements[i], variables, command => command.ExecuteNonQuery());
            return Execute(statements.Last(), variables, execute);
        }

        private T RunProcedure<T>(string name, Dictionary<string, object> arguments, Func<SqliteCommand, T> execute)
        {
            string body;
            using (var command = new SqliteCommand("SELECT body FROM standin_procedures WHERE name = @name", _connection.Inner))
            {
                command.Parameters.Add(new SqliteParameter("@name", name));
                body = command.ExecuteScalar() as string;
            }
            if (body == null)
                throw new InvalidOperationException("Could not find stored procedure '" + name + "'.");

            var variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (Tuple<string, string> parameter in ProcedureParameters(name))
            {
                object value;
                variables[parameter.Item1] = arguments.TryGetValue(parameter.Item1, out value) ? value
                    : parameter.Item2 == null ? null : Evaluate(parameter.Item2, variables);
            }

            T result = default(T);
            List<string> statements = SqlServerDialect.Split(body, ';').Where(s => s.Trim().Length > 0).ToList();
            for (int i = 0; i < statements.Count; i++)
            {
                string statement = statements[i].Trim();
                Match assignment = Regex.Match(statement, @"^(?:DECLARE\s+(@\w+)\s+[\w()]+|SET\s+(@\w+))(?:\s*=\s*(.+))?$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
                if (assignment.Success)
                {
                    string variable = assignment.Groups[1].Success ? assignment.Groups[1].Value : assignment.Groups[2].Value;
                    variables[variable] = assignment.Groups[3].Success ? Evaluate(assignment.Groups[3].Value, variables) : null;
                }
                else if (i == statements.Count - 1)
                    result = Execute(statement, variables, execute);
                else
                    Execute(statement, variables, command => command.ExecuteNonQuery());
            }

            foreach (DbParameter parameter in _parameters)
            {
                if (parameter.Direction != ParameterDirection.Input)
                    parameter.Value = variables["@" + parameter.ParameterName.TrimStart('@')] ?? DBNull.Value;
            }
            return result;
        }

        /// <summary>
        /// The procedure's parameters in order, with the default value's expression (null for none).
        /// </summary>
        private List<Tuple<string, string>> ProcedureParameters(string name)
        {
            var parameters = new List<Tuple<string, string>>();
            using (var command = new SqliteCommand("SELECT PARAMETER_NAME, PARAMETER_DEFAULT FROM INFORMATION_SCHEMA_PARAMETERS WHERE SPECIFIC_NAME = @name ORDER BY ORDINAL_POSITION", _connection.Inner))
            {
                command.Parameters.Add(new SqliteParameter("@name", name));
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        parameters.Add(Tuple.Create(reader.GetString(0), reader.IsDBNull(1) ? null : reader.GetString(1)));
                }
            }
            return parameters;
        }

        private object Evaluate(string expression, Dictionary<string, object> variables)
        {
            object value = Execute("SELECT " + expression, variables, command => command.ExecuteScalar());
            return value is DBNull ? null : value;
        }

        /// <summary>
        /// A value as SQL Server keeps it: a character as text, a bit as 1 or 0.
        /// </summary>
        private static object ToSqlite(object value)
        {
            if (value == null)
                return DBNull.Value;
            if (value is char)
                return value.ToString();
            if (value is bool)
                return (bool)value ? 1 : 0;
            return value;
        }

        /// <summary>
        /// Runs one statement, rewritten, with the variables it names bound as parameters.
        /// </summary>
        private T Execute<T>(string statement, Dictionary<string, object> variables, Func<SqliteCommand, T> execute)
        {
            statement = SqlServerDialect.ExpandFunctions(statement, _connection.Functions);
            var command = new SqliteCommand(SqlServerDialect.Rewrite(statement), _connection.Inner, (SqliteTransaction)DbTransaction);
            foreach (string name in Regex.Matches(command.CommandText, @"@\w+").Cast<Match>().Select(m => m.Value).Distinct())
            {
                object value;
                if (variables.TryGetValue(name, out value))
                    command.Parameters.Add(new SqliteParameter(name, ToSqlite(value)));
            }
            return execute(command);
        }
    }
}
