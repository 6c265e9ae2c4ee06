/*
 * Wraps an integer handle to a native settings collection: Malloc creates one, Free deletes it and
 * marks the wrapper freed, and Value throws once it is freed.
 */
using ImageGear.Core;

namespace A {
    internal class NativeHandle {
        /// <summary>
        /// 0 means no collection, a positive value is a live collection, and -1 means freed.
        /// </summary>
        private int m_handle;

        internal NativeHandle() {
            this.m_handle = 0;
        }

        private NativeHandle(int handle) {
            this.m_handle = handle;
        }

        internal int Value {
            get {
                // Only -1 throws; an empty handle of 0 is still returned.
                if (this.m_handle == -1) {
                    ImGearException.ThrowError(ImGearErrorCodes.OBJECT_DISPOSED, "Empty not allowed");
                }
                return this.m_handle;
            }
        }

        internal void Free() {
            // A handle of 0 or -1 is skipped, so a repeat Free deletes nothing.
            if (this.m_handle > 0) {
                RecUtils.Log("RAF.Free: " + this.m_handle);
                int num = NativeMethods.kRecDeleteSettingsCollection(this.m_handle);
                RecUtils.CheckError(num);
            }
            this.m_handle = -1;
        }

        internal static NativeHandle Malloc() {
            NativeHandle result = null;
            RecUtils.Log("RAF.Malloc");
            int num = NativeMethods.kRecCreateSettingsCollection(-1);
            // A non-positive result gives a warning and an empty handle of 0, not null.
            if (num > 0) {
                result = new NativeHandle(num);
            } else {
                ImGearWarning.D(ImGearErrorCodes.WAR_50, "not_enough_mem");
                result = new NativeHandle();
                RecUtils.Log("RAF.Malloc-NoMem");
            }
            return result;
        }
    }
}
