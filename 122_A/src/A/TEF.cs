/*
 * Holds two integer constants, A as 1 and B as 500, and nothing else.
 */
namespace A
{
    internal class TEF
    {
        public const int A = 1;
        public const int B = 500;

        public TEF()
        {
        }
    }
}
