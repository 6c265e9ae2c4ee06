/*
 * Turns spreadsheet colour references and pattern fills into WPF colours and brushes, and adds a
 * setter to the given CYC style when a colour resolves. ResolveColorString and ApplyFillToElement
 * both go through ResolveColor(ColorType, FPC, out bool). That method tries a theme colour, an
 * explicit rgb value, an indexed colour and an automatic colour, in that order. It falls back to
 * ResolveIndexColor and ResolveSystemColor, then applies any tint. The FPC argument provides theme
 * colours through its Z method and optional custom index colours through Settings.CustomColors.
 * Two further ResolveColor overloads work on a hex rgb value with a shade or tint given directly.
 */
#define CODE_ANALYSIS

#region MSFT

#region Using directives

using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using System.Diagnostics.CodeAnalysis;


using V = DocumentFormat.OpenXml.Vml;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using w = DocumentFormat.OpenXml.Wordprocessing;
using x = DocumentFormat.OpenXml.Spreadsheet;
using DrawingSystemColorValues = DocumentFormat.OpenXml.Drawing.SystemColorValues;

using Converters.Utils;

#endregion

namespace Converters
{
#endregion

    /// <summary>
    /// Holds no state: every method is static and reads only its arguments, the FPC passed in and
    /// the platform SystemColors.
    /// </summary>
    internal static class JPC
    {
		/// <summary>
		/// Resolves the colour and, only when one was found, wraps it in a SolidColorBrush, adds a
		/// setter built by NQC.G for FRC.N to the style and returns the brush. A null reference
		/// leaves aFound false, so the result is null and the style is left unchanged.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Impossible to reduce the number of types to which it is coupled.")]
		public static Brush ResolveColorString(x.Color aRef, CYC style, FPC aLocalProcessing)
		{			
			Brush aResult = null;
			bool aFound = false;
			Color aCol = default(Color);
			if (aRef != null)
				aCol = ResolveColor(aRef, aLocalProcessing, out aFound);

			if (aFound)
			{
				// The brush is assigned to aResult inside the call argument, so the returned brush
				// is the same instance the setter holds.
				SetterBase aSetter = NQC.G(FRC.N, aResult = new SolidColorBrush(aCol));
				style.Setters.Add(aSetter);
			}
			return aResult;
		}

		/// <summary>
		/// Only pattern fills are handled; a fill without a PatternFill returns at once and adds
		/// nothing to the style.
		/// </summary>
		public static void ApplyFillToElement<TElement>(x.Fill aFill, CYC style, FPC aLocalProcessing)
			where TElement : FRC
		{
			x.PatternFill aPattern = aFill.PatternFill;
			if (aPattern == null)
				return;

			// Both colours are resolved before the pattern type is read; a missing colour element
			// just leaves its found flag false.
			bool bgFound = false;
			Color aBgCol = default(Color);
			aBgCol = ResolveColor(aPattern.BackgroundColor, aLocalProcessing, out bgFound);

			bool fgFound = false;
			Color aFgCol = default(Color);
			aFgCol = ResolveColor(aPattern.ForegroundColor, aLocalProcessing, out fgFound);

			// A missing or unset pattern type means no brush is built and no setter is added.
			if (aPattern.PatternType != null)                
				if (aPattern.PatternType.HasValue)
				{
					Brush aBrush = null;
					switch (aPattern.PatternType.Value)
					{
						// With no pattern the cell shows its background colour, so the brush uses
						// the background colour.
						case x.PatternValues.None:
							if (bgFound)							
								aBrush = new SolidColorBrush(aBgCol);							
							break;
						// A solid pattern is painted with the foreground colour, so the brush uses
						// aFgCol and ignores the background.
						case x.PatternValues.Solid:
							if (fgFound)
								aBrush = new SolidColorBrush(aFgCol);
							break;
						#region Not implemented
						// This case and every pattern below it leave aBrush null, so the style
						// gets no fill setter for them.
						case x.PatternValues.DarkDown:
							break;
						case x.PatternValues.DarkGray:
							break;
						case x.PatternValues.DarkGrid:
							break;
						case x.PatternValues.DarkHorizontal:
							break;
						case x.PatternValues.DarkTrellis:
							break;
						case x.PatternValues.DarkUp:
							break;
						case x.PatternValues.DarkVertical:
							break;
						case x.PatternValues.Gray0625:
							break;
						case x.PatternValues.Gray125:
							break;
						case x.PatternValues.LightDown:
							break;
						case x.PatternValues.LightGray:
							break;
						case x.PatternValues.LightGrid:
							break;
						case x.PatternValues.LightHorizontal:
							break;
						case x.PatternValues.LightTrellis:
							break;
						case x.PatternValues.LightUp:
							break;
						case x.PatternValues.LightVertical:
							break;
						case x.PatternValues.MediumGray:
							break;
						#endregion
					}
					
					// The setter is typed by TElement and targets GRC.V, so one method serves
					// every element type derived from FRC.
					if (aBrush != null)
						style.Setters.Add(NQC.G<TElement>(GRC.V, aBrush));
				}
		}

