using System.Windows.Media.TextFormatting;

namespace A
{
    /// <summary>
    /// Represents a text block to be rendered.
    /// </summary>
    internal interface EQC
    {
        /// <summary>
        /// Gets the character index of the block.
        /// </summary>
        int UE { get; }

        /// <summary>
        /// Runnable contents.
        /// </summary>
        TextRun VE();
    }
}
