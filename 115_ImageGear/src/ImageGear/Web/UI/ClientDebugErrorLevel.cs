namespace ImageGear.Web.UI
{
    /// <summary>How much of its errors the client script shows.</summary>
    public enum ClientDebugErrorLevel
    {
        Production,
        Development,
        Detailed,
    }
}
