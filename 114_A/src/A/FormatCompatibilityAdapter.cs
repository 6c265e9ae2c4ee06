/*
 * Brings a raster page to a bit depth and colour space listed for a named format, and can later
 * undo the change. The constructor compares the page's DIB with that name's entries from
 * GetSupportedFormats, converts whatever does not match and records the originals. Restore then
 * reverses each recorded change on the same page.
 */
namespace A
{
	internal class FormatCompatibilityAdapter
	{
		private ImageGear.Core.ImGearColorSpaceIDs originalColorSpace;

		private int originalBitDepth;

		private int[] originalChannelDepths;

		private ImageGear.Core.ImGearRasterPage page;

		public FormatCompatibilityAdapter(ImageGear.Core.ImGearRasterPage page, string formatName)
		{
			this.page = page;
			// -1 and RGB mark "nothing converted" for Restore; the channel depths are captured in
			// every case.
			originalBitDepth = -1;
			originalColorSpace = ImageGear.Core.ImGearColorSpaceIDs.RGB;
			SupportedFormat[] formats = GetSupportedFormats();
			bool convertColorSpace = true;
			bool convertDepth = true;
			int bitDepth = ((ImageGear.Core.ImGearPage)page).DIB.BitDepth;
			originalChannelDepths = ((ImageGear.Core.ImGearPage)page).DIB.ChannelDepths;
			ImageGear.Core.ImGearColorSpaceIDs colorSpace = ((ImageGear.Core.ImGearPage)page).DIB.ColorSpace.Value;
			bool supportsDeepColor = false;
			int i;
			// Depth and colour space are matched independently against any entry with that name. A
			// 24-bit RGB_LIN page under a name with only RGB entries therefore keeps its depth but
			// is converted to RGB. A name not in the table triggers both conversions.
			for (i = 0; i < formats.Length; i++)
			{
				if (formats[i].BitDepth == 48)
				{
					if (formats[i].Name.Equals(formatName))
					{
						supportsDeepColor = true;
					}
				}
				if (formats[i].BitDepth == bitDepth && formats[i].Name.Equals(formatName))
				{
					convertDepth = false;
				}
				if (formats[i].ColorSpace == colorSpace && formats[i].Name.Equals(formatName))
				{
					convertColorSpace = false;
				}
			}
			if (convertColorSpace)
			{
				originalColorSpace = colorSpace;
				ImageGear.Processing.ImGearRasterProcessing.ConvertColorSpace(page, new ImageGear.Core.ImGearColorSpace(ImageGear.Core.ImGearColorSpaceIDs.RGB));
			}
			if (convertDepth)
			{
				originalBitDepth = bitDepth;
				// A format with a 48-bit entry gets three 16-bit channels; any other gets three
				// 8-bit channels.
				if (supportsDeepColor)
				{
					ImageGear.Processing.ImGearRasterProcessing.ChangeChannelDepths(page, new int[3] { 16, 16, 16 });
				}
				else
				{
					ImageGear.Processing.ImGearRasterProcessing.ChangeChannelDepths(page, new int[3] { 8, 8, 8 });
				}
			}
		}

		public static SupportedFormat[] GetSupportedFormats()
		{
			// A new array is built on each call; RGB_LIN appears only with depths 32 and 64, under
			// a single name.
			return new SupportedFormat[9]
			{
				new SupportedFormat(YNE.B(977), 24, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(977), 48, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(1006), 24, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(1006), 48, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(1017), 24, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(1026), 24, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(1026), 48, ImageGear.Core.ImGearColorSpaceIDs.RGB),
				new SupportedFormat(YNE.B(1026), 32, ImageGear.Core.ImGearColorSpaceIDs.RGB_LIN),
				new SupportedFormat(YNE.B(1026), 64, ImageGear.Core.ImGearColorSpaceIDs.RGB_LIN)
			};
		}

		public void Restore()
		{
			// Colour space is restored before depth, the same order in which the constructor
			// converted them.
			if (originalColorSpace != ImageGear.Core.ImGearColorSpaceIDs.RGB)
			{
				ImageGear.Processing.ImGearRasterProcessing.ConvertColorSpace(page, new ImageGear.Core.ImGearColorSpace(originalColorSpace));
			}
			if (originalBitDepth != -1)
			{
				ImageGear.Processing.ImGearRasterProcessing.ChangeChannelDepths(page, originalChannelDepths);
			}
		}

		public struct SupportedFormat
		{
			public string Name;

			public int BitDepth;

			public ImageGear.Core.ImGearColorSpaceIDs ColorSpace;

			public SupportedFormat(string name, int bitDepth, ImageGear.Core.ImGearColorSpaceIDs colorSpace)
			{
				Name = name;
				BitDepth = bitDepth;
				ColorSpace = colorSpace;
			}
		}
	}
}
