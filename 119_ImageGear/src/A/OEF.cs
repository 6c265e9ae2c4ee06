using ImageGear.ART;

namespace A
{
    /// <summary>
    /// Access checks of the mark tools.
    /// </summary>
    internal static class OEF
    {
        /// <summary>
        /// Whether the page's access controller grants the rights; a page without one, or no page,
        /// grants everything.
        /// </summary>
        public static bool A(ImGearARTPage page, ImGearARTAccessRights rights)
        {
            if (page == null || page.AccessController == null)
                return true;
            return page.AccessController.IsAccessAllowed(rights);
        }
    }
}
