using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.License;

namespace GalraNo.Engine.License
{
    /// <summary>
    /// Checks the product licence of the site. A product, limit or user that the licence does not
    /// cover is refused.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.example")]
    public interface ILicenseEngine : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        Validation AuthorizeUser(string userId, eProduct app, string enterpriseId, string practiceId);

        [OperationContract]
        Validation ValidateProduct(eProduct eProd);

        [OperationContract]
        Validation ValidateProductLimit(eProduct eProd, eLimit eLmt, bool bAddOne);

        [OperationContract]
        List<LicensedUserProducts> ProductsForUser(string userId, string enterpriseId, string practiceId);

        [OperationContract]
        bool ValidateLicenseDetailExists(eProduct eProd, eLimit eLmt, string id);
    }
}
