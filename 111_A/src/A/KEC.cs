namespace A
{
    /// <summary>
    /// The transfer syntax a data set is read with (DicomFormat.DicomSaveOptions.TransferSyntaxMode):
    /// A detect it (DEC tries each syntax in turn), B implicit VR little endian, C part 10 file,
    /// D explicit VR big endian, E explicit VR little endian.
    /// </summary>
    internal enum KEC
    {
        A = 0,
        B = 1,
        C = 2,
        D = 3,
        E = 4
    }
}
