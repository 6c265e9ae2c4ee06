/*
 * Defines a WCF service contract with one operation, which returns a sequence of view categories,
 * and the data contract those categories travel in. Each serialized property of ViewCategory also
 * carries a Column attribute naming a database column. That way one class acts as both the wire
 * shape and the row mapping.
 */
using GalraNo.iFX.Contract;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace GalraNo.Contract.Api.DocumentManagement
{
    [ServiceContract(Namespace = "http://www.galrano.com")]
    public interface IDocumentManagementManager : IService
    {
        [OperationContract]
        IEnumerable<ViewCategory> GetViewCategories();
    }

    [DataContract(Name = "ViewCategory", Namespace = "GalraNo.Contract.Api.DocumentManagement")]
    public class ViewCategory : IExtensibleDataObject
    {
        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("cat_id")]
        public System.Guid CategoryId
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("cat_desc")]
        public string Name
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("cat_order")]
        public int Order
        {
            get;
            set;
        }

        /// <summary>
        /// Deleted is a string column, not a bool, so whatever flag values the column holds pass
        /// through unconverted.
        /// </summary>
        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("delete_ind")]
        public string Deleted
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("note")]
        public string Note
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("created_by")]
        public int CreatedBy
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("modified_by")]
        public int ModifiedBy
        {
            get;
            set;
        }

        /// <summary>
        /// The timestamps are strings too, and this class does no date parsing.
        /// </summary>
        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("create_timestamp")]
        public string CreateTime
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("modify_timestamp")]
        public string ModifyTime
        {
            get;
            set;
        }

        [DataMember]
        [GalraNo.iFX.Data.Entity.Column("row_timestamp")]
        public string RowTimestamp
        {
            get;
            set;
        }

        /// <summary>
        /// This is not marked DataMember. Through IExtensibleDataObject, the serializer keeps
        /// incoming members this class does not declare here, so they survive a round trip.
        /// </summary>
        public ExtensionDataObject ExtensionData
        {
            get;
            set;
        }
    }
}
