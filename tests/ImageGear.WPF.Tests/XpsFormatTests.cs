using System.IO;
using ImageGear.Core;
using ImageGear.Evaluation;
using ImageGear.Formats;
using ImageGear.WPF.XPS;
using Xunit;

namespace ImageGear.WPF.Tests
{
	// The XPS filter that ImGearXPS.CreateXPSFormat makes behind its licence check, here in
	// evaluation: the registry finds it by the ZIP signature of an XPS package (its loading needs
	// WPF, which Mono lacks).
	public class XpsFormatTests
	{
		[Fact]
		public void RegistryDetectsAnXpsPackageByItsZipSignature()
		{
			ImGearEvaluationManager.Mode = ImGearEvaluationMode.Watermark;
			ImGearEvaluationManager.Initialize();
			IImGearFormat xps = ImGearXPS.CreateXPSFormat();
			ImGearFileFormats.Filters.Add(xps);
			try
			{
				Assert.Same(xps, ImGearFileFormats.Detect(new MemoryStream(new byte[] { (byte)'P', (byte)'K', 3, 4 })));
				Assert.Null(ImGearFileFormats.Detect(new MemoryStream(new byte[] { (byte)'B', (byte)'M', 0, 0 })));
			}
			finally
			{
				ImGearFileFormats.Filters.Remove(xps);
				ImGearLicense.D(null);
			}
		}
	}
}
