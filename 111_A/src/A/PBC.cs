/*
 * Declares one part of a class holding a static flag.
 */
namespace A
{
    internal partial class PBC
    {
        private static bool flag;

        /// <summary>
        /// Being private, it allows creating instances only from inside the class.
        /// </summary>
        private PBC()
        {
        }

        static PBC()
        {
        }
    }
}
