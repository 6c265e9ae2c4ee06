/*
 * Small static helpers used by the dialogs. IGControlHelper strips non-digits from text and fills
 * a ComboBox with the values of an enum. IGConverter formats arrays as bracketed lists and turns
 * text into the .NET value for an ImGearNativeDataTypes tag. It also reads 4-byte integers from a
 * byte buffer in either of two byte orders.
 */
namespace ImageGear.Windows.Forms
{
	using System;
	using System.Text;
	using System.Windows.Forms;

	using ImageGear.Core;
	using ImageGear.Formats;

	internal sealed class IGControlHelper
	{
		/// <summary>
		/// Keeps only the characters that char.IsDigit accepts, which includes non-ASCII decimal
		/// digits. For example, "12a-3" gives "123", and empty input gives an empty string.
		/// </summary>
		public static string FilterDigis(string sourceText)
		{
			StringBuilder resultText = new StringBuilder();

			foreach (char digit in sourceText)
			{
				if (char.IsDigit(digit))
				{
					resultText.Append(digit);
				}
			}

			return resultText.ToString();
		}
		
		public static void FillWithEnumValues(ComboBox comboBox, Type enumType)
		{
			comboBox.Items.Clear();

			foreach (object value in Enum.GetValues(enumType))
			{
				comboBox.Items.Add(value);
			}

			// If the enum has no members, the box stays empty and setting index 0 throws.
			comboBox.SelectedIndex = 0;
		}
	} // class IGControlHelper

	internal sealed class IGConverter
	{
		public static string ArrayToString(Array array)
		{
			StringBuilder result = new StringBuilder();

            result.Append("[");

			foreach (object element in array)
			{
				// A length above 1 means something has already been appended after "[". For
				// example, {1, 2} gives "[1, 2]" and an empty array gives "[]".
				if (1 < result.Length)
				{
					result.Append(", ");
				}

				result.Append(element.ToString());
			}

			result.Append("]");

			return result.ToString();
		}

		public static object TextToData(string text, object dataType)
		{
			// Anything that is not an ImGearNativeDataTypes value, or an unlisted tag, returns the
			// text unchanged. The Convert calls use the current culture and throw on malformed or
			// out-of-range text, such as "300" for Byte. Char needs exactly one character.
			if (dataType is ImGearNativeDataTypes)
			{
				switch ((ImGearNativeDataTypes)dataType)
				{
					case ImGearNativeDataTypes.NullTerminatedString:	return text;
					case ImGearNativeDataTypes.Char:					return Convert.ToChar(text);
					case ImGearNativeDataTypes.Byte:					return Convert.ToByte(text);
					case ImGearNativeDataTypes.Int16:					return Convert.ToInt16(text);
					case ImGearNativeDataTypes.UInt16:					return Convert.ToUInt16(text);
					case ImGearNativeDataTypes.Int32:					return Convert.ToInt32(text);
					case ImGearNativeDataTypes.UInt32:					return Convert.ToUInt32(text);
					case ImGearNativeDataTypes.Boolean:					return Convert.ToBoolean(text);
					case ImGearNativeDataTypes.StringSequence:			return text;
					case ImGearNativeDataTypes.Rational:				return ImGearRationalInt.FromString(text);
					case ImGearNativeDataTypes.Single:					return Convert.ToSingle(text);
					case ImGearNativeDataTypes.Float:					return Convert.ToDouble(text);
					case ImGearNativeDataTypes.UnsignedByte:			return Convert.ToByte(text);
					case ImGearNativeDataTypes.Int64:					return Convert.ToInt64(text);
					case ImGearNativeDataTypes.UnsignedInt64:			return Convert.ToUInt64(text);
				}
			}

			return text;
		}

		public static Int32 ToInt32(byte[] buffer, int offset, IGByteOrder byteOrder)
		{
			// A negative offset, or fewer than 4 bytes from the offset onward, is reported through
			// ImGearException.ThrowError.
			if (offset < 0)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERR_FAILED, "Incorrect offset.", offset);
			}

			if (buffer.Length - offset < 4)
			{
				ImGearException.ThrowError(ImGearErrorCodes.IG_ERR_FAILED, "End of buffer is reached.");
			}

			if (byteOrder == IGByteOrder.Motorolla)
			{
				// With Motorolla order, the byte at offset is the most significant, so bytes 01 02
				// 03 04 give 0x01020304; the other order gives 0x04030201.
				return (buffer[offset + 0] << 24) | (buffer[offset + 1] << 16) | (buffer[offset + 2] << 8) | buffer[offset + 3];
			}

			return (buffer[offset + 3] << 24) | (buffer[offset + 2] << 16) | (buffer[offset + 1] << 8) | buffer[offset + 0];
		}

		public static UInt32 ToUInt32(byte[] buffer, int offset, IGByteOrder byteOrder)
		{
			// The same 32 bits are reinterpreted as unsigned, so bytes FF FF FF FF give -1 from
			// ToInt32 and 4294967295 here.
			return (uint)ToInt32(buffer, offset, byteOrder);
		}
	} // class IGConverter
} // namespace ImageGear.Windows.Forms
