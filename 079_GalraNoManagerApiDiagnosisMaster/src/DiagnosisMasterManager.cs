namespace GalraNo.Manager.Api.DiagnosisMaster
{
    using System;

    using System.Collections.Generic;

    using GalraNo.Contract.DiagnosisMaster;

    using GalraNo.DataAccess.DiagnosisMaster;

    using GalraNo.iFX.Server;
    using GalraNo.iFX.Server.Core;

    using System.ServiceModel;

    /// <summary>
    ///     Implementation of the Diagnosis Master Manager
    /// </summary>
    public class DiagnosisMasterManager : ServiceBase, IDiagnosisMasterManager
    {
        #region Public Methods

        /// <summary>
        /// Disposes this object instance.
        /// Calls ServiceBase.Dispose() if not already disposed.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // Repeated Dispose calls on this instance reach base.Dispose only while Disposed is
            // false.
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        /// <summary>
        /// Search Diagnosis codes.
        /// </summary>
        /// <param name="searchPhrase">
        /// letters from ICD-9 codes.
        /// </param>
        /// <param name="startWith">
        /// Indicates if letters should be found at the beginning or anywhere in the code.
        /// </param>
        /// <returns>
        /// The <see cref="IEnumerable{T}"/>.
        /// </returns>
        public IEnumerable<GalraNo.Contract.DiagnosisMaster.DiagnosisMaster> Search(string searchPhrase, bool startWith)
        {
            // The data access object is obtained through CreateService rather than constructed
            // here, so the manager depends only on the IDiagnosisMasterDataAccess contract.
            var diagnosisMasterDataAccess = CreateService<IDiagnosisMasterDataAccess>();
            // The cast yields null when the implementation is not IDisposable, and a using block
            // on null is allowed and disposes nothing.
            using (diagnosisMasterDataAccess as IDisposable)
            {
                return diagnosisMasterDataAccess.SearchDiagnoses(searchPhrase, startWith);
            }
        }

        #endregion Public Methods
    }
}
