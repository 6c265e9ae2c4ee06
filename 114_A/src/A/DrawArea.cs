namespace A
{
    // area for drawing
    internal struct DrawArea
    {
        /// <summary>
        /// The area is given by edge coordinates rather than a size.
        /// </summary>
        public int Top; // TOP Y
        public int Left; // LEFT X
        public int Bottom; // BOTTOM Y
        public int Right; // RIGHT X
        public int RectIndex; // RECT INDEX
    }
}
