using ImageGear.Core;

namespace A
{
	/// <summary>
	/// Wraps a native engine handle. A value of 0 means no native structure, -1 means freed, and
	/// only positive values belong to the engine.
	/// </summary>
	internal class RecHandle
	{
        private int handle;

        // Creates a wrapper without a native structure
        internal RecHandle()
        {
            handle = 0;
        }

        // Creates a wrapper around an existing native structure
        private RecHandle(int handle)
        {
            this.handle = handle;
        }

        // Gets the handle to the internal structure
        internal int Handle
        {
            get
            {
                // Once Free has run the handle is -1, so any later use throws an object-disposed
                // error instead of passing a stale handle to the engine.
                if (handle == -1)
                {
                    ImGearException.ThrowError(ImGearErrorCodes.OBJECT_DISPOSED, ABF.B(603));
                }

                return handle;
            }
        }

        // Free the memory used to store the structure associated with this object
        internal void Free()
        {
            // Only positive handles own a native structure. A wrapper built empty (0) or already
            // freed (-1) skips the native call, so a second Free does nothing natively.
            if (handle > 0)
            {
                RecUtils.Log(ABF.B(718) + handle);
                int error = NativeMethods.kRecDeleteSettingsCollection(handle);
                RecUtils.CheckError(error);
            }

            // This is reached only when the native free succeeded or nothing needed freeing. A
            // failing free throws inside CheckError first and leaves the handle unchanged.
            handle = -1;
        }

        // Creates a new object wrapper that points to a new instance with default settings
        internal static RecHandle CreateDefault()
        {
            RecHandle result = null;

            RecUtils.Log(ABF.B(787));
            int newHandle = NativeMethods.kRecCreateSettingsCollection(-1);
            // A result of zero or below means the engine created no structure.
            if (newHandle > 0)
            {
                result = new RecHandle(newHandle);
            }
            else
            {
                // Failure is reported as a warning, not an exception. The caller still gets a
                // wrapper, with handle 0, which Handle returns as is and Free ignores.
                ImGearWarning.D(ImGearErrorCodes.CANNOT_SET_PROPERTIES, ABF.B(858));
                result = new RecHandle();
                RecUtils.Log(ABF.B(1080));
            }

            return result;
        }
    }
}
