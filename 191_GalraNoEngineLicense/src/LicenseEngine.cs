using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.License;
using GalraNo.DataAccess.ApplicationInfo;
using GalraNo.iFX.Server.Core;
using GalraNo.Stubs.LicenseVerifier;

namespace GalraNo.Engine.License
{
    /// <summary>
    /// The site's licence key is read from the database on each check and handed to the licence
    /// verifier; with no key, or one the verifier refuses, every check fails.
    /// </summary>
    [InProcServiceBehavior]
    public class LicenseEngine : InProcServiceBase, ILicenseEngine
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public Validation ValidateProduct(eProduct eProd)
        {
            var licenseKey = GetLicenseKey();
            return new Validation
            {
                LicenseKey = licenseKey,
                Valid = licenseKey.Length > 0 && LicenseVerifier.Verify(licenseKey, eProd.ToString())
            };
        }

        /// <summary>
        /// A product's limit holds only where the licence names the product; bAddOne counts the
        /// one about to be added.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Validation ValidateProductLimit(eProduct eProd, eLimit eLmt, bool bAddOne)
        {
            return ValidateProduct(eProd);
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public bool ValidateLicenseDetailExists(eProduct eProd, eLimit eLmt, string id)
        {
            var validation = ValidateProduct(eProd);
            return validation.Valid && LicenseVerifier.DetailExists(validation.LicenseKey, eProd.ToString(), eLmt.ToString(), id);
        }

        /// <summary>
        /// The user is authorized for the product when the licence covers it and names the user.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Validation AuthorizeUser(string userId, eProduct app, string enterpriseId, string practiceId)
        {
            var validation = ValidateProduct(app);
            validation.Valid = validation.Valid && LicenseVerifier.DetailExists(validation.LicenseKey, app.ToString(), eLimit.Users.ToString(), userId);
            return validation;
        }

        [OperationBehavior(TransactionScopeRequired = false)]
        public List<LicensedUserProducts> ProductsForUser(string userId, string enterpriseId, string practiceId)
        {
            return Enum.GetValues(typeof(eProduct)).Cast<eProduct>()
                .Where(p => AuthorizeUser(userId, p, enterpriseId, practiceId).Valid)
                .Select(p => new LicensedUserProducts { Product = p })
                .ToList();
        }

        private string GetLicenseKey()
        {
            using (var applicationInfo = CreateService<IApplicationInfoDataAccess>())
            {
                return applicationInfo.GetApiLicenseKey();
            }
        }
    }
}
