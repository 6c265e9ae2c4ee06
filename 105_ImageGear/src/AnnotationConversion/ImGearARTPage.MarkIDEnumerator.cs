// internal class to implement the IImGearARTMarkIDEnumerator

using System;
using ImageGear.Core; 
using System.Collections; 
using ImageGear.ART;

namespace AnnotationConversion
{
	/// <summary>
	/// Same walk as the page enumerator, but yields mark ids instead of marks.
	/// </summary>
	internal class MarkIdEnumerator2 : ImageGear.ART.IImGearARTMarkIDEnumerator, IEnumerator
	{
		int m_GroupIndex;
		int m_ArtMarkIndex;
		ImGearARTPage m_artPage;

		// constructor
		public MarkIdEnumerator2(ImGearARTPage artPage)
		{
			m_artPage = artPage;
			m_ArtMarkIndex = -1;
			m_GroupIndex = 0;
		}

		public bool MoveNext()
		{
			// Pre-increment moves past the mark returned last time, or from -1 to 0 at the start.
			m_ArtMarkIndex ++;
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
				// Set to 0 because the inner loop tests the next group's first entry directly.
				m_ArtMarkIndex = 0;
			}
			return false; // End of file - - no more Groups
	
			
		} // end of MoveNext

		public object Current
		{
			get
			{
				return m_artPage.Groups[m_GroupIndex].GetEntry(m_ArtMarkIndex).Id;
			}
		}


		public void Reset()
		{
			// Back to the constructor state, so the next MoveNext starts at group 0, entry 0.
			m_ArtMarkIndex = -1;
			m_GroupIndex = 0;
		}

	} // end of class MarkIdEnumerator2
} // end of namespace AnnotationConversion
