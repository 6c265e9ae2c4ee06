/*
 * Wraps one native recognition handle in managed objects. The settings class reads and writes each
 * engine option directly through native getter and setter calls. It keeps only the
 * language-enabled wrapper, the user dictionary object and a list of spelling languages captured
 * at construction. The zone collection holds a managed list of zone objects for a page and keeps
 * it in step with the page's native zones: WriteZones pushes the list to the engine before native
 * operations, and ReadZones rebuilds the list from the engine afterwards. A page must be assigned
 * through the Page setter before any zone operation, because every one of them uses its EC.
 */
namespace ImageGear.Recognition
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Text;
	using ImageGear.Core;

	/// <summary>
	/// Class - stores all recognition engine settings.
	/// </summary>	
	public sealed class ImGearRecRecognitionSettings : ImGearRecSettingsCollectionObjectBase
	{
        #region Private member variables
		/// <summary>Recognition Language Enabled object.</summary>
		private ImGearRecRecognitionLanguageEnabled m_cLanguageEnabled;

		/// <summary>List of all supported spelling languages.</summary>
		private List<ImGearRecLanguage> m_lSpellingLanguages;

		/// <summary>User dictionary object.</summary>
		private ImGearRecUserDictionary m_oUserDictionary;        
        #endregion
    
        #region Construction
		/// <summary>Constructor.</summary>
        /// <param name="hRecognition">ImGearRecognition module handle.</param>
		internal ImGearRecRecognitionSettings(
            A.NativeHandle hRecognition
            )
        {
			// The same handle is shared with the two child objects, so a setting changed through
			// any of them acts on the same engine instance.
			Handle              = hRecognition;
            m_cLanguageEnabled     = new ImGearRecRecognitionLanguageEnabled(hRecognition);
            m_oUserDictionary      = new ImGearRecUserDictionary(hRecognition);
            m_lSpellingLanguages   = new List<ImGearRecLanguage>();

            // When the license allows Asian OCR but not the regular OCR, every language is turned
            // off and only JPN is left on. This keeps the enabled set within what the license
            // covers.
            if (A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.AsianOcr) &&
                !A.LicenseHelper.IsLicenseFeatureEnabled(ImGearRecLicenseFeature.Ocr))
            {
                m_cLanguageEnabled.DisableAll();
                m_cLanguageEnabled[ImGearRecLanguage.JPN] = true;
            }

			ImGearRecLanguage eSpellingLanguage;
			// Enumerates the spelling languages the engine reports. Iteration continues while the
			// call returns 0 and stops at the first nonzero result.
			int nRetVal = A.NativeMethods.kRecGetFirstSpellLanguage(out eSpellingLanguage);
			while (nRetVal == 0)
			{
				// Only values from NO to USA inclusive are kept; any other value the engine
				// reports is skipped.
				if ((eSpellingLanguage >= ImGearRecLanguage.NO) && (eSpellingLanguage <= ImGearRecLanguage.USA))
				{
					m_lSpellingLanguages.Add(eSpellingLanguage);
				}
				nRetVal = A.NativeMethods.kRecGetNextSpellLanguage(out eSpellingLanguage);
			}
        }
        #endregion
   
        #region Properties (public)
        /// <summary>Whether OCR Correction setting is enabled.</summary>
        public bool CorrectionEnabled {
            get
            {
				int nCorrection = 0;
				// Any nonzero value reads as enabled.
				A.RecUtils.CheckError(A.NativeMethods.kRecGetSpellCorrection(Handle.Value, out nCorrection));
                return (0 != nCorrection);
           }
            
            set
            {
				// True is written as -1 and false as 0; every boolean setting in this class uses
				// the same encoding.
				A.RecUtils.CheckError(A.NativeMethods.kRecSetSpellCorrection(Handle.Value, value ? -1 : 0));
            }
        }

        /// <summary>Decomposition Method setting.</summary>
        public ImGearRecDecompositionMethod DecompMethod
        {
            get
            {
				// The AUTO initial value only satisfies definite assignment, because the out
				// argument is overwritten by the native call.
				ImGearRecDecompositionMethod nDecompositionMethod = ImGearRecDecompositionMethod.AUTO;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetDecompMethod(Handle.Value, out nDecompositionMethod));
				return nDecompositionMethod;
			}
            
            set
            {
				A.RecUtils.CheckError(A.NativeMethods.kRecSetDecompMethod(Handle.Value, value));
            }
        }

        /// <summary>Whether DecompDetectNongriddedTables setting is enabled.</summary>
        public bool DecompDetectNongriddedTablesEnabled
        {
            get
            {
				int nDecompDetectNongriddedTables = 0;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetNongriddedTableDetect(Handle.Value, out nDecompDetectNongriddedTables));
				return (0 != nDecompDetectNongriddedTables);
            }

            set
            {
				A.RecUtils.CheckError(A.NativeMethods.kRecSetNongriddedTableDetect(Handle.Value, (value) ? -1 : 0));
            }
        }

		/// <summary>Whether DecompSingleColumnMode setting is enabled.</summary>
		public bool DecompSingleColumnModeEnabled
		{
			get
			{
				int nDecompSingleColumnMode = 0;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetForceSingleColumn(Handle.Value, out nDecompSingleColumnMode));
				return (0 != nDecompSingleColumnMode);
			}

			set
			{
				A.RecUtils.CheckError(A.NativeMethods.kRecSetForceSingleColumn(Handle.Value, (value) ? -1 : 0));
			}
		}

        /// <summary>Default Filling Method.</summary>
        public ImGearRecFillingMethod DefaultFillingMethod
        {
			get
			{
				ImGearRecFillingMethod nDefaultFillingMethod;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetDefaultFillingMethod(Handle.Value, out nDefaultFillingMethod));
				return nDefaultFillingMethod;
			}

			set
			{
				A.RecUtils.CheckError(A.NativeMethods.kRecSetDefaultFillingMethod(Handle.Value, value));
			}
        }

        /// <summary>Default Filter.</summary>
        public ImGearRecFilter DefaultFilter
        {
			get
			{
				ImGearRecFilter nDefaultFilter;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetDefaultFilter(Handle.Value, out nDefaultFilter));
				return nDefaultFilter;
			}

			set
			{
				A.RecUtils.CheckError(A.NativeMethods.kRecSetDefaultFilter(Handle.Value, value));
			}
        }

        /// <summary>Filter Plus setting.</summary>
        public string FilterPlus
        {
            get
            {
                // The getter allocates a 256-character buffer and passes its capacity as the size,
                // so the engine can return at most that much text. LanguagesPlus and
                // TrainingFilename read in the same way.
                StringBuilder cFilterPlus = new StringBuilder(256);
				A.RecUtils.CheckError(A.NativeMethods.kRecGetFilterPlus(Handle.Value, cFilterPlus, cFilterPlus.Capacity));
				return cFilterPlus.ToString();
            }
            
            set
            {
				A.RecUtils.CheckError(A.NativeMethods.kRecSetFilterPlus(Handle.Value, value));
            }
        }

        /// <summary>LanguagesPlus setting.</summary>
        public string LanguagesPlus
        {
            get
            {
                StringBuilder cLanguagesPlus = new StringBuilder(256);
				A.RecUtils.CheckError(A.NativeMethods.kRecGetLanguagesPlus(Handle.Value, cLanguagesPlus, cLanguagesPlus.Capacity));
				return cLanguagesPlus.ToString();
            }
            
            set
            {
				A.RecUtils.CheckError(A.NativeMethods.kRecSetLanguagesPlus(Handle.Value, value));
            }
        }

        /// <summary>Instance of ImGearRecRecognitionLanguageEnabled.</summary>
        public ImGearRecRecognitionLanguageEnabled LanguageEnabled
        {
            get
            {
                return m_cLanguageEnabled;
            }
        }

        /// <summary>Whether Spelling setting is enabled.</summary>
        public bool SpellingEnabled {
            get
            {
				int nSpelling = 0;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetSpell(Handle.Value, out nSpelling));
                return (0 != nSpelling);
           }
            
            set
            {
				A.RecUtils.CheckError(A.NativeMethods.kRecSetSpell(Handle.Value, value ? -1 : 0));
            }
        }

		/// <summary>Spelling Language setting.</summary>
		public ImGearRecLanguage SpellingLanguage
        {
            get
            {
				ImGearRecLanguage nSpellingLanguage; 
				A.RecUtils.CheckError(A.NativeMethods.kRecGetSpellLanguage(Handle.Value, out nSpellingLanguage));

				// An out-of-range value from the engine is reported as NO instead of being
				// returned as is.
				if (nSpellingLanguage < ImGearRecLanguage.NO  || nSpellingLanguage > ImGearRecLanguage.USA)
					nSpellingLanguage = ImGearRecLanguage.NO;
				return nSpellingLanguage;
            }
            
            set
            {
				// The setter rejects values outside NO..USA with GEN_BAD_PARAMETER before anything
				// is sent to the engine.
				if (value < ImGearRecLanguage.NO || value > ImGearRecLanguage.USA)
				{
					ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.GEN_BAD_PARAMETER, "Invalid spelling language.");
				}
				else
				{
					A.RecUtils.CheckError(A.NativeMethods.kRecSetSpellLanguage(Handle.Value, value));
				}
            }
        }

        /// <summary>List of all supported spelling languages.
        /// <para>NOTE: The list is filled when the settings object is created and does not change at runtime.</para></summary>
        public ReadOnlyCollection<ImGearRecLanguage> SpellingLanguages
        {
			get
			{
				// A new read-only wrapper is created on each call over the internal list. That
				// list is filled only in the constructor.
				return new ReadOnlyCollection<ImGearRecLanguage>(m_lSpellingLanguages);
			}
		}

   		/// <summary>Tradeoff setting.</summary>
		public ImGearRecTradeoff Tradeoff
		{
			get
			{
				ImGearRecTradeoff nTradeoff;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetRMTradeoff(Handle.Value, out nTradeoff));
				return nTradeoff;
			}
			set
			{
				A.RecUtils.CheckError(A.NativeMethods.kRecSetRMTradeoff(Handle.Value, value));
			}
		}

		/// <summary>Dictionary to use for training during recognition.
		/// <para>NOTE: This property is deprecated and will be removed from the public API in a future release.</para></summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release.")]
		public string TrainingFilename
		{
			get
			{
				StringBuilder cTrainingFilename = new StringBuilder(256);
				A.RecUtils.CheckError(A.NativeMethods.kRecGetTrainingFileName(Handle.Value, cTrainingFilename, cTrainingFilename.Capacity));
				return cTrainingFilename.ToString();
			}

			set
			{
				A.RecUtils.CheckError(A.NativeMethods.kRecSetTrainingFileName(Handle.Value, value));
			}
		}

        /// <summary>Instance of ImGearRecUserDictionary.</summary>
        public ImGearRecUserDictionary UserDictionary
        {
            get
            {
                return m_oUserDictionary;
            }
        }

        /// <summary>Vertical language dictionary.</summary>
        public string VerticalDictionary
        {
            get
            {
                // The buffer holds 64 characters and a count of 1 is passed, so only one
                // dictionary is read. The returned length is not used.
                StringBuilder cVerticalDictionary = new StringBuilder(64);
				int nLength = 0;
				A.RecUtils.CheckError(A.NativeMethods.kRecGetVerticalDictionaries(Handle.Value, cVerticalDictionary, 1, out nLength));
                return cVerticalDictionary.ToString();
            }
            
            set
            {
				// Writes exactly one dictionary name, matching the single entry the getter reads.
				A.RecUtils.CheckError(A.NativeMethods.kRecSetVerticalDictionaries(Handle.Value, value, 1));
            }
        }
        #endregion
	}

    #region Class: ImGearRecRecognitionLanguageEnabled
    /// <summary>Class - stores recognition language enabled flags.</summary>	
    public sealed class ImGearRecRecognitionLanguageEnabled : ImGearRecSettingsCollectionObjectBase
    {
        #region Constructor
        /// <summary>Constructor.</summary>
        /// <param name="hRecognition">ImGearRecRecognition module handle.</param>
        internal ImGearRecRecognitionLanguageEnabled(
            A.NativeHandle hRecognition
            )
        {
            Handle = hRecognition;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Combines the license features of every enabled language. Element i of the engine's array
        /// is treated as the language with value i. For example, if only elements 0 and 5 are
        /// nonzero, the result is the OR of the features for languages 0 and 5.
        /// </summary>
        internal A.OcrRequirement GetModules()
        {
            A.OcrRequirement eModules = A.OcrRequirement.None;
                   
            int[] aLanguages;
            int nRetVal = GetAll(out aLanguages);
            A.RecUtils.CheckError(nRetVal);
            for (int i = 0; i < aLanguages.Length; i++)
                if (aLanguages[i] != 0)
                    eModules |= A.LicenseHelper.GetLanguageFeatures((ImGearRecLanguage)i);
            return eModules;
        }

        internal int GetAll(out int[] aLanguages)
        {            
            // The array has one element per ImGearRecLanguage value, and the engine fills one flag
            // per language into it.
            aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];            
			return A.NativeMethods.kRecGetLanguages(Handle.Value, aLanguages);
        }
        #endregion

		#region Public Methods and Properties

		/// <summary>Enable/Disable process for specified language.</summary>
		public bool this[ImGearRecLanguage index]
		{
			get
			{
				// Out-of-range indexes return false without querying the engine.
				if ((index < 0) || (index > ImGearRecLanguage.USA))
					return false;

				int[] aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
				
				int nRetVal = A.NativeMethods.kRecGetLanguages(Handle.Value, aLanguages);
				A.RecUtils.CheckError(nRetVal);
				return 0 != aLanguages[(int)index];
			}

			set
			{
				// Negative indexes are ignored. The setter does not check the upper bound.
				if (index < 0)
					return;

				int[] aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];

				// Reads the whole flag array, changes one element and writes the array back, so
				// every other language keeps its current state. Setting JPN to true, for example,
				// changes only element (int)JPN to 1.
				int nRetVal = A.NativeMethods.kRecGetLanguages(Handle.Value, aLanguages);
				A.RecUtils.CheckError(nRetVal);
				aLanguages[(int)index] = value ? 1 : 0;
				nRetVal = A.NativeMethods.kRecSetLanguages(Handle.Value, aLanguages);
				A.RecUtils.CheckError(nRetVal);
			}
		}

		/// <summary>Disable all of the languages.</summary>
        public void DisableAll()
        {
			// A freshly allocated array is all zeros, so writing it turns every language off.
			int[] aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
			int nRetVal = A.NativeMethods.kRecSetLanguages(Handle.Value, aLanguages);
			A.RecUtils.CheckError(nRetVal);
        }
        #endregion

	}
    #endregion

    #region Class: ImGearRecZoneCollection
    /// <summary>Class - collection of the recognition zones of a page.</summary>
    public sealed class ImGearRecZoneCollection : ImGearRecSettingsCollectionObjectBase
    {
        #region Private member variables
        /// <summary>Owning recognition object.</summary>
        private readonly ImGearRecognition m_oRecognition;

        /// <summary>Page the zones belong to.</summary>
        private ImGearRecPage m_oPage;

        /// <summary>Callback passed to the engine for zones with a CheckWord handler.</summary>
        private CheckWordCallback m_hCheckWordCallback;

        /// <summary>List of zones.</summary>
        private ArrayList m_aZones = new ArrayList();
        #endregion

        #region Constructor
        /// <summary>Constructor.</summary>
        /// <param name="hRecognition">ImGearRecognition module handle.</param>
        /// <param name="oRecognition">Owning recognition object.</param>
        internal ImGearRecZoneCollection(
            A.NativeHandle hRecognition,
            ImGearRecognition oRecognition
            )
        {
            Handle = hRecognition;
            m_oRecognition = oRecognition;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Must be set before any zone method runs, because each of them uses m_oPage.EC and
        /// several use the page image size.
        /// </summary>
        internal ImGearRecPage Page
        {
            set
            {
                m_oPage = value;
            }
        }

        internal void ReadZones()
        {
            ReadZones(ImGearRecFillingMethod.DEFAULT);
        }

        /// <summary>
        /// Replaces the managed list with new zone objects built from the engine's zones. CheckWord
        /// handlers and UserData attached to earlier zone objects do not carry over.
        /// </summary>
        internal void ReadZones(ImGearRecFillingMethod eDefaultFillingMethod)
        {
            m_aZones.Clear();
            int nCount;
            A.RecUtils.CheckError(A.NativeMethods.kRecGetZoneCount(m_oPage.EC, out nCount));
            // A page with no zones gets the engine's OCR zones copied in, and then the count is
            // read again.
            if (nCount == 0)
            {
                A.RecUtils.CheckError(A.NativeMethods.kRecCopyOCRZones(m_oPage.EC));
                A.RecUtils.CheckError(A.NativeMethods.kRecGetZoneCount(m_oPage.EC, out nCount));
            }

            // One native struct is reused for every zone; each field copied below is overwritten
            // by the next kRecGetZoneInfo call.
            NativeZone oNativeZone = new NativeZone();
            for (int i = 0; i < nCount; i++)
            {
                A.RecUtils.CheckError(A.NativeMethods.kRecGetZoneInfo(m_oPage.EC, ImageIndex.Original, ref oNativeZone, i));
                ImGearRecZone oZone = new ImGearRecZone();
                A.RecUtils.FromNativeRectangle(ref oNativeZone.Rect, oZone.Rect);
                oZone.Type = oNativeZone.Type;
                oZone.Checking = (ImGearRecZoneCheckingFlags)oNativeZone.Checking;
                // A filling method the enum does not define falls back to the caller's default:
                // DEFAULT normally, and NO_OCR when loading from a file. An undefined recognition
                // module falls back to the enum value 0.
                oZone.FillingMethod = Enum.IsDefined(typeof(ImGearRecFillingMethod), oNativeZone.FillingMethod) ? oNativeZone.FillingMethod : eDefaultFillingMethod;
                oZone.RecognitionModule = Enum.IsDefined(typeof(ImGearRecRecognitionModule), oNativeZone.RecognitionModule) ? oNativeZone.RecognitionModule : default(ImGearRecRecognitionModule);
                oZone.Filter = oNativeZone.Filter;
                oZone.UserDictionarySection = oNativeZone.UserDictionarySection;
                m_aZones.Add(oZone);
            }
        }

        /// <summary>
        /// Target of the native CheckWord callback. nZone is the position the zone was written at
        /// in WriteZones. An index past the end of the list leaves the opinion as UNRESOLVED, and 0
        /// is returned in both cases.
        /// </summary>
        internal int OnCheckWord(int nZone, string sWord, out ImGearRecCheckWordOpinion eOpinion, IntPtr pReserved)
        {
            eOpinion = ImGearRecCheckWordOpinion.UNRESOLVED;
            if (nZone >= m_aZones.Count)
                return 0;

            ImGearRecCheckWordEventArgs e = new ImGearRecCheckWordEventArgs(sWord);
            ((ImGearRecZone)m_aZones[nZone]).CallCheckWord(e);
            eOpinion = e.Opinion;
            return 0;
        }

        internal void CompleteZoneRect(ImGearRecZone oZone)
        {
            // An all-zero rectangle stands for the whole page. For an 800 x 600 image, Right
            // becomes 799 and Bottom 599, while Left and Top stay 0. The caller's zone object is
            // changed in place.
            if (oZone.Rect.Left == 0 && oZone.Rect.Top == 0 && oZone.Rect.Right == 0 && oZone.Rect.Bottom == 0)
            {
                oZone.Rect.Right = m_oPage.Image.Width - 1;
                oZone.Rect.Bottom = m_oPage.Image.Height - 1;
            }
        }

        /// <summary>
        /// Clears the engine's zones and inserts each managed zone at its list index, so native
        /// zone numbers match list positions. OnCheckWord relies on this order to find the zone.
        /// </summary>
        internal void WriteZones()
        {
            A.RecUtils.CheckError(A.NativeMethods.kRecDeleteAllZones(m_oPage.EC));
            NativeZone oNativeZone = new NativeZone();
            // A single callback delegate is shared by every zone that has a handler. It is kept in
            // a field so it stays reachable while the engine holds the pointer, and it is created
            // only when at least one zone needs it.
            m_hCheckWordCallback = null;
            for (int i = 0; i < m_aZones.Count; i++)
            {
                ImGearRecZone oZone = (ImGearRecZone)m_aZones[i];
                CompleteZoneRect(oZone);
                A.RecUtils.ToNativeRectangle(oZone.Rect, ref oNativeZone.Rect);
                oNativeZone.Type = oZone.Type;
                oNativeZone.Checking = (uint)oZone.Checking;
                oNativeZone.FillingMethod = oZone.FillingMethod;
                oNativeZone.RecognitionModule = oZone.RecognitionModule;
                oNativeZone.Filter = oZone.Filter;
                oNativeZone.UserDictionarySection = oZone.UserDictionarySection;
                if (!oZone.CheckWordIsUsed)
                {
                    oNativeZone.CheckWord = null;
                }
                else
                {
                    if (m_hCheckWordCallback == null)
                        m_hCheckWordCallback = new CheckWordCallback(OnCheckWord);
                    oNativeZone.CheckWord = m_hCheckWordCallback;
                }
                A.RecUtils.CheckError(A.NativeMethods.kRecInsertZone(m_oPage.EC, ImageIndex.Original, ref oNativeZone, i));
            }
        }

        /// <summary>
        /// ORs the license features required by each zone's recognition module and filling method.
        /// An empty list yields None.
        /// </summary>
        internal A.OcrRequirement GetModules()
        {
            A.OcrRequirement eModules = A.OcrRequirement.None;
            foreach (ImGearRecZone oZone in m_aZones)
            {
                eModules |= A.LicenseHelper.GetRecognitionModuleFeatures(oZone.RecognitionModule);
                eModules |= A.LicenseHelper.GetFillingMethodFeatures(oZone.FillingMethod);
            }
            return eModules;
        }
        #endregion

        #region Public Methods and Properties
        /// <summary>Zone at the specified index.</summary>
        public ImGearRecZone this[int index]
        {
            get
            {
                return (ImGearRecZone)m_aZones[index];
            }
        }

        /// <summary>Number of zones.</summary>
        public int Count
        {
            get
            {
                return m_aZones.Count;
            }
        }

        /// <summary>Remove all zones.</summary>
        public void Clear()
        {
            // Add, Insert, Remove and Clear change only the managed list; the engine sees the
            // changes at the next WriteZones.
            m_aZones.Clear();
        }

        /// <summary>Add a zone.</summary>
        public void Add(ImGearRecZone zone)
        {
            m_aZones.Add(zone);
        }

        /// <summary>Insert a zone at the specified index.</summary>
        public void Insert(int index, ImGearRecZone zone)
        {
            m_aZones.Insert(index, zone);
        }

        /// <summary>Remove the zone at the specified index.</summary>
        public void RemoveAt(int index)
        {
            m_aZones.RemoveAt(index);
        }

        /// <summary>Remove a zone.</summary>
        public void Remove(ImGearRecZone zone)
        {
            m_aZones.Remove(zone);
        }

        /// <summary>Detect the filling method of the zones.</summary>
        public void DetectFillingMethod()
        {
            // The managed zones are pushed first so that detection runs on them, and the list is
            // rebuilt afterwards to pick up the detected filling methods. SetCallback(false) sits
            // in finally so it still runs if detection fails.
            WriteZones();
            try
            {
                m_oRecognition.SetCallback(true);
                A.RecUtils.CheckError(A.NativeMethods.kRecDetectFillingMethod(Handle.Value, m_oPage.EC, IntPtr.Zero));
            }
            finally
            {
                m_oRecognition.SetCallback(false);
            }
            ReadZones();
        }

        /// <summary>Locate the zones of the whole page.</summary>
        public void Locate()
        {
            A.RecUtils.Log(A.ABF.B(6308));
            try
            {
                // Existing native zones are deleted before location, and the located OCR zones are
                // copied in before the list is rebuilt.
                m_oRecognition.SetCallback(true);
                A.RecUtils.CheckError(A.NativeMethods.kRecDeleteAllZones(m_oPage.EC));
                A.RecUtils.CheckError(A.NativeMethods.kRecLocateZones(Handle.Value, m_oPage.EC));
                A.RecUtils.CheckError(A.NativeMethods.kRecCopyOCRZones(m_oPage.EC));
            }
            finally
            {
                m_oRecognition.SetCallback(false);
            }
            A.RecUtils.Log(A.ABF.B(6337));
            ReadZones();
        }

        /// <summary>Locate the zones inside the specified area of the page.</summary>
        public void Locate(ImGearRectangle rect)
        {
            A.RecUtils.CheckError(A.NativeMethods.kRecDeleteAllZones(m_oPage.EC));
            // The requested area is intersected with the page rectangle, so a rectangle that
            // extends past the image is cut to the image. Unlike the overload without parameters,
            // this one does not toggle SetCallback.
            ImGearRectangle oPageRect = new ImGearRectangle(m_oPage.Image.Width, m_oPage.Image.Height);
            oPageRect.Intersect(rect);
            NativeZone oNativeZone = new NativeZone();
            // Default values are applied to the native struct before the type and rectangle are
            // set. The result is a single AUTO zone at index 0, which limits kRecLocateZones to
            // that area.
            A.NativeMethods.kRecInitZone(ref oNativeZone);
            oNativeZone.Type = ImGearRecZoneType.AUTO;
            A.RecUtils.ToNativeRectangle(oPageRect, ref oNativeZone.Rect);
            A.RecUtils.CheckError(A.NativeMethods.kRecInsertZone(m_oPage.EC, ImageIndex.Original, ref oNativeZone, 0));
            A.RecUtils.CheckError(A.NativeMethods.kRecLocateZones(Handle.Value, m_oPage.EC));
            A.RecUtils.CheckError(A.NativeMethods.kRecCopyOCRZones(m_oPage.EC));
            ReadZones();
        }

        /// <summary>Load the zones from a file.</summary>
        public void LoadFromFile(string path)
        {
            A.RecUtils.CheckError(A.NativeMethods.kRecLoadZones(m_oPage.EC, path));
            // Undefined filling methods read from the file are mapped to NO_OCR rather than
            // DEFAULT.
            ReadZones(ImGearRecFillingMethod.NO_OCR);
        }

        /// <summary>Save the zones to a file.</summary>
        public void SaveToFile(string path)
        {
            // The managed list is written first, so the file holds the current managed zones
            // rather than whatever the engine last had.
            WriteZones();
            A.RecUtils.CheckError(A.NativeMethods.kRecSaveZones(m_oPage.EC, path));
        }
        #endregion
    }
    #endregion

   #region Class: ImGearRecZone
    /// <summary>
	/// Class - stores zone location and recognition settings.
	/// </summary>	
	public sealed class ImGearRecZone
	{
		/// <summary>
		/// Created once and exposed only through a getter, so callers edit this rectangle in place.
		/// CompleteZoneRect may also change it.
		/// </summary>
		private IImGearRectangle m_oRect = new ImGearRectangle();
		public ImGearRecZone() { }
		public ImGearRecZone(ImGearRecFillingMethod fillingMethod, ImGearRecRecognitionModule recognitionModule)
		{
			FillingMethod = fillingMethod;
			RecognitionModule = recognitionModule;
		}

		#region Properties (public)
		public IImGearRectangle Rect{get{return m_oRect;}}

		/// <summary>Filling method setting.</summary>
		public ImGearRecFillingMethod FillingMethod
		{
			get
			{
				return m_eFillingMethod;
			}
			set
			{
				m_eFillingMethod = value;
			}
		}
		private ImGearRecFillingMethod m_eFillingMethod;

		/// <summary>Which module is used for current Zone.</summary>
		public ImGearRecRecognitionModule RecognitionModule
		{
			get
			{
				return m_eRecognitionModule;
			}
			set
			{
				m_eRecognitionModule = value;
			}
		}
		private ImGearRecRecognitionModule m_eRecognitionModule;

		/// <summary> Recognition Filter.</summary>
		public ImGearRecFilter Filter
		{
			get
			{
				return m_eFilter;
			}
			set
			{
				m_eFilter = value;
			}
		}
		private ImGearRecFilter m_eFilter;

		/// <summary> The zone type. See ImGearRecZoneType.</summary>
		public ImGearRecZoneType Type
		{
			get
			{
				return m_eType;
			}
			set
			{
				m_eType = value;
			}
		}
		private ImGearRecZoneType m_eType;

		/// <summary>Set one or more flags. See ImGearRecZoneCheckingFlags.</summary>
		public ImGearRecZoneCheckingFlags Checking
		{
			get { return m_eChecking; }
			set { m_eChecking = value; }
		}
		private ImGearRecZoneCheckingFlags m_eChecking;

		/// <summary>User dictionary section.
		/// <para>NOTE: This property is deprecated and will be removed from the public API in a future release.</para></summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release.")]
		public string UserDictionarySection
		{
			get { return m_sUserDictionarySection; }
			set { m_sUserDictionarySection = value; }
		}
		private string m_sUserDictionarySection;

		/// <summary>Raised during recognition to get an opinion about an unrecognized word of this zone.
		/// The event args contain an ImGearRecCheckWordOpinion that the application can set;
		/// its default value is ImGearRecCheckWordOpinion.UNRESOLVED.
		/// <para>NOTE: This event is deprecated and will be removed from the public API in a future release.</para></summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release.")]
		public event ImGearRecCheckWordEventHandler CheckWord
		{
			// Lock-free update: the new combined delegate is stored only if the field still holds
			// the value read at the start, and otherwise the loop retries. This keeps concurrent
			// add and remove calls from losing a handler.
			add
			{
				for (;;)
				{
					ImGearRecCheckWordEventHandler hOriginalEventHandler = m_hCheckWord;
					ImGearRecCheckWordEventHandler hNewEventHandler = (ImGearRecCheckWordEventHandler)System.Delegate.Combine(hOriginalEventHandler, value);
					if (System.Threading.Interlocked.CompareExchange(ref m_hCheckWord, hNewEventHandler, hOriginalEventHandler) == hOriginalEventHandler)
						break;
				}
			}

			remove
			{
				for (;;)
				{
					ImGearRecCheckWordEventHandler hOriginalEventHandler = m_hCheckWord;
					ImGearRecCheckWordEventHandler hNewEventHandler = (ImGearRecCheckWordEventHandler)System.Delegate.Remove(hOriginalEventHandler, value);
					if (System.Threading.Interlocked.CompareExchange(ref m_hCheckWord, hNewEventHandler, hOriginalEventHandler) == hOriginalEventHandler)
						break;
				}
			}
		}
		private ImGearRecCheckWordEventHandler m_hCheckWord;

		/// <summary>User-defined object. This is not used by the SDK.</summary>
		public object UserData
		{
			get
			{
				return m_oUserData;
			}
			set
			{
				m_oUserData = value;
			}
		}
		private object m_oUserData;

		/// <summary>Whether a check word handler is registered.
		/// NOTE: This property is deprecated and will be removed from the public API in a future release.</summary>
		[Obsolete("This property is deprecated and will be removed from the public API in a future release.")]
		public bool CheckWordIsUsed
		{
			get
			{
				// WriteZones checks this to decide whether the engine gets the callback for this
				// zone.
				return null != m_hCheckWord;
			}
		}
		#endregion

		#region Internal methods
		[Obsolete("This property is deprecated and will be removed from the public API in a future release.")]
		internal void CallCheckWord(ImGearRecCheckWordEventArgs e)
		{
			// Every handler receives the same args object, so when several handlers set Opinion,
			// the last one to run decides the result.
			if (null != m_hCheckWord)
				m_hCheckWord(this, e);
		}
		#endregion


		#region Public methods
		/// <summary>Clear CheckWord event handlers.
		/// NOTE: This method is deprecated and will be removed from the public API in a future release.</summary>				
		[Obsolete("This method is deprecated and will be removed from the public API in a future release.")]
		public void ClearCheckWord()
		{
			// A plain assignment, unlike the compare-exchange loops in add and remove.
			m_hCheckWord = null;
		}
		#endregion
	}
	#endregion
}
