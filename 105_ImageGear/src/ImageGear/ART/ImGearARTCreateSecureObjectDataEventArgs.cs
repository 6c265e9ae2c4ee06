namespace ImageGear.ART {
    using System;

    /// <summary>
    /// Provides information for the <see cref="ImGearARTPage.CreateSecureObjectData"/>, et al events.
    /// </summary>
    public class ImGearARTCreateSecureObjectDataEventArgs : EventArgs {
        /// <summary>
        /// These fields are set once in the internal constructor and are exposed read-only. Which
        /// of page, group or mark is filled depends on the caller.
        /// </summary>
        private ImGearARTPage page;
        private ImGearARTGroup group;
        private ImGearARTMark mark;
        private string secureObjectData;

        /// <summary>
        /// Initializes a new instance of the ImGearARTCreateSecureObjectDataEventArgs class.
        /// </summary>
        internal ImGearARTCreateSecureObjectDataEventArgs(ImGearARTPage page, ImGearARTGroup group, ImGearARTMark mark,
                                                          string secureObjectData) {
            // The arguments are stored as given with no null checks, so consumers must expect null
            // in any property.
            this.page = page;
            this.group = group;
            this.mark = mark;
            this.secureObjectData = secureObjectData;
        }

        /// <summary>
        /// Gets a string containing the XML data that represents a collection of mark objects located in the <see cref="Mark"/>,
        /// <see cref="Group"/>, or <see cref="Page"/> properties. This is a read-only property.
        /// </summary>
        /// <seealso cref="ImGearARTPage.CreateSecureObjectData"/>
        /// <seealso cref="ImGearARTGroup.CreateSecureObjectData"/>
        /// <seealso cref="ImGearARTMark.CreateSecureObjectData"/>
        public string SecureObjectData {
            get { return this.secureObjectData; }
        }

        /// <summary>
        /// Gets the <see cref="ImGearARTPage"/> object that owns the marks specified in the <see cref="SecureObjectData"/> property.
        /// </summary>
        public ImGearARTPage Page {
            get { return this.page; }
        }

        /// <summary>
        /// Gets the <see cref="ImGearARTGroup"/> in which the marks specified in the <see cref="SecureObjectData"/> property are located.
        /// </summary>
        public ImGearARTGroup Group {
            get { return this.group; }
        }

        /// <summary>
        /// Gets the mark specified in the <see cref="SecureObjectData"/> property.
        /// </summary>
        public ImGearARTMark Mark {
            get { return this.mark; }
        }
    }
}
