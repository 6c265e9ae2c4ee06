using System;
using System.Collections;
using System.Collections.Generic;
using ImageGear.Core;
using AnnotationConversion;

namespace ImageGear.ART
{

	/// <summary>
	/// Loops over all the annotations in an ImGearARTGroup object.
	/// </summary>
	/// <remarks>
	/// The annotation member that this enumerator type returns when calling 
	/// the Current property accessor is of type ImGearARTMark, and may be null.
	/// </remarks>
	public class ImGearARTGroupEnumerator
	{
		/// <summary>
		/// Starts at -1, so Current is only valid after MoveNext.
		/// </summary>
		private int index;
		private ImGearARTGroup group;

		/// <summary>
		/// Constructor for an ImGearARTGroupEnumerator.
		/// </summary>
		/// <param name="artGroup">A ImGearARTGroup object to enumerate through.</param>
		public ImGearARTGroupEnumerator(ImGearARTGroup artGroup)
		{
            group = artGroup;
            index = -1;
		}

		/// <summary>
		/// Indicates if theres another annotation in the ImGearARTGroup after advancing.
		/// </summary>
		/// <returns>True if another annotation exists.</returns>
		public bool MoveNext()
		{
            index++;

            return index < group.Count;
		}

		/// <summary>
		/// Retrieves the current ImGearARTMark object.
		/// </summary>
        /// <value>
        /// Current mark object is not cloned so please clone it before modifying.
        /// </value>
		public ImGearARTMark Current
		{
			get
			{
				// Returns null for an out-of-range index instead of throwing.
				return group[index];
			}
		}
	}

	/// <summary>
	/// Represents a group of annotations.
	/// </summary>
	public class ImGearARTGroup : IImGearARTMarkIDEnumerable, IEnumerable 
	{
		private ImGearARTPage parentPage;
		private string name;
		private string description;
		private bool visible;

		private ImGearARTAccessController accessController;
		private ImGearARTSecureObjectData secureObjectData;

		internal ArrayList entries = new ArrayList();
		private ImGearARTAccess access = ImGearARTAccess.UNLOCKED;

        /// <summary>
        /// Returned directly by UserDataAttributes, so callers change this dictionary in place with
        /// no access check or history entry.
        /// </summary>
        private Dictionary<string, string> userDataAttributes = new Dictionary<string, string>();

		/// <summary>
		/// Constructor for this class.
		/// </summary>
		/// <param name="name">Group name.</param>
		/// <param name="description">Group description.</param>
		public ImGearARTGroup(string name, string description)
		{
            this.name = name;
            this.description = description;
			access = ImGearARTAccess.UNLOCKED;
            visible = true;
		}

		public ImGearARTPage ParentPage 
		{
			get { return parentPage; }
			internal set { parentPage = value; }
		}

        #region Name / Description properties

        /// <overloads>
        /// This property gets or sets the name for this group. 
        /// </overloads>
        /// 
        /// <summary>
        /// Gets or sets the name for this group. 
        /// </summary>
        public string Name
        {
            get
            {
                CheckPermissions(ImGearARTAccessRights.View, this);
                return name;
            }
            set
            {
                CheckPermissions(ImGearARTAccessRights.Edit, this);
                // Read through the property, so View rights are also required to rename.
                string oldValue = Name;
                name = value;
                if (IsHistoryEnabled)
                {
                    // Undo is recorded only when the group belongs to a page that has history on.
                    parentPage.History.RecordGroupPropertyChange(this, StringTable.GetString(2169), oldValue, value);
                }
            }
        }

        /// <summary>
        /// Skips the access checks but is still recorded in history, under a different history
        /// name.
        /// </summary>
        internal string RawName
        {
            get
            {
                return name;
            }
            set
            {
                string oldValue = name;
                name = value;
                if (IsHistoryEnabled)
                {
                    parentPage.History.RecordGroupPropertyChange(this, StringTable.GetString(6630), oldValue, value);
                }
            }
        }

        /// <overloads>
        /// This property gets or sets the descriptive string about this group. 
        /// </overloads>
        /// 
        /// <summary>
        /// Gets or sets the descriptive string about this group. The description 
        /// is used to associate information with a specific ImGearARTGroup. 
        /// </summary>
        public string Description
        {
            get
            {
                CheckPermissions(ImGearARTAccessRights.View, this);
                return description;
            }
            set
            {
                // Unlike Name, changing the description is not recorded in history.
                CheckPermissions(ImGearARTAccessRights.Edit, this);
                description = value;
            }
        }

