using ImageGear.Formats;

namespace A
{
    /// <summary>One step of a metadata path: the format, tag and (when not null) name of a tree.</summary>
    public class HL
    {
        public ImGearMetadataFormats A;

        public int B;

        public string C;

        public HL(ImGearMetadataFormats format, object tag)
            : this(format, tag, null)
        {
        }

        public HL(ImGearMetadataFormats format, object tag, string name)
        {
            A = format;
            B = System.Convert.ToInt32(tag);
            C = name;
        }
    }
}
