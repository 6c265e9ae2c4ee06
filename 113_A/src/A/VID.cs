using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using DocumentFormat.OpenXml.Spreadsheet;

namespace A
{
    internal class VID
    {
        /// <summary>
        /// Base date for each date compatibility setting. ToDateTime falls back to the UID.A entry
        /// for any key not listed here.
        /// </summary>
        private static readonly IDictionary<UID, DateTime> BaseDates = new Dictionary<UID, DateTime>(3)
            {
                { UID.A, new DateTime(1899, 12, 31) },
                { UID.B, new DateTime(1900, 1, 1) },
                { UID.C, new DateTime(1904, 1, 2) }
            };

        /// <summary>
        /// Stored unique number format id.
        /// </summary>
        uint id;

        /// <summary>
        /// Stored number format code.
        /// </summary>
        string code;

        /// <summary>
        /// Stored OpenXml element describing the number format.
        /// </summary>
        NumberingFormat openXmlElement;

        /// <summary>
        /// The 1900 or 1904 date compatibility setting.
        /// </summary>
        UID dateCompatibility = UID.B;

        public VID()
        {
        }

        internal uint Id
        {
            get { return id; }
            private set { id = value; }
        }

        internal string Code
        {
            get { return code; }
            private set { code = value; }
        }

        internal NumberingFormat OpenXmlElement
        {
            get { return openXmlElement; }
            private set { openXmlElement = value; }
        }

        bool IsBuiltIn
        {
            get { return GetBuiltInFormatCode(Id) != string.Empty; }
        }

        internal static void G(NumberingFormat format, LPC style, ExcelCore document)
        {
            VID numberFormat = null;
            if (null != format)
            {
                numberFormat = new VID();
                numberFormat.OpenXmlElement = format;
                if ((null != format.NumberFormatId) && format.NumberFormatId.HasValue) numberFormat.Id = format.NumberFormatId.Value;
                if ((null != format.FormatCode) && format.FormatCode.HasValue) numberFormat.Code = format.FormatCode.Value;

                style.Setters.Add(XFD.G(NRC.IB, numberFormat));
            }
        }

        /// <summary>
        /// Adds a setter only for IDs that GetBuiltInFormatCode knows, with Code looked up from the
        /// ID and no OpenXml element. Any other ID leaves the style unchanged.
        /// </summary>
        internal static void G(uint formatId, LPC style, ExcelCore document)
        {
            VID numberFormat = null;
            if (formatId >= 0)
            {
                if (GetBuiltInFormatCode(formatId) != string.Empty)
                {
                    numberFormat = new VID();
                    numberFormat.OpenXmlElement = null;
                    numberFormat.Id = formatId;
                    numberFormat.Code = GetBuiltInFormatCode(formatId);

                    style.Setters.Add(XFD.G(NRC.IB, numberFormat));
                }
            }
        }

        internal static void H(LPC style)
        {
            VID numberFormat = new VID();
            numberFormat.OpenXmlElement = null;
            numberFormat.Id = 0;
            numberFormat.Code = WLD.B(30565);
            style.Setters.Add(XFD.G(NRC.IB, numberFormat));
        }

