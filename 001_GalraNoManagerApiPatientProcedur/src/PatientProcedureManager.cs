using GalraNo.Audit.Client;
using GalraNo.Contract.Api;
using GalraNo.Contract.Api.ClinicalChart;
using GalraNo.Contract.Audit.Common;
using GalraNo.Contract.ClinicalChart;
using GalraNo.Contract.ProcedureMaster;
using GalraNo.Contract.ServiceItem;
using GalraNo.DataAccess.ClinicalChart;
using GalraNo.DataAccess.ProcedureMaster;
using GalraNo.DataAccess.ServiceCategoryMaster;
using GalraNo.Engine.Api.Charge;
using GalraNo.Engine.OrganizationalUnits;
using GalraNo.Engine.PatientHistory;
using GalraNo.Engine.ServiceItem;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Data;
using GalraNo.iFX.PermissionSets;
using GalraNo.iFX.Server.Core;
using GalraNo.Manager.Api.PatientProcedure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace GalraNo.Manager.Api.PatientProcedure
{
    /// <summary>
    /// Class that provides a PatientProcedureManager
    /// </summary>
    [IntranetServiceBehavior]
    public class PatientProcedureManager : ServiceBase, Contract.Api.ClinicalChart.IPatientProcedureManager
    {
        #region Overrides

        /// <summary>
        /// Transaction Scope required set to false due to the way the desktop uses it.
        /// </summary>
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Gets Patient Procedure Settings.
        /// </summary>
        /// <returns>
        /// Patient Procedure Settings
        /// </returns>
        public Contract.Api.ClinicalChart.PatientProcedureSettings GetSettings()
        {
            var location = Session.GetContext<ApiContext>().Location;

            var provider = Session.GetContext<ApiContext>().Provider;

            var settings = new Contract.Api.ClinicalChart.PatientProcedureSettings
            {
                UseDentalProc = false,
                CurrentLocationId = (location != null) ? location.LocationId : Guid.Empty,
                CurrentLocationName = (location != null) ? location.LocationName : String.Empty,
                CurrentProviderName = (provider != null) ? provider.Description : String.Empty,
                AddAllowed = Session.User.HasPermission(PermissionType.Add, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop),
                DeleteAllowed = Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop),
                ViewAllowed = Session.User.HasPermission(PermissionType.View, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop),
                UpdateAllowed = Session.User.HasPermission(PermissionType.Update, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop)
            };

            using (var svc = CreateService<IOrganizationalUnitsEngine>())
            {
                settings.Locations = svc.GetUserLocations(Session.User.PracticeId);
            }

            using (var svc = CreateService<IServiceCategoryMasterDataAccess>())
            {
                settings.ServiceItemCategories = svc.Get(Session.GetContext<ApiContext>().ProviderId);
            }

            return settings;
        }

        /// <summary>
        /// Gets the quick pick summary.
        /// </summary>
        /// <param name="locationId">The location id.</param>
        /// <returns>The Collection of procedure masters</returns>
        public IEnumerable<ProcedureMaster> GetQuickPickSummary(Guid locationId)
        {
            IEnumerable<ProcedureMaster> procedureMaster;

            using (var procedureMasterDataAccess = CreateService<IProcedureMasterDataAccess>())
            {
                procedureMaster = procedureMasterDataAccess.GetTopNPerformed(locationId, Session.User.UserId, 25, 180);
            }


            return procedureMaster;
        }

        /// <summary>
        /// Gets the summary given the personId
        /// </summary>
        /// <param name="personId">The person id to find the procedures.</param>
        /// <returns>The collection of procedures for the corresponding person id.</returns>
        public PatientProcedureSummary GetSummary(Guid personId)
        {
            var procedureDA = new PatientProcedureDataAccess(Session.User.EnterpriseId, Session.User.PracticeId);

            var procedures = procedureDA.Get(personId, Guid.Empty, false);

            // do we really have to create a new object to help us get the encounter?
            var encounterDA = new EncounterHistoryDataAccess(Session.User.EnterpriseId, Session.User.PracticeId);
            var encounters = encounterDA.GetHistory(personId);

            // do a join statement, and return a new PatientProcedure object for each match
            var patientProcedures = from m in procedures
                                    join e in encounters on m.EncounterId equals e.EncounterId into temp
                                    from t in temp.DefaultIfEmpty()
                                    where t != null
                                    orderby t.EncounterTimestamp descending
                                    select m.MapDown<Contract.ClinicalChart.PatientProcedure, Contract.Api.ClinicalChart.PatientProcedure>(proc =>
                                    {
                                        if (proc != null)
                                        {
                                            if (t != null)
                                            {
                                                proc.IsReadOnly = proc.PracticeId != Session.User.PracticeId || t.LockedIndicator;
                                            }
                                            proc.ProviderName = (from pl in ListCache.Lists.Providers where pl.ProviderId == m.ProviderId select pl.Description).SingleOrDefault();
                                            proc.LocationName = (from ll in ListCache.Lists.Locations where ll.LocationId == m.LocationId select ll.LocationName).SingleOrDefault();
                                        }
                                        return proc;
                                    });

            // convert into a easier to work with obj, while adding on two other pieces of information(count and cached enc timestamps)
            var patientProcedureSummary = new PatientProcedureSummary()
            {
                PatientProcedureListings = (from m in patientProcedures
                                            select new PatientProcedureListing
                                            {
                                                UniqId = m.UniqId,
                                                ServiceItemId = m.ServiceItemId,
                                                ServiceItemDesc = m.ServiceItemDesc,
                                                EncTimestamp = m.EncTimestamp
                                            }).ToArray()
            };

            if (Session.GetContext<ApiContext>().ConfirmationItemType == ConfirmationItemType.PatientProcedure)
            {
                if (Session.GetContext<ApiContext>().ConfirmationMessages != null && Session.GetContext<ApiContext>().ConfirmationMessages.Any())
                {
                    patientProcedureSummary.ConfirmationMessages = Session.GetContext<ApiContext>().ConfirmationMessages;
                }
            }

            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();

            
            Audit.Client.AuditLog.Context[this.Session.SessionId].ChartSummary.ProcedureViewAll(personId, new ClinicalChartDataAccess().GetPersonName(personId));

            return patientProcedureSummary;
        }

        /// <summary>
        /// Gets the procedure given the personId and the uniqId
        /// </summary>
        /// <param name="personId">The person id to find the procedures.</param>
        /// <param name="uniqId">The uniq id to find the corresponding procedure.</param>
        /// <returns>The procedure.</returns>
        public Contract.Api.ClinicalChart.PatientProcedure GetDetail(Guid personId, Guid uniqId)
        {
            var procedureDA = new PatientProcedureDataAccess(Session.User.EnterpriseId, Session.User.PracticeId);

            var procedures = procedureDA.Get(personId, Guid.Empty, false);

            // do we really have to create a new object to help us get the encounter?
            var encounterDA = new EncounterHistoryDataAccess(Session.User.EnterpriseId, Session.User.PracticeId);
            var encounters = encounterDA.GetHistory(personId);

            // after we grab the information, we need to then return a new PatientProcedure object
            var patientProcedures = from m in procedures.Where(m => m.UniqId == uniqId)
                                    join e in encounters on m.EncounterId equals e.EncounterId into temp
                                    from t in temp.DefaultIfEmpty()
                                    where t != null
                                    orderby t.EncounterTimestamp descending
                                    select m.MapDown<Contract.ClinicalChart.PatientProcedure, Contract.Api.ClinicalChart.PatientProcedure>(proc =>
                                    {
                                        if (proc != null)
                                        {
                                            if (t != null)
                                            {
                                                proc.IsReadOnly = proc.PracticeId != Session.User.PracticeId || t.LockedIndicator;
                                            }
                                            proc.ProviderName = (from pl in ListCache.Lists.Providers where pl.ProviderId == m.ProviderId select pl.Description).SingleOrDefault();
                                            proc.LocationName = (from ll in ListCache.Lists.Locations where ll.LocationId == m.LocationId select ll.LocationName).SingleOrDefault();

                                            // calculate unit fee using the amount
                                            proc.UnitFee = proc.Units != 0 ? proc.Amount/proc.Units : 0;
                                        }
                                        return proc;
                                    });

            Audit.Client.AuditLog.Context[this.Session.SessionId].ChartSummary.ProcedureViewAll(personId, new ClinicalChartDataAccess().GetPersonName(personId));

            return patientProcedures.FirstOrDefault();
        }

        /// <summary>
        /// Adds the specified patient procedure.
        /// </summary>
        /// <param name="patientProcedure">The patient procedure.</param>
        /// <returns>Whether or not the add succeeded.</returns>
        public ClinicalChartResultMobile Add(Contract.Api.ClinicalChart.PatientProcedure patientProcedure)
        {
            ClinicalChartResultMobile clinicalChartResult = new ClinicalChartResultMobile();

            // make sure this parameter is non-zero 
            if (patientProcedure == null)
            {
                throw new ArgumentException("PatientProcedureManager.Add: " + Resources.ExceptionPatientProcedureRequired);
            }

            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop))
            {
                return clinicalChartResult;
            }

            using (var smartTransaction = SmartTransactionManager.Begin())
            {
                // mark the pe to billable indicator so that our charge engine can carry the document
                Contract.ClinicalChart.PatientEncounter enc = null;
                var historyService = CreateService<IPatientHistoryEngine>();

                using (historyService)
                {
                    enc = historyService.GetEncounter(patientProcedure.EncounterId);
                }

                if ((patientProcedure.EncounterId == System.Guid.Empty) || (enc == null))
                {
                    throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                        Resources.ExceptionEncounterNotAvailable));
                }

                if (!enc.BillableIndicator)
                {
                    using (historyService = CreateService<IPatientHistoryEngine>())
                    {
                        enc.BillableIndicator = true;

                        var result = historyService.Update(enc, smartTransaction.Id);

                        if (result.Succeeded == false)
                        {
                            return clinicalChartResult;
                        }
                    }
                }

                using (var svc = CreateService<IServiceItemEngine>())
                {
                    var sims = svc.GetSimInfo(patientProcedure.MapUp<Contract.Api.ClinicalChart.PatientProcedure, Contract.ClinicalChart.PatientProcedure>(), enc);

                    var procedures = new List<Contract.ClinicalChart.PatientProcedure>();

                    using (var svc2 = CreateService<IProcedureChargeEngine>())
                    {
                        foreach (var sim in sims)
                        {
                            //need to add a uniq id incase the desktop doesn't give one
                            patientProcedure.UniqId = Guid.NewGuid();
                            
                            // an item here can have several other groups and what not - to prevent this we have to only update the
                            // desktops patientprocedure object if they are a simgroupmember so that the other parts of the check on the
                            // desktop are not messed up
                            if (sim.SimGroupMember)
                            {
                                patientProcedure.ServiceItemId = sim.ServiceItemId;
                                patientProcedure.Units = sim.DefQuantity;
                                patientProcedure.UnitFee = sim.Price;
                                patientProcedure.Amount = patientProcedure.UnitFee * patientProcedure.Units;
                                patientProcedure.PlaceOfService = sim.PlaceOfService;
                                patientProcedure.ServiceItemDesc = sim.Description;
                                patientProcedure.Cpt4CodeId = sim.CPT4Code;
                                patientProcedure.ModifierId1 = sim.ModifierId1;
                                patientProcedure.ModifierId2 = sim.ModifierId2;
                            }

                            // just add these to the collection, since we could have a group of many different procedures
                            procedures.Add(patientProcedure.MapUp<Contract.Api.ClinicalChart.PatientProcedure, Contract.ClinicalChart.PatientProcedure>());
                        }

                        // go ahead and add this collection
                        foreach (var procedure in procedures)
                        {
                            svc2.Add(procedure, smartTransaction.Id);
                        }

                        //Fill confirmation.
                        FillConfirmation(procedures, Contract.Api.ConfirmationAction.Add, smartTransaction.Id);
                    }
                }
                              
                //Commit only if all steps are successful.
                smartTransaction.Commit();
            }

            if (Session.GetContext<ApiContext>().ConfirmationItemType == ConfirmationItemType.PatientProcedure)
            {
                if (Session.GetContext<ApiContext>().ConfirmationMessages != null && Session.GetContext<ApiContext>().ConfirmationMessages.Any())
                {
                    clinicalChartResult.ConfirmationMessages = Session.GetContext<ApiContext>().ConfirmationMessages;
                }
            }

            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.None;
            Session.GetContext<ApiContext>().ConfirmationMessages = new List<ConfirmationMessage>();
  

            clinicalChartResult.Succeeded = true;

            //Log audit
            DataTrail[] dtl = DataTrailHelper.ToDataTrail(patientProcedure, OmitType.Partial);
            AuditLog.Context[this.Session.SessionId].ChartSummary.ProcedureAdded(patientProcedure.PersonId, patientProcedure.UniqId,
                new ClinicalChartDataAccess().GetPersonName(patientProcedure.PersonId), patientProcedure.ServiceItemDesc, dtl);

            return clinicalChartResult;
        }

        /// <summary>
        /// Updates the specified patient procedure.
        /// </summary>
        /// <param name="patientProcedure">The patient procedure.</param>
        /// <returns>Whether or not the update succeeded.</returns>
        public bool Update(Contract.Api.ClinicalChart.PatientProcedure patientProcedure)
        {
            // make sure this parameter is non-zero 
            if (patientProcedure == null)
            {
                throw new ArgumentException("PatientProcedureManager.Update: " + Resources.ExceptionPatientProcedureRequired);
            }

            if (!Session.User.HasPermission(PermissionType.Update, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop))
            {
                return false;
            }
            
            bool updateSucceeded = true;

            Contract.ClinicalChart.PatientProcedure proc = patientProcedure.MapUp<Contract.Api.ClinicalChart.PatientProcedure, Contract.ClinicalChart.PatientProcedure>();

            // auditing
            Contract.ClinicalChart.PatientProcedure oldValue = GetDetail(patientProcedure.PersonId, patientProcedure.UniqId);

            using (var smartTransaction = SmartTransactionManager.Begin())
            {
                using (var sim = CreateService<IProcedureChargeEngine>())
                {
                    var diagCodelibId = sim.GetDiagnosisCodeLibId(patientProcedure);

                    // we need to find the diagnoscodelibid for every diagnosiscodeid
                    if (diagCodelibId != Guid.Empty)
                    {
                        PopulateDiagnosisCodeLibId(proc, diagCodelibId);
                    }
 
                    sim.Update(proc, smartTransaction.Id);

                    //Fill confirmation.
                    FillConfirmation(new List<Contract.ClinicalChart.PatientProcedure> { proc }, Contract.Api.ConfirmationAction.Update, smartTransaction.Id);
                }
                
                //Commit only if all steps are successful.
                smartTransaction.Commit();
            }

            proc.LocationName = string.Empty;
            proc.ProviderName = string.Empty;

            var differences = oldValue.CompareTo(proc);
            var dtl = DataTrailHelper.ToDataTrail(differences);

            AuditLog.Context[this.Session.SessionId].ChartSummary.ProcedureModified(patientProcedure.PersonId, patientProcedure.UniqId, new ClinicalChartDataAccess().GetPersonName(patientProcedure.PersonId), patientProcedure.ServiceItemDesc, dtl.ToArray());

            return updateSucceeded;
        }

        /// <summary>
        /// Populates the diagnosis code lib ids for non-empty diagnosis codes
        /// </summary>
        /// <param name="procedure">The procedure whose diagnosis code lib ids are set.</param>
        /// <param name="diagnosisCodeLibId">Id that we will set each diagnosis codelib to if the diagnosis code is valid</param>
        private void PopulateDiagnosisCodeLibId(Contract.ClinicalChart.PatientProcedure procedure, Guid diagnosisCodeLibId)
        {
            procedure.DiagnosisCodeLibId1 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId1)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId2 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId2)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId3 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId3)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId4 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId4)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId5 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId5)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId6 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId6)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId7 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId7)) ? diagnosisCodeLibId : System.Guid.Empty;
            procedure.DiagnosisCodeLibId8 = (!string.IsNullOrEmpty(procedure.DiagnosisCodeId8)) ? diagnosisCodeLibId : System.Guid.Empty;
        }

        /// <summary>
        /// Completes the first step in the desktop wizard to add a procedure.
        /// </summary>
        /// <param name="newPatientProcedureRequest">The newPatientProcedure request.</param>
        /// <returns>A new PatientProcedure object.</returns>
        public PatientProcedureNewResult GetNewPatientProcedure(PatientProcedureNewRequest newPatientProcedureRequest)
        {
            // instantiate it since it no longer does as of 8.10
            var patientProcedureNewResult = new PatientProcedureNewResult()
            {
                ClinicalChartResult = new Contract.ClinicalChart.ClinicalChartResult()
            };

            if (!Session.User.HasPermission(PermissionType.Add, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop))
            {
                return patientProcedureNewResult;
            }

            using (var smartTransaction = SmartTransactionManager.Begin())
            {
                Contract.ClinicalChart.PatientEncounter enc = null;
                List<Contract.ClinicalChart.PatientDiagnosis> colDiags = null;
                var historyService = this.CreateService<IPatientHistoryEngine>();

                // we need to create an encounter for this
                if (newPatientProcedureRequest.EncounterId == Guid.Empty)
                {
                    if (!Session.User.OperationAllowed(Operation.Encounter_Add))
                    {
                        throw new System.ApplicationException(Resources.ExceptionEncounterAddPermsDenied);
                    }

                    enc = new Contract.ClinicalChart.PatientEncounter
                    {
                        PersonId = newPatientProcedureRequest.PersonId,
                        RenderingProviderId = Session.GetContext<ApiContext>().ProviderId,
                        LocationId = newPatientProcedureRequest.LocationId,
                        ClinicalIndicator = true,
                        EncounterTimestamp = newPatientProcedureRequest.EncTimestamp
                    };

                    using (historyService)
                    {
                        enc = historyService.Add(newPatientProcedureRequest.PersonId, enc, false, smartTransaction.Id);
                    }
                }
                else // we need to find an encounter for this
                {
                    using (historyService)
                    {
                        enc = historyService.GetEncounter(newPatientProcedureRequest.EncounterId);
                    }

                    // if the request has a encounter id, load any unresolved diagnosis for this specific encounter
                    var diagDA = new PatientDiagnosisDataAccess(Session.User.EnterpriseId, Session.User.PracticeId);

                    colDiags = diagDA.Get(newPatientProcedureRequest.PersonId).Where(d => d.EncounterId == newPatientProcedureRequest.EncounterId && d.DateResolved == DateTime.MinValue).OrderByDescending(d => d.CreateTimestamp).ToList();
                }

                if (enc == null)
                {
                    throw new System.ApplicationException(string.Format(System.Globalization.CultureInfo.CurrentUICulture,
                        Resources.ExceptionEncounterNotAvailable));
                }

                // we need to return a default PatientProcedure
                PatientProcedureNewResult processedNewPatientProcedure = patientProcedureNewResult;

                Contract.Api.ClinicalChart.PatientProcedure procedure = new Contract.Api.ClinicalChart.PatientProcedure
                {
                    EnterpriseId = Session.User.EnterpriseId,
                    PracticeId = Session.User.PracticeId,
                    PersonId = newPatientProcedureRequest.PersonId,
                    ProviderId = Session.GetContext<ApiContext>().ProviderId,
                    ProviderName = (Session.GetContext<ApiContext>().Provider != null) ? Session.GetContext<ApiContext>().Provider.Description : String.Empty,
                    SourceProductId = Session.ProductId.ToString(),
                    LocationId = newPatientProcedureRequest.LocationId,
                    LocationName = newPatientProcedureRequest.LocationName,
                    EncounterId = enc.EncounterId,
                    EncTimestamp = enc.EncounterTimestamp,
                    ServiceDate = enc.EncounterTimestamp,
                    PayerId = enc.Cob1PayerId,
                    ServiceItemId = newPatientProcedureRequest.ProcedureMaster.ServiceItemId,
                    Cpt4CodeId = newPatientProcedureRequest.ProcedureMaster.CPT4CodeId,
                    ServiceItemDesc = newPatientProcedureRequest.ProcedureMaster.ServiceItemDescription,
                    Units = 1
                };

                processedNewPatientProcedure.PatientProcedure = procedure;

                if (colDiags != null && colDiags.Count > 0)
                {
                    // default it to the top four diagnoses
                    patientProcedureNewResult.PatientProcedure.DiagnosisCodeId1 = colDiags.First<Contract.ClinicalChart.PatientDiagnosis>().DiagnosisCodeId;

                    if (colDiags.Count > 1)
                    {
                        patientProcedureNewResult.PatientProcedure.DiagnosisCodeId2 = colDiags[1].DiagnosisCodeId;
                    }

                    if (colDiags.Count > 2)
                    {
                        patientProcedureNewResult.PatientProcedure.DiagnosisCodeId3 = colDiags[2].DiagnosisCodeId;
                    }

                    if (colDiags.Count > 3)
                    {
                        patientProcedureNewResult.PatientProcedure.DiagnosisCodeId4 = colDiags[3].DiagnosisCodeId;
                    }
                }

                using (var svc = CreateService<IServiceItemEngine>())
                {
                    IEnumerable<Sim> sims;
                    try
                    {
                        sims = svc.GetSimInfo(patientProcedureNewResult.PatientProcedure.MapUp<Contract.Api.ClinicalChart.PatientProcedure, Contract.ClinicalChart.PatientProcedure>(), enc);
                    }
                    catch(Exception ex)
                    {
                        // this error is thrown if we cant find pos, so just kick this back so the desktop can handle it
                        // desktop will call manager with a pos type of office if this gets thrown
                        if (ex.Message.StartsWith(GalraNo.Engine.ServiceItem.Resources.ExceptionMissingPosValue))
                        {
                            patientProcedureNewResult.ClinicalChartResult.Succeeded = false;
                            patientProcedureNewResult.ClinicalChartResult.Errors = new List<string>() { GalraNo.Manager.Api.PatientProcedure.Resources.ExceptionPosRequired };

                            return patientProcedureNewResult;
                        }

                        throw;
                    }

                    if (sims != null && sims.Count() > 0)
                    {
                        var mpList = sims.Where(s => s != null).ToList();
                        // some places only let you pick 1 at a time, so you get one result
                        var sim = mpList.First();

                        if (!mpList.Exists(s => s.SimGroupMember))
                        {
                            patientProcedureNewResult.PatientProcedure.UnitFee = sim.Price;
                            patientProcedureNewResult.PatientProcedure.Amount = patientProcedureNewResult.PatientProcedure.UnitFee * patientProcedureNewResult.PatientProcedure.Units;
                            patientProcedureNewResult.PatientProcedure.PlaceOfService = sim.PlaceOfService;
                            patientProcedureNewResult.PatientProcedure.ServiceItemDesc = sim.Description;
                            patientProcedureNewResult.PatientProcedure.Cpt4CodeId = sim.CPT4Code;
                            patientProcedureNewResult.PatientProcedure.ModifierId1 = sim.ModifierId1;
                            patientProcedureNewResult.PatientProcedure.ModifierId2 = sim.ModifierId2;
                        }
                        else
                        {
                            patientProcedureNewResult.PatientProcedure.PlaceOfService = sim.PlaceOfService;
                        }
                    }
                }
                
                smartTransaction.Commit();
            }

            patientProcedureNewResult.ClinicalChartResult.Succeeded = true;
            return patientProcedureNewResult;
        }
        
        /// <summary>
        /// Deletes the specified patient procedure.
        /// </summary>
        /// <param name="personId">The person id.</param>
        /// <param name="patientProcedureId">The patient procedure id.</param>
        /// <returns>Whether or not the delete succeeded.</returns>
        public bool Delete(Guid personId, Guid patientProcedureId)
        {
            // make sure this id is not empty
            if (patientProcedureId == Guid.Empty)
            {
                throw new ArgumentException("PatientProcedureManager.Delete: " + Resources.ExceptionPatientProcedureIdRequired);
            }

            if (!Session.User.HasPermission(PermissionType.Delete, PermissionTokenType.FEATURE, PermPos.ProceduresDesktop))
            {
                return false;
            }

            var pp = GetDetail(personId, patientProcedureId);

            if (pp != null)
            {
                using (var sim = CreateService<IProcedureChargeEngine>())
                {
                    SmartTransaction smartTransaction;

                    using(smartTransaction = SmartTransactionManager.Begin())
                    {
                        sim.Delete(personId, patientProcedureId, smartTransaction.Id);

                        //Fill confirmation.
                        FillConfirmation(new List<Contract.ClinicalChart.PatientProcedure> { pp }, Contract.Api.ConfirmationAction.Delete, smartTransaction.Id);

                        SmartTransactionManager.Commit(smartTransaction.Id);
                    }
                }

                var dtl = DataTrailHelper.ToDataTrail(pp, OmitType.Partial);
                AuditLog.Context[this.Session.SessionId].ChartSummary.ProcedureRemoved(pp.PersonId, pp.UniqId, new ClinicalChartDataAccess().GetPersonName(personId), pp.ServiceItemDesc, dtl);
            }

            return true;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Compares the cached procedure against the one stored in the db.
        /// </summary>
        /// <param name="cachedProcedure">Procedure to be compared against the stored procedure.</param>
        /// <param name="smartTransactionId">The guid that represents the transaction id.</param>
        private void PerformPatientSafetyComparison(Contract.ClinicalChart.PatientProcedure cachedProcedure, Guid smartTransactionId)
        {
            Contract.ClinicalChart.PatientProcedure updatedProcedure = null;
            IPatientProcedureDataAccess dataAccess = this.CreateService<IPatientProcedureDataAccess>();

            using (dataAccess)
            {
                updatedProcedure = dataAccess.GetByUniqueId(cachedProcedure.UniqId, smartTransactionId, false);
            }

            PatientSafetyCheck.Check(cachedProcedure, updatedProcedure);
        }

        /// <summary>
        /// Compares the db one to verify it was delete.
        /// </summary>
        /// <param name="identifier">The guid that represents the procedure id.</param>
        /// <param name="smartTransactionId">The guid that represents the transaction id.</param>
        private void PerformPatientSafetyComparisonForDelete(Guid identifier, Guid smartTransactionId)
        {
            Contract.ClinicalChart.PatientProcedure updatedProcedure = null;
            IPatientProcedureDataAccess dataAccess = this.CreateService<IPatientProcedureDataAccess>();

            using (dataAccess)
            {
                updatedProcedure = dataAccess.GetByUniqueId(identifier, smartTransactionId, false);
            }

            if (!updatedProcedure.DeleteIndicator)
            {
                throw new PatientSafetyException("Delete operation failed for patient procedure id '" + identifier.ToString() + "'");
            }
        }

        /// <summary>
        /// Fills the confirmation.
        /// </summary>
        /// <param name="procedures">The procedures.</param>
        /// <param name="type">The type.</param>
        /// <param name="smartTransactionId">The guid that represents the transaction id.</param>
        private void FillConfirmation(List<Contract.ClinicalChart.PatientProcedure> procedures, Contract.Api.ConfirmationAction type, Guid smartTransactionId)
        {
            List<ConfirmationMessage> messages = new List<ConfirmationMessage>();
            ConfirmationMessage confirmationMessage;
            foreach(Contract.ClinicalChart.PatientProcedure proc in procedures)
            {
                confirmationMessage = new ConfirmationMessage
                {
                    ConfirmationAction = type,
                    ItemDescription = proc.ServiceItemDesc,
                    ItemId = proc.UniqId,
                    ItemSelectable = true
                };

                if (type == Contract.Api.ConfirmationAction.Delete) // if it's a delete, perform comparison on db version
                {
                    PerformPatientSafetyComparisonForDelete(proc.UniqId, smartTransactionId);
                    confirmationMessage.ItemSelectable = false;
                }
                else // add or update - compare against the cached version
                {
                    PerformPatientSafetyComparison(proc, smartTransactionId);
                }

                messages.Add(confirmationMessage);
            }

            Session.GetContext<ApiContext>().ConfirmationItemType = ConfirmationItemType.PatientProcedure;
            Session.GetContext<ApiContext>().ConfirmationMessages = messages;
        }


        #endregion
    }
}
