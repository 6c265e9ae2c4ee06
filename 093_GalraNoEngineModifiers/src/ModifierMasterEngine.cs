/*
 * Fetches modifier master records by creating a data access service, asking it for the modifiers,
 * and disposing that service afterward when it supports disposal.
 */
using System;
using System.Collections.Generic;
using GalraNo.Contract.ModifierMaster;
using GalraNo.DataAccess.ModifierMaster;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Engine.Modifiers
{
	public class ModifierMasterEngine : InProcServiceBase, IModifierMasterEngine
	{
		public IEnumerable<Contract.ModifierMaster.ModifierMaster> GetModifiers()
		{
			IEnumerable<Contract.ModifierMaster.ModifierMaster> modifierMaster = null;
			var service = CreateService<IModifierMasterDataAccess>();
			// If the service does not implement IDisposable, the cast yields null and the using
			// block runs without disposing anything.
			using (service as IDisposable)
			{
				modifierMaster = service.GetModifiers();
			}
			return modifierMaster;
		}

		public void Dispose()
		{
		}
	}
}
