using ImageGear.Core;
using ImageGear.ART;

namespace AnnotationConversion
{
	/// <summary>
	/// Base state shared by annotation marks during conversion: the target page, ID, selection,
	/// aspect kind, resolution and popup icon.
	/// </summary>
	internal abstract class MarkBase
	{
		#region ~~~ Properties ~~~

		/// <summary>
		/// Holds the ART Annotations Page object.
		/// </summary>
		private IDrawTarget m_page;

		/// <summary>
		/// The unique ID for this mark.
		/// </summary>
		private int m_markID;

		/// <summary>
		/// Flag indicating whether this mark is selected.
		/// </summary>
		private bool m_isSelected;

		/// <summary>
		/// ART Annotations Aspect Kind.
		/// </summary>
		private ImGearARTAspectKind m_aspectKind;

		/// <summary>
		/// Image Resolution.
		/// </summary>
		private IImGearResolution m_resolution;

		/// <summary>
		/// Reference to the Popup Text Icon.
		/// </summary>
		private ImGearRasterPage m_popupTextIcon;

		#endregion

		/// <summary>
		/// The page is stored as given and may be null; -1 marks an ID that has not yet been
		/// assigned.
		/// </summary>
		public MarkBase(IDrawTarget page)
		{
			m_page = page;
			MarkID = -1;
			IsMarkSelected = false;
		}

		#region ~~~ Mark Properties and attributes ~~~

		/// <summary>
		/// The mark unique ID.
		/// </summary>
		public int MarkID
		{
			get { return m_markID; }
			set { m_markID = value; }
		}
		/// <summary>
		/// Get or sets a flag indicating whether this mark is selected
		/// </summary>
		public bool IsMarkSelected
		{
			get { return m_isSelected; }
			set { m_isSelected = value; }
		}

		/// <summary>
		/// Gets or sets ART Annotations Aspect Kind.
		/// </summary>
		public ImGearARTAspectKind AspectKind
		{
			get { return m_aspectKind; }
			set { m_aspectKind = value; }
		}

		/// <summary>
		/// Gets or sets image resolution.
		/// </summary>
		public IImGearResolution ImageResolution
		{
			get { return m_resolution; }
			set { m_resolution = value; }
		}

		/// <summary>
		/// Gets or sets Popup Text Icon.
		/// </summary>
		public ImGearRasterPage PopupTextIcon
		{
			get { return m_popupTextIcon; }
			set { m_popupTextIcon = value; }
		}

		#endregion
	}
}
