using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents a collection of recognition module settings.
    /// </summary>
    /// <remarks>The ImGearRecModuleCollection collection provides access to all the
    /// recognition modules available with the ImGearRecognition for .NET. Use its Count
    /// property to determine the number of recognition modules, and the Item property to access
    /// a specific recognition module.
    /// </remarks>
    public sealed class ImGearRecModuleCollection : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// Both settings objects share the collection's settings handle, so their native get and set
        /// calls act on the same engine handle.
        /// </summary>
        private ImGearRecMORSettings m_morSettings;
        private ImGearRecAsianSettings m_asianSettings;
        /// <summary>
        /// Holds ImGearRecModuleSettings entries in native report order; only slots whose index is
        /// a defined ImGearRecModule are added.
        /// </summary>
        private ArrayList m_recognitionModules = new ArrayList();

        #region Initialization and cleanup

        /// <summary>
        /// Initializes a new instance of the ImGearRecModuleCollection class.
        /// </summary>
        internal ImGearRecModuleCollection(A.NativeHandle rafInterface)
            : base()
        {
            this.Handle = rafInterface;
            this.m_morSettings = new ImGearRecMORSettings(rafInterface);
            this.m_asianSettings = new ImGearRecAsianSettings(rafInterface);
        }

        /// <summary>
        /// Fills this collection with information on all the recognition modules
        /// available with ImGearRecognition for .NET.
        /// </summary>
        internal void FillWithModuleInfo()
        {
            IntPtr pModules;
            int moduleCount;
            // The native side returns a pointer to moduleCount consecutive status records, which
            // the loop below walks.
            int ret = A.NativeMethods.kRecGetModulesInfo(out pModules, out moduleCount);
            A.RecUtils.CheckError(ret);

            IntPtr moduleInfo = pModules;
            // A single status object is reused for every record; each PtrToStructure call
            // overwrites all of its fields.
            ImGearRecModuleStatus status = new ImGearRecModuleStatus();
            status.status = ImGearRecErrorCodes.REC_OK;
            status.api_status = 0;

            // Find all the module data and add it to this collection
            for (int i = 0; i < moduleCount; i++)
            {
                // The record is copied before the pointer moves on; the step is the managed size
                // of the status type, which has to match the native record layout.
                Marshal.PtrToStructure(moduleInfo, status);
                moduleInfo = (IntPtr)(moduleInfo.ToInt64() +
                                        Marshal.SizeOf(status));

                // A record's position is its module ID, so indexes with no ImGearRecModule value
                // are skipped, although the pointer has still moved past them.
                if (Enum.IsDefined(typeof(ImGearRecModule), i))
                {
                    ImGearRecModuleSettings info = new ImGearRecModuleSettings();
                    info.m_module = (ImGearRecModule)i;

                    // Get the DLL
                    Guids guids = ImGearRecResourceManager.GetGuids((ImGearRecModule)i);

                    // Only when this check is true is the engine-reported status and version kept;
                    // otherwise the module is recorded as API_INIT_ERR with version 0.
                    if (ImGearRecResourceManager.GetLibraryError(guids))
                    {
                        info.m_initError = status.status;
                        info.m_version = status.api_status;
                    }
                    else
                    {
                        info.m_initError = ImGearRecErrorCodes.API_INIT_ERR;
                        info.m_version = 0;
                    }

                    this.m_recognitionModules.Add(info);

                    // verify library loading status
                    if (info.ID.ToString() == "_IMG_ERROR_")
                    {
                        A.RecUtils.Log("DXAPIVerify: " + info.ID.ToString() + " has " +
                                        "version " + info.Version.ToString() +
                                        " and init error " +
                                        info.InitError.ToString());
                    }
                }
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Gets settings that are specific to MOR recognition module.
        /// </summary>
        public ImGearRecMORSettings MOR
        {
            get
            {
                return (this.m_morSettings);
            }
        }

        /// <summary>
        /// Gets settings that are specific to Asian OCR.
        /// </summary>
        public ImGearRecAsianSettings Asian
        {
            get
            {
                return (this.m_asianSettings);
            }
        }

        /// <summary>
        /// Gets the number of recognition modules in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                // Counts the loaded entries, so indexing from 0 up to Count stays in range.
                return (this.m_recognitionModules.Count);
            }
        }

        /// <summary>
        /// Gets a specific recognition module in the collection by index.
        /// </summary>
        /// <remarks>
        /// The index numbers are zero-based. Use the Count property to determine
        /// the number of recognition modules.
        /// </remarks>
        public ImGearRecModuleSettings this[int index]
        {
            get
            {
                // A plain ArrayList index, so an index outside the filled list throws instead of
                // returning null.
                return ((ImGearRecModuleSettings)this.m_recognitionModules[index]);
            }
        }

        /// <summary>
        /// Gets a specific recognition module in the collection by its module ID.
        /// </summary>
        public ImGearRecModuleSettings this[ImGearRecModule index]
        {
            get
            {
                // A linear search; null is returned when no entry has that ID.
                foreach (ImGearRecModuleSettings recModule in this.m_recognitionModules)
                {
                    if (index == recModule.ID)
                    {
                        return (recModule);
                    }
                }

                return (null);
            }
        }

        /// <summary>
        /// Gets a specific recognition module in the collection by its recognition module value.
        /// </summary>
        public ImGearRecModuleSettings this[ImGearRecRecognitionModule index]
        {
            get
            {
                // A module value with no mapping makes RecModuleToModule throw, and that is turned
                // into null here, the same result as a module that was never found.
                try
                {
                    return (this[ImGearRecModuleSettings.RecModuleToModule(index)]);
                }
                catch
                {
                    return (null);
                }
            }
        }
        #endregion
    }
}
