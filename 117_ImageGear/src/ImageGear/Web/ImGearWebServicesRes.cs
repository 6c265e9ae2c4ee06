namespace ImageGear.Web
{
    /// <summary>Messages the web service logs and returns.</summary>
    internal static class ImGearWebServicesRes
    {
        internal const string ExFaultReason0 = "No image component of kind {0} could be had.";
        internal const string ExFaultReason1 = "Image processing failed: {0}";
        internal const string ExtResourceMode = "0";
        internal const string IDMsgAnnotateDeleteExMsg = "Deleting the annotation failed: {0}";
        internal const string IDMsgAnnotatePostedExceptionMsg = "Saving the annotation edits failed: {0}";
        internal const string IDMsgAnnotatePostedFailedExMsg = "Saving the annotations failed: {0}";
        internal const string IDMsgAnnotatePutExMsg = "Updating the annotation failed: {0}";
        internal const string IDMsgCannedReqScaleDenied = "A canned request may not scale.";
        internal const string IDMsgCannedReqScaleDeniedCrop = "A canned request may not crop.";
        internal const string IDMsgCannedReqScaleDeniedThumbnail = "A canned request may not ask for a thumbnail.";
        internal const string IDMsgCheckUploadCreated = "Upload stored as ";
        internal const string IDMsgDecodeFailedeDetail = "Decoding the document identifier {0} failed: {1}";
        internal const string IDMsgDeleteValueBadIdentity = "No annotation has the identity {0}.";
        internal const string IDMsgDownLoadBytesBadBase64DecodeFailed = "Upload refused: ";
        internal const string IDMsgDownLoadBytesBadStreamFailed = "The upload could not be read.";
        internal const string IDMsgGetAnnotationsException = "Reading the annotations failed: {0}";
        internal const string IDMsgImageProviderNullSrcStream = "No image data for document {0} page {1}.";
        internal const string IDMsgRetrieveEncodedDocurlBad = "The document identifier is empty.";
        internal const string IDMsgRetrieveImageDataFailed = "Reading document {0} failed: {1}";
        internal const string IDMsgUnreferencedBase = "The path {0} can't be resolved: {1}";
        internal const string IdMsgDownLoadBytesBadBase64Length = "The upload is shorter than its content length.";
        internal const string IdMsgPageAttributesFailedServiceEx = "Reading the attributes of document {0} page {1} failed: {2}";
        internal const string ImGearWebServicesTraceInstanceWriteLog = "Image components per kind: {0}";
        internal const string ResponseCacheControlMaxAgeValue = "";
        internal const string ResponseCacheControlNonStale = ", no-cache";
        internal const string ResponseCacheControlSpec = "max-age=";
    }
}
