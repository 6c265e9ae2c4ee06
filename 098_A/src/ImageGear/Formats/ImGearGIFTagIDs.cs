namespace ImageGear.Formats
{
    /// <summary>The tags of the GIF blocks and fields in a GIF metadata tree.</summary>
    public enum ImGearGIFTagIDs
    {
        gitPlainTextExtension = 1,
        gifPlainTextGridLeft = 17,
        gifPlainTextGridTop = 18,
        gifPlainTextGridWidth = 19,
        gifPlainTextGridHeight = 20,
        gifPlainTextCharWidth = 21,
        gifPlainTextCharHeight = 22,
        gifPlainTextForeColorIndex = 23,
        gifPlainTextBackColorIndex = 24,
        gifPlainTextData = 25,
        gitGraphicControlExtension = 249,
        gifeHeaderExtension = 254,
        gitApplicationExtension = 255,
        gifGcReserved = 3986,
        gifGcUserInput = 3987,
        gifGcTransparencyFlag = 3988,
        gitDelayTime = 3989,
        gitTransparencyIndex = 3990,
        gifAppId = 4081,
        XML = gifAppId,
        gifAppAuth = 4082,
        Keyword = gifAppAuth,
        gifAppData = 4083,
        XMPPacket = 4084,
        gifTreeExtensionBlock = 4095,
        // The graphic control's packed fields and disposal method, and the application data blocks.
        GraphicControlPackedFields = 3991,
        GraphicControlDisposalMethod = 3992,
        ApplicationDataBlocks = 4085,
    }
}
