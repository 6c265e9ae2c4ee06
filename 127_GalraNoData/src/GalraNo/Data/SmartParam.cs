using System;
using System.Data;

namespace GalraNo.Data
{
    /// <summary>
    /// A named statement or stored procedure parameter. The name is written into the SQL as it
    /// stands ("@x", "#x#", "#x" or a bare name); the client binds it in the driver's own form.
    /// After the call, Value holds what an output parameter returned.
    /// </summary>
    public class SmartParam
    {
        public SmartParam(string name, object value)
            : this(name, value, ParameterDirection.Input)
        {
        }

        public SmartParam(string name, object value, ParameterDirection direction)
        {
            Name = name;
            Value = new SmartValue(value);
            Direction = direction;
        }

        /// <summary>
        /// An output parameter of the type, with no value going in.
        /// </summary>
        public SmartParam(string name, DBCommand.DbDataTypes dataType, ParameterDirection direction)
            : this(name, null, dataType, direction)
        {
        }

        public SmartParam(string name, object value, DBCommand.DbDataTypes dataType)
            : this(name, value, dataType, ParameterDirection.Input)
        {
        }

        public SmartParam(string name, object value, DBCommand.DbDataTypes dataType, ParameterDirection direction)
            : this(name, value, direction)
        {
            DbType = DBCommand.ToDbType(dataType);
        }

        public SmartParam(string name, object value, Type type, ParameterDirection direction)
            : this(name, value, direction)
        {
            DbType = DBCommand.ToDbType(type);
        }

        public string Name { get; private set; }

        public SmartValue Value { get; set; }

        public ParameterDirection Direction { get; private set; }

        public DbType? DbType { get; private set; }
    }
}
