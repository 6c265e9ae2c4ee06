namespace ImageGear.Windows.Forms
{
	using System.Reflection;

	/// <summary>
	/// Names the sample and the library's assemblies with their versions.
	/// </summary>
	internal class IGAboutBox : IGDialogBox
	{
		public IGAboutBox(string sampleName)
			: base("About " + sampleName, false)
		{
			AddInfo("Sample", sampleName);
			AddInfo("Windows Forms", typeof(IGAboutBox).Assembly.GetName().Version);
			AddInfo("Core", typeof(ImageGear.Core.ImGearPage).Assembly.GetName().Version);
		}
	} // class IGAboutBox
} // namespace ImageGear.Windows.Forms
