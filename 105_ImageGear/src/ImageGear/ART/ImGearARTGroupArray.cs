using System; 
using ImageGear.Core; 
using System.Collections;
using AnnotationConversion; 
namespace ImageGear.ART 
{
	/// <summary>
	/// Holds a page's named groups; every public read, add, replace or remove first checks the
	/// access controller, and a null controller allows everything.
	/// </summary>
	public class ImGearARTGroupArray : IEnumerable
	{
		private ImGearARTPage m_page;
		private ImGearARTAccessController m_accessController;
		internal ArrayList groups;

		internal ImGearARTGroupArray(ImGearARTPage page)
		{
			m_page = page;
			groups = new ArrayList();
		}

		public int Add(ImGearARTGroup group)
		{
			// Create rights are checked before the name test, so a denied caller gets an exception
			// even when the group would not have been added.
			Check(ImGearARTAccessRights.Create, group);
			int iret = -1;
			// A group with no raw name is never added and the call returns -1.
			if (group.RawName != null)
			{
				// A group already owned by a page is rejected, so one group is never listed on two
				// pages.
				if (group.ParentPage != null) 
					ImGearException.ThrowError(ImGearErrorCodes.BAD_PARAMETER, StringTable.GetString(6855));
				// Duplicate names are skipped silently and -1 is returned rather than throwing.
				if (FindGroupByName(group.RawName) == null)
				{
					iret = groups.Add(group);
					// The group takes this page and this collection's controller only after it is
					// in the list, so a duplicate never has its owner changed.
					group.ParentPage = m_page;
					group.AccessController = m_accessController;
					// The group's entries are also added to the page's mark list so the page sees
					// them.
					foreach (MarkEntry entry in group.entries) m_page.marks.Add(entry);
				}
			}
			return iret;
		}

		/// <summary>
		/// Removes an ImGearARTGroup by its index in the ImGearARTAccessController.Groups collection.
		/// </summary>
		/// <param name="index">Index of the ImGearARTGroup to be removed.</param>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public void RemoveAt (int index)
		{
			if (groups != null)
			{
				if (index >= 0)
				{
					if (index < groups.Count)
					{
						// Delete rights are checked before anything is changed, so a denied caller
						// leaves the group and its marks intact.
						Check (ImGearARTAccessRights.Delete, groups[index] as ImGearARTGroup);
						if (m_page != null)
						{
							// Marks are cleared and the owner is dropped before the list entry
							// goes, because the page indexer reads this same position.
							m_page.GroupArray[index].RemoveAll ();
							m_page.GroupArray[index].ParentPage = null;
							groups.RemoveAt (index);
						}
					}
				}
			}
		}

		/// <summary>
		/// Deletes the ImGearARTGroup identified by group.
		/// </summary>
		/// <param name="group">ImGearARTGroup to be removed.</param>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public void Remove (ImGearARTGroup group)
		{
			if (groups != null)
			{
				if (m_page != null)
				{
					// This runs before the group is cleared, so a denied delete leaves everything
					// unchanged.
					Check (ImGearARTAccessRights.Delete, group);
					group.RemoveAll ();
					group.ParentPage = null;
					groups.Remove(group);
				}
			}
		}

		/// <summary>
		/// Deletes the ImGearARTGroup identified by name.
		/// </summary>
		/// <param name="name"> The name of the ImGearARTGroup to delete.</param>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public void Remove (string name)
		{
			if (groups != null)
			{
				if (m_page != null)
				{
					// Lookup goes through the name indexer, so View rights are required as well as
					// Delete.
					ImGearARTGroup group = m_page.GroupArray[name];
					Check (ImGearARTAccessRights.Delete, group);
					// A missing name is ignored, after the Delete check has run on null.
					if (group == null) return;
					Remove (group);
				}
			}
		}

		/// <summary>
		/// Removes all ImGearARTGroup objects from the ImGearARTAccessController.Groups collection.
		/// </summary>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public void RemoveAll ()
		{
			if (groups != null)
			{
				// Must remove in reverse order because RemoveAt rearranges the indexes. 
				for (int loop = groups.Count - 1; loop >= 0; loop--)
				{
					try 
					{
						// A group the caller may not delete is skipped, and the rest are still
						// removed.
						RemoveAt (loop);
					}
					catch (ImGearARTAccessDeniedException)
					{
					}

				}
			}
		}