        internal string RawDescription
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }

        #endregion

        #region Access property

        /// <overloads>
        /// This property gets or sets the access rights for the ImGearARTGroup. 
        /// </overloads>
        /// 
        /// <summary>
        /// Gets or sets the access rights for the ImGearARTGroup. 
        /// </summary>
        /// <value>
        /// The default value for a group is <see cref="ImGearARTAccess.UNLOCKED"/>.
        /// </value>
		public ImGearARTAccess Access
		{
			get
			{
                CheckPermissions(ImGearARTAccessRights.View, this);
				return access;
			}
			set
			{
                CheckPermissions(ImGearARTAccessRights.Edit, this);
				ImGearARTAccess oldValue = Access;
				access = value;

				if (IsHistoryEnabled)
				{
					parentPage.History.RecordGroupPropertyChange(this, StringTable.GetString(6665), oldValue, value);
				}
			}
		}

        #endregion

        #region Visible property

        /// <overloads>
        /// This property determines if the group is visible.
        /// </overloads>
        /// 
        /// <summary>
        /// Retrieves or sets a value indicating whether the group is visible or not.
        /// </summary>
        public bool Visible
        {
            get
            {
                CheckPermissions(ImGearARTAccessRights.View, this);
                return visible;
            }
            set
            {
                CheckPermissions(ImGearARTAccessRights.Edit, this);
                bool oldValue = Visible;
                visible = value;
                if (IsHistoryEnabled)
                {
                    parentPage.History.RecordGroupPropertyChange(this, StringTable.GetString(114), oldValue, value);
                }
            }
        }

        internal bool RawVisible
        {
            get
            {
                return visible;
            }
            set
            {
                bool oldValue = visible;
                visible = value;
                if (IsHistoryEnabled)
                {
                    parentPage.History.RecordGroupPropertyChange(this, StringTable.GetString(6678), oldValue, value);
                }
            }
        }
        #endregion

        public IDictionary<string, string> UserDataAttributes
        {
            get 
            {
                CheckPermissions(ImGearARTAccessRights.View, this);
                return userDataAttributes;
            }
        }

		/// <summary>
		/// Adds a mark entry to the list of internal data.
		/// </summary>
		internal int AddEntry(MarkEntry entry)
		{
			CheckPermissions(ImGearARTAccessRights.Edit, this);
			// Events are subscribed before the mark is added, so the added notification below is
			// delivered to existing handlers.
			ParentPage.SubscribeMarkEvents(entry);
			int results = entries.Add(entry);
			entry.Mark.ParentGroup = this;
			ParentPage.RaiseMarkAdded(entry.Mark);
			// Needs a parent page; a group with no page throws here.
			if (ParentPage.History.IsEnabled)
				ParentPage.History.RecordAddMark(entry, Name);
			return results;
		}

		/// <overloads>
		/// Removes the annotation at the specified index.
		/// </overloads>
		/// 
		/// <summary>
		/// Removes the annotation at the specified index.
		/// </summary>
		/// <param name="index">Annotation index.</param>
		public void RemoveAt(int index)
		{
			if (entries != null)
			{
				if (index >= 0 && index < entries.Count)
				{
					MarkEntry annotation = (MarkEntry)entries[index];
					CheckPermissions(ImGearARTAccessRights.Delete, annotation.Mark);
					if (annotation.Mark == null)
					{
						if (ParentPage != null)
							ParentPage.marks.Remove(annotation);
						entries.RemoveAt(index);
						return;
					}
					// Encryption marks are decrypted before removal so the clone below holds the
					// plain content.
					if (annotation.Mark.Type == ImGearARTMarkType.ENCRYPTION)
					{
						//decrypt before removal
                        ((ImGearARTEncryption)annotation.Mark).Decrypt();
					}
                    // The clone is what the removed event and the undo record refer to, because
                    // the live mark is detached just after.
                    ImGearARTMark removedMark = (ImGearARTMark)annotation.Mark.Clone();
                    ParentPage.UnsubscribeMarkEvents(annotation);
                    // The entry is also taken out of the page's z-order list, keeping both lists
                    // in step.
                    bool successMark2Remove = ParentPage.marks.Remove(annotation);
					annotation.Mark.ParentGroup = null;
					annotation.Mark = null;
					entries.RemoveAt(index);
					ParentPage.RaiseMarkRemoved(removedMark);
					if (ParentPage.History.IsEnabled)
					{
						// The undo record keeps the original id and selection state so a restore
						// can put the mark back unchanged.
						MarkEntry removedAnnotation = new MarkEntry(removedMark, annotation.CoordinatesType, annotation.Id);
						removedAnnotation.Selected = annotation.Selected;
						ParentPage.History.RecordRemoveMark(removedAnnotation, Name);
					}
				}
			}
		}

