/*
 * Exposes Asian-recognition options as C# booleans that are stored as integer settings on a native
 * engine handle. Each accessor first resolves a named setting to an identifier with
 * kRecSettingGetHandle, called with a zero instance pointer. It then reads or writes that
 * setting's integer through the handle stored at construction. A nonzero return code from either
 * step goes to RecUtils.CheckError. Four of the five properties store the negation of the public
 * value, so 0 in the engine means true, while UseFullCharacterSet stores the value directly.
 */
using System;

namespace ImageGear.Recognition
{
    /// <summary>
    /// Represents Asian OCR module settings.
    /// </summary>
    public sealed class ImGearRecAsianSettings : ImGearRecSettingsCollectionObjectBase
    {
        /// <summary>
        /// The handle is kept as given and read through Handle.Value on every access, so each get
        /// or set acts on whichever engine handle the owner passed in.
        /// </summary>
        internal ImGearRecAsianSettings(A.NativeHandle rafInterface)
            : base()
        {
            this.Handle = rafInterface;
        }

        #region Public methods and properties

        /// <summary>
        /// Gets and sets the behavior that Asian recognition module, asin,
        /// uses in determining the skew angle of the image.
        /// </summary>
        public bool IgnoreAsianTextForDeskew
        {
            get
            {
                // pBool receives the setting identifier from the name lookup and is passed
                // unchanged to the integer get or set that follows.
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;
                // result starts at 0, so if the lookup fails and CheckError returns, this getter
                // reports true.
                int result = 0;
                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_DESK_IGNORE", out pBool, out boolSize);
                // The read runs only when the name lookup succeeded; otherwise ret keeps the
                // lookup's error code for CheckError.
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingGetInt(Handle.Value, pBool, out result);
                }

                A.RecUtils.CheckError(ret);

                // Inverted mapping: a stored 0 gives true and any nonzero value gives false, so a
                // stored 1 reads as false.
                return (!Convert.ToBoolean(result));
            }

            set
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;
                
                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_DESK_IGNORE", out pBool, out boolSize);
                if (ret == 0)
                {
                    // Writes the negation: setting true stores 0 and setting false stores 1, which
                    // the getter above maps back to the same boolean.
                    ret = A.NativeMethods.kRecSettingSetInt(Handle.Value, pBool, Convert.ToInt32(!value));
                }

                A.RecUtils.CheckError(ret);
            }
        }

        /// <summary>
        /// Gets and sets whether or not Asian recognition module, asin, will use Asian
        /// alphabets in attempting to provide the proper rotation for the image.
        /// </summary>
        public bool IgnoreAsianTextForRotation
        {
            // Follows the same inverted lookup-then-read pattern as IgnoreAsianTextForDeskew,
            // under the rotation setting name.
            get
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;
                int result = 0;
                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_ROT_IGNORE", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingGetInt(Handle.Value, pBool, out result);
                }

                A.RecUtils.CheckError(ret);

                return (!Convert.ToBoolean(result));
            }

            set
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;

                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_ROT_IGNORE", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingSetInt(Handle.Value, pBool, Convert.ToInt32(!value));
                }

                A.RecUtils.CheckError(ret);
            }
        }

        /// <summary>
        /// Indicates whether the result can contain full-width Latin characters i.e. the characters
        /// of Latin alphabet that have the same width as Japanese symbols.
        /// </summary>
        public bool AllowFullWidthLatinCharacters
        {
            // Also inverted: the engine holds 0 when full-width Latin characters are allowed, and
            // 1 when they are not.
            get
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;
                int result = 0;
                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_ALLOW_LATIN_FULL_WIDTH", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingGetInt(Handle.Value, pBool, out result);
                }

                A.RecUtils.CheckError(ret);

                return (!Convert.ToBoolean( result ) );
            }

            set
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;

                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_ALLOW_LATIN_FULL_WIDTH", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingSetInt(Handle.Value, pBool, Convert.ToInt32(!value));
                }

                A.RecUtils.CheckError(ret);
            }
        }

        /// <summary>
        /// Indicates whether the result can contain vertical punctuation marks.
        /// </summary>
        public bool AllowVerticalPunctuation
        {
            // Inverted like the properties above, so true is stored as 0.
            get
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;
                int result = 0;
                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_ALLOW_VERTICAL_PUNCTUATION", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingGetInt(Handle.Value, pBool, out result);
                }

                A.RecUtils.CheckError(ret);

                return (!Convert.ToBoolean(result));
            }

            set
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;

                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_ALLOW_VERTICAL_PUNCTUATION", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingSetInt(Handle.Value, pBool, Convert.ToInt32(!value));
                }

                A.RecUtils.CheckError(ret);
            }
        }

        /// <summary>
        /// Indicates whether the Asian recognition module should process
        /// the full Japanese character set, including the
        /// semi-Kanji character set.
        /// </summary>
        public bool UseFullCharacterSet
        {
            // Unlike the other four properties, this one maps directly, so any nonzero stored
            // value reads as true.
            get
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;
                int result = 0;
                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_USE_FULLCHARSET", out pBool, out boolSize);
                if (ret == 0)
                {
                    ret = A.NativeMethods.kRecSettingGetInt(Handle.Value, pBool, out result);
                }

                A.RecUtils.CheckError(ret);

                return ( Convert.ToBoolean(result));
            }

            set
            {
                IntPtr pBool = IntPtr.Zero;
                int boolSize = 0;

                int ret = A.NativeMethods.kRecSettingGetHandle(IntPtr.Zero, "REC_MOD_ASN_USE_FULLCHARSET", out pBool, out boolSize);
                if (ret == 0)
                {
                    // Convert.ToInt32 turns true into 1 and false into 0, so the getter's
                    // Convert.ToBoolean returns the value that was set.
                    ret = A.NativeMethods.kRecSettingSetInt(Handle.Value, pBool, Convert.ToInt32( value ) );
                }

                // Receives the lookup's code if the name lookup failed and the write was skipped,
                // or otherwise the write's code.
                A.RecUtils.CheckError(ret);
            }
        }
        #endregion
    }
}
