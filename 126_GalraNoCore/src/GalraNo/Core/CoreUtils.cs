namespace GalraNo.Core
{
	/// <summary>
	/// Core utility class. The audit client imports it under an alias; no member of it is called.
	/// </summary>
	public static class CoreUtils
	{
	}
}
