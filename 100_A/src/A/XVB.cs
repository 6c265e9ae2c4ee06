namespace A{

    using System;
    using System.IO;
    
    internal partial class XVB{
        
        public ImageGear.Core.ImGearMetadataTree A;
        
        public ImageGear.Core.ImGearMetadataTree B;
        
        public ImageGear.Core.ImGearRasterPage C;
        
        public ImageGear.Formats.ImGearCompressions D;
        
        private int baseOffset = 0;
        
        /// <summary>
        /// Stays 0 until ReadIfd finds an IFD whose tag 37500 entry gives a nonzero E. From then on
        /// it is passed to SZB whenever a maker note is parsed.
        /// </summary>
        private int makerNoteOffset = 0;
        public XVB(int baseOffset){
            this.baseOffset = baseOffset;
        }
        
        public XVB(){
        }
        
        /// <summary>
        /// Each sub-IFD read sits in its own try, so an IOException only logs a warning and the
        /// other reads still run. The tag 40965 lookup runs only on a tree returned by the tag
        /// 34665 step, because it searches inside that tree. The tag 34853 step reads from A
        /// whether or not the first step succeeded.
        /// </summary>
        public void G(FH stream){
            ImageGear.Core.ImGearMetadataTree exifTree = null;
            try{
                exifTree = this.ReadSubIfd(stream, this.A, 34665, ImageGear.Formats.ImGearMetadataFormats.EXIF);
            }
            catch(System.IO.IOException ){
                ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.FILE_READ_ERROR, KBC.B(9523));
            }
            if ((exifTree != null)){
                try{
                    this.ReadSubIfd(stream, exifTree, 40965, ImageGear.Formats.ImGearMetadataFormats.EXIFInterop);
                }
                catch(System.IO.IOException ){
                    ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.FILE_READ_ERROR, KBC.B(9574));
                }
            }
            try{
                ImageGear.Core.ImGearMetadataTree gpsTree = this.ReadSubIfd(stream, this.A, 34853, ImageGear.Formats.ImGearMetadataFormats.EXIFGPS);
            }
            catch(System.IO.IOException ){
                ImageGear.Core.ImGearWarning.D(ImageGear.Core.ImGearErrorCodes.FILE_READ_ERROR, KBC.B(9659));
            }
        }
        
        public XY H(FH stream){
            this.baseOffset = ((int)(stream.PB));
            GTB.VSB header = new GTB.VSB(this.baseOffset);
            header.P(stream, false, true);
            if ((header.L > 0)){
                this.A = this.ReadIfd(stream, header.M(0), ImageGear.Formats.ImGearMetadataFormats.TIFF);
                this.G(stream);
            }
            if ((header.L > 1)){
                this.B = this.ReadIfd(stream, header.M(1), ImageGear.Formats.ImGearMetadataFormats.TIFF);
            }
            return header.T;
        }
        
        /// <summary>
        /// Writes with the XY value 0.
        /// </summary>
        public void I(FH stream){
            this.I(stream, 0);
        }
        
        /// <summary>
        /// Output layout is header, IFD0, the EXIF sub-IFD, its tag 40965 sub-IFD, the tag 34853
        /// sub-IFD, then the page or second IFD, all with offsets relative to baseOffset.
        /// </summary>
        public void I(FH stream, XY order){
            this.baseOffset = ((int)(stream.PB));
            GTB.VSB header = new GTB.VSB(this.baseOffset);
            header.W(stream, order);
            // Length of what W wrote. IFD0 is laid out right after it, so this is the first free
            // offset.
            int headerLength = ((int)((stream.PB - this.baseOffset)));
            long position = stream.SB(-4, EZ.B);
            stream.XB(headerLength);
            int offset = headerLength;
            int nextIfdOffset = 0;
            if ((this.A != null)){
                ImageGear.Core.ImGearMetadataTree exifTree = null;
                ImageGear.Core.ImGearMetadataTree interopTree = null;
                ImageGear.Core.ImGearMetadataTree gpsTree = null;
                // BB builds a new tree, so L can detach and patch the copy without changing the
                // child lists of A.
                ImageGear.Core.ImGearMetadataTree ifd0 = XVB.BB(this.A, ImageGear.Formats.ImGearMetadataFormats.EXIF, 20);
                // L advances offset past IFD0 and each detached sub-IFD. Example: with an 8-byte
                // header and sizes 100 for IFD0, 200 for the EXIF tree and 50 for GPS, the EXIF
                // pointer becomes 108, the GPS pointer 308, and offset ends at 358.
                XVB.L(ifd0, ref offset, ref exifTree, ref interopTree, ref gpsTree);
                // The next-IFD link is the offset after all sub-IFDs, where the page or B follows.
                // It is 0, ending the chain, when neither will be written.
                nextIfdOffset = (((this.C != null) 
                            || (this.B != null)) 
                            ? offset : 0);
                // Writes must follow the same order in which L assigned offsets, or the pointer
                // values would not match where each IFD lands.
                WriteIfd(ifd0, stream, this.baseOffset, nextIfdOffset);
                if ((exifTree != null)){
                    WriteIfd(exifTree, stream, this.baseOffset, 0);
                    if ((interopTree != null)){
                        WriteIfd(interopTree, stream, this.baseOffset, 0);
                    }
                }
                if ((gpsTree != null)){
                    WriteIfd(gpsTree, stream, this.baseOffset, 0);
                }
            }
            // The page goes through the registered TIFF filter with its default save options and
            // the same base, after the sub-IFDs.
            if ((this.C != null)){
                GTB tiffFilter = ((GTB)(ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIFF)));
                CY saveOptions = ((KY)tiffFilter).MO();
                tiffFilter.BCB(this.C, stream, 0, 0, this.D, saveOptions, this.baseOffset, false, ImageGear.Formats.ImGearSaveOptions.H);
            }
            else 
                if ((this.B != null)){
                    XVB.WriteIfd(this.B, stream, this.baseOffset, 0);
                }
        }
        
        /// <summary>
        /// Computes the same layout as L without detaching anything. It sums sizes starting with
        /// IFD0 and patches the existing pointer leaves with offset plus the running size. Example:
        /// offset 8, IFD0 100, EXIF 200, interop 40 gives pointers 108 and 308 and returns 340,
        /// which excludes offset itself. interopTree counts only when exifTree is given, and a null
        /// ifd0 returns 0.
        /// </summary>
        public static int J(ImageGear.Core.ImGearMetadataTree ifd0, ImageGear.Core.ImGearMetadataTree exifTree, ImageGear.Core.ImGearMetadataTree interopTree, ImageGear.Core.ImGearMetadataTree gpsTree, int offset){
            int size = 0;
            if ((ifd0 != null)){
                size = GTB.YSB.Y(ifd0);
                if ((exifTree != null)){
                    SetOffset(ifd0, 34665, (offset + size));
                    size = (size + GTB.YSB.Y(exifTree));
                    if ((interopTree != null)){
                        SetOffset(exifTree, 40965, (offset + size));
                        size = (size + GTB.YSB.Y(interopTree));
                    }
                }
                if ((gpsTree != null)){
                    SetOffset(ifd0, 34853, (offset + size));
                    size = (size + GTB.YSB.Y(gpsTree));
                }
            }
            return size;
        }
        
        /// <summary>
        /// Changes the pointer only when the leaf exists and already holds an int; a missing tag or
        /// other data type is skipped.
        /// </summary>
        private static void SetOffset(ImageGear.Core.ImGearMetadataTree tree, int tag, int offset){
            if ((tree != null)){
                ImageGear.Core.ImGearMetadataNode node = tree.Children.LookUp(tag);
                if (((node != null) 
                            && node is ImageGear.Core.ImGearMetadataLeaf)){
                    ImageGear.Core.ImGearMetadataLeaf leaf = ((ImageGear.Core.ImGearMetadataLeaf)(node));
                    if (leaf.Data is int){
                        leaf.Data = offset;
                    }
                }
            }
        }
        
        /// <summary>
        /// Detaches the subtrees tagged 1100 and 1101 from ifd0 and 1102 from the EXIF tree. Each
        /// is replaced by a LONG pointer leaf tagged 34665, 34853 or 40965, which is then set to
        /// where that subtree will start. offset enters as the start of ifd0 and leaves as the end
        /// of the last IFD laid out.
        /// </summary>
        public static void L(ImageGear.Core.ImGearMetadataTree ifd0, ref int offset, ref ImageGear.Core.ImGearMetadataTree exifTree, ref ImageGear.Core.ImGearMetadataTree interopTree, ref ImageGear.Core.ImGearMetadataTree gpsTree){
            int size = 0;
            exifTree = XVB.DetachSubTree(ifd0, 1100, ImageGear.Formats.ImGearMetadataFormats.TIFF, 34665);
            gpsTree = XVB.DetachSubTree(ifd0, 1101, ImageGear.Formats.ImGearMetadataFormats.TIFF, 34853);
            // Any other nested tree is dropped, so the IFD that is sized here, and written later,
            // holds only leaves. The sizes taken here must match what WriteIfd writes, or later
            // offsets shift.
            XVB.RemoveSubTrees(ifd0);
            size = GTB.YSB.Y(ifd0);
            offset = (offset + size);
            if ((exifTree != null)){
                // The EXIF tree starts where ifd0 ends, so its pointer gets the advanced offset.
                XVB.SetLongValue(ifd0, 34665, offset);
                interopTree = XVB.DetachSubTree(exifTree, 1102, ImageGear.Formats.ImGearMetadataFormats.EXIF, 40965);
                XVB.RemoveSubTrees(exifTree);
                size = GTB.YSB.Y(exifTree);
                offset = (offset + size);
                if ((interopTree != null)){
                    XVB.SetLongValue(exifTree, 40965, offset);
                    XVB.RemoveSubTrees(interopTree);
                    size = GTB.YSB.Y(interopTree);
                    offset = (offset + size);
                }
            }
            // GPS comes after the EXIF tree and its interop tree when those exist, otherwise
            // directly after ifd0.
            if ((gpsTree != null)){
                XVB.SetLongValue(ifd0, 34853, offset);
                XVB.RemoveSubTrees(gpsTree);
                size = GTB.YSB.Y(gpsTree);
                offset = (offset + size);
            }
        }

        /// <summary>
        /// Returns null when there is no second IFD. The reader is given a clone of B, so the tree
        /// stored in B itself is not handed over.
        /// </summary>
        public IY M(FH stream){
	        if ((this.B == null)){
		        return null;
	        }

	        XVB.WVB thumbnail = new XVB.WVB();
	        thumbnail.BM(stream, ((ImageGear.Core.ImGearMetadataTree)(((ImageGear.Core.ImGearMetadataNode)(this.B)).Clone())), this.baseOffset);
	        return thumbnail;
        }
        
        public static ImageGear.Core.ImGearRasterPage N(XVB.WVB thumbnail){
            return thumbnail.RM();
        }
        
        public static void O(ImageGear.Core.ImGearRasterPage page, FH stream, XVB.WVB thumbnail){
            thumbnail.SM(page, stream);
        }
        
        /// <summary>
        /// When the maker note leaf holds an array, it is replaced by the node SZB builds from it,
        /// using makerNoteOffset and baseOffset. The new node is appended at the end of the
        /// children, not put back at the old position.
        /// </summary>
        private void ParseMakerNote(FH stream, ImageGear.Core.ImGearMetadataTree tree, ImageGear.Formats.ImGearMetadataFormats format){
            ImageGear.Core.ImGearMetadataLeaf makerNote = ((ImageGear.Core.ImGearMetadataLeaf)(tree.Children.LookUp(ImageGear.Formats.ImGearEXIFTagIDs.MAKER_NOTE)));
            if ((makerNote != null)){
                if (makerNote.Data is System.Array){
                    SZB parser = new SZB(makerNote.Data, stream, this.makerNoteOffset, this.baseOffset);
                    tree.Children.Remove(makerNote);
                    int index = tree.Children.Add(parser.N);
                }
            }
        }
        
        /// <summary>
        /// A pointer value of 0 means there is no sub-IFD. On success the pointer leaf is removed
        /// and the subtree appended, so the parent holds the tree instead; if ReadIfd returns null
        /// the pointer leaf stays. The subtree is returned so G can look inside it.
        /// </summary>
        private ImageGear.Core.ImGearMetadataTree ReadSubIfd(FH stream, ImageGear.Core.ImGearMetadataTree parent, int tag, ImageGear.Formats.ImGearMetadataFormats format){
            ImageGear.Core.ImGearMetadataTree subTree = null;
            ImageGear.Core.ImGearMetadataLeaf pointer = ((ImageGear.Core.ImGearMetadataLeaf)(parent.Children.LookUp(tag)));
            if ((pointer != null)){
                int offset = ((int)(pointer.Data));
                if ((offset != 0)){
                    subTree = this.ReadIfd(stream, offset, format);
                    if ((subTree != null)){
                        this.ParseMakerNote(stream, subTree, format);
                        parent.Children.Remove(pointer);
                        parent.Children.Add(subTree);
                    }
                }
            }
            return subTree;
        }
        
        /// <summary>
        /// Returns null when the seek does not land at offset + baseOffset. For offset 26 and base
        /// 12 it seeks to 38 and reads only if 38 comes back.
        /// </summary>
        private ImageGear.Core.ImGearMetadataTree ReadIfd(FH stream, int offset, ImageGear.Formats.ImGearMetadataFormats format){
            ImageGear.Core.ImGearMetadataTree tree = null;
            int position = (offset + this.baseOffset);
            if ((stream.SB(((long)(position)), EZ.A) == ((long)(position)))){
                GTB.YSB reader = new GTB.YSB(this.baseOffset, format);
                reader.M(stream);
                // The check repeats on each read until some IFD gives a nonzero E; after that
                // later IFDs leave the value alone.
                if ((this.makerNoteOffset == 0)){
                    GTB.XSB entry = reader.V(37500);
                    this.makerNoteOffset = entry.E;
                }
                tree = reader.S(stream);
            }
            return tree;
        }
        
        private static void RemoveSubTrees(ImageGear.Core.ImGearMetadataTree tree){
            ImageGear.Core.ImGearMetadataNode node;
            if ((tree == null)){
                return;
            }
            // The index advances only when a node stays, because Remove shifts later children
            // down. With [leaf, tree, tree, leaf], the index stays at 1 while both trees are
            // removed, then moves past the final leaf.
            for (int index = 0; (index < tree.Children.Count); ){
                node = tree.Children[index];
                if (node is ImageGear.Core.ImGearMetadataTree){
                    tree.Children.Remove(node);
                }
                else {
                    index++;
                }
            }
        }
        
        private static void WriteIfd(ImageGear.Core.ImGearMetadataTree tree, FH stream, int baseOffset, int nextIfdOffset){
            GTB.YSB.Z(tree, stream, baseOffset, nextIfdOffset);
        }
        
        /// <summary>
        /// Same int check as SetOffset, but the tree must not be null here.
        /// </summary>
        private static void SetLongValue(ImageGear.Core.ImGearMetadataTree tree, int tag, int value){
            ImageGear.Core.ImGearMetadataLeaf leaf = ((ImageGear.Core.ImGearMetadataLeaf)(tree.Children.LookUp(tag)));
            if ((leaf != null)){
                if (leaf.Data is int){
                    leaf.Data = value;
                }
            }
        }
        
        /// <summary>
        /// Swaps the subtree for a new LONG pointer leaf at the same index, so the order of
        /// children is kept. The leaf holds the int 0, which lets SetLongValue fill it in later.
        /// Returns null and changes nothing when the tree or tag is missing or the node found is a
        /// leaf.
        /// </summary>
        private static ImageGear.Core.ImGearMetadataTree DetachSubTree(ImageGear.Core.ImGearMetadataTree tree, int tag, ImageGear.Formats.ImGearMetadataFormats format, int pointerTag){
            if ((tree == null)){
                return null;
            }

	        ImageGear.Core.ImGearMetadataTree subTree = null;
            ImageGear.Core.ImGearMetadataNode node = tree.Children.LookUp(tag);
            if ((node != null)){
                if (node is ImageGear.Core.ImGearMetadataTree){
                    subTree = ((ImageGear.Core.ImGearMetadataTree)(node));
                    int index = tree.Children.IndexOf(subTree);
                    ImageGear.Core.ImGearMetadataLeaf pointer = new ImageGear.Core.ImGearMetadataLeaf(format, pointerTag, 0, ImageGear.Formats.ImGearNativeDataTypes.LONG, false);
                    tree.Children[index] = pointer;
                }
            }
            return subTree;
        }
        
        /// <summary>
        /// Builds a TIFF tree holding only the default EXIF tree from X.
        /// </summary>
        public static ImageGear.Core.ImGearMetadataTree W(){
            ImageGear.Core.ImGearMetadataTree tiffTree = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.TIFF, 20);
            ImageGear.Core.ImGearMetadataTree exifTree = XVB.X();
            int index = tiffTree.Children.Add(exifTree);
            return tiffTree;
        }
        
        /// <summary>
        /// The EXIF tree gets tag 1100, the tag that L and GB look for, and two four-byte UNDEFINED
        /// version leaves tagged 36864 and 40960.
        /// </summary>
        public static ImageGear.Core.ImGearMetadataTree X(){
            ImageGear.Core.ImGearMetadataTree exifTree = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.EXIF, 1100);
            byte[] exifVersion = new byte[4]{48, 50, 50, 48};
            int exifVersionIndex = exifTree.Children.Add(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.EXIF, 36864, exifVersion, ImageGear.Formats.ImGearNativeDataTypes.UNDEFINED, true));
            byte[] flashpixVersion = new byte[4]{48, 49, 48, 48};
            int flashpixVersionIndex = exifTree.Children.Add(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.EXIF, 40960, flashpixVersion, ImageGear.Formats.ImGearNativeDataTypes.UNDEFINED, true));
            return exifTree;
        }
        
        /// <summary>
        /// Rewrites tree for saving page. Orientation, resolution unit and resolution come from the
        /// page; layout and data tags are removed; and the EXIF subtree is created if needed and
        /// then filled by Z.
        /// </summary>
        public static void Y(ImageGear.Core.ImGearMetadataTree tree, ImageGear.Core.ImGearPage page, ImageGear.Formats.ImGearCompressions compression, FX options){
            ImageGear.Core.ImGearDIB dib = page.DIB;
            ImageGear.Core.ImGearResolution resolution = dib.ImageResolution;
            // resolution is passed by ref, so GTB.JCB can change it before the unit and the
            // rationals are taken from it.
            GTB.JCB(ref resolution);
            // Centimeters map to MSB.C, inches to MSB.B, and any other unit to MSB.A.
            GTB.MSB unit = ((resolution.Units == ImageGear.Core.ImGearResolutionUnits.CENTIMETERS) 
                        ? GTB.MSB.C : ((resolution.Units == ImageGear.Core.ImGearResolutionUnits.INCHES) 
                            ? GTB.MSB.B : GTB.MSB.A));
            ImageGear.Core.ImGearRationalInt xResolution = new ImageGear.Core.ImGearRationalInt(resolution.XNumerator, resolution.XDenominator);
            ImageGear.Core.ImGearRationalInt yResolution = new ImageGear.Core.ImGearRationalInt(resolution.YNumerator, resolution.YDenominator);
            tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, ((int)(ImageGear.Formats.ImGearTIFTagIDs.ORIENTATION)), ((short)(((int)(page.Orientation.Value)))), ImageGear.Formats.ImGearNativeDataTypes.SHORT, true));
            tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, ((int)(ImageGear.Formats.ImGearTIFTagIDs.RESOLUTION_UNIT)), ((short)(((ushort)(unit)))), ImageGear.Formats.ImGearNativeDataTypes.SHORT, true));
            int xResolutionIndex = tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, ((int)(ImageGear.Formats.ImGearTIFTagIDs.X_RESOLUTION)), xResolution, ImageGear.Formats.ImGearNativeDataTypes.RATIONAL, true));
            int yResolutionIndex = tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, ((int)(ImageGear.Formats.ImGearTIFTagIDs.Y_RESOLUTION)), yResolution, ImageGear.Formats.ImGearNativeDataTypes.RATIONAL, true));
            // Size, sample layout, compression and strip or JPEG data tags are removed, so values
            // that described the source image are not kept in the rewritten tree.
            System.Enum[] removedTags = new System.Enum[14]{ImageGear.Formats.ImGearTIFTagIDs.IMAGE_WIDTH, ImageGear.Formats.ImGearTIFTagIDs.IMAGE_LENGTH, ImageGear.Formats.ImGearTIFTagIDs.BITS_PER_SAMPLE, ImageGear.Formats.ImGearTIFTagIDs.COMPRESSION, ImageGear.Formats.ImGearTIFTagIDs.PHOTOMETRIC_INTERPRETATION, ImageGear.Formats.ImGearTIFTagIDs.SAMPLES_PER_PIXEL, ImageGear.Formats.ImGearTIFTagIDs.PLANAR_CONFIGURATION, ImageGear.Formats.ImGearTIFTagIDs.YCBCR_SUBSAMPLING, ImageGear.Formats.ImGearTIFTagIDs.YCBCR_POSITIONING, ImageGear.Formats.ImGearTIFTagIDs.STRIP_OFFSETS, ImageGear.Formats.ImGearTIFTagIDs.STRIP_BYTE_COUNTS, ImageGear.Formats.ImGearTIFTagIDs.ROWS_PER_STRIP, ImageGear.Formats.ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT, ImageGear.Formats.ImGearTIFTagIDs.JPEG_INTERCHANGE_FORMAT_LENGTH};
            foreach (System.Enum tag in removedTags){
                tree.Children.Remove(System.Convert.ToInt32(tag));
            }
            // When options.B.A is null, the white point and primary chromaticities tags are
            // removed as well.
            if ((options.B.A == null)){
                tree.Children.Remove(System.Convert.ToInt32(ImageGear.Formats.ImGearTIFTagIDs.WHITE_POINT));
                tree.Children.Remove(System.Convert.ToInt32(ImageGear.Formats.ImGearTIFTagIDs.PRIMARY_CHROMATICITIES));
            }
            // JPEG output also gets a YCbCr positioning leaf with value 2, added with Add rather
            // than P.
            if ((compression == ImageGear.Formats.ImGearCompressions.JPEG)){
                int positioning = 2;
                tree.Children.Add(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.TIFF, ((int)(ImageGear.Formats.ImGearTIFTagIDs.YCBCR_POSITIONING)), positioning, ImageGear.Formats.ImGearNativeDataTypes.SHORT, true));
            }
            // When the EXIF subtree is missing, one is created from X, so Z always has a tree to
            // fill.
            ImageGear.Core.ImGearMetadataTree exifTree = tree.Children.M(ImageGear.Formats.ImGearEXIFTagIDs.EXIF_IFD);
            if ((exifTree == null)){
                exifTree = XVB.X();
                tree.Children.Add(exifTree);
            }
            XVB.Z(exifTree, page.DIB, compression, options);
        }
        
        /// <summary>
        /// Sets color space 1 and PixelXDimension and PixelYDimension from dib.Width and
        /// dib.Height. ComponentsConfiguration is added only for JPEG output. Sort runs last, after
        /// all additions and removals.
        /// </summary>
        public static void Z(ImageGear.Core.ImGearMetadataTree tree, ImageGear.Core.ImGearDIB dib, ImageGear.Formats.ImGearCompressions compression, FX options){
            short colorSpace = 1;
            int colorSpaceIndex = tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.EXIF, ((int)(ImageGear.Formats.ImGearEXIFTagIDs.ColorSpace)), colorSpace, ImageGear.Formats.ImGearNativeDataTypes.SHORT, true));
            int widthIndex = tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.EXIF, ((int)(ImageGear.Formats.ImGearEXIFTagIDs.PixelXDimension)), dib.Width, ImageGear.Formats.ImGearNativeDataTypes.LONG, true));
            tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.EXIF, ((int)(ImageGear.Formats.ImGearEXIFTagIDs.PixelYDimension)), dib.Height, ImageGear.Formats.ImGearNativeDataTypes.LONG, true));
            if ((compression == ImageGear.Formats.ImGearCompressions.JPEG)){
                byte[] components = new byte[4]{1, 2, 3, 0};
                int componentsIndex = tree.Children.P(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.EXIF, ((int)(ImageGear.Formats.ImGearEXIFTagIDs.ComponentsConfiguration)), components, ImageGear.Formats.ImGearNativeDataTypes.UNDEFINED, true));
            }
            // When options.B.A is null, the child keyed by the EXIFInterop value converted to int
            // is removed.
            if ((options.B.A == null)){
                tree.Children.Remove(System.Convert.ToInt32(ImageGear.Formats.ImGearMetadataFormats.EXIFInterop));
            }
            tree.Children.Sort();
        }
        
        /// <summary>
        /// Builds a new TIFF tree with clones of seven descriptive tags and of the EXIF and GPS
        /// subtrees. Any tag or subtree that is missing is skipped. AddOrdered places each one, and
        /// the source tree's child list is not changed.
        /// </summary>
        public static ImageGear.Core.ImGearMetadataTree AB(ImageGear.Core.ImGearMetadataTree tree){
            ImageGear.Core.ImGearMetadataTree result = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.TIFF, 20);
            System.Enum[] copiedTags = new System.Enum[7]{ImageGear.Formats.ImGearTIFTagIDs.DATE_TIME, ImageGear.Formats.ImGearTIFTagIDs.IMAGE_DESCRIPTION, ImageGear.Formats.ImGearTIFTagIDs.MAKE, ImageGear.Formats.ImGearTIFTagIDs.MODEL, ImageGear.Formats.ImGearTIFTagIDs.SOFTWARE, ImageGear.Formats.ImGearTIFTagIDs.ARTIST, ImageGear.Formats.ImGearTIFTagIDs.COPYRIGHT};
            ImageGear.Core.ImGearMetadataLeaf leaf = null;
            foreach (System.Enum tag in copiedTags){
                leaf = tree.Children.L(tag);
                if ((leaf != null)){
                    int leafIndex = result.Children.AddOrdered((ImageGear.Core.ImGearMetadataNode)leaf.Clone());
                }
            }
            ImageGear.Core.ImGearMetadataTree subTree = null;
            subTree = tree.Children.M(ImageGear.Formats.ImGearEXIFTagIDs.EXIF_IFD);
            if ((subTree != null)){
                int exifIndex = result.Children.AddOrdered((ImageGear.Core.ImGearMetadataNode)subTree.Clone());
            }
            subTree = tree.Children.M(ImageGear.Formats.ImGearEXIFGPSTagIDs.GPS_IFD);
            if ((subTree != null)){
                result.Children.AddOrdered((ImageGear.Core.ImGearMetadataNode)subTree.Clone());
            }
            return result;
        }
        
        /// <summary>
        /// Copies recursively: leaves are cloned, and each subtree is rebuilt by BB with its own
        /// format and tag, so the copy has its own child lists at every level. Returns null for a
        /// null tree.
        /// </summary>
        public static ImageGear.Core.ImGearMetadataTree BB(ImageGear.Core.ImGearMetadataTree tree, ImageGear.Formats.ImGearMetadataFormats format, int tag){
            if ((tree == null)){
                return null;
            }

            ImageGear.Core.ImGearMetadataTree copy = new ImageGear.Core.ImGearMetadataTree(format, tag);
            for (int index = 0; (index < tree.Children.Count); index++){
                ImageGear.Core.ImGearMetadataNode node = tree.Children[index];
                if (node is ImageGear.Core.ImGearMetadataLeaf){
                    int copyIndex = copy.Children.Add((ImageGear.Core.ImGearMetadataNode)node.Clone());
                }
                else {
                    copy.Children.Add(XVB.BB(((ImageGear.Core.ImGearMetadataTree)(node)), node.Format, node.Tag));
                }
            }
            return copy;
        }
        
        /// <summary>
        /// Throws when head has no child. A TIFF root is replaced outright by tiffTree, even when
        /// tiffTree is null. For a JPEG root, the segment PZB.T finds is removed and, when tiffTree
        /// is given, a new 65505 segment is added holding an ASCII identifier leaf and tiffTree. A
        /// format 1300 root swaps its TIFF child. Other formats are left unchanged.
        /// </summary>
        internal static void DB(ImageGear.Core.ImGearMetadataHead head, ImageGear.Core.ImGearMetadataTree tiffTree){
            if ((head.Child == null)){
                ImageGear.Core.ImGearException.ThrowError(ImageGear.Core.ImGearErrorCodes.INVALID_PARAMETER, KBC.B(1259));
            }
            ImageGear.Core.ImGearMetadataTree root = ((ImageGear.Core.ImGearMetadataTree)(head.Child));
            ImageGear.Formats.ImGearMetadataFormats format = head.Child.Format;
            if ((format == ImageGear.Formats.ImGearMetadataFormats.TIFF)){
                head.Child = tiffTree;
                return;
            }
            if ((format == ImageGear.Formats.ImGearMetadataFormats.JPEG)){
                ImageGear.Core.ImGearMetadataTree oldSegment = PZB.T(root);
                if ((oldSegment != null)){
                    root.Children.Remove(oldSegment);
                }
                if ((tiffTree != null)){
                    ImageGear.Core.ImGearMetadataTree segment = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.JPEG, 65505);
                    int segmentIndex = root.Children.AddOrdered(segment);
                    ImageGear.Core.ImGearMetadataLeaf identifier = new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.JPEG, 380, KBC.B(9718), ImageGear.Formats.ImGearNativeDataTypes.ASCII, true);
                    int identifierIndex = segment.Children.Add(identifier);
                    segment.Children.Add(tiffTree);
                }
                return;
            }
            if (((int)format == 1300)){
                root.Children.Remove(((int)(ImageGear.Formats.ImGearMetadataFormats.TIFF)));
                if ((tiffTree != null)){
                    root.Children.Add(tiffTree);
                }
            }
        }
        
        /// <summary>
        /// For a TIFF root, true when it has an EXIF or a GPS subtree; comparing with true negates
        /// "both missing". A format 1300 root applies the same test to its TIFF child. For any
        /// other format, a TIFF tree from CB is enough.
        /// </summary>
        internal static bool EB(ImageGear.Core.ImGearMetadataHead head){
            if ((head.Child == null)){
                return false;
            }

            ImageGear.Core.ImGearMetadataTree root = (head.Child as ImageGear.Core.ImGearMetadataTree);
            if ((root.Format == ImageGear.Formats.ImGearMetadataFormats.TIFF)){
                if ((((root.Children.M(ImageGear.Formats.ImGearEXIFTagIDs.EXIF_IFD) == null) 
                            && (root.Children.M(ImageGear.Formats.ImGearEXIFGPSTagIDs.GPS_IFD) == null)) 
                            != true)){
                    return true;
                }
            }
            else 
                if (((int)root.Format == 1300)){
                    ImageGear.Core.ImGearMetadataTree tiffTree = root.Children.M(ImageGear.Formats.ImGearMetadataFormats.TIFF);
                    if ((tiffTree != null)){
                        if ((((tiffTree.Children.M(ImageGear.Formats.ImGearEXIFTagIDs.EXIF_IFD) == null) 
                                    && (tiffTree.Children.M(ImageGear.Formats.ImGearEXIFGPSTagIDs.GPS_IFD) == null)) 
                                    != true)){
                            return true;
                        }
                    }
                }
                else {
                    ImageGear.Core.ImGearMetadataTree tiffTree = XVB.CB(head);
                    if ((tiffTree != null)){
                        return true;
                    }
                }
            return false;
        }
        
        /// <summary>
        /// Like EB, but true whenever a TIFF tree is found, without requiring EXIF or GPS subtrees.
        /// </summary>
        internal static bool FB(ImageGear.Core.ImGearMetadataHead head){
            if ((head.Child == null)){
                return false;
            }

            ImageGear.Core.ImGearMetadataTree root = (head.Child as ImageGear.Core.ImGearMetadataTree);
            if ((root.Format == ImageGear.Formats.ImGearMetadataFormats.TIFF)){
                return true;
            }
            else 
                if (((int)root.Format == 1300)){
                    ImageGear.Core.ImGearMetadataTree tiffTree = root.Children.M(ImageGear.Formats.ImGearMetadataFormats.TIFF);
                    if ((tiffTree != null)){
                        return true;
                    }
                }
                else {
                    ImageGear.Core.ImGearMetadataTree tiffTree = XVB.CB(head);
                    if ((tiffTree != null)){
                        return true;
                    }
                }
            return false;
        }
        
        /// <summary>
        /// For a TIFF root, removes the children tagged 1100 and 1101. For a JPEG root, removes
        /// each 65505 segment that contains a TIFF tree. Other formats are left alone.
        /// </summary>
        internal static void GB(ImageGear.Core.ImGearMetadataHead head){
            if ((head.Child == null)){
                return;
            }
            ImageGear.Core.ImGearMetadataTree root = (head.Child as ImageGear.Core.ImGearMetadataTree);
            if ((root.Format == ImageGear.Formats.ImGearMetadataFormats.TIFF)){
                root.Children.Remove(1100);
                root.Children.Remove(1101);
            }
            else 
                if ((root.Format == ImageGear.Formats.ImGearMetadataFormats.JPEG)){
                    foreach (ImageGear.Core.ImGearMetadataNode node in root.Children){
                        if ((node.Tag == 65505)){
                            if (node is ImageGear.Core.ImGearMetadataTree){
                                ImageGear.Core.ImGearMetadataTree segment = (node as ImageGear.Core.ImGearMetadataTree);
                                if ((segment.Children.M(ImageGear.Formats.ImGearMetadataFormats.TIFF) != null)){
                                    root.Children.Remove(segment);
                                }
                            }
                        }
                    }
                }
        }
        /// <summary>
        /// Wraps an HY reader got from the registered TIFF filter. One of the BM overloads must run
        /// first, because RM, SM and VL all go through reader.
        /// </summary>
        public class WVB : IY {
            
            private HY reader;
            public WVB(){
            }
            /// <summary>
            /// Builds the reader from the stream, the IFD tree and the base offset.
            /// </summary>
            public void BM(FH A, ImageGear.Core.ImGearMetadataTree B, int C){
                new DY();
                GTB tiffFilter = ((GTB)(ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIFF)));
                reader = tiffFilter.PAB(A, B, C);
            }

	        /// <summary>
	        /// Builds the reader from the stream alone, with the filter's default options and new
	        /// load options.
	        /// </summary>
	        public void BM(FH A)
	        {
		        GTB tiffFilter = ((GTB)(ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIFF)));
		        reader = tiffFilter.OAB(A, ((KY)tiffFilter).MO(), new ImageGear.Formats.ImGearLoadOptions());
	        }

	        /// <summary>
	        /// Reads the raster page through the filter using reader.
	        /// </summary>
	        public ImageGear.Core.ImGearRasterPage RM(){
                GTB tiffFilter = ((GTB)(ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIFF)));
                return tiffFilter.RO(reader);
            }

	        /// <summary>
	        /// Passes the page and stream to the filter together with reader.
	        /// </summary>
	        public void SM(ImageGear.Core.ImGearRasterPage A, FH B)
	        {
		        GTB tiffFilter = ((GTB)(ImageGear.Formats.ImGearFileFormats.Filters.Get(ImageGear.Formats.ImGearFormats.TIFF)));
		        tiffFilter.QO(A, B, reader);
	        }

	        /// <summary>
	        /// Reports the compression of reader.
	        /// </summary>
	        public override ImageGear.Formats.ImGearCompressions VL
	        {
		        get
		        {
			        return reader.VL;
		        }
	        }
        }

    }
}
