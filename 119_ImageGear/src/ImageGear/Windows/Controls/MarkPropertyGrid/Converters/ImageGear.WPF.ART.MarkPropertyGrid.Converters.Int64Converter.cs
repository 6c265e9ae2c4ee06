/*
 * Parses and formats Int64 values for BaseNumberConverter. Text outside the Int64 range throws
 * OverflowException, and malformed text throws FormatException. The radix overload relies on
 * Convert.ToInt64, which accepts bases 2, 8, 10 and 16, and output uses the format string
 * JGF.B(101).
 */
using System;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters {
	internal class Int64Converter : BaseNumberConverter {
		public Int64Converter() {
		}

		internal override object FromString(string value, CultureInfo culture) {
			return Int64.Parse(value, (IFormatProvider)culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo) {
			return Int64.Parse(value, NumberStyles.Integer, (IFormatProvider)formatInfo);
		}

		internal override object FromString(string value, int radix) {
			return Convert.ToInt64(value, radix);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo) {
			return ((Int64)value).ToString(A.JGF.B(101), (IFormatProvider)formatInfo);
		}

		internal override Type TargetType {
			get {
				return typeof(Int64);
			}
		}
	}
}
