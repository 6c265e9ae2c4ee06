namespace GalraNo.Manager.Api.PersonLookup
{
    /// <summary>
    /// The strings of the person look-up service.
    /// </summary>
    internal static class Resources
    {
        internal const string ExceptionPersonLookupFindCriteria = "At least one search criterion is required to find a person.";
    }
}
