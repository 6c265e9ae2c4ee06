using System;

namespace ImageGear.ART
{
	/// <summary>
	/// ImGearARTDroppedAttributeEventArgs provides the mark and the attribute data that was dropped during load.
	/// </summary>
	public class ImGearARTDroppedAttributeEventArgs : System.EventArgs
	{
		/// <summary>
		/// Both values are set once in the internal constructor, so handlers see them as read-only.
		/// </summary>
		private ImGearARTMark m_mark = null;
		/// <summary>
		/// Holds the raw XML of the attribute that was dropped.
		/// </summary>
		private string m_xmlAttributeString;

		internal ImGearARTDroppedAttributeEventArgs(ImGearARTMark mark, string xmlAttributeString)
		{
			m_mark = mark;
			m_xmlAttributeString = xmlAttributeString;
		}

		public ImGearARTMark Mark
		{
			get { return m_mark; }
		}

		public string AttributeData
		{
			get { return m_xmlAttributeString; }
		}
	}
}
