using System.Windows.Media.TextFormatting;

namespace A
{
    /// <summary>
    /// Represents a text block that is rendered in the context of a document.
    /// </summary>
    internal interface CWC
    {
        /// <summary>
        /// Gets the character index of the block.
        /// </summary>
        int CD { get; }

        /// <summary>
        /// Runnable contents for the specified document.
        /// </summary>
        TextRun DD(PowerPointCore document);
    }
}
