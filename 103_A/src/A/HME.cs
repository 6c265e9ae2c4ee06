namespace A
{
	/// <summary>
	/// A rectangle of the SVG DOM: F and G its corner, H and I its size. Read from text (a viewBox:
	/// four numbers parted by spaces or commas), it is empty (J) when the text is missing or its size
	/// is not positive.
	/// </summary>
	internal sealed class HME : OJE
	{
		private double x;

		private double y;

		private double width;

		private double height;

		private bool empty;

		public HME(double x, double y, double width, double height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public HME(string text)
		{
			string[] parts = (text ?? string.Empty).Split(new[] { ' ', ',', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 4)
			{
				this.x = YFE.H(parts[0]);
				this.y = YFE.H(parts[1]);
				this.width = YFE.H(parts[2]);
				this.height = YFE.H(parts[3]);
			}
			this.empty = !(this.width > 0.0 && this.height > 0.0);
		}

		public double F
		{
			get
			{
				return this.x;
			}
		}

		public double G
		{
			get
			{
				return this.y;
			}
		}

		public double H
		{
			get
			{
				return this.width;
			}
		}

		public double I
		{
			get
			{
				return this.height;
			}
		}

		public bool J
		{
			get
			{
				return this.empty;
			}
		}
	}
}
