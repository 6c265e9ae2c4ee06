/*
 * Reads resolution settings out of TIFF metadata, rewrites an existing TIFF stream with one
 * image's metadata replaced, and writes raster pages as new TIFF directories. For a rewrite, FO
 * checks the metadata and calls ACB, which reads every source directory and sends each to XBB for
 * a straight copy or to ZBB for the rebuilt one. Both write a directory of blank 12-byte entries,
 * write each entry's overflow data after it through MBB, UBB, VBB or the SBB builders, then seek
 * back and fill the entries in. All written offsets are relative to the output header start, and
 * every step relies on the output stream's current position. For a new page, BP calls BCB to
 * compress the image and write its directory, then ECB to link it into the file.
 */
using System;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats;

namespace A
{
    // Loader/Saver for TIFF graphic file format.
	internal partial class GTB : KY
	{
        #region public static functions

        /// <summary>
        /// Builds the resolution from the unit tag 296 and the X and Y tags 282 and 283 in A. Units
        /// default to inches and X and Y to 0/1. B is used only when tag 296 holds a value that
        /// matches none of the three known units.
        /// </summary>
        public static ImGearResolution JBB(ImGearMetadataTree A, ImGearResolutionUnits B)
        {
            ImGearResolution imGearRes = new ImGearResolution(ImGearResolutionUnits.INCHES);
            // The ResolutionUnit tag holds 1 (no unit, MSB.A), 2 (inch, MSB.B) or 3 (centimetre,
            // MSB.C); a missing tag means inches.
            MSB rUnit = MSB.B;
            // The tag may hold a short, an int or an array. For an array only the first element is
            // used. A value of some other type leaves the inch default in place.
            ImGearMetadataLeaf imGearLeaf = GX(A, (ImGearTIFTagIDs)296);
            ImGearMetadataLeaf imGearLeaf1 = imGearLeaf;
            if (imGearLeaf1 != null)
            {
                if (imGearLeaf1.Data is short)
                {
                    rUnit = (MSB)(ushort)(short)imGearLeaf1.Data;
                }
                else
                    if (imGearLeaf1.Data is int)
                    {
                        rUnit = (MSB)(ushort)(short)(int)imGearLeaf1.Data;
                    }
                    else
                        if (imGearLeaf1.Data is System.Array)
                        {
                            int[] arInt = HAB(imGearLeaf1.Data);
                            rUnit = (MSB)(ushort)(short)arInt[0];
                        }
            }
            // Worked example: a stored 3 gives CENTIMETERS, and a stored 5 falls to the default
            // branch and takes the caller's B.
            switch (rUnit)
            {
                case MSB.B:
                    imGearRes.Units = ImGearResolutionUnits.INCHES;
                    break;
                case MSB.C:
                    imGearRes.Units = ImGearResolutionUnits.CENTIMETERS;
                    break;
                case MSB.A:
                    imGearRes.Units = ImGearResolutionUnits.NO_ABS;
                    break;
                default:
                    imGearRes.Units = B;
                    break;
            }

            // These defaults remain when an axis tag is missing or holds a value of an unhandled
            // type.
            imGearRes.YNumerator = imGearRes.XNumerator = 0;
            imGearRes.YDenominator = imGearRes.XDenominator = 1;

            imGearLeaf = GX(A, (ImGearTIFTagIDs)282);
            if (imGearLeaf != null)
            {
                if (imGearLeaf.Data is ImGearRationalInt)
                {
                    ImGearRationalInt imGearRat = (ImGearRationalInt)imGearLeaf.Data;
                    imGearRes.XNumerator = imGearRat.Numerator;
                    imGearRes.XDenominator = imGearRat.Denominator;
                }
                else
                    if (imGearLeaf.Data is System.Array)
                    {
                        System.Array imArray = (System.Array)imGearLeaf.Data;
                        if (imArray.GetValue(0) is ImGearRationalInt)
                        {
                            ImGearRationalInt imGearRat = (ImGearRationalInt)imArray.GetValue(0);
                            imGearRes.XNumerator = imGearRat.Numerator;
                            imGearRes.XDenominator = imGearRat.Denominator;
                        }
                        else
                        {
                            // An int array is read as numerator in element 0 and denominator in
                            // element 1. For example [300, 1] gives 300/1. The array must hold at
                            // least two elements.
                            int val = (int)imArray.GetValue(0);
                            imGearRes.XNumerator = val;
                            val = (int)imArray.GetValue(1);
                            imGearRes.XDenominator = val;
                        }
                    }
            }

            imGearLeaf = GX(A, (ImGearTIFTagIDs)283);
            if (imGearLeaf != null)
            {
                if (imGearLeaf.Data is ImGearRationalInt)
                {
                    ImGearRationalInt imGearRat = (ImGearRationalInt)imGearLeaf.Data;
                    imGearRes.YNumerator = imGearRat.Numerator;
                    imGearRes.YDenominator = imGearRat.Denominator;
                }
                else
                    if (imGearLeaf.Data is System.Array)
                    {
                        System.Array imArray = (System.Array)imGearLeaf.Data;
                        if (imArray.GetValue(0) is ImGearRationalInt)
                        {
                            ImGearRationalInt imGearRat = (ImGearRationalInt)imArray.GetValue(0);
                            imGearRes.YNumerator = imGearRat.Numerator;
                            imGearRes.YDenominator = imGearRat.Denominator;
                        }
                        else
                        {
                            int val = (int)imArray.GetValue(0);
                            imGearRes.YNumerator = val;
                            val = (int)imArray.GetValue(1);
                            imGearRes.YDenominator = val;
                        }
                    }
            }

            // A zero denominator on either axis discards both axes and the unit, so callers never
            // receive a ratio that would divide by zero.
            if (imGearRes.YDenominator == 0 || imGearRes.XDenominator == 0)
            {
                imGearRes.YNumerator = imGearRes.XNumerator = 0;
                imGearRes.YDenominator = imGearRes.XDenominator = 1;
                imGearRes.Units = ImGearResolutionUnits.INCHES;
            }

            return imGearRes;
        }

