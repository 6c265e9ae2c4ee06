using System;
using ImageGear.Core;

namespace A
{
    /// <summary>
    /// Loads the native library that FftwNative imports. The runtime binds the library by its
    /// name (on Mono through the dllmap in the assembly's .config), so loading is a first call
    /// into it; a library that cannot be found is an ImGearException.
    /// </summary>
    internal sealed class IO
    {
        private readonly string name;
        private readonly string reserved;

        internal IO(string name, string reserved)
        {
            this.name = name;
            this.reserved = reserved;
        }

        /// <summary>Loads the library; path, when given, is the folder it was looked for in.</summary>
        internal void D(string path)
        {
            try
            {
                FftwNative.Free(IntPtr.Zero);
            }
            catch (DllNotFoundException e)
            {
                ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED, this.name + " " + path + ": " + e.Message);
            }
            catch (EntryPointNotFoundException e)
            {
                ImGearException.ThrowError(ImGearErrorCodes.UE_ERROR_LFT_FFTW_NOT_INITIALIZED, this.name + " " + path + ": " + e.Message);
            }
        }
    }
}