		/// <summary>
		/// Convert an rgb color with an optional shade and tint to a color
		/// </summary>
		/// <param name="rgb"></param>
		/// <param name="shade"></param>
		/// <param name="tint"></param>
		/// <returns></returns>
		public static Color ResolveColor(HexBinaryValue rgb, StringValue shade, StringValue tint)
		{
			// rgb must hold a value, because MDD.I is given rgb.Value before any check. The shade
			// is applied first, then the tint, both as hex strings scaled to 0..1.
			Color aColor = MDD.I(rgb.Value);
			if (shade != null)
				if (shade.HasValue)
				{
					// Base 16 parse: for shade "80", aW = 128 / 255 ≈ 0.502, so F is roughly
					// halved.
					double aW = (double)Convert.ToUInt32(shade.Value, 16) / 255.0f;
					MDD.LDD aHSL = MDD.K(aColor);
                    aHSL.F = aHSL.F * aW;
					aColor = MDD.L(aHSL);
				}
			if (tint != null)
				if (tint.HasValue)
				{
					double aW = (double)Convert.ToUInt32(tint.Value, 16) / 255.0f;
					MDD.LDD aHSL = MDD.K(aColor);
					aHSL.G(false);
                    // F moves towards 1 as aW falls: with aW = 0.5 and F = 0.4 the result is 0.4 ×
                    // 0.5 + 0.5 = 0.7. With aW = 1 F is unchanged.
                    aHSL.F = aHSL.F * aW + (1 - aW);
					aHSL.G(true);
					aColor = MDD.L(aHSL);
				}
			return aColor;
		}

		/// <summary>
		/// Convert an rgb color with an optional tint to a color
		/// </summary>
		/// <param name="rgb"></param>
		/// <param name="tint"></param>
		/// <returns></returns>
		public static Color ResolveColor(HexBinaryValue rgb, DoubleValue tint)
		{
			Color aColor = MDD.I(rgb.Value);
			if (tint != null)
				if (tint.HasValue)
				{
					// The tint is a number here, not a hex string, but it is still divided by 255.
					// For tint 128, aW ≈ 0.502 and the same blend as the string overload follows.
					double aW = (double)tint.Value / 255.0f;
					MDD.LDD aHSL = MDD.K(aColor);
					aHSL.G(false);
                    aHSL.F = aHSL.F * aW + (1 - aW);
					aHSL.G(true);
					aColor = MDD.L(aHSL);
				}
			return aColor;
		}

		/// <summary>
		/// Resolve a X color
		/// </summary>
		/// <param name="aRef"></param>
		/// <param name="aLocalProcessing"></param>
		/// <param name="found"></param>
		/// <returns></returns>
		public static Color ResolveColor(x.ColorType aRef, FPC aLocalProcessing, out bool found)
		{
			// found stays false and default(Color) is returned when aRef is null or has none of
			// theme, rgb, indexed or a true auto value.
			found = false;
			Color aColor = default(Color);
			if (aRef != null)
			{
				// Theme wins over every other attribute; Z on the FPC receives the theme index,
				// and its result is used as the colour.
				if (aRef.Theme != null)				
					if (aRef.Theme.HasValue)
					{
						aColor = aLocalProcessing.Z(aRef.Theme.Value);
						found = true;
					}
				// Each later source is tried only while found is still false, so only the first
				// attribute that is set counts.
				if (!found)
					if (aRef.Rgb != null)
						if (aRef.Rgb.HasValue)
						{
							aColor = MDD.I(aRef.Rgb.Value);
							found = true;
						}
				if (!found)
					if (aRef.Indexed != null)
						if (aRef.Indexed.HasValue)
						{
							// Custom colours replace only the first 64 indices. Higher indices, or
							// an empty or missing custom list, fall back to the built-in table.
							// Indices past the end of the custom list also fall back to the
							// built-in table.
							if (aLocalProcessing.Settings.CustomColors != null)
								if (aLocalProcessing.Settings.CustomColors.Count > 0)
									if (aRef.Indexed.Value < 64 && aRef.Indexed.Value < aLocalProcessing.Settings.CustomColors.Count)
										aColor = aLocalProcessing.Settings.CustomColors[(int)aRef.Indexed.Value];
									else
										aColor = JPC.ResolveIndexColor(aRef.Indexed.Value);
								else
									aColor = JPC.ResolveIndexColor(aRef.Indexed.Value);
							else
								aColor = JPC.ResolveIndexColor(aRef.Indexed.Value);
							found = true;
						}
				// Auto is used only when its value is true; Auto = false leaves found false.
				if (!found)
					if (aRef.Auto != null)
						if (aRef.Auto.HasValue)
							if (aRef.Auto.Value)
							{
								// found is set by ResolveSystemColor, which sets it to true for
								// Background and returns SystemColors.DesktopColor.
								aColor = JPC.ResolveSystemColor(DrawingSystemColorValues.Background, out found);
							}
				// Tint is applied only to a colour that was found, and whichever source supplied
				// it.
				if (found)
					if (aRef.Tint != null)
						if (aRef.Tint.HasValue)
						{
							double aTint = aRef.Tint.Value;
							// A zero tint is skipped, so the colour does not go through MDD.K and
							// MDD.L.
							if (aTint != 0)
							{
								MDD.LDD aHSL = MDD.K(aColor);
								// A negative tint scales F down, and a positive one moves it
								// towards 255. For F = 200: tint −0.25 gives 200 × 0.75 = 150;
								// tint 0.5 gives 100 + 127.5 = 227.5.
								if (aTint < 0)
									aHSL.F = aHSL.F * (1 + aTint);
								else
									if (aTint > 0)
										aHSL.F = aHSL.F * (1.0f - aTint) + (255.0f - 255.0f * (1.0f - aTint));
								aColor = MDD.L(aHSL);
							}
						}

			}
			return aColor;
		}

