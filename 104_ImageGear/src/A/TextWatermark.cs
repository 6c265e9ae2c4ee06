using System;

namespace A {
    /// <summary>
    /// Manage text watermark.
    /// </summary>
    internal class TextWatermark {
        #region Fields

        /// <summary>
        /// Page to apply the watermark to.
        /// </summary>
        private ImageGear.Recognition.ImGearRecPage page;

        /// <summary>
        /// Enable or disable watermark.
        /// </summary>
        private bool enabled = true;

        /// <summary>
        /// Columns to write.
        /// </summary>
        private string[] columns;

        /// <summary>
        /// Rows to write.
        /// </summary>
        private string[] rows;

        /// <summary>
        /// Minimum number of pixels between the current row or column and the next row or column.
        /// </summary>
        private int minSpacing = 5;

        /// <summary>
        /// Maxium number of pixels between the current row or column and the next row or column.
        /// </summary>
        private int maxSpacing = 10;

        /// <summary>
        /// Justification of the watermark text.
        /// </summary>
        private ImageGear.Recognition.TextWatermarkJustification justification = ImageGear.Recognition.TextWatermarkJustification.Center;
        #endregion


        #region Setters/Getters

        /// <summary>
        /// Gets or sets the text array to write in vertical.
        /// </summary>
        internal string[] Columns {
            get {
                return columns;
            }
            set {
                columns = value;
            }
        }

        /// <summary>
        ///  Gets or sets the text array to write in horizontal.
        /// </summary>
        internal string[] Rows {
            get {
                return rows;
            }
            set {
                rows = value;
            }
        }

        /// <summary>
        /// Gets or sets the minimum number of pixels between the current row or column and the next row or column.
        /// </summary>
        internal int MinSpacing {
            get {
                return minSpacing;
            }
            set {
                minSpacing = value;
            }
        }

        /// <summary>
        ///  Gets or sets the maxium number of pixels between the current row or column and the next row or column.
        /// </summary>
        internal int MaxSpacing {
            get {
                return maxSpacing;
            }
            set {
                maxSpacing = value;
            }
        }

        /// <summary>
        /// Gets or sets the text justification (TextWatermarkJustification.Auto = center, left or right)
        /// </summary>
        internal ImageGear.Recognition.TextWatermarkJustification Justification {
            get {
                return justification;
            }
            set {
                justification = value;
            }
        }
        #endregion

        /// <summary>
        /// The column and row texts start with fixed defaults and can be replaced through the
        /// properties. With enabled false, Apply does nothing and reports success.
        /// </summary>
        internal TextWatermark(ImageGear.Recognition.ImGearRecPage page, bool enabled) {
            this.page = page;
            this.enabled = enabled;
            columns = new string[] { ABF.B(4969), ABF.B(5012) };
            rows = new string[] { ABF.B(5049), ABF.B(5074) };
        }

