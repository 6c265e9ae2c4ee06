/*
 * Holds the settings for reading raw raster data: the start offset, width and height, colour
 * space, bits per channel, fill order, compression, alignment and packing. Every property stores
 * the value it is given without checks. Defaults are offset 0, 1 by 1, RGB, 8 bits, LSB2MSB fill
 * order and Raw compression.
 */
using ImageGear.Core;
namespace ImageGear.Formats
{
	public class ImGearRawLoadOptions : ImGearLoadOptions
	{
		private int offset;

		/// <summary>
		/// Width and height start at 1, not 0, so an unset size still describes one pixel.
		/// </summary>
		private int width = 1;

		private int height = 1;

		private ImGearRawAlignment alignment;

		private bool isRasterPacked;

		private ImGearColorSpace colorSpace = new ImGearColorSpace(ImGearColorSpaceIDs.RGB);

		private int bitsPerChannel = 8;

		private ImGearFillOrder fillOrder = ImGearFillOrder.LSB2MSB;

		private ImGearCompressions compression = ImGearCompressions.Raw;

		public int Offset
		{
			get
			{
				return offset;
			}
			set
			{
				offset = value;
			}
		}

		public int Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public int Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public ImGearColorSpace ColorSpace
		{
			get
			{
				return colorSpace;
			}
			set
			{
				colorSpace = value;
			}
		}

		public int BitsPerChannel
		{
			get
			{
				return bitsPerChannel;
			}
			set
			{
				bitsPerChannel = value;
			}
		}

		public ImGearFillOrder FillOrder
		{
			get
			{
				return fillOrder;
			}
			set
			{
				fillOrder = value;
			}
		}

		public ImGearCompressions Compression
		{
			get
			{
				return compression;
			}
			set
			{
				compression = value;
			}
		}

		public ImGearRawAlignment Alignment
		{
			get
			{
				return alignment;
			}
			set
			{
				alignment = value;
			}
		}

		public bool IsRasterPacked
		{
			get
			{
				return isRasterPacked;
			}
			set
			{
				isRasterPacked = value;
			}
		}

		/// <summary>
		/// Sets the inherited Format to RAW, so every instance identifies itself as raw load
		/// options.
		/// </summary>
		public ImGearRawLoadOptions()
		{
			base.Format = ImGearFormats.RAW;
		}
	}

}
