namespace A
{
    using System;
    using System.IO;
    using DocumentFormat.OpenXml.Packaging;

    /// <summary>
    /// The Excel document core that the Excel filter (ExcelFormatFilter) and workbook document
    /// work on: it detects and opens a SpreadsheetML package. (The settings, formatter, shared
    /// strings and sheets that the layout reads come with the engine's layout classes.)
    /// </summary>
    internal class FKD : IDisposable
    {
        private bool disposed;
        private MemoryStream memoryStream;

        public FKD()
        {
            Defaults = new GDD();
        }

        public GDD Defaults { get; private set; }

        public bool IsEditable { get; private set; }

        public SpreadsheetDocument SpreadsheetDocument { get; private set; }

        /// <summary>
        /// Whether the stream holds a SpreadsheetML package with a workbook. The stream is left at
        /// the position it had.
        /// </summary>
        public static bool O(Stream stream)
        {
            if (stream == null || !stream.CanSeek)
            {
                return false;
            }

            long position = stream.Position;
            try
            {
                using (SpreadsheetDocument document = SpreadsheetDocument.Open(stream, false))
                {
                    return document.WorkbookPart != null && document.WorkbookPart.Workbook != null;
                }
            }
            catch (Exception)
            {
                // Anything that can't be opened as a package is not a workbook.
                return false;
            }
            finally
            {
                stream.Position = position;
            }
        }

        /// <summary>
        /// Reads the workbook from the stream, which is copied so that the package works on its
        /// own stream. False when the stream holds no SpreadsheetML package.
        /// </summary>
        public bool R(Stream stream, bool editable)
        {
            if (stream == null)
            {
                return false;
            }

            try
            {
                // Reading again releases the package and stream opened before.
                if (SpreadsheetDocument != null)
                {
                    SpreadsheetDocument.Dispose();
                }

                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }

                memoryStream = new MemoryStream();
                stream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                SpreadsheetDocument = SpreadsheetDocument.Open(memoryStream, IsEditable = editable);
            }
            catch (OpenXmlPackageException)
            {
                return false;
            }
            catch (FileFormatException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }

            return true;
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }

            disposed = true;
            if (SpreadsheetDocument != null)
            {
                SpreadsheetDocument.Dispose();
                SpreadsheetDocument = null;
            }

            if (memoryStream != null)
            {
                memoryStream.Dispose();
                memoryStream = null;
            }
        }
    }
}
