using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace Drarivan.ImageGearSdk
{
	/// <summary>
	/// Provides access to the picture style attributes.
	/// </summary>
	internal class EJD
	{
		#region Construction

		/// <summary>
		/// Initializes an instance of EJD class.
		/// </summary>
		/// <param name="style">The style value.</param>
		public EJD(string style)
		{
			// Created before Parse runs, because Parse writes every attribute straight into this
			// dictionary.
			_styleDictionary = new Dictionary<string, string>();
			// A null or empty style leaves the dictionary empty, so every property then returns
			// its default.
			Parse(style);
		}

		#endregion

		#region Public properties

		/// <summary>
		/// Gets the included attributes dictionary.
		/// </summary>
		public Dictionary<string, string> D
		{
			get
			{
				return _styleDictionary;
			}
		}

		/// <summary>
		/// Gets the left margin.
		/// </summary>
		public double E
		{
			get
			{
				// Keys are looked up in their stored form; Parse prefixes and lower-cases every
				// key, so lookups must use that same form.
				if (!_styleDictionary.ContainsKey(WLD.B(31843)))
				{
					return 0d;
				}

				// The absolute value is taken, so a negative margin yields the same distance as a
				// positive one.
				return Math.Abs(GetAbsoluteValue(_styleDictionary[WLD.B(31843)]));
			}
		}

		/// <summary>
		/// Gets the right margin.
		/// </summary>
		public double F
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(31866)))
				{
					return 0d;
				}

				return Math.Abs(GetAbsoluteValue(_styleDictionary[WLD.B(31866)]));
			}
		}

		/// <summary>
		/// Gets the X coordinate of picture origin.
		/// </summary>
		public double G
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(23560)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(23560)]);
			}
		}

		/// <summary>
		/// Gets the Y coordinate of picture origin.
		/// </summary>
		public double H
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(23583)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(23583)]);
			}
		}

		/// <summary>
		/// Gets a value indicating whether the picture has been moved.
		/// </summary>
		public bool I
		{
			get
			{
				bool repositioned = false;

				if (_styleDictionary.ContainsKey(WLD.B(31843)))
				{
					// Only the unit suffix of the left margin decides this; a plain number with no
					// unit reports false, and any recognised unit or percent reports true.
					GetAbsoluteValue(_styleDictionary[WLD.B(31843)], out repositioned);
				}

				return repositioned;
			}
		}

		/// <summary>
		/// Gets a value indicates whether the picture has to be positioned in paragraph or as absolute in &quot;page&quot; coordinates.
		/// </summary>
		public bool J
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(31891)))
				{
					// A missing attribute counts as positioned within the paragraph.
					return true;
				}

				// Any value other than the single matching one, compared without case, means
				// absolute page positioning.
				bool relativeToParagraph = (String.Compare(_styleDictionary[WLD.B(31891)], WLD.B(31924), StringComparison.OrdinalIgnoreCase) == 0);

				return relativeToParagraph;
			}
		}

		/// <summary>
		/// Gets the picture translation.
		/// </summary>
		public Size? K
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(16264)))
				{
					return null;
				}

				// Yields null unless the value holds exactly two comma-separated parts.
				return GetPoint<Size>(_styleDictionary[WLD.B(16264)]);
			}
		}

		/// <summary>
		/// Gets the picture scaling.
		/// </summary>
		public Point? L
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(16365)))
				{
					return null;
				}

				return GetPoint<Point>(_styleDictionary[WLD.B(16365)]);
			}
		}

		/// <summary>
		/// Gets the text wrap style.
		/// </summary>
		public DJD M
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(31939)))
				{
					return DJD.A;
				}

				// Upper-cased with the invariant culture so the comparisons below ignore case; any
				// unknown value falls back to the first wrap style.
				string wrapStyle = _styleDictionary[WLD.B(31939)].ToUpper(CultureInfo.InvariantCulture);
				if (wrapStyle == WLD.B(31968))
				{
					return DJD.A;
				}

				if (wrapStyle == WLD.B(31981))
				{
					return DJD.B;
				}

				if (wrapStyle == WLD.B(31998))
				{
					return DJD.C;
				}

				return DJD.A;
			}
		}

		/// <summary>
		/// Gets the top offset.
		/// </summary>
		public double N
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(23520)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(23520)]);
			}
		}

		/// <summary>
		/// Gets the left offset.
		/// </summary>
		public double O
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(23541)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(23541)]);
			}
		}

		/// <summary>
		/// Gets the width.
		/// </summary>
		public double P
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(15837)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(15837)]);
			}
		}

		/// <summary>
		/// Gets the height.
		/// </summary>
		public double Q
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32015)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(32015)]);
			}
		}

		/// <summary>
		/// Gets the width of the parent frame.
		/// </summary>
		public double R
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32048)))
				{
					// Without the attribute a fixed width of 12.4 is returned, not zero as for the
					// other sizes.
					return 12.4;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(32048)]);
			}
		}

		/// <summary>
		/// Gets the height of the parent frame.
		/// </summary>
		public double S
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32105)))
				{
					// Without the attribute a fixed height of 6.2 is returned.
					return 6.2;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(32105)]);
			}
		}

		/// <summary>
		/// Gets the width of the parent page.
		/// </summary>
		public double T
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32160)))
				{
					return 12.4;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(32160)]);
			}
		}

		/// <summary>
		/// Gets the page y size.
		/// </summary>
		public double U
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32219)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(32219)]);
			}
		}

		/// <summary>
		/// Gets the object z-order.
		/// </summary>
		public int V
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32280)))
				{
					return 0;
				}

				int order;
				// A value that is not a whole number gives z-order 0, the same as a missing
				// attribute.
				if (!Int32.TryParse(_styleDictionary[WLD.B(32280)], out order))
				{
					order = 0;
				}

				return order;
			}
		}

		/// <summary>
		/// Gets value indicating whether the shape is visible.
		/// </summary>
		public bool W
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32307)))
				{
					return true;
				}

				// Recognised true or false words decide the result; any other text keeps the shape
				// visible.
				return GetBooleanValue(_styleDictionary[WLD.B(32307)], true);
			}
		}

		/// <summary>
		/// Gets the border color.
		/// </summary>
		public Color? X
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(16283)))
				{
					return null;
				}

				return ZZC.F(_styleDictionary[WLD.B(16283)]);
			}
		}

		/// <summary>
		/// Gets the fill color.
		/// </summary>
		public Color? Y
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(16302)))
				{
					return null;
				}

				return ZZC.F(_styleDictionary[WLD.B(16302)]);
			}
		}

		/// <summary>
		/// Gets the border size.
		/// </summary>
		public double Z
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(16325)))
				{
					return 0d;
				}

				return GetAbsoluteValue(_styleDictionary[WLD.B(16325)]);
			}
		}

		/// <summary>
		/// Gets value indicating whether to use the picture native size.
		/// </summary>
		public bool AB
		{
			get
			{
				// Always true, since no code here ever assigns the field.
				return _useNativeSize;
			}
		}

		/// <summary>
		/// Gets the picture description.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification="It is difficult to switch to upper case strnigs. As we use only English ASCII subset of the characters there are no differences between lower and upper case comparison.")]
		public string BB
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32320)))
				{
					return null;
				}

				string desc = _styleDictionary[WLD.B(32320)];

				// If we have some description let's try to clean it up, so it contain meaningful image description only. 
				if (!string.IsNullOrEmpty(desc))
				{
					// The matching substring is removed before lower-casing, so the removal is
					// case-sensitive.
					desc = desc.Replace(WLD.B(1303), string.Empty);

					desc = desc.ToLowerInvariant();
				}

				return desc;
			}
		}

		/// <summary>
		/// Gets the color's tint and shade.
		/// </summary>
		public double CB
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(16350)))
				{
					// A missing attribute gives 0.2, the same fallback ReadPercentValue uses for
					// text it cannot parse.
					return 0.2;
				}

				return ReadPercentValue(_styleDictionary[WLD.B(16350)]);
			}
		}

		/// <summary>
		/// Gets the array of rotation angles: X and Y components.
		/// </summary>
		public double[] DB
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(6332)))
				{
					return null;
				}

				string skew = _styleDictionary[WLD.B(6332)];
				if (string.IsNullOrEmpty(skew))
				{
					return null;
				}

				return ReadAngleArray(skew);
			}
		}

		/// <summary>
		/// Gets the shape rotation angle.
		/// </summary>
		public double EB
		{
			get
			{
				if (!_styleDictionary.ContainsKey(WLD.B(32341)))
				{
					return 0d;
				}

				string rotationString = _styleDictionary[WLD.B(32341)];
				if (string.IsNullOrEmpty(rotationString))
				{
					return 0d;
				}

				return ParseAngle(rotationString);
			}
		}

		/// <summary>
		/// Gets the shape bounding box.
		/// </summary>
		public ZED FB
		{
			get
			{
				// The default box applies only when the guarding attribute is missing or holds the
				// one accepted value.
				bool bboxMightExist = !_styleDictionary.ContainsKey(WLD.B(32370)) || (_styleDictionary[WLD.B(32370)] == WLD.B(32389));

				if (!_styleDictionary.ContainsKey(WLD.B(16234)))
				{
					if (bboxMightExist)
					{
						return new ZED(GetAbsoluteValue(DefaultBboxArray[0]), GetAbsoluteValue(DefaultBboxArray[1]), GetAbsoluteValue(DefaultBboxArray[2]), GetAbsoluteValue(DefaultBboxArray[3]));
					}
					else
					{
						return null;
					}
				}

				string bbox = _styleDictionary[WLD.B(16234)];

				if (string.IsNullOrEmpty(bbox))
				{
					return null;
				}

				string[] bboxArray = null;

				int ind = bbox.IndexOfAny(new char[] { ',', ' ' });

				// A value starting with a separator is read from the end, so the last numbers fill
				// the last slots and leading gaps take the defaults.
				if (ind == 0)
				{
					// Take the trailing numbers; the missing ones get the default values.
					int end = bbox.Length - 1;
					bboxArray = new string[DefaultBboxArray.Length];

					// The walk goes from the last slot back to the first, taking one token from
					// the right of the value each time.
					for (int i = (DefaultBboxArray.Length - 1); i >= 0; i--)
					{
						if (end >= 0)
						{
							ind = bbox.LastIndexOfAny(new char[] { ',', ' ' }, end);

							if (ind != -1)
							{
								// Takes the text between the separator and the current end; two
								// separators in a row give an empty token, which converts to 0.
								bboxArray[i] = bbox.Substring(ind + 1, end - ind);
								end = ind - 1;
								continue;
							}
						}

						bboxArray[i] = DefaultBboxArray[i];
					}
				}

				if (bboxArray == null)
				{
					bboxArray = bbox.Split(new char[] { ',', ' ' });
				}

				// Split never returns null, so this guard never fires; the length check below does
				// the real fitting.
				if (bboxArray == null)
				{
					return null;
				}

				if (bboxArray.Length != DefaultBboxArray.Length)
				{
					// Fit the array to the expected length, padding it with the default values.
					var bboxArrayDest = new string[DefaultBboxArray.Length];
					for (int i = 0; i < DefaultBboxArray.Length; i++)
					{
						// Extra tokens are dropped and missing ones take the defaults; for example
						// a value "1 2" gives 1, 2, then default slots 2 and 3.
						bboxArrayDest[i] = i < bboxArray.Length ? bboxArray[i] : DefaultBboxArray[i];
					}

					bboxArray = bboxArrayDest;
				}

				return new ZED(
					GetAbsoluteValue(bboxArray[0]),
					GetAbsoluteValue(bboxArray[1]),
					GetAbsoluteValue(bboxArray[2]),
					GetAbsoluteValue(bboxArray[3]));
			}
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Sets the shape transformation.
		/// </summary>
		/// <param name="rotation">The rotation angle.</param>
		/// <param name="skew">The skew angles array.</param>
		public void GB(string rotation, string skew)
		{
			double[] angles = null;
			double[] xAngle = null;
			double[] skewAngles = null;

			if (!string.IsNullOrEmpty(rotation))
			{
				// Unparsable rotation parts become NaN here, not 0, so the merge below can tell a
				// missing part from a real zero.
				angles = ReadAngleArray(rotation, double.NaN);
			}

			if (!string.IsNullOrEmpty(skew))
			{
				xAngle = ReadAngleArray(skew);
			}

			if (angles != null)
			{
				skewAngles = angles;
			}

			if (xAngle != null || skewAngles != null)
			{
				if (skewAngles == null)
				{
					skewAngles = xAngle;
				}
				else if (xAngle == null)
				{
					// NaN values are replaced by 0.
					for (int i = 0; i < skewAngles.Length; i++)
					{
						if (double.IsNaN(skewAngles[i]))
						{
							skewAngles[i] = 0;
						}
					}
				}
				else
				{
					int index = 0;
					int copyLength = 0;
					double[] longestArray;
					if (angles.Length >= xAngle.Length)
					{
						copyLength = xAngle.Length;
						longestArray = angles;
					}
					else
					{
						copyLength = angles.Length;
						longestArray = xAngle;
					}

					skewAngles = new double[longestArray.Length];

					for (; index < copyLength; index++)
					{
						// Where both arrays have a part, the rotation part wins unless it is NaN,
						// in which case the skew part is used.
						skewAngles[index] = double.IsNaN(angles[index]) ? xAngle[index] : angles[index];
					}

					// Handle the remainder of the longest array.
					for (; index < longestArray.Length; index++)
					{
						// Parts past the shorter array come from the longer one, with NaN turned
						// into 0. For example, rotation "5,x,7" with skew "1" gives 5, 0, 7.
						skewAngles[index] = longestArray[index];

						if (double.IsNaN(skewAngles[index]))
						{
							skewAngles[index] = 0;
						}
					}
				}
			}

			if (skewAngles != null && skewAngles.Length > 0)
			{
				string skewString = string.Empty;

				for (int i = 0; i < (skewAngles.Length - 1); i++)
				{
					skewString += skewAngles[i].ToString(CultureInfo.InvariantCulture) + WLD.B(24926);
				}

				skewString += skewAngles[skewAngles.Length - 1].ToString(CultureInfo.InvariantCulture);

				// Add throws if the key already exists, so this may be called at most once, and
				// only when the style lacks this attribute.
				_styleDictionary.Add(WLD.B(6332), skewString);
			}
		}

		#endregion

		#region Private members

		private static double GetAbsoluteValue(string stringValue, out bool relative)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				relative = false;
				return 0d;
			}

			// Upper-cased so the unit suffix checks ignore case.
			stringValue = stringValue.ToUpperInvariant();

			string valueString = stringValue;
			double unitMul = 1.0;
			relative = true;

			if (stringValue[stringValue.Length - 1] == '%')
			{
				// A percentage keeps the bare number with multiplier 1 and is still reported as
				// relative.
				valueString = stringValue.Substring(0, stringValue.Length - 1); // It is the form X%
			}
			else if (stringValue.EndsWith(WLD.B(32402), StringComparison.Ordinal))
			{
				// Every value is converted to pixels at 96 per inch; for example the 37.795...
				// factor gives 96 / 2.54 per unit, so 2 units become about 75.59.
				unitMul = 96;
				valueString = stringValue.Substring(0, stringValue.Length - 2);
			}
			else if (stringValue.EndsWith(WLD.B(8667), StringComparison.Ordinal))
			{
				unitMul = 37.795275590551181;
				valueString = stringValue.Substring(0, stringValue.Length - 2);
			}
			else if (stringValue.EndsWith(WLD.B(32407), StringComparison.Ordinal))
			{
				unitMul = 3.7795275590551185;
				valueString = stringValue.Substring(0, stringValue.Length - 2);
			}
			else if (stringValue.EndsWith(WLD.B(32412), StringComparison.Ordinal))
			{
				unitMul = JDD.B;
				valueString = stringValue.Substring(0, stringValue.Length - 2);
			}
			else if (stringValue.EndsWith(WLD.B(32417), StringComparison.Ordinal))
			{
				unitMul = JDD.B / 72.0;
				valueString = stringValue.Substring(0, stringValue.Length - 2);
			}
			else if (stringValue.EndsWith(WLD.B(32422), StringComparison.Ordinal))
			{
				// This unit is multiplied by zero, so it always yields 0 while still being
				// reported as relative.
				unitMul = 0.0;
				valueString = stringValue.Substring(0, stringValue.Length - 2);
			}
			else
			{
				// With no unit the number is taken as it stands.
				relative = false;
			}

			if (!string.IsNullOrEmpty(valueString))
			{
				// Text that is not a number once the suffix is cut off gives 0.
				double offset;
				if (!double.TryParse(valueString, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out offset))
				{
					return 0d;
				}
				offset *= unitMul;

				return offset;
			}

			return 0d;
		}

		private static double GetAbsoluteValue(string stringValue)
		{
			bool relative;
			return GetAbsoluteValue(stringValue, out relative);
		}

		private static bool GetBooleanValue(string stringValue, bool defValue)
		{
			if (!string.IsNullOrEmpty(stringValue))
			{
				// Trimmed and upper-cased so surrounding spaces and letter case do not matter.
				string value = stringValue.ToUpperInvariant().Trim();
				if (value == WLD.B(2410) || value == WLD.B(8271))
				{
					return true;
				}

				if (value == WLD.B(8222) || value == WLD.B(8260))
				{
					return false;
				}
			}

			return defValue;
		}

		private static double[] ReadAngleArray(string valueString, double defaultValue)
		{
			// Both comma and space separate parts, so "1, 2" yields an empty middle part that
			// takes the default value.
			string[] elements = valueString.Split(new char[] { ',', ' ' });

			if (elements != null && elements.Length > 0)
			{
				double[] doubles = new double[elements.Length];

				for (int i = 0; i < elements.Length; i++)
				{
					double value = 0.0;
					if (!double.TryParse(elements[i], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
					{
						value = defaultValue;
					}

					doubles[i] = value;
				}

				return doubles;
			}

			return null;
		}

		private static double ReadPercentValue(string stringValue)
		{
			if (string.IsNullOrEmpty(stringValue))
			{
				return 0.2;
			}

			char lasChar = stringValue[stringValue.Length - 1];

			switch (lasChar)
			{
			case '%':
				double percentValue = 0.0;
				stringValue = stringValue.Substring(0, stringValue.Length - 1);

				// Parsed with the invariant culture, like the unit values.
				if (double.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out percentValue))
				{
					percentValue = percentValue / 100.0;

					// Results above 1 are clipped to 1; negative values pass through unchanged.
					return percentValue > 1.0 ? 1.0 : percentValue;
				}

				break;
			case 'F':
			case 'f':
				// The fractional value is normalized by 65536.
				double frationalValue = 0.0;

				stringValue = stringValue.Substring(0, stringValue.Length - 1);

				if (double.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out frationalValue))
				{
					// For example "32768f" gives 0.5.
					frationalValue = frationalValue / 65536.0;

					return frationalValue > 1.0 ? 1.0 : frationalValue;
				}

				break;
			}

			double defaultValue = 0.0;

			// A value that failed as percent or fraction falls through to here, where the suffix
			// is already cut off, and is retried as a plain number.
			if (double.TryParse(stringValue, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out defaultValue))
			{
				return defaultValue > 1.0 ? 1.0 : defaultValue;
			}

			return 0.2;
		}

		private static double[] ReadAngleArray(string valueString)
		{
			return ReadAngleArray(valueString, 0.0);
		}

		private static double ParseAngle(string rotationAngle)
		{
			if (!string.IsNullOrEmpty(rotationAngle))
			{
				// Angles can be expressed in following notation:
				// 45 23f 34fd
				double multiplicator = 1;
				char lastChar = rotationAngle[rotationAngle.Length - 1];

				switch (lastChar)
				{
				case 'F':
				case 'f':
					rotationAngle = rotationAngle.Substring(0, rotationAngle.Length - 1);
					// Fixed-point angle: for example "5898240f" gives 90 degrees.
					multiplicator = 65536;
					break;
				case 'D':
				case 'd':
					// A trailing d is accepted only as part of the fd suffix; a plain d ending
					// gives 0.
					if (rotationAngle.Length >= 2)
					{
						lastChar = rotationAngle[rotationAngle.Length - 2];
						if (lastChar == 'F' || lastChar == 'f')
						{
							rotationAngle = rotationAngle.Substring(0, rotationAngle.Length - 2);
							multiplicator = 65536;
						}
						else
						{
							return 0.0;
						}
					}
					else
					{
						return 0.0;
					}
					break;
				default:
					break;
				}

				double angleValue = 0;
				// Parsed with the invariant culture; unparsable text gives 0.
				if (double.TryParse(rotationAngle, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out angleValue))
				{
					return (angleValue / multiplicator);
				}
			}
						
			return 0;
		}

		private static T? GetPoint<T>(string pointString) where T:struct
		{
			if (!string.IsNullOrEmpty(pointString))
			{
				string[] elements = pointString.Split(new char[] { ',' });

				if (elements != null && elements.Length == 2)
				{
					Type tpoint = typeof(T);
					// T must have a public constructor taking two doubles, or the Invoke below
					// throws.
					System.Reflection.ConstructorInfo pointConstructor = tpoint.GetConstructor(new Type[] { typeof(double), typeof(double) });
					return (T)pointConstructor.Invoke(new object[] { GetAbsoluteValue(elements[0].Trim()), GetAbsoluteValue(elements[1].Trim()) });
				}
			}

			return null;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1308:NormalizeStringsToUppercase", Justification="It is difficult to switch to upper case strnigs. As we use only English ASCII subset of the characters there are no differences between lower and upper case comparison.")]
		private void Parse(string styleString)
		{
			// Styles are written as: xx:yy; xx:yy;
			if (string.IsNullOrEmpty(styleString))
			{
				return;
			}

			// Picture style consists of the style attributes.
			string[] styleAttributes = styleString.Split(new char[] { ';' });
			foreach (string attribute in styleAttributes)
			{
				// Each attribute is splitted in two elements by the ':'. 
				// The first element converted in lower case.
				// The second element is the style element value.
				string[] keyValue = attribute.Split(new char[] { ':' });
				// Parts with no colon or more than one colon are skipped without notice.
				if (keyValue != null && keyValue.Length == 2)
				{
					// A fixed prefix is added to each lower-cased key; every lookup key has to
					// carry the same prefix.
					string key = WLD.B(32427) + keyValue[0].Trim().ToLower(CultureInfo.InvariantCulture);
					string val = keyValue[1].Trim();

					if (!_styleDictionary.ContainsKey(key))
					{
						// A duplicate attribute overwrites the earlier one, so the last occurrence
						// wins.
						_styleDictionary.Add(key, val);
					}
					else
					{
						_styleDictionary[key] = val;
					}
				}
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// The style attributes dictionary.
		/// </summary>
		private Dictionary<string, string> _styleDictionary;

		/// <summary>
		/// The default bounding box values.
		/// </summary>
		private static readonly string[] DefaultBboxArray = new string[] { WLD.B(32440), WLD.B(32451), WLD.B(32440), WLD.B(32451) };

		/// <summary>
		/// Defines whether the image might use the native size, ignoring bounding box.
		/// </summary>
		private bool _useNativeSize = true;

		/// <summary>
		/// Type of the text wrap of the picture.
		/// </summary>
		public enum DJD
		{
			/// <summary>
			/// Wrap text around the top and bottom sides of the object.
			/// </summary>
			A = 0,
			/// <summary>
			/// Wrap text around the square bounding box of the object.
			/// </summary>
			B = 1,
			/// <summary>
			/// Wrap text tightly around the object.
			/// </summary>
			C = 2
		}

		#endregion
	}
}
