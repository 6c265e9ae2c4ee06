namespace ImageGear.Web.DrarivanImage
{
    /// <summary>
    /// The service's image processing: lends an image component of the kind asked for to each
    /// request. DrarivanMaxCountMultiplier is the components per kind that the MultiCores setting asks for.
    /// </summary>
    internal sealed class ImageProcessing
    {
        private static readonly ImageProcessing instance = new ImageProcessing();

        internal static int DrarivanMaxCountMultiplier = 1;

        internal static ImageProcessing Instance
        {
            get { return instance; }
        }

        internal static ComponentReference AllocateComponents(ComponentControl control, long index)
        {
            return new ComponentReference(control, (int)index);
        }
    }
}
