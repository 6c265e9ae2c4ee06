/*
 * Public entry points for the Windows Forms dialogs: file descriptors, selection results and the
 * static ImGearWinForms facade. ImGearLocalFile opens disk files. ImGearRemoteFile downloads,
 * uploads or streams a URL with its credentials and optional proxy. The selection methods build a
 * format array, show a file box over it, and map the chosen FormatIndex back into that same array
 * to return an immutable selection, or null when cancelled. LoadPage and SavePage handle the whole
 * round trip: they pick the source through a dialog, open the stream, load through IGPageLoader or
 * save, then close the resources. ImGearWinForms also manages one shared warnings box and an
 * optional handler for unhandled exceptions on the UI thread.
 */
namespace ImageGear.Windows.Forms
{
    using System;
	using System.Drawing;
    using System.Net;
    using System.Text;
	using System.Windows.Forms;

	using ImageGear.Core;
	using ImageGear.Formats;
    using ImageGear.ART;

	// API classes

	public class ImGearFile
	{
		/// <summary>
		/// For ImGearLocalFile this holds a disk path; for ImGearRemoteFile it holds the URL given
		/// to WebRequest.Create and ImGearWebStream.
		/// </summary>
		public string Path;

		protected ImGearFile(string path)
		{
			this.Path = path;
		}
	}

	public class ImGearLocalFile : ImGearFile
	{
		/// <summary>
		/// Path starts empty here and must be set before either Open method is called.
		/// </summary>
		public ImGearLocalFile()
			: this(string.Empty)
		{
		}

		public ImGearLocalFile(string path)
			: base(path)
		{
		}

		public System.IO.FileStream OpenToRead()
		{
			// FileShare.Read lets other readers open the file at the same time but keeps writers
			// out while this stream is open.
			return new System.IO.FileStream(this.Path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
		}

		public System.IO.FileStream OpenToWrite()
		{
			// The file is created if it is missing and held exclusively, with FileShare.None,
			// until the stream is closed.
			return new System.IO.FileStream(this.Path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.None);
		}
	}

	public class ImGearRemoteFile : ImGearFile
	{
		/// <summary>
		/// Both the Download and Upload loops copy in blocks of this size.
		/// </summary>
		private static readonly int transferBlockSize = 8 * 1024; // 8K.

		public string UserName;
		public string Password;
		public string Domain;
		public bool UseProxy;
		public string ProxyAddress;
		public int ProxyPort;
		/// <summary>
		/// When true, LoadPage reads through CreateWebStream; when false, it reads the response
		/// stream of a plain WebRequest.
		/// </summary>
		public bool UseImGearWebStream = true;

		public ImGearRemoteFile()
			: this(string.Empty)
		{
		}

		public ImGearRemoteFile(string url)
			: base(url)
		{
		}

		/// <summary>
		/// The whole response is copied into memory, so a large remote file is held fully in RAM.
		/// The caller owns the returned stream.
		/// </summary>
		public System.IO.MemoryStream Download()
		{
			System.Net.WebRequest request = this.CreateRequest();

			using (System.Net.WebResponse response = request.GetResponse())
			{
				using (System.IO.Stream remoteContent = response.GetResponseStream())
				{
					int count;
					byte[] bytes = new byte[transferBlockSize];
					System.IO.MemoryStream localContent = new System.IO.MemoryStream();

					while ((count = remoteContent.Read(bytes, 0, transferBlockSize)) != 0)
					{
						localContent.Write(bytes, 0, count);
					}

					// Writing leaves Position at the end, so it is reset to 0 to let the caller
					// read from the start.
					localContent.Position = 0;

					return localContent;
				}
			}
		}

		public void Upload(System.IO.Stream localContent)
		{
			System.Net.WebRequest request = this.CreateRequest();

			request.Method = "PUT";
			// Only the bytes from the current position onward are sent. For example, a 10000-byte
			// stream at position 0 declares 10000; this is why SavePage rewinds before uploading.
			request.ContentLength = localContent.Length - localContent.Position;

			using (System.IO.Stream remoteContent = request.GetRequestStream())
			{
				int count;
				byte[] bytes = new byte[transferBlockSize];

				// A 10000-byte stream goes out in two writes, 8192 bytes and then 1808 bytes.
				while ((count = localContent.Read(bytes, 0, transferBlockSize)) != 0)
				{
					remoteContent.Write(bytes, 0, count);
				}
			}
		}

