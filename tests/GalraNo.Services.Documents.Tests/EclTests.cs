using System;
using System.IO;
using System.Linq;
using GalraNo.Contract.ECL;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Security;
using GalraNo.Manager.Api.Ecl;
using Xunit;

namespace GalraNo.Services.Documents.Tests
{
    public class EclTests
    {
        private static readonly Guid PersonId = Guid.NewGuid();
        private static readonly Guid EncounterId = Guid.NewGuid();

        private static EclManager NewChart()
        {
            DocumentsHost.NewDatabase();
            DocumentsHost.Execute("INSERT INTO patient_encounter (enc_id, person_id, enterprise_id, practice_id, clinical_ind, enc_timestamp, location_id) VALUES (@p0, @p1, '00001', '0001', 'Y', @p2, @p3)",
                EncounterId, PersonId, DateTime.Today, Guid.NewGuid());
            var manager = new EclManager();
            manager.Session.User = new User(7, "00001", "0001");
            return manager;
        }

        [Fact]
        public void ChartListsThePatientsDocumentsScansAndImages()
        {
            var ecl = NewChart();
            Guid documentId = Guid.NewGuid(), imageId = Guid.NewGuid();
            DocumentsHost.Execute("INSERT INTO patient_documents (document_id, document_desc, person_id, enc_id, enterprise_id, practice_id) VALUES (@p0, 'Referral letter', @p1, @p2, '00001', '0001')", documentId, PersonId, EncounterId);
            DocumentsHost.Execute("INSERT INTO patient_documents (document_id, document_desc, person_id, enc_id, enterprise_id, practice_id) VALUES (@p0, 'Elsewhere', @p1, @p2, '00001', '0002')", Guid.NewGuid(), PersonId, EncounterId);
            DocumentsHost.Execute("INSERT INTO patient_images (image_id, image_desc, person_id, enc_id, enterprise_id, practice_id) VALUES (@p0, 'Chest X-ray', @p1, @p2, '00001', '0001')", imageId, PersonId, EncounterId);
            // A scanned (ICS) document, listed by its type: its first page, its index to the patient.
            Guid scanId = Guid.NewGuid(), typeId = Guid.NewGuid();
            DocumentsHost.Execute("INSERT INTO document (document_id, doc_type_id, description, doc_number, enterprise_id, practice_id, delete_ind) VALUES (@p0, @p1, 'Insurance card', '1', '00001', '0001', 'N')", scanId, typeId);
            DocumentsHost.Execute("INSERT INTO doc_type_mstr (doc_type_id, description) VALUES (@p0, 'Registration')", typeId);
            DocumentsHost.Execute("INSERT INTO index_value (document_id, enc_id, person_id) VALUES (@p0, @p1, @p2)", scanId, EncounterId, PersonId);
            DocumentsHost.Execute("INSERT INTO page (page_id, document_id, sequence_nbr, delete_ind) VALUES (@p0, @p1, 1, 'N')", Guid.NewGuid(), scanId);

            var listings = ecl.GetPatientEclItemListings(PersonId, new[] { DocumentRepository.EHR, DocumentRepository.EHRImage, DocumentRepository.ICS }).ToList();

            Assert.Equal(new[] { "Chest X-ray", "Referral letter", "Registration" }, listings.Select(l => l.Description).OrderBy(d => d));
            Assert.Equal(DocumentRepository.ICS, listings.Single(l => l.Id == scanId).ItemType);
            Assert.Equal(DocumentRepository.EHRImage, listings.Single(l => l.Id == imageId).ItemType);
            Assert.Equal(documentId, listings.Single(l => l.ItemType == DocumentRepository.EHR).Id);
        }

        [Fact]
        public void DocumentComesBackAsRtfWithItsPageCount()
        {
            var ecl = NewChart();
            Guid documentId = Guid.NewGuid();
            Directory.CreateDirectory(Settings.EhrDocumentFolder);
            string rtf = "{\\rtf1\\ansi Seen today.\\par Follow up in a week.\\par }";
            File.WriteAllText(Path.Combine(Settings.EhrDocumentFolder, documentId.ToString()), rtf);
            DocumentsHost.Execute("INSERT INTO patient_documents (document_id, document_desc, person_id, enc_id, enterprise_id, practice_id, file_format) VALUES (@p0, 'Visit note', @p1, @p2, '00001', '0001', 'RTF')", documentId, PersonId, EncounterId);

            var page = Assert.Single(ecl.GetPatientEclItemPages(PersonId, documentId, DocumentRepository.EHR, FileFormat.RTF));

            Assert.Equal(1, page.TotalPages);
            Assert.Equal("Visit note", page.SummaryDetail.Description);
            Assert.Equal(rtf, System.Text.Encoding.Default.GetString(page.FileBytes));
        }

