namespace GalraNo.Contract.ElectronicContentLib
{
    /// <summary>
    /// Where a file's bytes are kept (FileProperty.StorageType): in a folder or in a database table.
    /// </summary>
    public static class StorageType
    {
        public const string FILE = "FILE";

        public const string DB = "DB";
    }
}
