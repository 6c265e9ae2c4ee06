namespace GalraNo.Hosted.Contract.GenericAuditing
{
	/// <summary>
	/// The category of an audit event. The program names no category; callers pass their own
	/// values. The queue's XML needs a named value, so the default (0) is named None.
	/// </summary>
	public enum EventCategoryType
	{
		None = 0
	}
}
