/*
 * Works out the effective formatting of a spreadsheet cell from an Open XML stylesheet. Given the
 * cell's CellFormat, it picks a style format from CellStyleFormats by FormatId (default 0) and
 * finds the named CellStyle with the same FormatId. For alignment, border, fill, font and number
 * format, it takes the cell's own value when its Apply flag is set, and otherwise the style
 * format's value. Border, fill and font IDs are positions in the stylesheet's lists, while nonzero
 * number format IDs are matched against custom NumberingFormats entries. Everything is collected
 * into a CellFormatting instance, whose properties only store values.
 */
using System;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace A
{
    /// <summary>
    /// Result holder filled by GetFormatting; any part that could not be resolved stays null, or
    /// false and 0 for the value types.
    /// </summary>
    internal class CellFormatting
    {
        private DocumentFormat.OpenXml.Spreadsheet.CellStyle cellStyle;
        /// <summary>
        /// The CellStyleFormats entry the cell's format inherits from, as opposed to the cell's own
        /// CellFormat held below.
        /// </summary>
        private DocumentFormat.OpenXml.Spreadsheet.CellFormat cellStyleFormat;
        private DocumentFormat.OpenXml.Spreadsheet.CellFormat cellFormat;
        private DocumentFormat.OpenXml.Spreadsheet.Border border;
        private DocumentFormat.OpenXml.Spreadsheet.Fill fill;
        private DocumentFormat.OpenXml.Spreadsheet.Alignment alignment;
        private DocumentFormat.OpenXml.Spreadsheet.Font font;
        private DocumentFormat.OpenXml.Spreadsheet.NumberingFormat numberingFormat;
        /// <summary>
        /// Set only when a nonzero number format ID has no matching custom NumberingFormat entry,
        /// so callers can still tell which format was requested.
        /// </summary>
        private UInt32 numberingFormatIndex;

        private bool isHidden;
        private bool isLocked;

        /// <summary>
        /// The bool fields keep their default of false here, so IsLocked only becomes true once
        /// GetFormatting sets it.
        /// </summary>
        internal CellFormatting()
        {
            Alignment = null;
            Border = null;
            CellFormat = null;
            CellStyle = null;
            CellStyleFormat = null;
            Fill = null;
            Font = null;
            NumberingFormat = null;
            NumberingFormatIndex = 0;
        }


        internal CellStyle CellStyle
        {
            get { return cellStyle; }
            set { cellStyle = value; }
        }


        internal CellFormat CellStyleFormat
        {
            get { return cellStyleFormat; }
            set { cellStyleFormat = value; }
        }


        internal CellFormat CellFormat
        {
            get { return cellFormat; }
            set { cellFormat = value; }
        }

        internal Border Border
        {
            get { return border; }
            set { border = value; }
        }

        internal Fill Fill
        {
            get { return fill; }
            set { fill = value; }
        }

        internal Alignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }

        internal Font Font
        {
            get { return font; }
            set { font = value; }
        }

        internal NumberingFormat NumberingFormat
        {
            get { return numberingFormat; }
            set { numberingFormat = value; }
        }

        internal UInt32 NumberingFormatIndex
        {
            get { return numberingFormatIndex; }
            set { numberingFormatIndex = value; }
        }

        internal bool IsHidden
        {
            get { return isHidden; }
            set { isHidden = value; }
        }

        internal bool IsLocked
        {
            get { return isLocked; }
            set { isLocked = value; }
        }

        #region Methods

        /// <summary>
        /// This method returns the formatting of a given cell.
        /// </summary>
        /// <param name="styleSheet">The stylesheet of the cell , may be NULL</param>
        /// <param name="cellFormat">The fully expanded cell format</param>

        public static CellFormatting GetFormatting(Stylesheet styleSheet, CellFormat cellFormat)
        {
            // Either input missing gives null rather than a partially filled result.
            if (styleSheet == null || cellFormat == null)
            {
                return (null);
            }
            CellFormatting formatting = new CellFormatting();
            formatting.CellFormat = cellFormat;
            // Example: a FormatId of 2 selects the third child of CellStyleFormats; with no
            // FormatId the first child is used.
            UInt32 styleFormatIndex = 0; // first cellStyleFormat
            if (cellFormat.FormatId != null && cellFormat.FormatId.HasValue)
            {
                styleFormatIndex = cellFormat.FormatId.Value;
            }

            CellFormat styleFormat = null;
            
            if (styleSheet.CellStyleFormats != null)
            {
                // ElementAt indexes the child elements by position after a cast to int, and throws
                // ArgumentOutOfRangeException when the index is not below the child count.
                var XmlFormat = styleSheet.CellStyleFormats.ElementAt((int) styleFormatIndex);
                styleFormat = XmlFormat as CellFormat;

                if (cellFormat != null)
                {
                    formatting.CellStyleFormat = styleFormat;
                }
                else
                {
                    return null;
                }

            }
            OpenXmlElement element;

            // Takes the first named cell style whose FormatId matches the style format index. When
            // CellStyles is absent no cell style is resolved.
            foreach (var child in styleSheet.CellStyles?.Elements() ?? Enumerable.Empty<OpenXmlElement>())
            {
                element = child;
                CellStyle style = element as CellStyle;
                if (style != null)
                {
                    if (style.FormatId != null && style.FormatId.HasValue)
                    {
                        if (style.FormatId.Value == styleFormatIndex)
                        {
                            formatting.CellStyle = style;
                            break;
                        }
                    }
                }
            }
            Alignment cellAlignment = null;

            // The cell's alignment is used only when the flag is true and an Alignment element is
            // actually present; otherwise the style format's Alignment is used, which may itself
            // be null.
            if (cellFormat.ApplyAlignment != null && cellFormat.ApplyAlignment.Value && cellFormat.Alignment != null)
            {
                cellAlignment = cellFormat.Alignment;
            }
            else if (styleFormat != null)
            {
                cellAlignment = styleFormat.Alignment;
            }

            if (cellAlignment != null)
            {
                formatting.Alignment = cellAlignment;
            }


            // The index starts at 0, so when ApplyBorder is true but BorderId is absent, border 0
            // is used and the style format's BorderId is ignored. Example: with ApplyBorder false
            // and a style BorderId of 3, the fourth Border is taken.
            uint borderIndex = 0;
            Border cellBorder = null;

            if (cellFormat.ApplyBorder != null && cellFormat.ApplyBorder.Value)
            {
                if (cellFormat.BorderId != null && cellFormat.BorderId.HasValue)
                {
                    borderIndex = cellFormat.BorderId.Value;
                }
            }
            else
            {
                if (styleFormat != null && styleFormat.BorderId != null)
                {
                    if (styleFormat.BorderId.HasValue)
                    {
                        borderIndex = styleFormat.BorderId.Value;
                    }
                }
            }

            // Borders are found by position, not by any ID attribute.
            cellBorder = styleSheet.Borders.ElementAt((int)borderIndex) as Border;
            
            if (cellBorder != null)
            {
                formatting.Border = cellBorder;
            }

            // Same precedence as borders: the cell's FillId only when ApplyFill is true, otherwise
            // the style format's FillId, and 0 if neither is available.
            uint fillIndex = 0;

            Fill cellFill = null;
            
            if (cellFormat.ApplyFill != null && cellFormat.ApplyFill.Value)
            {
                if (cellFormat.FillId != null && cellFormat.FillId.HasValue)
                {
                    fillIndex = cellFormat.FillId.Value;
                }
            }
            else if (styleFormat != null)
            {
                if (styleFormat.FillId != null && styleFormat.FillId.HasValue)
                {
                    fillIndex = styleFormat.FillId.Value;
                }
            }
            

            // Fills are looked up by position, the same way as borders.
            cellFill = styleSheet.Fills.ElementAt((int)fillIndex) as Fill;
            
            if (cellFill != null)
            {
                formatting.Fill = cellFill;
            }
         
            // Same precedence again: ApplyFont selects the cell's FontId, otherwise the style
            // format's FontId is used, with 0 as the fallback.
            UInt32 fontIndex = 0;
            
            if (cellFormat.ApplyFont != null && cellFormat.ApplyFont.Value)
            {
                if (cellFormat.FontId != null)
                {
                    if (cellFormat.FontId.HasValue)
                    {
                        fontIndex = cellFormat.FontId.Value;
                    }
                }
            }
            else if (styleFormat != null)
            {
                if (styleFormat.FontId != null)
                {
                    if (styleFormat.FontId.HasValue)
                    {
                        fontIndex = styleFormat.FontId.Value;
                    }
                }
            }


            Font cellFont = styleSheet.Fonts.ElementAt((int)fontIndex) as Font;
            
            if (cellFont != null)
            {
                formatting.Font = cellFont;
            }
    
            // An index of 0 skips the lookup below entirely, leaving NumberingFormat null and
            // NumberingFormatIndex 0.
            UInt32 numberFormatIndex = 0;
    
            NumberingFormat cellNumberingFormat = null;
            
            if (cellFormat.ApplyNumberFormat != null && cellFormat.ApplyNumberFormat.Value)
            {
                if (cellFormat.NumberFormatId != null && cellFormat.NumberFormatId.HasValue)
                {
                    numberFormatIndex = cellFormat.NumberFormatId.Value;
                }
            }
            else if (styleFormat != null)
            {
                if (styleFormat.NumberFormatId != null && styleFormat.NumberFormatId.HasValue)
                {
                    numberFormatIndex = styleFormat.NumberFormatId.Value;
                }
            }
            

            // Unlike borders, fills and fonts, number formats are matched on their NumberFormatId
            // attribute. Example: ID 164 with a custom entry of ID 164 sets NumberingFormat. ID 14
            // with no such entry leaves NumberingFormat null and records 14 in
            // NumberingFormatIndex.
            if (numberFormatIndex > 0)
            {
                if (styleSheet.NumberingFormats != null)
                {
                    NumberingFormat format;
                    foreach (var child in styleSheet.NumberingFormats.Elements())
                    {
                        format = (NumberingFormat) (child);
                        if (format.NumberFormatId != null && format.NumberFormatId.HasValue)
                        {
                            if (format.NumberFormatId.Value == numberFormatIndex)
                            {
                                cellNumberingFormat = format;
                                break;
                            }
                        }
                    }
                }
                if (cellNumberingFormat != null)
                {
                    formatting.NumberingFormat = cellNumberingFormat;
                }
                else
                {
                    formatting.NumberingFormat = null;
                    formatting.NumberingFormatIndex = numberFormatIndex;
                }
            }

            //By default a cell is locked and not hidden..
            formatting.IsLocked = true;
            if (cellFormat.ApplyProtection != null)
            {
                // When ApplyProtection is true the cell starts as locked and not hidden, and
                // explicit Protection values then override those defaults. If ApplyProtection is
                // absent or false, the cell stays locked and not hidden.
                if (cellFormat.ApplyProtection.Value)
                {
                    formatting.IsLocked = true;
                    formatting.IsHidden = false;

                    if (cellFormat.Protection != null)
                    {
                        if (cellFormat.Protection.Hidden != null)
                        {
                            if (cellFormat.Protection.Hidden.HasValue)
                            {
                                formatting.IsHidden = cellFormat.Protection.Hidden.Value;
                            }
                        }

                        if (cellFormat.Protection.Locked != null)
                        {
                            if (cellFormat.Protection.Locked.HasValue)
                            {
                                formatting.IsLocked = cellFormat.Protection.Locked.Value;
                            }
                        }
                    }
                }
            }

            // Every property not resolved above keeps its constructor value.
            return (formatting);
        }

        #endregion Methods
    }
}
