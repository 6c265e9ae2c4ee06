/*
 * Message contract for a retrieve call, with every field sent as a SOAP header; the vaults read
 * Repository, EntityId, FileName, BasePath and Dsn to choose a database table and row, or a disk
 * path.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using GalraNo.Contract.ECL;

namespace GalraNo.DataAccess.FileVault
{
    [MessageContract]
	public class FileRequest : IExtensibleDataObject
	{
        public ExtensionDataObject ExtensionData { get; set; }

        [MessageHeader] public DocumentRepository Repository;

        [MessageHeader] public Guid EntityId;

        [MessageHeader] public string FileName;

        [MessageHeader] public string BasePath;

        [MessageHeader] public string Dsn;

        [MessageHeader] public string Uid;

        [MessageHeader] public string Pwd;
	}
}
