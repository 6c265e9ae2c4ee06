namespace ImageGear.Web.UI
{
    /// <summary>Whether each bound item is a document or a page.</summary>
    public enum ImGearDataBindingType
    {
        Document,
        Page,
    }
}
