using System;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Threading;
using ImageGear.Core;
using ImageGear.Formats;
using A;

namespace ImageGear.Formats.U3D
{
	/// <summary>
	/// <para>
	/// Provides a class that represents the U3D format API. 
	/// </para>
	/// </summary>
	public sealed class ImGearU3D
	{
		/// <summary>
		/// Checks that the U3D feature is licensed.
		/// </summary>
		private static void CheckLicense()
		{
			// The license check runs before SyncRoot is taken. An unlicensed call throws before
			// any native call is made.
			ImGearLicense.C((CP)60, 10);
			bool bValue = ImGearLicense.H();
			if (!bValue)
			{
				ImGearException.ThrowError((ImGearErrorCodes)1, YOE.B(28547));
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ImGearU3D"/> class.
		/// </summary>
		public ImGearU3D()
		{
		}

		/// <summary>
		/// Creates a U3D format.
		/// </summary>
		/// 
		/// <remarks>
		/// This is a shorter static version of the CreateU3DFormat method that
		/// passes an empty string as 'libraryPath'.
		/// </remarks>
		/// 
		/// <returns>
		/// A format object which corresponds to the U3D 
		/// image resource
		/// </returns>
		public static IImGearFormat CreateU3DFormat()
		{
			// Passes an empty path through to the overload.
			return CreateU3DFormat("");
		}

		/// <summary>
		/// Creates a U3D format.
		/// </summary>
		///
		/// <param name="libraryPath">
		/// Path to the parent folder of the native U3D library that is to be loaded.
		/// </param>
		/// 
		/// <returns>
		/// A format object which corresponds to the U3D 
		/// image resource
		/// </returns>
		[PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
		public static IImGearFormat CreateU3DFormat(string libraryPath)
		{
			CheckLicense();
			// This is the same lock U3DFormat takes around detection, loading and saving, so setup
			// does not run alongside them.
			Monitor.Enter(U3DFormat.SyncRoot);
			try
			{
				IImGearFormat ret = _CreateU3DFormat(libraryPath);
				return ret;
			}
			finally
			{
				Monitor.Exit(U3DFormat.SyncRoot);
			}
		}

		/// <summary>
		/// Loads and initializes the native U3D library and creates the format.
		/// </summary>
		/// 
		/// <param name="libraryPath">
		/// Path to the parent folder of the native U3D library that is to be 
		/// loaded.  For more information, see the CreateU3DFormat(string). 
		/// </param>
		/// 
		/// <returns>A format object which corresponds to the U3D 
		/// image resource</returns>
		private static IImGearFormat _CreateU3DFormat(string libraryPath)
		{
			IImGearFormat ret;
			// The order is Library.D, then native Init, then license info, then the format.
			// Constructing the format registers the callbacks, so registration comes after Init.
			U3DNative.Library.D(libraryPath);
			U3DNative.Init();
			UUD.C.D(libraryPath);
			int i = UUD.RO(UUD.B);
			U3DNative.SetLicenseInfo(UUD.B);
			ret = new U3DFormat();
			return ret;
		}
	}
}
namespace A
{
	/// <summary>
	/// P/Invoke entry points into the native U3D library. In the code shown they are called while
	/// U3DFormat.SyncRoot is held.
	/// </summary>
	internal class U3DNative
	{
		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_init")]
		internal static extern void Init();

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_deinit")]
		internal static extern void Deinit();

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_register_setbufsize_proc")]
		internal static extern void RegisterSetBufSizeProc([MarshalAs(UnmanagedType.FunctionPtr)] U3DNative.SetBufSizeProc proc);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_register_addtexdata_proc")]
		internal static extern void RegisterAddTexDataProc([MarshalAs(UnmanagedType.FunctionPtr)] U3DNative.AddTexDataProc proc);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_register_parsetex_proc")]
		internal static extern void RegisterParseTexProc([MarshalAs(UnmanagedType.FunctionPtr)] U3DNative.ParseTexProc proc);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_register_encodetex_proc")]
		internal static extern void RegisterEncodeTexProc([MarshalAs(UnmanagedType.FunctionPtr)] U3DNative.EncodeTexProc proc);

		/// <summary>
		/// Fills model through ref. A nonzero return means failure; the details come from
		/// GetErrorCount and GetError.
		/// </summary>
		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_read_memory_dotnet")]
		internal static extern int ReadMemory([MarshalAs(UnmanagedType.LPArray)] byte[] fileBuffer, int fileSize, int options, int mode, float qualityFactor, ref GEE model);

		/// <summary>
		/// Returns a native buffer and its size. The caller copies it out with CopyBuffer and then
		/// releases it with DestroyBuffer.
		/// </summary>
		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_write_dotnet")]
		internal static extern int Write(IntPtr model, int options, ref IntPtr buffer, ref int size);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3DBUF_copyto")]
		internal static extern void CopyBuffer(IntPtr buffer, byte[] data, int size);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3DBUF_destroy")]
		internal static extern void DestroyBuffer(IntPtr buffer);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_detect")]
		internal static extern int Detect(IntPtr fileBuffer, [MarshalAs(UnmanagedType.LPArray)] byte[] buffer, uint bufferSize);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_set_license_info")]
		internal static extern int SetLicenseInfo([MarshalAs(UnmanagedType.LPStr)] string licenseKey);

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_get_error_count")]
		internal static extern int GetErrorCount();

		[DllImport("igu3d21nu.dll", EntryPoint = "U3D_get_error")]
		internal static extern int GetError(int index, ref int type, byte[] errorBuffer, int errorBufferSize);

		/// <summary>
		/// The same file name is repeated as a literal in every DllImport above. Renaming the DLL
		/// means changing all of them.
		/// </summary>
		internal const string DllName = "igu3d21nu.dll";

		internal static NW Library = new NW(YOE.B(28588), YOE.B(4622));

		/// <summary>
		/// Called before the texture bytes are streamed, with the total byte count.
		/// </summary>
		internal delegate void SetBufSizeProc(uint nSize);

		internal delegate void AddTexDataProc(byte nDataItem);

		/// <summary>
		/// The return value packs the padded width into the high 16 bits and the padded height into
		/// the low 16 bits.
		/// </summary>
		internal delegate uint ParseTexProc([MarshalAs(UnmanagedType.LPArray)] ref byte[] lpOutBuffer);

		/// <summary>
		/// Returns the byte length of the encoded image placed in lpOutBuffer.
		/// </summary>
		internal delegate uint EncodeTexProc(uint width, uint height, uint format, [MarshalAs(UnmanagedType.LPArray)] ref byte[] lpOutBuffer);
	}
}
