/*
 * Holds a page size pair and an optional background colour as plain settable state.
 */
namespace A
{
    internal class EFD
    {
        private CGD.AGD<double, double> pageSize;
        private System.Nullable<System.Windows.Media.Color> background;


        public CGD.AGD<double, double> PageSize
        {
            get
            {
                return pageSize;
            }
            set
            {
                pageSize = value;
            }
        }


        public System.Nullable<System.Windows.Media.Color> Background
        {
            get
            {
                return background;
            }
            set
            {
                background = value;
            }
        }


        /// <summary>
        /// Clears both values to null so the instance can be reused.
        /// </summary>
        public void C()
        {
            PageSize = null;
            Background = null;
        }
    }
}
