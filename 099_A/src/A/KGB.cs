namespace A
{
	/// <summary>Header text helpers of the advanced formats: K gives a name's bytes, one a character.</summary>
	internal static class KGB
	{
		public static byte[] K(string name)
		{
			return NQ.A(name);
		}
	}
}
