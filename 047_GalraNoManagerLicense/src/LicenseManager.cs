/*
 * Exposes license checks by forwarding each call, with its arguments unchanged, to a license
 * engine created for that call and released when the call returns; the class holds no fields of
 * its own.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.iFX.Server.Core;

using GalraNo.Contract.License;
using GalraNo.Engine.License;

namespace GalraNo.Manager.License
{
    public class LicenseManager : ServiceBase
    {
        /// <summary>
        /// WCF runs this operation without requiring a transaction scope; the other operations here
        /// set no such attribute.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Validation AuthorizeUser(string userId, eProduct app, string enterpriseId, string practiceId)
        {
            ILicenseEngine engine = CreateService<ILicenseEngine>();
            // If the engine does not implement IDisposable, the cast yields null and nothing is
            // disposed; otherwise disposal runs after the return value is computed.
            using (engine as IDisposable)
            {
                return engine.AuthorizeUser(userId, app, enterpriseId, practiceId);
            }
        }

        public Validation ValidateProduct(eProduct eProd)
        {
            ILicenseEngine engine = CreateService<ILicenseEngine>();
            using (engine as IDisposable)
            {
                return engine.ValidateProduct(eProd);
            }
        }

        /// <summary>
        /// bAddOne goes straight to the engine, which decides how it affects the limit check.
        /// </summary>
        public Validation ValidateProductLimit(eProduct eProd, eLimit eLmt, bool bAddOne)
        {
            ILicenseEngine engine = CreateService<ILicenseEngine>();
            using (engine as IDisposable)
            {
                return engine.ValidateProductLimit(eProd, eLmt, bAddOne);
            }
        }

        /// <summary>
        /// Returns the engine's list as is, without filtering it.
        /// </summary>
        public List<LicensedUserProducts> ProductsForUser(string userId, string enterpriseId, string practiceId)
        {
            ILicenseEngine engine = CreateService<ILicenseEngine>();
            using (engine as IDisposable)
            {
                return engine.ProductsForUser(userId, enterpriseId, practiceId);
            }
        }
    }
}
