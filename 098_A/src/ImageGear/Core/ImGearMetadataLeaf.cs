using System;
using ImageGear.Formats;

namespace ImageGear.Core
{
    /// <summary>A metadata node that holds data of a native type.</summary>
    [Serializable]
    public class ImGearMetadataLeaf : ImGearMetadataNode
    {
        private object data;
        private ImGearNativeDataTypes nativeType;
        private bool registered;

        public ImGearMetadataLeaf(ImGearMetadataFormats format, int tag, object data, ImGearNativeDataTypes nativeType, bool registered)
            : base(format, tag, null)
        {
            this.data = data;
            this.nativeType = nativeType;
            this.registered = registered;
        }

        public ImGearMetadataLeaf(ImGearMetadataFormats format, int tag, object data, ImGearNativeDataTypes nativeType, bool registered, string name)
            : this(format, tag, data, nativeType, registered)
        {
            Name = name;
        }

        /// <summary>True when a writer leaves the leaf out of the file.</summary>
        public bool IgnoredOnSave { get; set; }

        public object Data
        {
            get { return data; }
            set { data = value; }
        }

        public ImGearNativeDataTypes NativeType
        {
            get { return nativeType; }
            set { nativeType = value; }
        }

        /// <summary>True when the tag is one the format defines.</summary>
        public bool Registered
        {
            get { return registered; }
        }

        public override object Clone()
        {
            object copy = data is ICloneable ? ((ICloneable)data).Clone() : data;
            ImGearMetadataLeaf leaf = new ImGearMetadataLeaf(Format, Tag, copy, nativeType, registered);
            leaf.Name = Name;
            return leaf;
        }
    }
}
