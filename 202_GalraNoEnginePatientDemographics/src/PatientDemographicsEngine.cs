using System;
using System.ServiceModel;
using GalraNo.Contract.Persons;
using GalraNo.DataAccess.Api.Demographics;
using GalraNo.DataAccess.PatientVitalSigns;
using GalraNo.DataAccess.Persons;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.PatientDemographics
{
    [InProcServiceBehavior]
    public class PatientDemographicsEngine : InProcServiceBase, IPatientDemographicsEngine
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.ClinicalChart.PatientDemographics Get(Guid personId)
        {
            Person person;
            using (var personDataAccess = CreateService<IPersonDataAccess>())
            {
                person = personDataAccess.Get(personId, Guid.Empty);
            }
            if (person == null)
                return null;

            int pedsAge;
            using (var vitalSignsDataAccess = CreateService<IPatientVitalSignsDataAccess>())
            {
                pedsAge = vitalSignsDataAccess.GetPedsAge();
            }

            // Age in whole years: one less when this year's birthday is still to come.
            DateTime today = DateTime.Today;
            int ageInYears = today.Year - person.DateOfBirth.Year;
            if (person.DateOfBirth.Date > today.AddYears(-ageInYears))
                ageInYears--;

            return new GalraNo.Contract.ClinicalChart.PatientDemographics
            {
                AgeInDays = (int)(today - person.DateOfBirth.Date).TotalDays,
                AgeInYears = ageInYears,
                IsPediatricPatient = ageInYears <= pedsAge,
                Sex = person.Sex
            };
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public GalraNo.Contract.Api.Demographics.Demographics GetDemographics(Guid personId)
        {
            var dataAccess = CreateService<IDemographicsDataAccess>();
            using (dataAccess as IDisposable)
            {
                return dataAccess.GetDemographics(personId);
            }
        }
    }
}
