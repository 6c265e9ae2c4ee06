namespace GalraNo.Engine.ServiceItem
{
    /// <summary>
    /// The engine's messages; callers match the start of an exception's message against them.
    /// </summary>
    public static class Resources
    {
        public static string ExceptionMissingPosValue
        {
            get { return "No place of service is set for the service item"; }
        }
    }
}
