/*
 * Wraps a 16-bit flag word given once at construction and exposes six of its bits as read-only
 * booleans. Each property masks the stored word with its constant and compares the result to that
 * constant, so other bits, such as 0x0001 to 0x0010, are kept but never reported.
 */
namespace A {
    internal class SlideFlags {
        //---------------------------------------------------------------------
        #region Constants

        public const ushort ObjectIdsProofRead = 0x0020; //Object Ids are proof readed
        public const ushort BackgroundObjectChanged = 0x0040; //Background obj chg
        public const ushort BackgroundShadeChanged = 0x0080; //Bg shade prop chg
        public const ushort IgnoreFormatSchemePreview = 0x0100; //Format Scheme Preview ignore
        public const ushort RecolorBackgroundPictures = 0x0200; //Bg pictures recoloring flag
        public const ushort BlipDataInColorMapping = 0x0400; //Any of the blip data in Clr Mapp flag (if it was in SlideLayout)

        #endregion // Constants

        //---------------------------------------------------------------------
        #region Fields

        private ushort flags;

        #endregion // Fields

        //---------------------------------------------------------------------
        #region Construction

        public SlideFlags(ushort flags) {
            // The word is stored as given with no check, and nothing later changes it, so every
            // property reads the same word for the life of the instance.
            this.flags = flags;
        }

        #endregion // Construction

        //---------------------------------------------------------------------
        #region Properties

        public bool AreObjectIdsProofRead {
            get {
                // For flags 0x0060, 0x0060 & 0x0020 is 0x0020, so this is true, and
                // IsBackgroundObjectChanged is also true.
                return (flags & ObjectIdsProofRead) == ObjectIdsProofRead;
            }
        }

        public bool IsBackgroundObjectChanged {
            get {
                return (flags & BackgroundObjectChanged) == BackgroundObjectChanged;
            }
        }

        public bool IsBackgroundShadeChanged {
            get {
                return (flags & BackgroundShadeChanged) == BackgroundShadeChanged;
            }
        }

        public bool IsFormatSchemePreviewIgnored {
            get {
                return (flags & IgnoreFormatSchemePreview) == IgnoreFormatSchemePreview;
            }
        }

        public bool AreBackgroundPicturesRecolored {
            get {
                return (flags & RecolorBackgroundPictures) == RecolorBackgroundPictures;
            }
        }

        public bool HasBlipDataInColorMapping {
            get {
                // Each mask is a single bit, so comparing with the mask gives the same answer as
                // testing for a nonzero result.
                return (flags & BlipDataInColorMapping) == BlipDataInColorMapping;
            }
        }

        #endregion // Properties
    }
}
