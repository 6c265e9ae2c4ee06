/*
 * Keeps vector data next to a pixel buffer sized to the page, and maps the page operations onto
 * both. Each internal override forwards to a private helper under a FullTrust assert. Crop, resize
 * and rotate first hand the new geometry to CB when it exists, then build a DIB of the new size,
 * pass it with the current one to ImGearDIB.N, and store it in YB. Rendering fills a GEE request
 * with size, color space, bit depth, palette and an unmanaged output buffer, passes it to CB.G,
 * and copies the buffer into a new raster page. Each helper that calls into CB checks it for null
 * first.
 */
namespace ImageGear.Vector {
    using A;
    using ImageGear.Core;
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;

    ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage_class/*' />
    public sealed class ImGearVectPage
            : ImGearVectorPage, ICloneable {
        /// <summary>
        /// Vector data for the page; left null when creating it fails in a constructor, and the
        /// helpers below then skip their CB calls.
        /// </summary>
        internal ImGearVectorData CB;
        
        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ImGearVectPage[@name="M:ImageGear.Vector.ImGearVectPage.#ctor(System.Int32,System.Int32,ImageGear.Core.ImGearColorSpace,System.Int32[])"]/*' />
        public 
                ImGearVectPage(int width, int height, ImGearColorSpace colorSpace, 
                int[] channelDepths) 
                : base() {
            // The pixel buffer is created first, so it already exists if allocating CB fails.
            this.YB = ImGearDIB.M(width, height, colorSpace, channelDepths, false);
            try {
                CB = new ImGearVectorData();
            } catch (Exception ex) {
                // On failure CB is set to null before the error is raised through
                // ImGearException.ThrowError with the memory-allocation code.
                CB = null;
                ImGearException.ThrowError(ImGearErrorCodes.ImGearStandardErrorMemoryAlloc, ex.Message);
            }
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ImGearVectPage[@name="M:ImageGear.Vector.ImGearVectPage.#ctor(ImageGear.Core.ImGearDIB)"]/*' />
        internal 
                ImGearVectPage(ImGearDIB dib) 
                : base() {
            // Stores the result of dib.Clone() rather than dib itself; CloneVectorPage passes this
            // page's DIB here.
            this.YB = (ImGearDIB)dib.Clone();
            try {
                CB = new ImGearVectorData();
            } catch (Exception ex) {
                CB = null;
                ImGearException.ThrowError(ImGearErrorCodes.ImGearStandardErrorMemoryAlloc, ex.Message);
            }
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/Finalize/*' />
        ~ImGearVectPage() {
            // Only drops the reference to CB; nothing else is released here.
            CB = null;
        }

        #region |Public Properties Methods|

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/VectorData/*' />
        public ImGearVectorData 
                VectorData { 
            get { return CB; }
        }
        #endregion |Public Properties Methods|


        #region |Private/Protected/Internal ImGearpage methods/Properties|

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/SetCropArea/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        internal override void KB(OY cropArea) {
            // Runs CropPage under the FullTrust assert declared on this override; the overrides
            // below follow the same forwarding pattern.
            CropPage(cropArea);
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/DrawDIB/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        internal override void LB(ZX drawParams) {
            DrawPage(drawParams);
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/Rasterize/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        public override ImGearRasterPage 
                Rasterize() {
            return RenderToRaster(YB.Width, YB.Height);
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/Rasterize1/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        public override ImGearRasterPage 
                Rasterize(int bitDepth, int resolutionX, int resolutionY) {
            // Resolutions are relative to 96 per inch: at 300 the factor is 3.125, so an 800-pixel
            // width becomes (int)(2500 + 0.5) = 2500, because adding 0.5 before truncating rounds
            // to the nearest pixel; the requested resolution is then stored on the raster's DIB.
            double scaleX = ((double) resolutionX) / 96;
            double scaleY = ((double) resolutionY) / 96;
            ImGearRasterPage raster = RenderToRaster((int) ((DIB.Width * scaleX) + 0.5), (int) ((DIB.Height * scaleY) + 0.5));
            ((ImGearPage) raster).DIB.ImageResolution = new ImGearResolution(resolutionX, 1, resolutionY, 1, ImGearResolutionUnits.INCHES);
            return raster;
        }
        
        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ExtractPageType2_1_1_1_1_1/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        internal override ImGearRasterPage 
                NB(int bitDepth, double resFactorX, double resFactorY) {
            // Same rounding as Rasterize, but the caller supplies the factors directly: 0.5 on a
            // 201-pixel height gives (int)(100.5 + 0.5) = 101.
            return RenderToRaster((int) ((DIB.Width * resFactorX) + 0.5), (int) ((DIB.Height * resFactorY) + 0.5));
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/Rotate/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        internal override void MB(QY rotation) {
            RotatePage(rotation);
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/Clone/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        public override ImGearPage 
                Clone() {
            return CloneVectorPage();
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ResizeType2_1_1_1_1/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        internal override void PB(int thumbX, int thumbY) {
            ResizePage(thumbX, thumbY);
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ResizeType2_1_1_1_1_1/*' />
        [PermissionSet(SecurityAction.Assert, Name="FullTrust")]
        internal override void QB(int thumbX, int thumbY, int offsetLeft,
                int offsetTop) {
            ResizePageWithOffset(thumbX, thumbY, offsetLeft, offsetTop);
        }

        /// <summary>
        /// Determines if the ImGearPage object supports save functionality
        /// </summary>
        internal override bool HB() {
            // Always false, so this page type never reports save support.
            return false;
        }

        /// <summary>
        /// Determines if the ImGearPage object supports display functionality
        /// </summary>
        internal override bool IB() {
            // Display support depends solely on ImGearLicense.G.
            if (ImGearLicense.G) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the page's bits per pixel
        /// </summary>
        internal override int TB {
            get {
                // A fixed 32, independent of the DIB's channel depths.
                return 32;
            }
        }

        /// <summary>
        /// Gets the page's filter
        /// </summary>
        internal override SY UB {
            get {
                return SY.VVT;
            }
        }

        #endregion |Private/Protected/Internal ImGearpage methods/Properties|

        #region |Explicit Interface Implementation methods|

        /// <summary><p>
        /// ICloneable.Clone() method implementation. Makes a copy of the
        /// specified ImGearVectPage object using ImGearPage.Clone() method. 
        /// This method returns an object that is a new ImGearVectPage object with 
        /// the ImGearVectorData in it.
        /// </p></summary>
        /// <remarks>
        /// This is an explicit interface implementation.
        /// </remarks>
        /// <returns>
        /// <p>
        /// An object that is a new ImGearVectPage object with the ImGearVectorData 
        /// in it.
        /// </p>
        /// </returns>
        /// <exception cref="ImGearException">
        /// ImGear Standard Error Memory allocation occurs during the method
        /// execution.
        /// </exception>
        object 
                ICloneable.Clone() {
            // Returns the result of the public Clone override, which is CloneVectorPage.
            return Clone();
        }
        #endregion |Explicit Interface Implementation methods|

        #region |ImGearVectPage Private Helpers|

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ED/*' />
        private void 
                DrawPage(ZX drawParams) {
            // Without CB nothing is drawn; the source and destination rectangles are copied from P
            // and Q, and X chooses between the two CB drawing calls.
            if (CB != null) {
                Rectangle _src = new Rectangle(drawParams.P.Left, drawParams.P.Top, drawParams.P.Width, 
                    drawParams.P.Height);
                Rectangle _dst = new Rectangle(drawParams.Q.Left, drawParams.Q.Top, drawParams.Q.Width, drawParams.Q.Height);
                if (drawParams.X != null) {
                    CB.I(drawParams.X, drawParams.Y, 1, _src, _dst, (int) drawParams.R, drawParams.T, drawParams.U, drawParams.V, drawParams.W);
                } else {
                    // The pointer from O.N() is handed back through O.O after CB.H returns, so the
                    // two calls stay paired around the draw.
                    IntPtr _ptr = drawParams.O.N();
                    CB.H(_ptr, drawParams.S, 1, _src, _dst, (int) drawParams.R, drawParams.T, drawParams.U, drawParams.V, 
                        drawParams.W);
                    drawParams.O.O(_ptr);
                }
            }
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/FD/*' />
        private ImGearRasterPage 
                RenderToRaster(int width, int height) {
            // The raster page uses the DIB's color space and channel depths and is returned even
            // when CB is null, in which case nothing is rendered into it.
            ImGearRasterPage page = new ImGearRasterPage(width, height, DIB.ColorSpace, 
                DIB.ChannelDepths, true);
            if (CB != null) {
                GEE cdata = new GEE();
                cdata.A = width;
                cdata.B = height;
                cdata.C = (int) DIB.ColorSpace.Value;
                // For the ImGearColorSpaceIDs.I color space, a 1024-byte table of 256 entries is
                // prepared, four bytes each in Blue, Green, Red, Reserved order, and the depth is
                // set to 8; any other color space gets 24.
                if ((DIB.ColorSpace.Value & ImGearColorSpaceIDs.ColorMask) == 
                        ImGearColorSpaceIDs.I) {
                    cdata.E = new byte[1024];
                    IntPtr _palPtr = CB.F();
                    // A zero pointer from CB.F() means the page palette is cloned from this DIB
                    // and packed into the table; otherwise 1024 bytes are copied from that
                    // pointer.
                    if (_palPtr == IntPtr.Zero) {
                        ((ImGearPage) page).DIB.Palette = (ImGearRGBQuad[]) (DIB.Palette.Clone());
                        int _tempIndx = 0;
                        for (int _indx = 0; _indx < 256; _indx++) {
                            cdata.E[_tempIndx++] = ((ImGearPage) page).DIB.Palette[_indx].Blue;
                            cdata.E[_tempIndx++] = ((ImGearPage) page).DIB.Palette[_indx].Green;
                            cdata.E[_tempIndx++] = ((ImGearPage) page).DIB.Palette[_indx].Red;
                            cdata.E[_tempIndx++] = ((ImGearPage) page).DIB.Palette[_indx].Reserved;
                        }
                    } else {
                        byte[] bytes = new byte[1024];
                        ((ImGearPage) page).DIB.Palette = new ImGearRGBQuad[256];
                        Marshal.Copy(_palPtr, bytes, 0, 1024);
                        int _tempIndx = 0;
                        // The left-hand index is evaluated before the increment on the right, so
                        // each byte lands at the same position in the table and fills one palette
                        // field; entry 1 reads bytes 4 to 7.
                        for (int _indx = 0; _indx < 256; _indx++) {
                            ((ImGearPage) page).DIB.Palette[_indx].Blue = cdata.E[_tempIndx] = bytes[_tempIndx++];
                            ((ImGearPage) page).DIB.Palette[_indx].Green = cdata.E[_tempIndx] = bytes[_tempIndx++];
                            ((ImGearPage) page).DIB.Palette[_indx].Red = cdata.E[_tempIndx] = bytes[_tempIndx++];
                            ((ImGearPage) page).DIB.Palette[_indx].Reserved = cdata.E[_tempIndx] = bytes[_tempIndx++];
                        }
                    }
                    cdata.D = 8;
                } else {
                    cdata.D = 24;
                }
                // The unmanaged output buffer is sized to the raster's pixel content, and CB.A is
                // passed in F.
                cdata.G = Marshal.AllocHGlobal(((ImGearDIB) ((ImGearPage) page).DIB).GetImage().Content.Length);
                cdata.F = CB.A;
                CB.G(ref cdata);
                // After CB.G the buffer is copied into the raster's content and then freed, so
                // cdata.G must not be used past this point.
                Marshal.Copy(cdata.G, (byte[]) ((ImGearDIB) ((ImGearPage) page).DIB).GetImage().Content, 
                    0, ((ImGearDIB) ((ImGearPage) page).DIB).GetImage().Content.Length);
                Marshal.FreeHGlobal(cdata.G);
            }
            return page;
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/GD/*' />
        private ImGearPage CloneVectorPage() {
            // The copy gets its own pixel buffer through the internal constructor; when both pages
            // have vector data, the copy's CB.A is replaced with the result of CB.E().
            ImGearVectPage _tempVectPage = new ImGearVectPage(DIB);
            if (CB != null) {
                if (_tempVectPage.CB != null) {
                    _tempVectPage.CB.A = CB.E();
                }
            }
            return _tempVectPage;
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/HD/*' />
        private void 
                RotatePage(QY rotation) {
            // Both factors start at 1 so the DIB keeps its size when CB is null; CB.D may change
            // them through ref.
            double width = 1;
            double height = 1;

            if (CB != null) {
                // Degrees are converted to radians and negated, so a C of 90 is passed as -π/2.
                CB.D(((-rotation.C * System.Math.PI) / 180), rotation.D, ref width, ref height);
             }
            // A new DIB is made only when D is set, sized by the factors: a width of 200 with a
            // factor of 1.5 rounds to 300.
            if (rotation.D) {
                // Create a new DIB.
                ImGearDIB _tempDIB = ImGearDIB.M(((int) ((DIB.Width * width) + 0.5)),
                    ((int) ((DIB.Height * height) + 0.5)), DIB.ColorSpace, DIB.ChannelDepths,
                    false);
                ImGearDIB.N(_tempDIB, DIB);
                YB = _tempDIB;
            }

        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/ID/*' />
        private void 
                CropPage(OY cropArea) {
            // Set cropping area in DataEngine.
           Rectangle _tempCrop = new Rectangle(cropArea.B.Left, cropArea.B.Top, cropArea.B.Width,
                cropArea.B.Height);
            // CB.B receives the current size and may adjust _tempCrop through ref, and the new DIB
            // takes the resulting width and height.
            if (CB != null) {
                CB.B(DIB.Width, DIB.Height, ref _tempCrop);
            }
            // Create a new DIB.
            ImGearDIB _tc = ImGearDIB.M(_tempCrop.Width, _tempCrop.Height, 
                DIB.ColorSpace, DIB.ChannelDepths, false);
            ImGearDIB.N(_tc, DIB);
            YB = _tc;
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/JD/*' />
        private void 
                ResizePage(int thumbX, int thumbY) {
            // Nothing changes when the size already matches.
            if ((DIB.Width != thumbX) || (DIB.Height != thumbY)) {
                // Resize the data in the DataEngine
                if (CB != null) {
                    CB.C(DIB.Width, DIB.Height, thumbX, thumbY);
                }
                // Create a new DIB.
                ImGearDIB _tc = ImGearDIB.M(thumbX, thumbY, DIB.ColorSpace, 
                    DIB.ChannelDepths, false);
                ImGearDIB.N(_tc, DIB);
                YB = _tc;
            }
        }

        ///<include file='docs\ImGearVectPage.xml' path='docs/ImGearVectPage/KD/*' />
        private void ResizePageWithOffset(int thumbX, int thumbY, int offsetLeft, 
                int offsetTop) {
            // Also runs for a same-size call with a nonzero offset; UUD.UO receives CB.A with the
            // old size, the new size and the offsets.
            if ((DIB.Width != thumbX) || (DIB.Height != thumbY) || (offsetLeft != 0) || (offsetTop != 0)) {
                if (CB != null) {
                    int _error = UUD.UO(CB.A, DIB.Width, DIB.Height, thumbX, thumbY, 
                        offsetLeft, offsetTop, 0);
                }
                // Create a new DIB.
                ImGearDIB _tc = ImGearDIB.M(thumbX, thumbY, DIB.ColorSpace, 
                    DIB.ChannelDepths, false);
                ImGearDIB.N(_tc, DIB);
                YB = _tc;
            }        
        }
        #endregion |ImGearVectPage Private Helpers|
    }
}
