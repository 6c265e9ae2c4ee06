/*
 * Decides which OCR licenses an operation needs, then checks or enforces them. The mappers turn a
 * language, module, recognition module or filling method into OcrRequirement flags. Callers can OR
 * several results together and pass the combined value to IsLicensed, which answers yes or no, or
 * to RequireLicense, which raises a license error. RequireAnyOcrLicense and IsFeatureLicensed
 * query features directly. Every license query goes through CheckLicense, which takes a single
 * static lock, so checks from different threads never overlap.
 */
using ImageGear.Core;
using ImageGear.Recognition;

namespace A
{
	/// <summary>
	/// Apart from an empty constructor, every member is static. No instance ever holds state, so
	/// callers use the static methods directly.
	/// </summary>
	internal class OcrLicensing
	{
        public OcrLicensing()
        {
        }
		// There are two OCR features that can be licensed: Western OCR and Asian OCR
        //   Any time an operation may use Western, we will check the Western OCR feature
        //   Any time an operation will use Asian, we will check the Asian OCR feature

        internal const string CUSTOMER_INTERNAL_ID = "CUSTOMER_ID_PLACEHOLDER";
        internal const string NEW_LICENSE_FILENAME = "ImageGear.Recognition.Nuance OmniPage Capture SDK_18.0.combined.lcxz";

        // Used to synchronize the license checks
        private static object licenseLock = new object();

        private const string sWESTERN_OCR_FEATURE_NAME = "Western OCR feature";
        private const string sASIAN_OCR_FEATURE_NAME  = "Asian OCR feature";

		/// <summary>
		/// Each listed language gets exactly one flag, so the result is None, Western or Asian,
		/// never both. For example, FRE returns Western (1) and JPN returns Asian (2).
		/// </summary>
		internal static OcrRequirement GetLanguageRequirement( ImGearRecLanguage language )
		{
            // This starting value is what comes back for any language that has no case below,
            // since the switch has no default branch.
            OcrRequirement requirement = OcrRequirement.None;

            // Most cases set Western; only the four Asian-script values set Asian. To add a
            // language, add a case here, or it will silently need no license at all.
            switch( language )
            {
                case ImGearRecLanguage.AFR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ALB:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.AYM:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BAS:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BEL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BEM:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BLA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BRA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BRE:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BUG:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.BUL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.CAT:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.CHA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.CHE:
                    requirement = OcrRequirement.Western;
                    break;
                // CHS and CHT are two of the four values that need the Asian feature; JPN and KRN
                // are the others.
                case ImGearRecLanguage.CHS:
                    requirement = OcrRequirement.Asian;
                    break;
                case ImGearRecLanguage.CHT:
                    requirement = OcrRequirement.Asian;
                    break;
                case ImGearRecLanguage.CHU:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.COR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.CRO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.CRW:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.CZH:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.DAN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.DUT:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ENG:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ESK:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ESP:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.EST:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.FAR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.FIJ:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.FIN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.FRE:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.FRI:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.FRU:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GAL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GAN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GER:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GLI:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GLS:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GRE:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.GUA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.HAN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.HAW:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.HUN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ICE:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.IDO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.IND:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.INT:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ITA:
                    requirement = OcrRequirement.Western;
                    break;
                // JPN is one of the four values that map to Asian rather than Western.
                case ImGearRecLanguage.JPN:
                    requirement = OcrRequirement.Asian;
                    break;
                case ImGearRecLanguage.KAB:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.KAS:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.KAW:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.KIK:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.KON:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.KPE:
                    requirement = OcrRequirement.Western;
                    break;
                // KRN is the last of the four values that map to Asian rather than Western.
                case ImGearRecLanguage.KRN:
                    requirement = OcrRequirement.Asian;
                    break;
                case ImGearRecLanguage.KUR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.LAT:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.LIT:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.LTN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.LUB:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.LUX:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MAC:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MAL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MAO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MAY:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MIA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MIN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MLG:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MLN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MLY:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MOH:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.MOL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.NAH:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.NOR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.NYA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.OCC:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.OJI:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.PAP:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.PID:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.POL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.POR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.PRO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.QUE:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.RHA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ROM:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ROY:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.RUA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.RUN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.RUS:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SAM:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SAR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SHO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SIO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SLK:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SLN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SMI:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SML:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SMN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SMS:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SOM:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SOT:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SPA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SRB:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SRL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SUN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SWA:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SWE:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.SWZ:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.TAG:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.TAH:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.TIN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.TON:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.TUN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.TUR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.UKR:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.VIS:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.WEL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.WEN:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.WOL:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.XHO:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ZAP:
                    requirement = OcrRequirement.Western;
                    break;
                case ImGearRecLanguage.ZUL:
                    requirement = OcrRequirement.Western;
                    break;
            }

            // None comes back here for any language missing from the switch, and callers then skip
            // the license check for it.
            return requirement;
		}
            
