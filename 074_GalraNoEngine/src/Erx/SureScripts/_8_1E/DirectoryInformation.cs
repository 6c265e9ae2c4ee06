namespace GalraNo.Engine.Erx.SureScripts._8_1E
{
    /// <summary>
    /// The 4.20 directory entry, under this version's name for the 8.1E reader.
    /// </summary>
    public class DirectoryInformation : _4_20.DirectoryInformation
    {
    }
}
