namespace ImageGear.Web
{
    /// <summary>
    /// The JSON fragments the marks write (each ends with the comma that separates it from the
    /// next) and the messages of their errors.
    /// </summary>
    internal static class ImGearResourceConstants
    {
        internal const string WEB_SERVICE_MARK_TYPE_JSON_STRING = "\"t\":{0},";
        internal const string WEB_SERVICE_MARK_ID_JSON_STRING = "\"mi\":\"{0}\",";
        internal const string ID_NULL_JSON = "\"mi\":null,";
        internal const string VISIBLE_MARKOBJECT_JSON_STRING = "\"v\":{0},";
        internal const string AUDITCOLOR_MARKOBJECT_JSON_STRING = "\"lc\":\"{0}\",";
        internal const string STYLE_MARKOBJECT_JSON_STRING = "\"ls\":{0},";
        internal const string LINEWIDTH_MARKOBJECT_JSON_STRING = "\"lw\":{0},";
        internal const string OPACITY_MARKOBJECT_JSON_STRING = "\"o\":{0},";
        internal const string RECT_MARKOBJECT_JSON_STRING = "\"r\":{{\"x\":{0},\"y\":{1},\"w\":{2},\"h\":{3}}},";
        internal const string POINTS_MARKOBJECT_JSON_STRING = "\"p\":";
        internal const string POINTS_DISPLAY_MARKOBJECT_JSON_STRING = "{{\"x\":{0},\"y\":{1}}}";
        internal const string OPEN_SQUARE_BRACKET = "[";
        internal const string CLOSE_SQUARE_BRACKET = "],";
        internal const string MARK_OBJECT_OPEN_JSON_STRING = "{{ \"{0}\":\"{1}\",";
        internal const string LINE_VISIBLE_JSON_STRING = "\"lv\":{0},";
        internal const string FILLCOLOR_JSON_STRING = "\"fc\":\"{0}\",";
        internal const string FILL_VISIBLE_JSON_STRING = "\"fv\":{0},";
        internal const string WEB_SERVICE_JSON_STRING = "Annotation JSON received: ";
        internal const string WEB_SERVICE_MARK_OBJECT_EXCEPTION = "Reading a mark from JSON failed: {0}";
        internal const string EX_DOC_NO_ART_MARKS = "The annotation page holds no marks.";
        internal const string WSXML402EXCEPTION = "Mark type {0} is not supported.";
        internal const string WSXML421EXCEPTION = "Reading the annotation marks failed: {0}";
        internal const string WSXML432EXCEPTION = "Loading the annotation page failed: {0}";
        internal const string WSXML455EXCEPTION = "Counting the annotation marks failed: {0}";
    }
}
