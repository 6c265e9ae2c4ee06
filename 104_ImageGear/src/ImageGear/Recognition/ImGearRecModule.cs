namespace ImageGear.Recognition
{
    /// <summary>
    /// The engine modules.
    /// </summary>
    public enum ImGearRecModule
    {
        API = 0,
        MGR,
        IMG,
        IMF,
        CHR,
        DCM,
        RSD,
        MOR,
        MTX,
        FRX,
        PLUS2W,
        PLUS3W,
        DOT,
        ASN,
        SPL,
        TXT
    }
}
