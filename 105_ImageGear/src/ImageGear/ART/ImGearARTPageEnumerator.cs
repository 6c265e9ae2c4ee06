using System;
using ImageGear.Core;
using AnnotationConversion;

namespace ImageGear.ART 
{
	/// <summary>
	/// Walks the visible marks of a page group by group, skipping marks whose group controller
	/// denies View.
	/// </summary>
	public class ImGearARTPageEnumerator 
	{
		int m_GroupIndex;
		int m_ArtMarkIndex = -1;
		ImGearARTPage m_artPage = null;
		
		/// <summary>
		/// Constructs an Enumerator for the ImGearARTPage that is passed in the Constructor
		/// </summary>
		/// <param name="artPage"> The ImGearARTPage that this Enumerator will operate on</param>
		/// <returns> ImGearARTPageEnumerator </returns>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>

		public ImGearARTPageEnumerator(ImGearARTPage artPage)
		{
			m_artPage = artPage;
			m_GroupIndex = 0;
			// Starting at -1 makes the first MoveNext land on entry 0 of group 0.
			m_ArtMarkIndex = -1; // first call to .MoveNext will inc j, so j should be set to -1
		}
		/// <summary>
		/// Advances the ImGearARTPageEnumerator to the next ImGearARTMark in the ImGearARTPage.
		/// </summary>
		/// <returns>
		/// True if the enumerator was successfully advanced to the next ImGearMark; 
		/// False if the enumerator has passed the end of the ImGearARTPage.
		/// </returns>
		/// <history>
		/// First supported in ImageGear 10.0
		/// </history>        
		public bool MoveNext() 
		{
			m_ArtMarkIndex ++;
			// Each GroupArray access checks View, so a page denying View makes MoveNext throw.
			while (m_GroupIndex < m_artPage.GroupArray.Count)
			{
				ImGearARTGroup group = m_artPage.GroupArray[m_GroupIndex];
				while (m_ArtMarkIndex < group.entries.Count)
				{
					// this group is available
					if (group.AccessController == null || group.AccessController.IsAccessAllowed(ImGearARTAccessRights.View, group.GetEntry(m_ArtMarkIndex).Mark))
					{
						return true;		
					}
					m_ArtMarkIndex++;
				}
				m_GroupIndex ++;
				// Reset to 0, not -1, because the next group is tested without another increment.
				m_ArtMarkIndex = 0;
			}
			return false; // End of file - - no more Groups
		}
		public ImGearARTMark Current
		{
			get
			{
				// Valid only after MoveNext returned true; before that the mark index is -1.
				return m_artPage.Groups[m_GroupIndex].GetEntry(m_ArtMarkIndex).Mark;
			}
		}
	}
}// end of ImageGear.ART namespace
