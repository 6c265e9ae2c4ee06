namespace ImageGear.Core
{
    /// <summary>The library's module groups a licence check is made for (see ImGearLicense.ValidateModule).</summary>
    public enum ImGearModules
    {
        Formats = 1,
    }
}
