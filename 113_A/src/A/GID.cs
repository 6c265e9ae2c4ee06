using System;
using System.Globalization;
using System.Windows;


namespace A
{
    /// <summary>
    /// Represents a Group shape element structure in memory. This serves as a wrapper over 
    /// DrawingML WordProcessingGroup.
    /// </summary>
    internal class GID : FSC
    {
        #region constructors


        private GID(JSD xmlGroup)
            : base(xmlGroup)
        {
        }

        #endregion

        #region internal properties

   
         /// <summary>
        /// Gets or sets the inner content of the wrapped element.
        /// </summary>
        public string YI
        {
            get
            {
                return GF<string>(WLD.B(29265));
            }
            set
            {
                HF<string>(WLD.B(29265), value);
            }
        }
        
         /// <summary>
        /// Gets or sets the transform value of the wrapped element. A new value is merged into 
        /// the existing one.
        /// </summary>
        public string ZI
        {
            get
            {
                return GF<string>(WLD.B(30465));
            }
            set
            {
                // The setter merges rather than replaces, so reading ZI after a set can return
                // more than the assigned string.
                HF<string>(WLD.B(30465), MergeTransform(ZI, value));
            }
        }
        
 
 
         /// <summary>
        /// Gets or sets the position of element relative to the page or the containing 
        /// node.
        /// </summary>
        public double AH
        {
            get
            {
                return GF<double>(WLD.B(14107));
            }
            set
            {
                HF<double>(WLD.B(14107), value);
            }
        }
        
  
        /// <summary>
        /// Gets or sets the position of element relative to the page or the containing 
        /// node.
        /// </summary>
        public double BH
        {
            get
            {
                return GF<double>(WLD.B(14118));
            }
            set
            {
                HF<double>(WLD.B(14118), value);
            }
        }

        /// <summary>
        /// Gets or sets the text associated with the group 
        /// </summary>
        public string AJ
        {
            get
            {
                return GF<string>(WLD.B(22614));
            }
            set
            {
                HF<string>(WLD.B(22614), value);
            }
        }


        /// <summary>
        /// Gets the value of this VML Shape as it should be wrapped inside a group element.
        /// </summary>
        protected override string ME
        {
            get
            {
                return WLD.B(29290);
            }
        }

        protected override string NE
        {
            get
            {
                return WLD.B(3255);
            }
        }

