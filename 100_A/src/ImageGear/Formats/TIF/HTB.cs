/*
 * Builds the LZW strip decoders for a TIFF page. A picks the decoder class from the runtime type
 * of the destination image, and B reports the strip codec type this factory stands for.
 */
using System;

using ImageGear.Core;
using A;

namespace ImageGear.Formats.TIF
{
	#region class ImGearGroupXCodec

	/// <summary>
	/// Summary description for ImGearGroupXCodec.
	/// </summary>
	internal class HTB : GTB.ATB
	{
		#region constructor ImGearGroupXCodec
		public HTB()
		{
		}
		#endregion

		#region method ImGearCCITTCodecFactory.CreateDecoder

		public override GTB.BTB A(ImGearDIB image, GTB.WSB directory, FH stream, CH codecInterface)
		{
			// Images of type SK get KTB, which rebuilds its LZW table on each call; every other
			// image gets JTB.
			if (image is SK)
				return new KTB(image, directory, stream);
			else
				return new JTB(image, directory, stream);
		}

		#endregion

		#region properties
		#region property ImGearCCITTCodecFactory.Type

		public override GTB.StripCodecType B
		{
			get { return GTB.StripCodecType.LZW; }
		}
		#endregion
		#endregion
	}
	#endregion
}