        /// <summary>
        /// Returns true when disabled. Otherwise it returns the watermark result, which is false
        /// for a page without letters or after any exception.
        /// </summary>
        internal bool Apply() {
            bool result = true;
            if (enabled) {
                result = ApplyWatermark();
                if (!result) {
                    return result;
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the page letters and splits them into stretches at letters whose makeup has bit 0
        /// set. Stretches are skipped until the count reaches nextStretch, and a padded column or
        /// row text is then written over the start of the stretch. The letters go back to the page
        /// only if the whole pass succeeds.
        /// </summary>
        private bool ApplyWatermark() {
            bool result = true;

            try {
                ImageGear.Recognition.ImGearRecLetter[] letters = this.page.GetLetters();
                if (letters == null || letters.Length == 0)
                    return false; // Nothing to do

                CharacterStretch stretch;
                stretch = new CharacterStretch();
                Random random = new Random();

                int written = 0;
                int nextStretch = 0;
                for (int index = 0; index < letters.Length; index++) {
                    ImageGear.Recognition.ImGearRecLetter letter = letters[index];
                    // A letter with makeup bit 0 set ends the current stretch. That letter's own
                    // index becomes End, so it is not counted in Length and is never overwritten.
                    if (((ushort)(letter.Makeup) & (1)) == 1) {
                        stretch.End = index;
                        bool write = false;
                        string text = ABF.B(740);
                        ImageGear.Recognition.TextWatermarkJustification textJustification = Justification;
                        if (stretch.Count >= nextStretch) {
                            write = true;
                            // Auto picks the justification from the written count, modulo the
                            // number of enum values minus one. This assumes Auto is the last enum
                            // value and the others start at 0; if the enum is reordered, Auto
                            // could choose itself or an undefined value.
                            if (ImageGear.Recognition.TextWatermarkJustification.Auto == textJustification)
                                textJustification = (ImageGear.Recognition.TextWatermarkJustification)(written % (Enum.GetValues(typeof(ImageGear.Recognition.TextWatermarkJustification)).Length - 1));

                            string columnText = PadText(Columns[written % Columns.Length], textJustification);
                            string rowText = PadText(Rows[written % Rows.Length], textJustification);

                            // The column text is preferred and the row text is the fallback; a
                            // stretch shorter than both is skipped without advancing nextStretch,
                            // so the next stretch is tried at once.
                            if (stretch.Length >= columnText.Length)
                                text = columnText;
                            else if (stretch.Length >= rowText.Length)
                                text = rowText;
                            else
                                write = false;

                        }

                        if (write && !string.IsNullOrEmpty(text)) {
                            // The offset keeps the text inside the stretch because its length was
                            // checked above. For example, with Center justification, a stretch of
                            // 10 and text of 6 give 5 - 3 = 2, so letters Start+2 to Start+7 are
                            // used.
                            int offset = GetOffset(text, stretch.Length, textJustification);
                            ushort height = 0;
                            int letterIndex = 0;
                            for (int charIndex = 0; charIndex < text.Length; charIndex++) {
                                letterIndex = stretch.Start + offset + charIndex;
                                // Every replaced letter takes the capital height of the first one,
                                // so the watermark reads as a single height.
                                if (height == 0)
                                    height = letters[letterIndex].CapitalLetterHeight;

                                letters[letterIndex].Code = text[charIndex];
                                letters[letterIndex].CapitalLetterHeight = height;
                            }

                            // Random.Next excludes its upper bound, so the gap is MinSpacing to
                            // MaxSpacing minus 1 stretches: 5 to 9 with the defaults. MaxSpacing
                            // must not be less than MinSpacing, or Next throws and the whole pass
                            // returns false.
                            nextStretch = random.Next(MinSpacing, MaxSpacing) + stretch.Count;
                            written++;
                        }

                        // Count goes up for every stretch, written or not, so the spacing is
                        // measured in stretches seen.
                        stretch.Count = stretch.Count + 1;
                        stretch.Start = index + 1;
                        stretch.End = 0;
                    }
                }

                this.page.SetLetters(letters);
            } catch (Exception) {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Adds one space on the side or sides facing away from the justification: Center turns
        /// "AB" into " AB ", so two extra letters are needed. Auto and unknown values get no
        /// padding. Null or empty text gives the same text as the no-write default.
        /// </summary>
        private string PadText(string text, ImageGear.Recognition.TextWatermarkJustification textJustification) {
            if (string.IsNullOrEmpty(text))
                return ABF.B(740);

            string padded = text;
            switch (textJustification) {
            case ImageGear.Recognition.TextWatermarkJustification.Left:
                padded = padded.PadRight(padded.Length + 1);
                break;
            case ImageGear.Recognition.TextWatermarkJustification.Center:
                padded = padded.PadLeft(padded.Length + 1);
                padded = padded.PadRight(padded.Length + 1);
                break;
            case ImageGear.Recognition.TextWatermarkJustification.Right:
                padded = padded.PadLeft(padded.Length + 1);
                break;
            }

            return padded;
        }

        /// <summary>
        /// Offsets are counted from the stretch start. Auto or unknown values give 0, the same as
        /// Left. For Right, a stretch of 10 and text of 4 give 6.
        /// </summary>
        private int GetOffset(string text, int length, ImageGear.Recognition.TextWatermarkJustification textJustification) {
            int offset = 0;

            switch (textJustification) {
            case ImageGear.Recognition.TextWatermarkJustification.Left:
                offset = 0;
                break;
            case ImageGear.Recognition.TextWatermarkJustification.Center:
                int middle = length / 2;
                offset = middle - (text.Length / 2);
                break;
            case ImageGear.Recognition.TextWatermarkJustification.Right:
                offset = length - text.Length;
                break;
            }

            return offset;
        }
    }
}
