using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace GalraNo.Engine.Erx.SureScripts._4_20
{
    /// <summary>
    /// Conversions shared by the readers, writers and engines of this version. Not static, so that
    /// 8.1E's Utility can stand on it.
    /// </summary>
    public class Utility
    {
        protected Utility()
        {
        }

        private static readonly string[] DateFormats = { "yyyy-MM-dd", "yyyyMMdd", "yyyy-MM-ddTHH:mm:ss.fZ", "yyyy-MM-ddTHH:mm:ssZ", "yyyy-MM-ddTHH:mm:ss" };

        /// <summary>The date that stands for "not given" in a message.</summary>
        public static DateTime DefaultDate()
        {
            return new DateTime(1900, 1, 1);
        }

        /// <summary>A message date, or DefaultDate() when the text is empty or no date.</summary>
        public static DateTime ConvertToDate(string value)
        {
            DateTime date;
            return DateTime.TryParseExact((value ?? string.Empty).Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out date) ? date : DefaultDate();
        }

        /// <summary>The id part of a mailbox address: "mailto:1234567.ncpdp@host" gives "1234567".</summary>
        public static string GetIDFromEMail(string address)
        {
            string id = (address ?? string.Empty).Trim();
            if (id.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
            {
                id = id.Substring(7);
            }
            int at = id.IndexOf('@');
            if (at >= 0)
            {
                id = id.Substring(0, at);
            }
            int dot = id.IndexOf('.');
            return dot >= 0 ? id.Substring(0, dot) : id;
        }

        /// <summary>A message id as the network writes it: 32 hex digits, no dashes.</summary>
        public static string ToSSGuid(Guid id)
        {
            return id.ToString("N");
        }

        /// <summary>A fingerprint of a segment's XML, to tell whether it changed.</summary>
        public static string HashValue(string xml)
        {
            using (MD5 md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(xml ?? string.Empty))).Replace("-", string.Empty);
            }
        }

        /// <summary>The dose form as sent; the message carries it as text.</summary>
        public static string GetDoseFormDescription(string dosageForm)
        {
            return dosageForm ?? string.Empty;
        }

        /// <summary>The strength unit as sent; the message carries it as text.</summary>
        public static string GetUnitDescription(string strengthUnits)
        {
            return strengthUnits ?? string.Empty;
        }
    }

    /// <summary>
    /// Tells the type of a message from the first element of its body.
    /// </summary>
    public class MessageIdentifier
    {
        private readonly string _xml;

        public MessageIdentifier(string xml)
        {
            _xml = xml;
        }

        public enumSureScriptsMessageType GetMessageType()
        {
            var document = new System.Xml.XmlDocument();
            document.LoadXml(_xml);
            foreach (System.Xml.XmlNode body in document.DocumentElement.ChildNodes)
            {
                if (body.LocalName == "Body" && body.FirstChild != null)
                {
                    enumSureScriptsMessageType type;
                    return Enum.TryParse(body.FirstChild.LocalName, out type) ? type : enumSureScriptsMessageType.Unknown;
                }
            }
            return enumSureScriptsMessageType.Unknown;
        }
    }
}
