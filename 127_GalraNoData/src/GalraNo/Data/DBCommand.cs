using System;
using System.Data;
using System.Data.Common;

namespace GalraNo.Data
{
    /// <summary>
    /// A prepared command of a DatabaseClient, run in the client's connection and transaction.
    /// </summary>
    public class DBCommand : IDisposable
    {
        /// <summary>
        /// Parameter types as the callers name them; names of one type share its value.
        /// </summary>
        public enum DbDataTypes
        {
            String,
            VarChar = String,
            SqlTypeVarChar = String,
            UniqueIdentifierString = String,
            NVarChar,
            DBNVARCHAR = NVarChar,
            Char,
            SqlTypeChar = Char,
            Int,
            Int32 = Int,
            Integer32 = Int,
            SqlTypeInt = Int,
            DBINT = Int,
            Int16,
            Guid,
            GuidType = Guid,
            UniqueIdentifier = Guid,
            SqlTypeUniqueIdentifier = Guid,
            DateTime,
            SqlTypeDateTime = DateTime,
            Currency,
            Image
        }

        private readonly DbCommand _command;
        private readonly SmartParam[] _parameters;

        internal DBCommand(DbCommand command, SmartParam[] parameters)
        {
            _command = command;
            _parameters = parameters;
        }

        public CommandType CommandType
        {
            get { return _command.CommandType; }
            set { _command.CommandType = value; }
        }

        public object ExecuteScalar()
        {
            object result = _command.ExecuteScalar();
            DatabaseClient.ReadOutputs(_command, _parameters);
            return result is DBNull ? null : result;
        }

        public IDataReader ExecuteReader()
        {
            return _command.ExecuteReader();
        }

        public IDataReader ExecuteReader(CommandBehavior behavior)
        {
            return _command.ExecuteReader(behavior);
        }

        public int ExecuteNonQuery()
        {
            int rows = _command.ExecuteNonQuery();
            DatabaseClient.ReadOutputs(_command, _parameters);
            return rows;
        }

        public void Dispose()
        {
            _command.Dispose();
        }

        internal static DbType ToDbType(DbDataTypes type)
        {
            switch (type)
            {
                case DbDataTypes.NVarChar: return DbType.String;
                case DbDataTypes.Char: return DbType.AnsiStringFixedLength;
                case DbDataTypes.Int: return DbType.Int32;
                case DbDataTypes.Int16: return DbType.Int16;
                case DbDataTypes.Guid: return DbType.Guid;
                case DbDataTypes.DateTime: return DbType.DateTime;
                case DbDataTypes.Currency: return DbType.Currency;
                case DbDataTypes.Image: return DbType.Binary;
                default: return DbType.AnsiString;
            }
        }

        internal static DbType ToDbType(Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type) ?? type;
            if (underlying == typeof(Guid)) return DbType.Guid;
            if (underlying == typeof(DateTime)) return DbType.DateTime;
            if (underlying == typeof(byte[])) return DbType.Binary;
            if (underlying == typeof(bool)) return DbType.Boolean;
            if (underlying == typeof(decimal)) return DbType.Decimal;
            if (underlying == typeof(double)) return DbType.Double;
            if (underlying == typeof(long)) return DbType.Int64;
            if (underlying == typeof(short)) return DbType.Int16;
            if (underlying == typeof(int)) return DbType.Int32;
            return DbType.String;
        }
    }
}
