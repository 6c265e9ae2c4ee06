/*
 * Sets up and reads JPEG 2000 codec options, creates JP2 and JPX format objects, and converts XMP
 * metadata between raw uuid-box bytes and parsed trees. SetDefaultParameters registers one control
 * parameter per string-table key, and ReadOptions reads the same keys back into a Jpeg2KOptions,
 * which NativeOptions then flattens into plain numbers along with a compression value and an
 * index. Both format creators run the same license check before calling their factory. On load,
 * ParseXmpMetadata swaps the raw XMP bytes in a uuid box for a parsed tree. On save,
 * UpdatePageMetadata serializes the XMP tree back into bytes inside a cloned or newly built tree
 * and returns the page's previous metadata child, which SetMetadataChild can put back.
 */
using System;
using System.IO;
using AssemblyInfo;
using ImageGear.Core;
using ImageGear.Formats;

namespace ImageGear.Formats.JPEG2K
{
    public sealed class ImGearJPEG2K
    {
        /// <summary>
        /// The private constructor means the class cannot be instantiated, so only its static
        /// members are used.
        /// </summary>
        private ImGearJPEG2K()
        {
        }

        /// <summary>
        /// Adds one control parameter per key, each holding its default value. ReadOptions unboxes
        /// these same keys to fixed types, so changing a default's type here needs a matching
        /// change to the cast there.
        /// </summary>
        internal static void SetDefaultParameters(ImGearFormatParameters parameters)
        {
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(1), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(20), ImGearJPEG2KFilters.AUTO));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(47), ImGearJPEG2KType.FILE_FORMAT));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(68), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(95), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(114), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(135), -1));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(162), ImGearJPEG2KModes.FAST));
            // The default is written as the double -1d because ReadOptions unboxes this value to
            // double, and unboxing a boxed int to double throws InvalidCastException.
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(171), -1d));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(204), 64));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(231), true));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(254), ImGearJPEG2KProgressionOrders.LRCP));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(287), ImGearJPEG2KCodeBlockStyles.ALL_OFF));
            // The empty array means the default weight count is 0 once NativeOptions takes
            // Weights.Length.
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(316), new double[0]));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(343), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(362), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(383), 0));
            parameters.B(new ImGearControlParameter(EmbeddedStringTable.ReadString(420), ImGearJPEG2KCpuOptimizationMode.EnableAll));
        }

        /// <summary>
        /// Each Value is unboxed to the type set by SetDefaultParameters, so a parameter that holds
        /// a value of another type throws InvalidCastException instead of being converted.
        /// </summary>
        internal static FormatOptions ReadOptions(ImGearFormatParameters parameters)
        {
            Jpeg2KOptions options = new Jpeg2KOptions();
            options.Quality = (int)parameters.GetByName(EmbeddedStringTable.ReadString(1)).Value;
            options.Filter = (ImGearJPEG2KFilters)parameters.GetByName(EmbeddedStringTable.ReadString(20)).Value;
            options.FileFormat = (ImGearJPEG2KType)parameters.GetByName(EmbeddedStringTable.ReadString(47)).Value;
            options.Layers = (int)parameters.GetByName(EmbeddedStringTable.ReadString(68)).Value;
            options.Resolutions = (int)parameters.GetByName(EmbeddedStringTable.ReadString(95)).Value;
            options.Precincts = (int)parameters.GetByName(EmbeddedStringTable.ReadString(114)).Value;
            options.TargetSize = (int)parameters.GetByName(EmbeddedStringTable.ReadString(135)).Value;
            options.Mode = (ImGearJPEG2KModes)parameters.GetByName(EmbeddedStringTable.ReadString(162)).Value;
            options.CompressionRatio = (double)parameters.GetByName(EmbeddedStringTable.ReadString(171)).Value;
            options.CodeBlockSize = (int)parameters.GetByName(EmbeddedStringTable.ReadString(204)).Value;
            options.UseSop = (bool)parameters.GetByName(EmbeddedStringTable.ReadString(231)).Value;
            options.ProgressionOrder = (ImGearJPEG2KProgressionOrders)parameters.GetByName(EmbeddedStringTable.ReadString(254)).Value;
            options.CodeBlockStyle = (ImGearJPEG2KCodeBlockStyles)parameters.GetByName(EmbeddedStringTable.ReadString(287)).Value;
            options.OffsetX = (int)parameters.GetByName(EmbeddedStringTable.ReadString(343)).Value;
            options.OffsetY = (int)parameters.GetByName(EmbeddedStringTable.ReadString(362)).Value;
            // Precision, Tiled and ColorTransform do not come from the parameter set and are
            // always 0, false and 0 here.
            options.Precision = 0;
            options.Tiled = false;
            options.Weights = (double[])parameters.GetByName(EmbeddedStringTable.ReadString(316)).Value;
            options.ColorTransform = 0;
            options.Threads = (int)parameters.GetByName(EmbeddedStringTable.ReadString(383)).Value;
            options.CpuMode = (ImGearJPEG2KCpuOptimizationMode)parameters.GetByName(EmbeddedStringTable.ReadString(420)).Value;
            return options;
        }

        /// <summary>
        /// Same as the overload below with an empty library path.
        /// </summary>
        public static IImGearFormat CreateJP2Format()
        {
            return CreateJP2Format("");
        }

        public static IImGearFormat CreateJP2Format(string libraryPath)
        {
            // ImGearLicense.C is called for the Jpeg2000 product first, and if H() then returns
            // false, error code 1 is raised with a string-table message before any format object
            // is created.
            ImGearLicense.C(LicenseProduct.Jpeg2000, 10);
            if (!ImGearLicense.H())
            {
                ImGearException.ThrowError((ImGearErrorCodes)1, EmbeddedStringTable.ReadString(459));
            }
            // The JP2 and JPX creators differ only in this final factory call.
            return Jpeg2000Format.Create();
        }

        public static IImGearFormat CreateJPXFormat()
        {
            return CreateJPXFormat("");
        }

        public static IImGearFormat CreateJPXFormat(string libraryPath)
        {
            ImGearLicense.C(LicenseProduct.Jpeg2000, 10);
            if (!ImGearLicense.H())
            {
                ImGearException.ThrowError((ImGearErrorCodes)1, EmbeddedStringTable.ReadString(459));
            }
            return JpxCodec.Create();
        }

        /// <summary>
        /// Does nothing unless load options exist, ParseXMP is set and metadata is non-null. It
        /// scans only the top-level children for trees tagged uuidBoxTag and converts the first box
        /// whose uuid leaf matches the XMP UUID and whose data leaf holds bytes.
        /// </summary>
        internal static void ParseXmpMetadata(ImGearMetadataTree metadata, ImGearLoadOptions loadOptions, int uuidBoxTag, int uuidTag, int dataTag, ImGearMetadataFormats xmpFormat, int xmpTag)
        {
            if (loadOptions == null || !loadOptions.ParseXMP || metadata == null)
            {
                return;
            }
            foreach (ImGearMetadataNode node in metadata.Children)
            {
                ImGearMetadataTree box = node as ImGearMetadataTree;
                if (box == null || node.Tag != uuidBoxTag)
                {
                    continue;
                }
                // The uuid leaf must hold a byte array of native type 2, and the data leaf looked
                // up below must be of native type 13; a box that fails either check is skipped.
                ImGearMetadataLeaf leaf = box.Children.LookUpLeaf(uuidTag);
                if (leaf == null || !IsNativeBytes(leaf, (ImGearNativeDataTypes)2))
                {
                    continue;
                }
                if (!IsXmpUuid((byte[])leaf.Data))
                {
                    continue;
                }
                leaf = box.Children.LookUpLeaf(dataTag);
                if (leaf == null || !IsNativeBytes(leaf, (ImGearNativeDataTypes)13))
                {
                    continue;
                }
                try
                {
                    // The stream is read-only over the leaf's own byte array.
                    Stream stream = new MemoryStream((byte[])leaf.Data, false);
                    ImGearMetadataTree xmp = XmpSupport.Parse(stream);
                    if (xmp != null)
                    {
                        xmp.Format = xmpFormat;
                        xmp.Tag = xmpTag;
                        // The data leaf is swapped only when it is not the first child. For a box
                        // built by UpdatePageMetadata the layout is [uuid, data], so IndexOf gives
                        // 1 and the swap happens. The parsed tree is appended at the end of the
                        // box, not at the leaf's old position.
                        int index = box.Children.IndexOf(leaf);
                        if (index > 0)
                        {
                            box.Children.RemoveAt(index);
                            box.Children.Add(xmp);
                            // Only the first converted box is handled, and any later XMP boxes
                            // stay as raw bytes.
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    // A parse failure does not propagate: ImGearWarning.D is called with code 10
                    // and the loop moves on to the next box.
                    ImGearWarning.D((ImGearErrorCodes)10, EmbeddedStringTable.ReadString(506));
                }
            }
        }

        /// <summary>
        /// Tests that NativeType is a boxed ImGearNativeDataTypes before casting, so a null or
        /// differently typed NativeType returns false instead of throwing.
        /// </summary>
        private static bool IsNativeBytes(ImGearMetadataLeaf leaf, ImGearNativeDataTypes type)
        {
            return leaf.Data is byte[] && leaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)leaf.NativeType == type;
        }

        /// <summary>
        /// Checking the length first means an array of any length other than 16 returns false
        /// before indexing, so a short array cannot throw IndexOutOfRangeException.
        /// </summary>
        private static bool IsXmpUuid(byte[] data)
        {
            if (data.Length != 16)
            {
                return false;
            }
            for (int i = 0; i < 16; i++)
            {
                if (data[i] != XmpSupport.XmpUuid[i])
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Mutates xmp in place: it sets the file format and merges the page metadata, extended
        /// metadata and page properties before serializing. Both callers pass a tree that has been
        /// cloned from the page's original node.
        /// </summary>
        private static byte[] BuildXmpPacket(ImGearMetadataTree xmp, ImGearRasterPage page, PageSaveContext context, ImGearFormats fileFormat)
        {
            XmpSupport.SetFileFormat(xmp, fileFormat);
            XmpSupport.MergeMetadata(xmp, page.Metadata);
            XmpSupport.MergeMetadataExtended(xmp, page.Metadata);
            XmpSupport.MergePageProperties(xmp, page, context);
            return XmpSupport.Serialize(xmp);
        }

        /// <summary>
        /// If the page's child is already a tree of metadataFormat, it is cloned and the XMP tree
        /// inside the clone is replaced by a serialized byte leaf. Otherwise a new root of
        /// metadataFormat is built, holding a uuid box if XMP exists or nothing if it does not. The
        /// node that was the page's child on entry is returned unchanged.
        /// </summary>
        internal static ImGearMetadataNode UpdatePageMetadata(ImGearRasterPage page, PageSaveContext context, int uuidBoxTag, int uuidTag, int dataTag, ImGearMetadataFormats metadataFormat, ImGearFormats fileFormat, int unused)
        {
            ImGearMetadataNode original = page.Metadata.Child;
            if (original is ImGearMetadataTree && original.Format == metadataFormat)
            {
                // Cloning before any edit keeps the node returned at the end free of the changes
                // made below.
                page.Metadata.Child = (ImGearMetadataNode)original.Clone();
                ImGearMetadataTree xmp = XmpSupport.FindTree(page.Metadata);
                if (xmp != null)
                {
                    byte[] packet = BuildXmpPacket(xmp, page, context, fileFormat);
                    ImGearMetadataLeaf dataLeaf = new ImGearMetadataLeaf(metadataFormat, dataTag, packet, (ImGearNativeDataTypes)13, false);
                    // The byte leaf is appended at the end of the parent's children, not at the
                    // position the XMP tree held.
                    ImGearMetadataTree parent = (ImGearMetadataTree)xmp.Parent;
                    parent.Children.Remove(xmp);
                    parent.Children.Add(dataLeaf);
                }
            }
            else
            {
                // page.Metadata still holds the original child at this point, so the XMP tree
                // found here is cloned before BuildXmpPacket changes it.
                ImGearMetadataTree xmp = XmpSupport.FindTree(page.Metadata);
                if (xmp != null)
                {
                    xmp = (ImGearMetadataTree)xmp.Clone();
                    byte[] packet = BuildXmpPacket(xmp, page, context, fileFormat);
                    ImGearMetadataLeaf dataLeaf = new ImGearMetadataLeaf(metadataFormat, dataTag, packet, (ImGearNativeDataTypes)13, false);
                    // The box is built as [uuid leaf of native type 2 holding XmpSupport.XmpUuid,
                    // data leaf of native type 13], which is the layout ParseXmpMetadata accepts
                    // on a later load.
                    ImGearMetadataTree box = new ImGearMetadataTree(metadataFormat, uuidBoxTag);
                    ImGearMetadataLeaf uuidLeaf = new ImGearMetadataLeaf(metadataFormat, uuidTag, XmpSupport.XmpUuid, (ImGearNativeDataTypes)2, false);
                    box.Children.Add(uuidLeaf);
                    box.Children.Add(dataLeaf);
                    // The new root uses metadataFormat both as its format and, cast to int, as its
                    // tag. It replaces the page's child, so the original child remains only in the
                    // return value.
                    page.Metadata.Child = new ImGearMetadataTree(metadataFormat, (int)metadataFormat);
                    ((ImGearMetadataTree)page.Metadata.Child).Children.Add(box);
                }
                else
                {
                    // With no XMP found, the page still gets an empty root of metadataFormat, and
                    // nothing else from the original child is carried over.
                    page.Metadata.Child = new ImGearMetadataTree(metadataFormat, (int)metadataFormat);
                }
            }
            return original;
        }

        /// <summary>
        /// Assigns only when the reference differs. Passing the node returned by UpdatePageMetadata
        /// undoes that method's replacement of page.Metadata.Child.
        /// </summary>
        internal static void SetMetadataChild(ImGearRasterPage page, ImGearMetadataNode child)
        {
            if (page.Metadata.Child != child)
            {
                page.Metadata.Child = child;
            }
        }

        /// <summary>
        /// Holds the values filled in by ReadOptions: one field per parameter key, plus Precision,
        /// Tiled and ColorTransform, which ReadOptions sets to constants.
        /// </summary>
        internal class Jpeg2KOptions : FormatOptions
        {
            public int Layers;
            public ImGearJPEG2KModes Mode;
            public ImGearJPEG2KType FileFormat;
            public ImGearJPEG2KFilters Filter;
            public bool UseSop;
            public ImGearJPEG2KProgressionOrders ProgressionOrder;
            public int TargetSize;
            public int CodeBlockSize;
            public ImGearJPEG2KCodeBlockStyles CodeBlockStyle;
            public double[] Weights;
            public int Quality;
            public double CompressionRatio;
            public int Resolutions;
            public int Precincts;
            public int OffsetX;
            public int OffsetY;
            public int Precision;
            public bool Tiled;
            public int ColorTransform;
            public int Threads;
            public ImGearJPEG2KCpuOptimizationMode CpuMode;

            public Jpeg2KOptions()
            {
            }
        }

        /// <summary>
        /// Flattens a Jpeg2KOptions into ints and one double and adds the compression and index
        /// values. Weights is reduced to its count, and Tiled and ColorTransform are not copied.
        /// </summary>
        internal struct NativeOptions
        {
            public int Layers;
            public int Mode;
            public int FileFormat;
            public int Filter;
            public int UseSop;
            public int ProgressionOrder;
            public int TargetSize;
            public int CodeBlockSize;
            public int CodeBlockStyle;
            public int WeightCount;
            public int Quality;
            public double CompressionRatio;
            public int Resolutions;
            public int Precincts;
            public int OffsetX;
            public int OffsetY;
            public int Precision;
            public int Threads;
            public int CpuMode;
            public int Compression;
            public int Index;

            public NativeOptions(Jpeg2KOptions options, ImGearJPEG2KCompressions compression, int index)
            {
                Layers = options.Layers;
                Mode = (int)options.Mode;
                FileFormat = (int)options.FileFormat;
                Filter = (int)options.Filter;
                // Convert.ToInt32 maps true to 1 and false to 0, so the default UseSop of true
                // becomes 1.
                UseSop = Convert.ToInt32(options.UseSop);
                ProgressionOrder = (int)options.ProgressionOrder;
                TargetSize = options.TargetSize;
                CodeBlockSize = options.CodeBlockSize;
                CodeBlockStyle = (int)options.CodeBlockStyle;
                // With the default empty weights array this is 0. A null Weights would throw
                // NullReferenceException here.
                WeightCount = options.Weights.Length;
                Quality = options.Quality;
                CompressionRatio = options.CompressionRatio;
                Resolutions = options.Resolutions;
                Precincts = options.Precincts;
                OffsetX = options.OffsetX;
                OffsetY = options.OffsetY;
                Precision = options.Precision;
                Threads = options.Threads;
                CpuMode = (int)options.CpuMode;
                Compression = (int)compression;
                Index = index;
            }
        }
    }
}
