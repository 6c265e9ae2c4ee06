/*
 * Answers pharmacy searches and a per-patient mail-order check for an in-process service. Search
 * and SearchERX both run ValidateSearchCriteria first. That step fills the result's errors and
 * lowercases the filter's text fields in place, and the filters that follow rely on the
 * lowercasing. Search without a radius, and SearchERX, filter the cached pharmacy list in
 * ListCache. A radius search asks the pharmacy data access service instead, first deriving a
 * centre point from city and state through GetGeoLocation when no zip is given. RespectFaxInd
 * reads the database version on each search to decide whether cached fax indicators are passed
 * through or forced to "Y".
 */
namespace GalraNo.Engine.Pharmacies
{
   using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ServiceModel;
    using System.Text;
    using GalraNo.Contract.Pharmacies;
    using GalraNo.DataAccess.Pharmacy;
    using GalraNo.iFX.Cache;
    using GalraNo.iFX.Server.Core;
    using GalraNo.DataAccess.ApplicationInfo;
    using Pharmacy = GalraNo.Contract.Pharmacies.Pharmacy;

    /// <summary>
    /// Each operation creates its data access service through CreateService and disposes it before
    /// returning. The class itself declares no instance fields.
    /// </summary>
    [InProcServiceBehavior]
    public class PharmacyEngine : InProcServiceBase, IPharmacyEngine
    {
        /// <summary>
        /// Compared with filter.SearchType to choose the retail path, and written into the
        /// PharmacyModel of results; any other search type, not only MailOrder, takes the
        /// non-retail path.
        /// </summary>
        private static readonly string RETAIL_PHARMACY = "Retail";
        private static readonly string MAILORDER_PHARMACY = "MailOrder";
        #region IService Members

        /// <summary>
        /// Nothing to release here, because data access services are created and disposed inside
        /// each operation.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region IPharmacyEngine Members

