namespace A
{
	/// <summary>
	/// The state of one BMP save: the row buffer (N) of one padded row (M bytes), and the row
	/// that is written last (W), after which the RLE encoders close the bitmap.
	/// </summary>
	internal class EXB
	{
		public byte[] N;

		public int M;

		public int W;

		public EXB(bool topDown, int height, int rowStride)
		{
			M = rowStride;
			N = new byte[rowStride];
			W = topDown ? height - 1 : 0;
		}
	}
}
