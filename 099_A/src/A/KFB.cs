namespace A
{
	/// <summary>Header field writer of the advanced formats.</summary>
	internal static class KFB
	{
		/// <summary>Writes a field of length bytes: data, cut or filled out with zeros (all zeros when data is null).</summary>
		public static void N(FH stream, byte[] data, int length)
		{
			byte[] field = new byte[length];
			if (data != null)
			{
				System.Array.Copy(data, field, System.Math.Min(data.Length, length));
			}
			stream.XB(field);
		}
	}
}
