/*
 * LogAudit copies an AuditObject's fields into a GenericAuditMessage, turns Data and OldData into
 * XML strings, fills defaults for a missing application, user name or date, and then sends the
 * message to a message queue. The queue path comes from the configuration_options table through
 * the named connection string. It is cached in a static field shared by every instance, so the
 * lookup runs again only while the cached path is empty.
 */
using System;
using System.Messaging;
using System.IO;
using System.Configuration;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using GalraNo.Data;
using S=GalraNo.Core.CoreUtils;
using GalraNo.Core;
using GalraNo.Hosted.Contract.GenericAuditing;

namespace GalraNo.Hosted.GenericAudit.Client
{
	public class AuditClient
	{
		public AuditClient()
		{
			ConnectionStringName = "GalraNoMobile";
			ApplicationName = "Mobile";
		}


		/// <summary>
		/// Empty means the path has not been looked up yet; once set, every AuditClient in the
		/// process reuses it, whatever its own ConnectionStringName or ApplicationName.
		/// </summary>
		private static string auditQueuePath = "";

		public string ConnectionStringName {get;set;}
		public string ApplicationName { get; set; }

		public void LogAudit(AuditObject AuditRecord)
		{
			//  Wrap the audit object in an generic audit message to send to the GA web service
			var gam = new GenericAuditMessage();

			//  Set up the generic audit message with the data from the audit object
			gam.Application = AuditRecord.Application;
			gam.EventCategory = AuditRecord.EventCategory;
			gam.Action = AuditRecord.Action;
			gam.EventDate = AuditRecord.EventDate;
			gam.Message = AuditRecord.Message;
			gam.UserGuid = AuditRecord.UserGuid;
			gam.UserName = AuditRecord.UserName;
			gam.UserInt = AuditRecord.UserInt;
			gam.SiteId = AuditRecord.SiteId;
			gam.SessionToken = AuditRecord.SessionToken;

			// DataTypeName holds Data's ToString() result, which is the full type name unless the
			// type overrides ToString.
			if (AuditRecord.Data != null)
				gam.DataTypeName = AuditRecord.Data.ToString();
			else
				gam.DataTypeName = "";

			gam.DataTypeId = AuditRecord.DataTypeID;
			gam.Data = SerializeXMLAuditData(AuditRecord.Data);

			gam.OldData = SerializeXMLAuditData(AuditRecord.OldData);

			//  Set some defaults
			if(gam.Application == null) gam.Application = AppDomain.CurrentDomain.FriendlyName;
			if(gam.UserName == null) gam.UserName = "None";
			// An unset EventDate is DateTime.MinValue, which is replaced by the local time of
			// sending.
			if(gam.EventDate == default(DateTime)) gam.EventDate = DateTime.Now;

			//  Send the audit messages (this doesn't include the audit object, just the generic audit message)
			SendAuditMessages(gam);
		}


		private void SendAuditMessages(GenericAuditMessage gam)
		{
			// The lookup matches this instance's ApplicationName, the instance name "Global" and
			// the key "AuditQueuePath".
			if (auditQueuePath == "")
			{
				using (var dataClient = new DatabaseClient(InstanceMgr.ProcessInstance,
					DatabaseDriver.SqlClient,ConfigurationManager.ConnectionStrings[ConnectionStringName].ConnectionString))
				{
					auditQueuePath = dataClient.ExecuteSmartValue("SELECT option_value FROM configuration_options WHERE app_name = @app_nameParam AND instance_name = @instance_nameParam AND key_name = @key_nameParam",
						new SmartParam("@app_nameParam", ApplicationName), new SmartParam("@instance_nameParam", "Global"),
						new SmartParam("@key_nameParam", "AuditQueuePath")).GetString();
				}

			}
			using (var msgQueue = new MessageQueue(auditQueuePath))
			{

				var typesToSerialize = new System.Type[1];
				typesToSerialize[0] = typeof (GenericAuditMessage);

				// Only GenericAuditMessage is listed, so the body is written as XML of that type.
				var msg = new Message(gam, new XmlMessageFormatter(typesToSerialize));
				msg.Priority = MessagePriority.Normal;
				// The label takes at most 124 characters; the whole text travels in the body.
				msg.Label = gam.Message != null && gam.Message.Length > 124 ? gam.Message.Substring(0, 124) : gam.Message;
				// Recoverable messages are stored on disk, so they survive a restart of the queue
				// service.
				msg.Recoverable = true;

				msgQueue.Send(msg);
			}

		}


		/// <summary>
		/// Uses the runtime type of the object, so subclasses serialize with their own fields; null
		/// gives "".
		/// </summary>
		private string SerializeXMLAuditData(object AuditData)
		{
			if (AuditData != null)
			{
				MemoryStream mem = new MemoryStream();
				StreamWriter w = new StreamWriter(mem, Encoding.UTF8);

				XmlSerializer ser = new XmlSerializer(AuditData.GetType());
				StringWriter sw = new StringWriter();
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				XmlWriter writer = XmlWriter.Create(sw);

				ser.Serialize(w, AuditData);

				return GetStringFromStream(mem);
			}
			else
				return "";
		}

		private string GetStringFromStream(Stream stream)
		{
			using (StreamReader reader = new StreamReader(stream))
			{
				// Rewinds to the start because serializing left the position at the end.
				reader.BaseStream.Position = 0;
				return reader.ReadToEnd();
			}
		}
	}
}
