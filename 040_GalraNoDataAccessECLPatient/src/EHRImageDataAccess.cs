using System;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Core;
using GalraNo.Data;
using GalraNo.iFX.Core;
using GalraNo.iFX.Server.Core;

namespace GalraNo.DataAccess.ECLPatient
{
    /// <summary>
    /// EHR images: where a new image is filed (the EHR image folder, under a new id), its row in
    /// patient_images, and the file of a stored one.
    /// </summary>
    [InProcServiceBehaviorAttribute]
    public class EHRImageDataAccess : InProcServiceBase, IDisposable
    {
        /// <summary>
        /// The place for the next image: a file in the EHR image folder named by a new id.
        /// </summary>
        public FileProperty GetStorageLocation()
        {
            return new FileProperty { StorageType = StorageType.FILE, Location = Settings.EhrImageFolder, SubLocation = string.Empty, FileName = Guid.NewGuid().ToString() };
        }

        /// <summary>
        /// Records a stored image under its file key.
        /// </summary>
        public void SetEHRImage(StoreImageRequest storeImageRequest)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                DateTime now = db.TimeZoneDbHelper.ServerNow;
                db.ExecuteNonQuery("INSERT INTO patient_images (image_id, enterprise_id, practice_id, orig_image_file, file_format, create_timestamp, created_by, modify_timestamp, modified_by) VALUES (@imageId, @enterpriseId, @practiceId, @fileName, @fileFormat, @now, @createdBy, @now, @modifiedBy)",
                    new[]
                    {
                        new SmartParam("@imageId", storeImageRequest.FileKey), new SmartParam("@enterpriseId", storeImageRequest.EnterpriseId),
                        new SmartParam("@practiceId", storeImageRequest.PracticeId), new SmartParam("@fileName", storeImageRequest.FileName),
                        new SmartParam("@fileFormat", storeImageRequest.BinaryType.ToString()), new SmartParam("@now", now),
                        new SmartParam("@createdBy", storeImageRequest.CreatedBy), new SmartParam("@modifiedBy", storeImageRequest.ModifiedBy)
                    });
            }
        }

        /// <summary>
        /// The file of the image, or null for an unknown id.
        /// </summary>
        public FileProperty GetEHRImage(Guid imageId)
        {
            using (var db = new DatabaseClient(InstanceMgr.ProcessInstance, Settings.MainDbDriver, Settings.MainDbConnectionString))
            {
                using (var table = new SmartDataTable("SELECT orig_image_file, file_format FROM patient_images WHERE image_id = @imageId", db, new SmartParam("@imageId", imageId)))
                {
                    foreach (SmartRow row in table)
                    {
                        return new FileProperty { StorageType = StorageType.FILE, Location = Settings.EhrImageFolder, SubLocation = string.Empty, FileName = row["orig_image_file"].GetString(), FileFormat = row["file_format"].GetString() };
                    }
                }
            }
            return null;
        }
    }
}
