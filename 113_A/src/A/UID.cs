namespace A
{
    /// <summary>
    /// The date system of a workbook (WorkbookInfo.BaseDateCompatibility), which VID reads serial
    /// dates against: B the 1900 system, C the 1904 system, A the 2006 method.
    /// </summary>
    internal enum UID
    {
        A,
        B,
        C
    }
}
