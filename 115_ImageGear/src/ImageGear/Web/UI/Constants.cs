namespace ImageGear.Web.UI
{
    /// <summary>
    /// The thumbnail list's service paths (as the page view resolves them), its client script
    /// resources and its messages.
    /// </summary>
    internal static class Constants
    {
        internal const string DefaultWCFServicePath = "ImageGearService.svc";
        internal const string RESTfulSuffix = "ImageGearService.svc";
        internal const string FileBasedPathPrefix = "/";
        internal const string RESTfulPathPrefix = "https://";
        internal const string RESTfulPath = "http://";
        internal const string NullStr = "null";

        internal const string ClientLibraryPath = "ImageGear.Web.UI.ClientScripts.ClientLibrary.js";
        internal const string UtilitiesPath = "ImageGear.Web.UI.ClientScripts.Utilities.js";
        internal const string UnifiedEventManagerPath = "ImageGear.Web.UI.ClientScripts.UnifiedEventManager.js";
        internal const string BrowserDetectPath = "ImageGear.Web.UI.ClientScripts.BrowserDetect.js";
        internal const string ThumbnailListPath = "ImageGear.Web.UI.ClientScripts.ThumbnailList.js";

        internal const string ExceptionPropertyOutOfRange = "The property value is out of range.";
        internal const string Arg_ClientSelModeMUSTBESingle = "The selection mode must be Single or Multiple.";
        internal const string Arg_ClientLayoutMUSTBEGreedy = "The layout must be a vertical or horizontal scroll direction.";
        internal const string Arg_ClientBindingTYPEMUSTBEDocument = "The data binding type must be Document or Page.";
        internal const string Arg_ClientDbgLevelInValid = "The client debug error level is not valid.";
        internal const string DocIDPhysPathDynLog = "Binding the thumbnail list's documents.";
        internal const string DocIDIsNull = "A bound item has no document identifier.";
        internal const string ExceptionScriptManager = "The thumbnail list needs a ScriptManager on the page.";
    }
}
