using ImageGear.Core;
using ImageGear.Recognition;
namespace A {
    /// <summary>
    /// Class represents container for methods that performs different helper actions.
    /// </summary>
    internal class LicenseHelper {
        internal const string LicenseId = "YOUR_LICENSE_ID";
        internal const string LicenseFileName = "ImageGear.Recognition.Nuance OmniPage Capture SDK_18.0.combined.lcxz";

        /// <summary>
        /// License identifier for Western OCR feature 
        /// </summary>
        private const string WesternOcrFeatureId = "Western OCR feature";
        /// <summary>
        /// License identifier for Asian OCR feature
        /// </summary>
        private const string AsianOcrFeatureId = "Asian OCR feature";

        public LicenseHelper() { }
        /// <summary>
        /// Lock object.
        /// </summary>
        private static object LockObject = new object();

        /// <summary>
        /// Maps a recognition language to the licence group it needs. Languages without a case, and
        /// any value added to the enum later, fall to TAF.A, which neither check below tests, so
        /// they need no OCR licence at all.
        /// </summary>
        internal static TAF GetLanguageFeatures(ImGearRecLanguage language) {
            TAF features = TAF.A;
            switch (language) {
            // Every listed language maps to TAF.B except CHS, CHT, JPN and KRN, which map to
            // TAF.C; a new language must be added here or it goes unchecked.
            case ImGearRecLanguage.AFR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ALB:
                features = TAF.B;
                break;
            case ImGearRecLanguage.AYM:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BAS:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BEL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BEM:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BLA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BRA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BRE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BUG:
                features = TAF.B;
                break;
            case ImGearRecLanguage.BUL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CAT:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CHA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CHE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CHS:
                features = TAF.C;
                break;
            case ImGearRecLanguage.CHT:
                features = TAF.C;
                break;
            case ImGearRecLanguage.CHU:
                features = TAF.B;
                break;
            case ImGearRecLanguage.COR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CRO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CRW:
                features = TAF.B;
                break;
            case ImGearRecLanguage.CZH:
                features = TAF.B;
                break;
            case ImGearRecLanguage.DAN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.DUT:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ENG:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ESK:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ESP:
                features = TAF.B;
                break;
            case ImGearRecLanguage.EST:
                features = TAF.B;
                break;
            case ImGearRecLanguage.FAR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.FIJ:
                features = TAF.B;
                break;
            case ImGearRecLanguage.FIN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.FRE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.FRI:
                features = TAF.B;
                break;
            case ImGearRecLanguage.FRU:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GAL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GAN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GER:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GLI:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GLS:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GRE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.GUA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.HAN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.HAW:
                features = TAF.B;
                break;
            case ImGearRecLanguage.HUN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ICE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.IDO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.IND:
                features = TAF.B;
                break;
            case ImGearRecLanguage.INT:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ITA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.JPN:
                features = TAF.C;
                break;
            case ImGearRecLanguage.KAB:
                features = TAF.B;
                break;
            case ImGearRecLanguage.KAS:
                features = TAF.B;
                break;
            case ImGearRecLanguage.KAW:
                features = TAF.B;
                break;
            case ImGearRecLanguage.KIK:
                features = TAF.B;
                break;
            case ImGearRecLanguage.KON:
                features = TAF.B;
                break;
            case ImGearRecLanguage.KPE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.KRN:
                features = TAF.C;
                break;
            case ImGearRecLanguage.KUR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.LAT:
                features = TAF.B;
                break;
            case ImGearRecLanguage.LIT:
                features = TAF.B;
                break;
            case ImGearRecLanguage.LTN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.LUB:
                features = TAF.B;
                break;
            case ImGearRecLanguage.LUX:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MAC:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MAL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MAO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MAY:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MIA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MIN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MLG:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MLN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MLY:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MOH:
                features = TAF.B;
                break;
            case ImGearRecLanguage.MOL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.NAH:
                features = TAF.B;
                break;
            case ImGearRecLanguage.NOR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.NYA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.OCC:
                features = TAF.B;
                break;
            case ImGearRecLanguage.OJI:
                features = TAF.B;
                break;
            case ImGearRecLanguage.PAP:
                features = TAF.B;
                break;
            case ImGearRecLanguage.PID:
                features = TAF.B;
                break;
            case ImGearRecLanguage.POL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.POR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.PRO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.QUE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.RHA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ROM:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ROY:
                features = TAF.B;
                break;
            case ImGearRecLanguage.RUA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.RUN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.RUS:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SAM:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SAR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SHO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SIO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SLK:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SLN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SMI:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SML:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SMN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SMS:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SOM:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SOT:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SPA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SRB:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SRL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SUN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SWA:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SWE:
                features = TAF.B;
                break;
            case ImGearRecLanguage.SWZ:
                features = TAF.B;
                break;
            case ImGearRecLanguage.TAG:
                features = TAF.B;
                break;
            case ImGearRecLanguage.TAH:
                features = TAF.B;
                break;
            case ImGearRecLanguage.TIN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.TON:
                features = TAF.B;
                break;
            case ImGearRecLanguage.TUN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.TUR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.UKR:
                features = TAF.B;
                break;
            case ImGearRecLanguage.VIS:
                features = TAF.B;
                break;
            case ImGearRecLanguage.WEL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.WEN:
                features = TAF.B;
                break;
            case ImGearRecLanguage.WOL:
                features = TAF.B;
                break;
            case ImGearRecLanguage.XHO:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ZAP:
                features = TAF.B;
                break;
            case ImGearRecLanguage.ZUL:
                features = TAF.B;
                break;
            }

            return features;
        }
        /// <summary>
        /// Maps an engine module to its licence group. Modules outside the switch get TAF.A and so
        /// pass every licence check unchallenged.
        /// </summary>
        internal static TAF GetModuleFeatures(ImGearRecModule module) {
            TAF features = TAF.A;
            switch (module) {
            case ImGearRecModule.IMF:
            case ImGearRecModule.IMG:
            case ImGearRecModule.DCM:
            case ImGearRecModule.API:
                features = TAF.A;
                break;
            case ImGearRecModule.DOT:
            case ImGearRecModule.MOR:
                features = TAF.B;
                break;
            // ASN is the only module that needs the TAF.C licence; DOT, MOR, PLUS3W, FRX, PLUS2W
            // and MTX need TAF.B.
            case ImGearRecModule.ASN:
                features = TAF.C;
                break;
            case ImGearRecModule.PLUS3W:
            case ImGearRecModule.FRX:
            case ImGearRecModule.PLUS2W:
            case ImGearRecModule.MTX:
                features = TAF.B;
                break;
            case ImGearRecModule.MGR:
            case ImGearRecModule.RSD:
            case ImGearRecModule.SPL:
            case ImGearRecModule.TXT:
            case ImGearRecModule.CHR:
                features = TAF.A;
                break;
            }
            return features;
        }
        /// <summary>
        /// Unlike the module mapping, the default here is TAF.B, so any recognition module without
        /// a case still needs the TAF.B licence.
        /// </summary>
        internal static TAF GetRecognitionModuleFeatures(ImGearRecRecognitionModule module) {
            TAF features = TAF.B;
            switch (module) {
            case ImGearRecRecognitionModule.OMNIFONT_MTX:
                features = TAF.B;
                break;
            case ImGearRecRecognitionModule.ASIAN:
                features = TAF.C;
                break;
            case ImGearRecRecognitionModule.OMNIFONT_PLUS3W:
            case ImGearRecRecognitionModule.OMNIFONT_FRX:
            case ImGearRecRecognitionModule.OMNIFONT_PLUS2W:
            case ImGearRecRecognitionModule.DOT:
            case ImGearRecRecognitionModule.OMNIFONT_MOR:
                features = TAF.B;
                break;
            }
            return features;
        }
        /// <summary>
        /// The default is TAF.B, so a fill method without a case is treated as needing the TAF.B
        /// licence; only NO_OCR needs none.
        /// </summary>
        internal static TAF GetFillingMethodFeatures(ImGearRecFillingMethod method) {
            TAF features = TAF.B;
            switch (method) {
            case ImGearRecFillingMethod.NO_OCR:
                features = TAF.A;
                break;
            case ImGearRecFillingMethod.ASIAN:
                features = TAF.C;
                break;
            case ImGearRecFillingMethod.OCRB:
            case ImGearRecFillingMethod.OCRA:
            case ImGearRecFillingMethod.DRAFTDOT24:
            case ImGearRecFillingMethod.DRAFTDOT9:
            case ImGearRecFillingMethod.OMNIFONT:
                features = TAF.B;
                break;
            }
            return features;
        }
        /// <summary>
        /// Checks is feature licensed for using.
        /// </summary>
        /// <param name="feature">License identifier.</param>
        /// <returns>Is feature licensed for using.</returns>
        private static bool IsFeatureLicensed(VN feature) {
            bool licensed = false;

            // The licence call and the read of its result run as one locked step, because the
            // result of H belongs to the preceding C call; without the lock, two threads could
            // interleave and one would read the other's answer.
            lock (LockObject) {
                ImGearLicense.C(feature, 10);
                licensed = ImGearLicense.H();
            }

            return licensed;
        }
        /// <summary>
        /// Returns true when features holds neither the B nor the C flag, so TAF.A alone always
        /// passes. C is only queried once B has passed.
        /// </summary>
        internal static bool AreFeaturesLicensed(TAF features) {
            if ((features & TAF.B) != 0) {
                if (!IsFeatureLicensed(VN.B))
                    return false;
            }

            // A value holding both flags needs both licences; the first missing one ends the check
            // with false.
            if ((features & TAF.C) != 0) {
                if (!IsFeatureLicensed(VN.C))
                    return false;
            }

            return true;
        }
        /// <summary>
        /// Throws a licensing error whose message is the feature name followed by a fixed suffix;
        /// it returns normally when the feature is licensed.
        /// </summary>
        private static void CheckFeatureLicensed(VN feature, string featureName) {
            if (!IsFeatureLicensed(feature)) {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSING, featureName + ABF.B(4803));
            }
        }
        /// <summary>
        /// Throws on the first missing licence in B, then C order, so when both are missing only
        /// the B error is reported. TAF.A alone never throws.
        /// </summary>
        internal static void CheckFeaturesLicensed(TAF features) {
            if ((features & TAF.B) != 0) {
                // Western
                CheckFeatureLicensed(VN.B, ABF.B(4838));
            }

            if ((features & TAF.C) != 0) {
                // Eastern
                CheckFeatureLicensed(VN.C, ABF.B(4877));
            }
        }
        /// <summary>
        /// Both features are always queried, with no short cut, and the call fails only when
        /// neither is licensed; one group is enough.
        /// </summary>
        internal static void CheckAnyOcrLicensed() {
            bool westernLicensed = IsFeatureLicensed(VN.B);
            bool asianLicensed = IsFeatureLicensed(VN.C);

            if (!westernLicensed && !asianLicensed) {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSING, ABF.B(4912));
            }
        }
        /// <summary>
        /// Features outside the three handled here report false rather than throwing.
        /// FormattedOutput is the only caller of VN.A.
        /// </summary>
        internal static bool IsLicenseFeatureEnabled(ImGearRecLicenseFeature feature) {
            switch (feature) {
            case ImGearRecLicenseFeature.Ocr:
                return IsFeatureLicensed(VN.B);
            case ImGearRecLicenseFeature.FormattedOutput:
                return IsFeatureLicensed(VN.A);
            case ImGearRecLicenseFeature.AsianOcr:
                return IsFeatureLicensed(VN.C);
            default:
                return false;
            }
        }
    }
}