        #endregion public static functions

        #region private static helper functions

        /// <summary>
        /// Both lookups use binary search, so NI and OI must stay sorted in ascending order. An
        /// unsorted table makes tags go missing here. NI lists the tags that ZBB rebuilds from
        /// metadata instead of copying.
        /// </summary>
        private static bool KBB(ImGearTIFTagIDs A)
        {
            return Array.BinarySearch<ImGearTIFTagIDs>(NI, A) >= 0;
        }

        private static bool LBB(ImGearTIFTagIDs A)
        {
            return Array.BinarySearch<ImGearTIFTagIDs>(OI, A) >= 0;
        }

        #endregion private static helper functions

        #region private methods

        /// <summary>
        /// Copies one source entry into the output. A is the source directory base and B is the
        /// output header start. Values of up to four bytes (C.J) stay inline in the entry. Larger
        /// values are copied from D at C.E + A to the current end of E. The entry then records that
        /// spot as an offset from B.
        /// </summary>
        private XSB MBB(long A, long B, XSB C, FH D, FH E)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = C.B;
            xsb.C = C.C;
            xsb.D = C.D;
            if (C.J <= 4)
            {
                xsb.E = C.E;
            }
            else
            {
                xsb.E = (int)(E.PB - B);
                long positionSave = D.PB;
                D.SB(C.E + A, EZ.A);
                E.XB(D.PC(C.J));
                // Pads to an even offset from B, so the next overflow block or directory starts on
                // a word boundary. For example, 7 bytes written at offset 100 end at 107, and one
                // zero byte moves the end to 108.
                if (((E.PB - B) & 1L) == 1L)
                {
                    E.XB((byte)0);
                }
                // Restores the source position, because WBB and VBB depend on D staying where the
                // directory reader left it.
                D.SB(positionSave, EZ.A);
            }

            return xsb;
        }

        /// <summary>
        /// Builds a string entry for tag A from a metadata leaf. When the leaf is missing, null or
        /// not a string, the entry keeps count 1, type 2 and a zero value. The count becomes the
        /// encoded byte length.
        /// </summary>
        private XSB NBB(ImGearTIFTagIDs A, long B, ImGearMetadataNode C, FH D)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = (ushort)(int)A;
            xsb.D = 1;
            xsb.C = 2;

            ImGearMetadataLeaf imComponentLeaf = C as ImGearMetadataLeaf;
            if (imComponentLeaf != null)
            {
                if (imComponentLeaf.Data != null)
                {
                    if (imComponentLeaf.Data is string)
                    {
                        string stringData = (string)imComponentLeaf.Data;
                        // Appends the KBC.B(4138) text when the string is empty or does not
                        // already end in '\0'.
                        if (stringData.Length == 0 || stringData[stringData.Length - 1] != '\0')
                            stringData += KBC.B(4138);
                        byte[] arrayData = NQ.A(stringData);
                        xsb.D = arrayData.Length;
                        // Data that fits in four bytes is zero-padded and stored inline. For
                        // example, 3 bytes become 4, with one trailing zero byte. ZY.G turns those
                        // bytes into the entry value using D.FC.
                        if (arrayData.Length <= 4)
                        {
                            if (arrayData.Length < 4)
                            {
                                byte[] byteArray = new byte[4];
                                for (int b = 0; b < arrayData.Length; b++)
                                {
                                    byteArray[b] = arrayData[b];
                                }
                                arrayData = byteArray;
                            }
                            xsb.E = ZY.G(arrayData, 0, D.FC);
                        }
                        else
                        {
                            // Longer data goes at the current output end, and its offset from B is
                            // stored. The data is then padded to an even length, as in MBB.
                            xsb.E = (int)(D.PB - B);
                            D.XB(arrayData);
                            if (((D.PB - B) & 1L) == 1L)
                            {
                                D.XB((byte)0);
                            }
                        }
                    }
                }
            }

