using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;

using SD   = System.Drawing;
using SW   = System.Windows;
using SM   = System.Windows.Media;
using SMI  = System.Windows.Media.Imaging;

namespace A
{
    /// <summary>
    /// Converts a SVG document into WPF XAML file.
    /// </summary>
    internal sealed class SvgToWpfConverter : LUD
    {
        #region Private Fields

        /// <summary>
        /// Reset at the start of every save; set only when the non-standard writer throws.
        /// </summary>
        private bool   _isWriterError;
        /// <summary>
        /// Read only on the failure path of the non-standard writer; false unless set through
        /// SaveXaml.
        /// </summary>
        private bool   _saveXaml;
        private string _outputFile;
        /// <summary>
        /// Holds the compressed copy's path, exposed as OutputFileZlib, not the XAML path.
        /// </summary>
        private string _outputPath;
        private SW.Media.DrawingGroup _drawingGroup;

        private readonly UGE _wpfRenderer;
        private readonly ASD _textDocument;

        #endregion

        #region Contructors and Destructor

        /// <summary>
        /// Constructs a <see cref="SvgToWpfConverter"/> instance with the default settings.
        /// </summary>
        /// <param name="xhtml">The settings passed to the base converter.</param>
        public SvgToWpfConverter(RJE xhtml)
            : this(true, false, xhtml)
        {
        }

