namespace ImageGear.ART.Forms
{
    /// <summary>
    /// The texts the property dialog shows. They are entries of this assembly's string table, so
    /// an entry is known only by its number, as VF gives it.
    /// </summary>
    internal static class Language
    {
        internal static string Str(int id)
        {
            return A.VF.B(id);
        }
    }
}
