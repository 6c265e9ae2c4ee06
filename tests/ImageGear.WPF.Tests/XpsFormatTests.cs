using System.IO;
using A;
using ImageGear.Formats;
using Xunit;

namespace ImageGear.WPF.Tests
{
	// The XPS filter as ImGearXPS.CreateXPSFormat makes it after its licence check: the registry
	// finds it by the ZIP signature of an XPS package (its loading needs WPF, which Mono lacks).
	public class XpsFormatTests
	{
		[Fact]
		public void RegistryDetectsAnXpsPackageByItsZipSignature()
		{
			IImGearFormat xps = TDF.MNB();
			ImGearFileFormats.Filters.Add(xps);
			try
			{
				Assert.Same(xps, ImGearFileFormats.Detect(new MemoryStream(new byte[] { (byte)'P', (byte)'K', 3, 4 })));
				Assert.Null(ImGearFileFormats.Detect(new MemoryStream(new byte[] { (byte)'B', (byte)'M', 0, 0 })));
			}
			finally
			{
				ImGearFileFormats.Filters.Remove(xps);
			}
		}
	}
}
