using System;
using GalraNo.Hosted.Contract.GenericAuditing;

namespace GalraNo.Hosted.GenericAudit.Client
{
	/// <summary>
	/// Each field set here is copied one to one into a GenericAuditMessage by LogAudit.
	/// </summary>
	public class AuditObject
	{
		//  Any properties you include here need the following things set up in generic audit:
		//  1. Properties in GenericAuditMessage and GenericAuditMessageProcessor
		//  2. Column in Audit table
		//  3. LogAudit SP needs to be updated with new property/column
		
		public object Data;
		public object OldData;
		public DateTime EventDate;
		public Guid UserGuid;
		public int UserInt;
		public string UserName;
		public string Message;
		public string Application;
		public EventCategoryType EventCategory;
		public AuditActionType Action;
		public Guid DataTypeID;
		public Guid SiteId;
		public Guid SessionToken;

		/// <summary>
		/// The two overloads fill different fields, so a caller sets UserGuid or UserInt by the
		/// type of id it passes.
		/// </summary>
		public void SetUserID(Guid UserID)
		{
			UserGuid = UserID;
		}

		public void SetUserID(int UserID)
		{
			UserInt = UserID;
		}
	}
}
