namespace ImageGear.ART.NotateXpress.Xml
{
    using System.Xml.Serialization;

    public class NotateXpressAnnotationsPageImageToolbarDefault
    {
    }
}
