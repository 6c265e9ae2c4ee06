using System;
using A;
using ImageGear.Internal;

namespace ImageGear.Core
{
    /// <summary>
    /// The library's licence. An application sets its solution name, solution key and OEM key;
    /// the library's parts check the licence before they work. No key is made or accepted in this
    /// build, so a check passes only in evaluation, when an evaluation module (WS) is registered
    /// through D: it then shows its trial dialog or stamps its watermark. Without one a check
    /// throws.
    /// </summary>
    public sealed class ImGearLicense
    {
        private static string solutionName;
        private static uint[] solutionKey;
        private static string oemLicenseKey;
        private static WS evaluation;
        private static readonly object sync = new object();

        private ImGearLicense()
        {
        }

        public static void SetSolutionName(string name)
        {
            solutionName = name;
        }

        public static void SetSolutionKey(uint key1, uint key2, uint key3, uint key4)
        {
            solutionKey = new uint[] { key1, key2, key3, key4 };
        }

        public static void SetOEMLicenseKey(string key)
        {
            oemLicenseKey = key;
        }

        /// <summary>Registers the evaluation module.</summary>
        public static void D(WS evaluationModule)
        {
            lock (sync)
            {
                evaluation = evaluationModule;
            }
        }

        /// <summary>
        /// True when the keys set are a licence. The key algorithm is not part of this build, so
        /// no key is a licence.
        /// </summary>
        public static bool H()
        {
            return false;
        }

        /// <summary>True when the registered evaluation module stamps a watermark.</summary>
        public static bool G
        {
            get
            {
                WS module = evaluation;
                return !H() && module != null && module.G;
            }
        }

        /// <summary>
        /// Checks the licence of a component before it works: with a licence nothing happens; in
        /// evaluation the module's trial dialog gets its turn; otherwise message is thrown.
        /// </summary>
        public static void I(LicenseComponent component, string message)
        {
            if (H())
            {
                return;
            }
            WS module = evaluation;
            if (module == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PRODUCT_NOT_LICENSED, message);
            }
            module.H(false);
        }

        /// <summary>
        /// Checks the licence before a page is saved: in evaluation the trial dialog gets its
        /// turn, at once when closing is set.
        /// </summary>
        public static void E(bool closing)
        {
            if (H())
            {
                return;
            }
            WS module = evaluation;
            if (module == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PRODUCT_NOT_LICENSED, QDB.B(3829));
            }
            module.H(closing);
        }

        /// <summary>Checks the licence of a module of a group before it works (see I).</summary>
        public static void ValidateModule(ImGearModules group, ImGearModules1 module)
        {
            I(LicenseComponent.Formats, QDB.B(3829));
        }

        /// <summary>Checks the licence of a product at the given level (see I).</summary>
        public static void C(LicenseComponent component, int level)
        {
            I(component, QDB.B(level));
        }

        /// <summary>
        /// Checks the licence before a display draws a page (see E): without a licence or an
        /// evaluation module it throws; in evaluation the trial dialog gets its turn.
        /// </summary>
        public static void DebugInit(bool closing)
        {
            E(closing);
        }

        /// <summary>
        /// What a display may show of the content it drew: a page goes through F (the evaluation
        /// watermark); other content (the WPF display's bitmaps and elements, which the evaluation
        /// module cannot mark) is handed back as it is, after DebugInit has checked the licence.
        /// </summary>
        public static object DebugInject(object content)
        {
            ImGearPage page = content as ImGearPage;
            return page != null ? F(page) : content;
        }

        /// <summary>
        /// DebugInject for content drawn into the given rectangle with the given orientation.
        /// </summary>
        public static object DebugInject(object content, ImGearRectangle rect, ImGearOrientationModes orientation)
        {
            return DebugInject(content);
        }

        /// <summary>
        /// The page as an unlicensed library may hand it out: the evaluation module's watermarked
        /// copy in evaluation, the page itself with a licence.
        /// </summary>
        public static ImGearPage F(ImGearPage page)
        {
            if (H() || page == null)
            {
                return page;
            }
            WS module = evaluation;
            if (module == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.PRODUCT_NOT_LICENSED, QDB.B(3829));
            }
            return module.I(page);
        }
    }
}
