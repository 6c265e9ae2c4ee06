/*
 * Serves person lookup requests. Find checks that the filter carries at least one identifying
 * field, has the lookup engine turn the filter into criteria, and adds the caller's privacy level
 * and two permission flags from the session. It then audits the criteria, asks the rules service
 * for rules and runs the data-access search. The results are paged in memory and handed back to
 * the engine for formatting. Dispose passes through to the base class only while the instance is
 * not yet disposed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Channels;
using GalraNo.iFX.Contract;
using core = GalraNo.iFX.Server;
using GalraNo.DataAccess.PersonLookup;
using GalraNo.DataAccess.PersonAccessibility;
using GalraNo.iFX.Server.Core;
using GalraNo.iFX.Cache;
using GalraNo.Contract.Api.PersonLookup;
using GalraNo.Contract.PersonLookup;
using GalraNo.iFX.PermissionSets;
using GalraNo.Audit.Client;
using lookup = GalraNo.Engine.Api.PersonLookup;
using LookupResult = GalraNo.Contract.Api.PersonLookup.LookupResult;

namespace GalraNo.Manager.Api.PersonLookup
{
   /// <summary>
   /// Performs person look up services.
   /// </summary>
   [IntranetServiceBehavior]
   public class PersonLookupManager : ServiceBase, GalraNo.Contract.Api.PersonLookup.IPersonLookupManager
   {
      #region Implementation of IPersonLookup

      /// <summary>
      /// Releases all the nessecary resources
      /// </summary>
      [OperationBehavior(TransactionScopeRequired = false)]
      public override void Dispose()
      {
         // Guards against a second base dispose; once Disposed is set, the call does nothing.
         if (!Disposed)
         {
            base.Dispose();
            return;
         }
      }

      /// <summary>
      /// Finds the persons matching the specified filter.
      /// </summary>
      /// <param name="lookupFilter">The search criteria and paging settings.</param>
      /// <returns>the matching list of <see cref="LookupResult"/> items</returns>
      [OperationBehavior(TransactionScopeRequired = false)]
      public IEnumerable<LookupResult> Find(LookupFilter lookupFilter)
      {
         // The rules and data-access services are created before the filter is validated, and they
         // are disposed when the using blocks end, including when validation throws.
         using (var rulesService = CreateService<IPersonRules>())
         using (var personLookup = CreateService<DataAccess.PersonLookup.IPersonLookup>())
         {
            // A filter with no identifying field is rejected with an exception rather than
            // searched.
            if (!ValidateFilter(lookupFilter))
            {
               throw new System.ApplicationException(string.Format(CultureInfo.CurrentUICulture, Resources.ExceptionPersonLookupFindCriteria));
            }

            using (var lookupService = CreateService<lookup.IPersonLookup>())
            {
               // The engine builds the criteria, and this method then overrides or adds the
               // session-specific values below before anything is audited or searched.
               FilterCriteria filterCriteria = lookupService.PopulateFilterCriteria(lookupFilter);
               //Need to ensure a patient is returned even if the patient has no encounter (Defect 286614).
               filterCriteria.ReturnPatientsOnly = false;
               // The privacy level comes from the cached user list entry whose UserId matches the
               // session user.
               filterCriteria.PrivacyLevel = ListCache.Lists.Users.Where(u => u.UserId == Session.User.UserId).SingleOrDefault().PrivacyLevel;
               filterCriteria.HasSecureLookupPermission = Session.User.HasPermission(PermissionType.Functional, PermissionTokenType.BaseSecurity, PermPos.PersonLookup_Secure_Lookup_Permissions);
               filterCriteria.HasAdd2InclusionPermission = Session.User.HasPermission(PermissionType.Clinical, PermissionTokenType.BaseSecurity, PermPos.PersonLookup_Add_Select_to_Inclusion_List);
               // The audit is written before the GaldaRel enrollment status is set, so the logged
               // criteria never include that value.
               AuditLog.Context[Session.SessionId].SystemAudit.PersonLookupSearchCriteria(DataTrailHelper.ToDataTrail(filterCriteria, OmitType.Default));
               if(lookupFilter.IsGaldaRelEnabled)
               {
                   filterCriteria.EnrollmentStatus = GaldaRelEnrollmentStatus.EnrolledPatient;
               }
               // Rules are fetched after the enrollment status is set, so they are built from the
               // final criteria.
               Rules personLookupRule = rulesService.GetRules(filterCriteria, lookupFilter.IsGaldaRelEnabled);
               // Paging is zero-based and applied to the full result set: page 2 with size 25
               // skips 50 rows and takes the next 25.
               var results =
                  personLookup.Find(filterCriteria, personLookupRule).Select(p => p).Skip(lookupFilter.PageNumber * lookupFilter.PageSize).Take(lookupFilter.PageSize).ToArray();

               //Format the results
               return lookupService.PopulateSearchResults(results);
            }
         }
      }

      /// <summary>
      /// Returns true when at least one of last, first or middle name, date of birth, home phone,
      /// SSN or medical record number is supplied. The else-if chain stops at the first field
      /// found, so the order of checks does not change the result.
      /// </summary>
      private bool ValidateFilter(LookupFilter lookupFilter)
      {
         bool hasFilterCriteria = false;

         if (!string.IsNullOrEmpty(lookupFilter.LastName))
         {
            hasFilterCriteria = true;
         }
         else if (!string.IsNullOrEmpty(lookupFilter.FirstName))
         {
            hasFilterCriteria = true;
         }
         else if (!string.IsNullOrEmpty(lookupFilter.MiddleName))
         {
            hasFilterCriteria = true;
         }
         else if (lookupFilter.DateOfBirth.Ticks > 0)
         {
            // Reached only when DateOfBirth has more than zero ticks, meaning it is not the
            // default DateTime value.
            hasFilterCriteria = true;
         }
         else if (!string.IsNullOrEmpty(lookupFilter.HomePhone))
         {
            hasFilterCriteria = true;
         }
         else if (!string.IsNullOrEmpty(lookupFilter.SSN))
         {
            hasFilterCriteria = true;
         }
         else if (!string.IsNullOrEmpty(lookupFilter.MedicalRecordNumber))
         {
            hasFilterCriteria = true;
         }

         return hasFilterCriteria;
      }
      #endregion
   }
}
