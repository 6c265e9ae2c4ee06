using ImageGear.Core;
using System;
using System.IO;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Owns a native document handle; R is IntPtr.Zero once released, and a temp data file is
    /// deleted on release.
    /// </summary>
    public sealed class ImGearRecDocument : ImGearRecSettingsCollectionObjectBase, IDisposable
    {
        internal IntPtr R;
        private bool deleteFileOnRelease;
        private string dataFile;

        internal ImGearRecDocument(A.RAF settings, IntPtr handle, string dataFilePath, bool deleteOnRelease)
        {
            this.R = IntPtr.Zero;
            this.R = handle;
            this.dataFile = dataFilePath;
            this.deleteFileOnRelease = deleteOnRelease;
            this.VB = settings;
        }

        [Obsolete("Use ImGearRecOutputManager.OpenDocument instead")]
        public static ImGearRecDocument Open(string dataFilePath)
        {
            if (!A.UAF.O(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.InvalidLicense, A.ABF.B(5103), 0);
            if (dataFilePath == null)
                ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, A.ABF.B(5196), 0);
            var document = new IntPtr();
            // The static path uses the shared ImGearRecOutputManager.N handle and a new default
            // settings object, not a manager's settings.
            int num = A.QAF.U(ImGearRecOutputManager.N, dataFilePath, out document);
            A.UZE.B(num);
            return new ImGearRecDocument(new A.RAF(), document, dataFilePath, false);
        }

        [Obsolete("Use ImGearRecOutputManager.CreateDocument instead")]
        public static ImGearRecDocument Create(string dataFilePath)
        {
            if (!A.UAF.O(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.InvalidLicense, A.ABF.B(5103), 0);
            string dataFilePath1;
            bool createTempfile;
            if (dataFilePath == null || dataFilePath == "")
            {
                dataFilePath1 = Path.GetTempFileName();
                createTempfile = true;
            }
            else
            {
                dataFilePath1 = dataFilePath;
                createTempfile = false;
            }
            var document = new IntPtr();
            int num = A.QAF.T(ImGearRecOutputManager.N, dataFilePath1, out document, 0);
            A.UZE.B(num);
            return new ImGearRecDocument(new A.RAF(), document, dataFilePath1, createTempfile);
        }

        public void Save(string dataFilePath)
        {
            int num = A.QAF.V(this.VB.B, this.R, dataFilePath);
            A.UZE.B(num);
        }

        /// <summary>
        /// The finalizer runs the same release, so a native error there throws on the finalizer
        /// thread.
        /// </summary>
        ~ImGearRecDocument() => this.Release();

        public void Dispose()
        {
            this.Release();
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            if (!(this.R != IntPtr.Zero))
                return;
            // The handle is cleared only after the native close and file delete succeed, so a
            // throw leaves R set and Release can run again.
            int num = A.QAF.CB(this.VB.B, this.R);
            A.UZE.B(num);
            if (true == this.deleteFileOnRelease)
                File.Delete(this.dataFile);
            this.R = IntPtr.Zero;
        }

        /// <summary>
        /// On success the page's handle is given to the document and cleared, so the page becomes
        /// invalid and will not free it. On failure the page keeps it.
        /// </summary>
        public void InsertPage(ImGearRecPage page, int index)
        {
            if (page == null)
                ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, A.ABF.B(5702), 0);
            int num = A.QAF.X(this.VB.B, this.R, page.EC, index);
            A.UZE.B(num);
            page.EC = IntPtr.Zero;
        }

        public void UpdatePage(ImGearRecPage page, int index)
        {
            if (page == null)
                ImGearException.ThrowError(ImGearErrorCodes.InvalidArgument, A.ABF.B(5702), 0);
            int num = A.QAF.Y(this.VB.B, this.R, index, page.EC);
            A.UZE.B(num);
            // Same ownership transfer as InsertPage: the page handle now belongs to the document.
            page.EC = IntPtr.Zero;
        }

        public int PageCount
        {
            get
            {
                int pageCount = 0;
                int num = A.QAF.W(this.VB.B, this.R, out pageCount);
                A.UZE.B(num);
                return pageCount;
            }
        }

        public void DeletePage(int index)
        {
            int num = A.QAF.Z(this.VB.B, this.R, index);
            A.UZE.B(num);
        }

        public void MovePage(int sourceIndex, int destinationIndex)
        {
            int num = A.QAF.AB(this.VB.B, this.R, sourceIndex, destinationIndex);
            A.UZE.B(num);
        }
    }
}
