/*
 * The UInt64 counterpart of Int64Converter, with the same parsing paths and the same JGF.B(101)
 * format string. Negative text such as "-1" lies outside the UInt64 range, so UInt64.Parse throws
 * OverflowException instead of wrapping.
 */
using System;
using System.Globalization;

namespace ImageGear.Windows.Controls.MarkPropertyGrid.Converters {
	internal class UInt64Converter : BaseNumberConverter {
		public UInt64Converter() {
		}

		internal override object FromString(string value, CultureInfo culture) {
			return UInt64.Parse(value, (IFormatProvider)culture);
		}

		internal override object FromString(string value, NumberFormatInfo formatInfo) {
			return UInt64.Parse(value, NumberStyles.Integer, (IFormatProvider)formatInfo);
		}

		internal override object FromString(string value, int radix) {
			return Convert.ToUInt64(value, radix);
		}

		internal override string ToString(object value, NumberFormatInfo formatInfo) {
			return ((UInt64)value).ToString(A.JGF.B(101), (IFormatProvider)formatInfo);
		}

		internal override Type TargetType {
			get {
				return typeof(UInt64);
			}
		}
	}
}
