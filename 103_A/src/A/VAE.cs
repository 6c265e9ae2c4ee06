namespace A
{
	/// <summary>
	/// The externalResourcesRequired value of an SVG element (D), read from its attribute.
	/// </summary>
	internal sealed class VAE
	{
		private sealed class Value : VYD
		{
			private VAE owner;

			private bool? baseValue;

			public Value(VAE owner)
			{
				this.owner = owner;
			}

			public bool C
			{
				get
				{
					return this.baseValue ?? this.D;
				}
				set
				{
					this.baseValue = value;
				}
			}

			public bool D
			{
				get
				{
					return this.owner.element.GetAttribute("externalResourcesRequired") == "true";
				}
			}
		}

		private NSD element;

		private VYD value;

		public VAE(NSD element)
		{
			this.element = element;
			this.value = new Value(this);
		}

		public VYD D
		{
			get
			{
				return this.value;
			}
		}
	}
}
