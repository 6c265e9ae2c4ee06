/*
 * Gathers the HighEdit DLL's window class name, style bits, message numbers and save flags, and
 * imports the call that registers the class.
 */
using System.Runtime.InteropServices;

namespace GalraNo.HighEdit
{
    // ReSharper disable once InconsistentNaming
    internal class NativeHighEdit
    {
        /// <summary>
        /// HighEditWrapper creates its window with this class after HighEditInit registers it.
        /// </summary>
        public const string CLASS_HIGHEDIT = "HEKRNL_05_32";

        public const int HS_PROFILE = 0x0080;
        public const int HS_NOTIFY = 0x0100;
        public const int HS_UNDO = 0x0200;
        public const int HS_HEADFOOT = 0x0800;

        // Old HighEdit messages
        public const int HE_LOADDATA = (0x0400 + 132);
        /// <summary>
        /// Message numbers are offsets from 0x0400, the Win32 WM_USER base.
        /// </summary>
        public const int HE_SAVEDATA = (0x0400 + 191);
        public const int HE_PRINTDOCUMENT = (0x0400 + 161);

        // New HighEdit messages
        public const int HE_PAGINATE = (0x0400 + 279);
        public const int HE_LOADRTF = (0x0400 + 263);
        public const int HE_SAVERTF = (0x0400 + 265);

        public const int HE_SETINSTANCEPRINTER = (0x0400 + 407);

        // SaveData constants
        public const int OF_CREATE = 0x1000;
        public const int OF_READWRITE = 0x0002;
        public const int OF_SHARE_DENY_NONE = 0x0040;

        /// <summary>
        /// Equals 0x1042 and is passed as wParam when saving data or RTF.
        /// </summary>
        public const int OF_DEFHESAVE = OF_SHARE_DENY_NONE | OF_READWRITE | OF_CREATE;

        #region Function prototypes

        /// <summary>
        /// A false result makes the wrapper throw.
        /// </summary>
        [DllImport("h5krnl32.dll")]
        public static extern bool HighEditInit(HandleRef instance);

        #endregion
    }
}
