/*
 * Popup that hosts a magnifier popup control built for the given magnifier, styled from a resource
 * only for popped-up elliptical magnifiers.
 */
namespace A
{
    using ImageGear.WPF;
    using System.Runtime.CompilerServices;
    using System.Security;
    using System.Windows;
    using System.Windows.Controls.Primitives;

    internal class SEF : Popup
    {
        private ImGearMagnifierPopUpCtl popupControl;

        private SEF()
        {
        }

        public SEF(ImGearMagnifierCtl magnifier)
        {
            this.popupControl = new ImGearMagnifierPopUpCtl(magnifier);
            // TryFindResource returns null when the key is missing, and the control then keeps its
            // default style.
            if ((magnifier.ShapeType == ImGearMagnifierShapeType.Ellipse) && magnifier.IsPopUp)
            {
                Style style = (Style) magnifier.TryFindResource(YEF.B(0x1b4b));
                if (style != null)
                {
                    this.popupControl.Style = style;
                }
            }
            // Lets the popup show transparent areas of its content instead of an opaque
            // background.
            this.AllowsTransparency = true;
            this.Child = this.popupControl;
        }
    }
}
