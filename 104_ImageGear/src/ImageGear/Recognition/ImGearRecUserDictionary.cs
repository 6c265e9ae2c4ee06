using System;
using System.Collections;
using System.Text;

using ImageGear.Core;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents user-defined dictionaries used by the Ocr engine.
    /// </summary>
    public sealed class ImGearRecUserDictionary : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// The engine returns this code when an enumeration has no more entries; it ends the loops
        /// in GetItems and GetSections instead of counting as an error.
        /// </summary>
        private const int ContainerEnd = 315403;

        /// <summary>
        /// loaded means a dictionary has been opened or created; ready means the engine has also
        /// been prepared for editing it. ready is only true while loaded is true.
        /// </summary>
        private bool loaded = false;
        private bool ready = false;
        internal ImGearRecUserDictionary(A.NativeHandle recognitionContext)
        {
            this.Handle = recognitionContext;
        }

        /// <summary>
        /// Throws if no dictionary is loaded, and otherwise runs the engine's one-time preparation
        /// the first time it is needed after each load.
        /// </summary>
        private void CheckState()
        {
            if (!this.loaded)
            {
                ImGearException.ThrowError(ImGearErrorCodes.UNSUPPORTED_PIXELTYPE, A.ABF.B(6208));
            }

            if (!this.ready)
            {
                int retval = A.NativeMethods.kRecOpenMaintenanceUD(this.Handle.Value);
                A.RecUtils.CheckError(retval);
                this.ready = true;
            }
        }

        #region ImGearUserDictionary Methods
        /// <summary>
        ///  Gets a <see langword="true"/> if the image in the dictionary has changed since was loaded, false otherwise.
        /// </summary>
        public bool Modified
        {
            get
            {
                int modified;
                int retval = A.NativeMethods.kRecGetUDState(this.Handle.Value, out modified);
                A.RecUtils.CheckError(retval);
                return (modified != 0);
            }

        }
        /// <summary>
        ///  Closes the user dictionary.
        /// </summary>
        public void Close()
        {
            // The engine-side close runs only if the dictionary was prepared; a loaded but
            // never-used dictionary is simply marked as unloaded.
            if (this.loaded)
            {
                if (this.ready)
                {
                    int retval1 = A.NativeMethods.kRecCloseMaintenanceUD(this.Handle.Value);
                    A.RecUtils.CheckError(retval1);
                    this.ready = false;
                }
                this.loaded = false;
            }
        }
        /// <summary>
        /// Opens the dictionary stored in the specified path. Please make sure the dictionary format is supported.
        /// </summary>
        /// <param name="path">Points to a user-defined dictionary to be opened.</param>
        public void Load(string path)
        {
            Load(path, null);
        }
        /// <summary>
        /// Opens the dictionary stored in the specified path. Please make sure the dictionary format is supported.
        /// </summary>
        /// <param name="path">Points to a user-defined dictionary to be opened.</param>
        /// <param name="defaultSectionName">Specifies the section the items will be added to when there is no section specified in particular.</param>
        public void Load(string path, string defaultSectionName)
        {
            // Any open dictionary is closed first, so only one is ever open at a time.
            this.Close();
            int retval;
            if (defaultSectionName == null)
            {
                retval = A.NativeMethods.kRecSetUserDictionary(this.Handle.Value, path, IntPtr.Zero);
            }
            else
            {
                retval = A.NativeMethods.kRecSetUserDictionary(this.Handle.Value, path, defaultSectionName);
            }
            A.RecUtils.CheckError(retval);
            this.loaded = true;
        }
        ///<summary>
        ///Creates an empty user dictionary. The <b >SFD_V1</b> format is used.
        ///</summary>
        public void Create()
        {
            Create(null);
        }
        ///<summary>
        ///Creates an empty user dictionary. The <b >SFD_V1</b> format is used.
        ///</summary>
        ///<param name="defaultSectionName">Specifies the default section the items will be added to when there is no
        ///section specified in particular. Not <see langword="null"/>.</param>
        public void Create(string defaultSectionName)
        {
            this.Close();
            // A null path makes the engine create an empty dictionary instead of opening a file.
            int retval = A.NativeMethods.kRecSetUserDictionary(this.Handle.Value, null, defaultSectionName);
            A.RecUtils.CheckError(retval);
            this.loaded = true;
        }
        /// <summary>
        /// Saves the currently opened dictionary to the specified path. (Default format is SFD_V1.)
        /// </summary>
        /// <param name="path">Specifies the path to store the currently opened dictionary to.</param>
        public void Save(string path)
        {
            this.CheckState();
            int retval = A.NativeMethods.kRecSaveUD(this.Handle.Value, path, A.AAF.C);
            A.RecUtils.CheckError(retval);
        }
        /// <summary>
        /// Adds the specified line of text to the section <paramref name="item"/>. The section should be opened prior to
        /// calling this method.
        /// </summary>
        /// <param name="item">Specifies the item to add to from a user dictionary.</param>
        public void AddItem(ImGearRecUDItem item)
        {
            this.CheckState();
            int retval = A.NativeMethods.kRecAddItemUD(this.Handle.Value, item.SectionName,
                                  item.ItemText,
                                  item.IsRegExp ? 1 : 0);
            A.RecUtils.CheckError(retval);
        }
        /// <summary>
        /// Deletes the specified line of text from the section <paramref name="item"/>. The section should be opened prior to
        /// calling this method.
        /// </summary>
        /// <param name="item">Specifies the item to delete from a user dictionary.</param>
        public void DeleteItem(ImGearRecUDItem item)
        {
            this.CheckState();
            int retval = A.NativeMethods.kRecDeleteItemUD(this.Handle.Value, item.SectionName, item.ItemText, item.IsRegExp ? 1 : 0);
            A.RecUtils.CheckError(retval);
        }
        /// <summary>
        /// Retrieves text items from the specified section. The section should be opened prior to calling this method.
        /// </summary>
        /// <param name="sectionName">Identifies the section to retrieve the items from.</param>
        public ImGearRecUDItem[] GetItems(string sectionName)
        {
            this.CheckState();

            ArrayList itemsList = new ArrayList();
            // Each returned line goes into a buffer of 256 characters.
            StringBuilder lineBuffer = new StringBuilder(256);
            uint isRegExp;
            int retval;
            // The first call starts the enumeration of the section and each following call moves
            // to the next item; any result other than the end code that is still an error throws.
            for (retval = A.NativeMethods.kRecGetFirstItemUD(this.Handle.Value, sectionName, lineBuffer, lineBuffer.Capacity, out isRegExp);
                    retval != ContainerEnd;
                    retval = A.NativeMethods.kRecGetNextItemUD(this.Handle.Value, lineBuffer, lineBuffer.Capacity, out isRegExp))
            {
                A.RecUtils.CheckError(retval);
                ImGearRecUDItem item = new ImGearRecUDItem(sectionName, lineBuffer.ToString(), ((isRegExp != 0) ? true : false));
                itemsList.Add(item);
            }
            return (ImGearRecUDItem[])itemsList.ToArray(typeof(ImGearRecUDItem));
        }

        /// <summary>
        /// Retrieves the names of all sections in the user dictionary. The sections should be opened prior to
        /// calling this method.
        /// </summary>
        [Obsolete("This method is deprecated and will be removed from the public API in a future release.")]
        public String[] GetSections()
        {
            this.CheckState();
            ArrayList section = new ArrayList();
            StringBuilder sectionName = new StringBuilder(256);
            int retval;
            for (retval = A.NativeMethods.kRecGetFirstSectionUD(this.Handle.Value, sectionName, sectionName.Capacity);
                    retval != ContainerEnd;
                    retval = A.NativeMethods.kRecGetNextSectionUD(this.Handle.Value, sectionName, sectionName.Capacity))
            {
                A.RecUtils.CheckError(retval);
                section.Add(sectionName.ToString());
            }

            return (String[])section.ToArray(typeof(string));
        }

        #endregion ImGearRecDocument Methods
    }
}
