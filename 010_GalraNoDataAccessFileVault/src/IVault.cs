/*
 * Declares the WCF service contract named Vault, which the database-backed and disk-backed vaults
 * share: Store saves a request's decoded file and reports success, and Retrieve returns file info
 * with an open stream.
 */
using System.ServiceModel;
using System.ServiceModel.Security;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.Contract.Vault;
using GalraNo.Contract.ECL;
using GalraNo.DataAccess.FileVault;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Core;

namespace GalraNo.DataAccess.FileVault
{
	[ServiceContract(Namespace = "GalraNo.DataAccess.FileVault", Name = "Vault")]
	public interface IVault : GalraNo.iFX.Contract.IService
	{
		[OperationContract]
		bool Store(StoreImageRequest request);

		[OperationContract]
		NGFileInfo Retrieve(FileRequest request);
	}
}