		/// <overloads>
		/// Removes all annotations in a group.
		/// </overloads>
		/// 
		/// <summary>
		/// Removes all annotations in a group.
		/// </summary>
		public void RemoveAll()
		{
			if (entries != null)
			{
				// Runs from the end so removals do not shift the indices still to visit.
				for (int i = entries.Count - 1; i >= 0; i--)
				{
					// check for access case ...
					try 
					{
                        RemoveAt(i);

					} 
                    catch (ImGearARTAccessDeniedException) {}
				}
			}
		}

        internal MarkEntry GetEntry(int index)
        {
            MarkEntry result = (MarkEntry)entries[index];
            return result;
        }

        internal bool Contains(MarkEntry target)
		{
			foreach(MarkEntry entry in entries)
				if (entry == target)
					return true;
			return false;
		}

		/// <overloads>
		/// This property gets or sets a mark at the specified index in a ImGearARTGroup object.
		/// </overloads>
		/// 
		/// <summary>
		/// Gets or sets a mark at the specified index in a ImGearARTGroup object.
		/// </summary>
		public ImGearARTMark this[int index]
		{
			get
			{
				if (index >= 0 && index < entries.Count)
				{
					// Out-of-range indices return null without an access check.
					CheckPermissions(ImGearARTAccessRights.View, this);

					MarkEntry annotation = (MarkEntry)entries[index];
					return annotation.Mark;
				}
				return null;
			}
			set
			{
				if (index >= 0 && index < entries.Count)
				{
                    CheckPermissions(ImGearARTAccessRights.Edit, this);

					MarkEntry annotation = (MarkEntry)entries[index];

					// A mark may belong to only one group; attaching a mark that already has a
					// parent throws.
					if (value != null && value != annotation.Mark && value.ParentGroup != null)
                        ImGearException.ThrowError(ImGearErrorCodes.ART_ANNOTATION_HAS_PARENT,
                            (value.ParentGroup.ParentPage != null ? StringTable.GetString(6788) : StringTable.GetString(6719)));

					// The previous mark is detached before the new one is attached.
					if (annotation.Mark != null)
						annotation.Mark.ParentGroup = null;

					if (value != null)
					{
						value.ParentGroup = this;
					}

					// Only swaps the mark object; unlike AddEntry, no events are resubscribed,
					// nothing is raised and no history is recorded.
					annotation.Mark = value;
				}
			}
		}

		/// <summary>
		/// Gets the number of annotations in a group.
		/// </summary>
		public int Count
		{
			get
			{
				CheckPermissions(ImGearARTAccessRights.View, this);
				return entries.Count;
			}
		}

		internal void SetZOrder(int position)
		{
			// The old z-order is captured first, and only when it will be recorded.
			string zOrderToRevert = (this.ParentPage.History.IsEnabled && this.ParentPage.History.IsZOrderRecorded) ?
				this.ParentPage.ZOrder
				:
				string.Empty;

			ArrayList page = new ArrayList();

            // Collects this group's entries in their current page order, so their order relative
            // to each other is kept.
            foreach (MarkEntry entry in this.ParentPage.marks)
			{
				if(Contains(entry))
					page.Add(entry);
			}

			foreach (MarkEntry entry in page)
			{
                bool successs = this.ParentPage.marks.Remove(entry);
			}

			// -1 moves the group to the end of the page list; any other value moves it to the
			// start, so the value is not used as an index.
			if (position == -1)
			{
				foreach (MarkEntry entry in page)
				{
                    this.ParentPage.marks.Add(entry);
					this.ParentPage.RaiseMarkZOrderChanged(entry.Mark);
				}
			}
			else
			{
				int k = 0;
                
                foreach (MarkEntry entry in page)
				{
                    this.ParentPage.marks.InsertAt(k++, entry);
					this.ParentPage.RaiseMarkZOrderChanged(entry.Mark);
				}
			}

            // Records the new and old z-order so undo can restore it.
            if (this.parentPage.History.IsEnabled)
            {
                if (this.parentPage.History.IsZOrderRecorded)
                    this.parentPage.History.RecordGroupRename(this.parentPage.ZOrder, zOrderToRevert);
            }
		}

