namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// The 4.20 prescriber or supervisor, under this version's name for the 8.1E reader.
    /// </summary>
    public class Prescriber : _4_20.Prescriber
    {
    }
}
