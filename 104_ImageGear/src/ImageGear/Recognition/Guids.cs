namespace ImageGear.Recognition
{
    /// <summary>Names the library that holds an engine module.</summary>
    internal struct Guids
    {
        internal ImGearRecModule Module;

        internal Guids( ImGearRecModule module )
        {
            this.Module = module;
        }
    }
}
