/*
 * Creates the decoder for a JPEG-compressed TIFF strip. Compression JPEG goes through the header
 * checks in BAC.GB, JPEG_2 always gets a CAC, and any other value raises
 * ImGearErrorInvalidMetadataTag.
 */
using ImageGear.Core;
using ImageGear.Formats.TIF;

namespace A
{
	internal class ZZB : GTB.ATB
	{
		public ZZB()
		{
		}

		public override GTB.BTB A(ImGearDIB dib, GTB.WSB info, FH stream, CH context)
		{
			GTB.BTB result = null;
			stream.FC = XY.B;
			switch (info.VG)
			{
			case ImGearTIFFCompression.JPEG:
				result = BAC.GB(dib, info, stream);
				break;
			case ImGearTIFFCompression.JPEG_2:
				result = new CAC(dib, info, stream);
				break;
			default:
				ImGearException.ThrowError(ImGearErrorCodes.ImGearErrorInvalidMetadataTag);
				break;
			}
			return result;
		}

		public override GTB.StripCodecType B
		{
			get
			{
				return GTB.StripCodecType.JPEG;
			}
		}
	}
}