        [OperationBehavior(TransactionScopeRequired = false)]
        public PharmacySearchResult Search(PharmacySearchCriteria filter)
        {

            // Validation runs first because it both fills result.Errors and lowercases the
            // filter's text fields in place, which the radius branch's Contains filters depend on.
            var result = new PharmacySearchResult();
            ValidateSearchCriteria(filter, result);

            // Succeeded is true only when validation produced no errors; on failure the result
            // returns with Pharmacies left unset.
            result.Succeeded = result.Errors.Count() == 0;

            if (!result.Succeeded)
                return result;

            // Reads the database version on every call; when false, every returned pharmacy
            // reports RxByFaxInd as "Y" instead of its cached value.
            bool respectFaxInd = RespectFaxInd();

            // A radius of zero means a text search over the cached list; any other value means a
            // distance search done by the data access service.
            if (filter.Radius == 0)
            {

                IEnumerable<GalraNo.iFX.Cache.Pharmacy> returnedPharmacy;

                // Retail keeps pharmacies whose model is null or neither "MO" nor "MR"; any other
                // search type keeps models containing "M". Both are deferred queries over the
                // cache.
                returnedPharmacy = filter.SearchType == RETAIL_PHARMACY ? ListCache.Lists.Pharmacies.Where(z => z.PharmacyModel == null || (!z.PharmacyModel.Equals("MO") && !z.PharmacyModel.Equals("MR")))
                    : ListCache.Lists.Pharmacies.Where(z => z.PharmacyModel != null && z.PharmacyModel.Contains("M"));

                // Pharmacies stays null rather than empty when nothing matches.
                result.Pharmacies = null;

                if (returnedPharmacy != null && returnedPharmacy.Count() > 0)
                {
                    // Each criterion is a substring test, so an empty criterion matches every
                    // pharmacy; for example Name "wal" with everything else empty keeps any name
                    // containing "wal". Zip is compared without case folding, and the cached phone
                    // without trimming. The cached text fields must be non-null for these calls.
                    var pharmacies = returnedPharmacy.Where(p => p.Name.Trim().ToLower().Contains(filter.Name.Trim().ToLower()))
                    .Where(p => p.AddressLine1.Trim().ToLower().Contains(filter.AddressLine1.Trim().ToLower()))
                    .Where(p => p.AddressLine2.Trim().ToLower().Contains(filter.AddressLine2.Trim().ToLower()))
                    .Where(p => p.City.Trim().ToLower().Contains(filter.City.Trim().ToLower()))
                    .Where(p => p.Zip.Trim().Contains(filter.ZipCode.Trim()))
                    .Where(p => p.State.Trim().ToLower().Contains(filter.State.Trim().ToLower()))
                    .Where(p => p.Phone.Contains(filter.PhoneNumber.Trim()))
                    .ToList();

                    if (pharmacies != null && pharmacies.Count > 0)
                    {
                        // Entries whose DeleteInd is "y" in any case are dropped. A null model or
                        // "RT" maps to type 1 and Retail; any other model maps to type 2 and
                        // MailOrder.
                        var qpharm = pharmacies.Where(pl=>pl.DeleteInd.ToLower()!="y").Select(pl => new Pharmacy
                        {
                            PharmacyId = pl.PharmacyId,
                            Name = pl.Name,
                            AddressLine1 = pl.AddressLine1,
                            AddressLine2 = pl.AddressLine2,
                            City = pl.City,
                            State = pl.State,
                            Zip = pl.Zip,
                            PhoneNumber = pl.Phone,
                            AlternatePhoneNumber = pl.AlternatePhone,
                            AlternatePhoneNumberDescription = pl.AltPhoneDesc,
                            Fax = pl.Fax,
                            NcpdpId = pl.NcpdpId,
                            ChiefPharmName = pl.ChiefPharmName,
                            //Bug 73991 - Manage Pharmacy - New Prescriber - Pharmacy Search By Parameters - RxByFax changes
                            RxByFaxInd = respectFaxInd ? pl.RxByFaxInd : "Y",
                            ActiveErxInd = pl.ActiveErxInd,
                            SurescriptsEnrollDate = pl.SurescriptsEnrollDate,
                            SurescriptsUnenrollDate = pl.SurescriptsUnenrollDate,
                            PharmacyType = pl.PharmacyModel !=null ?(pl.PharmacyModel.Equals("RT") ? 1 : 2):1,
                            PharmacyModel = pl.PharmacyModel != null?(pl.PharmacyModel.Equals("RT") ? RETAIL_PHARMACY : MAILORDER_PHARMACY):RETAIL_PHARMACY
                        });
                        // ToList runs the deferred query once, so the result holds a fixed list
                        // rather than re-filtering the cache each time it is enumerated.
                        result.Pharmacies = qpharm.ToList();
                    }
                }
            }
            else
            {
                var pharmacyDataAccess = CreateService<IPharmacyDataAccess>();

                // Without a zip, the search centre comes from the averaged coordinates of the
                // cached zip codes for the city and state, written back into the filter that is
                // sent to the data access call. When no zip code row matches, the centre is (0,
                // 0).
                if (filter.ZipCode == string.Empty)

                {
                    GeoLocation g = GetGeoLocation(filter.State, filter.City);
                    filter.Latitude = g.Latitude;
                    filter.longitude = g.longitude;
                }

                PharmacySearchResult returnResult = null;

                result.Pharmacies = null;

                // Casting to IDisposable gives null for a data access object that is not
                // disposable, and using accepts null without error.
                using (pharmacyDataAccess as IDisposable)
                {

                    returnResult = pharmacyDataAccess.GetPharmacyByRadius(filter);
                }

                if (returnResult != null && returnResult.Pharmacies != null && returnResult.Pharmacies.Any())
                {
                    // Results are narrowed again in memory. PharmacyModel must equal the search
                    // type exactly, and the other criteria are substring tests against the already
                    // lowercased filter values; the pharmacy's phone number is matched as stored.
                    var pharmacies =
                        returnResult.Pharmacies
                        .Where(z => z.PharmacyModel == filter.SearchType)
                        .Where(z => z.Name.ToLower().Contains(filter.Name))
                        .Where(z => z.AddressLine1.ToLower().Contains(filter.AddressLine1))
                        .Where(z => z.PhoneNumber.Contains(filter.PhoneNumber))
                        .Where(z => z.AddressLine2.ToLower().Contains(filter.AddressLine2))
                        .Where(z => z.State.ToLower().Contains(filter.State))
                        .Where(z => z.City.ToLower().Contains(filter.City))
                        .ToList();

                    result.Pharmacies = pharmacies;
                    // Succeeded is taken from the data access result only when it returned
                    // pharmacies; otherwise the validation outcome stands and Pharmacies stays
                    // null.
                    result.Succeeded = returnResult.Succeeded;

                }
            }

            return result;
        }
        // Bug 73991: If dbVersion is >= 5.7, search results return Rx By Fax indicator values and return all Pharmacies
        private bool RespectFaxInd()
        {
            var dataAccess = CreateService<IApplicationInfoDataAccess>();
            using (dataAccess as IDisposable)
            {
                var dbVersion = new Version(dataAccess.GetDbVersion());
                return dbVersion.CompareTo(new Version("5.7.0.0")) >= 0;
            }
        }
        /// <summary>
        /// Filters the cached list only, and State and Zip are not tested here. The text criteria
        /// rely on ValidateSearchCriteria having lowercased the filter. Results carry no
        /// PharmacyType or PharmacyModel.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public PharmacySearchResult SearchERX(PharmacySearchCriteria filter, bool includeMailOrder)
        {
            var result = new PharmacySearchResult();
            ValidateSearchCriteria(filter, result);

            result.Succeeded = result.Errors.Count() == 0;

            if (!result.Succeeded)
                return result;

            IEnumerable<Pharmacy> qResult = null;
            bool respectFaxInd = RespectFaxInd();
            // With mail order included, a pharmacy must have MailOrderInd "y", DeleteInd "n", and
            // a Surescripts or Rxhub enrolment window covering today. The bounds are inclusive, so
            // a pharmacy unenrolled today still matches.
            if (includeMailOrder)
            {
                qResult = ListCache.Lists.Pharmacies.Where(pl => (pl.Name.ToLower().Contains(filter.Name) &&
                                                       pl.AddressLine1.ToLower().Contains(filter.AddressLine1) &&
                                                       pl.AddressLine2.ToLower().Contains(filter.AddressLine2) &&
                                                       pl.City.ToLower().Contains(filter.City) &&
                                                       pl.Phone.ToLower().Contains(filter.PhoneNumber) &&
                                                       (((pl.SurescriptsEnrollDate <= DateTime.Today && pl.SurescriptsUnenrollDate >= DateTime.Today) ||
                                                         (pl.RxhubEnrollDate <= DateTime.Today && pl.RxhubUnenrollDate >= DateTime.Today))
                                                        && pl.MailOrderInd.ToLower() == "y" && pl.DeleteInd.ToLower() == "n"
                                                        ))).Select(pl => new Pharmacy
                {
                    PharmacyId = pl.PharmacyId,
                    Name = pl.Name,
                    AddressLine1 = pl.AddressLine1,
                    AddressLine2 = pl.AddressLine2,
                    City = pl.City,
                    State = pl.State,
                    Zip = pl.Zip,
                    PhoneNumber = pl.Phone,
                    AlternatePhoneNumber = pl.AlternatePhone,
                    AlternatePhoneNumberDescription = pl.AltPhoneDesc,
                    Fax = pl.Fax,
                    NcpdpId = pl.NcpdpId,
                    ChiefPharmName = pl.ChiefPharmName,
                    //Bug 73991 - Manage Pharmacy - New Prescriber - Pharmacy Search By Parameters - RxByFax changes
                    RxByFaxInd = respectFaxInd ? pl.RxByFaxInd : "Y",
                    ActiveErxInd = pl.ActiveErxInd,
                    SurescriptsEnrollDate = pl.SurescriptsEnrollDate,
                    SurescriptsUnenrollDate = pl.SurescriptsUnenrollDate
                });
            }
            else
            {
                // Without mail order, only pharmacies with MailOrderInd "n", DeleteInd "n" and a
                // Surescripts window covering today are kept, so the two branches never return the
                // same pharmacy.
                qResult = ListCache.Lists.Pharmacies.Where(pl => (pl.Name.ToLower().Contains(filter.Name) &&
                                                       pl.AddressLine1.ToLower().Contains(filter.AddressLine1) &&
                                                       pl.AddressLine2.ToLower().Contains(filter.AddressLine2) &&
                                                       pl.City.ToLower().Contains(filter.City) &&
                                                       pl.Phone.ToLower().Contains(filter.PhoneNumber))
                                                       && (pl.SurescriptsEnrollDate <= DateTime.Today && pl.SurescriptsUnenrollDate >= DateTime.Today)
                                                       && pl.MailOrderInd.ToLower() == "n" && pl.DeleteInd.ToLower() == "n").Select(pl => new Pharmacy
                {
                    PharmacyId = pl.PharmacyId,
                    Name = pl.Name,
                    AddressLine1 = pl.AddressLine1,
                    AddressLine2 = pl.AddressLine2,
                    City = pl.City,
                    State = pl.State,
                    Zip = pl.Zip,
                    PhoneNumber = pl.Phone,
                    AlternatePhoneNumber = pl.AlternatePhone,
                    AlternatePhoneNumberDescription = pl.AltPhoneDesc,
                    Fax = pl.Fax,
                    NcpdpId = pl.NcpdpId,
                    ChiefPharmName = pl.ChiefPharmName,
                    //Bug 73991 - Manage Pharmacy - New Prescriber - Pharmacy Search By Parameters - RxByFax changes
                    RxByFaxInd = respectFaxInd ? pl.RxByFaxInd : "Y",
                    ActiveErxInd = pl.ActiveErxInd,
                    SurescriptsEnrollDate = pl.SurescriptsEnrollDate,
                    SurescriptsUnenrollDate = pl.SurescriptsUnenrollDate
                });
            }
            // The query is deferred, so the filters and DateTime.Today are evaluated here, at
            // ToList.
            if (qResult != null)
                result.Pharmacies = qResult.ToList();

            return result;
        }

