using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel
{
    public enum GaldaRelObjectNoteTypes
    {
        Note
    }

    /// <summary>
    /// A note kept on a portal item (nx_object_notes), newest first.
    /// </summary>
    public class GaldaRelObjectNote
    {
        public string Id { get; set; }

        public string ObjectId { get; set; }

        public string Text { get; set; }

        public GaldaRelObjectNoteTypes Type { get; set; }

        public string CreatedByFirstName { get; set; }

        public string CreatedByLastName { get; set; }

        public DateTime? CreateTimeStamp { get; set; }

        internal static List<GaldaRelObjectNote> Load(ClientDatabaseConnection connection, string objectId)
        {
            return connection.Select("SELECT note_id, object_id, note_type, note_text, created_by_first_name, created_by_last_name, create_timestamp FROM nx_object_notes WHERE object_id = @p0 ORDER BY create_timestamp DESC", objectId)
                .Select(r => new GaldaRelObjectNote
                {
                    Id = r["note_id"].GetString(),
                    ObjectId = r["object_id"].GetString(),
                    Type = (GaldaRelObjectNoteTypes)r["note_type"].GetInt32Safe(),
                    Text = r["note_text"].GetString(),
                    CreatedByFirstName = r["created_by_first_name"].GetString(),
                    CreatedByLastName = r["created_by_last_name"].GetString(),
                    CreateTimeStamp = r["create_timestamp"].GetDate()
                }).ToList();
        }

        /// <summary>
        /// Writes a note not yet saved (one with no id).
        /// </summary>
        internal void Save(ClientDatabaseConnection connection)
        {
            if (Id != null)
                return;
            Id = Guid.NewGuid().ToString();
            CreateTimeStamp = DateTime.UtcNow;
            connection.Execute("INSERT INTO nx_object_notes (note_id, object_id, note_type, note_text, created_by_first_name, created_by_last_name, create_timestamp) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)",
                Id, ObjectId, (int)Type, Text, CreatedByFirstName, CreatedByLastName, CreateTimeStamp);
        }
    }
}
