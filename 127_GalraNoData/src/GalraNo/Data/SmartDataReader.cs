using System;
using System.Collections.Generic;
using System.Data;

namespace GalraNo.Data
{
    /// <summary>
    /// Reads a query's rows one at a time; the columns of the current row are read by name.
    /// </summary>
    public class SmartDataReader : IDisposable
    {
        private readonly DBCommand _command;
        private readonly IDataReader _reader;
        private readonly DataTable _table = new DataTable();
        private SmartRow _row;

        public SmartDataReader(string sql, DatabaseClient client, params SmartParam[] parameters)
        {
            _command = client.CreateDBCommand(sql, parameters);
            _reader = _command.ExecuteReader();
            AddColumns(_table, _reader);
        }

        /// <summary>
        /// The number of rows read so far.
        /// </summary>
        public int Count { get; private set; }

        public SmartValue this[string column]
        {
            get { return _row[column]; }
        }

        public SmartValue this[int index]
        {
            get { return _row[index]; }
        }

        public bool Read()
        {
            if (!_reader.Read())
                return false;
            _table.Clear();
            _row = ReadRow(_table, _reader);
            Count++;
            return true;
        }

        internal static void AddColumns(DataTable table, IDataRecord record)
        {
            // A name the result repeats is numbered, as a data adapter fills it (name, name1, ...).
            for (int i = 0; i < record.FieldCount; i++)
            {
                string name = record.GetName(i);
                for (int n = 1; table.Columns.Contains(name); n++)
                    name = record.GetName(i) + n;
                table.Columns.Add(name, typeof(object));
            }
        }

        internal static SmartRow ReadRow(DataTable table, IDataRecord record)
        {
            object[] values = new object[record.FieldCount];
            record.GetValues(values);
            return new SmartRow(table.Rows.Add(values));
        }

        public void Dispose()
        {
            _reader.Dispose();
            _table.Dispose();
            _command.Dispose();
        }
    }
}
