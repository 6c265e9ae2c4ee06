/*
 * Factory for the strip writers used when TIFF data is saved; each method passes its arguments
 * straight to one constructor. A and B take the same arguments and differ only in building QTB or
 * RTB. C builds STB and adds an image and a block width. D builds TTB and adds an image and two
 * flags.
 */
using ImageGear.Core;
using A;
using ImageGear.Formats.Common;

namespace ImageGear.Formats.TIF
{
	#region class ImGearTIFCodecFactory
	/// <summary>
	/// Creates the codecs used to write TIFF image data.
	/// </summary>
	internal class OTB : FQ
	{
		#region Constructor
		public OTB()
		{
		}
		#endregion Constructor

		#region CreateMinIsWhiteCodec
		public GQ A(
			FH sinkStream, 
			bool isSwapped, 
			bool dirWritten, 
			int x)
		{
			return new QTB(sinkStream, isSwapped, dirWritten, x);
		}
		#endregion CreateMinIsWhiteCodec

		#region CreateMinIsBlackCodec
		public GQ B(
			FH sinkStream, 
			bool isSwapped, 
			bool dirWritten, 
			int x)
		{
			return new RTB(sinkStream, isSwapped, dirWritten, x);
		}        
		#endregion CreateMinIsBlackCodec

		#region CreateUnpackedCodec
		public GQ C(
			FH sinkStream, 
			HQ image, 
			bool isSwapped, 
			bool dirWritten, 
			int x, 
			int newBlockX)
		{
			return new STB(
				sinkStream, 
				image, 
				isSwapped, 
				dirWritten, 
				x,
				newBlockX);
		}                
		#endregion CreateUnpackedCodec

		#region CreateChunkedCodec
		public GQ D(
			FH sinkStream, 
			bool isSwapped, 
			bool dirWritten, 
			int x, 
			HQ image, 
			bool isLumChromPhoto, 
			bool altChunkMethod)
		{
			return new TTB(
				sinkStream, 
				isSwapped, 
				dirWritten, 
				x, 
				image, 
				isLumChromPhoto,
				altChunkMethod);
		}               
		#endregion CreateChunkedCodec
	}
	#endregion
}
