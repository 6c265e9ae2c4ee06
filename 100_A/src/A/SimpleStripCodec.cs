/*
 * Chooses the strip writer for a sample layout. A packed writer is used when JY.H of sampleInfo.C
 * gives the default JY.HY value; otherwise the writer is chosen by the first entry of
 * sampleInfo.C.
 */
using ImageGear.Core;
using NUB = A.VN;
using WAB = A.OQ;
namespace A
{
	internal class SimpleStripCodec : NUB.KUB
	{
		public SimpleStripCodec()
		{
		}
		public override NUB.LUB A(ImGearDIB dib, VN.DUB info, RL context, OX sampleInfo, WAB output)
		{
			NUB.LUB writer = null;
			if (JY.H(sampleInfo.C) == default(JY.HY))
			{
				writer = new PackedStripWriter(dib, info, output);
			}
			else
			{
				// Only the first entry is checked. 2, 4 and 8 share the byte writer, 12 and 16 get
				// their own writers, and any other value raises EU_UNSUPPORTED_SAMPLE_FORMAT.
				int bitDepth = sampleInfo.C[0];
				switch (bitDepth)
				{
				case 2:
				case 4:
				case 8:
					writer = new ByteStripWriter(dib, info, output);
					break;
				case 12:
					writer = new TwelveBitStripWriter(dib, info, output);
					break;
				case 16:
					writer = new ShortStripWriter(dib, info, output);
					break;
				default:
					ImGearException.ThrowError(ImGearErrorCodes.EU_UNSUPPORTED_SAMPLE_FORMAT);
					break;
				}
			}
			return writer;
		}
		/// <summary>
		/// Reports this codec as the Simple strip codec type.
		/// </summary>
		public override VN.StripCodecType B
		{
			get
			{
				return VN.StripCodecType.Simple;
			}
		}
	}
}
