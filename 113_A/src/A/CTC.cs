namespace A
{
	using System;
	using System.Globalization;
	using DocumentFormat.OpenXml.Drawing;
	using DocumentFormat.OpenXml.Drawing.Charts;

	/// <summary>
	/// Represents the values described by a DrawingML number data source.
	/// </summary>
	internal class CTC
	{
		private Nullable<double>[] values;
		private double minPositiveValue;
		private double minValue;
		private double maxValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="CTC"/> class from a number data source element.
		/// </summary>
		/// <param name="source">The number data source element.</param>
		public CTC(NumberDataSourceType source)
		{
			L(source.NumberReference);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CTC"/> class for derived classes.
		/// </summary>
		protected CTC()
		{
		}

		/// <summary>
		/// Gets the values of this instance.
		/// </summary>
		/// <value>
		/// A nullable double array containing the values
		/// or <c>null</c> if the values could not be determined.
		/// </value>
		public Nullable<double>[] Values
		{
			get { return values; }
			private set { values = value; }
		}

		/// <summary>
		/// Gets the number of values of this instance.
		/// </summary>
		/// <value>
		/// The number of values of this instance.
		/// This will always be less or equal than <see cref="F"/>.
		/// </value>
		/// <seealso cref="F"/>
		public int I
		{
			get
			{
				if (Values == null)
				{
					return 0;
				}

				return Values.Length;
			}
		}

		/// <summary>
		/// Gets the number of points of this instance.
		/// </summary>
		/// <value>
		/// The number of points of this instance.
		/// This will always be greater or equal than <see cref="I"/>.
		/// </value>
		/// <remarks>
		/// The method <see cref="G"/> returns <c>null</c>
		/// if the index is in [<see cref="I"/>..<c>(</c><see cref="F"/>-<c>1)</c>].
		/// </remarks>
		/// <seealso cref="I"/>
		/// <seealso cref="G"/>
		public virtual int F
		{
			get
			{
				if (Values == null)
				{
					return 0;
				}

				return Values.Length;
			}
		}

		/// <summary>
		/// Gets the minimum positive value.
		/// </summary>
		/// <value>
		/// The minimum positive value.
		/// If this instance has no positive value, then the return value is <see cref="double.MaxValue"/>.
		/// </value>
		public double MinPositiveValue
		{
			get { return minPositiveValue; }
			protected set { minPositiveValue = value; }
		}

		/// <summary>
		/// Gets the minimum value.
		/// </summary>
		/// <value>
		/// The minimum value.
		/// If this instance has no value, then the return value is <see cref="double.MaxValue"/>.
		/// </value>
		public double MinValue
		{
			get { return minValue; }
			protected set { minValue = value; }
		}

		/// <summary>
		/// Gets the maximum value.
		/// </summary>
		/// <value>
		/// The maximum value.
		/// If this instance has no value, then the return value is <see cref="double.MinValue"/>.
		/// </value>
		public double MaxValue
		{
			get { return maxValue; }
			protected set { maxValue = value; }
		}

		/// <summary>
		/// Adds the specified values to this instance.
		/// </summary>
		/// <param name="values">
		/// The values to add to the values of this instance.
		/// Its <see cref="Array.Length"/> should be at least <see cref="I"/>.
		/// If it is greater than <see cref="I"/> then only the first <see cref="I"/> values are read.
		/// </param>
		public void J(Nullable<double>[] values)
		{
			if (Values == null)
			{
				return;
			}

			int lim = Math.Min(Values.Length, values.Length);
			for (int i = 0; i < lim; i++)
			{
				Values[i] = Values[i] + values[i];
			}

			UpdateMinMaxValues();
		}

		/// <summary>
		/// Adds the specified value arrays, using the second array for negative values.
		/// </summary>
		/// <overloads>
		/// <summary>
		/// Adds the specified values to this instance.
		/// </summary>
		/// </overloads>
		/// <param name="values">The array of values added to values that are not negative.</param>
		/// <param name="negativeValues">The array of values added to negative values.</param>
		/// <remarks>
		/// <para>
		/// Each of the first <c>Math.Min(<see cref="I"/>, <paramref name="values"/>.Length)</c>
		/// values of this instance that is negative gets the value of <paramref name="negativeValues"/> added,
		/// else the value of <paramref name="values"/>.
		/// </para>
		/// </remarks>
		public void J(double[] values, double[] negativeValues)
		{
			if (Values == null)
			{
				return;
			}

			int lim = Math.Min(Values.Length, values.Length);
			for (int j = 0; j < lim; j++)
			{
				if (Values[j] < 0 && Values[j].HasValue)
				{
					Values[j] = Values[j] + negativeValues[j];
				}
				else
				{
					Values[j] = Values[j] + values[j];
				}
			}

			UpdateMinMaxValues();
		}

		/// <summary>
		/// Divides this instance by the specified values.
		/// </summary>
		/// <param name="values">
		/// The array of values to divide this instance by.
		/// Its <see cref="Array.Length"/> should be at least <see cref="I"/>.
		/// If it is greater than <see cref="I"/> then only the first <see cref="I"/> values are read.
		/// </param>
		/// <remarks>
		/// <para>
		/// If the division fails
		/// i. e. <paramref name="values"/> is <c>null</c>
		/// or this instance has no values,
		/// nothing happens.
		/// </para>
		/// <para>
		/// A value whose quotient is not a number stays unaffected.
		/// </para>
		/// </remarks>
		public void K(double[] values)
		{
			if (Values == null || values == null)
			{
				return;
			}

			int lim = Math.Min(Values.Length, values.Length);
			for (int i = 0; i < lim; i++)
			{
				if (Values[i].HasValue)
				{
					double val = Values[i].Value / values[i];
					if (!double.IsNaN(val))
					{
						Values[i] = val;
					}
				}
			}

			UpdateMinMaxValues();
		}

		/// <summary>
		/// Gets the value at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The value. <c>Null</c> if this instance has no value for the index.</returns>
		/// <remarks>
		/// The index should be in the range [<c>0..(</c><see cref="F"/><c>-1)</c>],
		/// else <c>Null</c> is returned.
		/// </remarks>
		/// <seealso cref="F"/>
		public virtual Nullable<double> G(int index)
		{
			if (index >= 0 && index < F)
			{
				return Values[index];
			}

			return null;
		}

		/// <summary>
		/// Gets the label at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The label.</returns>
		public virtual string H(int index)
		{
			Nullable<double> value = this.G(index);
			if (value == null)
			{
				return string.Empty;
			}

			return value.ToString();
		}

		/// <summary>
		/// Analyzes the specified number reference.
		/// </summary>
		/// <param name="reference">The reference.</param>
		/// <remarks>
		/// If <c>null</c> is passed as reference then there will be no results.
		/// </remarks>
		protected void L(NumberReference reference)
		{
			if (reference != null)
			{
				Values = ReadValues(reference.NumberingCache);
			}

			UpdateMinMaxValues();
		}

		private static Nullable<double>[] ReadValues(NumberingCache reference)
		{
			if (reference == null || reference.PointCount == null)
			{
				return null;
			}

			Nullable<double>[] vals = new Nullable<double>[reference.PointCount.Val];
			foreach (var element in reference.Elements())
			{
				if (element is NumericPoint)
				{
					var point = (NumericPoint)element;
					uint idx = point.Index ?? 0;
					if (idx >= vals.Length)
					{
						continue;
					}

					if (point.NumericValue != null)
					{
						double dVal;
						if (double.TryParse(point.NumericValue.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out dVal))
						{
							vals[idx] = dVal;
						}
					}
				}
			}

			return vals;
		}

		private void UpdateMinMaxValues()
		{
			this.MinPositiveValue = double.MaxValue;
			this.MinValue = double.MaxValue;
			this.MaxValue = double.MinValue;
			if (Values != null)
			{
				foreach (Nullable<double> val in Values)
				{
					if (val.HasValue)
					{
						if (val.Value > 0)
						{
							MinPositiveValue = Math.Min(val.Value, MinPositiveValue);
						}

						MinValue = Math.Min(val.Value, MinValue);
						MaxValue = Math.Max(val.Value, MaxValue);
					}
				}
			}
		}
	}
}
