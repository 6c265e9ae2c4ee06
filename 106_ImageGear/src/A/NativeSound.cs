namespace A {
    using System.Runtime.InteropServices;

    /// <summary>
    /// Thin wrapper over the Windows multimedia PlaySound call.
    /// </summary>
    internal class NativeSound {
        [DllImport("winmm.dll", EntryPoint = "PlaySound")]
        private static extern int PlaySound(string sound, int module, int flags);

        public NativeSound() {
        }

        /// <summary>
        /// Passes no module handle and a fixed flag value; the return value is ignored, so a failed
        /// playback is silent.
        /// </summary>
        internal static void Play(string fileName) {
            NativeSound.PlaySound(fileName, 0, 131072);
        }
    }
}
