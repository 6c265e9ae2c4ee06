namespace GalraNo.Audit.Client
{
    /// <summary>
    /// Whether the last audit settings loaded: Valid when the audit table answered.
    /// </summary>
    public enum AuditStatus
    {
        Invalid,
        Valid
    }
}
