namespace ImageGear.Processing.ImageClean
{
	/// <summary>
	/// The bounding box of one ink component (all bounds inside it); Left -1 marks a dash that a
	/// pass has thrown out, Mark -2 one chosen for clearing.
	/// </summary>
	internal struct Dash
	{
		public int Left;
		public int Top;
		public int Right;
		public int Bottom;
		public int Mark;
	}
}
