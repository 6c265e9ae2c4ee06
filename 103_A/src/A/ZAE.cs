namespace A
{
	/// <summary>
	/// A CSS primitive value of the SVG engine: its text (EB), its unit type (SB, set by JC) and its
	/// number (T, set by TB). AC reads the text; a subclass overrides it and UB, which gives the
	/// number in another unit. Without a subclass the value only reads back in its own unit.
	/// </summary>
	internal class ZAE : GZD
	{
		private string cssText;

		private bool readOnly;

		private VIE unitType;

		private double number;

		public ZAE(string text, bool readOnly)
		{
			this.cssText = text;
			this.readOnly = readOnly;
		}

		/// <summary>
		/// Reads a plain number; the number keeps unit type VIE.B.
		/// </summary>
		protected virtual void AC(string text)
		{
			this.JC(VIE.B);
			this.TB(text);
		}

		protected void JC(VIE unitType)
		{
			this.unitType = unitType;
		}

		protected void TB(string text)
		{
			this.number = YFE.H(text);
		}

		protected void TB(double value)
		{
			this.number = value;
		}

		/// <summary>
		/// Sets the number in the given unit, which becomes the value's unit. A read-only value
		/// refuses.
		/// </summary>
		public virtual void TB(VIE unitType, double value)
		{
			if (this.readOnly)
			{
				throw new SharpVectors.Dom.DomException(CBE.O);
			}
			this.unitType = unitType;
			this.number = value;
			this.cssText = null;
		}

		public virtual double UB(VIE unitType)
		{
			if (unitType != this.unitType)
			{
				throw new SharpVectors.Dom.DomException(CBE.O);
			}
			return this.number;
		}

		public VIE SB
		{
			get
			{
				return this.unitType;
			}
		}

		public double T
		{
			get
			{
				return this.number;
			}
		}

		public bool IsReadOnly
		{
			get
			{
				return this.readOnly;
			}
		}

		/// <summary>
		/// The text of the value's unit, empty for a plain number.
		/// </summary>
		public string HC
		{
			get
			{
				return ABE.UnitText(this.unitType);
			}
		}

		public virtual string EB
		{
			get
			{
				if (this.cssText == null)
				{
					this.cssText = this.number.ToString(System.Globalization.CultureInfo.InvariantCulture) + this.HC;
				}
				return this.cssText;
			}
		}
	}
}