        /// <summary>
        /// Counts how many criteria are filled, collects error messages into result.Errors, and
        /// then lowercases the filter's text fields in place whether or not errors were found.
        /// Name, both address lines, City, PhoneNumber and State must be non-null, because each is
        /// lowercased at the end.
        /// </summary>
        private void ValidateSearchCriteria(PharmacySearchCriteria filter, PharmacySearchResult result)
        {


            List<string> errors = new List<string>();

            // matchValue starts at the number of criteria that count for the search type: seven
            // for Retail, and six otherwise, since State counts only for Retail. It drops by one
            // per non-empty criterion, so an unchanged value means no criterion was given. For
            // example, Retail with only a zip goes from 7 to 6 and passes, while a MailOrder
            // search with only State stays at 6 and fails.
            int matchValue = filter.SearchType == RETAIL_PHARMACY ? 7 : 6;
            int isValid = filter.SearchType == RETAIL_PHARMACY ? 7 : 6;

            if (filter.Radius == 0)
            {

                if (filter.Name != string.Empty)
                {
                    matchValue--;
                    // A given Name, address line, City or PhoneNumber shorter than three
                    // characters adds a FIELD_REQUIRED message but still counts as a criterion.
                    if (filter.Name.Length < 3)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat(Properties.Resources.FIELD_REQUIRED, "Name", 3);
                        errors.Add(sb.ToString());
                    }
                }

                if (filter.AddressLine1 != string.Empty)
                {
                    matchValue--;
                    if (filter.AddressLine1.Length < 3)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat(Properties.Resources.FIELD_REQUIRED, "AddressLine1", 3);
                        errors.Add(sb.ToString());
                    }
                }

