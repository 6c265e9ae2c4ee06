using System.Collections.Generic;
using System.ServiceModel;

namespace GalraNo.DataAccess.ModifierMaster
{
    /// <summary>
    /// Reads the charge modifiers (modifier_mstr).
    /// </summary>
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IModifierMasterDataAccess : GalraNo.iFX.Contract.IService
    {
        [OperationContract]
        IEnumerable<Contract.ModifierMaster.ModifierMaster> GetModifiers();
    }
}
