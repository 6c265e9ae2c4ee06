namespace A
{
	/// <summary>
	/// The base of the gradient elements: CG is the reference to another gradient and TR that
	/// gradient, whose values an attribute left out falls back to.
	/// </summary>
	internal class ZIE : NSD
	{
		private LLE uriReference;

		private VAE externalResources;

		public ZIE(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
			this.uriReference = new LLE(this);
			this.externalResources = new VAE(this);
		}

		public VYD YF
		{
			get
			{
				return this.externalResources.D;
			}
		}

		public PJE CG
		{
			get
			{
				return this.uriReference.CG;
			}
		}

		public ZIE TR
		{
			get
			{
				return this.uriReference.CS as ZIE;
			}
		}
	}
}
