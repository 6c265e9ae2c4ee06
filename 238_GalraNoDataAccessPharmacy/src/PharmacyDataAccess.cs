namespace GalraNo.DataAccess.Pharmacy
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.ServiceModel;
    using GalraNo.Contract.Pharmacies;
    using GalraNo.Core;
    using GalraNo.Data;
    using GalraNo.iFX.Core;
    using GalraNo.iFX.Server.Core;

    /// <summary>
    /// The pharmacies (pharmacy_mstr, placed by their zip in zip_code_mstr) within the criteria's
    /// radius in miles of its zip code, or of its latitude and longitude when no zip is given.
    /// </summary>
    [InProcServiceBehavior]
    public class PharmacyDataAccess : InProcServiceBase, IPharmacyDataAccess
    {
        private const double EarthRadiusMiles = 3959;

        private const string SqlZip = "SELECT latitude, longitude FROM zip_code_mstr WHERE zip = @zip";

        private const string SqlPharmacies = "SELECT p.pharmacy_id, p.name, p.address_line_1, p.address_line_2, p.city, p.state, p.zip, p.phone, " +
                                             "p.alt_phone, p.alt_phone_desc, p.fax, p.ncpdp_id, p.chief_pharm_name, p.rx_by_fax_ind, p.active_erx_ind, " +
                                             "p.surescripts_enroll_date, p.surescripts_unenroll_date, p.pharmacy_model, z.latitude, z.longitude " +
                                             "FROM pharmacy_mstr p JOIN zip_code_mstr z ON z.zip = p.zip " +
                                             "WHERE p.delete_ind IS NULL OR p.delete_ind <> 'Y'";

        private const string SqlMailOrder = "SELECT permission_ind FROM patient_mail_order_permission WHERE person_id = @personId";

        [OperationBehavior(TransactionScopeRequired = false)]
        public PharmacySearchResult GetPharmacyByRadius(PharmacySearchCriteria filter)
        {
            var result = new PharmacySearchResult { Errors = new List<string>(), Pharmacies = new List<Pharmacy>() };
            double latitude = filter.Latitude, longitude = filter.longitude;
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                if (!string.IsNullOrEmpty(filter.ZipCode))
                {
                    using (var zip = new SmartDataTable(SqlZip, client, new SmartParam("@zip", filter.ZipCode.Trim(), ParameterDirection.Input)))
                    {
                        foreach (SmartRow row in zip)
                        {
                            latitude = Convert.ToDouble(row["latitude"].Value);
                            longitude = Convert.ToDouble(row["longitude"].Value);
                            break;
                        }
                    }
                }

                using (var table = new SmartDataTable(SqlPharmacies, client))
                {
                    foreach (SmartRow row in table)
                    {
                        if (Miles(latitude, longitude, Convert.ToDouble(row["latitude"].Value), Convert.ToDouble(row["longitude"].Value)) > filter.Radius)
                        {
                            continue;
                        }
                        string model = row["pharmacy_model"].IsNull ? null : row["pharmacy_model"].GetString();
                        result.Pharmacies.Add(new Pharmacy
                        {
                            PharmacyId = row["pharmacy_id"].GetSysGuidSafe(),
                            Name = row["name"].GetString(),
                            AddressLine1 = row["address_line_1"].GetString(),
                            AddressLine2 = row["address_line_2"].GetString(),
                            City = row["city"].GetString(),
                            State = row["state"].GetString(),
                            Zip = row["zip"].GetString(),
                            PhoneNumber = row["phone"].GetString(),
                            AlternatePhoneNumber = row["alt_phone"].GetString(),
                            AlternatePhoneNumberDescription = row["alt_phone_desc"].GetString(),
                            Fax = row["fax"].GetString(),
                            NcpdpId = row["ncpdp_id"].GetString(),
                            ChiefPharmName = row["chief_pharm_name"].GetString(),
                            RxByFaxInd = row["rx_by_fax_ind"].GetString(),
                            ActiveErxInd = row["active_erx_ind"].GetString(),
                            SurescriptsEnrollDate = row["surescripts_enroll_date"].GetDateTimeSafe(),
                            SurescriptsUnenrollDate = row["surescripts_unenroll_date"].GetDateTimeSafe(),
                            PharmacyType = model == null || model == "RT" ? 1 : 2,
                            PharmacyModel = model == null || model == "RT" ? "Retail" : "MailOrder"
                        });
                    }
                }
            }
            result.Succeeded = true;
            return result;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool PatientHasMailOrderPersmission(Guid patientId)
        {
            using (var client = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            using (var table = new SmartDataTable(SqlMailOrder, client, new SmartParam("@personId", patientId, ParameterDirection.Input)))
            {
                foreach (SmartRow row in table)
                {
                    return row["permission_ind"].GetBoolean();
                }
            }
            return false;
        }

        /// <summary>
        /// The great-circle distance between two places, in miles.
        /// </summary>
        private static double Miles(double latitude1, double longitude1, double latitude2, double longitude2)
        {
            double dLatitude = (latitude2 - latitude1) * Math.PI / 180, dLongitude = (longitude2 - longitude1) * Math.PI / 180;
            double a = Math.Sin(dLatitude / 2) * Math.Sin(dLatitude / 2) +
                       Math.Cos(latitude1 * Math.PI / 180) * Math.Cos(latitude2 * Math.PI / 180) * Math.Sin(dLongitude / 2) * Math.Sin(dLongitude / 2);
            return 2 * EarthRadiusMiles * Math.Asin(Math.Sqrt(a));
        }

        public new void Dispose()
        {
        }
    }
}
