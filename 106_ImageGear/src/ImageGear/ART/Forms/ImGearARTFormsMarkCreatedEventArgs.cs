namespace ImageGear.ART.Forms {
    using System;

    /// <summary>
    /// Provides data for the MarkCreated event.
    /// </summary>
    public class ImGearARTFormsMarkCreatedEventArgs : EventArgs {

        ImGearARTMark m_mark;

        /// <summary>
        /// Creates a new instance of the <b>ImGearARTFormsMarkCreatedEventArgs</b> class.
        /// </summary>
        /// <param name="mark">The created mark.</param>
        public ImGearARTFormsMarkCreatedEventArgs(ImGearARTMark mark) {
            m_mark = mark;
        }

        /// <summary>
        /// Gets the mark added to the page.
        /// </summary>
        public ImGearARTMark Mark {
            get {
                return m_mark;
            }
        }
    }
}
