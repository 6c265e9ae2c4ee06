namespace ImageGear.Web
{
    /// <summary>
    /// The characters, numbers and key names the marks use to write and read their JSON form. The
    /// keys are the marks' data member names.
    /// </summary>
    internal static class ImGearConstants
    {
        internal const char DBL_QUOTE = '"';
        internal const string DOUBLE_QUOTES = "\"";
        internal const char BACK_SLASH = '\\';
        internal const char COMMA = ',';
        internal const char COLON = ':';
        internal const char SPACE = ' ';
        internal const char TAB = '\t';
        internal const char OPEN_BRACE = '{';
        internal const char CLOSE_BRACE = '}';
        internal const char OPEN_BRACKET = '[';
        internal const char CLOSE_BRACKET = ']';
        internal const int NUMBER_ZERO = 0;
        internal const int NUMBER_ONE = 1;
        internal const string DEFAULT_MARK_COLOR = "#ff0000";
        internal const string RESPONSE_TRUE = "true";
        internal const string COMPLETE_MARK_OBJECT = "m";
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
        internal const string RESPONSE_W_KEY = "w";
        internal const string RESPONSE_H_KEY = "h";
        internal const string RESPONSE_POINTS_KEY = "p";
    }
}
