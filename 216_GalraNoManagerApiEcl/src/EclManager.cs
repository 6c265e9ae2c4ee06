using System;
using System.Collections.Generic;
using System.ServiceModel;
using GalraNo.Contract.Api.Ecl;
using GalraNo.Contract.ECL;
using GalraNo.Contract.ElectronicContentLib;
using GalraNo.Engine.Api.Ecl;
using GalraNo.iFX.Server.Core;

namespace GalraNo.Manager.Api.Ecl
{
    /// <summary>
    /// The patient's chart documents and images (the electronic content library), served by the
    /// ECL engine in the caller's session.
    /// </summary>
    [IntranetServiceBehavior]
    public class EclManager : ServiceBase, IEclManager
    {
        [OperationBehavior(TransactionScopeRequired = false)]
        public override void Dispose()
        {
            if (!Disposed)
            {
                base.Dispose();
            }
        }

        public IEnumerable<PatientEclItemListing> GetPatientEclItemListings(Guid personId, IEnumerable<DocumentRepository> eclTypes)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientEclItemListings(personId, eclTypes);
            }
        }

        public IEnumerable<PatientEclItemPage> GetPatientEclItemPagesThumbnails(Guid personId, Guid itemId, DocumentRepository documentRepository, int pageFrom, int pageTo, int width, int height)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientEclItemPagesThumbnails(personId, itemId, documentRepository, pageFrom, pageTo, width, height);
            }
        }

        public IEnumerable<PatientEclItemPage> GetPatientEclItemPages(Guid personId, Guid itemId, DocumentRepository documentRepository, FileFormat fileFormat)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientEclItemPages(personId, itemId, documentRepository, fileFormat);
            }
        }

        public IEnumerable<PatientEclItemPage> GetPatientEclItemPages(Guid personId, Guid itemId, DocumentRepository documentRepository, int pageFrom, int pageTo, FileFormat fileFormat)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientEclItemPages(personId, itemId, documentRepository, pageFrom, pageTo, fileFormat);
            }
        }

        public PatientEclItemPage GetPatientEclItemPage(Guid personId, Guid itemId, DocumentRepository itemType, int pageNumber, FileFormat fileFormat)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetEclItemPage(personId, itemId, itemType, pageNumber, fileFormat);
            }
        }

        public PatientImage GetPatientEhrImage(Guid personId, Guid imageId)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientEhrImage(personId, imageId);
            }
        }

        public PatientDocument GetPatientEhrDocument(Guid personId, Guid documentId)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientEhrDocument(personId, documentId);
            }
        }

        public PatientIcsDocument GetPatientIcsImage(Guid personId, Guid imageId)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetPatientIcsImage(personId, imageId);
            }
        }

        public string GetPatientProfilePhoto(Guid personId)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.GetProfilePhoto(personId);
            }
        }

        public bool StorePatientProfilePhoto(Guid personId, string profilePhoto)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.StorePatientProfilePhoto(personId, profilePhoto);
            }
        }

        public bool StorePatientEhrImage(StoreImageRequest storeRequest)
        {
            using (IEclEngine engine = CreateService<IEclEngine>())
            {
                return engine.StorePatientEhrImage(storeRequest);
            }
        }
    }
}
