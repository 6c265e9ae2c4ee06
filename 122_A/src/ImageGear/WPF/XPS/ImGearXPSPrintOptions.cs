using System.Windows.Controls;
using System.Printing;

namespace ImageGear.WPF.XPS
{
    /// <summary>
    /// Holds the PrintQueue, PrintTicket and PageRange used for printing.
    /// </summary>
    public sealed class ImGearXPSPrintOptions
    {
        /// <summary>
        /// All three values are set once in the constructor and only exposed through read-only
        /// properties.
        /// </summary>
        private PrintQueue _printQueue;
        private PrintTicket _printTicket;
        private PageRange  _pageRange;
        /// <summary>
        /// An empty constructor of ImGearXPSPrintOptions class. Disables creation without parameters.
        /// </summary>
        private ImGearXPSPrintOptions()
        {
        }
        /// <summary>
        /// Constructs ImGearXPSPrintOptions with the printQueue, printTicket and pageRange options.
        /// </summary>
        /// <param name="printQueue">PrintQueue instance.</param>
        /// <param name="printTicket">PrintTicket instance.</param>
        /// <param name="pageRange">PageRange for Print.</param>
        public ImGearXPSPrintOptions(PrintQueue printQueue, PrintTicket printTicket, PageRange pageRange)
        {
            _printQueue = printQueue;
            _printTicket = printTicket;
            _pageRange = pageRange;
        }
        /// <summary>
        /// Gets the PrintTicket of this ImGearXPSPrintOptions instance.
        /// </summary>
        public PrintTicket PrintTicket
        {
            get { return _printTicket; }
        }
        /// <summary>
        /// Gets the PageRange of this ImGearXPSPrintOptions instance.
        /// </summary>
        public PageRange PageRange
        {
            get { return _pageRange; }
        }
        /// <summary>
        /// Gets the PrintQueue of this ImGearXPSPrintOptions instance.
        /// </summary>
        public PrintQueue PrintQueue
        {
            get
            {
                return _printQueue;
            }
        }
    }
}