        internal void I(OZC cell, ExcelCore document)
        {
            // The base-date setting is refreshed from the document on every call, before any date
            // below is formatted.
            this.dateCompatibility = document.Settings.BaseDateCompatibility;
            foreach (BID item in cell.Content)
            {
                // Each item's text is parsed as the number to format. The result replaces both the
                // item's inner text and cell.Text, so when there are several items cell.Text ends
                // up holding the last one.
                string originalText = item.BindingElement.InnerText;
                string formattedText = originalText;
                if (IsBuiltIn)
                {
                    bool isNegative = false;
                    bool alignLeft = false;
                    formattedText = FormatBuiltIn(originalText, out isNegative, out alignLeft);
                    if (isNegative)
                    {
                        // The current PPC.O entry is passed to S before a red brush setter is
                        // added, for values that FormatBuiltIn marks as negative.
                        cell.Style.S(cell.Style.U(PPC.O), false);
                        cell.Style.Setters.Add(XFD.G(PPC.O, System.Windows.Media.Brushes.Red));
                    }
                    if (alignLeft)
                    {
                        // Left alignment is set only when the style comes from an OpenXml
                        // CellFormat whose ApplyAlignment is absent or explicitly false.
                        // ApplyAlignment set to true, or present with no value, leaves the
                        // alignment alone.
                        if ((null != cell.Style.OpenXmlStyle) && (cell.Style.OpenXmlStyle is DocumentFormat.OpenXml.Spreadsheet.CellFormat))
                        {
                            CellFormat cellFormat = cell.Style.OpenXmlStyle as CellFormat;
                            if ((null == cellFormat.ApplyAlignment) || ((null != cellFormat.ApplyAlignment) && cellFormat.ApplyAlignment.HasValue && !cellFormat.ApplyAlignment.Value))
                            {
                                cell.Style.S(cell.Style.U(GWC.QC), false);
                                cell.Style.Setters.Add(XFD.G(GWC.QC, TextAlignment.Left));
                            }
                        }
                    }
                }
                else
                {
                    bool isNegative = false;
                    string customText = FormatCustom(originalText, out isNegative);
                    // An empty custom result leaves the original text in place, and no negative
                    // flag is applied.
                    if (!String.IsNullOrEmpty(customText))
                    {
                        formattedText = customText;
                        if (isNegative)
                        {
                            cell.Style.S(cell.Style.U(PPC.O), false);
                            cell.Style.Setters.Add(XFD.G(PPC.O, System.Windows.Media.Brushes.Red));
                        }
                    }
                }
                cell.Text = item.BindingElement.InnerText = formattedText;
            }
        }

        /// <summary>
        /// Maps a built-in format ID to its code. IDs that are not listed, such as 5–8, 23–36,
        /// 41–44 or anything above 49, return string.Empty, and that is how IsBuiltIn and the uint
        /// overload of G detect unknown IDs. IDs 37/38 and 39/40 share a code.
        /// </summary>
        private static string GetBuiltInFormatCode(uint formatId)
        {
            string formatCode = string.Empty;
            switch (formatId)
            {
                case 0: formatCode = WLD.B(30574); break;
                case 1: formatCode = WLD.B(8257); break;
                case 2: formatCode = WLD.B(30589); break;
                case 3: formatCode = WLD.B(30598); break;
                case 4: formatCode = WLD.B(30609); break;
                case 9: formatCode = WLD.B(30626); break;
                case 10: formatCode = WLD.B(30631); break;
                case 11: formatCode = WLD.B(30642); break;
                case 12: formatCode = WLD.B(30659); break;
                case 13: formatCode = WLD.B(30670); break;
                case 14: formatCode = WLD.B(30685); break;
                case 15: formatCode = WLD.B(30702); break;
                case 16: formatCode = WLD.B(30719); break;
                case 17: formatCode = WLD.B(30730); break;
                case 18: formatCode = WLD.B(30743); break;
                case 19: formatCode = WLD.B(30758); break;
                case 20: formatCode = WLD.B(30779); break;
                case 21: formatCode = WLD.B(30788); break;
                case 22: formatCode = WLD.B(30803); break;
                case 37: formatCode = WLD.B(30830); break;
                case 38: formatCode = WLD.B(30830); break;
                case 39: formatCode = WLD.B(30857); break;
                case 40: formatCode = WLD.B(30857); break;
                case 45: formatCode = WLD.B(30896); break;
                case 46: formatCode = WLD.B(30907); break;
                case 47: formatCode = WLD.B(30926); break;
                case 48: formatCode = WLD.B(30941); break;
                case 49: formatCode = WLD.B(30958); break;
            }
            return formatCode;
        }

        /// <summary>
        /// From the spec. ECMA-376, Part 4, Open XML, Second Edition.
        /// Serial number date system:
        /// The actual value stored by Excel is either 12:00:00 a.m. on the selected base date or the
        /// number of days between the base date and the date to be saved. The default, base date, 
        /// known as the 1900 System, is December 31, 1899.
        /// </summary>
        private static DateTime ToDateTime(double serial, UID compatibility)
        {
            // For UID.B, serials of 61 and above are lowered by one before days are added. So
            // serials 60 and 61 both give 1900-01-01 plus 59 days, which is March 1, 1900.
            if (compatibility == UID.B)
            {
                if (serial >= 61) serial--;
            }
            DateTime baseDate;
            if (!VID.BaseDates.TryGetValue(compatibility, out baseDate)) baseDate = VID.BaseDates[UID.A];
            // Serial 1 maps to the base date itself. With UID.A, serial 1 is 1899-12-31; with
            // UID.C, serial 0 is 1904-01-01.
            return baseDate.AddDays(serial - 1);
        }

