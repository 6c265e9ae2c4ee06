namespace A
{
    using ImageGear.Recognition;
    using System.Runtime.InteropServices;

    internal partial class NativeMethods
    {
        /// <summary>
        /// Sets how kRecLoadImgM converts an image it loads: the colour conversion, the
        /// binarization and the scaling, as one call before the load.
        /// </summary>
        [DllImport("kernelapi.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.None, EntryPoint = "kRecSetImgConversion", ExactSpelling = false, PreserveSig = true, SetLastError = false)]
        public static extern int SetImageConversion(int settingsId, ImgConversionMode conversion, ImgBinarizeMode binarization, ImgScaleMode scaling);
    }
}
