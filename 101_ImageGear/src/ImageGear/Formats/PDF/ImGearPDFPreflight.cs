/*
 * Wraps a native preflight object for a PDF document and copies its nested native reports into a
 * managed tree of ImGearPDFPreflightReport nodes. Convert runs the native verify-and-fix pass,
 * builds the tree, applies managed fixers to failing leaf records, rolls statuses up from the
 * leaves and then frees the native report. VerifyCompliance only checks, and hands the tree to
 * A.IHD before the same status rollup. The fixer map and the last bad page number are per-instance
 * state shared by the recursive walks, and the rollup relies on the numeric order of
 * ImGearPDFPreflightStatusCode values.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ImageGear.Formats.PDF
{
    /// <summary>
    /// Holds the native preflight handle in the inherited _handle, created from the document's own
    /// handle and freed through destroyHandle.
    /// </summary>
    public sealed class ImGearPDFPreflight : ImGearPDFObject
    {
        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFPreflight_Create(IntPtr doc);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFPreflight_Delete(IntPtr preflight);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFPreflight_VerifyAndFix(IntPtr preflight, IntPtr options);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFPreflight_VerifyCompliance(IntPtr preflight, ImGearPDFPreflightProfile profile, int startPage, int pageCount);

        [DllImport("igPDF21nu.dll")]
        private static extern void CPDFPreflightReport_Delete(IntPtr report);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFPreflightReport_GetDescriptionLength();

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFPreflightReport_GetDescription(IntPtr report, [MarshalAs(UnmanagedType.LPStr)]StringBuilder description);

        [DllImport("igPDF21nu.dll")]
        private static extern ImGearPDFPreflightReportCodes CPDFPreflightReport_GetCode(IntPtr report);

        [DllImport("igPDF21nu.dll")]
        private static extern ImGearPDFPreflightStatusCode CPDFPreflightReport_GetStatus(IntPtr report);

        [DllImport("igPDF21nu.dll")]
        private static extern int CPDFPreflightReport_GetRecordCount(IntPtr report);

        [DllImport("igPDF21nu.dll")]
        private static extern IntPtr CPDFPreflightReport_GetRecord(IntPtr report, int index);

        private ImGearPDFDocument _doc;
        /// <summary>
        /// Zero-based index of the page named by the most recent INCOMPLIANT_PAGE report visited in
        /// fixReport, or -1 when none has been seen. It is passed to every later fixer call,
        /// including those for sibling subtrees, because it is only reset at the start of Convert.
        /// </summary>
        private int _badPageNumber = -1;
        /// <summary>
        /// Report codes whose leaf records get a managed fix, filled on first use by setFixers. A
        /// code present here also makes setParentStatus treat an Unfixable record with that code as
        /// Fixable.
        /// </summary>
        private Dictionary<ImGearPDFPreflightReportCodes, ImGearPDFPreflightFixer> _reportFixers = new Dictionary<ImGearPDFPreflightReportCodes, ImGearPDFPreflightFixer>();

        public ImGearPDFPreflight(ImGearPDFDocument document)
        {
            try
            {
                _doc = document;
                _handle = CPDFPreflight_Create(document._handle);
            }
            catch (Exception e)
            {
                throwError(e);
            }
        }

        internal override void destroyHandle()
        {
            CPDFPreflight_Delete(_handle);
        }

        /// <summary>
        /// The order matters: native pass, then managed copy, then managed fixes, then the status
        /// rollup, which has to see the codes the fixers changed. If anything throws, the exception
        /// goes to throwError and report stays null.
        /// </summary>
        public ImGearPDFPreflightReport Convert(ImGearPDFPreflightConvertOptions options)
        {
            ImGearPDFPreflightReport report = null;
            try
            {
                IntPtr rep = CPDFPreflight_VerifyAndFix(_handle, options._handle);
                try
                {
                    report = getReport(rep);
                    // Reset so that a page number found in an earlier Convert call cannot reach
                    // this call's fixers.
                    _badPageNumber = -1;
                    fixReport(report, _doc, options);
                }
                finally
                {
                    // Deleted only after getReport and fixReport are done with it, even if either
                    // throws.
                    CPDFPreflightReport_Delete(rep);
                }
                setReportStatusCode(report);
                setCompliantDocumentWarnings(report, options.Profile);
                _doc.releaseHandle();
            }
            catch (Exception e)
            {
                throwError(e);
            }
            return report;
        }

        public ImGearPDFPreflightReport VerifyCompliance(ImGearPDFPreflightProfile profile, int startPage, int pageCount)
        {
            ImGearPDFPreflightReport report = null;
            try
            {
                IntPtr rep = CPDFPreflight_VerifyCompliance(_handle, profile, startPage, pageCount);
                report = getReport(rep);
                // Unlike Convert, no managed fixers run here; the tree is passed to A.IHD together
                // with the document and profile, and startPage and pageCount are not used by this
                // step.
                fixComplianceReports(report, profile, startPage, pageCount);
                setReportStatusCode(report);
                CPDFPreflightReport_Delete(rep);
            }
            catch (Exception e)
            {
                throwError(e);
            }
            return report;
        }

        private void fixComplianceReports(ImGearPDFPreflightReport root, ImGearPDFPreflightProfile profile, int startPage, int pageCount)
        {
            A.IHD complianceFixer = new A.IHD(_doc, root, profile);
            complianceFixer.L();
        }

        /// <summary>
        /// Runs its body once per instance; each of the three codes is mapped to its own IccFixer
        /// instance.
        /// </summary>
        private void setFixers()
        {
            if (_reportFixers.Count == 0)
            {
                _reportFixers.Add(ImGearPDFPreflightReportCodes.INCOMPLIANT_ICC_COLOR_SPACES, new IccFixer());
                _reportFixers.Add(ImGearPDFPreflightReportCodes.INCOMPLIANT_DEVICE_COLOR_SPACES, new IccFixer());
                _reportFixers.Add(ImGearPDFPreflightReportCodes.INCOMPLIANT_OUTPUT_INTENT, new IccFixer());
            }
        }

        /// <summary>
        /// Depth-first walk. Records whose code is CONFORMS are skipped along with their children,
        /// records that have children are recursed into, and only childless records reach
        /// fixRecord.
        /// </summary>
        private void fixReport(ImGearPDFPreflightReport root, ImGearPDFDocument doc, ImGearPDFPreflightConvertOptions options)
        {
            setFixers();
            //--  self --//
            if (root.Code == ImGearPDFPreflightReportCodes.INCOMPLIANT_PAGE)
            {
                string pageStr = Resource.GetString("ImGearPDFPreflight.Page");
                // The page number is the text between the page label resource string and the next
                // CR resource string. For example, a label followed by "3" and a CR gives
                // pageIndexStr "3" and _badPageNumber 2. If the text does not parse, the previous
                // value is kept.
                int startPageIndex = root.Description.IndexOf(pageStr) + pageStr.Length;
                int endPageIndex = root.Description.IndexOf(Resource.GetString("ImGearPDFPreflight.CR"), startPageIndex);
                int index = 0;
                string pageIndexStr = root.Description.Substring(startPageIndex, endPageIndex - startPageIndex);
                if (Int32.TryParse(pageIndexStr, out index))
                {
                    _badPageNumber = index - 1;
                }
            }
            //--  records  --//
            foreach (ImGearPDFPreflightReport record in root.Records)
            {
                if (record.Code != ImGearPDFPreflightReportCodes.CONFORMS)
                {
                    if (record.Records != null && record.Records.Count > 0)
                    {
                        fixReport(record, doc, options);
                    }
                    else
                    {
                        fixRecord(record, doc, options);
                    }
                }
            }
        }

        /// <summary>
        /// After the rollup, a root whose status is neither Fixed nor Warning is relabelled
        /// INCOMPLIANT_DOCUMENT, whatever code the native library gave it.
        /// </summary>
        private void setReportStatusCode(ImGearPDFPreflightReport report)
        {
            setFixers();
            setParentStatus(report);

            if (report.Status != ImGearPDFPreflightStatusCode.Fixed && report.Status != ImGearPDFPreflightStatusCode.Warning)
            {
                report.Code = ImGearPDFPreflightReportCodes.INCOMPLIANT_DOCUMENT;
            }
        }

        /// <summary>
        /// Post-order: each child's own subtree is resolved before the child is compared, so a
        /// parent's status reflects its whole subtree. Leaves keep the status set by the native
        /// library or by a fixer.
        /// </summary>
        private void setParentStatus(ImGearPDFPreflightReport report)
        {
            if(report.Records == null || report.Records.Count == 0)
                return;

            // Because the maximum starts at Fixed, a parent becomes Fixed unless some child's
            // status compares greater than Fixed in the enum's numeric order.
            ImGearPDFPreflightStatusCode maxStatus = ImGearPDFPreflightStatusCode.Fixed;
            foreach (ImGearPDFPreflightReport record in report.Records)
            {
                if (record.Records != null)
                    setParentStatus(record);

                // The upgrade to Fixable happens before the comparison below, so the parent sees
                // Fixable rather than Unfixable for this child.
                if (record.Status == ImGearPDFPreflightStatusCode.Unfixable)
                {
                    if (_reportFixers.ContainsKey(record.Code))
                    {
                        record.Status = ImGearPDFPreflightStatusCode.Fixable;
                    }
                }
                if (record.Status > maxStatus)
                {
                    maxStatus = record.Status;
                }
            }
            setReportStatus(report, maxStatus);
        }

        /// <summary>
        /// Returning early when the status is unchanged stops the same prefix from being prepended
        /// twice. A prefix is added only on a change to Fixed, to Failed, or to Warning on any
        /// report whose code is not INCOMPLIANT_DOCUMENT.
        /// </summary>
        private void setReportStatus(ImGearPDFPreflightReport report, ImGearPDFPreflightStatusCode status)
        {
            if (report.Status == status)
                return;

            if (status == ImGearPDFPreflightStatusCode.Fixed)
            {
                report.Description = Resource.GetString("ImGearPDFPreflight.FixabilityPrefix") + report.Description;
            }
            if (status == ImGearPDFPreflightStatusCode.Failed)
            {
                report.Description = Resource.GetString("ImGearPDFPreflight.FailedPrefix") + report.Description;
            }
            if (status == ImGearPDFPreflightStatusCode.Warning && report.Code != ImGearPDFPreflightReportCodes.INCOMPLIANT_DOCUMENT)
            {
                report.Description = Resource.GetString("ImGearPDFPreflight.WarningPrefix") + report.Description;
            }
            report.Status = status;
        }

        /// <summary>
        /// Only records whose code has a registered fixer are touched. A fixer reports success by
        /// changing the record's code to CONFORMS, which is then turned into status Fixed with the
        /// fixability prefix on the description.
        /// </summary>
        private void fixRecord(ImGearPDFPreflightReport report, ImGearPDFDocument doc, ImGearPDFPreflightConvertOptions options)
        {
            if (_reportFixers.ContainsKey(report.Code))
            {
                ImGearPDFPreflightFixer fixer = _reportFixers[report.Code];
                fixer.Fix(report, doc, options, _badPageNumber);
                if (report.Code == ImGearPDFPreflightReportCodes.CONFORMS)
                {
                    report.Status = ImGearPDFPreflightStatusCode.Fixed;
                    report.Description = Resource.GetString("ImGearPDFPreflight.FixabilityPrefix") + report.Description;
                }
            }
        }

        /// <summary>
        /// Called only from Convert, after the rollup. A root in Warning has its description
        /// replaced by resource strings built around the profile's standard name; profiles other
        /// than the three listed give an empty name.
        /// </summary>
        private static void setCompliantDocumentWarnings(ImGearPDFPreflightReport report, ImGearPDFPreflightProfile profile)
        {
            if (report.Status == ImGearPDFPreflightStatusCode.Warning)
            {
                string standard = "";
                switch (profile)
                {
                    case ImGearPDFPreflightProfile.PDFA_1A_2005:
                        standard = Resource.GetString("ImGearPDFPreflight.PDFA1A");
                        break;
                    case ImGearPDFPreflightProfile.PDFA_1B_2005:
                        standard = Resource.GetString("ImGearPDFPreflight.PDFA1B");
                        break;
                    case ImGearPDFPreflightProfile.PDFX_3_2003:
                        standard = Resource.GetString("ImGearPDFPreflight.PDFX3");
                        break;
                }
                report.Description = Resource.GetString("ImGearPDFPreflight.Conforms") + standard + Resource.GetString("ImGearPDFPreflight.CmdStackBreached");
            }
        }

        /// <summary>
        /// Recursively copies a native report and all of its records into managed nodes. A zero
        /// pointer yields null, and for a child record that null is stored in the parent's list as
        /// is.
        /// </summary>
        private ImGearPDFPreflightReport getReport(IntPtr rep)
        {
            if (rep == IntPtr.Zero)
            {
                return null;
            }
            ImGearPDFPreflightReportCodes code = CPDFPreflightReport_GetCode(rep);
            ImGearPDFPreflightStatusCode status = CPDFPreflightReport_GetStatus(rep);
            // The buffer capacity comes from a length call that takes no report, so every
            // description is read into a buffer of the same size.
            StringBuilder sb = new StringBuilder(CPDFPreflightReport_GetDescriptionLength());
            CPDFPreflightReport_GetDescription(rep, sb);
            int recordCount = CPDFPreflightReport_GetRecordCount(rep);
            ImGearPDFPreflightReport report = new ImGearPDFPreflightReport(code, status, sb.ToString(), recordCount);
            for (int i = 0; i < recordCount; i++)
            {
                ImGearPDFPreflightReport rec = getReport(CPDFPreflightReport_GetRecord(rep, i));
                report._recordsListInternal.Add(rec);
            }
            return report;
        }
    }

    /// <summary>
    /// A node of the preflight result tree. Code, Status and Description start as the native values
    /// and are then changed by ImGearPDFPreflight during fixing and rollup; outside callers can
    /// only read them.
    /// </summary>
    public sealed class ImGearPDFPreflightReport
    {
        private string _description = "";
        private ImGearPDFPreflightReportCodes _code;
        private ImGearPDFPreflightStatusCode _status;
        private List<ImGearPDFPreflightReport> _records;

        internal ImGearPDFPreflightReport() { }

        internal ImGearPDFPreflightReport(ImGearPDFPreflightReportCodes code, ImGearPDFPreflightStatusCode status, string description, int recordCount)
        {
            _code = code;
            _status = status;
            _description = description;
            _records = new List<ImGearPDFPreflightReport>(recordCount);
        }

        public ImGearPDFPreflightReportCodes Code
        {
            get { return _code; }
            internal set { _code = value; }
        }

        public ImGearPDFPreflightStatusCode Status
        {
            get { return _status; }
            internal set { _status = value; }
        }

        public string Description
        {
            get { return _description; }
            internal set { _description = value; }
        }

        /// <summary>
        /// Each call returns a new read-only wrapper over the internal list, which
        /// ImGearPDFPreflight fills through _recordsListInternal.
        /// </summary>
        public IList<ImGearPDFPreflightReport> Records
        {
            get { return _recordsListInternal.AsReadOnly(); }
        }

        internal List<ImGearPDFPreflightReport> _recordsListInternal
        {
            get { return _records; }
        }
    }
}
