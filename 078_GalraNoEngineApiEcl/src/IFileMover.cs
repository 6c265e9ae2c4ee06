/*
 * Declares the WCF contract that FileMover implements, published as FileMover under an explicit
 * namespace, with one retrieve operation and one store operation.
 */
#region

using System.ServiceModel;
using GalraNo.Contract.ECL;
using GalraNo.Contract.Vault;

#endregion

namespace GalraNo.Engine.Api.Ecl
{
    [ServiceContract(Namespace = "GalraNo.Engine.Api.Ecl", Name = "FileMover")]
    public interface IFileMover : iFX.Contract.IService
    {
        [OperationContract]
        NGFileInfo Retrieve(FetchRequest request);

        [OperationContract]
        bool Store(StoreImageRequest request);
    }
}