		/// <summary>
		/// Gets or sets the ImGearARTGroup at the specified index.
		/// </summary>
		/// <param name="index">The index of the ImGearARTGroup to get or set.</param>
		/// <returns>The ImGearARTGroup at the specified index.</returns>
		/// <history>
		/// First supported in ImageGear 6.0
		/// </history>
		public ImGearARTGroup this [int index] 
		{
			get
			{	
				// A View denial throws; an index out of range returns null instead.
				Check(ImGearARTAccessRights.View);
				if (index >= 0)
				{
					if (index < groups.Count)
					{
						ImGearARTGroup group = (ImGearARTGroup)groups[index];
						return group;
					}
				}
				return null;
			}
			set
			{
				if (index >= 0)
				{
					if (index < groups.Count)
					{
						ImGearARTGroup oldgroup = groups[index] as ImGearARTGroup;
						// Both Delete on the old group and Create on the new one are required; the
						// old group has lost its marks and its page before Create is checked, as in
						// RemoveAt.
						Check(ImGearARTAccessRights.Delete, oldgroup);
						if (oldgroup != null) oldgroup.RemoveAll();
						if (oldgroup != null) oldgroup.ParentPage = null; 
						Check(ImGearARTAccessRights.Create, value);
						if (value != null)
						{
							// A group owned by another page is rejected, as in Add.
							if (value.ParentPage != null) 
								ImGearException.ThrowError(ImGearErrorCodes.BAD_PARAMETER, StringTable.GetString(6855));
							value.ParentPage = m_page;
							// The new group's entries join the page's mark list, as in Add.
							foreach (MarkEntry entry in value.entries) m_page.marks.Add(entry);
						}
						// Null is accepted here and leaves an empty slot.
						groups[index] = value;
					}
				}
			}
		}

		/// <summary>
		/// Finds a ImGearARTGroup with the specified name.
		/// </summary>
		/// <param name="name">The name of the ImGearARTGroup to find.</param>
		/// <returns>The ImGearARTGroup whose Name property equals name.</returns>
		/// <exception cref="ImGearARTAccessDeniedException">Thrown if the AccessController does not have View rights for this group.</exception>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public ImGearARTGroup Find(string name)
		{
			Check(ImGearARTAccessRights.View);
			return FindGroupByName(name);
		}

		// internal read only version of Find, needed for Add so that Check isn't called
		internal ImGearARTGroup FindGroupByName(string name)
		{
			if (name != null)
			{
				foreach (ImGearARTGroup group in groups)
				{
					if (group.Name == name) return group;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns -1 when the name is null or not present.
		/// </summary>
		internal int IndexOfName(string name)
		{
			if (name != null)
			{
				for (int i = 0; i < groups.Count; i++)
				{
					ImGearARTGroup group = (ImGearARTGroup)groups[i];
					if (group.Name == name) return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Gets an ImGearARTGroup with the specified name and adds it to group list if it does not already exist.
		/// </summary>
		/// <param name="name">The name of the ImGearARTGroup to find or create.</param>
		/// <returns>The ImGearARTGroup whose Name property equals name.</returns>
		/// <exception cref="ImGearARTAccessDeniedException">Thrown if the AccessController has View rights but does not have Create rights for a new group.</exception>
		public ImGearARTGroup GetGroup(string name)
		{
			// Find needs View rights, so a caller without View never reaches the create path.
			ImGearARTGroup group = Find(name);
			if (group == null)
			{
				// The new group has no page yet, so Add accepts it if its name is not null; with a
				// null name Add returns -1 and the group is still returned unlisted.
				group = new ImGearARTGroup(name, null);
				Check(ImGearARTAccessRights.Create, group);
				group.AccessController = m_accessController;
				Add(group);
			}
			return group;
		}

		/// <summary>
		/// Same as Find. Gets the ImGearARTGroup identified by the name within the ArrayList. 
		/// </summary>
		/// <param name="name"> Identifies which ImGearARTGroup to find </param>
		/// <returns> ImGearARTGroup </returns>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public ImGearARTGroup this [string name]
		{
			get 
			{
				return Find(name);
			}
		}

		/// <summary>
		/// Gets the number of ImGearARTGroups contained in the ImGearARTAccessController.Groups instance.
		/// </summary>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public int Count
		{
			get
			{	
				Check(ImGearARTAccessRights.View);
				return groups.Count;
			}
		}

		/// <summary>
		/// Gets an enumerator that iterates through the ImGearARTGroup objects in the ImGearARTAccessController.Groups collection.
		/// </summary>
		/// <returns>An enumerator that allows iteration through the group objects in the ImGearARTAccessController.Groups collection.</returns>
		/// <exception cref="ImGearARTAccessDeniedException">The AccessController does not have View rights for this instance of Groups.</exception>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>
		public IEnumerator GetEnumerator()
		{
			Check(ImGearARTAccessRights.View);		
			// The enumerator runs over the live list, so changing groups while iterating fails
			// under ArrayList rules.
			return groups.GetEnumerator();
		}

		/// <summary>
		/// Controls access to this ImGearARTGroupArray. (Setting not supported in this version of ImageGear)
		/// </summary>
		/// <history>
		/// First supported in ImageGear 12.0
		/// </history>
		public ImGearARTAccessController AccessController
		{
			get
			{
				return m_accessController;
			}

			internal set
			{
				m_accessController = value;
			}
		}

		// is access to this collection allowed (i.e. does it have the view right)
		private void Check(ImGearARTAccessRights rights)
		{
			if (m_accessController != null)
			{
				if (!m_accessController.IsAccessAllowed(rights))
					throw new ImGearARTAccessDeniedException(rights, m_page, this);
			}
		}

		// is access to this group in this collection allowed
		private void Check(ImGearARTAccessRights rights, ImGearARTGroup group)
		{
			if (m_accessController != null)
			{
				if (!m_accessController.IsAccessAllowed(rights, group))
					throw new ImGearARTAccessDeniedException(rights, m_page, this);
			}
		}

	} // end of ImGearArtGroupArray
} // end of ImageGear.ART NameSpace
