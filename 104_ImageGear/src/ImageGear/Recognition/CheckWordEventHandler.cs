namespace ImageGear.Recognition
{
	using System;

	/// <summary>
	/// Handler of the CheckWord event of a zone.
	/// </summary>
	[Obsolete("This delegate is deprecated and will be removed from the public API in a future release.")]
	public delegate void ImGearRecCheckWordEventHandler(object sender, ImGearRecCheckWordEventArgs e);
}