                if (filter.AddressLine2 != string.Empty)
                {
                    matchValue--;
                    if (filter.AddressLine2.Length < 3)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat(Properties.Resources.FIELD_REQUIRED, "AddressLine2", 3);
                        errors.Add(sb.ToString());
                    }
                }

                if (filter.City != string.Empty)
                {
                    matchValue--;
                    if (filter.City.Length < 3)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat(Properties.Resources.FIELD_REQUIRED, "City", 3);
                        errors.Add(sb.ToString());
                    }
                }

                if (filter.PhoneNumber != string.Empty)
                {
                    matchValue--;
                    if (filter.PhoneNumber.Length < 3)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat(Properties.Resources.FIELD_REQUIRED, "PhoneNumber", 3);
                        errors.Add(sb.ToString());
                    }
                }

                // Zip and State count as criteria without any length check.
                if (filter.ZipCode != string.Empty)
                {
                    matchValue--;
                }

                if ((filter.SearchType == RETAIL_PHARMACY) && (filter.State != string.Empty))
                {
                    matchValue--;
                }

                if (matchValue == isValid)
                {
                    errors.Add(Properties.Resources.CRITERIA_REQUIRED);
                }

                result.Errors = errors;

            }
            else
            {

                // For radius searches a given zip must be exactly five characters. Without one,
                // both City and State are needed and City must reach three characters, else
                // ZIP_REQUIRED is added.
                if (filter.ZipCode != string.Empty)
                {
                    if (filter.ZipCode.Length != 5)
                    {
                        var sb = new StringBuilder();
                        sb.AppendFormat(Properties.Resources.ZIP_LENGTH, 5);
                        errors.Add(sb.ToString());
                    }
                }

                if (filter.ZipCode == string.Empty)
                {
                    if (filter.City != string.Empty && filter.State != string.Empty)
                    {
                        if (filter.City.Length < 3)
                        {
                            var sb = new StringBuilder();
                            sb.AppendFormat(Properties.Resources.FIELD_REQUIRED, "City", 3);
                            errors.Add(sb.ToString());
                        }

                    }
                    else
                    {
                        errors.Add(Properties.Resources.ZIP_REQUIRED);
                    }

                }
                result.Errors = errors;
            }

            // Lowercasing happens after validation and changes the caller's filter object; ZipCode
            // is left as given.
            filter.Name = filter.Name.ToLower();
            filter.AddressLine1 = filter.AddressLine1.ToLower();
            filter.AddressLine2 = filter.AddressLine2.ToLower();
            filter.City = filter.City.ToLower();
            filter.PhoneNumber = filter.PhoneNumber.ToLower();

            filter.State = filter.State.ToLower();


        }

        /// <summary>
        /// Averages the positions of all cached zip code rows whose state and city match
        /// case-insensitively, and returns (0, 0) when none match.
        /// </summary>
        private GeoLocation GetGeoLocation(string state, string city)
        {
            IEnumerable<GeoLocation> qResult = ListCache.Lists.ZipCodes.Where(z => z.State.ToLower().Equals(state.ToLower()) && z.City.ToLower().Equals(city.ToLower()))
                                                   .Select(z => new GeoLocation { Latitude = z.Latitude, longitude = z.longitude });



            IList<GeoLocation> latlon = qResult.ToList();

            int n = latlon.Count;

            double x = 0, y = 0, z = 0;


            if (n != 0)
            {

                foreach (var value in latlon)
                {

                    // Each point becomes a unit vector on the sphere, from its degrees converted
                    // to radians; averaging the vectors avoids the wrap-around error of averaging
                    // longitudes directly.
                    double latitude = value.Latitude * Math.PI / 180;



                    double longitude = value.longitude * Math.PI / 180;



                    double complexx = Math.Cos(latitude) * Math.Cos(longitude);



                    double complexy = Math.Cos(latitude) * Math.Sin(longitude);



                    double complexz = Math.Sin(latitude);



                    x = x + complexx;



                    y = y + complexy;



                    z = z + complexz;
                }


                x = x / n;



                y = y / n;



                z = z / n;




                // Converts the averaged vector back to latitude and longitude; its length need not
                // be one, since Atan2 uses only ratios. For example, points at (0, 10) and (0, 20)
                // average to x = (cos 10 + cos 20)/2, y = (sin 10 + sin 20)/2, z = 0, giving
                // latitude 0 and longitude 15.
                double longitude1 = Math.Atan2(y, x);




                double hyp = Math.Sqrt(x * x + y * y);



                double latitude1 = Math.Atan2(z, hyp);





                // Converts radians back to degrees for the caller.
                return new GeoLocation { Latitude = latitude1 * 180 / Math.PI, longitude = longitude1 * 180 / Math.PI };
            }
            else
            {
                return new GeoLocation { Latitude = 0, longitude = 0 };
            }
        }


        #endregion


        /// <summary>
        /// Delegates the permission check to the pharmacy data access service and disposes the
        /// service afterwards.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public bool MailOrderPermssion(Guid patientId)
        {
            var pharmacysDataAccess = CreateService<IPharmacyDataAccess>();
            using (pharmacysDataAccess as IDisposable)
            {
                return pharmacysDataAccess.PatientHasMailOrderPersmission(patientId);
            }
        }
    }
    /// <summary>
    /// Holds a latitude and longitude in degrees, produced by GetGeoLocation and copied into the
    /// search filter for radius searches.
    /// </summary>
    public class GeoLocation
    {
        public double Latitude { get; set; }
        public double longitude { get; set; }
    }
}
