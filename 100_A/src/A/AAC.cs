/*
 * Provides a JPEG strip codec type whose A method builds an FAC from the image, strip info and
 * options.
 */
using ImageGear.Core;
using ImageGear.Formats.TIF;

namespace A
{
	internal class AAC : GTB.DTB
	{
		public AAC()
		{
		}

		public override GTB.ETB A(ImGearDIB dib, GTB.WSB info, FH stream, FX options, EQ context)
		{
			return new FAC(dib, info, options);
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
