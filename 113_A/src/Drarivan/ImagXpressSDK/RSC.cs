/*
 * Holds one numeric chart series read from an OpenXML number cache as nullable doubles indexed by
 * point position, and tracks its minimum, maximum and smallest positive value. The constructor
 * fills the array through SetValue and GetValues. Append and Divide combine element by element
 * over the shorter of the two lengths, then call Recalculation so the extremes match the data
 * again.
 */
using System;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;
using DocumentFormat.OpenXml.Drawing.Charts;
using C = DocumentFormat.OpenXml.Drawing.Charts;

namespace Drarivan.ImagXpressSDK
{
	internal class RSC
	{
		/// <summary>
		/// Stays null when no reference or cache was given; Count reports 0 and the mutators return
		/// at once in that case.
		/// </summary>
		private Double?[] _values;

		public RSC(NumberDataSourceType numbers)
		{
			SetValue(numbers.NumberReference);
		}

		protected RSC()
		{
		}

		public Double?[] Values
		{
			get { return (_values); }
			private set { _values = value; }
		}

		public Int32 Count
		{
			get { return Values == null ? 0 : Values.Length; }
		}

		public virtual Int32 ValuesCount
		{
			get { return Values == null ? 0 : Values.Length; }
		}

		public Double MinPositiveValue { get; protected set; }

		public Double MinValue { get; protected set; }

		public Double MaxValue { get; protected set; }

		public void Append(Double?[] values)
		{
			if (Values == null)
			{
				return;
			}

			for (Int32 i = 0, length = Math.Min(Values.Length, values.Length); i < length; ++i)
			{
				ref Double? tempVariable = ref Values[i];
				Double? tempVariable2 = tempVariable;
				Double? tempVariable3 = values[i];
				// A missing point on either side gives null, so 2 plus a missing value is null
				// rather than 2.
				tempVariable = tempVariable2.HasValue & tempVariable3 != null ? tempVariable2 + tempVariable3 : null;
			}

			Recalculation();
		}

		public void Append(Double[] values, Double[] marks)
		{
			if (Values == null)
			{
				return;
			}

			for (Int32 i = 0, length = Math.Min(Values.Length, values.Length); i < length; ++i)
			{
				// Negative existing values take the marks entry instead of the values entry; a
				// null current value stays null through the lifted addition.
				if ((Values[i] < .0) && Values[i] != null)
					Values[i] += marks[i];
				else
					Values[i] = Values[i] + values[i];
			}
			Recalculation();
		}

		public void Divide(Double[] values)
		{
			if (Values == null)
			{
				return;
			}
			if (values == null) return;

			for (Int32 i = 0, length = Math.Min(Values.Length, values.Length); i < length; ++i)
			{
				Double tempVariable;
				if (Values[i] != null)
				{
					tempVariable = ((Double)Values[i]) / values[i];
					if (Double.IsNaN(tempVariable))
					{
						// 0 divided by 0 gives NaN and keeps the old value, while a nonzero value
						// divided by 0 stores an infinity.
						continue;
					}

					Values[i] = tempVariable;
				}
			}

			Recalculation();
		}

        public virtual Double? GetValue(Int32 pos)
		{
			if (pos >= 0)
			{
				if (pos < ValuesCount)
				{
					return (Values[pos]);
				}
			}
			return (null);
		}

		public virtual String GetText(Int32 pos)
		{
			Double? value = GetValue(pos);
			if (value == null) 
				return String.Empty;
			return (value.ToString());
		}

		protected void SetValue(NumberReference reference)
		{
			if (reference != null)
			{
				Values = GetValues(reference.NumberingCache);
			}
			// Runs even with a null reference, so the extremes are always reset to their
			// sentinels.
			Recalculation();
		}


		private static Double?[] GetValues(NumberingCache cache)
		{
			if (cache == null || cache.PointCount == null)
				return (null);

			// The array length comes from the declared point count, so positions absent from the
			// XML stay null.
			Double?[] values = new Double?[(UInt32)cache.PointCount.Val];

			foreach (var child in cache.Elements())
			{
				var point = child as NumericPoint;
				if (point != null)
				{
					// A point without an index lands in slot 0; indexes at or past the count are
					// dropped.
					UInt32 index = (UInt32)(point.Index ?? 0U);
					Double number;

					if (index >= values.Length)
					{
						continue;
					}

					// Invariant culture makes "1.5" parse the same everywhere; text that does not
					// parse leaves the slot null.
					if (point.NumericValue != null && Double.TryParse(point.NumericValue.Text, NumberStyles.Float,
							CultureInfo.InvariantCulture, out number))
					{
						values[index] = number;
					}
				}
			}

			return (values);
		}

		private void Recalculation()
		{
			// These sentinels survive when no value is present, so an all-null series reports
			// MinValue as Double.MaxValue and MaxValue as Double.MinValue.
			MinPositiveValue = Double.MaxValue;
			MinValue = Double.MaxValue;
			MaxValue = Double.MinValue;

			if (Values == null)
			{
				return;
			}

			foreach (Double? value in Values)
			{
				if (value == null) continue;
				if (value > 0)
				{
					MinPositiveValue = Math.Min(value.Value, MinPositiveValue);
				}
				MinValue = Math.Min(value.Value, MinValue);
				MaxValue = Math.Max(value.Value, MaxValue);
			}
		}
	}
}
