namespace ImageGear.Processing.ImageClean
{
	/// <summary>
	/// The dashes found on a page (Items[0..Size)), with the count and the largest height and width
	/// of those a pass keeps.
	/// </summary>
	internal sealed class Dashes
	{
		public Dash[] Items = new Dash[16];
		public int Size;
		public int FormsNumber;
		public int FormBlockH;
		public int FormBlockW;
	}
}
