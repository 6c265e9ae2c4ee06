/*
 * Part of GEC, with a static flag and a private constructor.
 */
namespace A
{
    using System.Runtime.CompilerServices;

    internal partial class GEC
    {
        /// <summary>
        /// Starts false until something assigns it.
        /// </summary>
        private static bool A;

        static GEC()
        {
        }

        private GEC()
        {
        }
    }
}
