namespace ImageGear.Formats.CameraRaw
{
	/// <summary>The Sony camera raw format's description and file extensions, which RawSony names.</summary>
	internal static class ImGearConstantStrings
	{
		public const string FormatSonyRAW = "Sony camera raw";
		public const string ExtensionsSonyRAW = "arw;srf;sr2";
	}
}
