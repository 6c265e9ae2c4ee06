/*
 * Wraps a native PDF engine from igPDF21nu.dll. The constructor creates it, registers resource
 * folders and the working directory, and initializes PDF support. Other members read its init
 * count and thread id, initialize or terminate PDF support, take the library-wide lock, or delete
 * the engine. Each wrapper except Lock, Unlock and HandleNativeCatch catches exceptions and passes
 * them to RB.
 */
using System;
using System.Runtime.InteropServices;
namespace A
{
	internal partial class PdfEngine : ImageGear.Formats.PDF.ImGearPDFObject
	{
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_GetInitCount")]
		private static extern int GetInitCount(IntPtr engine);
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_GetThreadID")]
		private static extern int GetThreadId(IntPtr engine);
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_Create")]
		private static extern IntPtr CreateEngine(uint flags, int mode);
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_AddResourcePath")]
		private static extern void AddResourcePath(IntPtr engine, int kind, [MarshalAs(UnmanagedType.LPStr)] string path);
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_Delete")]
		private static extern IntPtr DeleteEngine(IntPtr engine);
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDF_Lock")]
		private static extern void LockEngine();
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDF_Unlock")]
		private static extern void UnlockEngine();
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_InitializePDF")]
		private static extern void InitializePdf(bool enable, IntPtr engine);
		[DllImport("igPDF21nu.dll", EntryPoint = "CPDFEngine_TerminatePDF")]
		private static extern void TerminatePdf(IntPtr engine);
		/// <summary>
		/// CreateEngine must run first, since every later call passes the pointer it stored in C.
		/// The separator token is appended when missing so that folder names can be joined
		/// directly. Folders go under kinds 0, 1, 2 and −1, and the working directory goes under
		/// kind −2 with its trailing backslashes trimmed. MN runs only after all paths are
		/// registered.
		/// </summary>
		public PdfEngine(int mode, string workingDirectory, string resourceDirectory, bool initialize)
		{
			try
			{
				this.C = CreateEngine(0u, mode);
				string text = resourceDirectory;
				if (!text.EndsWith(JRD.B(21151)))
				{
					text += JRD.B(21151);
				}
				AddResourcePath(this.C, 0, text + PdfEngine.FirstResourceFolder);
				AddResourcePath(this.C, 1, text + PdfEngine.SecondResourceFolder);
				AddResourcePath(this.C, 2, text + PdfEngine.ThirdResourceFolder);
				AddResourcePath(this.C, -1, text + PdfEngine.DefaultResourceFolder);
				char[] array = new char[1];
				array[0] = '\\';
				string text2 = workingDirectory.TrimEnd(array);
				AddResourcePath(this.C, -2, text2);
				this.MN(initialize);
			}
			catch (Exception ex)
			{
				this.RB(ex);
			}
		}
		private static readonly string FirstResourceFolder = JRD.B(5322);
		private static readonly string SecondResourceFolder = JRD.B(21154);
		private static readonly string ThirdResourceFolder = JRD.B(21163);
		private static readonly string DefaultResourceFolder = JRD.B(21178);
		/// <summary>
		/// Falls back to 0 when the native call throws; BN below does the same for the thread id.
		/// </summary>
		public int ZM
		{
			get
			{
				int result = 0;
				try
				{
					result = GetInitCount(this.C);
				}
				catch (Exception ex)
				{
					this.RB(ex);
				}
				return result;
			}
		}
		public int BN
		{
			get
			{
				int result = 0;
				try
				{
					result = GetThreadId(this.C);
				}
				catch (Exception ex)
				{
					this.RB(ex);
				}
				return result;
			}
		}
		internal override void PB()
		{
			try
			{
				DeleteEngine(this.C);
			}
			catch (Exception ex)
			{
				this.RB(ex);
			}
		}
		internal static void HandleNativeCatch()
		{
			HandleCatch();
		}
		/// <summary>
		/// Lock and Unlock take no engine pointer, so they act on the native library as a whole and
		/// are meant to be called in pairs.
		/// </summary>
		internal static void Lock()
		{
			LockEngine();
		}
		internal static void Unlock()
		{
			UnlockEngine();
		}
		public void MN(bool enable)
		{
			try
			{
				InitializePdf(enable, this.C);
			}
			catch (Exception ex)
			{
				this.RB(ex);
			}
		}
		public void ON()
		{
			try
			{
				TerminatePdf(this.C);
			}
			catch (Exception ex)
			{
				this.RB(ex);
			}
		}
	}
}
