/*
 * Finds patients with next-day appointments and gathers their ECL document pages so they can be
 * cached. Each data-access or engine service is created for a single call through CreateService
 * and is disposed by a using block when it implements IDisposable. CachePatientItems gets the
 * patient ids for one provider and lists each patient's Registration, Scan and MedicalRecord
 * items. It keeps medical records plus items on locked encounters, fetches PDF pages for each kept
 * item, and maps each patient id to its pages. Patients that yield no pages are left out, and the
 * method returns null when no patient ids come back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Caching;
using GalraNo.Contract.Api.Ecl;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ECL;
using GalraNo.DataAccess.AppFabric;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.Engine.Api.Ecl;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Manager.Api.Caching
{
    public class AppFabricPatientManager : ServiceBase, IAppFabricPatientManager
    {
        #region IDisposable
        /// <summary>
        /// Overriding the default dispose is required
        /// <para>IDispose is mandatory if an object exposes a method.</para>
        /// <para>
        /// The problem is that the default implementation of WCF dispose when the
        /// application uses implicit sessions or calls without session is to
        /// terminate the underlying TCP connection. The purpose of this change is to
        /// override this behavior and have the underlying calling connection closed only.
        /// </para>
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            // The base dispose runs only while Disposed is false, so a repeated Dispose call skips
            // it.
            if (!Disposed)
            {
                // Call the base
                base.Dispose();
            }
        }
        #endregion IDisposable
        
        #region AppFabricPatientManager operations

        /// <summary>
        /// Call DataAccess method GetNextDayAppointmentPatients
        /// </summary>
        /// <param name="enterpriseId">(string)Enterprise code</param>
        /// <returns>Collection of  Patient Ids</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public List<Guid> GetNextDayAppointmentPatients(string enterpriseId)
        {
            List<Guid> patientIds = null;
            // The as cast yields null when the service does not implement IDisposable, and using
            // then disposes nothing.
            IAppFabricPatientDataAccess _dataService = CreateService<IAppFabricPatientDataAccess>();
            using (_dataService as IDisposable)
            {
                patientIds = _dataService.GetNextDayAppointmentPatients(enterpriseId);
            }

            // Whatever the data access returned is passed straight through, including null.
            return patientIds;
        }

        /// <summary>
        /// Call DataAccess method GetNextDayAppointmentPatientsByProviderId and process patient ECL documents for caching
        /// </summary>
        /// <param name="providerId">(Guid)Provider Id</param>
        /// <returns>ECL item pages per patient Id</returns>
        [OperationBehavior(TransactionScopeRequired = false)]
        public Dictionary<Guid, List<PatientEclItemPage>> CachePatientItems(Guid providerId)
        {
            List<Guid> patientIds = null;
            IAppFabricPatientDataAccess _dataService = CreateService<IAppFabricPatientDataAccess>();
            using (_dataService as IDisposable)
            {
                patientIds = _dataService.GetNextDayAppointmentPatientsByProviderId(providerId);
            }
            // This stays null when the provider has no patient ids, so callers get null rather
            // than an empty dictionary in that case.
            Dictionary<Guid, List<PatientEclItemPage>> patientEclItemPages = null;
            if (patientIds != null && patientIds.Count > 0)
            {
                patientEclItemPages = new Dictionary<Guid, List<PatientEclItemPage>>();
                var docRepositoryTypes = new List<DocumentRepository>();
                docRepositoryTypes.Add(DocumentRepository.Registration);
                docRepositoryTypes.Add(DocumentRepository.Scan);
                docRepositoryTypes.Add(DocumentRepository.MedicalRecord);
                var eclTypes = docRepositoryTypes;
                IEnumerable<PatientEclItemListing> patientEclItems = null;

                foreach (var patientId in patientIds)
                {
                    // A new engine instance is created for each patient's listing request.
                    patientEclItems = GetPatientEclItemListings(patientId, eclTypes);
                    List<PatientEclItemPage> patientEclItemPageForPatient = null;
                    if (patientEclItems != null && patientEclItems.Any())
                    {

                        // Keeps every MedicalRecord item, and keeps a Registration or Scan item
                        // only when its encounter is not active. For example, a Scan item on a
                        // locked encounter is kept, while one on an unlocked encounter or with an
                        // empty encounter id is dropped. The query is deferred, so Any() and the
                        // foreach below each evaluate it and repeat the encounter lookups.
                        var medicalRecordEclItems =
                            patientEclItems.Where(
                                                        i =>
                                                        i.ItemType == DocumentRepository.MedicalRecord ||
                                                        !IsActiveEncounter(i.EncounterId));
                        if (medicalRecordEclItems != null && medicalRecordEclItems.Any())
                        {
                            patientEclItemPageForPatient = new List<PatientEclItemPage>();
                            foreach (PatientEclItemListing item in medicalRecordEclItems)
                            {
                                // Pages are requested in PDF format for every item.
                                var fileFormat = FileFormat.PDF;
                                var eclPages = GetPatientEclItemPages(patientId
                                                                      , item.Id
                                                                      , item.ItemType
                                                                      , fileFormat);
                                // A null page result for an item is skipped, and the patient's
                                // other items are still collected.
                                if (eclPages != null)
                                {
                                    patientEclItemPageForPatient.AddRange(eclPages.ToList());
                                }
                            }
                        }
                    }
                    // A patient whose kept items produced no pages gets no dictionary entry. Add
                    // throws if patientIds contains the same id twice.
                    if (patientEclItemPageForPatient != null &&
                        patientEclItemPageForPatient.Any())
                    {
                        patientEclItemPages.Add(patientId, patientEclItemPageForPatient);
                    }
                }
            }

            return patientEclItemPages;
        }

        #endregion AppFabricPatientManager operations

        #region Private operations

        /// <summary>
        /// Creates an engine for this single request and disposes it when it implements
        /// IDisposable.
        /// </summary>
        private IEnumerable<PatientEclItemListing> GetPatientEclItemListings(Guid personId, IEnumerable<DocumentRepository> eclTypes)
        {
            IEclEngine _engineService = CreateService<IEclEngine>();
            using (_engineService as IDisposable)
            {
                return _engineService.GetPatientEclItemListings(personId, eclTypes);
            }
        }

        /// <summary>
        /// Fetches the pages of one ECL item in the given repository type and file format, using a
        /// fresh engine per item.
        /// </summary>
        private IEnumerable<PatientEclItemPage> GetPatientEclItemPages(
                                                    Guid personId,
                                                    Guid itemId,
                                                    DocumentRepository DocumentRepositoryType,
                                                    FileFormat fileFormat)
        {
            IEclEngine _engineService = CreateService<IEclEngine>();
            using (_engineService as IDisposable)
            {
                return _engineService.GetPatientEclItemPages(personId, itemId, DocumentRepositoryType, fileFormat);
            }
        }

        /// <summary>
        /// An encounter counts as active unless its LockedIndicator is set.
        /// </summary>
        private bool IsActiveEncounter(Guid encounterId)
        {
            var result = true;
            // An empty encounter id is treated as active without any lookup, so such
            // non-MedicalRecord items are filtered out.
            if (encounterId == Guid.Empty)
                return result;

            IEncounterHistoryDataAccess service = CreateService<IEncounterHistoryDataAccess>();
            using (service as IDisposable)
            {
                PatientEncounter encounter = service.GetEncounter(encounterId);
                // A locked encounter yields false, which lets its Registration and Scan items pass
                // the filter in CachePatientItems.
                result = !encounter.LockedIndicator;
            }
            return result;
        }
        #endregion Private operations
    }
}