            return xsb;
        }

        /// <summary>
        /// Builds the entry for tag 700 by serialising the metadata tree with HSB.GB. It uses the
        /// same inline-or-overflow rule as NBB, with no even-length padding. When B is not a tree,
        /// the entry stays at count 1 with a zero value.
        /// </summary>
        private XSB OBB(long A, ImGearMetadataNode B, FH C)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = 700;
            xsb.D = 1;
            xsb.C = 1;

            ImGearMetadataTree imBranchComponent = B as ImGearMetadataTree;
            if (imBranchComponent != null)
            {
                byte[] arrayData = HSB.GB(imBranchComponent);
                xsb.D = arrayData.Length;
                if (arrayData.Length <= 4)
                {
                    if (arrayData.Length < 4)
                    {
                        byte[] byteArray = new byte[4];
                        for (int b = 0; b < arrayData.Length; b++)
                        {
                            byteArray[b] = arrayData[b];
                        }
                        arrayData = byteArray;
                    }
                    xsb.E = ZY.G(arrayData, 0, C.FC);
                }
                else
                {
                    xsb.E = (int)(C.PB - A);
                    C.XB(arrayData);
                }
            }

            return xsb;
        }

        /// <summary>
        /// Same pattern as OBB, but for tag 33723, with the bytes produced by XTB.M from the
        /// metadata tree.
        /// </summary>
        private XSB PBB(long A, ImGearMetadataNode B, FH C)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = 33723;
            xsb.D = 1;
            xsb.C = 1;

            ImGearMetadataTree imBranchComponent = B as ImGearMetadataTree;
            if (imBranchComponent != null)
            {
                byte[] arrayData = XTB.M(imBranchComponent);
                xsb.D = arrayData.Length;
                if (arrayData.Length <= 4)
                {
                    if (arrayData.Length < 4)
                    {
                        byte[] byteArray = new byte[4];
                        for (int b = 0; b < arrayData.Length; b++)
                        {
                            byteArray[b] = arrayData[b];
                        }
                        arrayData = byteArray;
                    }
                    xsb.E = ZY.G(arrayData, 0, C.FC);
                }
                else
                {
                    xsb.E = (int)(C.PB - A);
                    C.XB(arrayData);
                }
            }

            return xsb;
        }

        /// <summary>
        /// Writes the sub-directories split out of the metadata tree and returns an entry that
        /// points at the first one. The entry value is fixed before anything is written, so it is
        /// the current output position relative to A.
        /// </summary>
        private XSB QBB(long A, ImGearMetadataNode B, FH C)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = 34665;
            xsb.C = 4;
            xsb.D = 1;
            xsb.E = (int)(C.PB - A);

            ImGearMetadataTree imBranchComponent = B as ImGearMetadataTree;
            if (imBranchComponent != null)
            {
                int rdSize = (int)(C.PB - A);
                ImGearMetadataTree IImBranchComponent = null;
                ImGearMetadataTree JImBranchComponent = null;
                ImGearMetadataTree KImBranchComponent = null;
                // XVB.BB selects the tree to write, and XVB.L splits out up to three further
                // trees, I, J and K. It also updates rdSize, which starts as the current output
                // offset from A.
                ImGearMetadataTree CImBranchComponent = XVB.BB(imBranchComponent, (ImGearMetadataFormats)1100, 20);
                XVB.L(CImBranchComponent, ref rdSize, ref IImBranchComponent, ref JImBranchComponent, ref KImBranchComponent);
                // Directory offsets are relative to A. The first link is therefore the size of the
                // main block plus the current output position minus A.
                if (IImBranchComponent != null || KImBranchComponent != null)
                    rdSize = (int)(YSB.Y(CImBranchComponent) - A + C.PB);
                else
                    rdSize = 0;
                // Writing goes in the order C, I, J, K. Each directory's next link is either the
                // running offset of the directory after it, or 0 when no later tree exists. K is
                // always written last with a zero link.
                YSB.Z(CImBranchComponent, C, (int)A, rdSize);
                if (IImBranchComponent != null)
                {
                    if (JImBranchComponent != null || KImBranchComponent != null)
                        rdSize += YSB.Y(IImBranchComponent);
                    else
                        rdSize = 0;
                    YSB.Z(IImBranchComponent, C, (int)A, rdSize);
                    if (JImBranchComponent != null)
                    {
                        if (KImBranchComponent != null)
                            rdSize += YSB.Y(JImBranchComponent);
                        else
                            rdSize = 0;
                        int bytesWrittenJ = YSB.Z(JImBranchComponent, C, (int)A, rdSize);
                    }
                }
                if (KImBranchComponent != null)
                {
                    int bytesWrittenK = YSB.Z(KImBranchComponent, C, (int)A, 0);
                }
            }

            return xsb;
        }

        /// <summary>
        /// Builds the entry for tag 34377 from WXB.Q bytes. A null or empty result leaves count 1
        /// and value 0, so the entry is still written but carries no data.
        /// </summary>
        private XSB RBB(long A, ImGearMetadataNode B, FH C)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = 34377;
            xsb.D = 1;
            xsb.C = 1;
            xsb.E = 0;

            ImGearMetadataTree imBranchComponent = B as ImGearMetadataTree;
            if (imBranchComponent != null)
            {
                byte[] arrayData = WXB.Q(imBranchComponent);
                if (arrayData != null && arrayData.Length > 0)
                {
                    xsb.D = arrayData.Length;
                    if (arrayData.Length <= 4)
                    {
                        if (arrayData.Length < 4)
                        {
                            byte[] byteArray = new byte[4];
                            for (int b = 0; b < arrayData.Length; b++)
                            {
                                byteArray[b] = arrayData[b];
                            }
                            arrayData = byteArray;
                        }
                        xsb.E = ZY.G(arrayData, 0, C.FC);
                    }
                    else
                    {
                        xsb.E = (int)(C.PB - A);
                        C.XB(arrayData);
                    }
                }
            }

            return xsb;
        }

        /// <summary>
        /// Chooses how to produce one entry of the rebuilt directory. Tags in NI come from the
        /// metadata node in C.C through the matching builder, and any unlisted NI tag is treated as
        /// a string. All other tags are copied from the source through MBB.
        /// </summary>
        private XSB SBB(long A, long B, CTB C, FH D, FH E)
        {
            XSB xsb;
            if (KBB(C.B.H))
            {
                if (C.B.H == (ImGearTIFTagIDs)700)
                {
                    xsb = this.OBB(B, C.C, E);
                }
                else
                    if (C.B.H == (ImGearTIFTagIDs)33723)
                    {
                        xsb = this.PBB(B, C.C, E);
                    }
                    else
                        if (C.B.H == (ImGearTIFTagIDs)1100 || C.B.H == (ImGearTIFTagIDs)34665)
                        {
                            xsb = this.QBB(B, C.C, E);
                        }
                        else
                            if (C.B.H == (ImGearTIFTagIDs)34377)
                            {
                                xsb = this.RBB(B, C.C, E);
                            }
                            else
                            {
                                xsb = this.NBB(C.B.H, B, C.C, E);
                            }
            }
            else
            {
                xsb = this.MBB(A, B, C.A, D, E);
            }

            return xsb;
        }

        /// <summary>
        /// Copies a source sub-directory during a straight copy. It reads the directory at C.E + A
        /// in the source and writes it at the current output end through XBB, with a zero next
        /// link. The returned entry points there, as an offset from B.
        /// </summary>
        private XSB TBB(long A, long B, XSB C, FH D, FH E)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = C.B;
            xsb.C = C.C;
            xsb.D = C.D;
            xsb.E = (int)(E.PB - B);
            long positionSave = D.PB;
            D.PB = C.E + A;
            YSB exifTags = new YSB((int)A);
            exifTags.M(D);
            this.XBB(B, exifTags, D, E, true);
            // Restores the source position after the nested directory read has moved it.
            D.PB = positionSave;
            return xsb;
        }

        /// <summary>
        /// Reserves a placeholder block of C.D zero values for the offset entry and forces type 4.
        /// VBB later overwrites each slot through E.L once the data has been copied.
        /// </summary>
        private XSB UBB(long A, long B, XSB C, FH D, FH E)
        {
            XSB xsb;
            xsb = default(XSB);
            xsb.B = C.B;
            xsb.C = 4;
            xsb.D = C.D;
            xsb.E = (int)(E.PB - B);
            for (int b = 0; b < C.D; b++)
            {
                E.XB(0);
            }
            return xsb;
        }

        /// <summary>
        /// Copies the image data blocks. Entry C supplies each block's size and entry D its source
        /// position relative to A. The slot for block b in placeholder E is set to the output
        /// offset from B where that block's bytes start.
        /// </summary>
        private XSB VBB(long A, long B, XSB C, XSB D, XSB E, FH F, FH G)
        {
            // The two arrays must hold the same number of values. Otherwise block b would have no
            // matching size or position, so the file is rejected as corrupted.
            if (C.D != D.D)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_FILE_CORRUPTED, KBC.B(4141));
            }
            long bytesReadBefore = F.PB;
            for (int b = 0; b < D.D; b++)
            {
                uint size = C.K(F, A, b);
                uint position = D.K(F, A, b);
                F.SB(position + A, EZ.A);
                E.L(G, B, b, (uint)(G.PB - B));
                G.XB(F.PC((int)size));
            }
            // The source position is put back to where the loop began, leaving the directory
            // reader's position unchanged.
            long bytesReadAfter = F.SB(bytesReadBefore, EZ.A);
            return E;
        }

        /// <summary>
        /// Fills C with one output entry per source entry in directory B. Offset entries get
        /// placeholders, size entries and other tags are copied, and tag 34665 is copied as a
        /// nested directory.
        /// </summary>
        private void WBB(long A, YSB B, XSB[] C, FH D, FH E)
        {
            int sizeIndex = -1;
            int offsetIndex = -1;
            for (int b = 0; b < B.B.Length; b++)
            {
                switch ((ImGearTIFTagIDs)B.B[b].B)
                {
                    case (ImGearTIFTagIDs)273:
                    case (ImGearTIFTagIDs)324:
                        // Only the first offset tag and the first size tag count. A second one of
                        // either kind raises a warning, and that duplicate is then copied like an
                        // ordinary tag.
                        if (offsetIndex < 0)
                        {
                            offsetIndex = b;
                        }
                        else
                        {
                            ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, KBC.B(4372));
                        }
                        C[b] = this.UBB(B.H, A, B.B[b], D, E);
                        break;
                    case (ImGearTIFTagIDs)279:
                    case (ImGearTIFTagIDs)325:
                        if (sizeIndex < 0)
                        {
                            sizeIndex = b;
                        }
                        else
                        {
                            ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, KBC.B(4242));
                        }
                        C[b] = this.MBB(B.H, A, B.B[b], D, E);
                        break;
                    case (ImGearTIFTagIDs)34665:
                        C[b] = this.TBB(B.H, A, B.B[b], D, E);
                        break;
                    default:
                        C[b] = this.MBB(B.H, A, B.B[b], D, E);
                        break;
                }
            }
            // Image data is copied only after every other entry has written its overflow data. It
            // is skipped when either the size tag or the offset tag is absent, and the placeholder
            // then stays zero.
            if (sizeIndex >= 0 && offsetIndex >= 0)
            {
                C[offsetIndex] = this.VBB(B.H, A, B.B[sizeIndex], B.B[offsetIndex], C[offsetIndex], D, E);
            }
        }

        /// <summary>
        /// Copies one source directory B to the current output position. A is the output header
        /// start. E marks the last directory in the file, which gets a zero next link.
        /// </summary>
        private void XBB(long A, YSB B, FH C, FH D, bool E)
        {
            // The layout is a two-byte count, 12 blank bytes per entry and a four-byte link. For
            // example, 10 entries take 2 + 120 + 4 = 126 bytes, and overflow data begins straight
            // after them.
            D.XB((ushort)B.B.Length);
            long entriesPosition = D.PB;
            byte[] emptyEntry = new byte[12];
            for (int b = 0; b < B.B.Length; b++)
            {
                D.XB(emptyEntry);
            }
            D.XB((uint)0);

            XSB[] entries = new XSB[B.B.Length];
            this.WBB(A, B, entries, C, D);
            long endPosition = D.PB;

            // Seeks back over the blank entries and writes each as tag, type, count and value. The
            // sizes are 2 + 2 + 4 + 4, which matches the 12 bytes reserved for each entry.
            long bytesWritten = D.SB(entriesPosition, EZ.A);
            for (int b = 0; b < entries.Length; b++)
            {
                XSB xsb = entries[b];
                D.XB(xsb.B);
                D.XB(xsb.C);
                D.XB((uint)xsb.D);
                D.XB((uint)xsb.E);
            }

            // The next link points to endPosition, relative to A, because the caller writes the
            // following directory exactly there after this method seeks to the end.
            D.XB((uint)(E ? 0L : endPosition - A));
            endPosition = D.SB(endPosition, EZ.A);
        }

        /// <summary>
        /// Merges source directory A with metadata tree B into the entry list that ZBB writes.
        /// CTB.A holds the source entry, CTB.B the output entry and CTB.C the metadata node.
        /// </summary>
        private CTB[] YBB(YSB A, ImGearMetadataTree B)
        {
            List<CTB> imInfoSource = new List<CTB>();
            for (int b = 0; b < A.B.Length; b++)
            {
                // An NI tag from the source is kept only when B has a node for it, so deleting the
                // node from the metadata drops the tag. Other tags are kept as they are.
                if (KBB(A.B[b].H))
                {
                    ImGearMetadataNode ImComponent = B.Children.LookUp(A.B[b].H);
                    if (ImComponent != null)
                    {
                        CTB XCTB1;
                        XCTB1 = default(CTB);
                        XCTB1.A = A.B[b];
                        XCTB1.B = A.B[b];
                        XCTB1.C = ImComponent;
                        imInfoSource.Add(XCTB1);
                    }
                }
                else
                {
                    CTB XCTB2;
                    XCTB2 = default(CTB);
                    XCTB2.A = A.B[b];
                    XCTB2.B = A.B[b];
                    imInfoSource.Add(XCTB2);
                }
            }
            // NI tags found in the metadata but not in the source are added after all source
            // entries, in NI order. Their CTB.A stays default, because they have no source data.
            for (int b = 0; b < NI.Length; b++)
            {
                ImGearMetadataNode ImComponent = B.Children.LookUp(NI[b]);
                if (ImComponent != null)
                {
                    bool found = false;
                    for (int c = 0; c < A.B.Length; c++)
                    {
                        if (A.B[c].H == NI[b])
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                    {
                        CTB srcImInfoSource;
                        srcImInfoSource = default(CTB);
                        srcImInfoSource.B.B = (ushort)NI[b];
                        srcImInfoSource.C = ImComponent;

                        imInfoSource.Add(srcImInfoSource);
                    }
                }
            }

            return imInfoSource.ToArray();
        }

        /// <summary>
        /// Writes the rebuilt directory for the chosen image. It works like XBB, but takes its
        /// entries from YBB and dispatches non-data tags through SBB, so NI tags come from metadata
        /// E.
        /// </summary>
        private void ZBB(long A, YSB B, FH C, FH D, ImGearMetadataTree E, bool F)
        {
            CTB[] entries = this.YBB(B, E);
            D.XB((ushort)entries.Length);
            long entriesPosition = D.PB;
            byte[] emptyEntry = new byte[12];
            for (int b = 0; b < entries.Length; b++)
            {
                D.XB(emptyEntry);
            }
            D.XB((uint)0);

            int sizeIndex = -1;
            int offsetIndex = -1;
            for (int b = 0; b < entries.Length; b++)
            {
                switch (entries[b].B.H)
                {
                    case (ImGearTIFTagIDs)273:
                    case (ImGearTIFTagIDs)324:
                        if (offsetIndex < 0)
                        {
                            offsetIndex = b;
                        }
                        else
                        {
                            ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, KBC.B(4372));
                        }
                        entries[b].B = this.UBB(B.H, A, entries[b].A, C, D);
                        break;
                    case (ImGearTIFTagIDs)279:
                    case (ImGearTIFTagIDs)325:
                        if (sizeIndex < 0)
                        {
                            sizeIndex = b;
                        }
                        else
                        {
                            ImGearWarning.D(ImGearErrorCodes.ERR_FILE_CORRUPTED, KBC.B(4242));
                        }
                        entries[b].B = this.MBB(B.H, A, entries[b].A, C, D);
                        break;
                    default:
                        entries[b].B = this.SBB(B.H, A, entries[b], C, D);
                        break;
                }
            }
            // The data copy again comes after all other overflow data and is skipped when either
            // the size tag or the offset tag is absent.
            if (sizeIndex >= 0 && offsetIndex >= 0)
            {
                entries[offsetIndex].B = this.VBB(B.H, A, entries[sizeIndex].A, entries[offsetIndex].A, entries[offsetIndex].B, C, D);
            }

            long endPosition = D.PB;
            long bytesWritten = D.SB(entriesPosition, EZ.A);
            for (int b = 0; b < entries.Length; b++)
            {
                XSB xsb = entries[b].B;
                D.XB(xsb.B);
                D.XB(xsb.C);
                D.XB((uint)xsb.D);
                D.XB((uint)xsb.E);
            }

            // The link works as in XBB: the next directory starts at endPosition unless F marks
            // this as the last directory.
            D.XB((uint)(F ? 0L : endPosition - A));
            endPosition = D.SB(endPosition, EZ.A);
        }

        /// <summary>
        /// Copies the TIFF stream A into B and rebuilds directory number D, counting only
        /// directories that YSB.W accepts, from metadata C. When C is null, that directory is
        /// copied unchanged.
        /// </summary>
        private void ACB(FH A, FH B, ImGearMetadataTree C, int D)
        {
            long seek = A.PB;

            // read TIFF Header
            VSB sourceTSB = new VSB((int)seek);
            sourceTSB.O(A);
            short version = sourceTSB.R;
            // Only a header whose version field is 42 is accepted. Any other value is rejected as
            // corrupted.
            if (version != 42)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_FILE_CORRUPTED, KBC.B(4510));
            }

            // read TIFF Layout
            uint addressPos = (uint)A.JC();
            List<uint> offsetList = new List<uint>();
            List<YSB> tagList = new List<YSB>();
            YSB tag = null;
            // The directory chain is followed until a next offset of 0 or one already seen.
            // offsetList stays sorted so that BinarySearch can find repeats, and a looping chain
            // therefore ends after one pass.
            offsetList.Add(addressPos);

            int position;
            do
            {
                // read the address of this TIFF Layout
                A.SB(addressPos + sourceTSB.U, EZ.A);
                tag = new YSB(sourceTSB.U);
                tag.M(A);    // read TIFF Layout
                tagList.Add(tag);

                position = offsetList.BinarySearch(tag.I);
                if (position >= 0)
                {
                    // if it has been found it must be for the last layout, now set to zero to break out the loop.
                    addressPos = 0;
                }
                else
                {
                    // if not already defined then set the address of next layout.
                    addressPos = tag.I;

                    // BinarySearch returns the bitwise complement of the insert point when the
                    // value is not found. Inserting at ~position keeps the list sorted.
                    offsetList.Insert(~position, addressPos);
                }
            } while (addressPos != 0);

            // write TIFF Header
            long seekSave = B.PB;
            // The output uses the source's FC setting for all later writes. The first directory
            // offset points just past the four-byte offset field: 8 bytes after seekSave for an
            // 8-byte header.
            B.FC = A.FC;
            B.XB(sourceTSB.S);
            B.XB(sourceTSB.R);
            B.XB((uint)(B.PB + 4L - seekSave));

            int layoutIndex = -1;
            int i;
            // Directories before the target are copied as they are. The loop stops at the D-th
            // accepted directory without writing it, and that directory is written below.
            for (i = 0; i < tagList.Count; i++)
            {
                if (YSB.W(tagList[i], false, false))
                {
                    layoutIndex++;
                    if (layoutIndex == D)
                        break;
                }

                this.XBB(seekSave, tagList[i], A, B, i == (tagList.Count - 1));
            }
            // With metadata given, reaching the end without a break means there is no image number
            // D.
            if (i == tagList.Count && C != null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_IMAGE_ID_NOT_FOUND, KBC.B(4599));
            }

            if (C == null)
            {
                this.XBB(seekSave, tagList[i], A, B, i == (tagList.Count - 1));
            }
            else
            {
                this.ZBB(seekSave, tagList[i], A, B, C, i == (tagList.Count - 1));
            }
            i++;

            for (; i < tagList.Count; i++)
            {
                this.XBB(seekSave, tagList[i], A, B, i == (tagList.Count - 1));
            }
        }

        #endregion private methods

        #region public override methods

        /// <summary>
        /// Rebuilds the image selected by D from stream A into B. The metadata must be a format-20
        /// tree, and the root tree is what ZBB merges from.
        /// </summary>
        public override void FO(FH A, FH B, ImGearMetadataHead C, int D)
        {
            if (C.Format != (ImGearMetadataFormats)20
                || C.Child == null || !(C.Child is ImGearMetadataTree))
            {
                ImGearException.ThrowError(ImGearErrorCodes.MetadataFolderNotFound, KBC.B(4702));
            }

            this.ACB(A, B, (ImGearMetadataTree)C.Child, D);
        }


        /// <summary>
        /// Saves page A into B. Unless the mode is OVERWRITE and GO finds an existing file, a new
        /// header is written using the byte order chosen by opt.N. Otherwise the existing
        /// directories are counted and writing moves to offset 0 from EZ.C.
        /// </summary>
        public override void BP(ImGearRasterPage A, FH B, int C, ImGearCompressions D, ImGearSavingModes E, ImGearSaveOptions F, CY G)
        {
            ZSB opt = (ZSB)G;

            int layoutCount = 0;
            int pageCount = 0;

            if (D == ImGearCompressions.Undefined)
            {
                D = ImGearCompressions.NONE;
            }

            DY position = new DY();
            if (E != ImGearSavingModes.OVERWRITE && this.GO(B, ref position))
            {
                layoutCount = TN(B, G);
                B.SB(0L, EZ.C);
            }
            else
            {
                XY byteOrder = (opt.N) ? XY.B : XY.A;
                VSB plSource = new VSB(byteOrder);
                plSource.W(B);
            }
            // INSERT replaces the caller's index C with the current directory count. APPEND keeps
            // the page count equal to that count, and other modes add one.
            if (E == ImGearSavingModes.INSERT)
            {
                C = layoutCount;
            }
            if (E == ImGearSavingModes.APPEND)
            {
                pageCount = layoutCount;
            }
            else
            {
                pageCount = layoutCount + 1;
            }
            // BCB returns the offset where the new directory starts, and ECB links that directory
            // into the chain at index C.
            int size = this.BCB(A, B, C, pageCount, D, G, 0, true, F);
            this.ECB(B, C, layoutCount, size, E);
            if (opt.Q)
            {
                this.FCB(B, C, layoutCount, E);
            }
            // A thumbnail is added only for a file that will hold a single page. It becomes the
            // next directory, uncompressed and without the basic and text tags (H false), and is
            // linked with INSERT mode.
            if (CCB(opt, A.Metadata) && pageCount == 1)
            {
                ImGearRasterPage thumbnail = null;
                if (F != null)
                {
                    thumbnail = MP(A, F.Thumbnail);
                }
                if (thumbnail != null)
                {
                    B.SB(0L, EZ.C);
                    C++;
                    layoutCount++;
                    pageCount++;
                    size = this.BCB(thumbnail, B, C, pageCount, ImGearCompressions.NONE, opt, 0, false, ImGearSaveOptions.H);
                    this.ECB(B, C, layoutCount, size, ImGearSavingModes.INSERT);
                }
            }
        }

        #endregion public override methods

        /// <summary>
        /// Compresses A and writes its image data and directory to B, returning the stream position
        /// where the directory starts. H controls whether basic and text tags are set, and the
        /// opt.W flag chooses whether the directory goes before or after the image data.
        /// </summary>
        public int BCB(ImGearRasterPage A, FH B, int C, int D, ImGearCompressions E, CY F, int G, bool H, ImGearSaveOptions I)
        {
            ZSB opt = (ZSB)F;

            FX image;
            // EXIFJPEG is compressed through the JPEG filter's own save options, with G cleared.
            // Any other compression comes from the base class. A null result means the compression
            // is not supported for TIFF.
            if (E == ImGearCompressions.EXIFJPEG)
            {
                PZB.BYB options;
                NVB jpegSaver = (NVB)ImGearFileFormats.Filters.Get((ImGearFormats)46);
                NVB.LVB exifSaveOptions = (NVB.LVB)jpegSaver.MO();
                options = new PZB.BYB(exifSaveOptions);
                options.G = false;

                image = PZB.KD(A, options, true, I);
            }
            else
            {
                image = base.DP(A, F, E, I);
            }
            if (image == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FORMAT_COMPRESSION_NOT_SUPPORTED, KBC.B(95), (int)ImGearFormats.TIFF, (int)E);
            }
            #region using decompressor

            using (image)
            {
                #region write IFD

                WSB writer = new WSB();
                writer.BG = opt;

                writer.WP(A, E, opt, image);

                // configure TIFF internal tags
                writer.BQ();

                // The embed decision is taken before the tags are configured, so the same value
                // controls the GIS and IPTC handling further down.
                bool embedIPTC = this.CCB(opt, A.Metadata);
                if (H)
                {
                    // Configure basic tags into the Writer
                    writer.GQ(A, C, D, opt);

                    // Configure text tags
                    writer.IQ(A.Metadata, opt);
                }

                // It's important that following methods must be called after above tags
                // because following may set up tags which may also be set up by those
                // tags and may overwrite them.

                // Configure user-defined tags
                writer.HQ(A.Metadata != null ? (ImGearMetadataTree)A.Metadata.Child : null);
                
                // Configure geotiff tags
                writer.EQ(image);

                // configure DIB tags
                writer.FQ(A, image);

                ImGearMetadataTree gis = null;
                ImGearMetadataTree iptc = null;
                ImGearMetadataTree geotiff = null;
                int offset = 0;
                if (embedIPTC)
                {
                    #region GIS

                    ImGearMetadataTree foundGIS = (A.Metadata != null) ? (ImGearMetadataTree)A.Metadata.Child : null;
                    ImGearMetadataTree originalGIS = null;

                    // When opt.IB is set, an existing GIS tree is located according to the
                    // metadata format. It is the root for format 20, child 20 for format 1300, and
                    // child 20 under JPEG tag 65505 for format 46. It is cloned so the page's own
                    // metadata is left unmodified.
                    if (A.Metadata != null && A.Metadata.Child != null && opt.IB)
                    {
                        ImGearMetadataNode grabGIS = null;
                        if (foundGIS.Format == (ImGearMetadataFormats)20)
                        {
                            grabGIS = foundGIS;
                        }
                        else if ((int)foundGIS.Format == 1300)
                        {
                            grabGIS = foundGIS.Children.M((ImGearTIFTagIDs)20);
                        }
                        else if (foundGIS.Format == (ImGearMetadataFormats)46)
                        {
                            grabGIS = foundGIS.Children.M((ImGearJPEGTagIDs)65505, (ImGearTIFTagIDs)20);
                        }

                        if (grabGIS != null)
                        {
                            // we now need to duplicate the gis tree so we add it as master
                            originalGIS = (ImGearMetadataTree)grabGIS.Clone();
                        }
                    }

                    // always generate a gis for IPTC
                    if (originalGIS == null)
                    {
                        originalGIS = XVB.W();
                    }

                    // grab the IPTC and add it to the output
                    ImGearMetadataTree merge = (ImGearMetadataTree)originalGIS.Children.M((ImGearEXIFTagIDs)1100);
                    // The tree must have a 1100 child for XVB.Z to fill with the image details.
                    // XVB.L then splits the tree into the gis, iptc and geotiff parts used below.
                    if (merge == null)
                    {
                        merge = XVB.X();
                        originalGIS.Children.Add(merge);
                    }

                    XVB.Z(merge, A.DIB, E, image);
                    XVB.L(originalGIS, ref offset, ref gis, ref iptc, ref geotiff);

                    #endregion GIS
                }

                #region create Original$Values$GIS

                // now handle writing Original$Values$GIS
                // this node is a raw dump from the file we loaded from and the root is the Original$Values$GIS
                if (A.Metadata != null)
                {
                    ImGearMetadataTree stamp = HSB.AC(A.Metadata);
                    if (stamp != null)
                    {
                        // make a clone of the object from the original file so we 
                        // don't modify what if you chose append as an option to save
                        // other changed that aren't being saved
                        ImGearMetadataTree stampClone = stamp.Clone() as ImGearMetadataTree;

                        // make sure the output format is TIFF
                        HSB.MC(stampClone, ImGearFormats.TIFF);

                        // The cloned stamp is serialised and stored in writer.WL as a byte leaf
                        // under tag 700, replacing any earlier 700 node. The gis part is merged in
                        // first when one exists.
                        HSB.NC(stampClone, writer.WL);

                        if (gis != null)
                        {
                            HSB.OC(stampClone, gis);
                        }

                        // convert first into an array of bytes
                        byte[] data = HSB.GB(stampClone);

                        // now remove the Original$Values$GIS node
                        writer.WL.Children.Remove(700);

                        // now add the data as a byte leaf
                        if (data != null)
                        {
                            ImGearMetadataLeaf origLeaf = new ImGearMetadataLeaf((ImGearMetadataFormats)3000, 700, data, ImGearNativeDataTypes.BYTE, false);
                            writer.WL.Children.AddOrdered(origLeaf);
                        }
                    }
                }

                // Sorting puts writer.WL in tag order before offsets are worked out and the tags
                // are written.
                writer.WL.Children.Sort();

                #endregion created Original$Values$GIS

                #region offsetting and writing IFD tags

                int seek;
                if (opt.W == false)
                {
                    // get seek position and align on word boundary
                    long start = B.PB;
                    // Rounds an odd position up to the next even one. For example, 1001 becomes
                    // 1002, because (1001 >> 1) << 1 is 1000 and the difference 1 is added. An
                    // even 1000 stays as it is.
                    start += start - ((start >> 1) << 1);
                    B.SB(start, EZ.A);

                    // record where the IFD actually starts so we can return it
                    seek = (int)start;

                    // resolve tag overflow and then write any overflow information after
                    // the Image Data which is much more efficient than writing it before 
                    // the image data.
                    int XPosition = XVB.J(writer.WL, gis, iptc, geotiff, (int)start);
                    // XVB.J places the overflow data using start. The stream then moves by
                    // XPosition with origin EZ.B, so the image data follows the reserved directory
                    // space.
                    B.SB(XPosition, EZ.B);

                    #region compress data

                    this.UP(A, B, writer, image);
                    long writeSeek = B.PB;
                    writer.KQ(G);

                    // write the metatags so the first tag is the GIS tag which we need to update
                    B.SB(start, EZ.A);
                    // The directory is written back at start, after the image data is in place and
                    // KQ has run. The stream then returns to writeSeek, so later writes follow the
                    // image data.
                    this.DCB(B, writer.WL, gis, iptc, geotiff, G);

                    B.SB(writeSeek, EZ.A);

                    #endregion compress data
                }
                else
                {
                    #region only compress data (W == true)

                    // In this branch the image data is written first, and the directory is aligned
                    // and written right after it.
                    this.UP(A, B, writer, image);

                    // get seek position and align on word boundary
                    uint start = (uint)B.PB;
                    start += start - ((start >> 1) << 1);
                    B.SB(start, EZ.A);

                    // resolve tag overflow
                    int XPosition = XVB.J(writer.WL, gis, iptc, geotiff, (int)start);

                    writer.KQ(G);

                    // record where the IFD actually starts so we can return it
                    seek = (int)start;

                    this.DCB(B, writer.WL, gis, iptc, geotiff, G);

                    #endregion only compress data
                }

                #endregion offsetting and writing IFD tags

                return seek;
                #endregion write IFD
            }

            #endregion using decompressor
        }
	}
}
