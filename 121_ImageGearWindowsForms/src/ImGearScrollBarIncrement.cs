using System;

namespace ImageGear.Windows.Forms
{
	/// <summary>
	/// A scroll bar step of ImGearPageView: an absolute number of pixels, or a part of the visible
	/// page (1.0 is the whole page).
	/// </summary>
	public class ImGearScrollBarIncrement
	{
		private double m_Value;
		private ImGearScrollBarIncrementType m_ValueType;

		public ImGearScrollBarIncrement(double value, ImGearScrollBarIncrementType valueType)
		{
			m_Value = value;
			m_ValueType = valueType;
		}

		public double Value
		{
			get { return m_Value; }
			set { m_Value = value; }
		}

		public ImGearScrollBarIncrementType ValueType
		{
			get { return m_ValueType; }
			set { m_ValueType = value; }
		}

		/// <summary>
		/// The step in pixels for a visible page of the given size.
		/// </summary>
		public double GetScrollValue(int page)
		{
			return m_ValueType == ImGearScrollBarIncrementType.Relative ? page * m_Value : m_Value;
		}
	}
}
