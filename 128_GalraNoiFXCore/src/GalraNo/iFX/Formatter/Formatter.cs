using System.Linq;

namespace GalraNo.iFX.Formatter
{
    /// <summary>
    /// Names, addresses and phone numbers as the screens and documents show them.
    /// </summary>
    public static class Formatter
    {
        /// <summary>
        /// "Last, First Middle"; an empty part is left out with its separator.
        /// </summary>
        public static string ToFullName(string lastName, string firstName, string middleName)
        {
            string given = Join(" ", firstName, middleName);
            return Join(", ", lastName, given);
        }

        /// <summary>
        /// "(555) 123-4567" for ten digits, any other number as it is given.
        /// </summary>
        public static string ToUSPhoneNumber(string number)
        {
            if (string.IsNullOrEmpty(number))
                return string.Empty;
            string digits = new string(number.Where(char.IsDigit).ToArray());
            return digits.Length == 10 ? "(" + digits.Substring(0, 3) + ") " + digits.Substring(3, 3) + "-" + digits.Substring(6) : number;
        }

        /// <summary>
        /// "City, ST 12345".
        /// </summary>
        public static string ToCityStateZip(string city, string state, string zip)
        {
            return Join(", ", city, Join(" ", state, zip));
        }

        /// <summary>
        /// "Line 1, Line 2, City, ST 12345".
        /// </summary>
        public static string ToFullAddress(string addressLine1, string addressLine2, string city, string state, string zip)
        {
            return Join(", ", addressLine1, addressLine2, ToCityStateZip(city, state, zip));
        }

        private static string Join(string separator, params string[] parts)
        {
            return string.Join(separator, parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(p => p.Trim()));
        }
    }
}
