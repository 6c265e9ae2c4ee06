using System.Data;

namespace GalraNo.Data
{
    /// <summary>
    /// One row of a SmartDataTable or SmartDataReader; columns are found by name, ignoring case, or
    /// by position.
    /// </summary>
    public class SmartRow
    {
        internal SmartRow(DataRow row)
        {
            InnerDataRow = row;
        }

        public DataRow InnerDataRow { get; private set; }

        public SmartValue this[int index]
        {
            get { return new SmartValue(InnerDataRow[index]); }
            set { InnerDataRow[index] = value.IsNull ? System.DBNull.Value : value.Value; }
        }

        public SmartValue this[string column]
        {
            get { return new SmartValue(InnerDataRow[column]); }
            set { InnerDataRow[column] = value.IsNull ? System.DBNull.Value : value.Value; }
        }
    }
}
