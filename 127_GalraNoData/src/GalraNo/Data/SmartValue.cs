using GalraNo.Core;

namespace GalraNo.Data
{
    /// <summary>
    /// A value read from or written to the database: a column of a row, a scalar result or a
    /// parameter's value.
    /// </summary>
    public class SmartValue : NGValue
    {
        public SmartValue(object value)
            : base(value)
        {
        }

        public static implicit operator SmartValue(string value)
        {
            return new SmartValue(value);
        }
    }
}
