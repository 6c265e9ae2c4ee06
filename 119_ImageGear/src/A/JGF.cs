namespace A
{
    /// <summary>
    /// The accessor of the mark property grid's string table. The table is encrypted and its
    /// resource is not part of this build, so an entry is known only by its number, which is what
    /// B returns.
    /// </summary>
    internal static class JGF
    {
        public static string B(int id)
        {
            return id.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
