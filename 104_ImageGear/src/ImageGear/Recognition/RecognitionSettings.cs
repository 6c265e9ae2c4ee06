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
            RecognitionHandle hRecognition
            )
        {
			// The handle is stored before the language and dictionary objects are built, since
			// each of them is given the same module handle.
			m_hHandle              = hRecognition;
            m_cLanguageEnabled     = new ImGearRecRecognitionLanguageEnabled(hRecognition);
            m_oUserDictionary      = new ImGearRecUserDictionary(hRecognition);
            m_lSpellingLanguages   = new List<ImGearRecLanguage>();

            // With only the Asian OCR feature licensed, every language is switched off and only
            // JPN is switched back on, so the enabled set matches the licence. With both features
            // licensed, the engine's own language flags are kept.
            if (LicenseInfo.CheckFeature(ImGearRecLicenseFeature.AsianOcr) &&
                !LicenseInfo.CheckFeature(ImGearRecLicenseFeature.Ocr))
            {
                m_cLanguageEnabled.DisableAll();
                m_cLanguageEnabled[ImGearRecLanguage.JPN] = true;
            }

			// The engine reports spelling languages one at a time: the first call starts the list
			// and each later call gives the next one. Any return value other than zero ends the
			// loop.
			ImGearRecLanguage eSpellingLanguage;
			int nRetVal = UnsafeNativeMethods.RecGetFirstSpellingLanguage(out eSpellingLanguage);
			while (nRetVal == 0)
			{
				// Only values from NO through USA are kept, the same range that the
				// SpellingLanguage setter accepts. An empty engine list leaves SpellingLanguages
				// empty.
				if ((eSpellingLanguage >= ImGearRecLanguage.NO) && (eSpellingLanguage <= ImGearRecLanguage.USA))
				{
					m_lSpellingLanguages.Add(eSpellingLanguage);
				}
				nRetVal = UnsafeNativeMethods.RecGetNextSpellingLanguage(out eSpellingLanguage);
			}
        }
        #endregion
   
        #region Properties (public)
        /// <summary>Whether OCR Correction setting is enabled.</summary>
        public bool CorrectionEnabled {
            get
            {
				int nCorrection = 0;
				// The engine reports the flag as an int, and any value other than zero counts as
				// enabled.
				UnsafeNativeMethods.RecGetCorrection(m_hHandle.Handle, out nCorrection).Check();
                return (0 != nCorrection);
           }
            
            set
            {
				// The flag is written as -1 for true and 0 for false. The other boolean settings
				// in this class use the same encoding.
				UnsafeNativeMethods.RecSetCorrection(m_hHandle.Handle, value ? -1 : 0).Check();
            }
        }

        /// <summary>Decomposition Method setting.</summary>
        public ImGearRecDecompositionMethod DecompMethod
        {
            get
            {
				ImGearRecDecompositionMethod nDecompositionMethod = ImGearRecDecompositionMethod.AUTO;
				UnsafeNativeMethods.RecGetDecompositionMethod(m_hHandle.Handle, out nDecompositionMethod).Check();
				return nDecompositionMethod;
			}
            
            set
            {
				UnsafeNativeMethods.RecSetDecompositionMethod(m_hHandle.Handle, value).Check();
            }
        }

        /// <summary>Whether DecompDetectNongriddedTables setting is enabled.</summary>
        public bool DecompDetectNongriddedTablesEnabled
        {
            get
            {
				int nDecompDetectNongriddedTables = 0;
				UnsafeNativeMethods.RecGetDecompDetectNongriddedTables(m_hHandle.Handle, out nDecompDetectNongriddedTables).Check();
				return (0 != nDecompDetectNongriddedTables);
            }

            set
            {
				UnsafeNativeMethods.RecSetDecompDetectNongriddedTables(m_hHandle.Handle, (value) ? -1 : 0).Check();
            }
        }

		/// <summary>Whether DecompSingleColumnMode setting is enabled.</summary>
		public bool DecompSingleColumnModeEnabled
		{
			get
			{
				int nDecompSingleColumnMode = 0;
				UnsafeNativeMethods.RecGetDecompSingleColumnMode(m_hHandle.Handle, out nDecompSingleColumnMode).Check();
				return (0 != nDecompSingleColumnMode);
			}

			set
			{
				UnsafeNativeMethods.RecSetDecompSingleColumnMode(m_hHandle.Handle, (value) ? -1 : 0).Check();
			}
		}

        /// <summary>Default Filling Method.</summary>
        public ImGearRecFillingMethod DefaultFillingMethod
        {
			get
			{
				// No default value is needed here, because the native call must assign the out
				// parameter and Check() throws when the call fails.
				ImGearRecFillingMethod nDefaultFillingMethod;
				UnsafeNativeMethods.RecGetDefaultFillingMethod(m_hHandle.Handle, out nDefaultFillingMethod).Check();
				return nDefaultFillingMethod;
			}

			set
			{
				UnsafeNativeMethods.RecSetDefaultFillingMethod(m_hHandle.Handle, value).Check();
			}
        }

        /// <summary>Default Filter.</summary>
        public ImGearRecFilter DefaultFilter
        {
			get
			{
				ImGearRecFilter nDefaultFilter;
				UnsafeNativeMethods.RecGetDefaultFilter(m_hHandle.Handle, out nDefaultFilter).Check();
				return nDefaultFilter;
			}

			set
			{
				UnsafeNativeMethods.RecSetDefaultFilter(m_hHandle.Handle, value).Check();
			}
        }

        /// <summary>Filter Plus setting.</summary>
        public string FilterPlus
        {
            get
            {
                // The buffer holds 256 characters and its capacity is passed as the limit, so the
                // engine cannot write past it.
                StringBuilder cFilterPlus = new StringBuilder(256);
				UnsafeNativeMethods.RecGetFilterPlus(m_hHandle.Handle, cFilterPlus, cFilterPlus.Capacity).Check();
				return cFilterPlus.ToString();
            }
            
            set
            {
				UnsafeNativeMethods.RecSetFilterPlus(m_hHandle.Handle, value).Check();
            }
        }

        /// <summary>LanguagesPlus setting.</summary>
        public string LanguagesPlus
        {
            get
            {
                StringBuilder cLanguagesPlus = new StringBuilder(256);
				UnsafeNativeMethods.RecGetLanguagesPlus(m_hHandle.Handle, cLanguagesPlus, cLanguagesPlus.Capacity).Check();
				return cLanguagesPlus.ToString();
            }
            
            set
            {
				UnsafeNativeMethods.RecSetLanguagesPlus(m_hHandle.Handle, value).Check();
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
				UnsafeNativeMethods.RecGetSpelling(m_hHandle.Handle, out nSpelling).Check();
                return (0 != nSpelling);
           }
            
            set
            {
				UnsafeNativeMethods.RecSetSpelling(m_hHandle.Handle, value ? -1 : 0).Check();
            }
        }

		/// <summary>Spelling Language setting.</summary>
		public ImGearRecLanguage SpellingLanguage
        {
            get
            {
				ImGearRecLanguage nSpellingLanguage; 
				UnsafeNativeMethods.RecGetSpellingLanguage(m_hHandle.Handle, out nSpellingLanguage).Check();

				// A value outside the NO..USA range is reported as NO, so callers always get a
				// value that the setter would accept.
				if (nSpellingLanguage < ImGearRecLanguage.NO  || nSpellingLanguage > ImGearRecLanguage.USA)
					nSpellingLanguage = ImGearRecLanguage.NO;
				return nSpellingLanguage;
            }
            
            set
            {
				// An out-of-range value throws GEN_BAD_PARAMETER and the engine is not called.
				if (value < ImGearRecLanguage.NO || value > ImGearRecLanguage.USA)
				{
					ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.GEN_BAD_PARAMETER, "Invalid spelling language.");
				}
				else
				{
					UnsafeNativeMethods.RecSetSpellingLanguage(m_hHandle.Handle, value).Check();
				}
            }
        }

        /// <summary>List of all supported spelling languages.
        /// <para>NOTE: The list is filled when the settings object is created and does not change at runtime.</para></summary>
        public ReadOnlyCollection<ImGearRecLanguage> SpellingLanguages
        {
			get
			{
				// A new read-only wrapper is created on each call. It is a view over the list
				// filled in the constructor, so callers cannot change that list.
				return new ReadOnlyCollection<ImGearRecLanguage>(m_lSpellingLanguages);
			}
		}

   		/// <summary>Tradeoff setting.</summary>
		public ImGearRecTradeoff Tradeoff
		{
			get
			{
				ImGearRecTradeoff nTradeoff;
				UnsafeNativeMethods.RecGetTradeoff(m_hHandle.Handle, out nTradeoff).Check();
				return nTradeoff;
			}
			set
			{
				UnsafeNativeMethods.RecSetTradeoff(m_hHandle.Handle, value).Check();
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
				UnsafeNativeMethods.RecGetTrainingFilename(m_hHandle.Handle, cTrainingFilename, cTrainingFilename.Capacity).Check();
				return cTrainingFilename.ToString();
			}

			set
			{
				UnsafeNativeMethods.RecSetTrainingFilename(m_hHandle.Handle, value).Check();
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
                StringBuilder cVerticalDictionary = new StringBuilder(64);
				int nLength = 0;
				// The buffer holds 64 characters. The count passed here is 1, the same count that
				// the setter passes.
				UnsafeNativeMethods.RecGetVerticalDictionary(m_hHandle.Handle, cVerticalDictionary, 1, out nLength).Check();
                return cVerticalDictionary.ToString();
            }
            
            set
            {
				UnsafeNativeMethods.RecSetVerticalDictionary(m_hHandle.Handle, value, 1).Check();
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
            RecognitionHandle hRecognition
            )
        {
            // This class keeps no flags of its own. Every read and write goes to the engine
            // through this handle.
            m_hHandle = hRecognition;
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Combines the recognition modules that the licence requires for each enabled language.
        /// Each array index is treated as an ImGearRecLanguage value.
        /// </summary>
        internal RecognitionModule GetModules()
        {
            RecognitionModule eModules = RecognitionModule.Nothing;
                   
            int[] aLanguages;
            int nRetVal = GetAll(out aLanguages);
            nRetVal.Check();
            for (int i = 0; i < aLanguages.Length; i++)
                if (aLanguages[i] != 0)
                    eModules |= LicenseInfo.GetRecModule((ImGearRecLanguage)i);
            return eModules;
        }

        internal int GetAll(out int[] aLanguages)
        {            
            // The array has one slot per ImGearRecLanguage value, and the engine fills it with the
            // enabled flags.
            aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];            
			return UnsafeNativeMethods.RecGetAllLanguagesEnabled(ImGearRecOutputManager.Handle, aLanguages);
        }
        #endregion

		#region Public Methods and Properties

		/// <summary>Enable/Disable process for specified language.</summary>
		public bool this[ImGearRecLanguage index]
		{
			get
			{
				// An index below zero or above USA is reported as disabled, without calling the
				// engine.
				if ((index < 0) || (index > ImGearRecLanguage.USA))
					return false;

				int[] aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
				
				int nRetVal = UnsafeNativeMethods.RecGetAllLanguagesEnabled(m_hHandle.Handle, aLanguages);
				nRetVal.Check();
				return 0 != aLanguages[(int)index];
			}

			set
			{
				// A negative index is ignored without any error.
				if (index < 0)
					return;

				// The engine only sets the whole array at once. So the current flags are read, one
				// slot is changed, and the full array is written back, leaving the other languages
				// as they were.
				int[] aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];

				int nRetVal = UnsafeNativeMethods.RecGetAllLanguagesEnabled(m_hHandle.Handle, aLanguages);
				nRetVal.Check();
				aLanguages[(int)index] = value ? 1 : 0;
				nRetVal = UnsafeNativeMethods.RecSetAllLanguagesEnabled(m_hHandle.Handle, aLanguages);
				nRetVal.Check();
			}
		}

		/// <summary>Disable all of the languages.</summary>
        public void DisableAll()
        {
			// A freshly allocated int array is all zeros, so writing it back clears every language
			// flag.
			int[] aLanguages = new int[Enum.GetValues(typeof(ImGearRecLanguage)).Length];
			int nRetVal = UnsafeNativeMethods.RecSetAllLanguagesEnabled(m_hHandle.Handle, aLanguages);
			nRetVal.Check();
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
            RecognitionHandle hRecognition,
            ImGearRecognition oRecognition
            )
        {
            m_hHandle = hRecognition;
            m_oRecognition = oRecognition;
        }
        #endregion

        #region Internal methods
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
        /// Replaces the managed list with the zones currently stored on the page. The argument is
        /// used wherever a zone reports a filling method that is not a defined enum value.
        /// </summary>
        internal void ReadZones(ImGearRecFillingMethod eDefaultFillingMethod)
        {
            m_aZones.Clear();
            int nCount;
            UnsafeNativeMethods.RecGetZoneCount(m_oPage.Handle, out nCount).Check();
            // If the page holds no zones, the OCR zones are copied first and the count is read
            // again. An empty page can therefore still yield zones.
            if (nCount == 0)
            {
                UnsafeNativeMethods.RecCopyOcrZones(m_oPage.Handle).Check();
                UnsafeNativeMethods.RecGetZoneCount(m_oPage.Handle, out nCount).Check();
            }

            // One native struct is reused for every index. Each call to RecGetZoneInfo overwrites
            // it.
            NativeZone oNativeZone = new NativeZone();
            for (int i = 0; i < nCount; i++)
            {
                UnsafeNativeMethods.RecGetZoneInfo(m_oPage.Handle, ImageIndex.Original, ref oNativeZone, i).Check();
                ImGearRecZone oZone = new ImGearRecZone();
                NativeHelper.FromNativeRect(ref oNativeZone.Rect, oZone.Rect);
                oZone.Type = oNativeZone.Type;
                oZone.Checking = (ImGearRecZoneCheckingFlags)oNativeZone.Checking;
                oZone.FillingMethod = Enum.IsDefined(typeof(ImGearRecFillingMethod), oNativeZone.FillingMethod) ? oNativeZone.FillingMethod : eDefaultFillingMethod;
                // An undefined module value falls back to the enum default.
                oZone.RecognitionModule = Enum.IsDefined(typeof(ImGearRecRecognitionModule), oNativeZone.RecognitionModule) ? oNativeZone.RecognitionModule : default(ImGearRecRecognitionModule);
                oZone.Filter = oNativeZone.Filter;
                oZone.UserDictionarySection = oNativeZone.UserDictionarySection;
                m_aZones.Add(oZone);
            }
        }

        /// <summary>
        /// The engine calls this for a word in zone nZone. The opinion starts as UNRESOLVED, so the
        /// engine keeps that value when the index has no zone or the zone has no handlers. The
        /// method always returns 0.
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

        /// <summary>
        /// A zone whose rectangle is all zeros is stretched to cover the whole page. Right and
        /// Bottom are inclusive edges: for a 100x50 image they become 99 and 49.
        /// </summary>
        internal void CompleteZoneRect(ImGearRecZone oZone)
        {
            if (oZone.Rect.Left == 0 && oZone.Rect.Top == 0 && oZone.Rect.Right == 0 && oZone.Rect.Bottom == 0)
            {
                oZone.Rect.Right = m_oPage.Image.Width - 1;
                oZone.Rect.Bottom = m_oPage.Image.Height - 1;
            }
        }

        /// <summary>
        /// Rebuilds the page's zones in the engine from the managed list, in list order. Zones that
        /// are all zeros are first stretched to the full page.
        /// </summary>
        internal void WriteZones()
        {
            UnsafeNativeMethods.RecDeleteAllZones(m_oPage.Handle).Check();
            NativeZone oNativeZone = new NativeZone();
            // A single callback instance is shared by every zone that has CheckWord handlers. It
            // is created only when at least one zone needs it.
            m_hCheckWordCallback = null;
            for (int i = 0; i < m_aZones.Count; i++)
            {
                ImGearRecZone oZone = (ImGearRecZone)m_aZones[i];
                CompleteZoneRect(oZone);
                NativeHelper.ToNativeRect(oZone.Rect, ref oNativeZone.Rect);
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
                UnsafeNativeMethods.RecInsertZone(m_oPage.Handle, ImageIndex.Original, ref oNativeZone, i).Check();
            }
        }

        /// <summary>
        /// Combines the licensed modules required by each zone's recognition module and filling
        /// method.
        /// </summary>
        internal RecognitionModule GetModules()
        {
            RecognitionModule eModules = RecognitionModule.Nothing;
            foreach (ImGearRecZone oZone in m_aZones)
            {
                eModules |= LicenseInfo.GetRecModule(oZone.RecognitionModule);
                eModules |= LicenseInfo.GetRecModule(oZone.FillingMethod);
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
            // The native call works on the zones stored on the page, so the managed list has to be
            // written out first. Afterwards it is read back so the list shows the detected filling
            // methods.
            WriteZones();
            // try/finally makes sure the processing flag is cleared even if the native call
            // throws.
            try
            {
                m_oRecognition.SetProcessing(true);
                UnsafeNativeMethods.RecDetectFillingMethod(m_hHandle.Handle, m_oPage.Handle, IntPtr.Zero).Check();
            }
            finally
            {
                m_oRecognition.SetProcessing(false);
            }
            ReadZones();
        }

        /// <summary>Locate the zones of the whole page.</summary>
        public void Locate()
        {
            NativeHelper.Trace(StringResources.Get(6308));
            try
            {
                m_oRecognition.SetProcessing(true);
                // Existing zones are deleted first, so that only the newly located zones remain on
                // the page.
                UnsafeNativeMethods.RecDeleteAllZones(m_oPage.Handle).Check();
                UnsafeNativeMethods.RecLocateZones(m_hHandle.Handle, m_oPage.Handle).Check();
                // The located zones are copied before ReadZones runs, and ReadZones then rebuilds
                // the managed list from the page.
                UnsafeNativeMethods.RecCopyOcrZones(m_oPage.Handle).Check();
            }
            finally
            {
                m_oRecognition.SetProcessing(false);
            }
            NativeHelper.Trace(StringResources.Get(6337));
            ReadZones();
        }

        /// <summary>Locate the zones inside the specified area of the page.</summary>
        public void Locate(ImGearRectangle rect)
        {
            UnsafeNativeMethods.RecDeleteAllZones(m_oPage.Handle).Check();
            // The requested area is clipped to the image bounds, so the single AUTO zone stays on
            // the page.
            ImGearRectangle oPageRect = new ImGearRectangle(m_oPage.Image.Width, m_oPage.Image.Height);
            oPageRect.Intersect(rect);
            NativeZone oNativeZone = new NativeZone();
            // The struct is initialised by the engine first, so fields that are not set here keep
            // the engine defaults.
            UnsafeNativeMethods.RecInitZone(ref oNativeZone);
            oNativeZone.Type = ImGearRecZoneType.AUTO;
            NativeHelper.ToNativeRect(oPageRect, ref oNativeZone.Rect);
            UnsafeNativeMethods.RecInsertZone(m_oPage.Handle, ImageIndex.Original, ref oNativeZone, 0).Check();
            UnsafeNativeMethods.RecLocateZones(m_hHandle.Handle, m_oPage.Handle).Check();
            UnsafeNativeMethods.RecCopyOcrZones(m_oPage.Handle).Check();
            ReadZones();
        }

        /// <summary>Load the zones from a file.</summary>
        public void LoadFromFile(string path)
        {
            UnsafeNativeMethods.RecLoadZones(m_oPage.Handle, path).Check();
            // After loading, any filling method that is not a defined enum value becomes NO_OCR.
            ReadZones(ImGearRecFillingMethod.NO_OCR);
        }

        /// <summary>Save the zones to a file.</summary>
        public void SaveToFile(string path)
        {
            // The managed list is written to the page first, because the native call saves what
            // the page holds.
            WriteZones();
            UnsafeNativeMethods.RecSaveZones(m_oPage.Handle, path).Check();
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
		/// The rectangle object is created once and is never replaced. Callers edit it in place
		/// through Rect.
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
			add
			{
				// Lock-free add: a new delegate is combined from the current one and stored only
				// if no other thread changed the field in the meantime. Otherwise the loop
				// retries.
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
				// Lock-free remove, using the same compare-and-retry loop as add.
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
				return null != m_hCheckWord;
			}
		}
		#endregion

		#region Internal methods
		[Obsolete("This property is deprecated and will be removed from the public API in a future release.")]
		internal void CallCheckWord(ImGearRecCheckWordEventArgs e)
		{
			// Without handlers nothing is called, and the args keep their UNRESOLVED opinion.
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
			m_hCheckWord = null;
		}
		#endregion
	}
	#endregion
}
