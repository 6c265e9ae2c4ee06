namespace ImageGear.Recognition
{
    /// <summary>
    /// The result codes of the recognition engine.
    /// </summary>
    public enum ImGearRecErrorCodes
    {
        REC_OK = 0,
        API_INIT_WARN,
        CHR_NOMORE_WARN,
        FILE_NOMORE_WARN,
        IMG_NOMORE_WARN,
        NO_TXT_WARN,
        OCR_NO_MODULE_WARN,
        SPL_NOMORE_WARN,
        ZONE_NOTFOUND_WARN,
        API_INIT_ERR
    }
}
