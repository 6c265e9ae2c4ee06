using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.DocumentManagement;

namespace GalraNo.DataAccess.DocumentManagement
{
    /// <summary>
    /// Reads the document view categories.
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IDocumentManagementDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<ViewCategory> GetViewCategories();
    }
}
