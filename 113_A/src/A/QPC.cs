namespace A
{
    using System.Windows.Media.TextFormatting;

    /// <summary>
    /// What hands the text formatter a text run: the inline runs (RPC) and their text nodes (BID).
    /// </summary>
    internal interface QPC
    {
        TextRun HE(ExcelCore context);
    }
}