        // Determine which modules are used by the module constant
		internal static OcrRequirement GetModuleRequirement( ImGearRecModule module )
		{
			// ASN - Use Asian OCR
			// DOT, FRX, MOR, MTX, PLUS2W, PLUS3W - Use Western OCR
			// all others - no OCR license needed
            OcrRequirement requirement;

            // Here default shares its branch with the modules that need no license. Any module
            // value not listed, including values added to the enum later, maps to None. That is
            // the opposite of GetRecognitionModuleRequirement and GetFillingMethodRequirement,
            // which fall back to Western.
            switch( module )
            {
                // C# case order has no effect on matching, so grouping default with these labels
                // at the top doesn't change what ASN or the Western modules return.
                case ImGearRecModule.CHR:
                case ImGearRecModule.DCM:
                case ImGearRecModule.IMF:
                case ImGearRecModule.IMG:
                case ImGearRecModule.MGR:
                case ImGearRecModule.RSD:
                case ImGearRecModule.SPL:
                case ImGearRecModule.TXT:
                default:
                    requirement = OcrRequirement.None;
                    break;
                // ASN is the only module value here that yields Asian.
                case ImGearRecModule.ASN:
                    requirement = OcrRequirement.Asian;
                    break;
                // These six share one branch, so each returns Western (1).
                case ImGearRecModule.DOT:
                case ImGearRecModule.FRX:
                case ImGearRecModule.MOR:
                case ImGearRecModule.MTX:
                case ImGearRecModule.PLUS2W:
                case ImGearRecModule.PLUS3W:
                    requirement = OcrRequirement.Western;
                    break;
            }

            // Every path through the switch assigns requirement, which is why the compiler accepts
            // it without an initial value.
            return requirement;
		}

		// Determine which modules are used by the recognition module constant
		internal static OcrRequirement GetRecognitionModuleRequirement( ImGearRecRecognitionModule module )
		{
			// ASIAN - Use Asian OCR
			// OMNIFONT_MOR - Use Western OCR
			// OMNIFONT_MTX - Use Western OCR
			// OMNIFONT_FRX - Use Western OCR
			// OMNIFONT_PLUS3W - Use Western OCR
			// OMNIFONT_PLUS2W - Use Western OCR
			// DOT - Use Western OCR
            OcrRequirement requirement;

            // Only ASIAN produces the Asian flag. Every other value, including any not named in
            // the cases, produces Western, so an unknown recognition module still needs the
            // Western feature.
            switch( module )
            {
                case ImGearRecRecognitionModule.ASIAN:
                    requirement = OcrRequirement.Asian;
                    break;
                case ImGearRecRecognitionModule.OMNIFONT_MOR:
                case ImGearRecRecognitionModule.OMNIFONT_MTX:
                case ImGearRecRecognitionModule.OMNIFONT_FRX:
                case ImGearRecRecognitionModule.OMNIFONT_PLUS2W:
                case ImGearRecRecognitionModule.OMNIFONT_PLUS3W:
                case ImGearRecRecognitionModule.DOT:
                // Because default shares this branch, the explicit labels above it don't change
                // the result. They only show which known modules count as Western.
                default:
                    requirement = OcrRequirement.Western;
                    break;
            }

            return requirement;
		}

		// Determine which OCR Engines are used by a fillingMethod
		internal static OcrRequirement GetFillingMethodRequirement( ImGearRecFillingMethod fillingMethod )
		{
			// NO_OCR - no license needed
			// ASIAN - Asian OCR
			// OMNIFONT & DEFAULT & OCRB & OCRA - Western OCR
			// DRAFTDOT9/DRAFTDOT24 - Western
            OcrRequirement requirement;

            // NO_OCR is the only filling method that needs no license. For example, OCRA returns
            // Western (1) and ASIAN returns Asian (2).
            switch( fillingMethod )
            {
                case ImGearRecFillingMethod.NO_OCR:
                    requirement = OcrRequirement.None;
                    break;
                case ImGearRecFillingMethod.ASIAN:
                    requirement = OcrRequirement.Asian;
                    break;
                case ImGearRecFillingMethod.DEFAULT:
                case ImGearRecFillingMethod.OMNIFONT:
                case ImGearRecFillingMethod.DRAFTDOT9:
                case ImGearRecFillingMethod.DRAFTDOT24:
                case ImGearRecFillingMethod.OCRA:
                case ImGearRecFillingMethod.OCRB:
                // Any unlisted filling method is treated as Western, so a new enum value will
                // still ask for the Western feature.
                default:
                    requirement = OcrRequirement.Western;
                    break;
            }

            return requirement;
		}

        // Determines whether a particular OCR SDK is licensed
        // *** Customers should not call this function. It is for internal use only ***
        private static bool CheckLicense( QW feature )
        {
            // The value set inside the lock replaces this initial false, so false comes back only
            // when ImGearLicense.H returns false.
            bool licensed = false;

            // The lock covers both calls, so another thread's ImGearLicense.C call can't land
            // between this thread's C and H calls. H takes no feature argument, so that ordering
            // matters. The lock object is static, so every check in the process is serialized.
            lock( licenseLock )
            {
                // The feature and the constant 10 are passed to ImGearLicense.C exactly as given;
                // this method does nothing else with them.
                ImGearLicense.C( feature, 10 );
                licensed = ImGearLicense.H();
            }

            // The result is returned after the lock is released, so the caller never holds
            // licenseLock.
            return licensed;
        }

