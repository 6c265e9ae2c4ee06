using System;
using System.Linq;
using GalraNo.Contract.Pharmacies;
using GalraNo.Engine.Pharmacies;
using Xunit;
using GalraNo.Tests.Shared;

namespace GalraNo.Services.Medications.Tests
{
    public class PharmacySearchTests
    {
        public PharmacySearchTests()
        {
            System.IO.File.Delete(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "galrano.db"));
        }

        private static void Pharmacy(string name, string zip, string model, double latitude, double longitude)
        {
            TestDatabase.Insert("pharmacy_mstr (pharmacy_id, name, address_line_1, address_line_2, city, state, zip, phone, pharmacy_model, delete_ind)",
                Guid.NewGuid(), name, "1 Main St", "", "springfield", "il", zip, "5550100", model, "N");
            TestDatabase.Insert("zip_code_mstr (city, state, zip, latitude, longitude)", "springfield", "il", zip, latitude, longitude);
        }

        private static PharmacySearchCriteria Criteria(int radius, string zip, string searchType)
        {
            return new PharmacySearchCriteria { Radius = radius, ZipCode = zip, SearchType = searchType, Name = "", AddressLine1 = "", AddressLine2 = "", City = "", State = "", PhoneNumber = "" };
        }

        [Fact]
        public void RadiusSearchKeepsNearPharmaciesOfTheType()
        {
            Pharmacy("near drug", "62701", "RT", 39.80, -89.65);
            Pharmacy("far drug", "60601", "RT", 41.88, -87.62);
            Pharmacy("near mail", "62702", "MO", 39.82, -89.64);

            var engine = new PharmacyEngine();
            var result = engine.Search(Criteria(10, "62701", "Retail"));
            Assert.True(result.Succeeded);
            Assert.Equal(new[] { "near drug" }, result.Pharmacies.Select(p => p.Name));
            Assert.Equal(new[] { "near mail" }, engine.Search(Criteria(10, "62701", "MailOrder")).Pharmacies.Select(p => p.Name));

            var invalid = engine.Search(Criteria(10, "627", "Retail"));
            Assert.False(invalid.Succeeded);
            Assert.Equal("Zip should be of 5 digit.", invalid.Errors.Single());
        }

        [Fact]
        public void MailOrderPermissionIsThePatientsOwn()
        {
            Guid allowed = Guid.NewGuid();
            TestDatabase.Insert("patient_mail_order_permission (person_id, permission_ind)", allowed, "Y");
            var engine = new PharmacyEngine();
            Assert.True(engine.MailOrderPermssion(allowed));
            Assert.False(engine.MailOrderPermssion(Guid.NewGuid()));
        }
    }
}