		public System.Net.WebRequest CreateRequest()
		{
			System.Net.WebRequest request = System.Net.WebRequest.Create(this.Path);

			// Credentials are rebuilt from UserName, Password and Domain on every request.
			request.Credentials = new System.Net.NetworkCredential(this.UserName, this.Password, this.Domain);

			if (this.UseProxy)
			{
				// A positive ProxyPort uses the address and port together; zero or a negative
				// value uses the address alone.
				request.Proxy = (0 < this.ProxyPort) 
					? new System.Net.WebProxy(this.ProxyAddress, this.ProxyPort) 
					: new System.Net.WebProxy(this.ProxyAddress);
			}

			return request;
		}

		/// <summary>
		/// Applies the same credential and proxy rules as CreateRequest, but returns an
		/// ImGearWebStream over the URL instead of a request.
		/// </summary>
		public System.IO.Stream CreateWebStream()
		{
			System.Net.NetworkCredential credentials = new System.Net.NetworkCredential(this.UserName, this.Password, this.Domain);              
			System.Net.IWebProxy proxy = null;
			
			if (this.UseProxy)
			{
				proxy = 0 < this.ProxyPort ? new System.Net.WebProxy(this.ProxyAddress, this.ProxyPort) : new System.Net.WebProxy(this.ProxyAddress);
			}

			return new ImGearWebStream(this.Path, credentials, proxy);
		}
	}

	public class ImGearSavingSelection
	{
	    /// <summary>
	    /// The constructors of the selection types are internal, so only this assembly creates
	    /// them. The fields are readonly once built.
	    /// </summary>
	    public readonly ImGearFile              File;
	    public readonly ImGearSavingFormats     Format;

	    internal ImGearSavingSelection(ImGearFile file, ImGearSavingFormats format)
	    {
		    this.File = file;
		    this.Format = format;
	    }
	}

    public class ImGearARTSavingSelection
    {
        public readonly ImGearFile File;
        public readonly ImGearARTSaveType Format;

        internal ImGearARTSavingSelection(ImGearFile file, ImGearARTSaveType format)
        {
            this.File = file;
            this.Format = format;
        }
    }

    public class ImGearARTLoadingSelection
    {
        public readonly ImGearFile File;
        public readonly ImGearARTSaveType Format;

        internal ImGearARTLoadingSelection(ImGearFile file, ImGearARTSaveType format)
        {
            this.File = file;
            this.Format = format;
        }
    }

	public sealed class ImGearWinForms
	{
		/// <summary>
		/// Each pair of values gives the minimum and maximum zoom, one pair for the main view and
		/// one for the thumbnail control.
		/// </summary>
		internal enum Constants
		{
			IG_ZOOM_MAX                 = 500,
			IG_ZOOM_MIN                 = 1,
			IG_THUMBCTL_ZOOM_MAX        = 50,
			IG_THUMBCTL_ZOOM_MIN        = 1 
		}

		//
		// Global exception handling.
		//

		static private void ProcessThreadException(object sender, System.Threading.ThreadExceptionEventArgs args)
		{
			// The detailed exception box is tried first. If showing it throws, a plain message box
			// is tried instead.
			try
			{
				using (IGExceptionInfoBox box = new IGExceptionInfoBox(args.Exception))
				{
					box.ShowDialog();
				}
			}
			catch (Exception exception)
			{
				// The result defaults to Abort, so the application exits if even the message box
				// fails.
				DialogResult result = DialogResult.Abort;

				try
				{
					result = MessageBox.Show(exception.Message, "Fatal Error", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Stop);
				}
				catch
				{}

				// Retry and Ignore both leave the application running.
				if (DialogResult.Abort == result)
				{
					Application.Exit();
				}
			}
		}

		public static void ShowAboutBox(IWin32Window owner, string sampleName)
		{
			using (IGAboutBox box = new IGAboutBox(sampleName))
			{
				box.ShowDialog(owner);
			}
		}

		public static void ShowExceptionInfo(IWin32Window owner, Exception exception)
		{
			using (IGExceptionInfoBox box = new IGExceptionInfoBox(exception))
			{
				box.ShowDialog(owner);
			}
		}

		/// <summary>
		/// One shared delegate instance lets UnRegisterExceptionHandler remove exactly the handler
		/// that RegisterExceptionHandler added.
		/// </summary>
		static System.Threading.ThreadExceptionEventHandler exceptionHandler = new System.Threading.ThreadExceptionEventHandler(ProcessThreadException);

		public static void RegisterExceptionHandler()
		{
			// Each call adds the handler again, so each call should be paired with one
			// UnRegisterExceptionHandler.
			Application.ThreadException += exceptionHandler;
		}

