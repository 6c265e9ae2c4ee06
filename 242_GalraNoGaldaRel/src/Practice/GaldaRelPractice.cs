using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Practice
{
    /// <summary>
    /// A practice enrolled in the portal: its portal id (Id) and its EMR practice id.
    /// </summary>
    public class GaldaRelPractice
    {
        public GaldaRelPractice()
        {
        }

        public GaldaRelPractice(ClientDatabaseConnection connection, string practiceId)
        {
            PracticeId = practiceId;
            var row = connection.Select("SELECT nx_practice_id, enterprise_id FROM nx_practice WHERE practice_id = @p0", practiceId).FirstOrDefault();
            if (row == null)
                throw new ObjectNotFoundException("Practice " + practiceId + " is not enrolled in the patient portal.");
            Id = row["nx_practice_id"].GetString();
            EnterpriseId = row["enterprise_id"].GetString();
        }

        public string Id { get; set; }

        public string PracticeId { get; set; }

        public string EnterpriseId { get; set; }
    }

    public class GaldaRelEnterprise
    {
        public string Id { get; set; }

        public string EMRId { get; set; }
    }

    /// <summary>
    /// A canned response of a practice, or of one of its users.
    /// </summary>
    public class GaldaRelPracticeDefaultResponse
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }

    public class GaldaRelPracticeDefaultResponseCollection : List<GaldaRelPracticeDefaultResponse>
    {
        /// <summary>
        /// The practice's own responses and the user's.
        /// </summary>
        public GaldaRelPracticeDefaultResponseCollection(ClientDatabaseConnection connection, GaldaRelPractice practice, EmrUser user)
        {
            AddRange(connection.Select("SELECT response_id, name, response_text FROM nx_default_responses WHERE nx_practice_id = @p0 AND (user_id IS NULL OR user_id = @p1) ORDER BY name", practice.Id, user.Id)
                .Select(r => new GaldaRelPracticeDefaultResponse { Id = r["response_id"].GetString(), Name = r["name"].GetString(), Value = r["response_text"].GetString() }));
        }
    }
}
