/*
 * Holds the structured EXIF values carried inside XMP: four structures (an OECF/SFR table, flash
 * details, a CFA pattern and device settings) and a GPS coordinate value. Each structure keeps its
 * fields as references, where null means "not present". SetKeyValues fills the fields from
 * key/value pairs, and GetKeyValues turns the fields that are set back into pairs. Both methods
 * use the same key strings, so a structure read in and written back keeps its keys. The GPS
 * coordinate derives from ImGearXMPValue instead, and is built from degree, minute and second
 * integers plus a direction enum.
 */
using System;
using System.Collections.Generic;
using ImageGear.Formats.EXIF;


namespace ImageGear.Formats.XMP.EXIF
{   
    //######################################################################
    // ImGearXMPOECFSFR
    //
    public class ImGearXMPOECFSFR : ImGearXMPStructure
    {
        /// <summary>
        /// Namespace URI and prefix for this structure; ImGearXMPFlash, ImGearXMPCFAPattern and
        /// ImGearXMPDeviceSettings repeat the same pair.
        /// </summary>
        internal const string Schema = "http://ns.adobe.com/exif/1.0/";
        internal const string Prefix = "exif";

        //----------------------------------------------------------------------
        // Custom ctor
        //
        public ImGearXMPOECFSFR()
            : base()
        { }

        //----------------------------------------------------------------------
        // Read from XML node
        //
        internal ImGearXMPOECFSFR(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        //----------------------------------------------------------------------
        // Columns
        //
        private ImGearXMPInteger m_columns;
        /// <summary>
        /// The setter does no validation and accepts null, which makes GetKeyValues leave out the
        /// "Columns" pair; the same applies to Rows, Names and Values.
        /// </summary>
        public ImGearXMPInteger Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                m_columns = value;
            }
        }
        //----------------------------------------------------------------------
        // Rows
        // 
        private ImGearXMPInteger m_rows;
        public ImGearXMPInteger Rows
        {
            get
            {
                return m_rows;
            }
            set
            {
                m_rows = value;
            }
        }

        //----------------------------------------------------------------------
        // Names
        // 
        private ImGearXMPSeq<ImGearXMPString> m_names;
        public ImGearXMPSeq<ImGearXMPString> Names
        {
            get
            {
                return m_names;
            }
            set
            {
                m_names = value;
            }
        }

        //----------------------------------------------------------------------
        // Values
        // 
        private ImGearXMPSeq<ImGearXMPRational> m_values;
        public ImGearXMPSeq<ImGearXMPRational> Values
        {
            get
            {
                return m_values;
            }
            set
            {
                m_values = value;
            }
        }

        internal override void ParseElement(string schema)
        {
        }


        //----------------------------------------------------------------------
        // Load
        //
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            // pairs must be a non-null array, since its Length is read directly. Keys are matched
            // by exact string and unknown keys are ignored. If a key appears twice, the later pair
            // wins. Fields whose keys are absent keep whatever value they already had, so this
            // merges into the structure rather than resetting it.
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "Columns":
                        m_columns = ImGearXMPInteger.Parse(pairs[i].Value);
                        break;
                    case "Rows":
                        m_rows = ImGearXMPInteger.Parse(pairs[i].Value);
                        break;
                    case "Names":
                        // Names is a sequence of strings and Values a sequence of rationals; both
                        // are rebuilt from the pair's single value string by ConvertProperty.
                        m_names = ImGearXMPSeq<ImGearXMPString>.ConvertProperty(pairs[i].Value);
                        break;
                    case "Values":
                        m_values = ImGearXMPSeq<ImGearXMPRational>.ConvertProperty(pairs[i].Value);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Convert to TagValuePair[]
        //
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Pairs are emitted in a fixed order (Columns, Rows, Names, Values), whatever order
            // they had when loaded.
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            // Integer fields are written through their Value, while the sequences below are
            // written with their own ToString, which is the counterpart of ConvertProperty on
            // load.
            if (m_columns != null)
                list.Add(new ImGearXMPKeyValue("Columns", m_columns.Value.ToString()));
            if (m_rows != null)
                list.Add(new ImGearXMPKeyValue("Rows", m_rows.Value.ToString()));
            if (m_names != null)
                list.Add(new ImGearXMPKeyValue("Names", m_names.ToString()));
            if (m_values != null)
                list.Add(new ImGearXMPKeyValue("Values", m_values.ToString()));

