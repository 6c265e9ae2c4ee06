namespace ImageGear.Web
{
    /// <summary>
    /// The characters, default colors and JSON keys of the web annotation marks: the keys are the
    /// marks' data member names, so the marks' own JSON reads back as the service's does.
    /// </summary>
    internal static class ImGearConstants
    {
        internal const char BACK_SLASH = '\\';
        internal const char CLOSE_BRACE = '}';
        internal const char CLOSE_BRACKET = ']';
        internal const char COLON = ':';
        internal const char COMMA = ',';
        internal const char DBL_QUOTE = '"';
        internal const char OPEN_BRACE = '{';
        internal const char OPEN_BRACKET = '[';
        internal const char SPACE = ' ';
        internal const char TAB = '\t';
        internal const string DOUBLE_QUOTES = "\"";
        internal const int NUMBER_ZERO = 0;
        internal const int NUMBER_ONE = 1;

        internal const string COMPLETE_MARK_OBJECT = "a";
        internal const string RESPONSE_TYPE_KEY = "t";
        internal const string RESPONSE_ID_KEY = "mi";
        internal const string RESPONSE_VISIBLE_KEY = "v";
        internal const string RESPONSE_LINECOLOR_KEY = "lc";
        internal const string RESPONSE_STYLE_KEY = "ls";
        internal const string RESPONSE_LINE_WIDTH_KEY = "lw";
        internal const string RESPONSE_OPACITY_KEY = "o";
        internal const string RESPONSE_BOUNDINGBOX_KEY = "r";
        internal const string RESPONSE_X_KEY = "x";
        internal const string RESPONSE_Y_KEY = "y";
        internal const string RESPONSE_W_KEY = "width";
        internal const string RESPONSE_H_KEY = "height";
        internal const string RESPONSE_POINTS_KEY = "p";
        internal const string RESPONSE_TRUE = "true";
        internal const string TRUE = "true";
        internal const string TrueValue = "true";

        internal const string DEFAULT_MARK_COLOR = "#000000";
        internal const string DEFAULT_COLOR = "#000000";
        internal const string BLACK_COLOR = "#000000";
        internal const string DefaultLineColor = "#000000";
        internal const string DefaultFillColor = "#000000";
        internal const string ColorBlack = "#000000";
        internal const string ColorRed = "#ff0000";
        internal const string ColorWhite = "#ffffff";
        internal const string FontNameArial = "Arial";

        internal const string json_class = "c";
        internal const string KeyTypeString = "c";
        internal const string KEYTEXTMARK = "c";
        internal const string KEYOBJECTTYPE = "";
        internal const string json_annotationArtEllipseOpenPad = "{{\"{0}\":\"{1}\",";
        internal const string TypeXml = "{{\"{0}\":\"{1}\",";
        internal const string json_artEllipeData_IsStrokeEnabled_open = "\"lv\":{0},";
        internal const string json_artEllipeData_ES = "\"fc\":\"{0}\",";
        internal const string json_artEllipeData_IsFillEnabled_open = "\"fv\":{0},";
        internal const string LineVisibleXML = "\"lv\":{0},";
        internal const string FillColorXML = "\"fc\":\"{0}\",";
        internal const string FillVisibleXML = "\"fv\":{0},";
        internal const string FILLCOLOR = "fc";
        internal const string ISFILLENABLED = "fv";
        internal const string ISSTROKEENABLED = "lv";
        internal const string SecondToLastParamF = "fc";
        internal const string SecondToFirstParamLV = "lv";
        internal const string FirstParamFV = "fv";

        internal const string KEYTEXTVALUE = "te";
        internal const string KEYHORIZONTALALIGNMENT = "tha";
        internal const string KEYVERTICALALIGNMENT = "tva";
        internal const string KEYTEXTCOLOR = "tc";
        internal const string KEYTEXTOPACITY = "to";
        internal const string KEYTEXTORIENTATION = "tor";
        internal const string KEYFILLVISIBLE = "fv";
        internal const string KEYFILLCOLOR = "fc";
        internal const string KEYFONTNAME = "fn";
        internal const string KEYFONTSIZE = "fs";
        internal const string KEYFONTSTYLE = "fst";
        internal const string KEYBORDERVISIBLE = "lv";
        internal const string KEYCALLOUTCOLOR = "clc";
        internal const string KEYCALLOUTLINEVISIBLE = "clid";
        internal const string KEYCALLOUTLINESTYLE = "cls";
        internal const string KEYCALLOUTPOINT = "cp";
        internal const string KEYCALLOUTTYPE = "ct";
        internal const string KEYCALLOUTVISIBLE = "cv";
        internal const string KEYCALLOUTWIDTH = "clw";
        internal const string KEYPOINTX = "x";
        internal const string KEYPOINTY = "y";
    }
}
