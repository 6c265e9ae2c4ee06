namespace ImageGear.Windows.Forms
{
	using ImageGear.Core;

	/// <summary>
	/// Shows a page's size, depth, colour space and resolution.
	/// </summary>
	internal class IGPageInfoBox : IGDialogBox
	{
		public IGPageInfoBox(ImGearPage page)
			: base("Page Info", false)
		{
			ImGearDIB dib = page.DIB;
			AddInfo("Type", page.GetType().Name);
			AddInfo("Size", dib.Width + "x" + dib.Height + " pixels");
			AddInfo("Bit depth", dib.BitDepth);
			AddInfo("Color space", dib.ColorSpace.Value);
			AddInfo("Channel depths", IGConverter.ArrayToString(dib.ChannelDepths));
			ImGearResolution res = dib.ImageResolution;
			AddInfo("Resolution", res.XNumerator + "/" + res.XDenominator + "x" + res.YNumerator + "/" + res.YDenominator + " " + res.Units);
		}
	} // class IGPageInfoBox
} // namespace ImageGear.Windows.Forms
