/*
 * Chooses the JPEG strip decoder: CAC when the interchange-format tag exists or GTB.QAB accepts
 * the first strip, and there is only one strip; DAC when info.UH points at an AYB.A marker;
 * otherwise EAC.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.TIF;
using AYB = A.PZB.AYB;

namespace A
{
	internal abstract class BAC : GTB.BTB
	{
		protected BAC()
		{
		}

		public static BAC GB(ImGearDIB dib, GTB.WSB info, FH stream)
		{
			if (info.EP(ImageGear.Formats.ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT) != null || GTB.QAB(stream, info.GH[0]))
			{
				if (info.GH.Length == 1)
				{
					return new CAC(dib, info, stream);
				}
			}
			if (info.UH > 0 && BAC.HasMarkerAt(stream, info.UH))
			{
				return new DAC(dib, info, stream);
			}
			return new EAC(dib, info, stream);
		}

		/// <summary>
		/// On a match the stream is left at the marker; otherwise it stays two bytes past offset.
		/// </summary>
		private static bool HasMarkerAt(FH stream, int offset)
		{
			stream.SB((long)offset, EZ.A);
			AYB marker = (AYB)(ushort)stream.HC();
			if (marker != AYB.A)
			{
				return false;
			}
			stream.SB(-2L, EZ.B);
			return true;
		}
	}
}
