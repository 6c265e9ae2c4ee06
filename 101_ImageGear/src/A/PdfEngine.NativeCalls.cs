/*
 * Creates and configures the native PDF engine in igPDF21nu.dll. The constructor creates the
 * engine and registers four font resource files under the given directory. Only after that does it
 * call InitializePDF, so the fonts are known before initialization. Any exception along the way is
 * recorded through SetExceptionObject, and the steps after it are skipped. The instance members
 * forward the stored handle to native calls and fall back to zero or do nothing on failure. The
 * static lock, unlock and catch helpers act on no handle and pass exceptions straight through.
 */
using System;
using System.Runtime.InteropServices;
using ImageGear.Formats.PDF;

namespace A
{
	// Creates a new ImGearPDFEngine object
	internal partial class PdfEngine : ImGearPDFObject
	{
		/// <summary>
		/// Passes 0 as the owner process id. If resourcePath is null, EndsWith throws; that
		/// exception is recorded, and no engine setup follows.
		/// </summary>
		public PdfEngine(int increaseListSize, string resourcePath) {
			try {
				_obj = CPDFEngine_Create(0, increaseListSize);

				string path = resourcePath;
				// Makes sure the directory ends with a separator, so "C:\res" becomes "C:\res\"
				// before the file names are appended.
				if (!path.EndsWith("\\"))
					path += "\\";

				// Each font file is registered under its own type index. All four are added before
				// InitializePDF runs.
				CPDFEngine_AddResourcePath(_obj, 0, path + FontsFile);
				CPDFEngine_AddResourcePath(_obj, 1, path + Fonts8File);
				CPDFEngine_AddResourcePath(_obj, 2, path + Fonts16File);
				CPDFEngine_AddResourcePath(_obj, -1, path + PsFontsFile);

				this.InitializePDF();
			}
			catch (Exception ex) {
				SetExceptionObject (ex);
			}
		} // PdfEngine

		#region DLL Imports

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_GetInitCount")]
		static extern int CPDFEngine_GetInitCount(IntPtr o);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_GetThreadID")]
		static extern int CPDFEngine_GetThreadID(IntPtr o);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_Create")]
		static extern IntPtr CPDFEngine_Create(uint ownerProcessID, int increaseListSize);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_AddResourcePath")]
		static extern void CPDFEngine_AddResourcePath(IntPtr o, int type,	[MarshalAs(UnmanagedType.LPStr)] string path);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_Delete")]
		static extern IntPtr CPDFEngine_Delete(IntPtr o);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDF_HandleCatch")]
		static extern void CPDF_HandleCatch();

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDF_Lock")]
		static extern void CPDF_Lock();

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDF_Unlock")]
		static extern void CPDF_Unlock();

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_InitializePDF")]
		static extern void CPDFEngine_InitializePDF(IntPtr o);

		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_TerminatePDF")]
		static extern void CPDFEngine_TerminatePDF(IntPtr o);
		#endregion

		/// <summary>
		/// These file paths are relative to the resource directory given to the constructor.
		/// </summary>
		private static readonly string FontsFile = "\\fonts\\fonts.xml";
		private static readonly string Fonts8File = "\\fonts\\igfonts8.xml";
		private static readonly string Fonts16File = "\\fonts\\igfonts16.xml";
		private static readonly string PsFontsFile = "\\fonts\\igpsfonts.xml";

		/// <summary>
		/// Returns 0 if the native call throws.
		/// </summary>
		public int InitCount {
			get {
				int initCount = 0;
				try {
					initCount = CPDFEngine_GetInitCount (_obj);
				}
				catch (Exception ex) {
					SetExceptionObject (ex);
				}
				return initCount;
			}
		} // InitCount

		/// <summary>
		/// Returns 0 if the native call throws.
		/// </summary>
		public int ThreadID {
			get {
				int threadID = 0;
				try {
					threadID = CPDFEngine_GetThreadID (_obj);
				}
				catch (Exception ex) {
					SetExceptionObject (ex);
				}
				return threadID;
			}
		} // ThreadID

		/// <summary>
		/// A failure is recorded rather than thrown, so the caller is not interrupted.
		/// </summary>
		override internal void DeleteObject() {
			try {
				// return value must be checked, otherwise "InteropMarshalEmitter::ValidateManagedOnlyForPInvoke: The function GetLastError might be called twice during this interop call..." message will be dumped.
				IntPtr ret = CPDFEngine_Delete (_obj);
			}
			catch (Exception ex) {
				SetExceptionObject (ex);
			}
		} // DeleteObject

		/// <summary>
		/// Static with no exception handling, so any native error reaches the caller.
		/// </summary>
		internal static void HandleCatch() {
			CPDF_HandleCatch ();
		} // HandleCatch

		/// <summary>
		/// Takes no engine handle and acts on the library as a whole. It has no try/catch, unlike
		/// the instance members.
		/// </summary>
		internal static void LockImplementation() {
			CPDF_Lock ();
		} // LockImplementation

		internal static void UnlockImplementation() {
			CPDF_Unlock ();
		} // UnlockImplementation

		/// <summary>
		/// Called by the constructor once the font paths are added. Failures are recorded, not
		/// thrown.
		/// </summary>
		public void InitializePDF() {
			try {
				CPDFEngine_InitializePDF (_obj);
			}
			catch (Exception ex) {
				SetExceptionObject (ex);
			}
		} // InitializePDF

		/// <summary>
		/// Failures are recorded, not thrown. Nothing in this class calls this method itself.
		/// </summary>
		public void TerminatePDF() {
			try {
				CPDFEngine_TerminatePDF (_obj);
			}
			catch (Exception ex) {
				SetExceptionObject (ex);
			}
		} // TerminatePDF
	} // PdfEngine
} // A
