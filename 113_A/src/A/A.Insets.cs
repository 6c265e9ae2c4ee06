namespace A
{
	internal class Insets
	{
		private double? left;

		private double? top;

		private double? right;

		private double? bottom;

		public double? Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}

		public double? Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		public double? Right
		{
			get
			{
				return right;
			}
			set
			{
				right = value;
			}
		}

		public double? Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;
			}
		}

		public Insets(double? all)
		{
			Left = Top = Right = Bottom = all;
		}

		public Insets(double? left, double? top, double? right, double? bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		/// <summary>
		/// Left and Top each move the start value (F or G) back and add the same amount to H or I,
		/// while Right and Bottom only add to H or I; e.g. Left 2 and Right 3 turn F=10, H=50 into
		/// F=8, H=55.
		/// </summary>
		public void Inflate(OTD bounds)
		{
			if (Left.HasValue && Left.Value != 0.0)
			{
				bounds.F -= Left.Value;
				bounds.H += Left.Value;
			}
			if (Top.HasValue && Top.Value != 0.0)
			{
				bounds.G -= Top.Value;
				bounds.I += Top.Value;
			}
			if (Right.HasValue && Right.Value != 0.0)
			{
				bounds.H += Right.Value;
			}
			if (Bottom.HasValue && Bottom.Value != 0.0)
			{
				bounds.I += Bottom.Value;
			}
		}
	}
}