        [Fact]
        public void StoredImageIsFiledInTheImageFolderAndAProfilePhotoKept()
        {
            var ecl = NewChart();
            Directory.CreateDirectory(Settings.EhrImageFolder);
            byte[] bytes = { 1, 2, 3, 4 };

            Assert.True(ecl.StorePatientEhrImage(new StoreImageRequest { FileBytes = "data:image/png;base64," + Convert.ToBase64String(bytes), EnterpriseId = "00001", PracticeId = "0001", CreatedBy = 7 }));
            Assert.False(ecl.StorePatientEhrImage(new StoreImageRequest { FileBytes = "data:text/plain;base64,AQID" }));

            var stored = new DirectoryInfo(Settings.EhrImageFolder).GetFiles("*.png").OrderByDescending(f => f.LastWriteTimeUtc).First();
            Assert.Equal(bytes, File.ReadAllBytes(stored.FullName));

            Assert.True(ecl.StorePatientProfilePhoto(PersonId, "data:image/png;base64,AQID"));
            Assert.Equal("data:image/png;base64,AQID", ecl.GetPatientProfilePhoto(PersonId));
        }

        [Fact]
        public void StoreWithAPayloadThatIsNotBase64LeavesTheStoredFileAsItWas()
        {
            Directory.CreateDirectory(Settings.EhrImageFolder);
            File.WriteAllBytes(Path.Combine(Settings.EhrImageFolder, "kept.png"), new byte[] { 1, 2, 3 });
            using (var vault = new GalraNo.DataAccess.FileVault.FileVault())
            {
                Assert.Throws<FormatException>(() => vault.Store(new StoreImageRequest { BasePath = Settings.EhrImageFolder, FileName = "kept.png", BinaryType = FileFormat.PNG, FileBytes = "data:image/png;base64,not base-64" }));
            }

            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(Settings.EhrImageFolder, "kept.png")));
        }

        [Fact]
        public void ImagePageStopsAtTheImagingLibraryWithNoLicence()
        {
            // Unlicensed, the host's start registers no image formats (ImageProcessor.InitFormats
            // is refused), so the stored image is found and handed to the image processor, which
            // cannot read it.
            var ecl = NewChart();
            Guid imageId = Guid.NewGuid();
            Directory.CreateDirectory(Settings.EhrImageFolder);
            using (var bitmap = new System.Drawing.Bitmap(40, 30))
            {
                bitmap.Save(Path.Combine(Settings.EhrImageFolder, "xray.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            DocumentsHost.Execute("INSERT INTO patient_images (image_id, image_desc, person_id, enc_id, enterprise_id, practice_id, orig_image_file, file_format) VALUES (@p0, 'Chest X-ray', @p1, @p2, '00001', '0001', 'xray.png', 'PNG')", imageId, PersonId, EncounterId);

            Assert.Throws<System.ServiceModel.FaultException>(() => GalraNo.Engine.ImageProcessor.ImageProcessor.InitFormats());
            Assert.Throws<ImageGear.Core.ImGearException>(() => ecl.GetPatientEclItemPage(PersonId, imageId, DocumentRepository.EHRImage, 1, FileFormat.JPG));
            Assert.Equal("Unable to locate the requested document file.", Assert.Throws<Exception>(() => ecl.GetPatientEclItemPage(PersonId, Guid.NewGuid(), DocumentRepository.EHRImage, 1, FileFormat.JPG)).Message);
        }

        [Fact]
        public void ImageFiledOutsideTheImageFolderIsNotRead()
        {
            var ecl = NewChart();
            Guid imageId = Guid.NewGuid();
            Directory.CreateDirectory(Settings.EhrImageFolder);
            string outside = Path.GetFullPath("EhrImagesElsewhere.png");
            File.WriteAllBytes(outside, new byte[] { 1, 2, 3 });
            DocumentsHost.Execute("INSERT INTO patient_images (image_id, image_desc, person_id, enc_id, enterprise_id, practice_id, orig_image_file, file_format) VALUES (@p0, 'Chest X-ray', @p1, @p2, '00001', '0001', @p3, 'PNG')", imageId, PersonId, EncounterId, outside);

            Assert.Throws<UnauthorizedAccessException>(() => ecl.GetPatientEclItemPage(PersonId, imageId, DocumentRepository.EHRImage, 1, FileFormat.JPG));
        }
    }
}
