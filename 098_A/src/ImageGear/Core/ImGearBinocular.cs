namespace ImageGear.Core
{
    /// <summary>
    /// Two equal ellipses in the box from LeftTop to RightBottom, each as wide as the box less
    /// Distance: one against the left side, one against the right.
    /// </summary>
    public struct ImGearBinocular : IImGearBinocular
    {
        public ImGearPoint LeftTop { get; set; }

        public ImGearPoint RightBottom { get; set; }

        public int Distance { get; set; }
    }
}
