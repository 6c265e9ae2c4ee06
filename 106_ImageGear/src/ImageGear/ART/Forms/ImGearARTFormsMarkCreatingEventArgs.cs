namespace ImageGear.ART.Forms {
    using System;

    /// <summary>
    /// Provides data for the MarkCreating event.
    /// </summary>
    public class ImGearARTFormsMarkCreatingEventArgs : EventArgs {
		
		/// <summary>
		/// Stays fixed after construction; handlers can change the mark's properties but not swap
		/// the mark itself.
		/// </summary>
		ImGearARTMark m_mark;
		/// <summary>
		/// Defaults to false, so creation goes ahead unless a handler sets Cancel.
		/// </summary>
		bool m_cancel;

        /// <summary>
        /// Creates a new instance of the <b>ImGearARTFormsMarkCreatingEventArgs</b> class.
        /// </summary>
        /// <param name="mark">The created mark.</param>
        public ImGearARTFormsMarkCreatingEventArgs(ImGearARTMark mark) {
            m_mark = mark;
        }

        /// <summary>
        /// Gets the mark being created.
        /// </summary>
        public ImGearARTMark Mark {
            get {
                return m_mark;
            }
        }

        /// <summary>
        /// Gets or sets a value specifying whether or not the creation should be cancelled.
        /// </summary>
        public bool Cancel {
            get { return m_cancel; }
            set { m_cancel = value; }
        }

	}
}
