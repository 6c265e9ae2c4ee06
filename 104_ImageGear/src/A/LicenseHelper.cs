/*
 * Maps recognition settings (languages, engine modules, recognition modules and fill methods) to
 * OcrRequirement flags and checks those flags against the licensing layer. A caller first turns a
 * setting into flags with one of the mapping methods, then passes the flags to AreFeaturesLicensed
 * for a true/false answer or to CheckFeaturesLicensed to throw an IG_ERROR_LICENSING
 * ImGearException. Every licence query in the class goes through IsFeatureLicensed, which runs its
 * two ImGearLicense calls under one static lock object, the only shared state the class holds.
 * CheckAnyOcrLicensed and IsLicenseFeatureEnabled query licence components directly instead of
 * going through the flag mapping.
 */
using ImageGear.Internal;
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

        /// <summary>
        /// Every other method is static, so an instance carries no state and is not needed to call
        /// them.
        /// </summary>
        public LicenseHelper() { }
        /// <summary>
        /// Lock object.
        /// </summary>
        private static object LockObject = new object();

        /// <summary>
        /// Maps a recognition language to the licence group it needs. Languages without a case, and
        /// any value added to the enum later, fall to OcrRequirement.None, which neither check
        /// below tests, so they need no OCR licence at all.
        /// </summary>
        internal static OcrRequirement GetLanguageFeatures(ImGearRecLanguage language) {
            // None is the result for any language that matches no case below, because the switch
            // has no default branch.
            OcrRequirement features = OcrRequirement.None;
            switch (language) {
            // Every listed language maps to OcrRequirement.Western except CHS, CHT, JPN and KRN,
            // which map to OcrRequirement.Asian; a new language must be added here or it goes
            // unchecked.
            case ImGearRecLanguage.AFR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ALB:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.AYM:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BAS:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BEL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BEM:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BLA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BRA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BRE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BUG:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.BUL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CAT:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CHA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CHE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CHS:
                features = OcrRequirement.Asian;
                break;
            case ImGearRecLanguage.CHT:
                features = OcrRequirement.Asian;
                break;
            case ImGearRecLanguage.CHU:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.COR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CRO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CRW:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.CZH:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.DAN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.DUT:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ENG:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ESK:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ESP:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.EST:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.FAR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.FIJ:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.FIN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.FRE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.FRI:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.FRU:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GAL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GAN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GER:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GLI:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GLS:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GRE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.GUA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.HAN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.HAW:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.HUN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ICE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.IDO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.IND:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.INT:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ITA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.JPN:
                features = OcrRequirement.Asian;
                break;
            case ImGearRecLanguage.KAB:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.KAS:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.KAW:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.KIK:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.KON:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.KPE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.KRN:
                features = OcrRequirement.Asian;
                break;
            case ImGearRecLanguage.KUR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.LAT:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.LIT:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.LTN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.LUB:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.LUX:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MAC:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MAL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MAO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MAY:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MIA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MIN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MLG:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MLN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MLY:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MOH:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.MOL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.NAH:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.NOR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.NYA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.OCC:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.OJI:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.PAP:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.PID:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.POL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.POR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.PRO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.QUE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.RHA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ROM:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ROY:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.RUA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.RUN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.RUS:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SAM:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SAR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SHO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SIO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SLK:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SLN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SMI:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SML:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SMN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SMS:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SOM:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SOT:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SPA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SRB:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SRL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SUN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SWA:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SWE:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.SWZ:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.TAG:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.TAH:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.TIN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.TON:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.TUN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.TUR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.UKR:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.VIS:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.WEL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.WEN:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.WOL:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.XHO:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ZAP:
                features = OcrRequirement.Western;
                break;
            case ImGearRecLanguage.ZUL:
                features = OcrRequirement.Western;
                break;
            }

            // Worked examples: ENG returns Western and JPN returns Asian. A language missing from
            // the switch returns None, and AreFeaturesLicensed(None) then returns true without
            // querying any licence.
            return features;
        }
        /// <summary>
        /// Maps an engine module to its licence group. Modules outside the switch get
        /// OcrRequirement.None and so pass every licence check unchallenged.
        /// </summary>
        internal static OcrRequirement GetModuleFeatures(ImGearRecModule module) {
            // None stays the result for any module that matches no case, since the switch has no
            // default branch.
            OcrRequirement features = OcrRequirement.None;
            switch (module) {
            // These four modules are set to None explicitly, which gives the same result as
            // falling through with no case.
            case ImGearRecModule.IMF:
            case ImGearRecModule.IMG:
            case ImGearRecModule.DCM:
            case ImGearRecModule.API:
                features = OcrRequirement.None;
                break;
            // DOT and MOR are grouped with the omnifont modules further down; all of them need the
            // Western licence.
            case ImGearRecModule.DOT:
            case ImGearRecModule.MOR:
                features = OcrRequirement.Western;
                break;
            // ASN is the only module that needs the OcrRequirement.Asian licence; DOT, MOR, PLUS3W,
            // FRX, PLUS2W and MTX need OcrRequirement.Western.
            case ImGearRecModule.ASN:
                features = OcrRequirement.Asian;
                break;
            case ImGearRecModule.PLUS3W:
            case ImGearRecModule.FRX:
            case ImGearRecModule.PLUS2W:
            case ImGearRecModule.MTX:
                features = OcrRequirement.Western;
                break;
            // These modules are mapped to None, so selecting them never triggers a licence query
            // through the flag checks.
            case ImGearRecModule.MGR:
            case ImGearRecModule.RSD:
            case ImGearRecModule.SPL:
            case ImGearRecModule.TXT:
            case ImGearRecModule.CHR:
                features = OcrRequirement.None;
                break;
            }
            // The result is a single flag or None; this mapping never combines Western and Asian.
            return features;
        }
        /// <summary>
        /// Unlike the module mapping, the default here is OcrRequirement.Western, so any
        /// recognition module without a case still needs the OcrRequirement.Western licence.
        /// </summary>
        internal static OcrRequirement GetRecognitionModuleFeatures(ImGearRecRecognitionModule module) {
            OcrRequirement features = OcrRequirement.Western;
            switch (module) {
            // OMNIFONT_MTX maps to Western, which is the same as the starting value, so this case
            // does not change the result.
            case ImGearRecRecognitionModule.OMNIFONT_MTX:
                features = OcrRequirement.Western;
                break;
            // ASIAN is the only recognition module mapped to the Asian licence; every other value
            // ends as Western.
            case ImGearRecRecognitionModule.ASIAN:
                features = OcrRequirement.Asian;
                break;
            case ImGearRecRecognitionModule.OMNIFONT_PLUS3W:
            case ImGearRecRecognitionModule.OMNIFONT_FRX:
            case ImGearRecRecognitionModule.OMNIFONT_PLUS2W:
            case ImGearRecRecognitionModule.DOT:
            case ImGearRecRecognitionModule.OMNIFONT_MOR:
                features = OcrRequirement.Western;
                break;
            }
            // Worked example: ASIAN returns Asian, DOT returns Western, and a value with no case
            // also returns Western because of the initial assignment.
            return features;
        }
        /// <summary>
        /// The default is OcrRequirement.Western, so a fill method without a case is treated as
        /// needing the OcrRequirement.Western licence; only NO_OCR needs none.
        /// </summary>
        internal static OcrRequirement GetFillingMethodFeatures(ImGearRecFillingMethod method) {
            OcrRequirement features = OcrRequirement.Western;
            switch (method) {
            // NO_OCR is the only fill method that yields None, so only it passes
            // AreFeaturesLicensed with no licence installed.
            case ImGearRecFillingMethod.NO_OCR:
                features = OcrRequirement.None;
                break;
            // ASIAN switches the requirement to the Asian licence instead of Western.
            case ImGearRecFillingMethod.ASIAN:
                features = OcrRequirement.Asian;
                break;
            // These five methods set Western, which matches the starting value; listing them
            // changes no result.
            case ImGearRecFillingMethod.OCRB:
            case ImGearRecFillingMethod.OCRA:
            case ImGearRecFillingMethod.DRAFTDOT24:
            case ImGearRecFillingMethod.DRAFTDOT9:
            case ImGearRecFillingMethod.OMNIFONT:
                features = OcrRequirement.Western;
                break;
            }
            // The result is exactly one of None, Western or Asian, never a combination.
            return features;
        }
        /// <summary>
        /// Checks is feature licensed for using.
        /// </summary>
        /// <param name="feature">License identifier.</param>
        /// <returns>Is feature licensed for using.</returns>
        private static bool IsFeatureLicensed(LicenseComponent feature) {
            // Stays false if the lock block throws before assigning, though an exception would
            // propagate rather than return this value.
            bool licensed = false;

            // C and H run back to back inside the lock, so another thread entering this method
            // cannot make its own C call between this call's C and H.
            lock (LockObject) {
                ImGearLicense.C(feature, 10);
                // The answer is the value H returns right after the C call for this feature.
                licensed = ImGearLicense.H();
            }

            return licensed;
        }
        /// <summary>
        /// Returns true when features holds neither the B nor the C flag, so OcrRequirement.None
        /// alone always passes. C is only queried once B has passed.
        /// </summary>
        internal static bool AreFeaturesLicensed(OcrRequirement features) {
            // OcrRequirement is tested bit by bit, so a value holding both flags checks both
            // licences. Example: Western|Asian with only the Asian licence installed fails here
            // and returns false without querying the Asian licence.
            if ((features & OcrRequirement.Western) != 0) {
                if (!IsFeatureLicensed(LicenseComponent.Recognition))
                    return false;
            }

            // Reached only when the Western bit is clear or its licence passed, so a false here
            // means the Asian licence alone is missing.
            if ((features & OcrRequirement.Asian) != 0) {
                if (!IsFeatureLicensed(LicenseComponent.RecognitionAsian))
                    return false;
            }

            // True for None and for any combination whose every set flag passed its licence query.
            return true;
        }
        /// <summary>
        /// Throws an IG_ERROR_LICENSING error through ImGearException.ThrowError when the component
        /// is not licensed; otherwise returns with no effect.
        /// </summary>
        private static void CheckFeatureLicensed(LicenseComponent feature, string featureName) {
            if (!IsFeatureLicensed(feature)) {
                // The message starts with the caller-supplied featureName, so each caller's name
                // text appears ahead of the shared suffix.
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSING, featureName + ABF.B(4803));
            }
        }
        /// <summary>
        /// Throws on the first missing licence in B, then C order, so when both are missing only
        /// the B error is reported. OcrRequirement.None alone never throws.
        /// </summary>
        internal static void CheckFeaturesLicensed(OcrRequirement features) {
            // When both flags are set and neither licence is present, this call throws first, so
            // the Asian check is never reached.
            if ((features & OcrRequirement.Western) != 0) {
                // Western
                CheckFeatureLicensed(LicenseComponent.Recognition, ABF.B(4838));
            }

            // Reached only when the Western bit is clear or its licence passed, so an error from
            // here names only the Asian feature.
            if ((features & OcrRequirement.Asian) != 0) {
                // Eastern
                CheckFeatureLicensed(LicenseComponent.RecognitionAsian, ABF.B(4877));
            }
        }
        /// <summary>
        /// Unlike AreFeaturesLicensed, both components are always queried, because the two results
        /// are stored before they are tested. The method throws only when neither licence is
        /// present; one of them is enough.
        /// </summary>
        internal static void CheckAnyOcrLicensed() {
            bool westernLicensed = IsFeatureLicensed(LicenseComponent.Recognition);
            bool asianLicensed = IsFeatureLicensed(LicenseComponent.RecognitionAsian);

            // Example: Western licensed and Asian not gives true and false, the condition is
            // false, and the method returns without throwing.
            if (!westernLicensed && !asianLicensed) {
                ImGearException.ThrowError(ImGearErrorCodes.IG_ERROR_LICENSING, ABF.B(4912));
            }
        }
        /// <summary>
        /// Features outside the three handled here report false rather than throwing.
        /// FormattedOutput is the only caller of LicenseComponent.RecognitionFormattedOutput.
        /// </summary>
        internal static bool IsLicenseFeatureEnabled(ImGearRecLicenseFeature feature) {
            // Each handled feature maps to exactly one LicenseComponent, and the result is
            // returned straight from IsFeatureLicensed.
            switch (feature) {
            case ImGearRecLicenseFeature.Ocr:
                return IsFeatureLicensed(LicenseComponent.Recognition);
            case ImGearRecLicenseFeature.FormattedOutput:
                return IsFeatureLicensed(LicenseComponent.RecognitionFormattedOutput);
            case ImGearRecLicenseFeature.AsianOcr:
                return IsFeatureLicensed(LicenseComponent.RecognitionAsian);
            // Any ImGearRecLicenseFeature value without a case, including one added later, reports
            // as not enabled without a licence query.
            default:
                return false;
            }
        }
    }
}