		public static void UnRegisterExceptionHandler()
		{
			Application.ThreadException -= exceptionHandler;
		}

		//
		// Page loading
		//

		public static ImGearLoadingSelection SelectLocalFileToLoad(IWin32Window owner, string dialogTitle)
		{
			return SelectFileToLoad(owner, dialogTitle, false);
		}

		public static ImGearLoadingSelection SelectRemoteFileToLoad(IWin32Window owner, string dialogTitle)
		{
			return SelectFileToLoad(owner, dialogTitle, true);
		}

		public static ImGearLoadingSelectionEx SelectLocalFileToLoadEx(IWin32Window owner)
		{
			// Each filter pair becomes display text and pattern separated by null characters, and
			// the extra trailing nulls end the list. For example, "All Files (*.*)|*.*" becomes
			// "All Files (*.*)\0*.*\0".
			StringBuilder filter = new StringBuilder();

			foreach (IGLoadingFormat format in IGLoadingFormat.GetAvailable())
			{
				filter.Append(format.Filter);
				filter.Append('\0');
			}

			filter.Append("\0\0\0\0");
			filter.Replace("|", "\0");

			using (OpenFileDialogEx dialog = new OpenFileDialogEx("All Files", filter.ToString(), owner))
			{
				if (dialog.Show())
				{
					// Returns null when the dialog is not confirmed.
					return new ImGearLoadingSelectionEx(new ImGearLocalFile(dialog.SelectedPath), dialog.FileFormat, dialog.SelectedPageIndex);
				}
			}

			return null;
		}

		public static ImGearLoadingSelection SelectFileToLoad(IWin32Window owner, string title, bool selectRemote)
		{
			// The same array is passed to the box and then indexed with FormatIndex, so the index
			// always refers to this sorted order.
			IGLoadingFormat[] formats = IGLoadingFormat.GetAvailable();

			if (selectRemote)
			{
				using (IGRemoteFileBox box = new IGRemoteFileBox(formats))
				{
					box.Title = title;

					if (DialogResult.OK == box.ShowDialog(owner))
					{
						return new ImGearLoadingSelection(box.File, formats[box.FormatIndex].ID);
					}
				}
			}
			else
			{
				using (IGLocalFileBox box = new IGLocalFileBox(formats))
				{
					box.Title = title;

					if (DialogResult.OK == box.ShowDialog(owner))
					{
						return new ImGearLoadingSelection(box.File, formats[box.FormatIndex].ID);
					}
				}
			}

			return null;
		}

		public static ImGearPage SelectFileToLoadWithAdjust(IWin32Window owner, string dialogTitle, bool selectRemote)
		{
			ImGearLoadingSelection selection = SelectFileToLoad(owner, dialogTitle, selectRemote);

			if (selection != null)
			{
				// A local file is opened directly, while a remote file is downloaded fully into
				// memory first. Either stream is disposed after the load.
				using (System.IO.Stream stream = (selection.File is ImGearLocalFile) ? 
                    ((ImGearLocalFile)selection.File).OpenToRead() : 
        ((ImGearRemoteFile)selection.File).Download())
				{
					// Always loads page 0 with null options, so the adjuster is chosen with null
					// options as well.
					using (IGPageLoader loader = new IGPageLoader(stream, 0, null))
					{
						return loader.Run(owner);
					}
				}
			}

			return null;
		}

		public static ImGearSavingSelection SelectLocalFileToSave(IWin32Window owner, string title, ImGearPage page, ImGearRasterConversionModes conversionMode)
		{
			return SelectFileToSave(owner, title, page, false, conversionMode);
		}

        public static ImGearSavingSelection SelectLocalFileToSave(IWin32Window owner, string title, ImGearPage page)
		{
			return SelectFileToSave(owner, title, page, false, 0);
		}

		public static ImGearSavingSelection SelectRemoteFileToSave(IWin32Window owner, string title, ImGearPage page)
		{
			return SelectFileToSave(owner, title, page, true);
		}

		public static ImGearSavingSelection SelectFileToSave(IWin32Window owner, string title, ImGearPage page, bool selectRemote)
		{
			return SelectFileToSave(owner, title, page, selectRemote, (ImGearRasterConversionModes)0);
		}

