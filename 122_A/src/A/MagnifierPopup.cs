using System.Windows;
using System.Windows.Controls.Primitives;
using ImageGear.WPF;

namespace A
{
    // Helper class for the WPF Magnifier ctl.
        // It is only utilized when the magnifier tool in the viewer is displayed as a popup window.
	internal class MagnifierPopup : Popup
    {

        #region Private Members

        private ImGearMagnifierPopUpCtl m_Content;

        #endregion


        /// <summary>
        /// Prevents creating a popup that has no content or parent control.
        /// </summary>
        private MagnifierPopup() { }

        #region Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parent">the related magnifier ctl.</param>
        public MagnifierPopup(ImGearMagnifierCtl parent)
        {            
            // The content is created before the style check so the ellipse style can be applied to
            // it. It is then placed in the popup as its Child.
            m_Content = new ImGearMagnifierPopUpCtl(parent);
            // The named style is looked up only when the shape is an ellipse and the magnifier is
            // a popup. In every other case the content keeps its default theme style.
            if (parent.ShapeType == ImGearMagnifierShapeType.Ellipse)
            {
                if (parent.IsPopUp)
                {
                    // TryFindResource searches from the parent upward. If the key is not found it
                    // returns null, and no exception is thrown.
                    Style style = (Style)parent.TryFindResource(VHF.B(4263));

                    // A missing resource leaves the default style in place, so creating the popup
                    // does not fail.
                    if (style != null)
                        m_Content.Style = style;
                }
            }

            // Required so the areas outside the ellipse show through. Without it, the popup window
            // paints an opaque background around the shape.
            this.AllowsTransparency = true;

            //adding our MagnifierCtl to this popup
            Child = m_Content;
        }

        #endregion
    }
}
