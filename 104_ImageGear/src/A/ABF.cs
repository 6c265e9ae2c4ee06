namespace A
{
    /// <summary>
    /// The accessor of the recognition component's string table (the versions joined here call it
    /// ABF, DYE, StringTable and StringResources, at offsets that do not overlap). The table is
    /// encrypted and its resource is not part of this build, so an entry is known only by its
    /// number, which is what B returns.
    /// </summary>
    internal static class ABF
    {
        public static string B(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
