using System;
using System.Collections;
using A;
using ImageGear.Formats;

namespace ImageGear.Core
{
    /// <summary>A record of a metadata dictionary: a tag and its name.</summary>
    public interface IImGearMetadataDictRecord
    {
        int Tag { get; set; }

        string Name { get; set; }
    }

    /// <summary>A dictionary record of a tag and its name only.</summary>
    public class ImGearCommonMetadataDictRecord : IImGearMetadataDictRecord
    {
        public ImGearCommonMetadataDictRecord(int tag, string name)
        {
            Tag = tag;
            Name = name;
        }

        public int Tag { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The metadata dictionaries of the formats (CCB), which tell what a tag of a format is.
    /// Format modules add theirs; LookUp finds a tag's record.
    /// </summary>
    public sealed class ImGearMetadataDictionary
    {
        private static readonly ArrayList dictionaries = new ArrayList();

        private ImGearMetadataDictionary()
        {
        }

        public static void Add(CCB dictionary)
        {
            lock (dictionaries)
            {
                dictionaries.Add(dictionary);
            }
        }

        /// <summary>The record of the tag in the format's dictionary, or null.</summary>
        public static IImGearMetadataDictRecord LookUp(ImGearMetadataFormats format, int tag)
        {
            lock (dictionaries)
            {
                foreach (CCB dictionary in dictionaries)
                {
                    if (dictionary.A == format)
                    {
                        IImGearMetadataDictRecord record = dictionary.F(tag);
                        if (record != null)
                        {
                            return record;
                        }
                    }
                }
            }
            return null;
        }
    }
}
