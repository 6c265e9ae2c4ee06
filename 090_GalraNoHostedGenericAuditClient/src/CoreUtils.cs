namespace GalraNo.Core
{
	/// <summary>
	/// GalraNo.Core's utility class, which AuditClient imports under the alias S but does not call.
	/// It belongs in GalraNo.Core; this empty copy stands here until that part holds it.
	/// </summary>
	internal static class CoreUtils
	{
	}
}
