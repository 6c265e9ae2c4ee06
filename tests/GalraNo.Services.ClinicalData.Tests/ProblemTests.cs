using System;
using System.Linq;
using GalraNo.Contract.PatientProblems;
using GalraNo.iFX.PermissionSets;
using GalraNo.Manager.Api.PatientProblems;
using Xunit;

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
    }
}
