using A;
using ImageGear.Core;
using Xunit;

namespace ImageGear.WPF.Tests
{
	// The converters a bitonal page goes through on its way to and from a WPF bitmap (Indexed1):
	// these run without WPF.
	public class PixelConverterTests
	{
		[Fact]
		public void OneBitRowPacksAndUnpacksWithItsLastPartialByte()
		{
			int[] pixels = { 1, 0, 1, 1, 0, 0, 1, 0, 1, 1 };
			ImGearPixelArray row = new ImGearPixelArray(pixels.Length, 1, 8);
			for (int i = 0; i < pixels.Length; i++)
				row[i, 0] = pixels[i];

			ImGearPixelArray packed = new ImGearPixelArray(4, 1, 8);
			new MEF(1).ConvertPixels(row, packed, (uint)pixels.Length);
			Assert.Equal(0xB2, packed[0, 0]);
			Assert.Equal(0xC0, packed[1, 0]);

			ImGearPixelArray unpacked = new ImGearPixelArray(16, 1, 8);
			new LEF(1).ConvertPixels(packed, unpacked, (uint)pixels.Length);
			for (int i = 0; i < pixels.Length; i++)
				Assert.Equal(pixels[i], unpacked[i, 0]);
		}

		[Theory]
		[InlineData(2)]
		[InlineData(4)]
		public void TwoAndFourBitRowsPackAndUnpackWithTheirLastPartialByte(int depth)
		{
			int[] pixels = { 3, 0, 1, 2, 3, 1, 0, 2, 1, 3, 2 };
			ImGearPixelArray row = new ImGearPixelArray(pixels.Length, 1, 8);
			for (int i = 0; i < pixels.Length; i++)
				row[i, 0] = pixels[i];

			ImGearPixelArray packed = new ImGearPixelArray(8, 1, 8);
			new MEF((uint)depth).ConvertPixels(row, packed, (uint)pixels.Length);
			ImGearPixelArray unpacked = new ImGearPixelArray(pixels.Length, 1, 8);
			new LEF((uint)depth).ConvertPixels(packed, unpacked, (uint)pixels.Length);
			for (int i = 0; i < pixels.Length; i++)
				Assert.Equal(pixels[i], unpacked[i, 0]);
		}

		[Fact]
		public void SixteenBitPixelsKeepTheirLeadingChannels()
		{
			ImGearPixelArray rgba = new ImGearPixelArray(2, 4, 16);
			for (int i = 0; i < 2; i++)
				for (int j = 0; j < 4; j++)
					rgba[i, j] = 1000 * (i + 1) + j;

			ImGearPixelArray rgb = new ImGearPixelArray(2, 3, 16);
			new ChannelCountPixelConverter(4, 3, 16).ConvertPixels(rgba, rgb, 2);
			for (int i = 0; i < 2; i++)
				for (int j = 0; j < 3; j++)
					Assert.Equal(1000 * (i + 1) + j, rgb[i, j]);
		}
	}
}
