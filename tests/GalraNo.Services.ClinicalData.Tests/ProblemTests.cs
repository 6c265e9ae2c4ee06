using System;
using System.Linq;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.PatientProblems;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientProblems;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.ClinicalData.Tests
{
    public class ProblemTests
    {
        public ProblemTests()
        {
            ClinicalHost.NewDatabase();
        }

        [Fact]
        public void ProblemIsListedUpdatedAndDeleted()
        {
            Guid personId = Guid.NewGuid();
            var manager = ClinicalHost.SignedIn(new PatientProblemsManager(), new Permission(PermissionType.View, PermissionTokenType.Normal, (long)PermPos.Diagnoses));
            var problem = new PatientProblemRecord { Id = Guid.NewGuid(), PersonId = personId, Description = "Asthma" };

            manager.Add(problem);
            problem.Description = "Severe asthma";
            manager.Update(problem);

            Assert.Equal("Severe asthma", manager.GetSummary(personId).PatientProblems.Single().Description);
            manager.Delete(personId, problem.Id);
            Assert.Empty(manager.GetSummary(personId).PatientProblems);
        }

        [Fact]
        public void ProblemNoteIsKeptEditedAndDeleted()
        {
            var manager = ClinicalHost.SignedIn(new PatientProblemsManager(), new Permission(PermissionType.View, PermissionTokenType.Normal, (long)PermPos.Diagnoses));
            var note = new PatientProblemNote { Id = Guid.NewGuid(), ProblemId = Guid.NewGuid(), Note = "Worse at night", CreatedBy = 7 };

            manager.AddPatientProblemNote(note);
            note.Note = "Worse in winter";
            manager.UpdatePatientProblemNote(note);

            Assert.Equal("Worse in winter", manager.GetNotes(note.ProblemId).Single().Note);
            manager.DeletePatientProblemNote(note.Id);
            Assert.Empty(manager.GetNotes(note.ProblemId));
        }

        [Fact]
        public void ProblemMappedToAnIcdCodeIsCheckedAgainstTakenDrugs()
        {
            Guid personId = Guid.NewGuid(), encounterId = ClinicalHost.NewEncounter(personId);
            TestDatabase.Insert("snomed_icd_map (concept_id, icd_code, description, effective_date, end_date)", "195967001", "J45", "Asthma", "20000101", "20991231");
            TestDatabase.Insert("patient_medication (person_id, gcn_seqno, generic_name, brand_name)", personId, 100, "propranolol", "Inderal");
            TestDatabase.Insert("fdb_drug_disease (gcn_seqno, ddxcn, dxid, ddxcn_sl, dxid_desc56, search_icd)", 100, 1, 2, 1, "Asthma", "J45");
            var manager = ClinicalHost.SignedIn(new PatientProblemsManager(), new Permission(PermissionType.View, PermissionTokenType.Normal, (long)PermPos.Diagnoses));

            var code = manager.MapSnomedToICD("195967001", "20240601").Single();
            Assert.Empty(manager.MapSnomedToICD("195967001", "19990601"));

            Assert.Single(manager.SaveMappedSnomedToICD(new PatientDiagnosis { PersonId = personId, EncounterId = encounterId, IcdCodeId = code.Code, DiagnosisCodeId = code.Code, Description = code.Description }));
        }
    }
}
