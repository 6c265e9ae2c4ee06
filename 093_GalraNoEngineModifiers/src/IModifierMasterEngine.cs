using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.Engine.Modifiers
{
	[ServiceContract(Namespace = "http://www.galrano.com")]
	public interface IModifierMasterEngine : GalraNo.iFX.Contract.IService
	{
		[OperationContract]
		IEnumerable<Contract.ModifierMaster.ModifierMaster> GetModifiers();
	}
}
