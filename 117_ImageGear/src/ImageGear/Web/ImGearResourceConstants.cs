namespace ImageGear.Web
{
    /// <summary>
    /// The web annotation marks' messages and the JSON fragments they write for their common
    /// members (the keys are the members' data member names).
    /// </summary>
    internal static class ImGearResourceConstants
    {
        internal const string EX_DOC_NO_ART_MARKS = "The document holds no annotation page.";
        internal const string WSXML402EXCEPTION = "The mark type {0} is not supported.";
        internal const string WSXML421EXCEPTION = "Reading the annotation marks failed: {0}";
        internal const string WSXML432EXCEPTION = "Loading the annotation page failed: {0}";
        internal const string WSXML455EXCEPTION = "Counting the annotation marks failed: {0}";
        internal const string WEB_SERVICE_JSON_STRING = "Annotation marks received: ";
        internal const string WEB_SERVICE_MARK_OBJECT_EXCEPTION = "Reading an annotation mark failed: {0}";

        internal const string WEB_SERVICE_MARK_TYPE_JSON_STRING = "\"t\":{0},";
        internal const string WEB_SERVICE_MARK_ID_JSON_STRING = "\"mi\":\"{0}\",";
        internal const string ID_NULL_JSON = "\"mi\":null,";
        internal const string VISIBLE_MARKOBJECT_JSON_STRING = "\"v\":{0},";
        internal const string AUDITCOLOR_MARKOBJECT_JSON_STRING = "\"lc\":\"{0}\",";
        internal const string STYLE_MARKOBJECT_JSON_STRING = "\"ls\":{0},";
        internal const string LINEWIDTH_MARKOBJECT_JSON_STRING = "\"lw\":{0},";
        internal const string OPACITY_MARKOBJECT_JSON_STRING = "\"o\":{0},";
        internal const string RECT_MARKOBJECT_JSON_STRING = "\"r\":{{\"x\":{0},\"y\":{1},\"width\":{2},\"height\":{3}}},";
        internal const string POINTS_MARKOBJECT_JSON_STRING = "\"p\":";
        internal const string OPEN_SQUARE_BRACKET = "[";
        internal const string CLOSE_SQUARE_BRACKET = "],";
        internal const string POINTS_DISPLAY_MARKOBJECT_JSON_STRING = "{{\"x\":{0},\"y\":{1}}}";
    }
}
