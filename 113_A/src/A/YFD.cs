/*
 * Joins two strings with a fixed separator from WLD and returns the other argument unchanged when
 * either one is null or empty. It also exposes a comma-and-space constant.
 */
namespace A
{
    internal static class YFD
    {
        public const string A = ", ";

        private static string Append(string str, string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return str;
            }
            if (!string.IsNullOrEmpty(str))
            {
                return (str + WLD.B(0x31a) + value);
            }
            return value;
        }
    }
}
