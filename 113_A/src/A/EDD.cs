using System.Windows.Media.TextFormatting;

namespace A
{
    /// <summary>
    /// Snapshot of one formatted line's metrics, so they stay available after the TextLine is
    /// disposed.
    /// </summary>
    internal class EDD
    {
        /// <summary>
        /// Initialize a new instance of the <see cref="EDD"/> class
        /// </summary>
        /// <param name="textLine"></param>
        /// <param name="height"></param>
        /// <param name="start"></param>
        public EDD(TextLine textLine, double height, double start)
        {
            // Baseline, marker values and width are copied from the line, while height and start
            // come from the caller.
            Baseline = textLine.Baseline;
            Height = height;
            MarkerBaseline = textLine.MarkerBaseline;
            MarkerHeight = textLine.MarkerHeight;
            Width = textLine.Width;
            Start = start;
        }

        /// <summary>
		/// Gets/sets the Baseline.
		/// </summary>
		public double Baseline
        {
            get;
            set;
        }

        /// <summary>
		/// Gets/sets the Height.
		/// </summary>
		public double Height
        {
            get;
            set;
        }

        /// <summary>
		/// Gets/sets MarkerBaseline.
		/// </summary>
		public double MarkerBaseline
        {
            get;
            set;
        }

        /// <summary>
		/// Gets/sets the MarkerHeight.
		/// </summary>
		public double MarkerHeight
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the starting point (offset of the left side of the content area of the current line relative 
        /// to the left side of the content area of the paragraph) for the current line. 
        /// </summary>
        public double Start
        {
            get;
            set;
        }

        /// <summary>
		/// Gets/sets the Width.
		/// </summary>
		public double Width
        {
            get;
            set;
        }
    }
}
