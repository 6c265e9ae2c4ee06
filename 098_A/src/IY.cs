namespace A
{
    /// <summary>What a filter read of the header of a thumbnail stored with a page.</summary>
    public abstract class IY : HY
    {
    }
}
