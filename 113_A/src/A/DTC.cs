namespace A
{
	using System;
	using DocumentFormat.OpenXml;
	using DocumentFormat.OpenXml.Drawing;
	using DocumentFormat.OpenXml.Drawing.Charts;

	/// <summary>
	/// Represents the values described by a DrawingML axis data source.
	/// </summary>
	internal class DTC : CTC
	{
		private string[] stringValues;

		/// <summary>
		/// Initializes a new instance of the <see cref="DTC"/> class from an axis data source.
		/// </summary>
		/// <param name="source">The axis data source.</param>
		public DTC(AxisDataSourceType source)
		{
			if (source.NumberReference != null)
			{
				L(source.NumberReference);
			}
			else
			{
				L(source.StringReference);
			}
		}

		/// <summary>
		/// Gets the number of points of this instance.
		/// </summary>
		/// <value>
		/// The number of points of this instance.
		/// This will always be greater or equal than <see cref="CTC.I"/>.
		/// </value>
		/// <remarks>
		/// The method <see cref="G"/> returns <c>null</c>
		/// if the index is in [<c><see cref="CTC.I"/>..(</c><see cref="F"/>-<c>1)]</c>.
		/// </remarks>
		/// <seealso cref="CTC.I"/>
		/// <seealso cref="G"/>
		public override int F
		{
			get
			{
				if (StringValues == null)
				{
					return base.F;
				}
				else
				{
					return StringValues.Length;
				}
			}
		}

		/// <summary>
		/// Gets the string values of this instance.
		/// </summary>
		/// <value>
		/// A strings array containing the string values
		/// or <c>null</c> if the string values could not be determined.
		/// </value>
		public string[] StringValues
		{
			get { return stringValues; }
			private set { stringValues = value; }
		}

		/// <summary>
		/// Gets the number of strings of this instance.
		/// </summary>
		/// <value>
		/// The number of strings of this instance.
		/// This will always be less or equal than <see cref="F"/>.
		/// </value>
		public int O
		{
			get
			{
				if (StringValues == null)
				{
					return 0;
				}

				return StringValues.Length;
			}
		}

		public static string[] P(StringCache reference)
		{
			if (reference == null || reference.PointCount == null)
			{
				return null;
			}

			string[] vals = new string[reference.PointCount.Val];
			foreach (var element in reference.Elements())
			{
				if (element is StringPoint)
				{
					var point = (StringPoint)element;
					uint idx = point.Index ?? 0;
					if (idx >= vals.Length)
					{
						continue;
					}

					vals[idx] = point.NumericValue != null ? point.NumericValue.Text : string.Empty;
				}
			}

			return vals;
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
		public override Nullable<double> G(int index)
		{
			if (StringValues == null)
			{
				return base.G(index);
			}
			else
			{
				if (index >= 0 && index < StringValues.Length)
				{
					return index + 1;
				}

				return null;
			}
		}

		/// <summary>
		/// Gets the label at the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		/// <returns>The label.</returns>
		public override string H(int index)
		{
			if (StringValues == null)
			{
				return base.H(index);
			}
			else
			{
				if (index >= 0 && index < StringValues.Length)
				{
					string str = StringValues[index];
					if (str != null)
					{
						return str;
					}
				}

				return string.Empty;
			}
		}

		/// <summary>
		/// Analyzes the specified string reference.
		/// </summary>
		/// <param name="reference">The string reference.</param>
		/// <remarks>
		/// If <c>null</c> is passed as reference then this instance has no values.
		/// </remarks>
		protected void L(StringReference reference)
		{
			if (reference != null)
			{
				this.StringValues = P(reference.StringCache);
			}

			UpdateMinMaxValues();
		}

		private void UpdateMinMaxValues()
		{
			// From Open XML Part 1, p. 5140: "When no actual axis values are present in the data (such as when an axis is
			// defined on string-based data, rather than numeric data), this element  allows for a list of
			// axis values to be derived procedurally as a sequence of integers beginning at 1. This allows for
			// the axis to be labeled with the proper string (text) values."
			this.MinPositiveValue = 1;
			this.MinValue = 1;
			this.MaxValue = Math.Max(1, this.O);
		}
	}
}
