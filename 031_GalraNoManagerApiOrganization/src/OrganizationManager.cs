/*
 * Serves the current session user's view of the organization. Enterprises and practices are worked
 * out in memory from cached lists: the user's group memberships are joined to security groups,
 * then to enterprise or practice rows, and rows whose delete indicator is 'Y' are dropped. One
 * unit can be reached through several groups, so the results pass through Distinct with a
 * comparer. Locations are instead fetched from an organizational units engine that is created for
 * each call and disposed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using GalraNo.Contract.Api.Organization;
using GalraNo.Contract.OrganizationalUnits;
using GalraNo.Engine.OrganizationalUnits;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Server.Core;
using Enterprise = GalraNo.Contract.OrganizationalUnits.Enterprise;
using Location = GalraNo.Contract.OrganizationalUnits.Location;
using Practice = GalraNo.Contract.OrganizationalUnits.Practice;

namespace GalraNo.Manager.Api.Organization
{
  [IntranetServiceBehavior]
  public class OrganizationManager : ServiceBase, IOrganizationManager
  {
    [OperationBehavior(TransactionScopeRequired = false)]
    public IEnumerable<Enterprise> GetEnterprises()
    {
      // Membership rows join security groups on GroupId, and the pairs join enterprises on the
      // group's EnterpriseId. For example, a user in two groups of one enterprise produces two
      // joined rows here, and the Distinct with EnterpriseComparer at the end is what filters
      // them.
      var x = ListCache.Lists.UserGroupXrefs.Join
      (
        ListCache.Lists.SecurityGroups,
        ugx => ugx.GroupId,
        sg => sg.GroupId,
        (ugx, sg) => new {ugx, sg}
      ).Join
      (
        ListCache.Lists.Enterprises,
        e => e.sg.EnterpriseId,
        e => e.EnterpriseId,
        (p, e) => new {pair = p, e}
      ).Where
      (
        e =>
          e.pair.ugx.UserId == Session.User.UserId
          && e.e.DeleteIndicator != 'Y'
      ).OrderBy
      (
        e => e.e.EnterpriseName
      ).Select
      (
        e =>
          new Enterprise
          {
            EnterpriseId = e.e.EnterpriseId,
            Name = e.e.EnterpriseName
          }
      ).Distinct
      (
        new EnterpriseComparer()
      );

      // The query is deferred, so the cache and Session.User are read only when the caller
      // enumerates the result, not when this method returns.
      return x;
    }

    public Enterprise GetEnterprise(string enterpriseId)
    {
      // Same joins as GetEnterprises, narrowed to one id. FirstOrDefault gives the default value
      // when the user has no group reaching that enterprise or the enterprise is marked deleted.
      var x = ListCache.Lists.UserGroupXrefs.Join
      (
        ListCache.Lists.SecurityGroups,
        ugx => ugx.GroupId,
        sg => sg.GroupId,
        (ugx, sg) => new {ugx, sg}
      ).Join
      (
        ListCache.Lists.Enterprises,
        e => e.sg.EnterpriseId,
        e => e.EnterpriseId,
        (p, e) => new {pair = p, e}
      ).Where
      (
        e =>
          e.pair.ugx.UserId == Session.User.UserId
          && e.e.DeleteIndicator != 'Y'
          && e.e.EnterpriseId == enterpriseId
      ).OrderBy
      (
        e => e.e.EnterpriseName
      ).Select
      (
        e =>
          new Enterprise
          {
            EnterpriseId = e.e.EnterpriseId,
            Name = e.e.EnterpriseName
          }
      ).Distinct
      (
        new EnterpriseComparer()
      ).FirstOrDefault();

      return x;
    }

    [OperationBehavior(TransactionScopeRequired = false)]
    public IEnumerable<Practice> GetPractices(string enterpriseId)
    {
      // Practices are joined on the security group's PracticeId, not its EnterpriseId, and
      // enterpriseId only filters the practice rows. The filter guarantees that the EnterpriseId
      // copied from the argument equals the row's own value.
      var x = ListCache.Lists.UserGroupXrefs.Join
      (
        ListCache.Lists.SecurityGroups,
        ugx => ugx.GroupId,
        sg => sg.GroupId,
        (ugx, sg) => new {ugx, sg}
      ).Join
      (
        ListCache.Lists.Practices,
        e => e.sg.PracticeId,
        p => p.PracticeId,
        (e, p) => new {pair = e, p}
      ).Where
      (
        e =>
          e.pair.ugx.UserId == Session.User.UserId
          && e.p.EnterpriseId == enterpriseId
          && e.p.DeleteIndicator != 'Y'
      ).OrderBy
      (
        e => e.p.PracticeName
      ).Select
      (
        e =>
          new Practice
          {
            EnterpriseId = enterpriseId,
            PracticeId = e.p.PracticeId,
            Name = e.p.PracticeName
          }
      ).Distinct
      (
        new PracticeComparer()
      );

      return x;
    }

    [OperationBehavior(TransactionScopeRequired = false)]
    public Practice GetPractice(string practiceId)
    {
      // Unlike GetPractices, EnterpriseId comes from the practice row, because the caller supplies
      // only the practice id.
      var x = ListCache.Lists.UserGroupXrefs.Join
      (
        ListCache.Lists.SecurityGroups,
        ugx => ugx.GroupId,
        sg => sg.GroupId,
        (ugx, sg) => new {ugx, sg}
      ).Join
      (
        ListCache.Lists.Practices,
        e => e.sg.PracticeId,
        p => p.PracticeId,
        (e, p) => new {pair = e, p}
      ).Where
      (
        e =>
          e.pair.ugx.UserId == Session.User.UserId
          && e.p.PracticeId == practiceId
          && e.p.DeleteIndicator != 'Y'
      ).OrderBy
      (
        e => e.p.PracticeName
      ).Select
      (
        e =>
          new Practice
          {
            EnterpriseId = e.p.EnterpriseId,
            PracticeId = e.p.PracticeId,
            Name = e.p.PracticeName
          }
      ).Distinct
      (
        new PracticeComparer()
      ).FirstOrDefault();

      return x;
    }

    [OperationBehavior(TransactionScopeRequired = false)]
    public IEnumerable<Location> GetLocations(string practiceId)
    {
      // A new engine is made for each call. The using statement disposes it only when the engine
      // implements IDisposable, since otherwise the cast yields null and using skips disposal.
      IOrganizationalUnitsEngine engine = CreateService<IOrganizationalUnitsEngine>();
      IEnumerable<Location> locations;
      using (engine as IDisposable)
        locations = engine.GetUserLocations(practiceId);

      return locations;
    }

    [OperationBehavior(TransactionScopeRequired = false)]
    public Location GetLocation(Guid locationId)
    {
      // Same create, call and dispose pattern as GetLocations, looking up a single location by its
      // Guid.
      IOrganizationalUnitsEngine engine = CreateService<IOrganizationalUnitsEngine>();
      Location location;
      using (engine as IDisposable)
        location = engine.GetLocation(locationId);

      return location;
    }
  }
}
