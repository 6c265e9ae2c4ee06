/*
 * Resolves the formatting a spreadsheet cell actually shows by reading its cell format record
 * together with the stylesheet, and stores the result in an FDD. CreateCellPropertiesFrom finds
 * the style format that the cell format points to by FormatId, then the named CellStyle whose
 * FormatId matches. Alignment, border, fill, font and number format come from the cell format only
 * when its matching Apply flag is true; otherwise they come from the style format. Borders, fills
 * and fonts are looked up by position in the stylesheet lists, while number formats are matched by
 * id. The properties are plain fields with no checks, so callers can overwrite any of them
 * afterwards.
 */
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;

namespace A
{
    /// <summary>
    /// Represents all of the cell properties attached to this cell.
    /// </summary>
    internal class FDD
    {
        /// <summary>
		/// Backing field for CellStyle.
		/// </summary>
		private CellStyle cellStyle;
        /// <summary>
		/// Backing field for CellStyleFormat.
		/// </summary>
		private CellFormat cellStyleFormat;
        /// <summary>
		/// Backing field for CellFormat.
		/// </summary>
		private CellFormat cellFormat;
        /// <summary>
		/// Backing field for Border.
		/// </summary>
		private Border border;
        /// <summary>
		/// Backing field for Fill.
		/// </summary>
		private Fill fill;
        /// <summary>
		/// Backing field for Alignment.
		/// </summary>
		private Alignment alignment;
        /// <summary>
		/// Backing field for Font.
		/// </summary>
		private Font font;
        /// <summary>
		/// Backing field for NumberingFormat.
		/// </summary>
		private NumberingFormat numberingFormat;
        /// <summary>
		/// Backing field for NumberingFormatIndex.
		/// </summary>
		private uint numberingFormatIndex;
        /// <summary>
		/// Backing field for IsHidden.
		/// </summary>
		private bool isHidden;
        /// <summary>
		/// Backing field for IsLocked.
		/// </summary>
		private bool isLocked;

        /// <summary>
        /// Initialize a new instance of the CellProperties
        /// </summary>
        internal FDD()
        {
            // Every reference starts as null, so a null property means that no value was found
            // while resolving. IsHidden and IsLocked are not set here and keep the bool default of
            // false.
            Alignment = null;
            Border = null;
            CellFormat = null;
            CellStyle = null;
            CellStyleFormat = null;
            Fill = null;
            Font = null;
            NumberingFormat = null;
            // Zero here means no number format id was stored. CreateCellPropertiesFrom sets this
            // only when an id is nonzero and has no custom NumberingFormat entry.
            NumberingFormatIndex = 0u;
        }

        #region Public Properties
        /// <summary>
		/// Gets/sets the Cell Style.
		/// </summary>
		internal CellStyle CellStyle
        {
            get
            {
                return cellStyle;
            }
            set
            {
                cellStyle = value;
            }
		}

		/// <summary>
		/// Gets/sets the Cell Style Format.
		/// </summary>
		internal CellFormat CellStyleFormat
        {
            get
            {
                return cellStyleFormat;
            }
            set
            {
                cellStyleFormat = value;
            }
		}

		/// <summary>
		/// Gets/sets the Cell Format.
		/// </summary>
		internal CellFormat CellFormat
        {
            get
            {
                return cellFormat;
            }
            set
            {
                cellFormat = value;
            }
		}

		/// <summary>
		/// Gets/sets the Border.
		/// </summary>
		internal Border Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
		}

		/// <summary>
		/// Gets/sets the Fill.
		/// </summary>
		internal Fill Fill
        {
            get
            {
                return fill;
            }
            set
            {
                fill = value;
            }
		}