        private string FormatBuiltIn(string text, out bool isNegative, out bool alignLeft)
        {
            isNegative = false;
            alignLeft = false;

            // If the text does not parse as a double, the integer parse result is used, and that
            // is 0 when the integer parse fails too.
            double value = double.NaN;
            int integerValue = 0;
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                bool parsed = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integerValue);
                value = Convert.ToDouble(integerValue);
            }

            string result = text;
            // IDs that have a built-in code but no case here (0, 12 and 13) keep the original
            // text.
            switch (Id)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 9:
                case 10:
                case 11:
                case 37:
                case 39:
                case 48:
                    // Number IDs pass the stored code straight to double.ToString, which uses the
                    // current culture.
                    result = value.ToString(Code);
                    break;
                case 38:
                case 40:
                    isNegative = value < 0;
                    result = value.ToString(Code);
                    break;
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 45:
                case 47:
                    // Date and time IDs convert the serial using the compatibility setting read in
                    // I, then format it with the stored code.
                    DateTime date = ToDateTime(value, this.dateCompatibility);
                    result = date.ToString(Code);
                    break;
                case 46:
                    // Start and end come from the same base, so the elapsed time equals value
                    // days. For example, 1.5 gives 36 total hours, 0 minutes and 0 seconds.
                    DateTime start = ToDateTime(0, this.dateCompatibility);
                    DateTime end = ToDateTime(0, this.dateCompatibility);
                    end = end.AddDays(value);
                    TimeSpan elapsed = end.Subtract(start);
                    result = string.Format(WLD.B(30961), (int)elapsed.TotalHours, elapsed.Minutes, elapsed.Seconds);
                    break;
                case 49: alignLeft = true; break;
            }
            return result;
        }

        /// <summary>
        /// Recognises a fixed set of custom codes by exact string match; any other code returns the
        /// text unchanged. Apart from the first branch, formatting uses a separate code rather than
        /// the stored one, and the last four branches also flag negative values.
        /// </summary>
        private string FormatCustom(string text, out bool isNegative)
        {
            double value = double.NaN;
            int integerValue = 0;
            isNegative = false;
            // Parsed the same way as in FormatBuiltIn, so the value is 0 when neither parse
            // succeeds.
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                bool parsed = int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out integerValue);
                value = Convert.ToDouble(integerValue);
            }

            string result = text;
            string formatCode = Code;
            if (formatCode == WLD.B(31002) || formatCode == WLD.B(30589) || formatCode == WLD.B(31009) || formatCode == WLD.B(31020) || formatCode == WLD.B(31033))
            {
                result = value.ToString(Code);
            }
            else if (formatCode == WLD.B(31048) || formatCode == WLD.B(31246) || formatCode == WLD.B(31269))
            {
                result = value.ToString(WLD.B(8680));
            }
            else if (formatCode == WLD.B(31328))
            {
                DateTime date = ToDateTime(value, this.dateCompatibility);
                result = date.ToString(WLD.B(31675));
            }
            else if (formatCode == WLD.B(31345))
            {
                DateTime date = ToDateTime(value, this.dateCompatibility);
                result = date.ToString(WLD.B(8672));
            }
            else if (formatCode == WLD.B(31410))
            {
                DateTime date = ToDateTime(value, this.dateCompatibility);
                result = date.ToString(WLD.B(2410));
            }
            else if (formatCode == WLD.B(31455))
            {
                result = value.ToString(WLD.B(31688));
                isNegative = value < 0;
            }
            else if (formatCode == WLD.B(31508))
            {
                result = value.ToString(WLD.B(31723));
                isNegative = value < 0;
            }
            else if (formatCode == WLD.B(31561))
            {
                result = value.ToString(WLD.B(31758));
                isNegative = value < 0;
            }
            else if (formatCode == WLD.B(31618))
            {
                result = value.ToString(WLD.B(31797));
                isNegative = value < 0;
            }
            return result;
        }
    }
}