		#region Utils

		/// <summary>
		/// found starts true and only the default branch resets it, so any value not listed returns
		/// default(Color) with found false.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Impossible to reduce the complexity, this code is easy to understand.")]
		public static Color ResolveSystemColor(DrawingSystemColorValues aColorValue, out bool found)
		{
			found = true;
			switch (aColorValue)
			{
				case DrawingSystemColorValues.ActiveBorder:
					return SystemColors.ActiveBorderColor;
				case DrawingSystemColorValues.ActiveCaption:
					return SystemColors.ActiveCaptionColor;
				case DrawingSystemColorValues.ApplicationWorkspace:
					return SystemColors.AppWorkspaceColor;
				case DrawingSystemColorValues.Background:
					return SystemColors.DesktopColor;
				case DrawingSystemColorValues.ButtonFace:
					return SystemColors.ControlColor;
				case DrawingSystemColorValues.ButtonHighlight:
					return SystemColors.ControlLightColor;
				case DrawingSystemColorValues.ButtonShadow:
					return SystemColors.ControlDarkColor;
				case DrawingSystemColorValues.ButtonText:
					return SystemColors.ControlTextColor;
				case DrawingSystemColorValues.CaptionText:
					return SystemColors.ActiveCaptionTextColor;
				case DrawingSystemColorValues.GradientActiveCaption:
					return SystemColors.GradientActiveCaptionColor;
				case DrawingSystemColorValues.GradientInactiveCaption:
					return SystemColors.GradientInactiveCaptionColor;
				case DrawingSystemColorValues.GrayText:
					return SystemColors.GrayTextColor;
				case DrawingSystemColorValues.Highlight:
					return SystemColors.HighlightColor;
				case DrawingSystemColorValues.HighlightText:
					return SystemColors.HighlightTextColor;
				case DrawingSystemColorValues.HotLight:
					return SystemColors.HotTrackColor;
				case DrawingSystemColorValues.InactiveBorder:
					return SystemColors.InactiveBorderColor;
				case DrawingSystemColorValues.InactiveCaption:
					return SystemColors.InactiveCaptionColor;
				case DrawingSystemColorValues.InactiveCaptionText:
					return SystemColors.InactiveCaptionTextColor;
				case DrawingSystemColorValues.InfoBackground:
					return SystemColors.InfoColor;
				case DrawingSystemColorValues.InfoText:
					return SystemColors.InfoTextColor;
				case DrawingSystemColorValues.Menu:
					return SystemColors.MenuColor;
				case DrawingSystemColorValues.MenuBar:
					return SystemColors.MenuBarColor;
				case DrawingSystemColorValues.MenuHighlight:
					return SystemColors.MenuHighlightColor;
				case DrawingSystemColorValues.MenuText:
					return SystemColors.MenuTextColor;
				case DrawingSystemColorValues.ScrollBar:
					return SystemColors.ScrollBarColor;
				// ThreeDDarkShadow and ThreeDLight reuse the same colours as ButtonShadow and
				// ButtonHighlight.
				case DrawingSystemColorValues.ThreeDDarkShadow:
					return SystemColors.ControlDarkColor;
				case DrawingSystemColorValues.ThreeDLight:
					return SystemColors.ControlLightColor;
				case DrawingSystemColorValues.Window:
					return SystemColors.WindowColor;
				case DrawingSystemColorValues.WindowFrame:
					return SystemColors.WindowFrameColor;
				case DrawingSystemColorValues.WindowText:
					return SystemColors.WindowTextColor;
				default:
					found = false;
					return default(Color);
			}
		}

