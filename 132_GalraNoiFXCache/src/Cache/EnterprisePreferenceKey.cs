namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The keys of an enterprise's preferences.
    /// </summary>
    public enum EnterprisePreferenceKey
    {
        AllowWsrmPaq,
        EnterprisePreferenceWSRM,
        HideDemographicsFromOtherEnterprises
    }
}