            // An empty result becomes null rather than a zero-length array, so callers must check
            // for null. For example, with only Rows set, the result is a one-element array
            // [("Rows", ...)]; with nothing set, it is null.
            if (list.Count > 0)
                return list.ToArray();
            return null;
        }
    }

    //######################################################################
    // ImGearXMPFlash
    //
    public class ImGearXMPFlash : ImGearXMPStructure
    {
        internal const string Schema = "http://ns.adobe.com/exif/1.0/";
        internal const string Prefix = "exif";

        //----------------------------------------------------------------------
        // Custom ctor
        //
        public ImGearXMPFlash()
            : base()
        { }

        //----------------------------------------------------------------------
        // Read from XML node
        //
        internal ImGearXMPFlash(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        //----------------------------------------------------------------------
        // Simple properties
        //
        //----------------------------------------------------------------------
        // Fired
        //
        private ImGearXMPBoolean m_fired;
        public ImGearXMPBoolean Fired
        {
            get
            {
                return m_fired;
            }
            set
            {
                m_fired = value;
            }
        }
        //----------------------------------------------------------------------
        // Return
        //
        private ImGearXMPEnum<ImGearEXIFFlashReturn> m_return;
        /// <summary>
        /// Return and Mode wrap the ImGearEXIFFlashReturn and ImGearEXIFFlashMode enums, while
        /// Fired, Function and RedEyeMode are booleans.
        /// </summary>
        public ImGearXMPEnum<ImGearEXIFFlashReturn> Return
        {
            get
            {
                return m_return;
            }
            set
            {
                m_return = value;
            }
        }

        //----------------------------------------------------------------------
        // Mode
        //
        private ImGearXMPEnum<ImGearEXIFFlashMode> m_mode;
        public ImGearXMPEnum<ImGearEXIFFlashMode> Mode
        {
            get
            {
                return m_mode;
            }
            set
            {
                m_mode = value;
            }
        }
        //----------------------------------------------------------------------
        // Function
        //  
        private ImGearXMPBoolean m_function;
        public ImGearXMPBoolean Function
        {
            get
            {
                return m_function;
            }
            set
            {
                m_function = value;
            }
        }

        //----------------------------------------------------------------------
        // Red Eye Mode
        //  
        private ImGearXMPBoolean m_redEyeMode;
        public ImGearXMPBoolean RedEyeMode
        {
            get
            {
                return m_redEyeMode;
            }
            set
            {
                m_redEyeMode = value;
            }
        }

        internal override void ParseElement(string schema)
        {
        }


        //----------------------------------------------------------------------
        // Load
        //
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            // This follows the same rules as the other structures. For example, pairs with only
            // the keys "Fired" and "RedEyeMode" set just those two fields and leave Return, Mode
            // and Function unchanged. Null pairs are not accepted.
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "Fired":
                        m_fired = ImGearXMPBoolean.Parse(pairs[i].Value);
                        break;
                    case "Return":
                        // Enum fields are parsed by the generic ImGearXMPEnum<T>.Parse for the
                        // matching EXIF flash enum type.
                        m_return = ImGearXMPEnum<ImGearEXIFFlashReturn>.Parse(pairs[i].Value);
                        break;
                    case "Mode":
                        m_mode = ImGearXMPEnum<ImGearEXIFFlashMode>.Parse(pairs[i].Value);
                        break;
                    case "Function":
                        m_function = ImGearXMPBoolean.Parse(pairs[i].Value);
                        break;
                    case "RedEyeMode":
                        m_redEyeMode = ImGearXMPBoolean.Parse(pairs[i].Value);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Convert to TagValuePair[]
        //
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Output order is Fired, Return, Mode, Function, RedEyeMode, and only fields that are
            // not null are included. Each value is written as its Value's ToString.
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (m_fired != null)
                list.Add(new ImGearXMPKeyValue("Fired", m_fired.Value.ToString()));
            if (m_return != null)
                list.Add(new ImGearXMPKeyValue("Return", m_return.Value.ToString()));
            if (m_mode != null)
                list.Add(new ImGearXMPKeyValue("Mode", m_mode.Value.ToString()));
            if (m_function != null)
                list.Add(new ImGearXMPKeyValue("Function", m_function.Value.ToString()));
            if (m_redEyeMode != null)
                list.Add(new ImGearXMPKeyValue("RedEyeMode", m_redEyeMode.Value.ToString()));

            // If no field is set, the result is null instead of an empty array.
            if (list.Count > 0)
                return list.ToArray();
            return null;
        }
    }

    //######################################################################
    // ImGearXMPCFAPattern
    //
    public class ImGearXMPCFAPattern : ImGearXMPStructure
    {
        internal const string Schema = "http://ns.adobe.com/exif/1.0/";
        internal const string Prefix = "exif";

        //----------------------------------------------------------------------
        // Custom ctor
        //
        public ImGearXMPCFAPattern()
            : base()
        { }

        //----------------------------------------------------------------------
        // Read from XML node
        //
        internal ImGearXMPCFAPattern(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        //----------------------------------------------------------------------
        // Columns
        //
        private ImGearXMPInteger m_columns;
        public ImGearXMPInteger Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                m_columns = value;
            }
        }
        //----------------------------------------------------------------------
        // Rows
        // 
        private ImGearXMPInteger m_rows;
        public ImGearXMPInteger Rows
        {
            get
            {
                return m_rows;
            }
            set
            {
                m_rows = value;
            }
        }
        //----------------------------------------------------------------------
        // Values
        // 
        private ImGearXMPSeq<ImGearXMPInteger> m_values;
        /// <summary>
        /// The pattern cells are a sequence of integers. Columns and Rows are kept separately and
        /// are not checked against the sequence length.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPInteger> Values
        {
            get
            {
                return m_values;
            }
            set
            {
                m_values = value;
            }
        }

        internal override void ParseElement(string schema)
        {
        }

        //----------------------------------------------------------------------
        // Load
        //
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            // Recognises the keys "Columns", "Rows" and "Values"; any other key is skipped and a
            // repeated key overwrites the earlier one.
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "Columns":
                        m_columns = ImGearXMPInteger.Parse(pairs[i].Value);
                        break;
                    case "Rows":
                        m_rows = ImGearXMPInteger.Parse(pairs[i].Value);
                        break;
                    case "Values":
                        m_values = ImGearXMPSeq<ImGearXMPInteger>.ConvertProperty(pairs[i].Value);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Convert to TagValuePair[]
        //
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Output order is Columns, Rows, Values; unset fields are left out.
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (m_columns != null)
                list.Add(new ImGearXMPKeyValue("Columns", m_columns.Value.ToString()));
            if (m_rows != null)
                list.Add(new ImGearXMPKeyValue("Rows", m_rows.ToString()));
            if (m_values != null)
                list.Add(new ImGearXMPKeyValue("Values", m_values.ToString()));

            // If no field is set, the result is null instead of an empty array.
            if (list.Count > 0)
                return list.ToArray();
            return null;
        }
    }

    //######################################################################
    // ImGearXMPDeviceSettings
    //
    public class ImGearXMPDeviceSettings : ImGearXMPStructure
    {
        internal const string Schema = "http://ns.adobe.com/exif/1.0/";
        internal const string Prefix = "exif";

        //----------------------------------------------------------------------
        // Custom ctor
        //
        public ImGearXMPDeviceSettings()
            : base()
        { }

        //----------------------------------------------------------------------
        // Read from XML node
        //
        internal ImGearXMPDeviceSettings(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        //----------------------------------------------------------------------
        // Columns
        //
        private ImGearXMPInteger m_columns;
        public ImGearXMPInteger Columns
        {
            get
            {
                return m_columns;
            }
            set
            {
                m_columns = value;
            }
        }
        //----------------------------------------------------------------------
        // Rows
        // 
        private ImGearXMPInteger m_rows;
        public ImGearXMPInteger Rows
        {
            get
            {
                return m_rows;
            }
            set
            {
                m_rows = value;
            }
        }

        //----------------------------------------------------------------------
        // Settings
        // 
        private ImGearXMPSeq<ImGearXMPString> m_settings;
        /// <summary>
        /// Settings is a sequence of strings, converted to and from a single value string just like
        /// the sequences in the other structures.
        /// </summary>
        public ImGearXMPSeq<ImGearXMPString> Settings
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }

        internal override void ParseElement(string schema)
        {
        }

        //----------------------------------------------------------------------
        // Load
        //
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            // Recognises the keys "Columns", "Rows" and "Settings"; other keys are ignored and
            // fields not named keep their current values.
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "Columns":
                        m_columns = ImGearXMPInteger.Parse(pairs[i].Value);
                        break;
                    case "Rows":
                        m_rows = ImGearXMPInteger.Parse(pairs[i].Value);
                        break;
                    case "Settings":
                        m_settings = ImGearXMPSeq<ImGearXMPString>.ConvertProperty(pairs[i].Value);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Convert to TagValuePair[]
        //
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            // Output order is Columns, Rows, Settings, and only fields that are not null are
            // included.
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (m_columns != null)
                list.Add(new ImGearXMPKeyValue("Columns", m_columns.Value.ToString()));
            if (m_rows != null)
                list.Add(new ImGearXMPKeyValue("Rows", m_rows.Value.ToString()));
            if (m_settings != null)
                list.Add(new ImGearXMPKeyValue("Settings", m_settings.ToString()));

            // If no field is set, the result is null instead of an empty array.
            if (list.Count > 0)
                return list.ToArray();
            return null;
        }
    }

    //######################################################################
    // ImGearXMPGPSCoordinate
    //
    public class ImGearXMPGPSCoordinate : ImGearXMPValue
    {
        //----------------------------------------------------------------------
        // Custom ctor
        //
        public ImGearXMPGPSCoordinate()
            : base()
        { }

        //----------------------------------------------------------------------
        // User ctor
        //
        public ImGearXMPGPSCoordinate(int degree, int minute, int second, 
            ImGearXMPGPSDirection direction)
        {
            // Each argument is wrapped in its own new XMP object. For example, (40, 26, 46, d)
            // gives Degree 40, Minute 26 and Second 46, with Direction wrapping d.
            this.m_degree = new ImGearXMPInteger(degree);
            this.m_minute = new ImGearXMPInteger(minute);
            this.m_second = new ImGearXMPInteger(second);
            // A coordinate built this way has no fractional minute; MinuteFraction can only be
            // given afterwards through its property.
            this.m_minuteFraction = null;
            this.m_direction = new ImGearXMPEnum<ImGearXMPGPSDirection>(direction);
        }
        //----------------------------------------------------------------------
        // Degree
        //
        private ImGearXMPInteger m_degree;
        /// <summary>
        /// The parameterless constructor leaves this and every other field of the coordinate null.
        /// </summary>
        public ImGearXMPInteger Degree
        {
            get
            {
                return m_degree;
            }
            set
            {
                m_degree = value;
            }
        }
        //----------------------------------------------------------------------
        // Minute
        // 
        private ImGearXMPInteger m_minute;
        public ImGearXMPInteger Minute
        {
            get
            {
                return m_minute;
            }
            set
            {
                m_minute = value;
            }
        }

        //----------------------------------------------------------------------
        // Second
        // 
        private ImGearXMPInteger m_second;
        public ImGearXMPInteger Second
        {
            get
            {
                return m_second;
            }
            set
            {
                m_second = value;
            }
        }
        //----------------------------------------------------------------------
        // Minute fraction
        // 
        private ImGearXMPInteger m_minuteFraction;
        public ImGearXMPInteger MinuteFraction
        {
            get
            {
                return m_minuteFraction;
            }
            set
            {
                m_minuteFraction = value;
            }
        }

        //----------------------------------------------------------------------
        // Direction
        // 
        private ImGearXMPEnum<ImGearXMPGPSDirection> m_direction;
        public ImGearXMPEnum<ImGearXMPGPSDirection> Direction
        {
            get
            {
                return m_direction;
            }
            set
            {
                m_direction = value;
            }
        }

        internal override void ParseElement(string schema)
        { }
    }
}