		/// <summary>
		/// Resolve indexed color
		/// </summary>
		/// <param name="aIndex"></param>
		public static Color ResolveIndexColor(UInt32 aIndex)
		{
			// Indices 0 to 63 map to fixed hex strings passed to MDD.I. Index 64 maps to the
			// window text colour, and 65 and every higher index map to the window colour. Case
			// order does not matter because each case returns.
			switch (aIndex)
			{
				case 0: return MDD.I("FF4B4B4B");
				case 1: return MDD.I("FF5C5C5C");
				case 2: return MDD.I("FF6D6D6D");
				case 3: return MDD.I("FF7E7E7E");
				case 4: return MDD.I("FF8F8F8F");
				case 5: return MDD.I("FFA0A0A0");
				case 6: return MDD.I("FFB1B1B1");
				case 7: return MDD.I("FFC2C2C2");
				case 8: return MDD.I("FF4B4B4B");
				case 9: return MDD.I("FF5C5C5C");
				case 10: return MDD.I("FF6D6D6D");
				case 11: return MDD.I("FF7E7E7E");
				case 12: return MDD.I("FF8F8F8F");
				case 13: return MDD.I("FFA0A0A0");
				case 14: return MDD.I("FFB1B1B1");
				case 15: return MDD.I("FFC2C2C2");
				case 16: return MDD.I("FFD3D3D3");
				case 17: return MDD.I("FFE4E4E4");
				case 18: return MDD.I("FFF5F5F5");
				case 19: return MDD.I("FFFFFFFF");
				case 20: return MDD.I("FF000000");
				case 21: return MDD.I("FF111111");
				case 22: return MDD.I("FF222222");
				case 23: return MDD.I("FF333333");
				case 24: return MDD.I("FF444444");
				case 25: return MDD.I("FF555555");
				case 26: return MDD.I("FF666666");
				case 27: return MDD.I("FF777777");
				case 28: return MDD.I("FF888888");
				case 29: return MDD.I("FF999999");
				case 30: return MDD.I("FFAAAAAA");
				case 31: return MDD.I("FFBBBBBB");
				case 32: return MDD.I("FFF5F5F5");
				case 33: return MDD.I("FFB1B1B1");
				case 34: return MDD.I("FFA0A0A0");
				case 35: return MDD.I("FFC2C2C2");
				case 36: return MDD.I("FF000000");
				case 37: return MDD.I("FFD3D3D3");
				case 38: return MDD.I("FF111111");
				case 39: return MDD.I("FF8F8F8F");
				case 40: return MDD.I("FFD1D1D1");
				case 41: return MDD.I("FF777777");
				case 42: return MDD.I("FFF4F4F4");
				case 43: return MDD.I("FFE5E5E5");
				case 44: return MDD.I("FFD6D6D6");
				case 45: return MDD.I("FFC7C7C7");
				case 46: return MDD.I("FFB8B8B8");
				case 47: return MDD.I("FFA9A9A9");
				case 48: return MDD.I("FF9A9A9A");
				case 49: return MDD.I("FF8B8B8B");
				case 50: return MDD.I("FF7C7C7C");
				case 51: return MDD.I("FF6D6D6D");
				case 52: return MDD.I("FF5E5E5E");
				case 53: return MDD.I("FF4F4F4F");
				case 54: return MDD.I("FF404040");
				case 55: return MDD.I("FF313131");
				case 56: return MDD.I("FF222222");
				case 57: return MDD.I("FF131313");
				case 58: return MDD.I("FF040404");
				case 59: return MDD.I("FFF5F5F5");
				case 60: return MDD.I("FFE4E4E4");
				case 61: return MDD.I("FF555555");
				case 62: return MDD.I("FFFFFFFF");
				// This case comes before 63 in the list, but the switch picks by value, so 63
				// still reaches its own entry.
				case 64: return SystemColors.WindowTextColor;
				case 63: return MDD.I("FF707070");
				case 65:
				default:
					return SystemColors.WindowColor;
			}
		}
		#endregion
	
	}
}
