using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Provides data for the Progress events raised by recognition engine during recognition process.
    /// </summary>
    /// <remarks>
    /// By using the Progress event, you can provide your users with progress status during the recognition process,
    /// or even abort the recognition process itself.
    /// </remarks>
    public sealed class ImGearRecProgressEventArgs : EventArgs
    {
        private readonly ImGearRecProcess m_process;
        private readonly int m_percent;
        /// <summary>
        /// The only mutable field: a progress handler sets it, and ProgressCallback reads it after
        /// all handlers have run.
        /// </summary>
        private bool m_abort;

        internal ImGearRecProgressEventArgs( ImGearRecProcess process, int percent )
        {
            m_process = process;
            // Whatever the engine reports is stored as is; nothing here limits it to the 0 to 100
            // range.
            m_percent = percent;
        }

        /// <summary>
        /// Gets the process that is currently being executed in the recognition engine.
        /// </summary>
        public ImGearRecProcess Process
        {
            get
            {
                return ( m_process );
            }
        }

        /// <summary>
        /// Gets the percentage of the recognition process which has completed so far.
        /// </summary>
        public int Percent
        {
            get
            {
                return ( this.m_percent );
            }
        }

        /// <summary>
        /// Gets or sets the value of whether the recognition process should abort or continue at this point in its execution.
        /// </summary>
        public bool Abort
        {
            get
            {
                return ( this.m_abort );
            }
            set
            {
                // With several handlers attached, the last value written wins, because they all
                // share one args instance.
                this.m_abort = value;
            }
        }
    }
}