		/// <summary>
		/// Brings the group to the front of the Z order.
		/// </summary>
		public void BringToFront()
		{
			// Needs Edit rights both for the operation and for this group.
			CheckPermissions(ImGearARTAccessRights.Edit);
			CheckPermissions(ImGearARTAccessRights.Edit, this);
			SetZOrder(-1);
		}

		/// <summary>
		/// Sends the group to the back of the Z order.
		/// </summary>
		public void SendToBack()
		{
			CheckPermissions(ImGearARTAccessRights.Edit);
			CheckPermissions(ImGearARTAccessRights.Edit, this);
			SetZOrder(0);
		}

		/// <summary>
		/// Copies the contents of the ImGearARTGroup to the clipboard.
		/// </summary>
		public void Copy()
		{
			CheckPermissions(ImGearARTAccessRights.View);
			CheckPermissions(ImGearARTAccessRights.View, this);
			ImGearARTPage page = ImGearARTPage.ExtractGroupPage(this, false);
			ImGearARTPage.CopyToClipboard(page);
		}

		/// <summary>
		/// Cuts the contents of the ImGearARTGroup to the clipboard.
		/// </summary>
		public void Cut()
		{
			CheckPermissions(ImGearARTAccessRights.Edit);
			CheckPermissions(ImGearARTAccessRights.Edit, this);
			// Passing true extracts the group's marks for removal, which is why Cut needs Edit
			// rights where Copy needs View.
			ImGearARTPage page = ImGearARTPage.ExtractGroupPage(this, true);
			ImGearARTPage.CopyToClipboard(page);
		}

		/// <summary>
		/// Sets to true or false the value for all annotations in the group
		/// signifying whether the annotation is selected.
		/// </summary>
		/// <param name="state">True or false.</param>
		public void Select(bool state)
		{
            // If grouping is already on, the caller owns it and this method neither begins nor
            // ends it.
            bool isHistoryGrouping = this.ParentPage.History.IsGroupingHistoryOn;

            // Every mark needs Edit rights, even one whose state will not change; all marks are
            // checked before any is changed.
            foreach (MarkEntry entry in this.entries)
                CheckPermissions(ImGearARTAccessRights.Edit, entry.Mark);

			if (this.ParentPage.History.IsEnabled)
			{
				if (this.ParentPage.History.IsSelectionRecorded && !isHistoryGrouping)
					this.ParentPage.History.BeginGroupingHistory();
			}

            foreach (MarkEntry entry in this.entries)
            {
                if (entry.Selected != state)
                {
                    entry.Selected = state;
                    if (this.ParentPage.History.IsEnabled)
                    {
                        if (this.ParentPage.History.IsSelectionRecorded)
                        	this.ParentPage.History.RecordSelection(entry);
                    }
                    this.ParentPage.RaiseMarkSelectionChanged(entry.Mark);
                }
            }

            if (this.ParentPage.History.IsEnabled)
            {
                if (this.ParentPage.History.IsSelectionRecorded && !isHistoryGrouping)
                    this.ParentPage.History.EndGroupingHistory();
            }
		}

        /// <overloads>
        /// This method returns an enumerator object.
        /// 
        /// </overloads>
        /// <summary>
        /// This method returns an enumerator object.
        /// </summary>
		public ImGearARTGroupEnumerator GetEnumerator()
		{
			CheckPermissions(ImGearARTAccessRights.View, this);
			return new ImGearARTGroupEnumerator(this);
		}

		IEnumerator IEnumerable.GetEnumerator() 
		{
            // The non-generic enumerator yields mark ids, while the public GetEnumerator yields
            // marks.
            return new MarkIdEnumerator(this);
		}