		public static ImGearSavingSelection SelectFileToSave(IWin32Window owner, string title, ImGearPage page, bool selectRemote, ImGearRasterConversionModes rasterConversionMode)
		{
			if (selectRemote)
			{
				// Remote saves leave the Unknown format out, while local saves include it.
				IGSavingFormat[] formats = IGSavingFormat.GetAvailable(page, false, rasterConversionMode);
				using (IGRemoteFileBox box = new IGRemoteFileBox(formats))
				{
					box.Title = title;
					
					if (DialogResult.OK == box.ShowDialog(owner))
					{
						return new ImGearSavingSelection(box.File, formats[box.FormatIndex].ID);
					}
				}
			}
			else
			{
				IGSavingFormat[] formats = IGSavingFormat.GetAvailable(page, true, rasterConversionMode);
				using (IGLocalFileBox box = new IGLocalFileBox(formats))
				{
					box.Title = title;

					if (DialogResult.OK == box.ShowDialog(owner))
					{
						return new ImGearSavingSelection(box.File, formats[box.FormatIndex].ID);
					}
				}
			}

			return null;
		}

		public static ImGearSavingSelection SelectLocalFileToSave(IWin32Window owner, string title, ImGearDocument document)
		{
			return SelectFileToSave(owner, title, document);
		}

		public static ImGearSavingSelection SelectFileToSave(IWin32Window owner, string title, ImGearDocument document)
		{
			// Document saves offer only a local file box, and the Unknown entry is always
			// included.
			IGSavingFormat[] formats = IGSavingFormat.GetAvailable(document, true);
			using (IGLocalFileBox box = new IGLocalFileBox(formats))
			{
				box.Title = title;

				if (DialogResult.OK == box.ShowDialog(owner))
				{
					return new ImGearSavingSelection(box.File, formats[box.FormatIndex].ID);
				}
			}

			return null;
		}

        //
        // ART saving
        //

        public static ImGearARTSavingSelection SelectLocalARTFileToSave(IWin32Window owner, string title)
        {
			// The order of this array must match the order of the filter strings, because
			// FormatIndex picks from both: index 0 is XML, 1 is LEGACY and 2 is WANG.
			ImGearARTSaveType[] formats = new ImGearARTSaveType[] {
				ImGearARTSaveType.XML,
				ImGearARTSaveType.LEGACY,
				ImGearARTSaveType.WANG };

            using (IGLocalFileBox box = new IGLocalFileBox(new string[]{"XML Format (*.xml)|*.xml", "Legacy Format (*.art)|*.art", "WANG Format (*.art)|*.art"}, true))
            {
                box.Title = title;

                if (DialogResult.OK == box.ShowDialog(owner))
                {
                    return new ImGearARTSavingSelection(box.File, formats[box.FormatIndex]);
                }
            }

            return null;
        }

        public static ImGearARTLoadingSelection SelectLocalARTFileToLoad(IWin32Window owner, string dialogTitle)
        {
			// The same index pairing as in the saving method applies here; both arrays must change
			// together.
			ImGearARTSaveType[] formats = new ImGearARTSaveType[] {
					ImGearARTSaveType.XML,
					ImGearARTSaveType.LEGACY,
					ImGearARTSaveType.WANG };

            using (IGLocalFileBox box = new IGLocalFileBox(new string[]{"XML Format (*.xml)|*.xml", "Legacy Format (*.art)|*.art", "WANG Format (*.art)|*.art"}, false))
            {
                box.Title = dialogTitle;

                if (DialogResult.OK == box.ShowDialog(owner))
                {
                    return new ImGearARTLoadingSelection(box.File, formats[box.FormatIndex]);
                }
            }

            return null;
        }

		public static ImGearPage LoadPage(IWin32Window owner)
		{
			using (IGLoadPageBox box = new IGLoadPageBox())
			{
				// Only Cancel returns null; any other result goes on to load.
				if (DialogResult.Cancel == box.ShowDialog(owner))
				{
					return null;
				}

				ImGearFile file = box.File;
				// The response and stream are declared outside the try, so the finally block can
				// close whichever was opened even if loading throws.
				System.Net.WebResponse response = null;
				System.IO.Stream stream = null;
				ImGearPage page = null;

				try
				{
					if (file is ImGearRemoteFile)
					{
						ImGearRemoteFile remoteFile = (ImGearRemoteFile)file;

						if (remoteFile.UseImGearWebStream)
						{
							stream = remoteFile.CreateWebStream();
						}
						else
						{
							System.Net.WebRequest request = remoteFile.CreateRequest();

							response = request.GetResponse();

							stream = response.GetResponseStream();
						}
					}
					else
					{
						ImGearLocalFile localFile = (ImGearLocalFile)file;

						stream = localFile.OpenToRead();
					}

					// The page number and load options come from the box, not from fixed values.
					using (IGPageLoader loader = new IGPageLoader(stream, box.PageNumber, box.Options))
					{
						page = loader.Run(owner);
					}
				}
				finally
				{
					// The response is closed before the stream; when no plain WebRequest was used,
					// only the stream is closed.
					if (response != null)
					{
						response.Close();
					}

					if (stream != null)
					{
						stream.Close();
					}
				}

				return page;
			}
		}

