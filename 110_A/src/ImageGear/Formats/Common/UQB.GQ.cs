namespace ImageGear.Formats.Common
{
	internal partial class UQB
	{
		/// <summary>
		/// The black levels of a raw page: A repeats over the active area (rows by columns of the
		/// repeat pattern), B adds one level a column and C one level a row; each is null when the
		/// file names none.
		/// </summary>
		internal class GQ
		{
			public int[,] A;
			public int[] B;
			public int[] C;
		}
	}
}
