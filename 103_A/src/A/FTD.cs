namespace A
{
	/// <summary>
	/// The svg element: it sets up a viewport (its width and height, the string-table entries the
	/// other elements read them by) and fits its viewBox into it as its preserveAspectRatio says; KQ
	/// is that fit as a matrix (the identity without a viewBox).
	/// </summary>
	internal class FTD : QSD, CTD
	{
		private UAE viewport;

		public FTD(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
			this.viewport = new UAE(this);
		}

		public BZD MG
		{
			get
			{
				return this.viewport.MG;
			}
		}

		public TYD HG
		{
			get
			{
				return new UYD(this, YOE.B(1245), KDE.B, "100%");
			}
		}

		public TYD IG
		{
			get
			{
				return new UYD(this, YOE.B(1265), KDE.A, "100%");
			}
		}

		public THE KQ
		{
			get
			{
				HME viewBox = (HME)this.MG.D;
				if (viewBox.J)
				{
					return new VJE(1, 0, 0, 1, 0, 0);
				}
				HME size = new HME(0, 0, this.HG.C.I, this.IG.C.I);
				double[] fit = new QWD(this.GetAttribute("preserveAspectRatio"), null).G(viewBox, size);
				return new VJE(fit[2], 0, 0, fit[3], fit[0], fit[1]);
			}
		}
	}
}
