using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ImageGear.WPF
{
    /// <summary>
    /// This is used to house and anchor the magnifier content.
    /// </summary>
    /// <seealso cref="ImGearMagnifierTool"/>
	public class ImGearMagnifierPopUpCtl : System.Windows.Controls.Control
	{
        #region Public Methods

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent"> MagnifierCtl object.</param>
        /// <seealso cref="ImGearMagnifierTool"/>
        public ImGearMagnifierPopUpCtl(ImGearMagnifierCtl parent)
        {
            //initializing binding source
            DataContext = this;

            // Center and ImageRadius both read through this reference without a null check.
            // Passing null here means they throw later, when first read.
            m_ParentCtl = parent;
        }

        #endregion

        #region Constructor, Destructor & Dispose

        /// <summary>
        /// Constructor.
        /// </summary>
        private ImGearMagnifierPopUpCtl()
		{
		}

		/// <summary>
		/// Static constructor.
		/// </summary>
		static ImGearMagnifierPopUpCtl()
		{
			// Points WPF's default style lookup at this type, so the theme template keyed to
			// ImGearMagnifierPopUpCtl is applied. Without it, the control would render using the
			// base Control style.
			DefaultStyleKeyProperty.OverrideMetadata(typeof(ImGearMagnifierPopUpCtl), new FrameworkPropertyMetadata(typeof(ImGearMagnifierPopUpCtl)));
		}

		#endregion
		
		#region Public Properties

        /// <summary>
        /// Get the parent object (ImGearMagnifierCtl)
        /// </summary>
        /// <seealso cref="ImGearMagnifierTool"/>
        public ImGearMagnifierCtl ParentCtl { get { return m_ParentCtl; } }

		/// <summary>
		/// Get the center of the magnifier.
		/// </summary>
        public Point Center { get { return new Point(ParentCtl.PopupWidth / 2, ParentCtl.PopupHeight / 2); } }

		/// <summary>
		/// Get the radius of the magnifier image
		/// </summary>
        public Size ImageRadius { get { return new Size((ParentCtl.PopupWidth / 2) - ParentCtl.BorderWidth, (ParentCtl.PopupHeight / 2) - ParentCtl.BorderWidth); } }

		#endregion

		#region Private Fields

        /// <summary>
        /// Assigned only in the public constructor. The private parameterless constructor leaves it
        /// null.
        /// </summary>
        ImGearMagnifierCtl m_ParentCtl;
		
		#endregion
	}
}
