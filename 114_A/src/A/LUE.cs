namespace A
{
    /// <summary>A growable list of RunLists: its count A, its capacity B and its items C.</summary>
    internal struct LUE
    {
        public int A;

        public int B;

        public object[] C;
    }
}
