using System;
using System.Linq;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.Organization;
using GalraNo.Contract.Api.PersonLookup;
using GalraNo.Contract.License;
using GalraNo.Manager.Api.UserSecurity;
using GalraNo.Manager.License;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Manager.Api.Login.Tests
{
    /// <summary>
    /// The services that read the logged-in session, created in-process by CreateService from the
    /// user security service as the managers create each other.
    /// </summary>
    [Collection("host")]
    public class SessionServicesTests
    {
        private static UserSecurityManager LogIn()
        {
            var security = new UserSecurityManager();
            Assert.True(security.Login("ada", "pw-1", "00001", "0001", LoginHost.LocationId, Guid.Empty, "America/Chicago"));
            return security;
        }

        [Fact]
        public void LoginReadsTheUsersTimeZone()
        {
            var settings = LogIn().Session.GetContext<ApiContext>().TimeZoneSettings;
            Assert.Equal("America/Chicago", settings.TimeZoneName);
            Assert.Equal("Central Standard Time", settings.WindowsTimeZone);
        }

        [Fact]
        public void OrganizationListsWhatTheUsersGroupsReachAfterTheCacheIsRefreshed()
        {
            var security = LogIn();
            var organization = security.CreateService<IOrganizationManager>();
            Assert.Equal(new[] { "North Clinics" }, organization.GetEnterprises().Select(e => e.Name));
            Assert.Equal(new[] { "0001" }, organization.GetPractices("00001").Select(p => p.PracticeId));
            Assert.Null(organization.GetPractice("0002"));
            Assert.Equal(new[] { LoginHost.LocationId }, organization.GetLocations("0001").Select(l => l.LocationId));

            TestDatabase.Insert("security_groups (group_id, enterprise_id, practice_id)", 11, "00001", "0002");
            TestDatabase.Insert("user_group_xref (user_id, group_id)", 1, 11);
            Assert.Null(organization.GetPractice("0002"));
            security.RefreshListCache();
            Assert.Equal("Hill Road", organization.GetPractice("0002").Name);
        }

        [Fact]
        public void PersonLookupFindsByNameAndMarksThePracticesPatients()
        {
            var lookup = LogIn().CreateService<IPersonLookupManager>();
            var found = lookup.Find(new LookupFilter { LastName = "Smith", PageSize = 10 }).ToArray();
            Assert.Equal(new[] { "Smith", "Smithers" }, found.Select(p => p.LastName));
            Assert.Equal(found[0].PersonId, found[0].PatientPersonId);
            Assert.Equal("42", found[0].MedicalRecordNumber);
            Assert.Equal(Guid.Empty, found[1].PatientPersonId);
            Assert.Throws<ApplicationException>(() => lookup.Find(new LookupFilter { PageSize = 10 }));
        }

        [Fact]
        public void LicenceWithAKeyNoVerifierAcceptsRefusesEveryProduct()
        {
            var license = LogIn().CreateService<LicenseManager>();
            var validation = license.ValidateProduct(eProduct.Core);
            Assert.Equal("KEY-0001", validation.LicenseKey);
            Assert.False(validation.Valid);
            Assert.False(license.AuthorizeUser("1", eProduct.Scheduling, "00001", "0001").Valid);
            Assert.Empty(license.ProductsForUser("1", "00001", "0001"));
        }
    }
}
