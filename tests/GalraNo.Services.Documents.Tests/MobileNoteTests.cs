using System;
using System.IO;
using GalraNo.Contract.Api.MobileNote;
using GalraNo.iFX.Server.Security;
using GalraNo.Manager.Api.MobileNote;
using Xunit;

namespace GalraNo.Services.Documents.Tests
{
    public class MobileNoteTests
    {
        [Fact]
        public void MobileNoteStopsAtTheWordLicenceWithNoDocumentSaved()
        {
            DocumentsHost.NewDatabase();
            Guid personId = Guid.NewGuid(), encounterId = Guid.NewGuid();
            DocumentsHost.Execute("INSERT INTO patient_encounter (enc_id, person_id, enterprise_id, practice_id, clinical_ind, enc_timestamp, location_id) VALUES (@p0, @p1, '00001', '0001', 'Y', @p2, @p3)",
                encounterId, personId, DateTime.Today, Guid.NewGuid());
            var manager = new MobileNoteManager();
            manager.Session.User = new User(7, "00001", "0001");

            var refused = Assert.Throws<FileNotFoundException>(() => manager.SaveMobileNote(new MobileNoteSaveRequest { PersonId = personId, EncounterId = encounterId, Content = "Called back" }));

            Assert.EndsWith("Aspose.Words.lic", refused.FileName);
        }
    }
}
