namespace A
{
    /// <summary>
    /// The document defaults the Word layout reads (WordCore.LoadStyles sets them): the default
    /// paragraph style Q and run style P of the styles part's document defaults, and the ids of the
    /// styles marked default for tables, paragraphs, numbering and runs. (The converter context,
    /// this class's twin under other names, holds the same ids.)
    /// </summary>
    internal partial class CDD
    {
        public DGD Q { get; set; }

        public DGD P { get; set; }

        public string TableStyleId { get; set; }

        public string ParagraphStyleId { get; set; }

        public string NumberingStyleId { get; set; }

        public string RunStyleId { get; set; }
    }
}
