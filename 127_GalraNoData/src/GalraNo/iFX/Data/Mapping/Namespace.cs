namespace GalraNo.iFX.Data.Mapping
{
    // The contracts import this namespace beside GalraNo.iFX.Data.Entity; the column mapping they
    // use is ColumnAttribute there, read by EntityHelper.
    internal static class MappingNamespace
    {
    }
}
