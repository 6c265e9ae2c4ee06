namespace GalraNo.iFX.Cache
{
    /// <summary>
    /// The keys of the system information.
    /// </summary>
    public enum SystemInformationKey
    {
        DefaultPAQPaymentPrecedence,
        eRefillEmailAsBlob
    }
}
