namespace ImageGear.Web
{
    /// <summary>
    /// Names of the web service's request arguments, appSettings keys, headers and content types,
    /// and the replies it writes.
    /// </summary>
    internal static class WebPaths
    {
        internal const string Argument_Action = "action";
        internal const string Argument_Height = "height";
        internal const string Argument_Mode = "mode";
        internal const string Argument_Quality = "quality";
        internal const string Argument_ResponseCacheAge = "ResponseCacheAge";
        internal const string Argument_Scale = "scale";
        internal const string Argument_True = "true";
        internal const string Argument_Width = "width";
        internal const string Argument_X = "x";
        internal const string Argument_Y = "y";
        internal const string ArgumentCropHighestScaleFactorValue = "1";
        internal const string ArgumentHighestQualityValue = "100";
        internal const string AttributeMultiCores = "MultiCores";
        internal const string Component_Control = "ComponentControl";
        internal const string Component_ImagXpress = nameof(ComponentControl.ImagXpress);
        internal const string ContentCompressibleType = "image/bmp";
        internal const string ContentJsonApplication = "application/json";
        internal const string ContentTextPlain = "text/plain";
        internal const string Document_DefaultEncodedIdentifier = "_";
        internal const string Document_FaultCodeHeader = "ig-fault-code";
        internal const string Document_FaultReasonHeader = "ig-fault-reason";
        internal const string Document_NameSeparator = ".";
        internal const string Document_OptCheckImageFileValidity = "CheckImageFileValidity";
        internal const string Document_OptCompressResponse = "CompressResponse";
        internal const string Document_OptDefaultProviderName = "DefaultProviderName";
        internal const string Document_ProviderReadMode = "ProviderReadMode";
        internal const string Document_UploadBadArgument = "Bad upload argument";
        internal const string Document_UploadFailure = "Upload failed";
        internal const string Document_UploadHeader = "UploadType";
        internal const string Document_UploadIgBinaryType = "binary";
        internal const string Document_UploadImageFailure = "Upload is no image";
        internal const string Document_UploadNullType = "base64";
        internal const string Encoding_GZip = "gzip";
        internal const string Header_AcceptEncoding = "Accept-Encoding";
        internal const string Header_ContentEncoding = "Content-Encoding";
        internal const string Header_Vary = "Vary";
        internal const string MaxAgeValueSuffix = ", must-revalidate";
        internal const string ModeCannedValue = "canned";
        internal const string ModeCopyValue = "copy";
        internal const string PathSeparator = "/";
        internal const string V1_URI_Anchor_App = "~/";
    }

    /// <summary>The addresses the service query hands to a client.</summary>
    internal static class V1
    {
        internal static class URI
        {
            internal const string V1_Svc_Host = "ImageGearService.svc";
            internal const string V1_Svc_New_Host = "ImageGearService.svc";
            internal const string V1_Svc_Net_Host = "ImageGearService.svc";
        }
    }

    /// <summary>Indexes of the page attributes that a component's query returns.</summary>
    internal enum ImageAttributeID
    {
        AttributesQM = 6,
        HttpContentType = 9,
    }
}
