/*
 * Holds three HDD values, Left, Right and FirstLine, and merges two XFD-wrapped ZAD values field
 * by field.
 */
namespace A
{
    internal class ZAD
    {
        public HDD Left { get; set; }
        public HDD Right { get; set; }
        public HDD FirstLine { get; set; }
        public ZAD()
        {
            this.Left = null;
            this.Right = null;
            this.FirstLine = null;
        }
        /// <summary>
        /// When either Value is null, the other side's H() result is returned. Otherwise both
        /// Values must be ZAD, since a failed as-cast leaves null and the field reads throw. Each
        /// field pair goes through HDD.ComputeResult with first before second, and the result is
        /// wrapped by XFD.G with GWC.KB.
        /// </summary>
        public static XFD D(XFD first, XFD second)
        {
            if (first.Value == null)
            {
                return second.H();
            }
            if (second.Value == null)
            {
                return first.H();
            }

            var firstIndents = first.Value as ZAD;
            var secondIndents = second.Value as ZAD;
            var merged = new ZAD();

            merged.Left = HDD.ComputeResult(firstIndents.Left, secondIndents.Left);
            merged.Right = HDD.ComputeResult(firstIndents.Right, secondIndents.Right);
            merged.FirstLine = HDD.ComputeResult(firstIndents.FirstLine, secondIndents.FirstLine);

            var result = XFD.G(GWC.KB, merged);
            return result;

        }
    }
}
