using System;
using GalraNo.Contract.Api;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Cache;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.SessionManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GalraNo.iFX.Tests
{
    public class CacheTests
    {
        [Fact]
        public void SessionContextFindsItsProviderInTheListCache()
        {
            HostingTests.NewDatabase();
            var providerId = Guid.NewGuid();
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO provider_mstr (provider_id, description, last_name, first_name, delete_ind) VALUES (@provider_id, @description, @last_name, @first_name, @delete_ind)",
                    new SmartParam("@provider_id", providerId), new SmartParam("@description", "Dr. Ada Lane"),
                    new SmartParam("@last_name", "Lane"), new SmartParam("@first_name", "Ada"), new SmartParam("@delete_ind", "N"));
            }

            var context = new Session("s1").GetContext<ApiContext>();
            context.ProviderId = providerId;

            Assert.Equal("Lane", context.Provider.LastName);
            Assert.False(context.Provider.DeleteInd);
            Assert.Empty(context.ConfirmationMessages);
        }
    
        [Fact]
        public void UserPreferenceIsReadForTheUsersPracticeWithItsDefaultWhenUnset()
        {
            HostingTests.NewDatabase();
            Assert.Equal(PatientShareType.NoLimits, UserFilterHelper.GetPatientShareType("00001", "0001", 7));

            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                db.ExecuteNonQuery("INSERT INTO user_pref (enterprise_id, practice_id, user_id, item_name, item_value) VALUES (@enterprise_id, @practice_id, @user_id, @item_name, @item_value)",
                    new SmartParam("@enterprise_id", "00001"), new SmartParam("@practice_id", "0001"), new SmartParam("@user_id", 7),
                    new SmartParam("@item_name", "PatientShareType"), new SmartParam("@item_value", "ResponsibleProvider"));
            }

            Assert.Equal(PatientShareType.ResponsibleProvider, UserFilterHelper.GetPatientShareType("00001", "0001", 7));
            Assert.Equal(PatientShareType.NoLimits, UserFilterHelper.GetPatientShareType("00001", "0002", 7));
        }
    }
}
