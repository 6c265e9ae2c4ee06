using ImageGear.Core;
using ImageGear.Formats.TIF;
using ImageGear.Formats.XMP.IPTC;
using System;
using System.Collections.Generic;

namespace ImageGear.Formats.XMP.IPTC
{
    /// <summary>
    /// This class represents the "Iptc4xmpCore:CreatorContactInfo" structure.
    /// </summary>
    public class ImGearXMPContactInfo : ImGearXMPStructure
    {
        internal const string _uri = "http://iptc.org/std/Iptc4xmpCore/1.0/xmlns/";

        internal const string _preferredPrefix = "Iptc4xmpCore";

        /// <summary>
        /// Static, so it is shared by every instance. It stays null until the first entry with a
        /// non-null key is processed.
        /// </summary>
        private static Dictionary<string, int> _propertyIndices;

        private ImGearXMPString _ciAdrCity;

        private ImGearXMPString _ciAdrCtry;

        private ImGearXMPString _ciAdrExtadr;

        private ImGearXMPString _ciAdrPcode;

        private ImGearXMPString _ciAdrRegion;

        private ImGearXMPString _ciEmailWork;

        private ImGearXMPString _ciTelWork;

        private ImGearXMPString _ciURLWork;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImGearXMPContactInfo"/> class.
        /// </summary>
        public ImGearXMPContactInfo() { }

        /// <summary>
        /// The key/value children are handed to the base structure.
        /// </summary>
        internal ImGearXMPContactInfo(ImGearXMPKeyValue[] children) : base(children) { }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrCity" property.
        /// </summary>
        public ImGearXMPString CiAdrCity
        {
            get
            {
                return _ciAdrCity;
            }
            set
            {
                _ciAdrCity = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrCtry" property.
        /// </summary>
        public ImGearXMPString CiAdrCtry
        {
            get
            {
                return _ciAdrCtry;
            }
            set
            {
                _ciAdrCtry = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrExtadr" property.
        /// </summary>
        public ImGearXMPString CiAdrExtadr
        {
            get
            {
                return _ciAdrExtadr;
            }
            set
            {
                _ciAdrExtadr = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrPcode" property.
        /// </summary>
        public ImGearXMPString CiAdrPcode
        {
            get
            {
                return _ciAdrPcode;
            }
            set
            {
                _ciAdrPcode = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiAdrRegion" property.
        /// </summary>
        public ImGearXMPString CiAdrRegion
        {
            get
            {
                return _ciAdrRegion;
            }
            set
            {
                _ciAdrRegion = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiEmailWork" property.
        /// </summary>
        public ImGearXMPString CiEmailWork
        {
            get
            {
                return _ciEmailWork;
            }
            set
            {
                _ciEmailWork = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiTelWork" property.
        /// </summary>
        public ImGearXMPString CiTelWork
        {
            get
            {
                return _ciTelWork;
            }
            set
            {
                _ciTelWork = value;
            }
        }

        /// <summary>
        /// Gets or sets the "Iptc4xmpCore:CiURLWork" property.
        /// </summary>
        public ImGearXMPString CiURLWork
        {
            get
            {
                return _ciURLWork;
            }
            set
            {
                _ciURLWork = value;
            }
        }

        /// <summary>
        /// A plain string value carries no fields for this structure, so nothing is set.
        /// </summary>
        internal override void ParseElement(string value) { }

        /// <summary>
        /// A null list throws in the foreach. Entries with a null key are skipped and unknown keys
        /// are ignored. When a key appears twice, the later entry wins. Fields with no matching
        /// entry keep their earlier values, so this does not reset the structure.
        /// </summary>
        internal override void SetKeyValues(ImGearXMPKeyValue[] list)
        {
            foreach (ImGearXMPKeyValue keyValuePair in list)
            {
                string text = keyValuePair.Key;
                if (text != null)
                {
                    // The map is filled in a local and stored only once complete, so this field
                    // never holds a half-built map. The numbers 0 to 7 are the switch cases below
                    // and must stay in step with them.
                    if (_propertyIndices == null)
                    {
                        // Capacity 8 matches the eight keys added.
                        Dictionary<string, int> indices = new Dictionary<string, int>(8);
                        // These key bytes must equal the ones MetadataTree writes for the same
                        // field, or a written structure will not read back.
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							106
						}), 0);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							118
						}), 1);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							111,
							116
						}), 2);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							111,
							119
						}), 3);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							40,
							34,
							57,
							36,
							34,
							60,
							119,
							34,
							51,
							42,
							55
						}), 4);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							37,
							33,
							60,
							119,
							34,
							51,
							42,
							55
						}), 5);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							37,
							37,
							59,
							118,
							55
						}), 6);
                        indices.Add(ImGearEncoding.ASCII.Decode(new byte[]
						{
							121,
							44,
							36,
							42,
							48,
							35,
							63,
							63,
							119,
							34,
							51,
							42,
							55
						}), 7);
                        _propertyIndices = indices;
                    }
                    int num;
                    // Lookup uses the default string comparer, so keys must match exactly,
                    // including case.
                    if (_propertyIndices.TryGetValue(text, out num))
                    {
                        switch (num)
                        {
                        case 0:
                            _ciAdrCity = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 1:
                            _ciAdrCtry = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 2:
                            _ciAdrExtadr = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 3:
                            _ciAdrPcode = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 4:
                            _ciAdrRegion = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 5:
                            _ciEmailWork = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 6:
                            _ciTelWork = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        case 7:
                            _ciURLWork = ImGearXMPString.Parse(keyValuePair.Value);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Emits one pair per non-null field in declaration order, with each value written as text
        /// through ToString. The keys must match those in PopulateProperties.
        /// </summary>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();
            if (_ciAdrCity != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					106
				}), _ciAdrCity.Value.ToString()));
            }
            if (_ciAdrCtry != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					118
				}), _ciAdrCtry.Value.ToString()));
            }
            if (_ciAdrExtadr != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					111,
					116
				}), _ciAdrExtadr.Value.ToString()));
            }
            if (_ciAdrPcode != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					111,
					119
				}), _ciAdrPcode.Value.ToString()));
            }
            if (_ciAdrRegion != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					40,
					34,
					57,
					36,
					34,
					60,
					119,
					34,
					51,
					42,
					55
				}), _ciAdrRegion.Value.ToString()));
            }
            if (_ciEmailWork != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					33,
					60,
					119,
					34,
					51,
					42,
					55
				}), _ciEmailWork.Value.ToString()));
            }
            if (_ciTelWork != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					37,
					37,
					59,
					118,
					55
				}), _ciTelWork.Value.ToString()));
            }
            if (_ciURLWork != null)
            {
                list.Add(new ImGearXMPKeyValue(ImGearEncoding.ASCII.Decode(new byte[]
				{
					121,
					44,
					36,
					42,
					48,
					35,
					63,
					63,
					119,
					34,
					51,
					42,
					55
				}), _ciURLWork.Value.ToString()));
            }
            // An all-null structure yields null instead of an empty array, which matches how the
            // Set*Attribute helpers pass null for a null value.
            if (list.Count > 0)
            {
                return list.ToArray();
            }
            return null;
        }
    }
}
