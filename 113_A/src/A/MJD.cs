namespace A
{
    using DocumentFormat.OpenXml.Drawing;
    using System.Diagnostics;
    using TextListStyleType = DocumentFormat.OpenXml.Presentation.TextListStyleType;

    /// <summary>
    /// Represents text style. An object with this type may contain
    /// a default list style, text style for a placeholder type, or
    /// a text style used in a multi-level text list. Each succeeding
    /// level represents a different outline level in the text list.
    /// </summary>
    internal class MJD
    {
        /// <summary>
        /// Paragraph styles for different outline levels.
        /// </summary>
        private readonly UWC[] paragraphStyles = new UWC[9];

        /// <summary>
        /// Graphic section where this text style might be used.
        /// </summary>
        private readonly WSC textSection;

        /// <summary>
        /// Initializes a new instance of the <see cref="MJD"/> class.
        /// </summary>
        /// <param name="textList">
        /// A <see cref="DocumentFormat.OpenXml.Presentation.TextListStyleType"/> that
        /// specifies the list of text styles used.
        /// </param>
        /// <param name="isTextBodySection">
        /// true if this instance is used in a text body section
        /// of a shape, false otherwise.
        /// </param>
        public MJD(TextListStyleType textList, bool isTextBodySection)
        {
            // Without a list element, all nine levels get the default style. textSection is never
            // set on this path and stays null.
            if (null == textList)
            {
                ApplyDefaultStyle();
                return;
            }

            // Array index i holds outline level i + 1, so the nine Level1..Level9 properties fill
            // slots 0 to 8.
            paragraphStyles[0] = new UWC(textList.Level1ParagraphProperties, isTextBodySection);
            paragraphStyles[1] = new UWC(textList.Level2ParagraphProperties, isTextBodySection);
            paragraphStyles[2] = new UWC(textList.Level3ParagraphProperties, isTextBodySection);
            paragraphStyles[3] = new UWC(textList.Level4ParagraphProperties, isTextBodySection);
            paragraphStyles[4] = new UWC(textList.Level5ParagraphProperties, isTextBodySection);
            paragraphStyles[5] = new UWC(textList.Level6ParagraphProperties, isTextBodySection);
            paragraphStyles[6] = new UWC(textList.Level7ParagraphProperties, isTextBodySection);
            paragraphStyles[7] = new UWC(textList.Level8ParagraphProperties, isTextBodySection);
            paragraphStyles[8] = new UWC(textList.Level9ParagraphProperties, isTextBodySection);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MJD"/> class.
        /// </summary>
        /// <param name="styles">
        /// The array of <see cref="UWC"/> that specify the
        /// paragraph styles for all outline levels of a text list.
        /// </param>
        /// <param name="section">
        /// The <see cref="WSC"/> where this text style might be used.
        /// </param>
        private MJD(UWC[] styles, WSC section)
        {
            // styles must contain one non-null entry per level. The array is stored as given, not
            // copied, and every entry is handed this instance through U before use.
            Debug.Assert(null != styles);
            paragraphStyles = styles;
            for (int index = 0; index < paragraphStyles.Length; ++index)
            {
                paragraphStyles[index].SetPres(this);
            }
            textSection = section;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MJD"/> class.
        /// </summary>
        /// <param name="style">
        /// Another <see cref="MJD"/> from which to copy formatting.
        /// This parameter can be null to indicate that the initial
        /// formatting should not be copied from another style.
        /// </param>
        /// <param name="section">
        /// The <see cref="WSC"/> where this text style might be used.
        /// </param>
        private MJD(MJD style, WSC section)
        {
            // textSection is set first because the default-style path returns early.
            textSection = section;

            if (null == style)
            {
                ApplyDefaultStyle();
                return;
            }

            // Each level is taken through the source style's Q() rather than sharing the source
            // array, so this instance owns its own array.
            paragraphStyles[0] = style.paragraphStyles[0].Duplicate();
            paragraphStyles[1] = style.paragraphStyles[1].Duplicate();
            paragraphStyles[2] = style.paragraphStyles[2].Duplicate();
            paragraphStyles[3] = style.paragraphStyles[3].Duplicate();
            paragraphStyles[4] = style.paragraphStyles[4].Duplicate();
            paragraphStyles[5] = style.paragraphStyles[5].Duplicate();
            paragraphStyles[6] = style.paragraphStyles[6].Duplicate();
            paragraphStyles[7] = style.paragraphStyles[7].Duplicate();
            paragraphStyles[8] = style.paragraphStyles[8].Duplicate();
        }

        /// <summary>
        /// Gets the <see cref="WSC"/> where this text style might be used.
        /// </summary>
        public WSC C
        {
            get
            {
                return textSection;
            }
        }

        /// <summary>
        /// Combines this <see cref="MJD"/> with the specified
        /// <see cref="DocumentFormat.OpenXml.Presentation.TextListStyleType"/>.
        /// </summary>
        /// <param name="textList">
        /// A <see cref="DocumentFormat.OpenXml.Presentation.TextListStyleType"/>
        /// that specifies the element to combine with this style.
        /// This parameter can be null to indicate that no combination
        /// should take place.
        /// </param>
        /// <param name="section">
        /// The <see cref="WSC"/> where this text style might be used.
        /// </param>
        /// <returns>
        /// The result of combing these styles.
        /// </returns>
        public MJD D(TextListStyleType textList, WSC section)
        {
            // Even with nothing to combine, a new instance is returned, so callers never get this
            // instance back, and a caller may replace the section.
            if (null == textList)
            {
                return new MJD(this, section);
            }

            // The combined levels go into a new array. This instance's styles are left unchanged,
            // and level i is merged with the matching Level(i+1) properties.
            UWC[] combined = new UWC[9];
            combined[0] = paragraphStyles[0].UpdatedWith(textList.Level1ParagraphProperties);
            combined[1] = paragraphStyles[1].UpdatedWith(textList.Level2ParagraphProperties);
            combined[2] = paragraphStyles[2].UpdatedWith(textList.Level3ParagraphProperties);
            combined[3] = paragraphStyles[3].UpdatedWith(textList.Level4ParagraphProperties);
            combined[4] = paragraphStyles[4].UpdatedWith(textList.Level5ParagraphProperties);
            combined[5] = paragraphStyles[5].UpdatedWith(textList.Level6ParagraphProperties);
            combined[6] = paragraphStyles[6].UpdatedWith(textList.Level7ParagraphProperties);
            combined[7] = paragraphStyles[7].UpdatedWith(textList.Level8ParagraphProperties);
            combined[8] = paragraphStyles[8].UpdatedWith(textList.Level9ParagraphProperties);

            return new MJD(combined, section);
        }

        /// <summary>
        /// Combines this <see cref="MJD"/> with the specified
        /// <see cref="DocumentFormat.OpenXml.Drawing.ListStyle"/>.
        /// </summary>
        /// <param name="listStyle">
        /// A <see cref="DocumentFormat.OpenXml.Drawing.ListStyle"/>
        /// that specifies the element to combine with this style.
        /// This parameter can be null to indicate that no combination
        /// should take place.
        /// </param>
        /// <returns>
        /// The result of combing these styles.
        /// </returns>
        public MJD D(ListStyle listStyle)
        {
            if (null == listStyle)
            {
                return new MJD(this, textSection);
            }

            // This overload keeps the current section, unlike the TextListStyleType overload,
            // which takes a new one.
            UWC[] combined = new UWC[9];
            combined[0] = paragraphStyles[0].UpdatedWith(listStyle.Level1ParagraphProperties);
            combined[1] = paragraphStyles[1].UpdatedWith(listStyle.Level2ParagraphProperties);
            combined[2] = paragraphStyles[2].UpdatedWith(listStyle.Level3ParagraphProperties);
            combined[3] = paragraphStyles[3].UpdatedWith(listStyle.Level4ParagraphProperties);
            combined[4] = paragraphStyles[4].UpdatedWith(listStyle.Level5ParagraphProperties);
            combined[5] = paragraphStyles[5].UpdatedWith(listStyle.Level6ParagraphProperties);
            combined[6] = paragraphStyles[6].UpdatedWith(listStyle.Level7ParagraphProperties);
            combined[7] = paragraphStyles[7].UpdatedWith(listStyle.Level8ParagraphProperties);
            combined[8] = paragraphStyles[8].UpdatedWith(listStyle.Level9ParagraphProperties);

            return new MJD(combined, textSection);
        }

        /// <summary>
        /// Combines this <see cref="MJD"/> with the specified
        /// <see cref="DocumentFormat.OpenXml.Drawing.FontReference"/>.
        /// </summary>
        /// <param name="fontReference">
        /// A <see cref="DocumentFormat.OpenXml.Drawing.FontReference"/>
        /// that specifies the element to combine with this style.
        /// This parameter can be null to indicate that no combination
        /// should take place.
        /// </param>
        /// <returns>
        /// The result of combing these styles.
        /// </returns>
        public MJD D(FontReference fontReference)
        {
            if (null == fontReference)
            {
                return new MJD(this, textSection);
            }

            // A font reference has no per-level parts, so the same element is merged into every
            // outline level.
            UWC[] combined = new UWC[paragraphStyles.Length];
            for (int styleIndex = 0; styleIndex < combined.Length; ++styleIndex)
            {
                combined[styleIndex] = paragraphStyles[styleIndex].UpdatedWith(fontReference);
            }

            return new MJD(combined, textSection);
        }

        /// <summary>
        /// Combines this <see cref="MJD"/> with the specified
        /// <see cref="DocumentFormat.OpenXml.Drawing.TableCellTextStyle"/>.
        /// </summary>
        /// <param name="textStyle">
        /// A <see cref="DocumentFormat.OpenXml.Drawing.TableCellTextStyle"/>
        /// that specifies the element to combine with this style.
        /// This parameter can be null to indicate that no combination
        /// should take place.
        /// </param>
        /// <returns>
        /// The result of combing these styles.
        /// </returns>
        public MJD D(TableCellTextStyle textStyle)
        {
            if (null == textStyle)
            {
                return new MJD(this, textSection);
            }

            // The table cell text style applies equally to all outline levels.
            UWC[] combined = new UWC[paragraphStyles.Length];
            for (int styleIndex = 0; styleIndex < combined.Length; ++styleIndex)
            {
                combined[styleIndex] = paragraphStyles[styleIndex].UpdatedWith(textStyle);
            }

            return new MJD(combined, textSection);
        }

        /// <summary>
        /// Gets the paragraph style for the specified outline level.
        /// </summary>
        /// <param name="level">
        /// Integer zero-based index that specifies the outline
        /// level of interest.
        /// </param>
        /// <returns>
        /// A <see cref="UWC"/> that specifies the style of the
        /// paragraphs at the specified level. If <paramref name="level"/> is invalid,
        /// the style for the highest level (nine) is returned.
        /// </returns>
        public UWC E(int level)
        {
            // An out-of-range level is clamped to the last slot instead of throwing. Example: -1
            // or 12 both return index 8, the ninth level.
            if ((level < 0) || (level >= paragraphStyles.Length))
            {
                level = (paragraphStyles.Length - 1);
            }

            return paragraphStyles[level];
        }

        /// <summary>
        /// Applies the default ImageGear text style.
        /// </summary>
        private void ApplyDefaultStyle()
        {
            // Every level gets its own new default UWC tied to this instance, so no two levels
            // share a style object.
            for (int index = 0; index < paragraphStyles.Length; ++index)
            {
                paragraphStyles[index] = new UWC(this);
            }
        }
    }

}
