using System;
using System.Collections.Generic;
using GalraNo.Contract.Api.Caching;
using GalraNo.iFX.Server.Security;
using GalraNo.Manager.Api.Caching;
using Xunit;

namespace GalraNo.Services.Documents.Tests
{
    public class CachingTests
    {
        [Fact]
        public void NextDayPatientsAreTheOnesBookedTomorrow()
        {
            DocumentsHost.NewDatabase();
            Guid providerId = Guid.NewGuid(), tomorrow = Guid.NewGuid(), today = Guid.NewGuid(), cancelled = Guid.NewGuid();
            Appointment(tomorrow, providerId, DateTime.Today.AddDays(1), "N");
            Appointment(tomorrow, providerId, DateTime.Today.AddDays(1), "N");
            Appointment(today, providerId, DateTime.Today, "N");
            Appointment(cancelled, providerId, DateTime.Today.AddDays(1), "Y");

            List<Guid> patients = null;
            DocumentsHost.Hosted<IAppFabricPatientManager>(DocumentsHost.Base + "1/GalraNo/AppFabricPatientManager",
                manager => patients = manager.GetNextDayAppointmentPatients("00001"));
            Assert.Equal(new[] { tomorrow }, patients);

            // The patient has no chart items to cache; a provider with no patients tomorrow gets none.
            var caching = new AppFabricPatientManager();
            caching.Session.User = new User(7, "00001", "0001");
            Assert.Empty(caching.CachePatientItems(providerId));
            Assert.Null(caching.CachePatientItems(Guid.NewGuid()));
        }

        private static void Appointment(Guid personId, Guid providerId, DateTime date, string cancelled)
        {
            DocumentsHost.Execute("INSERT INTO appointments (appt_id, enterprise_id, practice_id, person_id, rendering_provider_id, appt_date, cancel_ind, delete_ind) VALUES (@p0, '00001', '0001', @p1, @p2, @p3, @p4, 'N')",
                Guid.NewGuid(), personId, providerId, date.ToString("yyyyMMdd"), cancelled);
        }
    }
}
