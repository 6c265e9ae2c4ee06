/*
 * Holds optional width and line-height values, each null until it is assigned.
 */
namespace A
{
	internal class UPC
	{
		/// <summary>
		/// Every value starts as null, so a reader can tell "not set" apart from zero.
		/// </summary>
		public UPC()
		{
			this.MinWidth = null;
			this.MaxWidth = null;
			this.FirstLineHeight = null;
			this.LastLineHeight = null;
			this.MaxLineHeight = null;
		}

		public double? MinWidth
		{
			get
			{
				return this.minWidth;
			}
			set
			{
				this.minWidth = value;
			}
		}

		public double? MaxWidth
		{
			get
			{
				return this.maxWidth;
			}
			set
			{
				this.maxWidth = value;
			}
		}

		public double? FirstLineHeight
		{
			get
			{
				return this.firstLineHeight;
			}
			set
			{
				this.firstLineHeight = value;
			}
		}

		public double? LastLineHeight
		{
			get
			{
				return this.lastLineHeight;
			}
			set
			{
				this.lastLineHeight = value;
			}
		}

		public double? MaxLineHeight
		{
			get
			{
				return this.maxLineHeight;
			}
			set
			{
				this.maxLineHeight = value;
			}
		}

		private double? minWidth;

		private double? maxWidth;

		private double? firstLineHeight;

		private double? lastLineHeight;

		private double? maxLineHeight;
	}
}
