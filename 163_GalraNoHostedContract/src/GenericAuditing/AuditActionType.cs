namespace GalraNo.Hosted.Contract.GenericAuditing
{
	/// <summary>
	/// The action an audit event records. The program names no action; callers pass their own
	/// values. The queue's XML needs a named value, so the default (0) is named None.
	/// </summary>
	public enum AuditActionType
	{
		None = 0
	}
}
