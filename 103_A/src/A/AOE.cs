namespace A
{
	/// <summary>
	/// An animated enumeration of the SVG DOM whose value is read once from its element's attribute;
	/// nothing animates it, so its base and animated values are the same.
	/// </summary>
	internal sealed class AOE : LGE
	{
		private ushort value;

		public AOE(ushort value)
		{
			this.value = value;
		}

		public ushort C
		{
			get
			{
				return this.value;
			}
		}

		public ushort D
		{
			get
			{
				return this.value;
			}
		}
	}
}
