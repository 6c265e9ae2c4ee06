namespace A
{
	/// <summary>
	/// The base of the text content elements (text, tspan, textPath and the like).
	/// </summary>
	internal abstract class YZD : QSD
	{
		private VAE externalResources;

		protected YZD(string prefix, string localName, string namespaceUri, YEE document) : base(prefix, localName, namespaceUri, document)
		{
			this.externalResources = new VAE(this);
		}

		public VYD YF
		{
			get
			{
				return this.externalResources.D;
			}
		}
	}
}
