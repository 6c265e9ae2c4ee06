using System;

namespace GalraNo.Hosted.Contract.GenericAuditing
{
	/// <summary>
	/// One audit event as it travels on the Generic Audit queue, XML-serialized. Data and OldData
	/// hold the XML of the audited object before and after, DataTypeName its type.
	/// </summary>
	[Serializable]
	public class GenericAuditMessage
	{
		public string Application { get; set; }
		public EventCategoryType EventCategory { get; set; }
		public AuditActionType Action { get; set; }
		public DateTime EventDate { get; set; }
		public string Message { get; set; }
		public Guid UserGuid { get; set; }
		public string UserName { get; set; }
		public int UserInt { get; set; }
		public Guid SiteId { get; set; }
		public Guid SessionToken { get; set; }
		public string DataTypeName { get; set; }
		public Guid DataTypeId { get; set; }
		public string Data { get; set; }
		public string OldData { get; set; }
	}
}
