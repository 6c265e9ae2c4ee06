using System.Windows.Media.TextFormatting;

namespace Drarivan.ImageGearSdk
{
    /// <summary>
    /// This class a text character marked with a link into the runs of a paragraph.
    /// This allows the run to be retrieved.
    /// </summary>
    internal class ExcelCharacters : TextCharacters
    {
        /// <summary>
        /// This is the run that produced this characters.
        /// </summary>
        private OZC run;

        /// <summary>
        /// Main constructor that takes an Excel run and intializes reference.
        /// </summary>
        /// <param name="textString">string to be displayed</param>
        /// <param name="firstCharacterIndex">first character to index</param>
        /// <param name="length">number of characters</param>
        /// <param name="textRunProperties">run properties</param>
        /// <param name="run">The Excel run that was parsed to create this text run.</param>
        public ExcelCharacters(string textString, int firstCharacterIndex, int length, TextRunProperties textRunProperties, OZC run) : base(textString, firstCharacterIndex, length, textRunProperties)
        {
            // Keeping the run lets hit testing and formatting map the characters back to the Excel
            // run that produced them.
            this.Run = run;
        }

        /// <summary>
        /// Return the run that produced these characters.
        /// </summary>
        public OZC Run
        {
            get
            {
                return this.run;
            }

            private set
            {
                // The setter is private, so the run can only be set when the characters are
                // constructed.
                this.run = value;
            }
        }
    }
}