        /// <summary>
        /// Constructs a <see cref="SvgToWpfConverter"/> instance with the specified values.
        /// </summary>
        /// <param name="saveXaml"><see langword="true" /> to save the XAML file.</param>
        /// <param name="enableZlib"><see langword="true" /> to enable the GZip/Deflate support.</param>
        /// <param name="xhtml">The settings passed to the base converter.</param>
        public SvgToWpfConverter(bool saveXaml, bool enableZlib, RJE xhtml)
            : base(saveXaml, enableZlib, xhtml)
        {
            // The text document is created first because the renderer is constructed with it.
            _textDocument = new ASD(BB);
            _wpfRenderer  = new UGE(640, 480, _textDocument);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value that represents if the WPF XAML writer fails when writting the XAML content
        /// of the <see cref="SW.Media.Drawing"/> object model.
        /// </summary>
        public bool WriterError
        {
            get => _isWriterError;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the XAML content is written with the
        /// standard XAML writer when the first writer fails.
        /// </summary>
        public bool SaveXaml
        {
            get => _saveXaml;
            set => _saveXaml = value;
        }

        /// <summary>
        /// Gets a value that represents the converted WPF XAML <see cref="SW.Media.DrawingGroup"/> object.
        /// </summary>
        public SW.Media.DrawingGroup DrawingGroup
        {
            get => _drawingGroup;
        }

        /// <summary>
        /// Gets a value that represents the converted/saved WPF XAML file.
        /// </summary>
        public string OutputFile
        {
            get => _outputFile;
        }

        /// <summary>
        /// Gets a value that represents the optional compressed (z) WPF XAML file
        /// path, using the GZip/Deflate.
        /// </summary>
        public string OutputFileZlib
        {
            get => _outputPath;
        }

        #endregion

        #region Public Convert Methods

        /// <summary>
        /// Converts the SVG content in the <paramref name="inFile"/> and saves it as a WPF XAML
        /// content beside the source file.
        /// </summary>
        /// <param name="inFile">The SVG file to be converted.</param>
        /// <returns><see langword="true"/>, if the conversion was performed successfully;
        /// otherwise <see langword="false"/>.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="inFile"/> cannot be null (<see langword="null" />).
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="inFile"/> cannot be an empty string and must exist.
        /// </exception>
        /// <seealso cref="System.IO.File.Exists(string)"/>
        public bool Convert(String inFile)
        {
            // An empty output path makes the result go beside the source, named after the source
            // file.
            return Convert(inFile, String.Empty);
        }

        /// <summary>
        /// Converts the SVG content in the <paramref name="inFile"/> and optionally saves it as the
        /// WPF XAML file in file <paramref name="outFile"/>.
        /// </summary>
        /// <param name="inFile">The SVG file to be converted.</param>
        /// <param name="outFile">The optional WPF XAML file where the converted output will be saved.</param>
        /// <returns><see langword="true"/>, if the conversion was performed successfully;
        /// otherwise <see langword="false"/>.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// The <paramref name="inFile"/> cannot be null (<see langword="null" />).
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="inFile"/> cannot be an empty string and must exist.
        /// </exception>
        /// <seealso cref="System.IO.File.Exists(string)"/>
        public bool Convert(String inFile, string outFile)
        {
            if (inFile == null)
            {
                throw new ArgumentNullException(YOE.B(3092), YOE.B(3115));
            }

            if (inFile.Length == 0)
            {
                throw new ArgumentException(YOE.B(3212), YOE.B(3092));
            }

            if (!File.Exists(inFile))
            {
                throw new ArgumentException(YOE.B(3285), YOE.B(3092));
            }

            // Cleared before the early return, so values from an earlier call never survive a call
            // that writes nothing.
            _outputFile = null;
            _outputPath = null;

            // When neither Y nor Z is set there is nothing to write, so false is returned before
            // the input is read.
            if (!Y && !Z)
            {
                return false;
            }

            // Missing output directories are created; a bare file name has no directory part and
            // is resolved against the current directory.
            if (!string.IsNullOrEmpty(outFile))
            {
                string dir = Path.GetDirectoryName(outFile);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }

            return InternalConvert(inFile, outFile);
        }

        /// <summary>
        /// Converts the SVG content in the <paramref name="inStream"/> and saves it as a WPF XAML
        /// file <paramref name="outStream"/>.
        /// </summary>
        /// <param name="inStream">The SVG stream to be converted.</param>
        /// <param name="outStream">The WPF XAML file where the converted output will be saved.</param>
        /// <returns><see langword="true"/>, if the conversion was performed successfully;
        /// otherwise <see langword="false"/>.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// <para>The <paramref name="inStream"/> cannot be null (<see langword="null" />).</para>
        /// <para>-- OR --</para>
        /// <para>The <paramref name="outStream"/> cannot be null (<see langword="null" />).</para>
        /// </exception>
        /// <exception cref="System.ArgumentException">
        /// The <paramref name="outStream"/> cannot be an empty string.
        /// </exception>
        public bool Convert(Stream inStream, string outStream)
        {
            if (inStream == null)
            {
                throw new ArgumentNullException(YOE.B(3350), YOE.B(3115));
            }

            // A stream has no source path to derive a name from, so an output path is required
            // here, unlike the file overload.
            if (outStream == null)
            {
                throw new ArgumentNullException(YOE.B(6480), YOE.B(6505));
            }

            if (outStream.Length == 0)
            {
                throw new ArgumentException(YOE.B(6624), YOE.B(6480));
            }

            _outputFile = null;
            _outputPath = null;

            if (!Y && !Z)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(outStream))
            {
                string dir = Path.GetDirectoryName(outStream);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    DirectoryInfo dirInfo = Directory.CreateDirectory(dir);
                }
            }

            return InternalConvert(inStream, outStream);
        }

        public bool Convert(TextReader inStream, string outStream)
        {
            if (inStream == null)
            {
                throw new ArgumentNullException(YOE.B(3614), YOE.B(3115));
            }

            if (outStream == null)
            {
                throw new ArgumentNullException(YOE.B(6480), YOE.B(6505));
            }

            if (outStream.Length == 0)
            {
                throw new ArgumentException(YOE.B(6624), YOE.B(6480));
            }

            _outputFile = null;
            _outputPath = null;

            if (!Y && !Z)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(outStream))
            {
                string dir = Path.GetDirectoryName(outStream);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }

            return InternalConvert(inStream, outStream);
        }

        public bool Convert(XmlReader inStream, string outStream)
        {
            if (inStream == null)
            {
                throw new ArgumentNullException(YOE.B(3641), YOE.B(3115));
            }

            if (outStream == null)
            {
                throw new ArgumentNullException(YOE.B(6480), YOE.B(6505));
            }

            if (outStream.Length == 0)
            {
                throw new ArgumentException(YOE.B(6624), YOE.B(6480));
            }

            _outputFile = null;
            _outputPath = null;

            if (!Y && !Z)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(outStream))
            {
                string dir = Path.GetDirectoryName(outStream);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
            }

