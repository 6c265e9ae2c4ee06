using System;
using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Communications;
using GalraNo.GaldaRel.Contracts;
using GalraNo.GaldaRel.Data;
using GalraNo.GaldaRel.Medications;
using GalraNo.GaldaRel.Practice;

namespace GalraNo.GaldaRel.Managers
{
    /// <summary>
    /// The document context of the portal library: the connection, user and practice that chart
    /// filing works for.
    /// </summary>
    public static class DocmentManager
    {
        public static void Initialize(ClientDatabaseConnection connection, EmrUser user, GaldaRelPractice practice, GaldaRelSessionGlobals sessionGlobals)
        {
            sessionGlobals.CurrentUser = user;
            sessionGlobals.CurrentPractice = practice;
            GaldaRelSessionGlobals.Instance.CurrentUser = user;
            GaldaRelSessionGlobals.Instance.CurrentPractice = practice;
        }
    }

    /// <summary>
    /// A scanned (ICS) image of a patient's chart, named by its document.
    /// </summary>
    public class ICSImage : IICSImage
    {
        public string DocumentId { get; set; }

        public string Name { get; set; }

        public string EncounterId { get; set; }
    }

    public class ICSImageManager
    {
        private readonly EmrSession _session;

        public ICSImageManager(EmrSession session)
        {
            _session = session;
        }

        /// <summary>
        /// The patient's ICS images in the session's practice.
        /// </summary>
        public IEnumerable<IICSImage> FetchAllPatientICSImages(string patientId)
        {
            using (var client = new GalraNo.Data.DatabaseClient(GalraNo.Core.InstanceMgr.ProcessInstance, GalraNo.iFX.Core.Settings.MainDbDriver, GalraNo.iFX.Core.Settings.MainDbConnectionString))
            {
                return new ClientDatabaseConnection(client).Select("SELECT i.document_id, d.document_desc, d.enc_id FROM patient_ics_images i LEFT JOIN patient_documents d ON d.document_id = i.document_id WHERE i.person_id = @p0 AND i.practice_id = @p1", patientId, _session.CurrentPractice.Id)
                    .Select(r => new ICSImage { DocumentId = r["document_id"].GetString(), Name = r["document_desc"].GetString(), EncounterId = r["enc_id"].GetString() }).ToList();
            }
        }
    }
}
