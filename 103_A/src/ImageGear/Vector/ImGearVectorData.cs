/*
 * Wraps a native vector document handle stored in field A: each instance member passes A to a UUD
 * call and either returns the value written back through a ref argument or wraps a returned native
 * pointer in a managed object. A stays IntPtr.Zero after construction until Init fills it, and
 * Dispose or the finalizer hands it to UUD.F and zeroes it. Booleans cross as -1 or 0, rectangles
 * are rebuilt as native box structures, and static J copies a page's pixels into a native buffer
 * row by row.
 */
using System;
using System.Drawing;
using System.Security.Permissions;
using ImageGear.Core;

namespace ImageGear.Vector
{
    /// <summary>
    /// Holds the native vector document data and exposes its views, layers,
    /// fonts, line types, fill types and selection settings.
    /// </summary>
    [PermissionSet(SecurityAction.Assert, Name = "FullTrust")]
    public class ImGearVectorData : IDisposable
    {
        /// <summary>
        /// Native document handle passed first to every instance member's UUD call; it is zero
        /// before Init and after Dispose.
        /// </summary>
        internal IntPtr A = IntPtr.Zero;

        public ImGearVectorData()
        {
            global::A.UUD.C.D("");
        }

        /// <summary>
        /// The finalizer hands A to UUD.F just as Dispose does; Dispose suppresses finalization so
        /// this does not happen a second time.
        /// </summary>
        ~ImGearVectorData()
        {
            Dispose(true);
        }

