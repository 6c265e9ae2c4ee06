namespace A
{
	/// <summary>
	/// The base of the SVG to WPF converters: BB the conversion settings, Y whether the XAML file is
	/// kept, Z whether a compressed copy is written, AB whether the framework's own XAML writer
	/// is used rather than the converter's (GUD).
	/// </summary>
	internal abstract class LUD
	{
		private RJE settings;

		protected LUD(RJE settings) : this(true, false, settings)
		{
		}

		protected LUD(bool saveXaml, bool saveZaml, RJE settings)
		{
			this.Y = saveXaml;
			this.Z = saveZaml;
			this.settings = settings ?? new RJE();
		}

		public bool Y { get; set; }

		public bool Z { get; set; }

		public bool AB { get; set; }

		public RJE BB
		{
			get
			{
				return this.settings;
			}
		}
	}
}
