namespace A
{
    /// <summary>The kind of filter a page comes from when it is not a raster page: VVT for a vector drawing.</summary>
    internal enum SY
    {
        VVT
    }
}
