/*
 * Declares the COM-visible contract for registering and unregistering a user by integer id, which
 * ApiUserRegistrationProxy implements.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Security;
using System.Runtime.InteropServices;
using System.ServiceModel.Channels;
using GalraNo.Core;
using GalraNo.Core.Logging;
using GalraNo.Data;
using GalraNo.Mobile.PLSR.ClientSideWCF;
using GalraNo.Mobile.PLSR.ClientSideWCF.PLSRHostServicesProxy;

namespace GalraNo.API.PLSR.ClientProxy
{
    /// <summary>
    /// The GUID attribute fixes the interface ID that COM clients use.
    /// </summary>
    [Guid("CE9128C2-2277-4DB3-9437-7D2899F0D5E5")]
    [ComVisible(true)]
    public interface IApiUserRegistrationProxy
    {
        void RegisterUser(int userID);
        void UnRegisterUser(int userID);
    }
}
