namespace ImageGear.Web.UI
{
    /// <summary>What each bound item of the thumbnail list stands for: a document or one page.</summary>
    public enum ImGearDataBindingType
    {
        Document,
        Page,
    }
}
