using System;
using System.Reflection;
using System.Windows.Media;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Vml;

namespace ImageGear.Formats.Office.OpenXml.Renderer
{
	/// <summary>
	/// extensions class which contains some common methods for simplification renderer code.
	/// </summary>
	internal static class Extensions
	{
		#region Vml

		/// <summary>
		/// A helper function that accesses an attribute on an OpenXML element.
		/// </summary>
		/// <param name="e">The element holding the attribute</param>
		/// <param name="propertyName">The name of the property whose value is to be returned</param>
		/// <returns>If property is found, and is a simple value type, it returns that property value. Otherwise returns null</returns>
		public static OpenXmlSimpleType GetProperty(this OpenXmlElement e, string propertyName)
		{
			// Looks the property up by name with reflection on the runtime type. The result is
			// null when the element is null, the property is missing or unreadable, or its value
			// is not a simple type.
			if (e != null)
			{
				PropertyInfo part = e.GetType().GetProperty(propertyName);
				if (part != null &&
					part.CanRead)
				{
					object value = part.GetValue(e, null);
					return value as OpenXmlSimpleType;
				}
			}

			return null;
		}

		/// <summary>
		/// resolves shapetype from element
		/// </summary>
		/// <param name="e">openxml element</param>
		/// <returns>shapetype</returns>
		public static Shapetype GetShapeType(this OpenXmlElement e)
		{
			// Resolves the type reference against sibling shape type elements only. The result is
			// null when the element has no parent or no matching sibling.
			OpenXmlSimpleType attribute = e.GetProperty("Type");
			if (attribute != null && e.Parent != null)
			{
				string id = attribute.InnerText;
				if (!string.IsNullOrEmpty(id))
				{
					// A leading '#' marks a reference, so it is removed before comparing with the
					// shape type Id.
					if (id[0] == '#')
					{
						id = id.Substring(1);
					}

					foreach (OpenXmlElement element in e.Parent.ChildElements)
					{
						Shapetype shapeType = element as Shapetype;
						if (shapeType != null &&
							(string)shapeType.Id == id)
						{
							return shapeType;
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// get formulas from vml.
		/// </summary>
		/// <param name="e">openxml element</param>
		/// <param name="context">formula context</param>
		/// <returns>vml formula</returns>
		public static PDD GetFormulas(this OpenXmlElement e, EJD context)
		{
			if (e != null)
			{
				// Only direct children are searched, and the first formulas element found wins.
				foreach (OpenXmlElement element in e.Elements())
				{
					Formulas formulas = element as Formulas;
					if (formulas != null)
					{
						return new PDD(formulas, context);
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Scales the elements of the specified coordinate pair with the scaling factor.
		/// </summary>
		/// <param name="pair">A DrawingML vector object which defines a coordinate pair {x, y}</param>
		/// <param name="scalingFactor">Scaling factor</param>
		/// <returns>Scaled coordinates</returns>
		public static double[] ScaleCoordinates(double[] pair, double scalingFactor)
		{
			// The array is changed in place and the same instance is returned.
			if (pair == null)
			{
				return null;
			}

			for (int i = 0; i < pair.Length; i++)
			{
				pair[i] *= scalingFactor;
			}

			return pair;
		}

		/// <summary>
		/// Parses color.
		/// </summary>
		/// <param name="vmlColor">CSS value for color</param>
		/// <returns>Color or null if reading failed.</returns>
		public static Color? GetColor(string vmlColor)
		{
			try
			{
				if (!string.IsNullOrEmpty(vmlColor))
				{
					// Only the text before the first space, newline or bracket is treated as the
					// colour, except that an rgb function is kept whole up to its ')'. For example,
					// "red [2]" is read as "red".
					int searchStart = vmlColor.StartsWith(StaticStrings.RgbColor, StringComparison.OrdinalIgnoreCase)
						? Math.Max(0, vmlColor.IndexOf(')'))
						: 0;
					int separator = vmlColor.IndexOfAny(new[] { ' ', '\n', '\t', '\f', '\r', '[', ']' }, searchStart);
					if (separator != -1)
					{
						vmlColor = vmlColor.Substring(0, separator).Trim();
					}

					// Upper-casing makes the prefix checks and the rgb( match work regardless of
					// letter case.
					vmlColor = vmlColor.ToUpperInvariant();

					if (vmlColor.StartsWith(StaticStrings.HashColor, StringComparison.Ordinal))
					{
						// ARGB color
						return (Color)ColorConverter.ConvertFromString(vmlColor);
					}

					if (!vmlColor.StartsWith(StaticStrings.RgbColor, StringComparison.Ordinal))
					{
						// Named color
						return (Color)ColorConverter.ConvertFromString(vmlColor);
					}

					// RGB function color
					int bracketStart = vmlColor.IndexOf('(');
					// The first ')' anywhere is used, and at least one character must lie between
					// the brackets.
					int bracketEnd = vmlColor.IndexOf(')', 0);

					if (bracketStart != -1 && bracketEnd != -1 && bracketEnd - bracketStart >= 2)
					{
						vmlColor = vmlColor.Substring(bracketStart + 1, bracketEnd - bracketStart - 1);
						string[] tokens = vmlColor.Split(',');
						if (tokens.Length == 3)
						{
							tokens[0] = tokens[0].Trim();
							tokens[1] = tokens[1].Trim();
							tokens[2] = tokens[2].Trim();
							// Percentages are accepted only when all three components end in '%'.
							// A mixed form yields null.
							if (tokens[0].EndsWith(StaticStrings.Percent, StringComparison.Ordinal))
							{
								if (tokens[1].EndsWith(StaticStrings.Percent, StringComparison.Ordinal)
									&& tokens[2].EndsWith(StaticStrings.Percent, StringComparison.Ordinal))
								{
									double[] dRGB = new double[3];
									for (int i = 0; i < 3; i++)
									{
										if (!double.TryParse(tokens[i].Substring(0, tokens[i].Length - 1), out dRGB[i]))
											return null;

										// Values are capped at 100%, which maps to 255. For
										// example, 50% becomes (byte)127.5, which is 127.
										if (dRGB[i] > 100)
											dRGB[i] = 100;
									}

									return new Color
									{
										A = 255,
										R = (byte)(255d * (dRGB[0] / 100.0d)),
										G = (byte)(255d * (dRGB[1] / 100.0d)),
										B = (byte)(255d * (dRGB[2] / 100.0d))
									};
								}
							}
							else
							{
								// Colors are 0-255
								int[] iRGB = new int[3];
								for (int i = 0; i < 3; i++)
								{
									if (!int.TryParse(tokens[i], out iRGB[i]))
										return null;

									// Values are capped at 255 before the byte cast. Negative
									// values are not raised to zero.
									if (iRGB[i] > 255)
										iRGB[i] = 255;
								}

								return new Color
								{
									A = 255,
									R = (byte)iRGB[0],
									G = (byte)iRGB[1],
									B = (byte)iRGB[2]
								};
							}
						}
					}
				}
			}
			catch (FormatException)
			{
			}

			// Empty input, unmatched forms, failed number parsing and a FormatException from the
			// converter all end here with null.
			return null;
		}

		/// <summary>
		/// Parses vector (fixed? 70% factor etc).
		/// </summary>
		/// <param name="value">VML value</param>
		/// <param name="defValue">Current default value to which 'f' will map if used.</param>
		/// <returns>Parsed fixed value</returns>
		public static double ParseFixed(string value, double defValue = 0)
		{
			// The result is always clamped to the range [-1, 1]. For example, "150%" gives 1, and
			// "32768f" gives 0.5.
			if (string.IsNullOrEmpty(value))
				return defValue;

			double v = defValue;
			int i;
			if (value.EndsWith(StaticStrings.Percent, StringComparison.Ordinal))
			{
				// 40% - percentage value. Convert to range [-1, 1]
				if (double.TryParse(value.TrimEnd('%'), out v))
					v /= 100;
			}
			else if (value.EndsWith(StaticStrings.Fixed, StringComparison.OrdinalIgnoreCase))
			{
				// 23625f = fixed point value where 65536 represent 1. Convert to range [-1, 1]
				if (int.TryParse(value.Substring(0, value.Length - 1), out i))
					v = i / 65536.0;
			}
			else if (!double.TryParse(value, out v))
			{
				// A failed TryParse writes 0 to v, so the default has to be restored explicitly. A
				// failed percent or fixed-point parse is not restored and yields 0.
				v = defValue;
			}

			return Math.Max(-1, Math.Min(1, v));
		}

		/// <summary>
		/// Parses vector (fixed? 70% factor etc).
		/// </summary>
		/// <param name="value">VML value</param>
		/// <returns>Parsed fixed value</returns>
		public static double ParseFixedPositiveOnly(string value)
		{
			// The default is 1 here, so empty input yields 1, and negative results are raised to
			// 0.
			return Math.Max(0, ParseFixed(value, 1));
		}

		#endregion // Vml
	}
}
