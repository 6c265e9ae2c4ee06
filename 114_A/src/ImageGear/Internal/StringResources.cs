namespace ImageGear.Internal
{
	/// <summary>
	/// The string table of the effects. It is this assembly's encrypted table (read by TZE), so an
	/// entry is known only by its number.
	/// </summary>
	internal static class StringResources
	{
		public static string Get(int id)
		{
			return global::A.TZE.B(id);
		}
	}
}
