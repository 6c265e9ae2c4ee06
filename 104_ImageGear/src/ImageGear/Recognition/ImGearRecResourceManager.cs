namespace ImageGear.Recognition
{
    /// <summary>
    /// The engine's licence and module resources. No unlock key for the engine is part of this
    /// build, so UnlockOmr unlocks nothing; every module lives in the one engine library, so a
    /// module's library is there whenever the engine answers.
    /// </summary>
    internal static class ImGearRecResourceManager
    {
        internal static void UnlockOmr()
        {
        }

        internal static Guids GetGuids( ImGearRecModule module )
        {
            return new Guids( module );
        }

        internal static bool GetLibraryError( Guids guids )
        {
            return true;
        }
    }
}
