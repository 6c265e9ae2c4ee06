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
	}
}
