/*
 * Combines a palette color with a second color into a fully opaque System.Drawing.Color.
 * ResolveColor turns both IImGearRGBQuad inputs into colors, then ANDs their channels when the
 * color-key flag is set, alpha-blends them when the opacity value is below 255, and otherwise
 * returns the first color unchanged.
 */
using System.Drawing;
using ImageGear.Core;

namespace AnnotationConversion
{
	/// <summary>
	/// Color blending helpers.
	/// </summary>
	internal class ColorMath
	{
		public ColorMath()
		{
		}

		public static Color AlphaBlend (Color cOriginal, Color cEmableColor)
		{
			uint a = cOriginal.A;
			uint r = cOriginal.R;
			uint g = cOriginal.G;
			uint b = cOriginal.B;

			// Weighted sum over 255: with a = 128, R = 200 and a second R of 0, (200*128 +
			// 0*127)/255 = 100; the largest possible sum, 255*255, still fits a byte after the
			// division.
			r = ((r * a) + cEmableColor.R * (255 - a));
			g = ((g * a) + cEmableColor.G * (255 - a));
			b = ((b * a) + cEmableColor.B * (255 - a));
			return Color.FromArgb (255, (byte)(r/255), (byte)(g/255), (byte)(b/255));              
		}

		public static Color BitwiseAnd (Color cOriginal, Color cEmableColor)
		{
			return Color.FromArgb (255,cOriginal.R & cEmableColor.R,
				cOriginal.G & cEmableColor.G,
				cOriginal.B & cEmableColor.B);
		}

		public static Color ResolveColor ( bool bColorKey, int nColor, IImGearRGBQuad quad, IImGearRGBQuad cEmableColor )
		{
			Color color = Color.FromArgb( (int)cEmableColor.Red, (int)cEmableColor.Green, (int)cEmableColor.Blue );
			Color cOriginal = Color.FromArgb( (int)quad.Red, (int)quad.Green, (int)quad.Blue );
			
			if ( bColorKey ) 
				return BitwiseAnd ( cOriginal, color );
			
			if ( nColor < 255 )  
			{
				cOriginal = Color.FromArgb ( nColor, cOriginal );
				return AlphaBlend ( cOriginal, color );
			}
			return cOriginal;
		}

	}
}