		/// <summary>
		/// Gets/sets the Alignment.
		/// </summary>
		internal Alignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
		}

		/// <summary>
		/// Gets/sets the Font.
		/// </summary>
		internal Font Font
        {
            get
            {
                return font;
            }
            set
            {
                font = value;
            }
		}

		/// <summary>
		/// Gets/sets the NumberingFormat.
		/// </summary>
		internal NumberingFormat NumberingFormat
        {
            get
            {
                return numberingFormat;
            }
            set
            {
                numberingFormat = value;
            }
		}

		/// <summary>
		/// Gets/sets the NumberingFormatIndex.
		/// </summary>
		internal uint NumberingFormatIndex
        {
            get
            {
                return numberingFormatIndex;
            }
            set
            {
                numberingFormatIndex = value;
            }
		}

		/// <summary>
		/// Gets/sets the IsHidden.
		/// </summary>
		internal bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
		}

		/// <summary>
		/// Gets/sets the IsLocked.
		/// </summary>
		internal bool IsLocked
        {
            get
            {
                return isLocked;
            }
            set
            {
                isLocked = value;
            }
        }
        #endregion //Public Properties

        #region Static Methods
        /// <summary>
        /// Filter the Style (cell formatting from styles.xml type cells.
        /// </summary>
        /// <param name="stylesheet"></param>
        /// <param name="cellFormat"></param>
        /// <returns></returns>
        public static FDD CreateCellPropertiesFrom(Stylesheet stylesheet, CellFormat cellFormat)
        {
            // A missing stylesheet or cell format gives null instead of an empty FDD, so callers
            // must check the result.
            if (stylesheet == null || cellFormat == null)
                return null;

            FDD cp = new FDD();
            cp.CellFormat = cellFormat;
            // FormatId defaults to 0 when it is absent or has no value. In that case the first
            // entry of CellStyleFormats is used as the style format.
            uint formatId = 0;
            if(cellFormat.FormatId != null)
            {
                if (cellFormat.FormatId.HasValue)
                    formatId = cellFormat.FormatId.Value;
            }

            CellFormat cfStyle = null;
            if(stylesheet.CellStyleFormats != null)
            {
                // ElementAt counts all child elements by position and throws if the index is past
                // the end. A FormatId above int.MaxValue turns negative in the cast and also
                // throws.
                var item = stylesheet.CellStyleFormats.ElementAt<OpenXmlElement>((int)formatId);
                // cfStyle stays null when the element at that position is not a CellFormat. Every
                // later step then falls back to index 0 rather than to the style's values.
                cfStyle = item as CellFormat;
                if(cellFormat != null)
                {
                    cp.CellStyleFormat = cfStyle;
                }
                else
                {
                    return null;
                }
            }

            //CellStyle 
            if (stylesheet.CellStyles != null)
            {
                // Stops at the first CellStyle whose FormatId equals formatId. Later duplicates
                // are ignored, and CellStyle stays null when no style matches.
                foreach (OpenXmlElement element in stylesheet.CellStyles.Elements())
                {
                    var style = element as CellStyle;
                    if (style != null && style.FormatId != null)
                    {
                        if (style.FormatId.HasValue)
                        {
                            if (style.FormatId.Value == formatId)
                            {
                                cp.CellStyle = style;
                                break;
                            }
                        }
                    }
                }
            }

            //Alignment (check direct formatting first)
            Alignment computedAlignment = null;
            // Direct alignment is used only when ApplyAlignment is explicitly true and an
            // Alignment child exists. If ApplyAlignment is absent or false, the style format's
            // Alignment is used even when the cell format has its own.
            if (cellFormat.ApplyAlignment != null && cellFormat.ApplyAlignment.Value && cellFormat.Alignment != null)
            {
                computedAlignment = cellFormat.Alignment;
            }
            else if (cfStyle != null)
            {
                computedAlignment = cfStyle.Alignment;
            }

            if (computedAlignment != null)
                cp.Alignment = computedAlignment;

            //Border
            uint BorderID = 0;
            Border border = null;

            // If ApplyBorder is true but BorderId is missing, BorderID stays 0 and the style
            // format is not consulted. For example, ApplyBorder true with BorderId 3 selects
            // Borders[3]. With no ApplyBorder and a style BorderId of 2, the result is Borders[2].
            if (cellFormat.ApplyBorder != null && cellFormat.ApplyBorder.Value)
            {
                if (cellFormat.BorderId != null && cellFormat.BorderId.HasValue)
                {
                    BorderID = cellFormat.BorderId.Value;
                }
            }
            else if(cfStyle != null )
            {
                if (cfStyle.BorderId != null )
                {
                    if (cfStyle.BorderId.HasValue)
                    {
                        BorderID = cfStyle.BorderId.Value;
                    }
                }
            }
            // The border is looked up by position, like the style format. A non-Border element at
            // that position yields null and leaves Border unset.
            border = stylesheet.Borders.ElementAt<OpenXmlElement>((int)BorderID) as Border;
            
            if (border != null)
                cp.Border = border;

            //Fill
            uint FillID = 0;
            Fill fill = null;
            // This follows the same rule as borders: an explicit ApplyFill takes the cell's
            // FillId, otherwise the style format's FillId is used, and 0 is the fallback.
            if (cellFormat.ApplyFill != null && cellFormat.ApplyFill.Value)
            {
                if (cellFormat.FillId != null)
                {
                    if (cellFormat.FillId.HasValue)
                    {
                        FillID = cellFormat.FillId.Value;
                    }
                }
            }
            else if (cfStyle != null)
            {
                if (cfStyle.FillId != null)
                {
                    if (cfStyle.FillId.HasValue)
                    {
                        FillID = cfStyle.FillId.Value;
                    }
                }
            }

            // Fills[FillID] is read by position. A missing or non-Fill entry leaves Fill null.
            fill = stylesheet.Fills.ElementAt<OpenXmlElement>((int)FillID) as Fill;
            if (fill != null)
                cp.Fill = fill;

            //Font
            uint FontID = 0;
            Font font = null;
            // This follows the same rule for fonts. ApplyFont true with no FontId still resolves
            // to Fonts[0], not to the style's font.
            if (cellFormat.ApplyFont != null && cellFormat.ApplyFont.Value)
            {
                if (cellFormat.FontId != null && cellFormat.FontId.HasValue)
                {
                    FontID = cellFormat.FontId.Value;
                }
            }
            else if( cfStyle != null)
            {
                if (cfStyle.FontId != null)
                {
                    if (cfStyle.FontId.HasValue)
                    {
                        FontID = cfStyle.FontId.Value;
                    }
                }
            }

                        // The font is read by position from Fonts, the same way as borders and
                        // fills.
                        font = stylesheet.Fonts.ElementAt<OpenXmlElement>((int)FontID) as Font;
            if (font != null)
                cp.Font = font;
            
            //Number Format 
            uint NumFormatID = 0;
            NumberingFormat nf = null;
            // The number format id is chosen by the same Apply-then-style rule. The id itself is
            // resolved below by matching values, not by position.
            if(cellFormat.ApplyNumberFormat != null && cellFormat.ApplyNumberFormat.Value)
            {
                if(cellFormat.NumberFormatId != null && cellFormat.NumberFormatId.HasValue)
                {
                    NumFormatID = cellFormat.NumberFormatId.Value;
                }
            }
            else if( cfStyle != null && cfStyle.NumberFormatId != null )
            {
                if(cfStyle.NumberFormatId .HasValue)
                {
                    NumFormatID = cfStyle.NumberFormatId.Value;
                }
            }

            // An id of 0 skips the lookup entirely. NumberingFormat then stays null and
            // NumberingFormatIndex stays 0.
            if (NumFormatID > 0)
            {
                if (stylesheet.NumberingFormats != null )
                {
                    foreach(var item in stylesheet.NumberingFormats.Elements())
                    {
                        // The cast is direct rather than 'as', so a child of any other type raises
                        // InvalidCastException during the scan.
                        var nfItem = (NumberingFormat)item;
                        if(nfItem.NumberFormatId != null)
                        {
                            if(nfItem.NumberFormatId.HasValue)
                            {
                                if (nfItem.NumberFormatId.Value == NumFormatID)
                                {
                                    nf = nfItem;
                                    break;
                                }
                            }
                        }
                    }
                }

                // A custom entry found by id is stored whole, and NumberingFormatIndex keeps its
                // earlier value of 0.
                if (nf != null)
                {
                    cp.NumberingFormat = nf;
                }
                else
                {
                    // When no entry has this id, only the number is kept. For example, id 14 with
                    // no matching entry gives NumberingFormat null and NumberingFormatIndex 14,
                    // which callers must resolve themselves.
                    cp.NumberingFormat = null;
                    cp.NumberingFormatIndex = NumFormatID;
                }
            }
            
            //Lock & Hide
            cp.IsLocked = true;
            // Cells start locked and not hidden. Protection is read only from the direct cell
            // format when ApplyProtection is true, and the style format's protection is never
            // used. For example, Protection Locked false with Hidden absent gives IsLocked false
            // and IsHidden false.
            if(cellFormat.ApplyProtection != null && cellFormat.ApplyProtection.Value)
            {
                cp.IsLocked = true;
                cp.IsHidden = false;
                if(cellFormat.Protection != null)
                {
                    if(cellFormat.Protection.Hidden != null)
                    {
                        if(cellFormat.Protection.Hidden.HasValue)
                        {
                            cp.IsHidden = cellFormat.Protection.Hidden.Value;
                        }
                    }

                    if(cellFormat.Protection.Locked != null && cellFormat.Protection.Locked.HasValue)
                    {
                        cp.IsLocked = cellFormat.Protection.Locked.Value;
                    }
                }
            }

            // Parts that could not be resolved stay null on the returned FDD rather than causing a
            // null result.
            return cp;
        }
        #endregion //Static Methods
    }
}
