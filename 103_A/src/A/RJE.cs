namespace A
{
	/// <summary>
	/// The settings of an SVG to WPF conversion: L whether paths are drawn with their own figures
	/// rather than as stream geometry, M whether text is drawn as geometry. V copies them.
	/// </summary>
	internal sealed class RJE
	{
		public bool L { get; set; }

		public bool M { get; set; }

		public RJE V()
		{
			return (RJE)this.MemberwiseClone();
		}
	}
}
