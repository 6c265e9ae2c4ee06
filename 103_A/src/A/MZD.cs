/*
 * Converts SVG input into a WPF DrawingGroup and writes that drawing back out as XAML,
 * gzip-compressed XAML or a raster image. Each public Read overload checks its argument, clears
 * the three output paths and calls the matching ReadInternal. That method gives _drawingServer new
 * P, Q and R objects, loads the input through _sgv_Settings.AB, renders it with _drawingServer.I
 * and keeps the result in _drawing. Only the file-path read goes on to write XAML itself, through
 * SaveInternal(String), into _directory and under the flags Y and Z. Every Save overload works on
 * _drawing, so a Read that produced a drawing must come first, and the paths actually written are
 * left in ImagePath, XamlPath and Xaml4zPath.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Io = System.IO;
using Wpf = System.Windows;
using SWS = SharpVectors.Dom.Svg;

namespace A
{
    /// <summary>
    /// BB, Y, Z and AB used below are inherited from LUD; here Y and Z decide in
    /// SaveInternal(String) whether the .xaml and the compressed copy are kept, and AB chooses
    /// which XAML writer runs first.
    /// </summary>
    internal sealed class MZD : LUD
    {
        /// <summary>
        /// Reset to false at the start of each stream, writer or file XAML save and set to true
        /// when GUD.L threw, even if the XamlWriter fallback then wrote the output; exposed through
        /// SaveXamlLastError.
        /// </summary>
        private bool _saveXamlLastError;
        /// <summary>
        /// When false, a GUD.L failure is rethrown to the caller; when true, the drawing is written
        /// again with WPF's XamlWriter instead.
        /// </summary>
        private bool _enableXAMLfallback = false;

        /// <summary>
        /// Full path of the last bitmap written by SaveInternal(string, string, AME); every Read
        /// sets it back to null.
        /// </summary>
        private string _imagePath;

        /// <summary>
        /// Path of the .xaml file written by SaveInternal(String); set back to null when that file
        /// is deleted because Y is false.
        /// </summary>
        private string _xamlPath;
        /// <summary>
        /// Set only when Z is true and the compressed copy was written.
        /// </summary>
        private string _xamlPath4Gz;

        /// <summary>
        /// Folder that receives XAML files from SaveInternal(String). It comes from the constructor
        /// or Read(String, DirectoryInfo), or, while still null, from the folder of the first SVG
        /// read by path; once set it stays for later reads of files in other folders, and
        /// Save(String, bool, bool) swaps it only for the length of its call.
        /// </summary>
        private DirectoryInfo _directory;
        /// <summary>
        /// Result of the last read; null before any read or when the conversion gave no
        /// DrawingGroup, in which case every Save throws InvalidOperationException.
        /// </summary>
        private DrawingGroup _drawing;
        /// <summary>
        /// Both helpers are built once in the constructor and reused by every read; each
        /// ReadInternal replaces the P, Q and R objects on _drawingServer before loading.
        /// </summary>
        private UGE _sgv_Settings;
        private ASD _drawingServer;

        /// <summary>
        /// Passes false for both save flags and no directory, so the first Read(String) takes its
        /// output folder from the SVG file's location.
        /// </summary>
        public MZD(RJE context)
          : this(false, false, null, context)
        {
        }

        public MZD(bool saveXaml, bool saveGz, DirectoryInfo directory, RJE context)
      : base(saveXaml, saveGz, context)
        {
            // _drawingServer must exist first because UGE receives it, cast to ZRD, together with
            // 640.0 and 480.0 as constructor arguments.
            _drawingServer = new ASD(BB);
            _sgv_Settings = new UGE(640.0, 480.0, (ZRD)_drawingServer);

            _directory = directory;
            // A given folder is created at once when missing, so File.Create under it in
            // SaveInternal(String) has a place to write; a null directory is left for Read(String)
            // to fill in.
            if (_directory != null)
            {
                if (!_directory.Exists)
                {
                    _directory.Create();
                }
            }
        } // MZD::ctor()

        //--------------------------------------------------------------------
        // Properties

        public bool SaveXamlLastError
        {
            get { return _saveXamlLastError; }
        }

        public bool EnableFallbackXamlParser
        {
            get { return _enableXAMLfallback; }
            set { _enableXAMLfallback = value; }
        }

        /// <summary>
        /// Same object as _drawing: null until a read produced a DrawingGroup.
        /// </summary>
        public DrawingGroup Drawings
        {
            get { return _drawing; }
        }

        public String ImagePath
        {
            get { return _imagePath; }
        }

        public String XamlPath
        {
            get { return _xamlPath; }
        }

        public String Xaml4zPath
        {
            get { return _xamlPath4Gz; }
        }

        //--------------------------------------------------------------------

        public DrawingGroup Read(String svgPath)
        {
            // Checks run in the order null, empty, file missing, and each throws before any field
            // changes, so a rejected call keeps the drawing and output paths of the previous read.
            if (svgPath == null)
            {
                throw new ArgumentNullException(YOE.B(3092), YOE.B(3115));
            }

            if (svgPath.Length == 0)
            {
                throw new ArgumentException(YOE.B(3212), YOE.B(3092));
            }

            if (!File.Exists(svgPath))
            {
                throw new ArgumentException(YOE.B(3285), YOE.B(3092));
            }

            if (_directory == null)
            {
                // Made absolute before taking its folder so a bare name such as plan.svg yields
                // the current directory rather than an empty folder name; when _directory is
                // already set the path is passed on unchanged.
                svgPath = Path.GetFullPath(svgPath);

                _directory = new DirectoryInfo(Path.GetDirectoryName(svgPath));
            }

            // Output paths are cleared before reading so that a read which saves nothing does not
            // leave paths that belong to an earlier drawing.
            _imagePath = null;
            _xamlPath = null;
            _xamlPath4Gz = null;

            return ReadInternal(svgPath);
        }

        /// <summary>
        /// Unlike the path overload there is no existence check, and the Uri read writes no XAML;
        /// the same holds for the stream and reader overloads.
        /// </summary>
        public DrawingGroup Read(Uri svgUri)
        {
            if (svgUri == null)
            {
                throw new ArgumentNullException(YOE.B(10051), YOE.B(3115));
            }

            _imagePath = null;
            _xamlPath = null;
            _xamlPath4Gz = null;

            return ReadInternal(svgUri);
        }


        public DrawingGroup Read(Stream svgStream)
        {
            if (svgStream == null)
            {
                throw new ArgumentNullException(YOE.B(3350), YOE.B(3115));
            }

            _imagePath = null;
            _xamlPath = null;
            _xamlPath4Gz = null;

            return ReadInternal(svgStream);
        }

        public DrawingGroup Read(TextReader svgReader)
        {
            if (svgReader == null)
            {
                throw new ArgumentNullException(YOE.B(3614), YOE.B(3115));
            }

            _imagePath = null;
            _xamlPath = null;
            _xamlPath4Gz = null;

            return ReadInternal(svgReader);
        }

        public DrawingGroup Read(XmlReader svgReader)
        {
            if (svgReader == null)
            {
                throw new ArgumentNullException(YOE.B(3614), YOE.B(3115));
            }

            _imagePath = null;
            _xamlPath = null;
            _xamlPath4Gz = null;

            return ReadInternal(svgReader);
        }

        /// <summary>
        /// Replaces _directory even with null, in which case Read(String) derives the folder from
        /// the SVG path; a given folder is created if missing before the read.
        /// </summary>
        public DrawingGroup Read(String svgPath, DirectoryInfo directory)
        {
            _directory = directory;

            if (_directory != null)
            {
                if (!_directory.Exists)
                {
                    _directory.Create();
                }
            }

            _imagePath = null;
            _xamlPath = null;
            _xamlPath4Gz = null;

            return Read(svgPath);
        }

        /// <summary>
        /// Writes the current drawing as XAML into xamlPath's folder, with overwrite standing in
        /// for Y (keep the .xaml) and compress for Z (add the compressed copy); with both false
        /// SaveInternal(String) writes nothing and false is returned.
        /// </summary>
        public bool Save(String xamlPath, bool overwrite, bool compress)
        {
            if (_drawing == null)
            {
                throw new InvalidOperationException(YOE.B(10064));
            }

            // Previous flag values are kept so the finally block can put them back.
            bool overwriteXaml = this.Y;
            bool overwriteGz = this.Z;

            this.Y = overwrite;
            this.Z = compress;

            DirectoryInfo tempDirectory = this._directory;

            // GetFullPath first so a bare file name still yields a folder for DirectoryInfo.
            xamlPath = Path.GetFullPath(xamlPath);
            _directory = new DirectoryInfo(Path.GetDirectoryName(xamlPath));

            bool result;
            try
            {
                result = SaveInternal(xamlPath);
            }
            finally
            {
                // Flags and folder are restored even when SaveInternal throws, so later
                // Read(String) calls write with the object's own settings again.
                Y = overwriteXaml;
                Z = overwriteGz;

                this._directory = tempDirectory;
            }

            return result;
        }

        public bool Save(TextWriter textWriter)
        {
            // In this and the Stream overload the argument is checked before the drawing, so a
            // null argument is reported even when nothing has been read yet.
            if (textWriter == null)
            {
                throw new ArgumentNullException(YOE.B(10175), YOE.B(10196));
            }
            if (_drawing == null)
            {
                throw new InvalidOperationException(YOE.B(10064));
            }

            return SaveInternal(textWriter);
        }
        public bool Save(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(YOE.B(7181), YOE.B(10338));
            }
            if (_drawing == null)
            {
                throw new InvalidOperationException(YOE.B(10064));
            }

            return SaveInternal(stream);
        }

        /// <summary>
        /// Writes only a bitmap; xamlPath supplies just the file name. With a null directory the
        /// image goes beside xamlPath; otherwise the directory is created if missing and the image
        /// is named after xamlPath's base name there, e.g. plan.xaml with format C becomes plan
        /// plus C's extension inside that directory.
        /// </summary>
        public bool Save(String xamlPath, DirectoryInfo directory, AME format)
        {
            if (directory == null)
            {
                return SaveInternal(xamlPath, string.Empty, format);
            }
            else
            {
                if (!directory.Exists)
                {
                    directory.Create();
                }

                string bitmapExt = GetImageExtension(format);

                string imagePath = Path.GetFileNameWithoutExtension(xamlPath);
                string fullPath = Path.Combine(directory.FullName, imagePath + bitmapExt);

                return SaveInternal(xamlPath, fullPath, format);
            }
        }

        /// <summary>
        /// A null fileInfo becomes an empty path, which SaveInternal treats as no image path and so
        /// places the image beside xamlPath; otherwise the file's full name is used, with its
        /// extension adjusted to the format.
        /// </summary>
        public bool Save(String xamlPath, FileInfo fileInfo, AME format)
        {
            string fullPath;
            if (fileInfo != null)
            {
                fullPath = fileInfo.FullName;
            }
            else
            {
                fullPath = string.Empty;
            }

            return SaveInternal(xamlPath, fullPath, format);
        }

        //--------------------------------------------------------------------
        // ReadInternal()

        private DrawingGroup ReadInternal(String imagePath)
        {
            this._drawingServer.P = new RXD();

            _drawingServer.Q = new RFE();

            _drawingServer.R = new LZD();

            // New reader settings for each read: whitespace is dropped, DTDs are processed, and
            // with XmlResolver null no external DTD or entity is fetched.
            _sgv_Settings.Z = new XmlReaderSettings();
            _sgv_Settings.Z.IgnoreWhitespace = true;
            _sgv_Settings.Z.ProhibitDtd = false;
            _sgv_Settings.Z.XmlResolver = null;

            _sgv_Settings.AB(imagePath);

            _drawingServer.J = SWS.SvgRectF.A;

            _drawingServer.I(_sgv_Settings.J as YEE);

            // N is taken as a DrawingGroup; any other type gives null, so the method returns null,
            // _drawing stays null and later saves throw.
            _drawing = _drawingServer.N
                as DrawingGroup;

            if (_drawing == null)
            {
                return null;
            }

            // Only this path overload writes XAML while reading. Its false result, given when
            // _directory is missing or Y and Z are both false, is not checked, while an exception
            // from a failed GUD.L without fallback leaves Read and reaches the caller although
            // _drawing is already set.
            SaveInternal(imagePath);

            return _drawing;
        }  // MZD::ReadInternal(String)

        private DrawingGroup ReadInternal(Stream svgStream)
        {
            this._drawingServer.P = new RXD();

            _drawingServer.Q = new RFE();

            _drawingServer.R = new LZD();

            this._sgv_Settings.Z = new XmlReaderSettings();
            this._sgv_Settings.Z.IgnoreWhitespace = true;
            this._sgv_Settings.Z.ProhibitDtd = false;
            this._sgv_Settings.Z.XmlResolver = null;

            this._sgv_Settings.AB(svgStream);

            _drawingServer.J = SWS.SvgRectF.A;

            _drawingServer.I(_sgv_Settings.J as YEE);

            _drawing = _drawingServer.N
                as DrawingGroup;

            if (_drawing == null)
            {
                return null;
            }

            return _drawing;
        } // MZD::ReadInternal(Stream svgStream)

        private DrawingGroup ReadInternal(Uri svgUri)
        {
            this._drawingServer.P = new RXD();

            _drawingServer.Q = new RFE();

            _drawingServer.R = new LZD();

            this._sgv_Settings.Z = new XmlReaderSettings();
            this._sgv_Settings.Z.IgnoreWhitespace = true;
            this._sgv_Settings.Z.ProhibitDtd = false;
            this._sgv_Settings.Z.XmlResolver = null;

            this._sgv_Settings.AB(svgUri);

            _drawingServer.J = SWS.SvgRectF.A;

            _drawingServer.I(_sgv_Settings.J as YEE);

            _drawing = _drawingServer.N
                as DrawingGroup;

            if (_drawing == null)
            {
                return null;
            }

            return _drawing;
        } // MZD::ReadInternal(Uri svgUri)

        private DrawingGroup ReadInternal(TextReader textReader)
        {
            this._drawingServer.P = new RXD();

            _drawingServer.Q = new RFE();

            _drawingServer.R = new LZD();

            // No XmlReaderSettings are installed here or in the XmlReader overload, so
            // _sgv_Settings.Z keeps whatever the last path, stream or Uri read set, or UGE's own
            // value before any such read.
            this._sgv_Settings.AB(textReader);

            _drawingServer.J = SWS.SvgRectF.A;

            _drawingServer.I(_sgv_Settings.J as YEE);

            _drawing = _drawingServer.N
                as DrawingGroup;

            if (_drawing == null)
            {
                return null;
            }

            return _drawing;
        } // MZD::ReadInternal(TextReader textReader)

        private DrawingGroup ReadInternal(XmlReader xmlReader)
        {
            this._drawingServer.P = new RXD();

            _drawingServer.Q = new RFE();

            _drawingServer.R = new LZD();

            this._sgv_Settings.AB(xmlReader);

            _drawingServer.J = SWS.SvgRectF.A;

            _drawingServer.I(_sgv_Settings.J as YEE);

            _drawing = _drawingServer.N
                as DrawingGroup;

            if (_drawing == null)
            {
                return null;
            }
            return _drawing;
        }  // MZD::ReadInternal(XmlReader xmlReader)

        //--------------------------------------------------------------------
        // SaveInternal()

        private bool SaveInternal(Stream stream)
        {
            // Cleared first so the flag describes only this save.
            _saveXamlLastError = false;

            // write XAML-data to the stream

            if (AB)
            {
                // With AB set, WPF's XamlWriter is used directly; its exceptions propagate and do
                // not set _saveXamlLastError.
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.OmitXmlDeclaration = true;
                xmlSettings.Encoding = Encoding.UTF8;

                // XmlWriter.Create leaves the caller's stream open by default because CloseOutput
                // is false; disposing the writer flushes the XAML into the stream.
                using (XmlWriter xw = XmlWriter.Create(stream, xmlSettings))
                {
                    System.Windows.Markup.XamlWriter.Save(this._drawing, xw);
                }
            }
            else
            {
                try
                {
                    GUD gsw = new GUD(BB);
                    gsw.L(this._drawing, stream);
                }
                catch
                {
                    // Set before the fallback runs, so it stays true even when the fallback
                    // succeeds.
                    _saveXamlLastError = true;

                    if (_enableXAMLfallback)
                    {
                        XmlWriterSettings xmlSettings = new XmlWriterSettings();
                        xmlSettings.Indent = true;
                        xmlSettings.OmitXmlDeclaration = true;
                        xmlSettings.Encoding = Encoding.UTF8;

                        using (XmlWriter xw = XmlWriter.Create(stream, xmlSettings))
                        {
                            System.Windows.Markup.XamlWriter.Save(this._drawing, xw);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            } // else

            // Every path that does not throw returns true.
            return true;
        }  // SaveInternal(Stream stream)


        private bool SaveInternal(TextWriter textWriter)
        {
            _saveXamlLastError = false;

            // write XAML-data to the TextWriter

            if (AB)
            {
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.OmitXmlDeclaration = true;
                xmlSettings.Encoding = Encoding.UTF8;

                // As with streams, the caller's TextWriter stays open after the XmlWriter is
                // disposed.
                using (XmlWriter xw = XmlWriter.Create(textWriter, xmlSettings))
                {
                    System.Windows.Markup.XamlWriter.Save(this._drawing, xw);
                }
            }
            else
            {
                try
                {
                    GUD gsw = new GUD(BB);
                    gsw.L(_drawing, textWriter);
                }
                catch
                {
                    _saveXamlLastError = true;

                    if (_enableXAMLfallback)
                    {
                        XmlWriterSettings xmlSettings = new XmlWriterSettings();
                        xmlSettings.Indent = true;
                        xmlSettings.OmitXmlDeclaration = true;
                        xmlSettings.Encoding = Encoding.UTF8;

                        using (XmlWriter xw = XmlWriter.Create(textWriter, xmlSettings))
                        {
                            System.Windows.Markup.XamlWriter.Save(_drawing, xw);
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            } // else

            return true;
        }  // SaveInternal(TextWriter textWriter)


        private bool SaveInternal(String xamlPath)
        {
            // Nothing is written without a folder or when both Y and Z are false; the caller
            // receives false.
            if (_directory == null || (!this.Y && !this.Z))
            {
                return false;
            }

            _saveXamlLastError = false;

            // Only the file name of xamlPath counts: its folder and extension are dropped and the
            // file goes into _directory with the extension from YOE.B(3916), so other/plan.txt
            // becomes plan plus that extension in _directory.
            string xamlName = Path.GetFileNameWithoutExtension(xamlPath);
            string xaml = Path.Combine(_directory.FullName, xamlName + YOE.B(3916));

            // An existing file is set to Normal first so a read-only attribute does not block the
            // delete.
            if (File.Exists(xaml))
            {
                File.SetAttributes(xaml, FileAttributes.Normal);
                File.Delete(xaml);
            }

            if (AB)
            {
                XmlWriterSettings xmlSettings = new XmlWriterSettings();
                xmlSettings.Indent = true;
                xmlSettings.OmitXmlDeclaration = true;
                xmlSettings.Encoding = Encoding.UTF8;

                using (FileStream fs = File.Create(xaml))
                {
                    using (XmlWriter xw = XmlWriter.Create(fs, xmlSettings))
                    {
                        System.Windows.Markup.XamlWriter.Save(_drawing, xw);
                    }
                }
            }
            else
            {
                try
                {
                    GUD gsw = new GUD(BB);
                    using (FileStream fs = File.Create(xaml))
                    {
                        gsw.L(this._drawing, fs);
                    }
                }
                catch
                {
                    _saveXamlLastError = true;

                    if (_enableXAMLfallback)
                    {
                        // keep the failed output aside
                        if (File.Exists(xaml))
                        {
                            // File.Delete does nothing when the backup name is free, and File.Move
                            // throws when its target exists, so any older backup is removed first.
                            File.Delete(xaml + YOE.B(3927));
                            File.Move(xaml, xaml + YOE.B(3927));
                        }

                        XmlWriterSettings xmlSettings = new XmlWriterSettings();

                        xmlSettings.Indent = true;
                        xmlSettings.OmitXmlDeclaration = true;
                        xmlSettings.Encoding = Encoding.UTF8;

                        // The fallback writes a fresh file under the original name.
                        using (FileStream fs = File.Create(xaml))
                        {
                            using (XmlWriter xw = XmlWriter.Create(fs, xmlSettings))
                            {
                                System.Windows.Markup.XamlWriter.Save(_drawing, xw);
                            }
                        }
                    }
                    else
                    {
                        throw;
                    }
                }
            } // else

            // Gzipped below:
            if (this.Z)
            {
                // The compressed copy is made from the finished .xaml file, so that file is
                // written even when Y is false and only removed afterwards.
                string xamlGz = Path.ChangeExtension(xaml, YOE.B(3936));
                if (File.Exists(xamlGz))
                {
                    File.SetAttributes(xamlGz, FileAttributes.Normal);
                    File.Delete(xamlGz);
                }

                // The whole file is read into memory with one Read call; if that returns fewer
                // bytes than the length, the method returns false with no compressed file and with
                // XamlPath still null.
                FileStream fsSrc = new FileStream(xaml, FileMode.Open, FileAccess.Read, FileShare.Read);
                byte[] bytes = new byte[fsSrc.Length];

                int num = fsSrc.Read(bytes, 0, bytes.Length);

                if (num != bytes.Length)
                {
                    fsSrc.Close();
                    return false;
                }
                fsSrc.Close();

                FileStream fsDst = File.Create(xamlGz);
                // leaveOpen is true, so closing gzip flushes the compressed data and trailer
                // without closing fsDst, which is closed next; that order must stay.
                Io.Compression.GZipStream gzip = new Io.Compression.GZipStream(fsDst, Io.Compression.CompressionMode.Compress, true);

                gzip.Write(bytes, 0, bytes.Length);
                gzip.Close();
                fsDst.Close();

                _xamlPath4Gz = xamlGz;
            }

            // With Y true and Z false only the .xaml remains; with Y false and Z true the .xaml is
            // deleted below, XamlPath goes back to null and Xaml4zPath holds the result.
            _xamlPath = xaml;

            // Delete xaml-file, save the drawing as .xaml.gzip format only
            if (!this.Y)
            {
                if (File.Exists(xaml))
                {
                    File.Delete(xaml);
                    _xamlPath = null;
                }
            }
            return true;

        }  // SaveInternal(String xamlPath)


        /// <summary>
        /// Maps the six AME values to WPF encoders; any other value falls back to PngBitmapEncoder,
        /// the same case as D, which GetImageExtension also uses for unknown values.
        /// </summary>
        private static BitmapEncoder CreateEncoder(string destPath,
                                                   AME format)
        {
            BitmapEncoder encoder = null;

            switch (format)
            {
                case AME.A: // Bmp
                    {
                        encoder = new BmpBitmapEncoder();
                        break;
                    }
                case AME.B: // Gif
                    {
                        encoder = new GifBitmapEncoder();
                        break;
                    }
                case AME.C: // Jpg
                    {
                        encoder = new JpegBitmapEncoder();
                        break;
                    }
                case AME.D: // Png
                    {
                        encoder = new PngBitmapEncoder();
                        break;
                    }
                case AME.E: // Tif
                    {
                        encoder = new TiffBitmapEncoder();
                        break;
                    }
                case AME.F: // Wmp
                    {
                        encoder = new WmpBitmapEncoder();
                        break;
                    }
            }  //switch
            if (encoder == null)
            {
                encoder = new PngBitmapEncoder();
            }
            return encoder;
        }   // CreateEncoder()

        /// <summary>
        /// Returns the file extension for each format; an unknown value gets D's extension, so file
        /// name and encoder agree.
        /// </summary>
        private static string GetImageExtension(AME format)
        {
            AME sw0 = format;

            switch (sw0)
            {
                case AME.A: return YOE.B(3862);
                case AME.B: return YOE.B(3871);
                case AME.C: return YOE.B(3880);
                case AME.D: return YOE.B(3889);
                case AME.E: return YOE.B(3898);
                case AME.F: return YOE.B(3907);
                default: return YOE.B(3889);
            }
        } // GetImageExtension()


        /// <summary>
        /// Renders the drawing to a bitmap file: first the target path is settled, then the drawing
        /// is drawn into a visual, rasterized and encoded.
        /// </summary>
        private bool SaveInternal(string xamlPath, string imagePath, AME format)
        {
            if (this._drawing == null)
            {
                throw new InvalidOperationException(YOE.B(10064));
            }

            string imageExtension = GetImageExtension(format);
            string realPath = null;

            // Four cases: an empty image path puts the image beside xamlPath under its base name;
            // a path without extension gets the format's extension appended; a different
            // extension, compared ignoring case, is replaced; a matching one is kept as given.
            if (string.IsNullOrEmpty(imagePath))
            {
                string imageName = Path.GetFileNameWithoutExtension(xamlPath);
                string directory = Path.GetDirectoryName(xamlPath);
                realPath = Path.Combine(directory, imageName + imageExtension);
            }
            else
            {
                string extension = Path.GetExtension(imagePath);
                if (string.IsNullOrEmpty(extension))
                {
                    realPath = imagePath + imageExtension;
                }
                else if (!string.Equals(extension, imageExtension,
                          StringComparison.OrdinalIgnoreCase))
                {
                    realPath = Path.ChangeExtension(imagePath, imageExtension);
                }
                else
                {
                    realPath = imagePath;
                }
            }

            // The target folder is created when missing so File.Create below can write there.
            string dir = Path.GetDirectoryName(realPath);
            if (!Directory.Exists(dir))
            {
                DirectoryInfo sw = Directory.CreateDirectory(dir);
            }

            BitmapEncoder bme = CreateEncoder(imageExtension, format);

            // Bounds are in device-independent units, and at 96 DPI one unit is one pixel; casting
            // to int truncates, so bounds of 100.7 by 50.2 give a 100 by 50 pixel image.
            Wpf.Rect rBnd = this._drawing.Bounds;

            int imgWidth6 = (int)rBnd.Width;
            int imgHeight6 = (int)rBnd.Height;

            double xDPI = 96.0;
            double yDPI = 96.0;

            System.Windows.Media.DrawingVisual visual = new DrawingVisual();
            DrawingContext context = visual.RenderOpen();
            // Shifting by the negative bounds origin moves the drawing's top-left corner to pixel
            // (0, 0); with bounds starting at (20, 30) the image would otherwise have 20 empty
            // columns on the left and lose 20 on the right, and likewise 30 rows.
            context.PushTransform(new TranslateTransform(-rBnd.X, -rBnd.Y));
            context.DrawDrawing(this._drawing);
            context.Pop();
            // The drawing context must be closed before the visual is rendered, because its
            // content is committed only on Close.
            context.Close();

            // Pbgra32 keeps an alpha channel, so areas the drawing does not cover stay transparent
            // in encoders that keep alpha.
            System.Windows.Media.Imaging.RenderTargetBitmap bmp =
               new RenderTargetBitmap
                        (imgWidth6, imgHeight6, xDPI, yDPI, PixelFormats.Pbgra32);
            bmp.Render(visual);

            bme.Frames.Add(BitmapFrame.Create(bmp));

            using (FileStream fs = File.Create(realPath))
            {
                bme.Save(fs);
            }

            // Set only after the encoder has finished writing, so a failure leaves ImagePath at
            // its earlier value.
            _imagePath = realPath;
            return true;
        } // SaveInternal(string, string, AME)

    } // class MZD
}
