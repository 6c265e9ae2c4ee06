using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Api.Patient;
using GalraNo.Contract.Api.Transcriptions;
using GalraNo.Contract.Persons;
using GalraNo.Contract.PatientVitalSigns;
using GalraNo.DataAccess.Persons;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Patient.Tests
{
    [Collection("host")]
    public class PatientJobsTests
    {
        private static Person NewPerson(string lastName)
        {
            return new Person { LastName = lastName, FirstName = "Eve", Sex = "F", DateOfBirth = new DateTime(1980, 5, 1), City = "Dover" };
        }

        [Fact]
        public void RegisteringTheSamePatientTwiceReportsTheDuplicateUntilIgnored()
        {
            var patients = PatientHost.LogIn().CreateService<IPatientManager>();

            var added = patients.Add(new PatientAddRequest { Person = NewPerson("Novak") });
            Assert.True(added.AddResult.Succeeded);

            var again = patients.Add(new PatientAddRequest { Person = NewPerson("Novak") });
            Assert.NotEmpty(again.DuplicateCheckResults);
            Assert.False(again.AddResult.Succeeded);

            Assert.True(patients.Add(new PatientAddRequest { Person = NewPerson("Novak"), IgnoreDups = true }).AddResult.Succeeded);
        }

        [Fact]
        public void UpdatingAPatientWritesThePerson()
        {
            var security = PatientHost.LogIn();
            var person = security.CreateService<IPersonDataAccess>().Get(PatientHost.PersonId, Guid.Empty);
            person.City = "Shelbyville";

            Assert.True(security.CreateService<IPatientManager>().Update(person).Succeeded);
            Assert.Equal("Shelbyville", security.CreateService<IPersonDataAccess>().Get(PatientHost.PersonId, Guid.Empty).City);
        }

        [Fact]
        public void ChartSummaryCountsAndDemographicsOfThePatient()
        {
            TestDatabase.Insert("patient_problems (id, person_id, enterprise_id, practice_id, delete_ind)", Guid.NewGuid(), PatientHost.PersonId, "00001", "0001", "N");
            var chart = PatientHost.LogIn().CreateService<IClinicalChartManager>();

            var summary = chart.GetSummary(PatientHost.PersonId);
            Assert.Equal(1, summary.ProblemsCount);
            Assert.Equal(10, summary.Demographics.AgeInYears);
            Assert.True(summary.Demographics.IsPediatricPatient);
            Assert.Empty(chart.GetHistoryOfPresentIllness(PatientHost.PersonId));
        }

        [Fact]
        public void OneSessionHoldsAChartInEditModeUntilItGoesReadOnly()
        {
            var first = PatientHost.LogIn().CreateService<IClinicalChartManager>();
            var second = PatientHost.LogIn().CreateService<IClinicalChartManager>();

            Assert.True(first.EditMode(PatientHost.PersonId));
            Assert.False(second.EditMode(PatientHost.PersonId));
            Assert.True(first.ReadOnlyMode(PatientHost.PersonId));
            Assert.True(second.EditMode(PatientHost.PersonId));
            second.ReadOnlyMode(PatientHost.PersonId);
        }

        [Fact]
        public void CombinedHistoryCarriesThePediatricFlag()
        {
            var history = PatientHost.LogIn().CreateService<IPatientHistoryManager>().GetHistory(PatientHost.PersonId);
            Assert.True(history.IsPediatricPatient);
        }

        [Fact]
        public void VitalSignsWithoutAnEncounterCreateOneAndReadBack()
        {
            var vitals = PatientHost.LogIn().CreateService<IPatientVitalSignsManager>();
            var sign = new PatientVitalSigns { PersonId = PatientHost.PersonId, Height_Cm = 140, Weight_Kg = 35, Height_Ft = 0, Height_In = 0, Weight_Lb = 0,
                WaistCircumference_Cm = 60, WaistCircumference_In = 0, HipCircumference_Cm = 75, HipCircumference_In = 0 };

            vitals.Add(new PatientVitalSignsAddRequest { PatientVitalSigns = sign, EncounterLocationId = PatientHost.LocationId });

            var read = vitals.GetVitalSigns(PatientHost.PersonId, false).Single();
            Assert.NotEqual(Guid.Empty, read.EncounterId);
            Assert.Equal(35 / (1.4 * 1.4), read.BMI, 1);
            Assert.Equal(140, vitals.GetCarriedForwardHeight(PatientHost.PersonId)["Height_Cm"]);
        }

        [Fact]
        public void VitalSignsInPoundsAndFeetAloneAreAdded()
        {
            var personId = Guid.NewGuid();
            TestDatabase.Insert("person (person_id, person_nbr, last_name, first_name, sex, date_of_birth)", personId, 502, "Stone", "Ann", "F", "19800501");
            TestDatabase.Insert("patient (person_id, practice_id, med_rec_nbr)", personId, "0001", 43);
            var vitals = PatientHost.LogIn().CreateService<IPatientVitalSignsManager>();
            var sign = new PatientVitalSigns { PersonId = personId, Height_Ft = 5, Height_In = 10, Weight_Lb = 150 };

            vitals.Add(new PatientVitalSignsAddRequest { PatientVitalSigns = sign, EncounterLocationId = PatientHost.LocationId });

            Assert.Equal(21.52, vitals.GetVitalSigns(personId, false).Single().BMI);
        }

        [Fact]
        public void DictationAudioIsWrittenToTheConfiguredFolderOverWcf()
        {
            var encounterId = Guid.NewGuid();
            TestDatabase.Insert("patient_encounter (enc_id, person_id, rendering_provider_id)", encounterId, PatientHost.PersonId, PatientHost.ProviderId);
            PatientHost.OnOwnThread(() =>
            {
                var factory = new ChannelFactory<ITranscriptionsManager>(new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:8702/GalraNo/TranscriptionsManager");
                factory.CreateChannel().PostAudioBytes(encounterId, new byte[] { 1, 2, 3 }, true, "Follow Up", Guid.Empty);
                factory.Close();
            });

            var folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AudioIn", PatientHost.ProviderId.ToString().ToUpper());
            var file = Directory.GetFiles(folder).Single();
            Assert.EndsWith("_501__Follow-Up_1.aac", file);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(file));
        }
    }
}
