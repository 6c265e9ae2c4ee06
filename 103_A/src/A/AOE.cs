namespace A
{
	/// <summary>
	/// An animated enumeration of the SVG DOM whose value is read once from its element's attribute.
	/// </summary>
	internal sealed class AOE : LGE
	{
		private ushort value;

		public AOE(ushort value)
		{
			this.value = value;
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
