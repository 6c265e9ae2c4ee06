using System;

namespace GalraNo.Core
{
    /// <summary>
    /// One database value as the code reads and writes it: DBNull and null are both "null"; the Get
    /// methods convert, the Safe ones give the type's default for a null instead of throwing.
    /// </summary>
    public class NGValue
    {
        public NGValue(object value)
        {
            Value = value;
        }

        public object Value { get; protected set; }

        public bool IsNull
        {
            get { return Value == null || Value is DBNull; }
        }

        public bool IsDBNull
        {
            get { return IsNull; }
        }

        public bool IsNullOrEmpty
        {
            get { return GetString().Length == 0; }
        }

        public string GetString()
        {
            if (IsNull)
                return string.Empty;
            return Convert.ToString(Value).TrimEnd();
        }

        public int GetInt32()
        {
            return Convert.ToInt32(Value is string ? ((string)Value).Trim() : Value);
        }

        public short GetInt16()
        {
            return Convert.ToInt16(Value is string ? ((string)Value).Trim() : Value);
        }

        public int GetInt32Safe()
        {
            int result;
            if (IsNull)
                return 0;
            if (Value is string)
                return int.TryParse(((string)Value).Trim(), out result) ? result : 0;
            return Convert.ToInt32(Value);
        }

        public bool GetBoolean()
        {
            if (IsNull)
                return false;
            if (Value is string)
            {
                string text = ((string)Value).Trim();
                return text == "Y" || text == "y" || text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
            }
            return Convert.ToBoolean(Value);
        }

        public char GetChar()
        {
            string text = GetString();
            return text.Length == 0 ? ' ' : text[0];
        }

        public Guid GetSysGuid()
        {
            // A null identifier (an encounter without parent, group or case) reads as Guid.Empty.
            if (IsNull)
                return Guid.Empty;
            if (Value is Guid)
                return (Guid)Value;
            if (Value is byte[])
                return new Guid((byte[])Value);
            return new Guid(Convert.ToString(Value).Trim());
        }

        /// <summary>
        /// The text of a unique identifier, as the value holds it.
        /// </summary>
        public string GetGuid()
        {
            return GetString();
        }

        public Guid GetSysGuidSafe()
        {
            Guid result;
            if (IsNull)
                return Guid.Empty;
            if (Value is Guid || Value is byte[])
                return GetSysGuid();
            return Guid.TryParse(Convert.ToString(Value).Trim(), out result) ? result : Guid.Empty;
        }

        /// <summary>
        /// Dates are held either as date values or as NG date text (yyyyMMdd, optionally followed
        /// by a time).
        /// </summary>
        public DateTime GetDateTime()
        {
            if (Value is DateTime)
                return (DateTime)Value;
            string text = Convert.ToString(Value).Trim();
            DateTime result;
            if (text.Length == 8 && DateTime.TryParseExact(text, "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out result))
                return result;
            return DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        public DateTime GetDateTimeSafe()
        {
            if (IsNull || GetString().Length == 0)
                return DateTime.MinValue;
            try
            {
                return GetDateTime();
            }
            catch (FormatException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// The NG date text (yyyyMMdd) of a date value; empty for a null or DateTime.MinValue.
        /// </summary>
        public string GetNGDate()
        {
            DateTime date = GetDateTimeSafe();
            return date == DateTime.MinValue ? string.Empty : date.ToString("yyyyMMdd");
        }

        public byte[] GetImage()
        {
            return IsNull ? null : (byte[])Value;
        }

        public override string ToString()
        {
            return GetString();
        }
    }
}