		public static bool SavePage(IWin32Window owner, ImGearPage page)
		{
            using (IGSavePageBox box = new IGSavePageBox(page))
            {
                if (DialogResult.Cancel == box.ShowDialog(owner))
                {
                    return false;
                }

                ImGearFile file = box.File;

                if (file is ImGearRemoteFile)
                {
                    // A remote save first writes into memory so that Upload can work out
                    // ContentLength from the stream length. The stream is rewound first so the
                    // upload starts at byte 0.
                    using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                    {
                        ImGearFileFormats.SavePage(page, stream, box.PageNumber, box.SavingMode, box.SavingFormat);

                        stream.Position = 0;

                        ((ImGearRemoteFile)file).Upload(stream);
                    }
                }
                else
                {
                    using (System.IO.FileStream fileStream = ((ImGearLocalFile)file).OpenToWrite())
                    {
                        // Only the local save path passes box.saveOptions to SavePage.
                        ImGearFileFormats.SavePage(page, fileStream, box.PageNumber, box.SavingMode, box.SavingFormat, box.saveOptions);
                    }
                }
            }
            // Returns true after either save path; exceptions from saving or uploading propagate
            // to the caller.
            return true;
		}

		//
		// Filter control parameters.
		//

		public static void ManageFiltersControlParams(IWin32Window owner)
		{
			ManageFiltersControlParams(owner, ImGearFormats.None);
		}

		public static void ManageFiltersControlParams(IWin32Window owner, ImGearFormats formatToSelect)
		{
			using (IGControlParamsBox box = new IGControlParamsBox(formatToSelect))
			{
				box.ShowDialog(owner);
			}
		}

		//
		// Metadata.
		//

		public static void ManageMetadata(IWin32Window owner, ImGearMetadataHead metadata)
		{
			using (IGMetadataBox box = new IGMetadataBox(metadata))
			{
				box.ShowDialog(owner);
			}
		}

		public static void ManageMetadata(IWin32Window owner, ImGearMetadataHead metadata, Font dataDisplayFont)
		{
			using (IGMetadataBox box = new IGMetadataBox(metadata, dataDisplayFont))
			{
				box.ShowDialog(owner);
			}
		}

		//
		// Preflight
		//

		public static void PreflightReport(IWin32Window owner, ImageGear.Formats.PDF.ImGearPDFPreflightProfile profile, ImageGear.Formats.PDF.ImGearPDFPreflightReport report)
		{
			using (IGPreflightReportBox box = new IGPreflightReportBox(profile, report))
			{
				box.ShowDialog(owner);
			}
		}

		//
		// File, Document and Page properties.
		//

		public static void ShowFileInfo(IWin32Window owner, string filePath)
		{
			using (IGFileInfoBox box = new IGFileInfoBox(filePath))
			{
				box.ShowDialog(owner);
			}
		}

		public static void ShowDocumentInfo(IWin32Window owner, ImGearDocument document)
		{
			using (IGDocumentInfoBox box = new IGDocumentInfoBox(document))
			{
				box.ShowDialog(owner);
			}
		}

		public static void ShowPageInfo(IWin32Window owner, ImGearPage page)
		{
			using (IGPageInfoBox box = new IGPageInfoBox(page))
			{
				box.ShowDialog(owner);
			}
		}

		//
		// Warnings.
		//

		private static IGWarningInfoBox warningInfoBox = new IGWarningInfoBox();

		/// <summary>
		/// One warnings box is created when the class is first used and is shared by all callers.
		/// Warnings added through AddWarning build up until ClearWarnings is called, and
		/// ShowWarningInfo does nothing while the box is already visible.
		/// </summary>
		public static void ShowWarningInfo(IWin32Window owner)
		{
			if(!warningInfoBox.Visible)
			{
				warningInfoBox.ShowDialog(owner);
			}
		}
		
		public static void AddWarning(ImGearWarning warning)
		{
			warningInfoBox.AddWarning(warning);
		}

		public static void ClearWarnings()
		{
			warningInfoBox.ClearWarnings(); 
		}

		/// <summary>
		/// The private constructor means the class is used only through its static members.
		/// </summary>
		private ImGearWinForms()
		{
		}
	} // class ImGearWinForms
} // namespace ImageGear.Windows.Forms
