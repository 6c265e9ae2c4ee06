/*
 * Wraps one native recognition output document, held as the pointer R, together with the settings
 * handle its native calls pass. Instances come from
 * ImGearRecOutputManager.OpenDocument/CreateDocument or from the obsolete static Open/Create. The
 * obsolete pair use a fresh NativeHandle and the static ImGearRecOutputManager.N instead of a
 * manager's handle. Pages move into the document through InsertPage/UpdatePage, which take the
 * native page over from the ImGearRecPage. Dispose or the finalizer closes the native document and
 * deletes the data file when it was a temporary one made by Create.
 */
using ImageGear.Core;
using System;
using System.IO;

namespace ImageGear.Recognition
{
    public sealed class ImGearRecDocument : ImGearRecSettingsCollectionObjectBase, IDisposable
    {
        internal IntPtr R;
        private bool deleteFileOnRelease;
        private string dataFile;

        /// <summary>
        /// Release deletes dataFilePath when deleteOnRelease is true, so the callers here pass true
        /// only for a temporary file they created themselves.
        /// </summary>
        internal ImGearRecDocument(A.NativeHandle settings, IntPtr handle, string dataFilePath, bool deleteOnRelease)
        {
            this.R = IntPtr.Zero;
            this.R = handle;
            this.dataFile = dataFilePath;
            this.deleteFileOnRelease = deleteOnRelease;
            this.Handle = settings;
        }

        [Obsolete("Use ImGearRecOutputManager.OpenDocument instead")]
        public static ImGearRecDocument Open(string dataFilePath)
        {
            // The license check comes before argument validation, so an unlicensed caller gets the
            // license error even with a null path.
            if (!A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSE, A.ABF.B(5103), 0);
            if (dataFilePath == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5196), 0);
            var document = new IntPtr();
            // Opens under the static N rather than a manager's handle; the returned document gets
            // a new, separate NativeHandle.
            int num = A.NativeMethods.RecOpenDoc(ImGearRecOutputManager.N, dataFilePath, out document);
            A.RecUtils.CheckError(num);
            return new ImGearRecDocument(new A.NativeHandle(), document, dataFilePath, false);
        }

        [Obsolete("Use ImGearRecOutputManager.CreateDocument instead")]
        public static ImGearRecDocument Create(string dataFilePath)
        {
            if (!A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.FormattedOutput))
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSE, A.ABF.B(5103), 0);
            string dataFilePath1;
            bool createTempfile;
            // A null or empty path switches to Path.GetTempFileName, which creates an empty file
            // in the temp folder; that file is marked for deletion when the document is released.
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
            int num = A.NativeMethods.RecCreateDoc(ImGearRecOutputManager.N, dataFilePath1, out document, 0);
            A.RecUtils.CheckError(num);
            return new ImGearRecDocument(new A.NativeHandle(), document, dataFilePath1, createTempfile);
        }

        public void Save(string dataFilePath)
        {
            int num = A.NativeMethods.RecSaveDoc(this.Handle.Value, this.R, dataFilePath);
            A.RecUtils.CheckError(num);
        }

        /// <summary>
        /// The finalizer runs the same release; an error there is dropped, as no caller is left to
        /// take it and it would end the process on the finalizer thread.
        /// </summary>
        ~ImGearRecDocument()
        {
            try
            {
                this.Release();
            }
            catch
            {
            }
        }

        /// <summary>
        /// If Release throws, SuppressFinalize is not reached and the finalizer tries the close
        /// again later.
        /// </summary>
        public void Dispose()
        {
            this.Release();
            GC.SuppressFinalize(this);
        }

        private void Release()
        {
            if (!(this.R != IntPtr.Zero))
                return;
            // The handle is cleared as soon as the native close succeeds, so a failed close leaves
            // R set and Release can run again, while a failed file delete never closes it twice.
            int num = A.NativeMethods.RecCloseDoc(this.Handle.Value, this.R);
            A.RecUtils.CheckError(num);
            this.R = IntPtr.Zero;
            if (true == this.deleteFileOnRelease)
                File.Delete(this.dataFile);
        }

        /// <summary>
        /// On success the document owns the native page: page.EC is cleared, so the page's Dispose
        /// no longer frees it and its IsValid turns false. If the native call fails, CheckError
        /// throws before the clear and the page keeps its handle.
        /// </summary>
        public void InsertPage(ImGearRecPage page, int index)
        {
            if (page == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5702), 0);
            int num = A.NativeMethods.RecInsertPage(this.Handle.Value, this.R, page.EC, index);
            A.RecUtils.CheckError(num);
            page.EC = IntPtr.Zero;
        }

        public void UpdatePage(ImGearRecPage page, int index)
        {
            if (page == null)
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_ARGUMENT, A.ABF.B(5702), 0);
            // The native update takes the index before the page handle, the reverse of
            // RecInsertPage; ownership of the page handle moves to the document as in InsertPage.
            int num = A.NativeMethods.RecUpdatePage(this.Handle.Value, this.R, index, page.EC);
            A.RecUtils.CheckError(num);
            page.EC = IntPtr.Zero;
        }

        public int PageCount
        {
            get
            {
                int pageCount = 0;
                int num = A.NativeMethods.RecGetPageCount(this.Handle.Value, this.R, out pageCount);
                A.RecUtils.CheckError(num);
                return pageCount;
            }
        }

        /// <summary>
        /// Indices here and in MovePage are not range-checked in managed code; the native call
        /// judges them and its status goes through CheckError.
        /// </summary>
        public void DeletePage(int index)
        {
            int num = A.NativeMethods.RecDeletePage(this.Handle.Value, this.R, index);
            A.RecUtils.CheckError(num);
        }

        public void MovePage(int sourceIndex, int destinationIndex)
        {
            int num = A.NativeMethods.RecMovePage(this.Handle.Value, this.R, sourceIndex, destinationIndex);
            A.RecUtils.CheckError(num);
        }
    }
}