        protected override string OE
        {
            get
            {
                return WLD.B(799);
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Generates the <see cref="GID"/> object out of wpg
        /// </summary>
        /// <param name="A">Root of the XML document</param>
        /// <returns>
        /// An instance of <see cref="GID"/> constructed from the <paramref name="A"/>.
        /// </returns>
        public static GID AG(OIE A)
        {
            // New groups start with fixed inner content and a zero offset, so later BE or CE
            // offsets accumulate from the origin.
            GID result = new GID(A.CreateElement(string.Empty, WLD.B(29290), WLD.B(1738)) as JSD);
            result.YI = WLD.B(15584);
            result.VD = 0d;
            result.WD = 0d;
            return result;
        }

        /// <summary>
        /// This function is not applicable for groups
        /// </summary>
        public override void YD()
        {
            //overriding no call to base
        }

        /// <summary>
        /// This function is not applicable for groups
        /// </summary>
        public override void ZD()
        {
            //overriding no call to base
        }

        /// <summary>
        /// Updates the VML element bounds explicitly if the object moved by an offset without explicit 
        /// bounds parameter specification.
        /// </summary>
        /// <param name="A">x offset.</param>
        /// <param name="B">y offset.</param>
        public override void BE(double A, double B)
        {
            VD += A;
            WD += B;
            // Only nested groups get the offset passed down, because their own transforms must
            // move too; other children follow the parent transform.
            foreach (OPC item in NG)
            {
                if (item is GID)
                {
                    item.BE(A, B);
                }
            }
            //shift child coordinates
            double x, y, z;
            // Children are shifted through the group's transform offsets rather than by moving
            // each child, so the stored transform has to be parsed back before it can be adjusted.
            if (TryParseTransform(ZI, out x, out y, out z))
            {
                // The second parsed value is the x offset and the third is the y offset, so the
                // deltas go there and the first value passes through unchanged.
                y += A; //x
                z += B; //y
                // If the transform cannot be parsed, child coordinates are left as they were while
                // the group's own position has still moved.
                BJ(x, y, z);
            }
        }

        /// <summary>
        /// Updates the values inside the transform xml tag of the group.
        /// </summary>
        /// <param name="A">first transform value</param>
        /// <param name="B">x-coordinate</param>
        /// <param name="C">y-coordinate</param>
        public void BJ(double A, double B, double C)
        {
            ZI = string.Format(WLD.B(30498), 
                Convert.ToString(A, CultureInfo.InvariantCulture),
                Convert.ToString(B, CultureInfo.InvariantCulture),
                Convert.ToString(C, CultureInfo.InvariantCulture));
        }

        /// <inheritdoc/>
        public override void CE(double A, double B, double C, double D, double E, FlowDirection F, ExcelCore G)
        {
            // A root group takes the base placement logic, while a nested group only shifts its
            // position and transform offsets and ignores the size, direction and remaining
            // arguments.
            if (IsRoot)
            {
                base.CE(A, B, C, D, E, F, G);
            }
            else
            {
                VD += A;
                WD += B;
                //shift child coordinates
                double x, y, z;
                if (TryParseTransform(ZI, out x, out y, out z))
                {
                    y += A; //x
                    z += B; //y
                    BJ(x, y, z);
                }
            }
        }

        #endregion

        #region protected methods

        /// <inheritdoc/>
        protected override FSC TE(OIE A)
        {
            GID result = new GID(A.CreateElement(string.Empty, NE, WLD.B(1738)) as JSD);
            // Only an element created here is marked as root, and that flag sends CE through the
            // base placement path.
            result.IsRoot = true;
            return result;
        }

        /// <inheritdoc/>
        protected override FSC UE(OIE A)
        {
            return new GID(A.CreateElement(string.Empty,
                ME, WLD.B(1738)) as JSD);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Breaks down the inner-content of the transform string into 3 values.
        /// </summary>
        /// <param name="transform">The transform attribute value.</param>
        /// <param name="first">out parameter to store the first value</param>
        /// <param name="second">out parameter to store the second value</param>
        /// <param name="third">out parameter to store the third value</param>
        /// <returns>Returns true if function succeeded in its job of extracting the inner-values of the transform string</returns>
        private bool TryParseTransform(string transform, out double first, out double second, out double third)
        {
            //check transform
            bool result = false;
            first = double.NaN;            
            second = double.NaN;            
            third = double.NaN;            
            if (string.IsNullOrEmpty(transform))
            {
                return false;
            }
            // LastIndexOf picks the final occurrence of the key, so when a transform holds several
            // entries, the one appended most recently wins.
            int startindex = transform.ToLower().LastIndexOf(WLD.B(30537));
            if (startindex >= 0)
            {
                int endIndex = transform.ToLower().IndexOf(WLD.B(15578), startindex);
                if (endIndex > startindex)
                {
                    startindex = startindex + WLD.B(30537).Length;
                    string test = transform.Substring(startindex, endIndex - startindex);
                    // Splitting on single spaces keeps empty entries, so tokens separated by
                    // several spaces change the count and the parse fails.
                    string[] nums = test.Trim().Split(' ');
                    // One number is read as the first value with zero offsets, and three numbers
                    // are read in order. Any other count, such as two values or doubled spaces
                    // that leave empty entries, returns false.
                    if (nums.Length == 1)
                    {
                        result = double.TryParse(nums[0], NumberStyles.Number, CultureInfo.InvariantCulture, out first);
                        second = 0d;
                        third = 0d;
                    }
                    else if (nums.Length == 3)
                    {
                        result = double.TryParse(nums[0], NumberStyles.Number, CultureInfo.InvariantCulture, out first);
                        result = result && double.TryParse(nums[1], NumberStyles.Number, CultureInfo.InvariantCulture, out second);
                        result = result && double.TryParse(nums[2], NumberStyles.Number, CultureInfo.InvariantCulture, out third);
                    }
                }
            }
            
            return result;
        }

        private string MergeTransform(string current, string patch)
        {
            // With no current transform the patch becomes the whole value, so the first assignment
            // is never merged.
            if (string.IsNullOrEmpty(current)) return patch;
            //patch current
            string patchKey = patch.Substring(0, patch.IndexOf(WLD.B(15581)) + 1);
            if (patch.Contains(patchKey))
            {                
                int startIndex = current.ToLower().LastIndexOf(patchKey);
                int endIndex = startIndex >= 0 ? current.ToLower().IndexOf(WLD.B(15578), startIndex) : -1;
                if (startIndex >= 0 && endIndex > startIndex)
                {
                    // An existing entry with the same key is replaced in place, keeping what lies
                    // before it and after its closing marker, so repeated BJ calls do not pile up
                    // entries.
                    return current.Substring(0, startIndex) + patch + current.Substring(endIndex + 1);
                }                
            }                
            // When the key is absent or has no closing marker, the patch is appended after a
            // separator.
            return current + WLD.B(1303) + patch;
        }
        #endregion
    }
}
