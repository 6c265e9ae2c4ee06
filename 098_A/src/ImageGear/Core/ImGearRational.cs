using System;

namespace ImageGear.Core
{
	#region ImGearRationalInt structure
	/// <summary>
	/// Represents a signed rational number
	/// </summary>
	public struct ImGearRationalInt
	{
		/// <summary>
		/// The numerator of the rational number.
		/// </summary>
		public int Numerator;

		/// <summary>
		/// The denominator of the rational number.
		/// </summary>
		public int Denominator;

		/// <summary>
		/// Constructs a new ImGearRationalInt: denominator is initialized to 1.
		/// </summary>
		/// <param name="numerator">The numerator to be assigned to the rational number.</param>
		public ImGearRationalInt(int numerator)
		{
			Numerator = numerator;
			Denominator = 1;
		}

		/// <summary>
		/// Constructs a new ImGearRationalInt.
		/// </summary>
		/// <param name="numerator">The numerator to be assigned to the rational number.</param>
		/// <param name="denominator">The denominator to be assigned to the rational number.</param>
		public ImGearRationalInt(int numerator, int denominator)
		{
			Numerator = numerator;
			Denominator = denominator;
		}

		internal ImGearRationalInt(ImGearRationalUInt value)
		{
			Numerator = (int)value.Numerator;
			Denominator = (int)value.Denominator;
		}

		/// <summary>
		/// Converts the number to a double.
		/// </summary>
		/// <returns>The rational number as a double.</returns>
		public double ToDouble()
		{
			return ((double)Numerator / (double)Denominator);
		}

		/// <summary>
		/// Converts the number to a string.
		/// </summary>
		/// <returns>The rational number as a string.</returns>
		public override string ToString()
		{
			return Numerator.ToString() + A.QDB.B(44353) + Denominator.ToString();
		}

		/// <summary>
		/// Converts the specified Ascii string to a rational number.
		/// </summary>
		/// <param name="value">The Ascii string representation of the rational number.</param>
		/// <returns>A new ImGearRationalInt.</returns>
		public static ImGearRationalInt FromString(string value)
		{
			int index = value.IndexOf(A.QDB.B(44353));
			string numStr, denStr;
			if (index < 0)
			{
				numStr = value;
				denStr = A.QDB.B(44356);
			}
			else
			{
				numStr = value.Substring(0, index);
				denStr = value.Substring(index + 1);
			}
			return new ImGearRationalInt(Convert.ToInt32(numStr), Convert.ToInt32(denStr));
		}

	}
	#endregion

	#region ImGearRationalUInt structure
	/// <summary>
	/// Represents an unsigned rational number
	/// </summary>
	public struct ImGearRationalUInt
	{
		/// <summary>
		/// The numerator of the rational number.
		/// </summary>
		public uint Numerator;

		/// <summary>
		/// The denominator of the rational number.
		/// </summary>
		public uint Denominator;

		/// <summary>
		/// Constructs a new ImGearRationalUInt: denominator is set to 1.
		/// </summary>
		/// <param name="numerator">The numerator to be assigned to the rational number.</param>
		public ImGearRationalUInt(uint numerator)
		{
			Numerator = numerator;
			Denominator = 1;
		}

		/// <summary>
		/// Constructs a new ImGearRationalUInt.
		/// </summary>
		/// <param name="numerator">The numerator to be assigned to the rational number.</param>
		/// <param name="denominator">The denominator to be assigned to the rational number.</param>
		public ImGearRationalUInt(uint numerator, uint denominator)
		{
			Numerator = numerator;
			Denominator = denominator;
		}

		internal ImGearRationalUInt(ImGearRationalInt value)
		{
			Numerator = (uint)value.Numerator;
			Denominator = (uint)value.Denominator;
		}

		/// <summary>
		/// Converts the number to a double.
		/// </summary>
		/// <returns>The rational number as a double.</returns>
		public double ToDouble()
		{
			return ((double)Numerator / (double)Denominator);
		}

		/// <summary>
		/// Converts the number to a string.
		/// </summary>
		/// <returns>The rational number as a string.</returns>
		public override string ToString()
		{
			return Numerator.ToString() + A.QDB.B(44353) + Denominator.ToString();
		}

		/// <summary>
		/// Converts the specified Ascii string to a rational number.
		/// </summary>
		/// <param name="value">The Ascii string representation of the rational number.</param>
		/// <returns>A new ImGearRationalUInt.</returns>
		public static ImGearRationalUInt FromString(string value)
		{
			int index = value.IndexOf(A.QDB.B(44353));
			string numStr, denStr;
			if (index < 0)
			{
				numStr = value;
				denStr = A.QDB.B(44356);
			}
			else
			{
				numStr = value.Substring(0, index);
				denStr = value.Substring(index + 1);
			}
			return new ImGearRationalUInt(Convert.ToUInt32(numStr), Convert.ToUInt32(denStr));
		}
	}
	#endregion

}