		IImGearARTMarkIDEnumerator IImGearARTMarkIDEnumerable.GetEnumerator() 
		{
            return new MarkIdEnumerator(this);
		}

        #region Clone Method

        public ImGearARTGroup Clone()
		{
			// The clone gets no parent page, access controller or secure data, and its visibility
			// resets to true.
			ImGearARTGroup artGroup = new ImGearARTGroup(name, description);
			artGroup.access = access;
			
			for (int i=0; i<entries.Count; ++i)
			{
				MarkEntry data = (MarkEntry) entries[i];
				ImGearARTMark mark = data.Mark;
				// Null marks are kept as null entries, so indices and count match the source.
				ImGearARTMark theImage = (mark != null) ? (ImGearARTMark) mark.Clone() : (ImGearARTMark) null;
				if(theImage != null)
					theImage.ParentGroup = artGroup;
				MarkEntry d = new MarkEntry(theImage, data.CoordinatesType, data.Id);
				d.Selected = data.Selected;
				int b = artGroup.entries.Add(d);
			}
			return artGroup;
		}

        #endregion

		/// <summary>
		/// Access control for the group.
		/// </summary>
        public ImGearARTAccessController AccessController
        {
            get { return accessController; }
            internal set { accessController = value; }
        }

        /// <summary>
        /// Secured object data associated with this group.
        /// </summary>
        public ImGearARTSecureObjectData SecureObjectData
        {
            get { return secureObjectData; }
            set { secureObjectData = value; }
        }

        /// <summary>
        /// History is enabled or not for parent page.
        /// </summary>
        private bool IsHistoryEnabled
        {
            get
            {
                if (parentPage != null)
                {
                    return parentPage.History.IsEnabled;
                }
                else
                {
                    return false;
                }
            }
        }

		/// <summary>
		/// Access rights check.
		/// </summary>
        private void CheckPermissions(ImGearARTAccessRights rights)
        {
            // With no access controller, all rights are allowed.
            if (accessController != null)
            {
                if (!accessController.IsAccessAllowed(rights))
                {
                    throw new ImGearARTAccessDeniedException(rights, this.parentPage, this);
                }
            }
        }
		
		/// <summary>
		/// Access rights check for group.
		/// </summary>
        private void CheckPermissions(ImGearARTAccessRights rights, ImGearARTGroup group)
        {
            if (accessController != null)
            {
                if (!accessController.IsAccessAllowed(rights, group))
                {
                    throw new ImGearARTAccessDeniedException(rights, this.parentPage, this);
                }
            }
        }

		/// <summary>
		/// Access rights check for annotation.
		/// </summary>
        private void CheckPermissions(ImGearARTAccessRights rights, ImGearARTMark mark)
        {
            if (accessController != null)
            {
                if (!accessController.IsAccessAllowed(rights, mark))
                {
                    throw new ImGearARTAccessDeniedException(rights, this.parentPage, mark);
                }
            }
        }
	}

}

namespace AnnotationConversion
{
	/// <summary>
	/// Enumerates the unique identifiers of the annotations in an ImGearARTGroup object.
	/// </summary>
	internal class MarkIdEnumerator : ImageGear.ART.IImGearARTMarkIDEnumerator, IEnumerator
	{
		private int index;
		private ImageGear.ART.ImGearARTGroup group;

		/// <summary>
		/// Constructor for a MarkIdEnumerator.
		/// </summary>
		/// <param name="group">An ImGearARTGroup object to enumerate through.</param>
		public MarkIdEnumerator(ImageGear.ART.ImGearARTGroup group)
		{
            this.group = group;
			this.index = -1;
		}

		/// <summary>
		/// Indicates if theres another annotation in the ImGearARTGroup after advancing.
		/// </summary>
		/// <returns>True if another annotation exists.</returns>
		public bool MoveNext()
		{
            this.index++;
            return this.index < group.Count;
		}

		/// <summary>
		/// Retrieves the current annotation's unique identifier.
		/// </summary>
		public object Current
		{
			get 
			{
				// Reads the entry directly, without the group's access check.
				MarkEntry entry = group.GetEntry(this.index);
				return entry.Id;
			}
		}

		/// <summary>
		/// Resets this enumerator back to its earliest position.
		/// </summary>
		public void Reset()
		{
			index = -1;
		}
	}
}
