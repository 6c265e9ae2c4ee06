using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using ADF = ImageGear.Web.Services.TraceEx;

namespace A
{
    /// <summary>
    /// Type-resolving value class. Create an instance on a string (value) data argument and refer to the C# type resolved.
    /// Handle the exceptions correctly for occurring errors in the casting state.
    /// </summary>
	internal sealed class VCF
	{
		#region fields
		/// <summary>
		/// Field data containing the validating parameter object.
		/// </summary>
		private object resolvedValue;

		/// <summary>
		/// Field data containing the validating parameter string.
		/// </summary>
		private string stringValue;

		/// <summary>
		/// Field data containing the SQL database type object.
		/// </summary>
		private SqlDbType dbType;
		#endregion

		#region constructor
		/// <summary>
		/// Constructor with the SqlDbType and the value passed together.
		/// </summary>
		/// <param name="dbType">The SqlDbType parameter for the VCF object.</param>
		/// <param name="value">The value of the string parameter for the VCF object.</param>
		public VCF(SqlDbType dbType, string value)
		{
			// No conversion happens here, so a bad value fails only when F is called.
			this.dbType = dbType;
			stringValue = value;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets a property int64 with the system converted value of the data field.
		/// </summary>
		public long D
		{
			get
			{
				// Throws FormatException or OverflowException for non-numeric or out-of-range
				// text, and returns zero for null.
				return Convert.ToInt64(stringValue, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Gets a property GUID with the system converted value of the data field.
		/// </summary>
		public Guid E
		{
			get
			{
				// Throws for null or badly formatted text.
				return new Guid(stringValue);
			}
		}

		#endregion

		#region methods

		/// <summary>
		/// Gets the resolved, typed value.
		/// </summary>
		/// <returns>The resolved value.</returns>
		public object F()
		{
			try
			{
				// Conversions use the invariant culture, so "1.5" or a date in ISO form parses the
				// same on any server. Types with no conversion listed pass the string through for
				// SQL Server to convert.
				switch (dbType)
				{
					case SqlDbType.Bit:
						resolvedValue = Convert.ToBoolean(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.BigInt:
						resolvedValue = Convert.ToInt64(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.Char:
						resolvedValue = stringValue; // string on output, no need to convert
						break;
					case SqlDbType.Date:
						resolvedValue = Convert.ToDateTime(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.DateTime:
						resolvedValue = Convert.ToDateTime(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.Int:
						// Range limits apply per case: "300" fails for TinyInt, and "70000" fails
						// for SmallInt.
						resolvedValue = Convert.ToInt32(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.NText:
						resolvedValue = Convert.ToString(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.NVarChar:
						resolvedValue = Convert.ToString(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.SmallInt:
						resolvedValue = Convert.ToInt16(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.TinyInt:
						resolvedValue = Convert.ToByte(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.Text:
						resolvedValue = Convert.ToString(stringValue, CultureInfo.InvariantCulture);
						break;
					case SqlDbType.UniqueIdentifier:
						resolvedValue = new Guid(stringValue);
						break;
					case SqlDbType.Variant:
						resolvedValue = stringValue;
						break; // just return the string, can't set the type since it's a Variant
					case SqlDbType.Binary:
						// support this as like Image datatype
					case SqlDbType.Decimal:
						// support this as like Image datatype
					case SqlDbType.Float:
						// support this as like Image datatype
					case SqlDbType.Image:
						resolvedValue = stringValue; // string on output, no need to convert
						break;
					case SqlDbType.Money:
						// support this as like Image datatype
					case SqlDbType.NChar:
						// support this as like Image datatype
					case SqlDbType.Real:
						// support this as like Image datatype
					case SqlDbType.SmallDateTime:
						// support this as like Image datatype
					case SqlDbType.SmallMoney:
						// support this as like Image datatype
					case SqlDbType.Timestamp:
						// support this as like Image datatype
						resolvedValue = stringValue;
						break;
					default:
						resolvedValue = stringValue;
						break;
				}
				// The result is also stored in a field, so calling F again reconverts and
				// overwrites it.
				return resolvedValue;
			}
			catch (Exception e)
			{
				// Conversion errors are logged, then rethrown unchanged so callers keep the
				// original exception type.
				string ex = e.Message;
				int simpleException = (int)Evaluate.SimpleException;
				string EmitErrorLog = string.Format(CultureInfo.InvariantCulture, "Error occurred resolving the typed value of the document identifier.");
				ADF.D().F(simpleException, EmitErrorLog);
				throw;
			}
		}
		#endregion
	}
}
