namespace A
{
	/// <summary>
	/// The viewport values of an SVG element, read from its attributes: MG its viewBox (the
	/// string-table entry the pattern code copies it by), NG its preserveAspectRatio.
	/// </summary>
	internal sealed class UAE
	{
		private NSD element;

		private BZD viewBox;

		private RWD preserveAspectRatio;

		public UAE(NSD element)
		{
			this.element = element;
			this.element.D += this.OnAttributeChanged;
		}

		public BZD MG
		{
			get
			{
				if (this.viewBox == null)
				{
					this.viewBox = new ENE(this.element.GetAttribute(YOE.B(1349)));
				}
				return this.viewBox;
			}
		}

		public RWD NG
		{
			get
			{
				if (this.preserveAspectRatio == null)
				{
					this.preserveAspectRatio = new SWD(this.element.GetAttribute("preserveAspectRatio"), this.element);
				}
				return this.preserveAspectRatio;
			}
		}

		private void OnAttributeChanged(object sender, System.Xml.XmlNodeChangedEventArgs args)
		{
			this.viewBox = null;
			this.preserveAspectRatio = null;
		}
	}
}
