/*
 * Sets an NPE as the vector page's WPF renderer only if none is set, so repeated calls keep the
 * first.
 */
using System.Windows;
using A;

namespace ImageGear.Display
{
    public static class ImGearPresentation
    {
        public static void Initialize()
        {
            if (Core.ImGearVectorPage.WpfRenderer == null)
                Core.ImGearVectorPage.WpfRenderer = new NPE();
        }
    }
}
