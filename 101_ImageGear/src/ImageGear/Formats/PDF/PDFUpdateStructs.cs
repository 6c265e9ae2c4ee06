/*
 * Small holder types used when updating PDF documents. PDFUpdateDocStruct pairs a name with a PDF
 * object and owns that object. PDFEncrypt groups three such named entries for permissions,
 * password and owner password, and disposes all of them together. PDFUpdateInfo only carries
 * colour profiles, rendering intent and a vector flag.
 */
namespace ImageGear.Formats.PDF {
    internal class PDFUpdateDocStruct : System.IDisposable
    {
        internal ImGearPDFBasObj m_impObject;
        internal string m_strName;

        internal PDFUpdateDocStruct(string strName, ImGearPDFBasObj impObject)
        {
            m_strName = strName;
            m_impObject = impObject;
        }

        /// <summary>
        /// Disposes the held object only when one was given. A null object is allowed.
        /// </summary>
        public void Dispose()
        {
            if (m_impObject != null)
            {
                m_impObject.Dispose();
            }
        }
    }
    /// <summary>
    /// The constructor always creates all three entries, so Dispose can call each one without a
    /// null check. The entries are released in the reverse order of creation.
    /// </summary>
    internal class PDFEncrypt : System.IDisposable {
        internal PDFUpdateDocStruct m_Permits;
        internal PDFUpdateDocStruct m_Password;
        internal PDFUpdateDocStruct m_OwnerPassword;

        public PDFEncrypt(ImGearPDFBasObj imPermits, ImGearPDFBasObj impPassword, ImGearPDFBasObj impOwnerPassword) {
            m_Permits = new PDFUpdateDocStruct(global::A.JRD.B(869), imPermits);
            m_Password = new PDFUpdateDocStruct(global::A.JRD.B(890), impPassword);
            m_OwnerPassword = new PDFUpdateDocStruct(global::A.JRD.B(913), impOwnerPassword);
        }

        public void Dispose() {
            m_OwnerPassword.Dispose();
            m_Password.Dispose();
            m_Permits.Dispose();
        }
    }

    internal class PDFUpdateInfo {
        public ImageGear.Core.ImGearColorProfile Profile;
        public ImageGear.Core.ImGearColorProfile NotAssignedProfile;
        public ImageGear.Core.ImGearRenderingIntents RenderingIntent;
        /// <summary>
        /// The true initializer is always overwritten, because the only constructor assigns
        /// IsVector.
        /// </summary>
        public bool IsVector = true;

        public PDFUpdateInfo(bool bIsVector, ImageGear.Core.ImGearColorProfile imgProf, ImageGear.Core.ImGearColorProfile imgNotAssignedProf, ImageGear.Core.ImGearRenderingIntents imgRenderingIntents) {
            IsVector = bIsVector;
            Profile = imgProf;
            NotAssignedProfile = imgNotAssignedProf;
            RenderingIntent = imgRenderingIntents;
        }
    }
}