        /// <summary>
        /// With deleteData false nothing happens. With true, A is handed to UUD.F and zeroed, so a
        /// later call passes IntPtr.Zero instead of the old handle.
        /// </summary>
        protected void Dispose(bool deleteData)
        {
            if (deleteData)
            {
                global::A.UUD.F(this.A);
                this.A = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// An existing handle is first handed to UUD.F and A is reset to zero; UUD.D then writes
        /// the new handle back through its ref argument.
        /// </summary>
        public void Init()
        {
            if (this.A != IntPtr.Zero)
            {
                global::A.UUD.F(this.A);
            }
            this.A = IntPtr.Zero;
            global::A.UUD.D(ref this.A);
        }

        public ImGearVectGraphics GraphicsType
        {
            get
            {
                ImGearVectGraphics graphics = ImGearVectGraphics.AUTO;
                global::A.UUD.AO(this.A, ref graphics);
                return graphics;
            }
            set
            {
                global::A.UUD.BO(this.A, value);
            }
        }

        /// <summary>
        /// Unlike the view, layer, font, linetype and filltype getters, the entity members pass the
        /// native pointer straight to HEE.A without checking for IntPtr.Zero.
        /// </summary>
        public ImGearVectorEntity GetContent()
        {
            IntPtr content = IntPtr.Zero;
            global::A.UUD.DO(this.A, ref content);
            return global::A.HEE.A(content);
        }

        /// <summary>
        /// The entity is always created with an empty name.
        /// </summary>
        public ImGearVectorEntity CreateEntity(ImGearVectEntities entityType)
        {
            IntPtr entity = IntPtr.Zero;
            string entityName = "";
            global::A.UUD.FN(this.A, entityType, entityName, ref entity);
            return global::A.HEE.A(entity);
        }

        public int FindEntityIndex(string entityId, int startIndex)
        {
            int index = 0;
            global::A.UUD.GN(this.A, entityId, startIndex, ref index);
            return index;
        }

        public ImGearVectorEntity GetEntity(int index)
        {
            IntPtr entity = IntPtr.Zero;
            global::A.UUD.HN(this.A, index, ref entity);
            return global::A.HEE.A(entity);
        }

        public int LinetypeCount
        {
            get
            {
                int count = 0;
                global::A.UUD.JN(this.A, ref count);
                return count;
            }
        }

        public int FilltypeCount
        {
            get
            {
                int count = 0;
                global::A.UUD.KN(this.A, ref count);
                return count;
            }
        }

        public int GetLinetypeIndex(int pattern, float patternLength)
        {
            int index = 0;
            global::A.UUD.LN(this.A, pattern, patternLength, ref index);
            return index;
        }

        public ImGearVectorLinetype GetLinetype(int index)
        {
            IntPtr linetype = IntPtr.Zero;
            global::A.UUD.MN(this.A, index, ref linetype);
            if (linetype == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorLinetype(linetype);
        }

        /// <summary>
        /// The third native argument is fixed at 0.
        /// </summary>
        public int GetFilltypeIndex(ImGearVectFillPattern pattern)
        {
            int index = 0;
            global::A.UUD.NN(this.A, pattern, 0, ref index);
            return index;
        }

        public ImGearVectorFilltype GetFilltype(int index)
        {
            IntPtr filltype = IntPtr.Zero;
            global::A.UUD.ON(this.A, index, ref filltype);
            if (filltype == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorFilltype(filltype);
        }

        public int GetHatchFilltypeIndex(string hatchName)
        {
            int index = 0;
            global::A.UUD.PN(this.A, hatchName, ref index);
            return index;
        }

        public int GetGradientFilltypeIndex(string gradientName)
        {
            int index = 0;
            global::A.UUD.QN(this.A, gradientName, ref index);
            return index;
        }

        /// <summary>
        /// The native call takes gradientType before gradientName, the reverse of this method's
        /// parameters.
        /// </summary>
        public int CreateGradientFilltype(string gradientName, ImGearVectGradientType gradientType)
        {
            int index = 0;
            global::A.UUD.RN(this.A, gradientType, gradientName, ref index);
            return index;
        }

        public int ViewCount
        {
            get
            {
                int count = 0;
                global::A.UUD.YM(this.A, ref count);
                return count;
            }
        }

        public int ActiveViewIndex
        {
            get
            {
                int index = 0;
                global::A.UUD.GR(this.A, ref index);
                return index;
            }
            set
            {
                global::A.UUD.EN(this.A, value);
            }
        }

        /// <summary>
        /// A zero native pointer gives null instead of a wrapper; the linetype, filltype, layer and
        /// font getters make the same check.
        /// </summary>
        public ImGearVectorView GetView(int index)
        {
            IntPtr view = IntPtr.Zero;
            global::A.UUD.BN(this.A, index, ref view);
            if (view == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorView(view);
        }

        /// <summary>
        /// graphics starts as OPENGL and is returned as the native call leaves it; context is
        /// passed through unchanged.
        /// </summary>
        public ImGearVectGraphics GetActualGraphics(IntPtr context)
        {
            ImGearVectGraphics graphics = ImGearVectGraphics.OPENGL;
            global::A.UUD.CO(this.A, context, ref graphics);
            return graphics;
        }

        /// <summary>
        /// The native flag is an int: reading treats any nonzero value as true, and writing sends
        /// -1 for true and 0 for false, as the other bool arguments in this class do.
        /// </summary>
        public bool Transparency
        {
            get
            {
                int transparency = 0;
                global::A.UUD.LO(this.A, ref transparency);
                return transparency != 0;
            }
            set
            {
                global::A.UUD.MO(this.A, value ? -1 : 0);
            }
        }

        public ImGearVectorView CreateView()
        {
            IntPtr view = IntPtr.Zero;
            global::A.UUD.ZM(this.A, ref view);
            if (view == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorView(view);
        }

        /// <summary>
        /// No range check happens here; index goes straight to the native call.
        /// </summary>
        public void DeleteView(int index)
        {
            global::A.UUD.AN(this.A, index);
        }

        /// <summary>
        /// Two calls in order: UUD.EO gets the point, then UUD.FO writes back the selection
        /// pointer. A zero pointer gives null.
        /// </summary>
        public ImGearVectorEntityCont GetSelection(int pointX, int pointY)
        {
            IntPtr selection = IntPtr.Zero;
            global::A.UUD.EO(this.A, pointX, pointY);
            global::A.UUD.FO(this.A, ref selection);
            if (selection == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorEntityCont(selection);
        }

        public ImGearVectorColor GetSelectionColor()
        {
            ImGearVectorColor color = default(ImGearVectorColor);
            global::A.UUD.GO(this.A, ref color);
            return color;
        }

        public void SetSelectionColor(ImGearVectorColor value)
        {
            global::A.UUD.HO(this.A, value);
        }

        public float SelectionThickness
        {
            get
            {
                float thickness = 0f;
                global::A.UUD.IO(this.A, ref thickness);
                return thickness;
            }
            set
            {
                global::A.UUD.JO(this.A, value);
            }
        }

        public int LayerCount
        {
            get
            {
                int count = 0;
                global::A.UUD.VN(this.A, ref count);
                return count;
            }
        }

        public ImGearVectorLayer GetLayer(int index)
        {
            IntPtr layer = IntPtr.Zero;
            global::A.UUD.TN(this.A, index, ref layer);
            if (layer == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorLayer(layer);
        }

        public ImGearVectorLayer FindLayer(string layerName)
        {
            IntPtr layer = IntPtr.Zero;
            global::A.UUD.UN(this.A, layerName, ref layer);
            if (layer == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorLayer(layer);
        }

        public ImGearVectorLayer CreateLayer(string layerName)
        {
            IntPtr layer = IntPtr.Zero;
            global::A.UUD.SN(this.A, layerName, ref layer);
            if (layer == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorLayer(layer);
        }

        public int FontCount
        {
            get
            {
                int count = 0;
                global::A.UUD.ZN(this.A, ref count);
                return count;
            }
        }

        /// <summary>
        /// The fourth native argument is fixed at 0 and isVector is sent as -1 or 0; FindFont sends
        /// the same arguments to UUD.XN.
        /// </summary>
        public ImGearVectorFont CreateFont(string typeface, int weight, bool isVector)
        {
            IntPtr font = IntPtr.Zero;
            global::A.UUD.WN(this.A, typeface, weight, 0, isVector ? -1 : 0, ref font);
            if (font == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorFont(font);
        }

        public ImGearVectorFont FindFont(string typeface, int weight, bool isVector)
        {
            IntPtr font = IntPtr.Zero;
            global::A.UUD.XN(this.A, typeface, weight, 0, isVector ? -1 : 0, ref font);
            if (font == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorFont(font);
        }

        /// <summary>
        /// Linear search that reads the font count, then each font pointer by index, comparing raw
        /// pointers with font.A. It returns the first match or -1. Example: pointers p0, p1, p2
        /// with font.A equal to p2 give 2. A null font throws NullReferenceException once the count
        /// is at least one.
        /// </summary>
        public int GetFontIndex(ImGearVectorFont font)
        {
            int count = 0;
            IntPtr current = IntPtr.Zero;
            global::A.UUD.ZN(this.A, ref count);
            for (int index = 0; index < count; index++)
            {
                global::A.UUD.YN(this.A, index, ref current);
                if (current == font.A)
                {
                    return index;
                }
            }
            return -1;
        }

        public ImGearVectorFont GetFont(int index)
        {
            IntPtr font = IntPtr.Zero;
            global::A.UUD.YN(this.A, index, ref font);
            if (font == IntPtr.Zero)
            {
                return null;
            }
            return new ImGearVectorFont(font);
        }

        /// <summary>
        /// Units and factor are read and written as a pair. The setter first reads the current pair
        /// and writes the new units with the old factor; UnitsFactor does the reverse and keeps the
        /// current units.
        /// </summary>
        public ImGearVectMeasurementUnits Units
        {
            get
            {
                ImGearVectMeasurementUnits units = ImGearVectMeasurementUnits.UNKNOWN;
                double factor = 0d;
                global::A.UUD.HR(this.A, ref units, ref factor);
                return units;
            }
            set
            {
                ImGearVectMeasurementUnits units = ImGearVectMeasurementUnits.UNKNOWN;
                double factor = 0d;
                global::A.UUD.HR(this.A, ref units, ref factor);
                global::A.UUD.IR(this.A, value, factor);
            }
        }

        public double UnitsFactor
        {
            get
            {
                ImGearVectMeasurementUnits units = ImGearVectMeasurementUnits.UNKNOWN;
                double factor = 0d;
                global::A.UUD.HR(this.A, ref units, ref factor);
                return factor;
            }
            set
            {
                ImGearVectMeasurementUnits units = ImGearVectMeasurementUnits.UNKNOWN;
                double factor = 0d;
                global::A.UUD.HR(this.A, ref units, ref factor);
                global::A.UUD.IR(this.A, units, value);
            }
        }

        /// <summary>
        /// Converts the rectangle to inclusive corners: A and B get Left and Top, C and D get the
        /// last column and row. Example: Left 10, Top 20, Width 5, Height 3 gives 10, 20, 14, 22.
        /// bounds is passed by ref but not changed here.
        /// </summary>
        internal void B(int first, int second, ref Rectangle bounds)
        {
            global::A.UUD.TUD box = default(global::A.UUD.TUD);
            box.A = new IntPtr(bounds.Left);
            box.B = new IntPtr(bounds.Top);
            box.C = new IntPtr(bounds.Left + bounds.Width - 1);
            box.D = new IntPtr(bounds.Top + bounds.Height - 1);
            global::A.UUD.TO(this.A, first, second, ref box);
        }

        /// <summary>
        /// The last three native arguments are fixed at 0, 0 and 1.
        /// </summary>
        internal void C(int first, int second, int third, int fourth)
        {
            global::A.UUD.UO(this.A, first, second, third, fourth, 0, 0, 1);
        }

        /// <summary>
        /// flag is sent as -1 or 0, and the native call writes both results back through resultX
        /// and resultY.
        /// </summary>
        internal void D(double value, bool flag, ref double resultX, ref double resultY)
        {
            global::A.UUD.SO(this.A, value, flag ? -1 : 0, ref resultX, ref resultY);
        }

        internal IntPtr E()
        {
            IntPtr result = IntPtr.Zero;
            global::A.UUD.E(this.A, ref result);
            return result;
        }

        internal IntPtr F()
        {
            return global::A.UUD.QO(this.A);
        }

        internal void G(ref global::A.GEE value)
        {
            global::A.UUD.PO(this.A, ref value);
        }

        /// <summary>
        /// Unlike B, these boxes carry Left, Top, Width and Height rather than inclusive corners;
        /// Left 10 with Width 5 stores 10 and 5. flag is sent before the three color bytes, unlike
        /// the parameter order.
        /// </summary>
        internal void H(IntPtr first, IntPtr second, int mode, Rectangle sourceRect, Rectangle targetRect, int option, byte red, byte green, byte blue, bool flag)
        {
            global::A.UUD.SUD sourceBox = default(global::A.UUD.SUD);
            sourceBox.A = new IntPtr(sourceRect.Left);
            sourceBox.B = new IntPtr(sourceRect.Top);
            sourceBox.C = new IntPtr(sourceRect.Width);
            sourceBox.D = new IntPtr(sourceRect.Height);

            global::A.UUD.SUD targetBox = default(global::A.UUD.SUD);
            targetBox.A = new IntPtr(targetRect.Left);
            targetBox.B = new IntPtr(targetRect.Top);
            targetBox.C = new IntPtr(targetRect.Width);
            targetBox.D = new IntPtr(targetRect.Height);

            global::A.UUD.NO(this.A, first, second, mode, ref sourceBox, ref targetBox, option, flag ? -1 : 0, red, green, blue);
        }

        /// <summary>
        /// Same box layout and argument order as H, but the source is a managed byte array with its
        /// width and height instead of two native pointers.
        /// </summary>
        internal void I(byte[] data, int width, int height, Rectangle sourceRect, Rectangle targetRect, int option, byte red, byte green, byte blue, bool flag)
        {
            global::A.UUD.SUD sourceBox = default(global::A.UUD.SUD);
            sourceBox.A = new IntPtr(sourceRect.Left);
            sourceBox.B = new IntPtr(sourceRect.Top);
            sourceBox.C = new IntPtr(sourceRect.Width);
            sourceBox.D = new IntPtr(sourceRect.Height);

            global::A.UUD.SUD targetBox = default(global::A.UUD.SUD);
            targetBox.A = new IntPtr(targetRect.Left);
            targetBox.B = new IntPtr(targetRect.Top);
            targetBox.C = new IntPtr(targetRect.Width);
            targetBox.D = new IntPtr(targetRect.Height);

            global::A.UUD.OO(this.A, data, width, height, ref sourceBox, ref targetBox, option, flag ? -1 : 0, red, green, blue);
        }

        /// <summary>
        /// Fills one ImGearVectorColor per pixel in row-major order, so pixel (x, y) lands at index
        /// y * Width + x. UUD.ZJ gets the size before UUD.CR receives the filled array.
        /// </summary>
        internal static void J(IntPtr handle, ImGearPage page)
        {
            ImGearVectorColor[] pixels = new ImGearVectorColor[page.DIB.Width * page.DIB.Height];
            global::A.UUD.ZJ(handle, page.DIB.Width, page.DIB.Height);

            ImGearColorSpaceIDs sourceSpace = page.DIB.ColorSpace.Value;
            ImGearColorSpaceIDs targetSpace;
            int channels;

            // Bit 256 of the color space ID chooses the four-channel path: the target is RGBA and
            // a background with alpha 0 goes to UUD.XO. Otherwise rows convert to RGB and every
            // alpha is set to 255.
            if (((int)sourceSpace & 256) != 0)
            {
                targetSpace = ImGearColorSpaceIDs.RGBA;
                channels = 4;
                ImGearVectorColorEx background = default(ImGearVectorColorEx);
                background.m_color.m_a = 0;
                global::A.UUD.XO(handle, ref background);
            }
            else
            {
                targetSpace = ImGearColorSpaceIDs.RGB;
                channels = 3;
            }

            ImGearColorSpace colorSpace = new ImGearColorSpace(targetSpace);
            // When NM.D returns null the row loop is skipped, and CR still receives the array with
            // every element left at its default value.
            global::A.RM converter = global::A.NM.D((ImGearRasterPage)page, colorSpace);

            int width = page.DIB.Width;
            // One row buffer of width * channels bytes is reused for every row; width 100 with 4
            // channels gives 400 bytes.
            byte[] row = new byte[width * channels];
            ImGearArrayRef rowRef = new ImGearArrayRef(row, 0);

            // When the DIB is an SK, row y starts at y * stride within its A array. Otherwise row
            // y is read from the F collection of the DIB cast to WY, starting at 0.
            global::A.SK packedDib = page.DIB as global::A.SK;
            int stride;
            if (packedDib != null)
            {
                stride = packedDib.P();
            }
            else
            {
                stride = 0;
            }

            // pixelIndex is not reset between rows, so each row continues where the previous row
            // ended.
            int pixelIndex = 0;
            if (converter != null)
            {
                for (int y = 0; y < page.DIB.Height; y++)
                {
                    // offset restarts at 0 on every row and moves forward three or four bytes per
                    // pixel, depending on channels.
                    int offset = 0;
                    ImGearArrayRef source;
                    if (packedDib != null)
                    {
                        source = new ImGearArrayRef(packedDib.A, y * stride);
                    }
                    else
                    {
                        source = new ImGearArrayRef((Array)((global::A.WY)page.DIB).F[y], 0);
                    }

                    converter.K(source, rowRef, width);

                    for (int x = 0; x < width; x++, pixelIndex++)
                    {
                        pixels[pixelIndex].m_r = row[offset++];
                        pixels[pixelIndex].m_g = row[offset++];
                        pixels[pixelIndex].m_b = row[offset++];
                        pixels[pixelIndex].m_a = channels == 3 ? (byte)255 : row[offset++];
                    }
                }
            }

            global::A.UUD.CR(handle, pixels);
        }
    }
}
