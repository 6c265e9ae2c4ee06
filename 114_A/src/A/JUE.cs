namespace A
{
    /// <summary>A run of a region (RunLists): its left A, top B, right C and bottom D; a left of -1 marks a run merged away.</summary>
    internal struct JUE
    {
        public int A;

        public int B;

        public int C;

        public int D;
    }
}