            return InternalConvert(inStream, outStream);
        }
        #endregion

        #region Private Helper Methods

        private bool InternalConvert(string sourcePath, string outPath)
        {
            // Each conversion assigns new P, Q and R objects, so none is shared with an earlier
            // conversion.
            _textDocument.P = new RXD();
            _textDocument.Q = new RFE();
            _textDocument.R = new LZD();

            // The renderer must load the source before its J result is handed to the text document
            // below.
            _wpfRenderer.AB(sourcePath);
            _textDocument.J = SharpVectors.Dom.Svg.SvgRectF.A;

            _textDocument.I((IBE)(_wpfRenderer.J as YEE));

            // If the result is not a DrawingGroup, false is returned, nothing is written and
            // DrawingGroup stays null.
            _drawingGroup = _textDocument.N as SW.Media.DrawingGroup;
            if (_drawingGroup == null)
            {
                return false;
            }

            return InternalConvert(_drawingGroup, sourcePath, outPath);
        }

        private bool InternalConvert(Stream sourceStream, string outPath)
        {
            _textDocument.P = new RXD();
            _textDocument.Q = new RFE();
            _textDocument.R = new LZD();

            _wpfRenderer.AB(sourceStream);
            _textDocument.J = SharpVectors.Dom.Svg.SvgRectF.A;

            _textDocument.I((IBE)(_wpfRenderer.J as YEE));

            _drawingGroup = _textDocument.N as SW.Media.DrawingGroup;
            if (_drawingGroup == null)
            {
                return false;
            }

            // We don't have source file path
            return InternalConvert(_drawingGroup, outPath, outPath);
        }

        private bool InternalConvert(TextReader sourceReader, string outPath)
        {
            _textDocument.P = new RXD();
            _textDocument.Q = new RFE();
            _textDocument.R = new LZD();

            _wpfRenderer.AB(sourceReader);
            _textDocument.J = SharpVectors.Dom.Svg.SvgRectF.A;

            _textDocument.I((IBE)(_wpfRenderer.J as YEE));

            _drawingGroup = _textDocument.N as SW.Media.DrawingGroup;
            if (_drawingGroup == null)
            {
                return false;
            }

            // We don't have source file path
            bool result = InternalConvert(_drawingGroup, outPath, outPath);

            return result;
        }

        private bool InternalConvert(XmlReader sourceReader, string outPath)
        {
            _textDocument.P = new RXD();
            _textDocument.Q = new RFE();
            _textDocument.R = new LZD();

            _wpfRenderer.AB(sourceReader);
            _textDocument.J = SharpVectors.Dom.Svg.SvgRectF.A;

            _textDocument.I((IBE)(_wpfRenderer.J as YEE));

            _drawingGroup = _textDocument.N as SW.Media.DrawingGroup;
            if (_drawingGroup == null)
            {
                return false;
            }

            // We don't have source file path
            bool result = InternalConvert(_drawingGroup, outPath, outPath);

            return result;
        }

        private bool InternalConvert(SW.Media.Drawing drawingInfo, string sourcePath, string outPath)
        {
            // Reset here so WriterError only reflects this save.
            _isWriterError = false;

            if (string.IsNullOrEmpty(outPath))
            {
                // Only file input reaches this branch, since the stream and reader overloads
                // reject an empty output path. For example, dir\pic.svg becomes dir\pic with the
                // YOE.B(3916) extension.
                string fileName = Path.GetFileNameWithoutExtension(sourcePath);
                string dirName  = Path.GetDirectoryName(sourcePath);
                outPath = Path.Combine(dirName, fileName + YOE.B(3916));
            }
            else
            {
                // A missing extension is appended and a different one is replaced, so out.txt
                // becomes out with the YOE.B(3916) extension. The comparison ignores case, so a
                // matching extension in other case is kept.
                string ext = Path.GetExtension(outPath);
                if (string.IsNullOrEmpty(ext))
                {
                    outPath = outPath + YOE.B(3916);
                }
                else if (!string.Equals(ext, YOE.B(3916), StringComparison.OrdinalIgnoreCase))
                {
                    outPath = Path.ChangeExtension(outPath, YOE.B(3916));
                }
            }

            // Attributes are reset to Normal first because File.Delete throws on a read-only file.
            if (File.Exists(outPath))
            {
                File.SetAttributes(outPath, FileAttributes.Normal);
                File.Delete(outPath);
            }

            // With AB set, the standard XamlWriter is used directly and any exception propagates
            // to the caller.
            if (AB)
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Indent = true;
                settings.OmitXmlDeclaration = true;
                settings.Encoding = Encoding.UTF8;

                using (FileStream writerFile = File.Create(outPath))
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(writerFile, settings))
                    {
                        System.Windows.Markup.XamlWriter.Save(drawingInfo, xmlWriter);
                    }
                }
            }
            else
            {
                try
                {
                    // Any exception from this writer, including I/O errors while creating the
                    // file, lands in the catch below.
                    GUD writer = new GUD(BB);
                    using (FileStream writerFile = File.Create(outPath))
                    {
                        writer.L(drawingInfo, writerFile);
                    }
                }
                catch
                {
                    // Set before the fallback, so WriterError reports the failure even when the
                    // fallback write succeeds.
                    _isWriterError = true;
                    if (_saveXaml)
                    {
                        // The partial output is kept under a new name before rewriting. An earlier
                        // copy with that name is replaced.
                        if (File.Exists(outPath))
                        {
                            string backupPath = outPath + YOE.B(3927);
                            if (File.Exists(backupPath))
                            {
                                File.SetAttributes(backupPath, FileAttributes.Normal);
                                File.Delete(backupPath);
                            }
                            File.Move(outPath, backupPath);
                        }
                        XmlWriterSettings settings = new XmlWriterSettings();
                        settings.Indent = true;
                        settings.OmitXmlDeclaration = true;
                        settings.Encoding = Encoding.UTF8;

                        using (FileStream writerFile = File.Create(outPath))
                        {
                            using (XmlWriter xmlWriter = XmlWriter.Create(writerFile, settings))
                            {
                                System.Windows.Markup.XamlWriter.Save(drawingInfo, xmlWriter);
                            }
                        }
                    }
                    else
                    {
                        // Without SaveXaml the exception is rethrown unchanged and the partly
                        // written file stays in place.
                        throw;
                    }
                }
            }

            if (Z)
            { // Compress the file...
                // The compressed copy sits beside the output with only the extension changed; any
                // existing copy is removed first.
                string zwpfFile = Path.ChangeExtension(outPath, YOE.B(3936));
                if (File.Exists(zwpfFile))
                {
                    File.SetAttributes(zwpfFile, FileAttributes.Normal);
                    File.Delete(zwpfFile);
                }

                FileStream sourceStream = new FileStream(outPath,
                    FileMode.Open, FileAccess.Read, FileShare.Read);
                // The whole file is read into memory in one Read call. If fewer bytes come back,
                // false is returned and no compressed copy is written.
                byte[] sourceBuffer = new byte[sourceStream.Length];
                int readCount = sourceStream.Read(sourceBuffer, 0, sourceBuffer.Length);
                if (readCount != sourceBuffer.Length)
                {
                    sourceStream.Close();
                    return false;
                }
                sourceStream.Close();

                FileStream destinationStream = File.Create(zwpfFile);
                // leaveOpen is true, so the GZip stream must be closed first to flush its trailer,
                // and the file stream is closed separately afterwards.
                GZipStream compressStream = new GZipStream(destinationStream,
                    CompressionMode.Compress, true);

                compressStream.Write(sourceBuffer, 0, sourceBuffer.Length);

                compressStream.Close();
                destinationStream.Close();

                // Set only after the compressed file has been fully written.
                _outputPath = zwpfFile;
            }

            // Set even if the XAML file is deleted just below.
            _outputFile = outPath;

            // When only Z is set, the plain file served as input for compression and is removed,
            // leaving only the compressed copy and a null OutputFile.
            if (!Y)
            {
                if (File.Exists(outPath))
                {
                    File.Delete(outPath);
                    _outputFile = null;
                }
            }

            return true;
        }
        #endregion
    }
}
