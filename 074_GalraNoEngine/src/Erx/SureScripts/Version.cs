namespace GalraNo.Engine.Erx.SureScripts
{
    /// <summary>
    /// The message versions; _4_2 and _4_20 name the same version.
    /// </summary>
    public enum Version
    {
        _4_20,
        _4_2 = _4_20,
        _8_1E,
        _10_6
    }
}
