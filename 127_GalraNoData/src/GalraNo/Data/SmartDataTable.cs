using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalraNo.Data
{
    /// <summary>
    /// The whole result of a query or stored procedure, read at once. Rows staged with NewRow and
    /// Add are inserted into the queried table by Update.
    /// </summary>
    public class SmartDataTable : IEnumerable<SmartRow>, IDisposable
    {
        private readonly DatabaseClient _client;
        private readonly string _sql;
        private readonly DataTable _table = new DataTable();
        private readonly List<SmartRow> _rows = new List<SmartRow>();

        public SmartDataTable(string sql, DatabaseClient client, params SmartParam[] parameters)
            : this(sql, client, null, parameters)
        {
        }

        public SmartDataTable(string sql, DatabaseClient client, bool storedProcedure, params SmartParam[] parameters)
            : this(sql, client, (bool?)storedProcedure, parameters)
        {
        }

        private SmartDataTable(string sql, DatabaseClient client, bool? storedProcedure, SmartParam[] parameters)
        {
            _client = client;
            _sql = sql;
            using (DBCommand command = client.CreateDBCommand(sql, parameters))
            {
                if (storedProcedure.HasValue)
                    command.CommandType = storedProcedure.Value ? CommandType.StoredProcedure : CommandType.Text;
                using (IDataReader reader = command.ExecuteReader())
                {
                    SmartDataReader.AddColumns(_table, reader);
                    while (reader.Read())
                        _rows.Add(SmartDataReader.ReadRow(_table, reader));
                }
                _table.AcceptChanges();
            }
        }

        public int Count
        {
            get { return _rows.Count; }
        }

        public SmartRow this[int index]
        {
            get { return _rows[index]; }
        }

        public IList<string> Columns
        {
            get { return _table.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList(); }
        }

        /// <summary>
        /// The first row whose column equals the value, compared as text; null when none does.
        /// </summary>
        public SmartRow FindFirstRow(string column, object value)
        {
            string text = new SmartValue(value).GetString();
            return _rows.FirstOrDefault(row => row[column].GetString() == text);
        }

        public SmartRow NewRow()
        {
            return new SmartRow(_table.NewRow());
        }

        public void Add(SmartRow row)
        {
            _table.Rows.Add(row.InnerDataRow);
            _rows.Add(row);
        }

        /// <summary>
        /// Inserts the added rows into the table named in the query's FROM clause, every column as
        /// a parameter.
        /// </summary>
        public void Update()
        {
            string table = Regex.Match(_sql, @"\bfrom\s+([\w.\[\]]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            IList<string> columns = Columns;
            string sql = "INSERT INTO " + table + " (" + string.Join(", ", columns) + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            foreach (DataRow row in _table.Rows.Cast<DataRow>().Where(r => r.RowState == DataRowState.Added))
                _client.ExecuteNonQuery(sql, columns.Select((c, i) => new SmartParam("@p" + i, row[i])).ToArray());
            _table.AcceptChanges();
        }

        public IEnumerator<SmartRow> GetEnumerator()
        {
            return _rows.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
            _table.Dispose();
        }
    }
}
