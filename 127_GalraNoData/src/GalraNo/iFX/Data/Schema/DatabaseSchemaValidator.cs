using System.Collections.Generic;
using System.Linq;
using GalraNo.Core;
using GalraNo.Data;

namespace GalraNo.iFX.Data.Schema
{
    /// <summary>
    /// Checks the main database for the tables, columns and stored procedure parameters that a
    /// query needs, where sites' schemas differ.
    /// </summary>
    public class DatabaseSchemaValidator
    {
        /// <summary>
        /// True when the table has every one of the columns.
        /// </summary>
        public bool ValidateTableSchema(string tableName, IEnumerable<string> columns)
        {
            using (DatabaseClient client = new DatabaseClient(InstanceMgr.ProcessInstance))
            {
                return columns.All(column => client.ExecuteSmartValue(
                    "SELECT COUNT(*) FROM INFORMATION_SCHEMA.COLUMNS WHERE TABLE_NAME = @tableName AND COLUMN_NAME = @columnName",
                    new SmartParam("@tableName", tableName), new SmartParam("@columnName", column)).GetInt32Safe() > 0);
            }
        }

        /// <summary>
        /// True when the stored procedure has the parameter.
        /// </summary>
        public bool ValidateStoredProcSchema(string procedureName, string parameterName)
        {
            using (DatabaseClient client = new DatabaseClient(InstanceMgr.ProcessInstance))
            {
                return client.ExecuteSmartValue(
                    "SELECT COUNT(*) FROM INFORMATION_SCHEMA.PARAMETERS WHERE SPECIFIC_NAME = @specificName AND PARAMETER_NAME = @parameterName",
                    new SmartParam("@specificName", procedureName), new SmartParam("@parameterName", parameterName)).GetInt32Safe() > 0;
            }
        }
    }
}
