using System;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Server.SessionManagement;

namespace GalraNo.DataAccess.PersonPhoto
{
    /// <summary>
    /// A person's profile photo, kept as the string the client sends (person_photo).
    /// </summary>
    public class PersonPhotoDataAccess : InProcServiceBase, IDisposable
    {
        public PersonPhotoDataAccess(Session session)
        {
            Session = session;
        }

        /// <summary>
        /// The person's photo, or an empty string when none is stored.
        /// </summary>
        public string GetProfilePhoto(Guid personId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable("SELECT photo FROM person_photo WHERE person_id = @personId", db, new SmartParam("@personId", personId)))
                {
                    foreach (SmartRow row in table)
                    {
                        return row["photo"].GetString();
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Stores the person's photo in place of the one stored before.
        /// </summary>
        public bool PutProfilePhoto(Guid personId, string profilePhoto)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                int userId = Session != null && Session.User != null ? Session.User.UserId : 0;
                db.ExecuteNonQuery("DELETE FROM person_photo WHERE person_id = @personId", new[] { new SmartParam("@personId", personId) });
                return db.ExecuteNonQuery("INSERT INTO person_photo (person_id, photo, modified_by, modify_timestamp) VALUES (@personId, @photo, @userId, GETDATE())",
                    new[] { new SmartParam("@personId", personId), new SmartParam("@photo", profilePhoto), new SmartParam("@userId", userId) }) == 1;
            }
        }
    }
}
