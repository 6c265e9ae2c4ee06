using System;

namespace ImageGear.Formats
{
    /// <summary>A file format filter as the format registry and applications see it.</summary>
    public interface IImGearFormat
    {
        ImGearFormats ID { get; }

        string DefaultExtension { get; }

        string FullName { get; }

        string MIMEType { get; }

        ImGearControlParameters Parameters { get; }
    }
}