        // Determines if a particular OCR type is granted by the current license
        //      Western: Returns true if Western OCR features are licensed
        //      Asian: Returns true if Asian OCR features are licensed
        internal static bool IsLicensed( OcrRequirement requirement )
        {
            // Check for Western Requirements
            if( ( requirement & OcrRequirement.Western ) != 0 )
            {
                // Flags are tested separately with bitwise AND. For Western|Asian (3), 3 & 1 is 1,
                // so this check runs first. If it fails, the method returns at once and the Asian
                // check never runs.
                if( CheckLicense( QW.OCR ) == false )
                {
                    // Returning early here means a requirement that includes Western is refused as
                    // soon as the OCR feature is missing, whatever the Asian license says.
                    return false;
                }
            }

            // Check for Asian Requirements
            if( ( requirement & OcrRequirement.Asian ) != 0 )
            {
                // This is reached only when the Western flag is absent or its check passed. For
                // Asian alone (2), 2 & 1 is 0, so this is the only license query made.
                if( CheckLicense( QW.ASIAN_OCR ) == false )
                {
                    // Once the Western check has passed, a missing Asian feature still makes the
                    // whole requirement fail.
                    return false;
                }
            }

            // For None (0), neither AND is non-zero, so true comes back without any license query.
            // Otherwise, true means every requested flag passed its check.
            return true;
        }

        /// <summary>
        /// Shared by RequireLicense for each flag. The error message is featureText followed by the
        /// text from DYE.B(1294), so each caller only supplies the part that names its feature.
        /// </summary>
        private static void RequireFeature( QW feature, string featureText )
        {
            // One CheckLicense call per feature, so each call takes and releases licenseLock once.
            if( CheckLicense( feature ) == false )
            {
                // The error code is always LICENSE_RESTRICTIONS. Only the message text differs
                // between Western and Asian failures.
                ImGearException.ThrowError( ImGearErrorCodes.LICENSE_RESTRICTIONS, featureText + DYE.B(1294) );
            }
        }

        // Throws an exception if the passed-in requirements are not fulfilled
        internal static void RequireLicense( OcrRequirement requirement )
        {
            // Check for Western Requirements
            if( ( requirement & OcrRequirement.Western ) != 0 )
            {
                // Western is handled before Asian, the same order as IsLicensed. A None
                // requirement skips both branches and returns normally.
                RequireFeature( QW.OCR, DYE.B(1329) );
            }

            // Check for Asian Requirements
            if( ( requirement & OcrRequirement.Asian ) != 0 )
            {
                // This runs only if the Western step above returned normally. Its message text
                // comes from DYE.B(1368), while the Western one uses DYE.B(1329).
                RequireFeature( QW.ASIAN_OCR, DYE.B(1368) );
            }
        }

        // Throws an exception if neither OCR, nor Asian OCR is licensed
        internal static void RequireAnyOcrLicense()
        {
            // Both features are queried before either is tested, so two lock-protected license
            // checks always run, even when the OCR feature alone would be enough.
            bool ocr = CheckLicense( QW.OCR );
            // This query happens even when ocr is already true, because the result is read only
            // after both calls are made.
            bool asian = CheckLicense( QW.ASIAN_OCR );

            // Together with the nested if below, this equals !ocr && !asian. Either license on its
            // own lets the method return without an error.
            if( ocr == false )
            {
                if( asian == false )
                {
                    // The message comes from DYE.B(1403), not from RequireFeature, so this error
                    // carries no per-feature prefix text.
                    ImGearException.ThrowError( ImGearErrorCodes.LICENSE_RESTRICTIONS, DYE.B(1403) );
                }
            }
        }

        /// <summary>
        /// Maps the public feature enum onto the QW values that CheckLicense takes. Ocr maps to
        /// QW.OCR, the same feature IsLicensed uses for the Western flag.
        /// </summary>
        internal static bool IsFeatureLicensed( ImGearRecLicenseFeature feature )
        {
            // There is no default case, so unlisted features fall through to the false below
            // without any license query.
            switch( feature )
            {
                case ImGearRecLicenseFeature.AsianOcr:
                    return CheckLicense( QW.ASIAN_OCR );
                case ImGearRecLicenseFeature.FormattedOutput:
                    // FormattedOutput is checked only here. None of the requirement mappers
                    // produce a flag for it.
                    return CheckLicense( QW.FORMATTED_OUTPUT );
                case ImGearRecLicenseFeature.Ocr:
                    return CheckLicense( QW.OCR );
            }

            // Any feature value not named above ends here and is reported as unlicensed.
            return false;
        }
	}
}
