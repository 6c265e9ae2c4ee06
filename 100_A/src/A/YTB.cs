/*
 * Reports the Group34 codec type through B, and its A method builds an AUB from image and
 * parameters only.
 */
using ImageGear.Core;
using ImageGear.Formats.TIF;

namespace A
{
	// Group 3/4 strip codec factory
	internal class YTB : GTB.ATB
	{
		public YTB() : base()
		{
		}

		public override GTB.BTB A(ImageGear.Core.ImGearDIB image, GTB.WSB parameters, FH stream, CH options)
		{
			return new AUB(image, parameters);
		}

		public override GTB.StripCodecType B
		{
			get { return GTB.StripCodecType.Group34; }
		}
	}
}
