/*
 * Turns a binary CGM element stream into an ImageGear vector drawing, one picture at a time. TC
 * checks how a stream begins, UC counts its pictures, and VC picks picture B, runs ReadElements
 * over it and then derives K and the colour space L from the resulting extent. ReadElements hands
 * each element header to a reader. A reader either updates precision settings, attribute state (N
 * while R is set, M otherwise) and the bundle tables in SB, or builds entities under the current
 * parent through UUD calls. Every number is read through ReadBits, which keeps a bit cursor in P
 * and scratch bytes in O, so a precision element must come before the values it governs. Open
 * figures, tile arrays and unfinished text live in UB, AC and WB between the element that sets
 * them and the one that clears them.
 */
using System;
using System.Collections;
using ImageGear.Core;
using ImageGear.Vector;

namespace A
{
    /// <summary>
    /// Derives from NCE, whose inherited fields (M, N, SB, VB, the precision settings and others)
    /// carry the state shared by every reader below; IC overrides the base reset with this reader's
    /// starting values.
    /// </summary>
    internal class OCE : NCE
    {
        /// <summary>
        /// Colour-space id used for the 1-bit tile pages, and by VC when a colour table was read
        /// and the largest colour index is under 256; the number is passed on as it stands.
        /// </summary>
        private const ImGearColorSpaceIDs IndexedColorSpaceId = (ImGearColorSpaceIDs)3;
        /// <summary>
        /// Colour-space id VC picks in every other successful case.
        /// </summary>
        private const ImGearColorSpaceIDs DirectColorSpaceId = (ImGearColorSpaceIDs)1;

        /// <summary>
        /// Colours named by transparent-cell-colour elements. ReadTransparentCellColor keeps at
        /// most one matching entry per colour, and ReadCellArray gives an alpha of 0 to every cell
        /// whose colour matches an entry.
        /// </summary>
        public ArrayList CC = new ArrayList();

        public OCE(IntPtr A, int B) : base(A, B) { }

        /// <summary>
        /// Finds B in CC and returns the position of the first match, or -1 when nothing matches or
        /// CC is empty. Callers pass MB as A: 0 compares only the index field B, any other value
        /// compares the red, green and blue of field A and ignores alpha. Example: CC holding
        /// indexes 3 and 7, with A = 0 and B.B = 7, returns 1.
        /// </summary>
        public int RC(int A, ref CCE B)
        {
            int index = 0;
            if (A == 0)
            {
                foreach (object item in CC)
                {
                    CCE color = (CCE)item;
                    if (B.B == color.B)
                    {
                        return index;
                    }

                    index++;
                }

                return -1;
            }

            foreach (object item in CC)
            {
                CCE color = (CCE)item;
                if (B.A.m_r == color.A.m_r && B.A.m_g == color.A.m_g && B.A.m_b == color.A.m_b)
                {
                    return index;
                }

                index++;
            }

            return -1;
        }

        /// <summary>
        /// Multiplies two 4x4 matrices stored column by column, with the element at row r, column c
        /// at position r + 4c, so C receives A times B. The product is built in a separate array
        /// and copied at the end, which lets C be the same array as A or B; CopySegment relies on
        /// this. Example: with A the identity, C ends equal to B.
        /// </summary>
        public static void SC(float[] A, float[] B, float[] C)
        {
            float[] product = new float[16];
            for (int i = 0; i < 4; i++)
            {
                product[i] = A[i] * B[0] + A[i + 4] * B[1] + A[i + 8] * B[2] + A[i + 12] * B[3];
                product[i + 4] = A[i] * B[4] + A[i + 4] * B[5] + A[i + 8] * B[6] + A[i + 12] * B[7];
                product[i + 8] = A[i] * B[8] + A[i + 4] * B[9] + A[i + 8] * B[10] + A[i + 12] * B[11];
                product[i + 12] = A[i] * B[12] + A[i + 4] * B[13] + A[i + 8] * B[14] + A[i + 12] * B[15];
            }

            Array.Copy(product, 0, C, 0, product.Length);
        }

        /// <summary>
        /// Resets the parser to its starting state after the base reset. The precisions are set so
        /// the first reads work: T = 2 selects the 16.16 branch of ReadReal, U, X and Z of 16 make
        /// ReadInteger read whole words, V and W of 8 read single bytes, and P = 7 puts the bit
        /// cursor on the top bit of a byte.
        /// </summary>
        public override void IC()
        {
            base.IC();
            JB = 1;
            Y = 0;
            KB = 1;
            LB = 63;
            BB = 1;
            DB = 0;
            CB = 1;
            EB = 0;
            // Fill and edge defaults: bundle indexes 1 and edge type 1. Edge visibility 0 makes
            // ApplyEdgeAttributes do nothing until an element turns it on. Interior style 4 is a
            // value ApplyFillAttributes leaves unfilled.
            N.C.A = 1;
            N.C.B = 1;
            N.C.H = 1;
            N.C.F = 0;
            N.C.E = 4;
            N.B.A = 1;
            N.D.B = 1;
            N.D.A = 0f;
            N.D.E = 0;
            // A restricted text type of -1 adds no alignment bit in ReadText.
            N.D.N = -1;
            N.D.O = 0f;
            N.D.C.A.m_a = byte.MaxValue;
            N.E.A = 1;
            // Marker type 3 is the three-stroke shape in CreateMarkerBlock.
            N.E.B = 3;
            T = 2;
            U = 16;
            V = 8;
            W = 8;
            X = 16;
            AB = 2;
            Z = 16;
            P = 7;
            // M takes N before the extent and colour resets run. Those resets then write matching
            // size and colour values into both M and N themselves.
            M = N;
            ResetVdcExtent();
            ResetColors();
        }

        /// <summary>
        /// Checks whether the stream at its current position begins like a binary metafile, and
        /// puts the stream back at that position before returning. The first word must carry
        /// element code 32 in its top 11 bits. A long-form length of 31 is accepted at once.
        /// Otherwise the parameter bytes are skipped and the next element must have code 0 or 4128.
        /// Example: bytes 00 22, two parameter bytes, then 10 22 give code 32 with length 2 and
        /// then code 4128, so the result is true.
        /// </summary>
        public static bool TC(FH A)
        {
            long position = A.PB;
            bool result = false;
            JCE header = default(JCE);
            header.C = 0;
            // The two bytes go into B then A, the order ReadWord also uses, so C reads them as one
            // big-endian word; these byte reads do not go through the bit cursor P.
            header.B = A.UB();
            header.A = A.UB();
            if ((header.C & 65504) == 32)
            {
                ushort length = (ushort)(header.C & 31);
                if (length == 31)
                {
                    result = true;
                }
                else
                {
                    A.SB(length, EZ.PB);
                    header.B = A.UB();
                    header.A = A.UB();
                    if ((header.C & 65504) == 0 || (header.C & 65504) == 4128)
                    {
                        result = true;
                    }
                }
            }

            A.SB(position, EZ.IB);
            return result;
        }

        /// <summary>
        /// Counts the elements with code 96 from the current position up to the first element with
        /// code 0 or 64, then seeks back to where it started. Parameters are skipped without being
        /// parsed. A long form walks each partition word, whose low 15 bits give its byte count and
        /// whose top bit says another partition follows, and adds a pad byte when the total is odd.
        /// The headers and partition words are read through ReadBits, and the position arithmetic
        /// here expects P to be 7.
        /// </summary>
        public int UC(FH A)
        {
            int start = (int)A.PB;
            int pictureCount = 0;
            while (true)
            {
                ushort length = 0;
                ushort code = ReadElementHeader(A, ref length);
                int position = (int)A.PB;
                if (code == 0 || code == 64)
                {
                    break;
                }

                // Short lengths are rounded up to even, so every element starts on an even byte
                // offset. Example: a length of 5 becomes 6.
                length += (ushort)(length % 2);
                if (length < 31)
                {
                    A.SB(position + length, EZ.IB);
                }
                else
                {
                    A.SB(position, EZ.IB);
                    uint total = 0u;
                    ushort partLength;
                    do
                    {
                        partLength = (ushort)ReadWord(A);
                        int size = partLength & 0x7FFF;
                        A.SB(size, EZ.PB);
                        total += (uint)size;
                    }
                    while ((partLength & 0x8000) != 0);

                    if ((total & 1u) != 0u)
                    {
                        A.SB(1L, EZ.PB);
                    }
                }

                if (code == 96)
                {
                    pictureCount++;
                }
            }

            A.SB(start, EZ.IB);
            return pictureCount;
        }

        /// <summary>
        /// Loads picture number B, counted from 0, into the drawing. TB keeps B for SkipToPicture,
        /// which ReadElements calls when it reaches the picture element; the rest of the stream is
        /// read with no byte limit, with rootBlock as the parent. Afterwards the extent in M.A is
        /// handed over, with A and B giving the lower x and y and C and D the upper. K is then
        /// derived from J and the extent's aspect, and L picks the colour space. A zero layout
        /// handle after VO raises an exception.
        /// </summary>
        public void VC(FH A, int B, OBE C)
        {
            IntPtr rootBlock = IntPtr.Zero;
            IntPtr layout = IntPtr.Zero;
            TB = B;
            UUD.ZM(H, ref layout);
            UUD.EN(H, 0);
            UUD.DO(H, ref rootBlock);
            UUD.WL(layout, rootBlock);
            ReadElements(A, rootBlock, -1);
            ImGearVectorMinMax extent = default(ImGearVectorMinMax);
            extent.m_xmin = M.A.A;
            extent.m_xmax = M.A.C;
            extent.m_ymin = M.A.B;
            extent.m_ymax = M.A.D;
            extent.m_zmin = 0f;
            extent.m_zmax = 0f;
            UUD.DN(H, ref layout);
            if (layout != IntPtr.Zero)
            {
                UUD.YL(layout, ref extent);
                UUD.GM(layout, I);
            }

            UUD.VO(H);
            UUD.DN(H, ref layout);
            if (layout != IntPtr.Zero)
            {
                UUD.XL(layout, ref extent);
                // The aspect is extent width over height. Example: 2000 wide and 1000 high with J
                // = 800 gives 2, and K = (int)(400 + 0.5) = 400. A zero height makes the aspect
                // infinite, K computes to 0 and is then raised to 1.
                float aspectRatio = (extent.m_xmax - extent.m_xmin) / (extent.m_ymax - extent.m_ymin);
                K = (int)(J / aspectRatio + 0.5);
                if (K <= 0)
                {
                    K = 1;
                }

                // The first id is chosen only when a colour table element set HB and the largest
                // colour index LB is below 256.
                if (HB && LB < 256)
                {
                    L = IndexedColorSpaceId;
                    return;
                }

                L = DirectColorSpaceId;
                return;
            }

            throw new Exception();
        }

        /// <summary>
        /// Builds one block holding the marker shape for the current marker attributes;
        /// ReadPolymarker inserts this same block at every point. Type, size and colour each come
        /// from the marker bundle SB.C[M.E.A] when their aspect source flag (VB[3], VB[4], VB[5])
        /// is non-zero and that bundle exists. A set flag without a bundle takes a fallback, and a
        /// zero flag takes M.E. The shape is drawn around the origin with half-width markerSize,
        /// after the marker size mode DB has adjusted it. An unknown type leaves the block empty.
        /// </summary>
        private IntPtr CreateMarkerBlock()
        {
            IntPtr markerBlock = IntPtr.Zero;
            IntPtr shape = IntPtr.Zero;
            IntPtr blockContent = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
            point.m_z = 0f;
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            vertex.m_flags = 0u;
            vertex.m_point.m_z = 0f;
            float lineWidth = 0f;
            int vertexIndex = 0;
            UUD.FN(H, ImGearVectEntities.BLOCK, "", ref markerBlock);
            UUD.GF(markerBlock, ref blockContent);
            int markerType;
            // The bundle only counts when M.E.A is a non-negative index below the bundle count
            // SB.D.
            bool hasBundle = M.E.A >= 0 && M.E.A < SB.D;
            if (VB[3] != 0)
            {
                if (hasBundle)
                {
                    markerType = SB.C[M.E.A].B;
                }
                else
                {
                    // With no bundle, the index value itself is taken as the type.
                    markerType = M.E.A;
                }
            }
            else
            {
                markerType = M.E.B;
            }

            float markerSize;
            if (VB[4] != 0)
            {
                if (hasBundle)
                {
                    markerSize = SB.C[M.E.A].A;
                }
                else
                {
                    markerSize = N.E.C;
                }
            }
            else
            {
                markerSize = M.E.C;
            }

            ImGearVectorColorEx color;
            if (VB[5] != 0)
            {
                if (hasBundle)
                {
                    color = ToVectorColor(ref SB.C[M.E.A].C);
                }
                else
                {
                    color = ToVectorColor(ref N.E.D);
                }
            }
            else
            {
                color = ToVectorColor(ref M.E.D);
            }

            // Mode 0 halves the size, mode 1 multiplies it by (extent width + 1) / J / 2, and
            // modes 2 and 3 keep it. Example: mode 1 with an extent width of 32767, J = 1024 and
            // size 2 gives 2 * 32 / 2 = 32.
            switch (DB)
            {
                case 0:
                    markerSize /= 2f;
                    break;
                case 1:
                    markerSize *= (M.A.C - M.A.A + 1f) / J / 2f;
                    break;
                case 2:
                case 3:
                    break;
            }

            switch (markerType)
            {
                // Type 1 is a single horizontal segment whose line width is set to twice
                // markerSize, the full span of the segment.
                case 1:
                    UUD.FN(H, ImGearVectEntities.EASYLINE, "", ref shape);
                    point.m_x = -markerSize;
                    point.m_y = 0f;
                    UUD.EQ(shape, ref point);
                    point.m_x = markerSize;
                    point.m_y = 0f;
                    UUD.GQ(shape, ref point);
                    lineWidth = markerSize * 2f;
                    break;
                // Type 2 is a horizontal and a vertical stroke in one polyline. The CQ call after
                // the first stroke's end point is the same marking ReadPolyline applies after
                // every second point of a disjoint polyline.
                case 2:
                    UUD.FN(H, ImGearVectEntities.POLYLINE, "", ref shape);
                    UUD.PF(shape, ref vertices);
                    vertex.m_point.m_x = -markerSize;
                    vertex.m_point.m_y = 0f;
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref vertex);
                    vertex.m_point.m_x = markerSize;
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref vertex);
                    UUD.CQ(vertices, vertexIndex, -1);
                    vertex.m_point.m_x = 0f;
                    vertex.m_point.m_y = -markerSize;
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref vertex);
                    vertex.m_point.m_y = markerSize;
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref vertex);
                    break;
                // Type 3 is three strokes through the origin at 0, 60 and 120 degrees, each marked
                // off like type 2. Example: markerSize 5 gives x = 2.5 and y ≈ 4.33.
                case 3:
                    {
                        UUD.FN(H, ImGearVectEntities.POLYLINE, "", ref shape);
                        UUD.PF(shape, ref vertices);
                        float x = markerSize * (float)Math.Cos(Math.PI / 3.0);
                        float y = markerSize * (float)Math.Sin(Math.PI / 3.0);
                        vertex.m_point.m_x = -markerSize;
                        vertex.m_point.m_y = 0f;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        vertex.m_point.m_x = markerSize;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        UUD.CQ(vertices, vertexIndex, -1);
                        vertex.m_point.m_x = x;
                        vertex.m_point.m_y = y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        vertex.m_point.m_x = -x;
                        vertex.m_point.m_y = -y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        UUD.CQ(vertices, vertexIndex, -1);
                        vertex.m_point.m_x = x;
                        vertex.m_point.m_y = -y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        vertex.m_point.m_x = -x;
                        vertex.m_point.m_y = y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        break;
                    }
                // Type 4 is an ellipse with both radii equal to markerSize.
                case 4:
                    UUD.FN(H, ImGearVectEntities.ELLIPSE, "", ref shape);
                    UUD.UF(shape, markerSize);
                    UUD.WF(shape, markerSize);
                    break;
                // Type 5 is two diagonal strokes, with x = y = markerSize * cos 45°, about 0.707 *
                // markerSize.
                case 5:
                    {
                        UUD.FN(H, ImGearVectEntities.POLYLINE, "", ref shape);
                        UUD.PF(shape, ref vertices);
                        float x = markerSize * (float)Math.Cos(Math.PI / 4.0);
                        float y = markerSize * (float)Math.Sin(Math.PI / 4.0);
                        vertex.m_point.m_x = x;
                        vertex.m_point.m_y = y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        vertex.m_point.m_x = -x;
                        vertex.m_point.m_y = -y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        UUD.CQ(vertices, vertexIndex, -1);
                        vertex.m_point.m_x = x;
                        vertex.m_point.m_y = -y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        vertex.m_point.m_x = -x;
                        vertex.m_point.m_y = y;
                        UUD.AQ(vertices, ref vertexIndex);
                        UUD.ZP(vertices, vertexIndex, ref vertex);
                        break;
                    }
            }

            // Attributes are applied only when a shape was made. The line width stays 0 except for
            // type 1, and ApplyLineStyle always gets line type 1, the all-bits pattern.
            if (shape != IntPtr.Zero)
            {
                UUD.WO(shape, ref color);
                ApplyLineStyle(shape, lineWidth, 1);
                UUD.CF(blockContent, shape);
            }

            return markerBlock;
        }

        /// <summary>
        /// Reads one x, y pair of VDC values from a parameter list that may be split into
        /// partitions, and returns false once no full pair can be read. length holds the current
        /// partition word and consumed the bytes already used in it; both are passed by ref, so
        /// successive calls carry on where the last one stopped. Before each coordinate, if fewer
        /// than coordinateSize bytes remain, they are skipped and the next partition word is read;
        /// false is returned when none follows. Example: coordinateSize 2 with a 6-byte partition
        /// leaves consumed at 4 after the first call. The second call reads x, finds no bytes left
        /// for y, and moves on to the next partition.
        /// </summary>
        private bool ReadPoint(FH reader, int coordinateSize, ref int length, ref int consumed, ref float x, ref float y)
        {
            int remaining = (length & 0x7FFF) - consumed;
            while (remaining < coordinateSize)
            {
                reader.SB(remaining, EZ.PB);
                if ((length & 0x8000) == 0)
                {
                    return false;
                }

                length = (ushort)ReadWord(reader);
                consumed = 0;
                remaining = length & 0x7FFF;
            }

            x = ReadVdc(reader);
            consumed += coordinateSize;
            remaining -= coordinateSize;
            // If no partition follows at this point, false is returned with x already overwritten
            // and y unchanged.
            while (remaining < coordinateSize)
            {
                reader.SB(remaining, EZ.PB);
                if ((length & 0x8000) == 0)
                {
                    return false;
                }

                length = (ushort)ReadWord(reader);
                consumed = 0;
                remaining = length & 0x7FFF;
            }

            y = ReadVdc(reader);
            consumed += coordinateSize;
            return true;
        }

        /// <summary>
        /// Applies a width specification mode. Mode 0 passes the width through; 1, 2, 3 and any
        /// other value give 0, which ApplyLineStyle treats as no width to set.
        /// </summary>
        private float GetWidth(int mode, float width)
        {
            float result = 0f;
            switch (mode)
            {
                case 0:
                    result = width;
                    break;
                case 1:
                    result = 0f;
                    break;
                case 2:
                case 3:
                    break;
            }

            return result;
        }

        /// <summary>
        /// Sets the width and dash style of an entity. A width is applied only when its square
        /// exceeds 1e-12, that is when its size is over 1e-6. Negative line types are user
        /// definitions: the first of the OB entries in PB whose A equals the type supplies pattern
        /// C and scale B, and with no match no style is set. Other types use a built-in 16-bit
        /// pattern scaled by (extent width + 1) / J * 16; types outside 1 to 5 get pattern 0.
        /// </summary>
        private void ApplyLineStyle(IntPtr entity, float width, int lineType)
        {
            int styleHandle = 0;
            if (width * width > 1e-12)
            {
                UUD.AP(entity, width);
            }

            if (lineType < 0)
            {
                for (int i = 0; i < OB; i++)
                {
                    if (PB[i].A == lineType)
                    {
                        UUD.LN(H, PB[i].C, (float)PB[i].B, ref styleHandle);
                        UUD.YO(entity, styleHandle);
                        return;
                    }
                }

                return;
            }

            // Example: an extent of 0 to 32767 with J = 1024 gives 32768 / 1024 * 16 = 512.
            float dashScale = (float)((M.A.C - M.A.A + 1f) / J * 16f);
            int pattern = 0;
            switch (lineType)
            {
                case 1:
                    pattern = 65535;
                    break;
                case 2:
                    pattern = 61680;
                    break;
                case 3:
                    pattern = 52428;
                    break;
                case 4:
                    pattern = 65416;
                    break;
                case 5:
                    pattern = 65316;
                    break;
            }

            UUD.LN(H, pattern, dashScale, ref styleHandle);
            UUD.YO(entity, styleHandle);
        }

        /// <summary>
        /// Converts a colour attribute to the vector colour type according to the selection mode
        /// MB. In indexed mode (0), field B indexes the palette IB and is used only within 0 to LB;
        /// any other index becomes opaque black, so IB must hold at least LB + 1 entries. In direct
        /// mode the RGBA in field A is taken as it is, alpha included. m_flags is always -1.
        /// </summary>
        private ImGearVectorColorEx ToVectorColor(ref CCE color)
        {
            ImGearVectorColorEx result = default(ImGearVectorColorEx);
            if (MB == 0)
            {
                if (color.B >= 0 && color.B <= LB)
                {
                    result.m_color.m_r = IB[color.B].Red;
                    result.m_color.m_g = IB[color.B].Green;
                    result.m_color.m_b = IB[color.B].Blue;
                    result.m_color.m_a = byte.MaxValue;
                }
                else
                {
                    result.m_color.m_r = 0;
                    result.m_color.m_g = 0;
                    result.m_color.m_b = 0;
                    result.m_color.m_a = byte.MaxValue;
                }
            }
            else
            {
                result.m_color = color.A;
            }

            result.m_flags = -1;
            return result;
        }

        /// <summary>
        /// Gives an entity the current edge style, but only while edge visibility M.C.F is
        /// non-zero; otherwise the entity is left untouched. Type, colour and width follow the
        /// aspect source flags VB[15], VB[17] and VB[16]. A set flag takes the edge bundle
        /// SB.G[M.C.B] when that index is below SB.H, or a fallback without one; a zero flag takes
        /// the individual values in M.C. The width passes through GetWidth with the edge width mode
        /// CB before ApplyLineStyle.
        /// </summary>
        private void ApplyEdgeAttributes(IntPtr entity)
        {
            if (M.C.F != 0)
            {
                int edgeType;
                bool hasBundle = M.C.B >= 0 && SB.H > M.C.B;
                if (VB[15] != 0)
                {
                    if (hasBundle)
                    {
                        edgeType = SB.G[M.C.B].B;
                    }
                    else
                    {
                        // With no bundle, the bundle index itself is used as the edge type.
                        edgeType = M.C.B;
                    }
                }
                else
                {
                    edgeType = M.C.H;
                }

                ImGearVectorColorEx color;
                if (VB[17] != 0)
                {
                    if (hasBundle)
                    {
                        color = ToVectorColor(ref SB.G[M.C.B].C);
                    }
                    else
                    {
                        color = ToVectorColor(ref N.C.I);
                    }
                }
                else
                {
                    color = ToVectorColor(ref M.C.I);
                }

                float edgeWidth;
                if (VB[16] != 0)
                {
                    if (hasBundle)
                    {
                        edgeWidth = SB.G[M.C.B].A;
                    }
                    else
                    {
                        edgeWidth = N.C.G;
                    }
                }
                else
                {
                    edgeWidth = M.C.G;
                }

                ApplyLineStyle(entity, GetWidth(CB, edgeWidth), edgeType);
                UUD.WO(entity, ref color);
            }
        }

        /// <summary>
        /// Gives an entity the current fill. Interior style, hatch index and fill colour each come
        /// from the fill bundle SB.E[M.C.A] when VB[11], VB[13] or VB[12] is set and the index is
        /// below SB.F, and from M.C otherwise. Styles 1 and 2 fill solid, and style 3 maps the
        /// hatch index to an ImGear hatch pattern. Any other style leaves the entity unfilled. A
        /// hatch index outside 0 to 6 keeps the solid pattern even with style 3.
        /// </summary>
        private void ApplyFillAttributes(IntPtr entity)
        {
            bool filled = false;
            bool hasBundle = M.C.A >= 0 && SB.F > M.C.A;
            short interiorStyle;
            if (VB[11] != 0)
            {
                if (hasBundle)
                {
                    interiorStyle = SB.E[M.C.A].A;
                }
                else
                {
                    // A set flag with no bundle falls back to style 3, so the result is a hatch.
                    interiorStyle = 3;
                }
            }
            else
            {
                interiorStyle = (short)M.C.E;
            }

            ImGearVectorColorEx color;
            int hatchIndex;
            if (VB[13] != 0)
            {
                if (hasBundle)
                {
                    hatchIndex = SB.E[M.C.A].C;
                }
                else
                {
                    hatchIndex = M.C.A;
                }
            }
            else
            {
                hatchIndex = M.C.D;
            }

            if (VB[12] != 0)
            {
                if (hasBundle)
                {
                    color = ToVectorColor(ref SB.E[M.C.A].B);
                }
                else
                {
                    color = ToVectorColor(ref N.C.C);
                }
            }
            else
            {
                color = ToVectorColor(ref M.C.C);
            }

            ImGearVectFillPattern pattern = ImGearVectFillPattern.SOLID;
            switch (interiorStyle)
            {
                case 1:
                case 2:
                    filled = true;
                    break;
                case 3:
                    filled = true;
                    switch (hatchIndex)
                    {
                        case 0:
                        case 1:
                            pattern = ImGearVectFillPattern.HATCH_HORIZONTAL;
                            break;
                        case 2:
                            pattern = ImGearVectFillPattern.HATCH_VERTICAL;
                            break;
                        case 3:
                            pattern = ImGearVectFillPattern.HATCH_BDIAGONAL;
                            break;
                        case 4:
                            pattern = ImGearVectFillPattern.HATCH_FDIAGONAL;
                            break;
                        case 5:
                            pattern = ImGearVectFillPattern.HATCH_CROSS;
                            break;
                        case 6:
                            pattern = ImGearVectFillPattern.HATCH_DIAGCROSS;
                            break;
                    }

                    break;
            }

            if (filled)
            {
                int fillHandle = 0;
                UUD.NN(H, pattern, 0, ref fillHandle);
                UUD.ZO(entity, fillHandle);
                UUD.XO(entity, ref color);
            }
        }

        /// <summary>
        /// Reads one colour in the form set by MB: either an index of W bits into field B, or three
        /// components of V bits each into field A with alpha 255. The other field of the caller's
        /// struct keeps its earlier value. Components wider than 8 bits keep only their low byte:
        /// 300 read at 16 bits becomes 44.
        /// </summary>
        private void ReadColor(FH reader, ref CCE color)
        {
            if (MB == 0)
            {
                color.B = ReadInteger(reader, W);
                return;
            }

            int red = ReadInteger(reader, V);
            int green = ReadInteger(reader, V);
            int blue = ReadInteger(reader, V);
            color.A.m_r = (byte)red;
            color.A.m_g = (byte)green;
            color.A.m_b = (byte)blue;
            color.A.m_a = byte.MaxValue;
        }

        /// <summary>
        /// Appends a name to the font table QB, of which RB entries are in use. The array grows by
        /// 16 slots whenever RB is a multiple of 16: RB 0 gives 16 slots, and RB 16 gives 32 with
        /// the first 16 names copied over. The bytes become a string through QC; ReadFontList puts
        /// a zero byte after the name before the call.
        /// </summary>
        private void AddFontName(byte[] name)
        {
            if ((RB & 0xF) == 0)
            {
                string[] fonts = new string[RB + 16];
                if (QB != null)
                {
                    Array.Copy(QB, 0, fonts, 0, RB);
                }

                QB = fonts;
            }

            QB[RB] = new string(QC(name));
            RB++;
        }

        private void ResetColors()
        {
            if (MB == 0)
            {
                M.B.D.B = N.B.D.B = 1;
                M.C.I.B = N.C.I.B = 1;
                M.C.C.B = N.C.C.B = 1;
                M.D.C.B = N.D.C.B = 1;
                M.E.D.B = N.E.D.B = 1;
            }
            else
            {
                switch (KB)
                {
                    case 1:
                        M.B.D.A = NB.m_color;
                        N.B.D.A = NB.m_color;
                        M.C.I.A = NB.m_color;
                        N.C.I.A = NB.m_color;
                        M.C.C.A = NB.m_color;
                        N.C.C.A = NB.m_color;
                        M.D.C.A = NB.m_color;
                        N.D.C.A = NB.m_color;
                        M.E.D.A = NB.m_color;
                        N.E.D.A = NB.m_color;
                        break;
                }
            }

            I.m_r = byte.MaxValue;
            I.m_g = byte.MaxValue;
            I.m_b = byte.MaxValue;
            I.m_a = byte.MaxValue;
        }

        /// <summary>
        /// Sets the default extent N.A for the VDC type Y: 0 to 32767 on both axes for integer
        /// coordinates, 0 to 1 for real ones. The default sizes are then recomputed from it.
        /// </summary>
        private void ResetVdcExtent()
        {
            if (Y == 0)
            {
                N.A.A = 0f;
                N.A.B = 0f;
                N.A.C = 32767f;
                N.A.D = 32767f;
            }
            else
            {
                N.A.A = 0f;
                N.A.B = 0f;
                N.A.C = 1f;
                N.A.D = 1f;
            }

            UpdateDefaultSizes(true);
        }

        /// <summary>
        /// Derives default line width, edge width, marker size and character height from the extent
        /// height, then copies each into M. The height comes from N.A when useDefaults is true and
        /// from M.A otherwise. For lines and edges, modes 0 and 1 give height * 0.001, mode 2 gives
        /// 0.001 and mode 3 gives 0.35. For markers, mode 0 gives height * 0.01 and mode 1 height *
        /// 0.001. A mode above 3 keeps the earlier N value. Example: height 32767 in mode 0 gives a
        /// line width of 32.767 and a marker size and character height of 327.67.
        /// </summary>
        private void UpdateDefaultSizes(bool useDefaults)
        {
            float width;
            float height;
            if (useDefaults)
            {
                width = N.A.C - N.A.A;
                height = N.A.D - N.A.B;
            }
            else
            {
                width = M.A.C - M.A.A;
                height = M.A.D - M.A.B;
            }

            if (width < height)
            {
                width = height;
            }

            switch (BB)
            {
                case 0:
                    N.B.B = (float)(height * 0.001);
                    break;
                case 1:
                    N.B.B = (float)(height * 0.001);
                    break;
                case 2:
                    N.B.B = 0.001f;
                    break;
                case 3:
                    N.B.B = 0.35f;
                    break;
            }

            M.B.B = N.B.B;
            switch (CB)
            {
                case 0:
                    N.C.G = (float)(height * 0.001);
                    break;
                case 1:
                    N.C.G = (float)(height * 0.001);
                    break;
                case 2:
                    N.C.G = 0.001f;
                    break;
                case 3:
                    N.C.G = 0.35f;
                    break;
            }

            M.C.G = N.C.G;
            switch (DB)
            {
                case 0:
                    N.E.C = (float)(height * 0.01);
                    break;
                case 1:
                    N.E.C = (float)(height * 0.001);
                    break;
                case 2:
                    N.E.C = 0.01f;
                    break;
                case 3:
                    N.E.C = 0.35f;
                    break;
            }

            M.D.D = N.D.D = (float)(0.01 * height);
            M.E.C = N.E.C;
        }

        /// <summary>
        /// Reads an integer of the given bit width through the bit cursor. Widths 0, 1, 2, 4 and 8
        /// return one unsigned byte, 16 and 32 return signed big-endian values, and 24 is built
        /// from three bytes and sign-extended. Any other width reads nothing and returns 0.
        /// </summary>
        private int ReadInteger(FH reader, int bits)
        {
            byte[] buffer = new byte[4];
            int result = 0;
            switch (bits)
            {
                case 0:
                case 1:
                case 2:
                case 4:
                case 8:
                    ReadBits(reader, bits, buffer);
                    result = buffer[0];
                    break;
                case 16:
                    result = ReadWord(reader);
                    break;
                case 24:
                    {
                        KCE value = default(KCE);
                        value.E = 0u;
                        ReadBits(reader, bits, buffer);
                        // The bytes fill the fields in the order that, going by ReadInt32, yields
                        // a big-endian value with a zero top byte. Example: bytes FF FF FE give
                        // 16777214, which is at least 8388608 and so becomes -2.
                        value.C = buffer[0];
                        value.B = buffer[1];
                        value.A = buffer[2];
                        value.D = buffer[3];
                        result = (int)value.E;
                        if (result >= 8388608)
                        {
                            result = -(16777216 - result);
                        }

                        break;
                    }
                case 32:
                    result = ReadInt32(reader);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Reads a real in the form chosen by precision. Forms 0 and 1 take 32 or 64 bits as IEEE
        /// floating point, the double narrowed to float. Form 2 is a 16-bit signed whole part plus
        /// a 16-bit fraction, and form 3 the same with 32-bit parts. Any other value reads nothing
        /// and returns 0.
        /// </summary>
        private float ReadReal(FH reader, int precision)
        {
            float result = 0f;
            switch (precision)
            {
                case 0:
                    {
                        // The 32 bits are written to A and the value is read back from B.
                        LCE single = default(LCE);
                        single.B = 0f;
                        single.A = (uint)ReadInt32(reader);
                        result = single.B;
                        break;
                    }
                case 1:
                    {
                        MCE dbl = default(MCE);
                        dbl.C = 0.0;
                        dbl.A = (uint)ReadInt32(reader);
                        dbl.B = (uint)ReadInt32(reader);
                        result = (float)dbl.C;
                        break;
                    }
                case 2:
                    {
                        ushort whole = (ushort)ReadWord(reader);
                        ushort fraction = (ushort)ReadWord(reader);
                        // Example: whole 0xFFFF (-1 as a short) and fraction 0x8000 give -1 + 0.5
                        // = -0.5.
                        result = (float)((short)whole + fraction / 65536f);
                        break;
                    }
                case 3:
                    {
                        uint whole = (uint)ReadInt32(reader);
                        uint fraction = (uint)ReadInt32(reader);
                        // The fraction is divided by 2^32. Example: whole 2 and fraction
                        // 0x40000000 give 2.25.
                        result = (float)((int)whole + (float)fraction / 4.2949673E+09f);
                        break;
                    }
            }

            return result;
        }

        /// <summary>
        /// Reads one coordinate: an integer of Z bits when the VDC type Y is 0, otherwise a real at
        /// precision AB.
        /// </summary>
        private float ReadVdc(FH reader)
        {
            float result = 0f;
            if (Y == 0)
            {
                result = ReadInteger(reader, Z);
            }
            else
            {
                result = ReadReal(reader, AB);
            }

            return result;
        }

        /// <summary>
        /// Reads a bit field starting at bit P of the current byte, where 7 is the top bit. It
        /// writes the field right-aligned into destination and returns the number of bytes written.
        /// The spanned bytes are read into the end of the 12-byte scratch array O, shifted right so
        /// the field's last bit lands at bit 0, and masked. Afterwards P points at the next unread
        /// bit. The stream stays on a partly used byte so the next call reads it again, and moves
        /// past the last byte only when that byte was used up.
        /// </summary>
        private int ReadBits(FH reader, int bits, byte[] destination)
        {
            int bitOffset = P;
            // Bits from the top of the current byte to the end of the field. Example: P = 7 with
            // 16 bits gives 16, two whole bytes; P = 3 with 4 bits gives 8.
            int totalBits = 7 - bitOffset + bits;
            int byteCount = totalBits >> 3;
            if (totalBits % 8 != 0)
            {
                byteCount++;
            }

            int position = (int)reader.PB;
            reader.VB(O, 12 - byteCount, byteCount);
            // From here on, the count of unused low bits in the last byte read.
            bitOffset = (byteCount << 3) - totalBits;
            int resultCount = byteCount;
            if (bitOffset != 0)
            {
                // For a field inside one byte, the mask keeps only the field's bits. For longer
                // fields it covers the bits left after the shift, and the loop fills each byte's
                // vacated top bits from the byte before it. Example: P = 7 with 4 bits reads one
                // byte, bitOffset is 4, and the byte is shifted right 4 and masked with 0x0F.
                byte mask = (byte)(byte.MaxValue >> (8 - bitOffset <= bits ? bitOffset : 8 - bits));
                int index = 11;
                while (true)
                {
                    O[index] >>= bitOffset;
                    O[index] &= mask;
                    if (index <= 12 - byteCount)
                    {
                        break;
                    }

                    O[index] = (byte)(O[index] | O[index - 1] << 8 - bitOffset);
                    // When the leading byte's useful bits have all moved into the byte after it,
                    // that leading byte is dropped from the result.
                    if (index - 1 <= 12 - byteCount)
                    {
                        resultCount--;
                        break;
                    }

                    index--;
                }
            }
            else if (bits % 8 != 0)
            {
                // The field ends on a byte boundary but is not a whole number of bytes, so only
                // the top result byte needs its extra high bits cleared. Example: a second 4-bit
                // read at P = 3 keeps the low nibble.
                O[12 - byteCount] = (byte)(O[12 - byteCount] & byte.MaxValue >> 8 - bits % 8);
            }

            Array.Copy(O, 12 - resultCount, destination, 0, resultCount);
            // The next unread bit sits just above the unused ones. With none unused, the cursor
            // wraps to 7 and the stream moves past every byte read. Otherwise the stream steps
            // back one byte. Example: a 4-bit read from P = 7 leaves P at 3 and the stream where
            // it was.
            bitOffset--;
            if (bitOffset < 0)
            {
                bitOffset = 7;
            }
            else
            {
                byteCount--;
            }

            reader.SB(position + byteCount, EZ.IB);
            P = bitOffset;
            return resultCount;
        }

        /// <summary>
        /// Reads 16 bits as a big-endian signed value, the first byte being the high byte. Callers
        /// that need 0 to 65535 cast the result to ushort.
        /// </summary>
        private short ReadWord(FH reader)
        {
            JCE value = default(JCE);
            value.C = 0;
            byte[] buffer = new byte[2];
            ReadBits(reader, 16, buffer);
            value.B = buffer[0];
            value.A = buffer[1];
            return (short)value.C;
        }

        /// <summary>
        /// Reads 32 bits as a big-endian signed value, the first byte being the highest.
        /// </summary>
        private int ReadInt32(FH reader)
        {
            KCE value = default(KCE);
            value.E = 0u;
            byte[] buffer = new byte[4];
            ReadBits(reader, 32, buffer);
            value.D = buffer[0];
            value.C = buffer[1];
            value.B = buffer[2];
            value.A = buffer[3];
            return (int)value.E;
        }

        /// <summary>
        /// Splits a header word into the element code, its top 11 bits kept in place, and the
        /// parameter length, its low 5 bits. Example: 0x1022 gives code 4128 and length 2. A length
        /// of 31 means the real length follows as a separate word, which each reader fetches
        /// itself.
        /// </summary>
        private ushort ReadElementHeader(FH reader, ref ushort length)
        {
            ushort header = (ushort)ReadWord(reader);
            length = (ushort)(header & 0x1Fu);
            return (ushort)(header & 0xFFE0u);
        }

        /// <summary>
        /// Main element loop. It reads a header, hands it to the reader for that code, and then
        /// moves the stream to the element's end, so a reader may read fewer parameter bytes than
        /// the element holds. It returns when keepReading is cleared, when a nested clip-rectangle
        /// read meets the next clip rectangle, or when limit is non-negative and the bytes
        /// consumed, headers included, reach it. ReadMetafileDefaults, ReadClipRectangle and
        /// BeginSegment re-enter it with their own parent. Codes without a case are skipped by the
        /// same end-of-element step.
        /// </summary>
        private void ReadElements(FH reader, IntPtr parent, int limit)
        {
            ushort code;
            ushort length = 0;
            int start;
            int consumed = 0;
            bool keepReading = true;
            bool skipParameters;
            bool stop = false;
            while (keepReading)
            {
                // Readers that move the stream themselves or read nested elements clear this, and
                // their byte use is measured instead.
                skipParameters = true;
                code = ReadElementHeader(reader, ref length);
                start = (int)reader.PB;
                switch ((SBE)code)
                {
                    case SBE.F:
                        ReadFontList(reader, length, parent);
                        break;
                    case SBE.C:
                        ReadMetafileVersion(reader, length, parent);
                        break;
                    case SBE.W:
                        ReadColorSelectionMode(reader, length, parent);
                        break;
                    case SBE.X:
                        ReadBackgroundColor(reader, length, parent);
                        break;
                    case SBE.IB:
                        // The extent reader may replace parent with a flipping block, and every
                        // later element of this loop is then added inside it.
                        ReadVdcExtent(reader, length, ref parent);
                        break;
                    case SBE.JB:
                        GB = false;
                        break;
                    case SBE.Y:
                        ReadModeSetting(reader, length, parent);
                        break;
                    case SBE.Z:
                        ReadLineTypeDefinition(reader, length, parent);
                        break;
                    case SBE.AB:
                        ReadEdgeWidthMode(reader, length, parent);
                        break;
                    case SBE.BB:
                        ReadLineWidthMode(reader, length, parent);
                        break;
                    case SBE.CB:
                        ReadMarkerSizeMode(reader, length, parent);
                        break;
                    case SBE.DB:
                        ReadLineRepresentation(reader, length, parent);
                        break;
                    case SBE.EB:
                        ReadMarkerRepresentation(reader, length, parent);
                        break;
                    case SBE.FB:
                        ReadTextRepresentation(reader, length, parent);
                        break;
                    case SBE.GB:
                        ReadFillRepresentation(reader, length, parent);
                        break;
                    case SBE.HB:
                        ReadEdgeRepresentation(reader, length, parent);
                        break;
                    case SBE.I:
                        ReadRealPrecision(reader, length, parent);
                        break;
                    case SBE.L:
                        ReadColorIndexPrecision(reader, length, parent);
                        break;
                    case SBE.J:
                        ReadIndexPrecision(reader, length, parent);
                        break;
                    case SBE.P:
                        ReadVdcIntegerPrecision(reader, length, parent);
                        break;
                    case SBE.Q:
                        ReadVdcRealPrecision(reader, length, parent);
                        break;
                    case SBE.R:
                        ReadTransparentCellColor(reader, length, parent);
                        break;
                    case SBE.K:
                        ReadColorPrecision(reader, length, parent);
                        break;
                    case SBE.M:
                        ReadMaximumColorIndex(reader, length, parent);
                        break;
                    case SBE.G:
                        ReadVdcType(reader, length, parent);
                        break;
                    case SBE.H:
                        ReadIntegerPrecision(reader, length, parent);
                        break;
                    case SBE.O:
                        ReadColorModel(reader, length, parent);
                        break;
                    case SBE.N:
                        ReadMetafileDefaults(reader, length, parent);
                        break;
                    case SBE.S:
                        // SkipToPicture leaves the stream just after the requested picture's
                        // header, so no skip may follow; false means the picture was not found and
                        // the loop ends.
                        keepReading = SkipToPicture(reader, length, parent);
                        skipParameters = false;
                        break;
                    case SBE.T:
                        ReadIgnoredWord(reader, length, ref parent);
                        break;
                    case SBE.U:
                        BeginFigure(reader, length, parent);
                        break;
                    case SBE.V:
                        EndFigure(reader, length, parent);
                        break;
                    case SBE.ID:
                        ReadColorTable(reader, length, parent);
                        break;
                    case SBE.JD:
                        ReadAspectSourceFlags(reader, length, parent);
                        break;
                    case SBE.ED:
                        ReadLineWidth(reader, length, parent);
                        break;
                    case SBE.CD:
                        ReadLineBundleIndex(reader, length, parent);
                        break;
                    case SBE.DD:
                        ReadLineType(reader, length, parent);
                        break;
                    case SBE.FD:
                        ReadLineColor(reader, length, parent);
                        break;
                    case SBE.GD:
                        ReadPolyline(reader, length, parent, false);
                        break;
                    case SBE.HD:
                        ReadPolyline(reader, length, parent, true);
                        break;
                    case SBE.BD:
                        ReadConnectingEdge(reader, length, parent);
                        break;
                    case SBE.KB:
                        // While a clip-rectangle read is nested (Q set), the next clip rectangle
                        // ends it. The header is pushed back and this call returns, so the outer
                        // loop reads the same element again with Q cleared and starts a new
                        // viewport. The 2-byte rewind matches a short header read with P at 7.
                        if (Q)
                        {
                            Q = false;
                            reader.SB(-2L, EZ.PB);
                            stop = true;
                        }
                        else
                        {
                            ReadClipRectangle(reader, length, parent);
                            skipParameters = false;
                        }

                        break;
                    case SBE.LB:
                        ReadNewRegion(reader, length, parent);
                        break;
                    case SBE.MB:
                        ReadTextBundleIndex(reader, length, parent);
                        break;
                    case SBE.NB:
                        ReadTextColor(reader, length, parent);
                        break;
                    case SBE.OB:
                        ReadCharacterHeight(reader, length, parent);
                        break;
                    case SBE.PB:
                        ReadTextFontIndex(reader, length, parent);
                        break;
                    case SBE.RB:
                        ReadCharacterSpacing(reader, length, parent);
                        break;
                    case SBE.QB:
                        ReadCharacterExpansion(reader, length, parent);
                        break;
                    case SBE.VB:
                        ReadRestrictedTextType(reader, length, parent);
                        break;
                    case SBE.UB:
                        ReadTextAlignment(reader, length, parent);
                        break;
                    case SBE.TB:
                        ReadTextPath(reader, length, parent);
                        break;
                    case SBE.SB:
                        ReadCharacterOrientation(reader, length, parent);
                        break;
                    case SBE.WB:
                    case SBE.XB:
                    case SBE.YB:
                        ReadText(reader, length, parent, code);
                        break;
                    case SBE.IC:
                        ReadIgnoredElement(reader, length, parent);
                        break;
                    case SBE.HC:
                        ReadEdgeVisibility(reader, length, parent);
                        break;
                    case SBE.FC:
                        ReadEdgeWidth(reader, length, parent);
                        break;
                    case SBE.DC:
                        ReadEdgeBundleIndex(reader, length, parent);
                        break;
                    case SBE.EC:
                        ReadEdgeType(reader, length, parent);
                        break;
                    case SBE.GC:
                        ReadEdgeColor(reader, length, parent);
                        break;
                    case SBE.ZB:
                        ReadFillBundleIndex(reader, length, parent);
                        break;
                    case SBE.AC:
                        ReadInteriorStyle(reader, length, parent);
                        break;
                    case SBE.BC:
                        ReadFillColor(reader, length, parent);
                        break;
                    case SBE.CC:
                        ReadHatchIndex(reader, length, parent);
                        break;
                    case SBE.OC:
                        ReadPolygon(reader, length, parent);
                        break;
                    case SBE.PC:
                        ReadPolygonSet(reader, length, parent);
                        break;
                    case SBE.RC:
                        ReadRectangle(reader, length, parent);
                        break;
                    case SBE.SC:
                        ReadCircle(reader, length, parent);
                        break;
                    case SBE.TC:
                    case SBE.UC:
                        ReadThreePointArc(reader, length, parent, code);
                        break;
                    case SBE.VC:
                    case SBE.WC:
                    case SBE.AD:
                        ReadCenterArc(reader, length, parent, code);
                        break;
                    case SBE.XC:
                        ReadEllipse(reader, length, parent);
                        break;
                    case SBE.YC:
                    case SBE.ZC:
                        ReadEllipticalArc(reader, length, parent, code);
                        break;
                    case SBE.JC:
                        ReadMarkerBundleIndex(reader, length, parent);
                        break;
                    case SBE.KC:
                        ReadMarkerType(reader, length, parent);
                        break;
                    case SBE.LC:
                        ReadMarkerSize(reader, length, parent);
                        break;
                    case SBE.MC:
                        ReadMarkerColor(reader, length, parent);
                        break;
                    case SBE.NC:
                        ReadPolymarker(reader, length, parent);
                        break;
                    case SBE.KD:
                        ReadCellArray(reader, length, parent);
                        break;
                    case SBE.ND:
                        BeginTileArray(reader, length, parent);
                        break;
                    case SBE.LD:
                        ReadTile(reader, length, parent, code);
                        break;
                    case SBE.MD:
                        ReadTile(reader, length, parent, code);
                        break;
                    case SBE.OD:
                        EndTileArray(reader, length, parent);
                        break;
                    case SBE.PD:
                        BeginSegment(reader, length, parent);
                        skipParameters = false;
                        break;
                    case SBE.QD:
                        ReadSegmentPriority(reader, length, parent);
                        break;
                    case SBE.SD:
                        CopySegment(reader, length, parent);
                        break;
                    case SBE.WD:
                        ReadPolybezier(reader, length, parent);
                        break;
                    case SBE.UD:
                    case SBE.VD:
                        ReadSpline(reader, length, parent, code);
                        break;
                    case SBE.XD:
                        EndMetafile(reader, length, parent);
                        keepReading = false;
                        break;
                    case SBE.YD:
                    case SBE.TD:
                        // These codes end the loop without calling a reader.
                        keepReading = false;
                        break;
                    case SBE.QC:
                        break;
                }

                if (stop)
                {
                    return;
                }

                // Skips to the element's end whatever the reader consumed. Short lengths are
                // rounded up to even. A long form goes back to the first partition word, walks
                // every partition and adds the pad byte when the total is odd.
                if (skipParameters)
                {
                    consumed += 2;
                    length += (ushort)(length % 2);
                    if (length < 31)
                    {
                        reader.SB(start + length, EZ.IB);
                        consumed += length;
                    }
                    else
                    {
                        ushort partLength;
                        int total = 0;
                        reader.SB(start, EZ.IB);
                        do
                        {
                            partLength = (ushort)ReadWord(reader);
                            int size = partLength & 0x7FFF;
                            reader.SB(size, EZ.PB);
                            total += size;
                        }
                        while ((partLength & 0x8000) != 0);

                        consumed += total;
                        if ((total & 1) != 0)
                        {
                            reader.SB(1L, EZ.PB);
                            consumed++;
                        }
                    }
                }
                else
                {
                    // The reader moved the stream itself, so its use is measured from the
                    // parameter start; on this path the 2 header bytes are not counted.
                    consumed += (int)(reader.PB - start);
                }

                // Only ReadMetafileDefaults passes a limit, its parameter length, so that nested
                // loop ends once its elements have used that many bytes.
                if (limit >= 0 && consumed >= limit)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Replaces the font table with the names in this element. Each name is a count byte
        /// followed by that many bytes, and a zero count adds nothing. Reading continues while
        /// fewer than length bytes have been read from where the names start. A count of at most
        /// 255 plus the terminator fits the 256-byte buffer.
        /// </summary>
        private void ReadFontList(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            byte[] name = new byte[256];
            // Any earlier table is dropped, so RB restarts at 0 and AddFontName allocates a fresh
            // array.
            if (QB != null)
            {
                QB = null;
                RB = 0;
            }

            long start = reader.PB;
            while (reader.PB - start < length)
            {
                int count = reader.UB();
                if (count != 0)
                {
                    reader.VB(name, 0, count);
                    name[count] = 0;
                    AddFontName(name);
                }
            }
        }

        private void ReadMetafileVersion(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            JB = (ushort)ReadWord(reader);
        }

        private void ReadColorSelectionMode(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            MB = (ushort)ReadWord(reader);
            // Inside a metafile-defaults block, the colour attributes are reset to suit the new
            // mode.
            if (R)
            {
                ResetColors();
            }
        }

        private void ReadBackgroundColor(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int red = ReadInteger(reader, V);
            int green = ReadInteger(reader, V);
            int blue = ReadInteger(reader, V);
            if (!FB || GB)
            {
                I.m_r = (byte)red;
                I.m_g = (byte)green;
                I.m_b = (byte)blue;
                I.m_a = byte.MaxValue;
            }

            S = true;
        }

        /// <summary>
        /// Inside a defaults block, the four values replace N.A and the default sizes are
        /// recomputed from them. Otherwise they go into M.A. When an axis runs backwards, a block
        /// is created and XE is called on it with -1 as the first (x) or second (y) argument. The
        /// block is then added to the current parent and, through the ref argument, becomes the
        /// parent for the rest of the loop. Example: an extent from x 100 to x 0 gives one XE call
        /// with -1 first.
        /// </summary>
        private void ReadVdcExtent(FH reader, int length, ref IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.A.A = ReadVdc(reader);
                N.A.B = ReadVdc(reader);
                N.A.C = ReadVdc(reader);
                N.A.D = ReadVdc(reader);
                UpdateDefaultSizes(true);
                return;
            }

            M.A.A = ReadVdc(reader);
            M.A.B = ReadVdc(reader);
            M.A.C = ReadVdc(reader);
            M.A.D = ReadVdc(reader);
            if (M.A.A > M.A.C || M.A.B > M.A.D)
            {
                IntPtr flipBlock = IntPtr.Zero;
                IntPtr container = IntPtr.Zero;
                UUD.FN(H, ImGearVectEntities.BLOCK, "", ref flipBlock);
                if (M.A.A > M.A.C)
                {
                    UUD.XE(flipBlock, -1f, 1f, 1f, 0);
                }

                if (M.A.B > M.A.D)
                {
                    UUD.XE(flipBlock, 1f, -1f, 1f, 0);
                }

                UUD.GF(parent, ref container);
                UUD.CF(container, flipBlock);
                parent = flipBlock;
            }

            UpdateDefaultSizes(false);
        }

        private void ReadModeSetting(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            EB = (ushort)ReadWord(reader);
        }

        /// <summary>
        /// Turns a user line type definition into a 16-bit on/off pattern. The type (X bits) and
        /// dash cycle length (a VDC) come first. Up to 16 dash lengths of U bits follow, read while
        /// fewer than length bytes have passed since the type, and a zero length counts as 1. Each
        /// dash gets dash * 16 / total bits, at least 1, taken from the top bit down, and dashes at
        /// even positions set their bits. Example: dashes 3 and 1 give 12 set bits then 4 clear
        /// ones, 0xFFF0. LC receives the type, cycle length and pattern.
        /// </summary>
        private void ReadLineTypeDefinition(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            // Drops the continuation bit; only the first partition is read.
            length &= -32769;
            long start = reader.PB;
            int lineType = ReadInteger(reader, X);
            float dashCycleLength = ReadVdc(reader);
            int[] dashes = new int[16];
            int dashCount = 0;
            int total = 0;
            while (reader.PB - start < length && dashCount < 16)
            {
                int dash = ReadInteger(reader, U);
                if (dash == 0)
                {
                    dash = 1;
                }

                total += dash;
                dashes[dashCount] = dash;
                dashCount++;
            }

            // With no dashes, total stays 0 and the scale becomes infinite, but no loop runs and
            // the pattern stays 0.
            float scale = 16f / total;
            ushort pattern = 0;
            ushort bit = 32768;
            for (int i = 0; i < dashCount; i++)
            {
                int bitCount = (int)(dashes[i] * scale);
                if (bitCount == 0)
                {
                    bitCount = 1;
                }

                for (int j = 0; j < bitCount; j++)
                {
                    if ((i & 1) == 0)
                    {
                        pattern |= bit;
                    }

                    // After sixteen shifts bit is 0, so any extra bits leave the pattern
                    // unchanged.
                    bit >>= 1;
                }
            }

            LC(lineType, dashCycleLength, pattern);
        }

        /// <summary>
        /// Stores the edge width mode CB used by GetWidth for edges. Sizes already derived by
        /// UpdateDefaultSizes are not recomputed here.
        /// </summary>
        private void ReadEdgeWidthMode(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            CB = (ushort)ReadWord(reader);
        }

        /// <summary>
        /// Stores the line width mode BB, used by GetWidth for lines, arcs and curves.
        /// </summary>
        private void ReadLineWidthMode(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            BB = (ushort)ReadWord(reader);
        }

        /// <summary>
        /// Stores the marker size mode DB, which CreateMarkerBlock and UpdateDefaultSizes apply to
        /// marker sizes.
        /// </summary>
        private void ReadMarkerSizeMode(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            DB = (ushort)ReadWord(reader);
        }

        /// <summary>
        /// Stores one line bundle at the index read with X bits: type, width and colour, in that
        /// order. A negative index leaves the rest of the element to the skip. The table SB.A grows
        /// to index + 1 entries with the first SB.B copied. SB.B is then set to index + 1, the
        /// bound the hasBundle checks compare against.
        /// </summary>
        private void ReadLineRepresentation(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int index = ReadInteger(reader, X);
            if (index < 0)
            {
                return;
            }

            if (SB.B <= index)
            {
                VBE[] bundles = new VBE[index + 1];
                if (SB.A != null)
                {
                    Array.Copy(SB.A, 0, bundles, 0, SB.B);
                }

                SB.A = bundles;
            }

            SB.A[index].B = ReadInteger(reader, X);
            SB.A[index].A = ReadVdc(reader);
            ReadColor(reader, ref SB.A[index].C);
            SB.B = index + 1;
        }

        /// <summary>
        /// Marker bundles, stored like line bundles in SB.C with count SB.D: type, size and colour.
        /// </summary>
        private void ReadMarkerRepresentation(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int index = ReadInteger(reader, X);
            if (index < 0)
            {
                return;
            }

            if (SB.D <= index)
            {
                WBE[] bundles = new WBE[index + 1];
                if (SB.C != null)
                {
                    Array.Copy(SB.C, 0, bundles, 0, SB.D);
                }

                SB.C = bundles;
            }

            SB.C[index].B = ReadInteger(reader, X);
            SB.C[index].A = ReadVdc(reader);
            ReadColor(reader, ref SB.C[index].C);
            SB.D = index + 1;
        }

        /// <summary>
        /// Text bundles in SB.I with count SB.J: font number, a word, two reals at precision T and
        /// a colour. ReadText uses A as a 1-based font number and C as the character expansion.
        /// </summary>
        private void ReadTextRepresentation(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int index = ReadInteger(reader, X);
            if (index < 0)
            {
                return;
            }

            if (SB.J <= index)
            {
                ZBE[] bundles = new ZBE[index + 1];
                if (SB.I != null)
                {
                    Array.Copy(SB.I, 0, bundles, 0, SB.J);
                }

                SB.I = bundles;
            }

            SB.I[index].A = ReadInteger(reader, X);
            SB.I[index].B = ReadWord(reader);
            SB.I[index].D = ReadReal(reader, T);
            SB.I[index].C = ReadReal(reader, T);
            ReadColor(reader, ref SB.I[index].E);
            SB.J = index + 1;
        }

        /// <summary>
        /// Fill bundles in SB.E with count SB.F: interior style word A, colour B, hatch index C and
        /// a further integer D; ApplyFillAttributes reads A, B and C.
        /// </summary>
        private void ReadFillRepresentation(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int index = ReadInteger(reader, X);
            if (index < 0)
            {
                return;
            }

            if (SB.F <= index)
            {
                XBE[] bundles = new XBE[index + 1];
                if (SB.E != null)
                {
                    Array.Copy(SB.E, 0, bundles, 0, SB.F);
                }

                SB.E = bundles;
            }

            SB.E[index].A = ReadWord(reader);
            ReadColor(reader, ref SB.E[index].B);
            SB.E[index].C = ReadInteger(reader, X);
            SB.E[index].D = ReadInteger(reader, X);
            SB.F = index + 1;
        }

        /// <summary>
        /// Edge bundles in SB.G with count SB.H: type, width and colour, read by
        /// ApplyEdgeAttributes.
        /// </summary>
        private void ReadEdgeRepresentation(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int index = ReadInteger(reader, X);
            if (index < 0)
            {
                return;
            }

            if (SB.H <= index)
            {
                YBE[] bundles = new YBE[index + 1];
                if (SB.G != null)
                {
                    Array.Copy(SB.G, 0, bundles, 0, SB.H);
                }

                SB.G = bundles;
            }

            SB.G[index].B = ReadInteger(reader, X);
            SB.G[index].A = ReadVdc(reader);
            ReadColor(reader, ref SB.G[index].C);
            SB.H = index + 1;
        }

        /// <summary>
        /// Sets T from the form word and the two field widths. Form 0 with 9 and 23 selects 0, and
        /// with 12 and 52 selects 1. Any other form with 16 and 16 selects 2, and with 32 and 32
        /// selects 3. Other combinations leave T as it was.
        /// </summary>
        private void ReadRealPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int form = (ushort)ReadWord(reader);
            int exponentBits = (ushort)ReadWord(reader);
            int fractionBits = (ushort)ReadWord(reader);
            if (form == 0)
            {
                if (exponentBits == 9 && fractionBits == 23)
                {
                    T = 0;
                }
                else if (exponentBits == 12 && fractionBits == 52)
                {
                    T = 1;
                }
            }
            else if (exponentBits == 16 && fractionBits == 16)
            {
                T = 2;
            }
            else if (exponentBits == 32 && fractionBits == 32)
            {
                T = 3;
            }
        }

        /// <summary>
        /// Colour index precision W, read at the integer precision U like the other precision
        /// values.
        /// </summary>
        private void ReadColorIndexPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            W = ReadInteger(reader, U);
        }

        /// <summary>
        /// Index precision X, used for bundle indexes, line, edge and marker types, and segment
        /// priorities.
        /// </summary>
        private void ReadIndexPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            X = ReadInteger(reader, U);
        }

        /// <summary>
        /// VDC integer precision Z, used by ReadVdc while Y is 0.
        /// </summary>
        private void ReadVdcIntegerPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            Z = ReadInteger(reader, U);
        }

        /// <summary>
        /// Same mapping as ReadRealPrecision, applied to AB, the precision ReadVdc uses for real
        /// coordinates.
        /// </summary>
        private void ReadVdcRealPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int form = (ushort)ReadWord(reader);
            int exponentBits = (ushort)ReadWord(reader);
            int fractionBits = (ushort)ReadWord(reader);
            if (form == 0)
            {
                if (exponentBits == 9 && fractionBits == 23)
                {
                    AB = 0;
                }
                else if (exponentBits == 12 && fractionBits == 52)
                {
                    AB = 1;
                }
            }
            else if (exponentBits == 16 && fractionBits == 16)
            {
                AB = 2;
            }
            else if (exponentBits == 32 && fractionBits == 32)
            {
                AB = 3;
            }
        }

        /// <summary>
        /// Turns one transparent colour on or off. An indicator word of 0 removes the matching
        /// entry from CC. Any other value adds the colour unless RC already finds it, so under the
        /// current MB no colour appears twice.
        /// </summary>
        private void ReadTransparentCellColor(FH reader, int length, IntPtr parent)
        {
            CCE color = default(CCE);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ushort indicator = (ushort)ReadWord(reader);
            ReadColor(reader, ref color);
            int found = RC(MB, ref color);
            if (indicator == 0)
            {
                if (found >= 0)
                {
                    CC.RemoveAt(found);
                }
            }
            else if (found < 0)
            {
                CC.Add(color);
            }
        }

        private void ReadColorPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            V = ReadInteger(reader, U);
        }

        /// <summary>
        /// Enlarges the palette IB to maximum + 1 entries; a value not above LB changes nothing.
        /// Existing entries are kept, new ones up to 255 are filled from BC at three bytes per
        /// entry, and any beyond 255 are zeroed. Example: LB 63 and maximum 300 copy entries 0 to
        /// 63, fill 64 to 255 from BC starting at offset 192, clear the 45 entries 256 to 300, and
        /// leave LB at 300.
        /// </summary>
        private void ReadMaximumColorIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int maximum = ReadInteger(reader, W);
            if (maximum <= LB)
            {
                return;
            }

            ImGearRGBQuad[] palette = new ImGearRGBQuad[maximum + 1];
            Array.Copy(IB, 0, palette, 0, LB + 1);
            if (LB < 255)
            {
                int last = (maximum < 255) ? maximum : 255;
                int offset = (LB + 1) * 3;
                for (int index = LB + 1; index <= last; index++)
                {
                    palette[index].Red = BC[offset++];
                    palette[index].Green = BC[offset++];
                    palette[index].Blue = BC[offset++];
                }

                LB = last;
            }

            if (LB < maximum)
            {
                Array.Clear(palette, LB + 1, maximum - LB);
            }

            IB = palette;
            LB = maximum;
        }

        /// <summary>
        /// Stores the VDC type Y and resets N.A to that type's default extent, which also
        /// recomputes the default sizes.
        /// </summary>
        private void ReadVdcType(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            Y = (ushort)ReadWord(reader);
            ResetVdcExtent();
        }

        /// <summary>
        /// The new integer precision is itself read at the old U, then replaces it.
        /// </summary>
        private void ReadIntegerPrecision(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            U = ReadInteger(reader, U);
        }

        private void ReadColorModel(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            KB = (ushort)ReadWord(reader);
            if (R)
            {
                ResetColors();
            }
        }

        /// <summary>
        /// Reads the embedded elements with R set, so each attribute reader writes N instead of M.
        /// The nested loop is limited to this element's length, and R is cleared once it returns.
        /// </summary>
        private void ReadMetafileDefaults(FH reader, int length, IntPtr parent)
        {
            R = true;
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ReadElements(reader, parent, length);
            R = false;
        }

        /// <summary>
        /// Positions the stream after the header of picture TB, counting from 0. It steps back over
        /// the 2-byte header ReadElements just read, so the current element is itself counted when
        /// its code is 96. It then skips whole elements, counting each code-96 header, and stops
        /// after picture TB's. It returns false when an element with code 0 comes first. M is taken
        /// from N and FB is set whatever the outcome.
        /// </summary>
        private bool SkipToPicture(FH reader, int length, IntPtr parent)
        {
            M = N;
            reader.SB(-2L, EZ.PB);
            int pictureIndex = 0;
            FB = true;
            while (true)
            {
                ushort elementLength = 0;
                ushort code = ReadElementHeader(reader, ref elementLength);
                long position = reader.PB;
                if (code == 0)
                {
                    return false;
                }

                elementLength += (ushort)(elementLength % 2);
                if (elementLength < 31)
                {
                    reader.SB(position + elementLength, EZ.IB);
                }
                else
                {
                    reader.SB(position, EZ.IB);
                    int total = 0;
                    ushort partLength;
                    do
                    {
                        partLength = (ushort)ReadWord(reader);
                        int size = partLength & 0x7FFF;
                        reader.SB(size, EZ.PB);
                        total += size;
                    }
                    while ((partLength & 0x8000) != 0);

                    if ((total & 1) != 0)
                    {
                        reader.SB(1L, EZ.PB);
                    }
                }

                // Example: TB = 1 passes the first code-96 element and stops after the second.
                if (code == 96)
                {
                    if (pictureIndex == TB)
                    {
                        break;
                    }

                    pictureIndex++;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads and discards one word; ReadElements skips anything else the element holds.
        /// </summary>
        private void ReadIgnoredWord(FH reader, int length, ref IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ReadWord(reader);
        }

        /// <summary>
        /// Opens a figure. The entity takes the fill and edge attributes in force at this point and
        /// is added to the parent. UB holds it until EndFigure, and meanwhile the primitive readers
        /// put their entities into the figure's own container instead of the parent.
        /// </summary>
        private void BeginFigure(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            UUD.FN(H, ImGearVectEntities.FIGURE, "", ref figure);
            ApplyFillAttributes(figure);
            ApplyEdgeAttributes(figure);
            UUD.GF(parent, ref container);
            UUD.CF(container, figure);
            UB = figure;
        }

        /// <summary>
        /// Closes the figure, so later primitives go to the parent again; the figure entity stays
        /// where BeginFigure placed it.
        /// </summary>
        private void EndFigure(FH reader, int length, IntPtr parent)
        {
            UB = IntPtr.Zero;
        }

        /// <summary>
        /// Writes colour entries into the palette IB, only when the colour model KB is 1. The
        /// starting index is read once at W bits, then red, green and blue at V bits per entry
        /// until each partition's bytes are used, the index rising by one per entry. Reading stops
        /// as soon as the index leaves 0 to LB, since the palette is not grown here. HB is set only
        /// when the element is read to its end. Example: a 7-byte element with 8-bit precisions
        /// holds index 4 and the entries for 4 and 5.
        /// </summary>
        private void ReadColorTable(FH reader, int length, IntPtr parent)
        {
            if (KB != 1)
            {
                return;
            }

            int partLength;
            long start;
            int index = -1;
            do
            {
                if (length >= 31)
                {
                    partLength = (ushort)ReadWord(reader);
                }
                else
                {
                    partLength = length;
                }

                int remaining = partLength & 0x7FFF;
                start = reader.PB;
                if (index == -1)
                {
                    index = ReadInteger(reader, W);
                }

                while (reader.PB - start < remaining)
                {
                    if (index < 0 || index > LB)
                    {
                        return;
                    }

                    int red = ReadInteger(reader, V);
                    int green = ReadInteger(reader, V);
                    int blue = ReadInteger(reader, V);
                    IB[index].Red = (byte)red;
                    IB[index].Green = (byte)green;
                    IB[index].Blue = (byte)blue;
                    index++;
                }
            }
            while ((partLength & 0x8000) != 0);

            if (index != -1)
            {
                HB = true;
            }
        }

        /// <summary>
        /// Reads (flag, value) word pairs until length bytes are used, and stores each value in VB
        /// when the flag is below 18. A non-zero entry makes the readers take that attribute from
        /// its bundle: 0 to 2 line type, width, colour; 3 to 5 marker type, size, colour; 6, 8 and
        /// 10 text font, expansion, colour; 11 to 13 interior style, fill colour, hatch; 15 to 17
        /// edge type, width, colour.
        /// </summary>
        private void ReadAspectSourceFlags(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            long start = reader.PB;
            while (reader.PB - start < length)
            {
                ushort flagIndex = (ushort)ReadWord(reader);
                ushort flagValue = (ushort)ReadWord(reader);
                if (flagIndex < 18)
                {
                    VB[flagIndex] = flagValue;
                }
            }
        }

        /// <summary>
        /// While R is set, inside a defaults block, this and the other attribute readers below
        /// write N; otherwise they write M, the values the primitives read.
        /// </summary>
        private void ReadLineWidth(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.B.B = ReadVdc(reader);
            }
            else
            {
                M.B.B = ReadVdc(reader);
            }
        }

        private void ReadLineBundleIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.B.A = ReadInteger(reader, X);
            }
            else
            {
                M.B.A = ReadInteger(reader, X);
            }
        }

        private void ReadLineType(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.B.C = ReadInteger(reader, X);
            }
            else
            {
                M.B.C = ReadInteger(reader, X);
            }
        }

        private void ReadLineColor(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                ReadColor(reader, ref N.B.D);
            }
            else
            {
                ReadColor(reader, ref M.B.D);
            }
        }

        /// <summary>
        /// Builds a polyline from every point of the element, read pair by pair with ReadPoint
        /// across partitions. It goes into the open figure's container when UB is set, and into the
        /// parent otherwise. For a disjoint polyline every second point gets the CQ marking.
        /// Outside a figure it takes line type, width and colour, each from the line bundle
        /// SB.A[M.B.A] or from M.B according to VB[0], VB[1] and VB[2].
        /// </summary>
        private void ReadPolyline(FH reader, int length, IntPtr parent, bool disjoint)
        {
            IntPtr figure = UB;
            IntPtr polyline = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            vertex.m_flags = 0u;
            vertex.m_point.m_z = 0f;
            UUD.FN(H, ImGearVectEntities.POLYLINE, "", ref polyline);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, polyline);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int pointCount = 0;
            int pointSize = KC();
            float x = 0f;
            float y = 0f;
            UUD.PF(polyline, ref vertices);
            int consumed = 0;
            int vertexIndex = 0;
            while (ReadPoint(reader, pointSize, ref length, ref consumed, ref x, ref y))
            {
                vertex.m_point.m_x = x;
                vertex.m_point.m_y = y;
                UUD.AQ(vertices, ref vertexIndex);
                UUD.ZP(vertices, vertexIndex, ref vertex);
                // pointCount starts at 0, so odd values are the second, fourth and later points.
                if (disjoint && (pointCount & 1) != 0)
                {
                    UUD.CQ(vertices, vertexIndex, -1);
                }

                pointCount++;
            }

            // The line bundle only counts when M.B.A is a non-negative index below SB.B.
            bool hasBundle = M.B.A >= 0 && SB.B > M.B.A;
            int lineType;
            if (VB[0] != 0)
            {
                if (hasBundle)
                {
                    lineType = SB.A[M.B.A].B;
                }
                else
                {
                    lineType = M.B.A;
                }
            }
            else
            {
                lineType = M.B.C;
            }

            ImGearVectorColorEx color;
            if (VB[2] != 0)
            {
                if (hasBundle)
                {
                    color = ToVectorColor(ref SB.A[M.B.A].C);
                }
                else
                {
                    color = ToVectorColor(ref N.B.D);
                }
            }
            else
            {
                color = ToVectorColor(ref M.B.D);
            }

            float lineWidth;
            if (VB[1] != 0)
            {
                if (hasBundle)
                {
                    lineWidth = SB.A[M.B.A].A;
                }
                else
                {
                    lineWidth = N.B.B;
                }
            }
            else
            {
                lineWidth = M.B.B;
            }

            // In a figure the edge attributes are applied in place of these line values.
            if (figure != IntPtr.Zero)
            {
                ApplyEdgeAttributes(polyline);
                return;
            }

            ApplyLineStyle(polyline, GetWidth(BB, lineWidth), lineType);
            UUD.WO(polyline, ref color);
        }

        /// <summary>
        /// Only acts inside a figure, where it adds a connection entity with the edge attributes;
        /// outside one the element is ignored.
        /// </summary>
        private void ReadConnectingEdge(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr connection = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            if (figure != IntPtr.Zero)
            {
                UUD.FN(H, ImGearVectEntities.CONNECTION, "", ref connection);
                UUD.UJ(figure, ref container);
                UUD.CF(container, connection);
                ApplyEdgeAttributes(connection);
            }
        }

        /// <summary>
        /// Opens a viewport with its own block, adds it to the parent, and reads the elements that
        /// follow into that block until the next clip rectangle or the end of the loop. Both corner
        /// pairs given to the viewport come from the element. A rectangle with zero width or height
        /// (difference squared under 1e-12) is replaced by the VDC extent in M.A. Q tells the
        /// nested ReadElements to hand the next clip rectangle back here.
        /// </summary>
        private void ReadClipRectangle(FH reader, int length, IntPtr parent)
        {
            IntPtr viewport = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr viewportBlock = IntPtr.Zero;
            ImGearVectorPoint3D lowerCorner = default(ImGearVectorPoint3D);
            ImGearVectorPoint3D upperCorner = default(ImGearVectorPoint3D);
            lowerCorner.m_z = upperCorner.m_z = 0f;
            UUD.FN(H, ImGearVectEntities.VIEWPORT, "", ref viewport);
            UUD.FN(H, ImGearVectEntities.BLOCK, "", ref viewportBlock);
            UUD.VK(viewport, viewportBlock);
            UUD.GF(parent, ref container);
            UUD.CF(container, viewport);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            lowerCorner.m_x = ReadVdc(reader);
            lowerCorner.m_y = ReadVdc(reader);
            upperCorner.m_x = ReadVdc(reader);
            upperCorner.m_y = ReadVdc(reader);
            if ((upperCorner.m_x - lowerCorner.m_x) * (upperCorner.m_x - lowerCorner.m_x) < 1e-12 || (upperCorner.m_y - lowerCorner.m_y) * (upperCorner.m_y - lowerCorner.m_y) < 1e-12)
            {
                lowerCorner.m_x = M.A.A;
                lowerCorner.m_y = M.A.B;
                upperCorner.m_x = M.A.C;
                upperCorner.m_y = M.A.D;
            }

            UUD.IQ(viewport, ref lowerCorner);
            UUD.KQ(viewport, ref upperCorner);
            UUD.MQ(viewport, ref lowerCorner);
            UUD.OQ(viewport, ref upperCorner);
            Q = true;
            ReadElements(reader, viewportBlock, -1);
        }

        /// <summary>
        /// Inside a figure, reads a count with VJ and passes it back through WJ. The area
        /// primitives call the same pair before and after adding to a figure that already has
        /// content. Outside a figure nothing happens.
        /// </summary>
        private void ReadNewRegion(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            int count = 0;
            if (figure != IntPtr.Zero)
            {
                UUD.VJ(figure, ref count);
                UUD.WJ(figure, count);
            }
        }

        private void ReadTextBundleIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            // The text bundle index and the font index are read at integer precision U, while the
            // other bundle indexes use X.
            if (R)
            {
                N.D.B = ReadInteger(reader, U);
            }
            else
            {
                M.D.B = ReadInteger(reader, U);
            }
        }

        private void ReadTextColor(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                ReadColor(reader, ref N.D.C);
            }
            else
            {
                ReadColor(reader, ref M.D.C);
            }
        }

        private void ReadCharacterHeight(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.D = ReadVdc(reader);
            }
            else
            {
                M.D.D = ReadVdc(reader);
            }
        }

        private void ReadTextFontIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.E = ReadInteger(reader, U);
            }
            else
            {
                M.D.E = ReadInteger(reader, U);
            }
        }

        private void ReadCharacterSpacing(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.O = ReadReal(reader, T);
            }
            else
            {
                M.D.O = ReadReal(reader, T);
            }
        }

        private void ReadCharacterExpansion(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.A = ReadReal(reader, T);
            }
            else
            {
                M.D.A = ReadReal(reader, T);
            }
        }

        private void ReadRestrictedTextType(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.N = ReadWord(reader);
            }
            else
            {
                M.D.N = ReadWord(reader);
            }
        }

        private void ReadTextAlignment(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.J = (ushort)ReadWord(reader);
                N.D.K = (ushort)ReadWord(reader);
                N.D.L = ReadReal(reader, T);
                N.D.M = ReadReal(reader, T);
            }
            else
            {
                M.D.J = (ushort)ReadWord(reader);
                M.D.K = (ushort)ReadWord(reader);
                M.D.L = ReadReal(reader, T);
                M.D.M = ReadReal(reader, T);
            }
        }

        private void ReadTextPath(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.P = (ushort)ReadWord(reader);
            }
            else
            {
                M.D.P = (ushort)ReadWord(reader);
            }
        }

        private void ReadCharacterOrientation(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.D.F = ReadVdc(reader);
                N.D.G = ReadVdc(reader);
                N.D.H = ReadVdc(reader);
                N.D.I = ReadVdc(reader);
            }
            else
            {
                M.D.F = ReadVdc(reader);
                M.D.G = ReadVdc(reader);
                M.D.H = ReadVdc(reader);
                M.D.I = ReadVdc(reader);
            }
        }

        /// <summary>
        /// Adds text for elements 16512 and 16544, which carry a position, and appends to pending
        /// text for 16576. Font, colour and expansion come from the text bundle or M.D according to
        /// VB[6], VB[10] and VB[8]. The text path M.D.P sets the entity angle and feeds the
        /// alignment bits passed to IH. The string is one count byte and up to 255 bytes. With a
        /// final flag of 0 the entity stays in WB so a later 16576 element can add a block to it,
        /// and a non-zero final flag clears WB.
        /// </summary>
        private void ReadText(FH reader, int length, IntPtr parent, ushort elementCode)
        {
            byte[] text = new byte[256];
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            bool hasBundle = M.D.B >= 0 && SB.J > M.D.B;
            // Angle of the (M.D.H, M.D.I) pair, two of the four values from the character
            // orientation element. Example: H = 1 and I = 0 give 0.
            float baseAngle = (float)Math.Atan2(M.D.I, M.D.H);
            int fontIndex;
            if (VB[6] != 0)
            {
                if (hasBundle)
                {
                    // Font numbers start at 1, so 1 selects QB[0]. A number of 0 or below turns
                    // negative and falls back to the name from YOE.B(9307) further down.
                    fontIndex = SB.I[M.D.B].A - 1;
                }
                else if (M.D.B <= RB)
                {
                    // With no bundle, the bundle index itself is taken as the font number when it
                    // does not exceed RB.
                    fontIndex = M.D.B - 1;
                }
                else
                {
                    fontIndex = N.D.E - 1;
                }
            }
            else
            {
                fontIndex = M.D.E - 1;
            }

            ImGearVectorColorEx color;
            if (VB[10] != 0)
            {
                if (hasBundle)
                {
                    color = ToVectorColor(ref SB.I[M.D.B].E);
                }
                else
                {
                    color = ToVectorColor(ref N.D.C);
                }
            }
            else
            {
                color = ToVectorColor(ref M.D.C);
            }

            float expansion;
            if (VB[8] != 0 && hasBundle)
            {
                expansion = SB.I[M.D.B].C;
            }
            else
            {
                expansion = M.D.A;
            }

            // Expansions below 1e-6, including 0 and negative values, become 1.
            if (expansion < 1e-06)
            {
                expansion = 1f;
            }

            float pathAngle = 0f;
            // Path 0 maps to 0, 1 to π, 2 to π/2 and 3 to -π/2; other values keep 0.
            switch (M.D.P)
            {
                case 0:
                    pathAngle = 0f;
                    break;
                case 1:
                    pathAngle = (float)Math.PI;
                    break;
                case 2:
                    pathAngle = (float)Math.PI / 2f;
                    break;
                case 3:
                    pathAngle = -(float)Math.PI / 2f;
                    break;
            }

            int alignment = 0;
            float alignmentX = 0f;
            float alignmentY = 0f;
            float extentX = 0f;
            float extentY = 0f;
            float positionX = 0f;
            float positionY = 0f;
            if (elementCode == 16512 || elementCode == 16544)
            {
                // Horizontal alignment 0 takes its bit from the path: 1 for path 0, 4 for path 1,
                // and 2 for paths 2 and 3. Values 1 to 3 map to 1, 2 and 4. Value 4 sets 128 and
                // passes the continuous value M.D.L.
                switch (M.D.J)
                {
                    case 0:
                        switch (M.D.P)
                        {
                            case 0:
                                alignment |= 1;
                                break;
                            case 1:
                                alignment |= 4;
                                break;
                            case 2:
                            case 3:
                                alignment |= 2;
                                break;
                        }

                        break;
                    case 1:
                        alignment |= 1;
                        break;
                    case 2:
                        alignment |= 2;
                        break;
                    case 3:
                        alignment |= 4;
                        break;
                    case 4:
                        alignment |= 128;
                        alignmentX = M.D.L;
                        break;
                }

                // Vertical alignment 0 gives 64 except for path 3, which gives 8. Values 1 and 2
                // give 8, 3 gives 16, 4 gives 64 and 5 gives 32. Value 6 sets 256 and passes the
                // continuous value M.D.M.
                switch (M.D.K)
                {
                    case 0:
                        switch (M.D.P)
                        {
                            case 0:
                            case 1:
                            case 2:
                                alignment |= 64;
                                break;
                            case 3:
                                alignment |= 8;
                                break;
                        }

                        break;
                    case 4:
                        alignment |= 64;
                        break;
                    case 5:
                        alignment |= 32;
                        break;
                    case 1:
                    case 2:
                        alignment |= 8;
                        break;
                    case 3:
                        alignment |= 16;
                        break;
                    case 6:
                        alignment |= 256;
                        alignmentY = M.D.M;
                        break;
                }

                if (elementCode == 16544)
                {
                    extentX = ReadVdc(reader);
                    extentY = ReadVdc(reader);
                    // The restricted text type selects a bit above 512: type 1 adds 1024. The
                    // default of -1 from IC becomes a shift of 31, since C# uses only the low 5
                    // bits of an int shift count, and 512 << 31 overflows to 0, so no bit is
                    // added.
                    alignment |= 512 << M.D.N;
                }

                positionX = ReadVdc(reader);
                positionY = ReadVdc(reader);
            }

            // The final flag, length byte and text bytes are read for every variant; the byte
            // reads do not go through the bit cursor P.
            short finalFlag = ReadWord(reader);
            byte textLength = reader.UB();
            reader.VB(text, 0, textLength);
            text[textLength] = 0;
            IntPtr textEntity = IntPtr.Zero;
            IntPtr textBlock = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            ImGearVectorPoint3D position = default(ImGearVectorPoint3D);
            position.m_z = 0f;
            UUD.GF(parent, ref container);
            // Positioned text gets a new entity. 16576 reuses WB, and with no pending text the
            // element is dropped after its bytes have been read.
            if (elementCode != 16576)
            {
                float cosine = (float)Math.Cos(pathAngle);
                float sine = (float)Math.Sin(pathAngle);
                UUD.FN(H, ImGearVectEntities.TEXT, "", ref textEntity);
                UUD.DH(textEntity, 0, ref textBlock);
                UUD.MH(textEntity, pathAngle);
                position.m_x = positionX;
                position.m_y = positionY;
                UUD.WE(textEntity, position.m_x, position.m_y, position.m_z, 0);
                UUD.IH(textEntity, alignment);
                ImGearVectorPoint2D size = default(ImGearVectorPoint2D);
                size.m_x = alignmentX;
                size.m_y = alignmentY;
                UUD.QQ(textEntity, ref size);
                // The extent is rotated into the text path's frame and made positive. Example:
                // path angle π/2 turns (10, 4) into about (4, -10), stored as (4, 10).
                float previousExtentX = extentX;
                extentX = previousExtentX * cosine + extentY * sine;
                extentY = -previousExtentX * sine + extentY * cosine;
                if (extentX < 0f)
                {
                    extentX = -extentX;
                }

                if (extentY < 0f)
                {
                    extentY = -extentY;
                }

                size.m_x = extentX;
                size.m_y = extentY;
                UUD.SQ(textEntity, ref size);
                if (finalFlag == 0)
                {
                    WB = textEntity;
                }

                // The base-vector rotation is applied unless MC returns true for baseAngle.
                if (!MC(baseAngle))
                {
                    UUD.YE(textEntity, baseAngle, 0f, 0f, 1f, -1);
                }

                UUD.CF(container, textEntity);
            }
            else if (WB != IntPtr.Zero)
            {
                textEntity = WB;
                UUD.EH(textEntity, -1, ref textBlock);
            }
            else
            {
                return;
            }

            int weight = 400;
            IntPtr font = IntPtr.Zero;
            string fontName;
            if (fontIndex >= 0 && fontIndex < RB)
            {
                // A number inside the font table gives the upper-cased name, with weight 700 when
                // it contains the string from YOE.B(15142) and 400 otherwise.
                fontName = QB[fontIndex].ToUpper();
                if (fontName.IndexOf(YOE.B(15142)) > -1)
                {
                    weight = 700;
                }
                else
                {
                    weight = 400;
                }
            }
            else
            {
                fontName = YOE.B(9307);
            }

            UUD.WN(H, fontName, weight, 0, 0, ref font);
            UUD.MG(textBlock, font);
            UUD.UG(textBlock, (float)Math.Atan2(M.D.F, M.D.G) + baseAngle);
            UUD.YG(textBlock, color);
            UUD.QG(textBlock, M.D.D);
            // Character width is height * expansion * JC for this font name and weight.
            UUD.OG(textBlock, M.D.D * expansion * JC(fontName, weight));
            UUD.WG(textBlock, M.D.O);
            UUD.KG(textBlock, text);
            if (finalFlag != 0)
            {
                WB = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Reads only the long-form length word; ReadElements then skips the rest.
        /// </summary>
        private void ReadIgnoredElement(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }
        }

        private void ReadEdgeVisibility(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.F = (ushort)ReadWord(reader);
            }
            else
            {
                M.C.F = (ushort)ReadWord(reader);
            }
        }

        private void ReadEdgeWidth(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.G = ReadVdc(reader);
            }
            else
            {
                M.C.G = ReadVdc(reader);
            }
        }

        private void ReadEdgeBundleIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.B = ReadInteger(reader, X);
            }
            else
            {
                M.C.B = ReadInteger(reader, X);
            }
        }

        private void ReadEdgeType(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.H = ReadInteger(reader, X);
            }
            else
            {
                M.C.H = ReadInteger(reader, X);
            }
        }

        private void ReadEdgeColor(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                ReadColor(reader, ref N.C.I);
            }
            else
            {
                ReadColor(reader, ref M.C.I);
            }
        }

        private void ReadFillBundleIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.A = ReadInteger(reader, X);
            }
            else
            {
                M.C.A = ReadInteger(reader, X);
            }
        }

        private void ReadInteriorStyle(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.E = (ushort)ReadWord(reader);
            }
            else
            {
                M.C.E = (ushort)ReadWord(reader);
            }
        }

        private void ReadFillColor(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                ReadColor(reader, ref N.C.C);
            }
            else
            {
                ReadColor(reader, ref M.C.C);
            }
        }

        private void ReadHatchIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.C.D = ReadInteger(reader, X);
            }
            else
            {
                M.C.D = ReadInteger(reader, X);
            }
        }

        /// <summary>
        /// Builds a closed polygon: every point is read with ReadPoint and the first point is then
        /// added again at the end. With no points, a single vertex at (0, 0) is still added. In an
        /// open figure it goes into the figure container, with VJ/WJ called first when that
        /// container already has children (the container is then fetched again) and again
        /// afterwards; only edge attributes apply there. Outside a figure it gets edge attributes,
        /// which act only while edge visibility is on, and then fill attributes.
        /// </summary>
        private void ReadPolygon(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr polygon = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            int regionCount = 0;
            int childCount = 0;
            vertex.m_point.m_z = 0f;
            vertex.m_flags = 0u;
            UUD.FN(H, ImGearVectEntities.POLYLINEEX, "", ref polygon);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                UUD.BF(container, ref childCount);
                if (childCount != 0)
                {
                    UUD.VJ(figure, ref regionCount);
                    UUD.WJ(figure, regionCount);
                    UUD.UJ(figure, ref container);
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, polygon);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            UUD.SF(polygon, 0);
            UUD.QF(polygon, ref vertices);
            int consumed = 0;
            int pointSize = KC();
            float x = 0f;
            float y = 0f;
            float firstX = 0f;
            float firstY = 0f;
            int pointCount = 0;
            int vertexIndex = 0;
            while (ReadPoint(reader, pointSize, ref length, ref consumed, ref x, ref y))
            {
                vertex.m_point.m_x = x;
                vertex.m_point.m_y = y;
                UUD.AQ(vertices, ref vertexIndex);
                UUD.ZP(vertices, vertexIndex, ref vertex);
                if (pointCount == 0)
                {
                    firstX = x;
                    firstY = y;
                }

                pointCount++;
            }

            vertex.m_point.m_x = firstX;
            vertex.m_point.m_y = firstY;
            UUD.AQ(vertices, ref vertexIndex);
            UUD.ZP(vertices, vertexIndex, ref vertex);
            ApplyEdgeAttributes(polygon);
            if (figure != IntPtr.Zero)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
                return;
            }

            ApplyFillAttributes(polygon);
        }

        /// <summary>
        /// Builds a polygon set where each point is followed by a 16-bit edge flag. Flags 0 and 2
        /// give the vertex the CQ marking. Flags 2 and 3 close the current path by repeating its
        /// first vertex, then start a new path that the following points fill. Figure handling and
        /// attributes follow ReadPolygon, but no closing vertex is added at the end.
        /// </summary>
        private void ReadPolygonSet(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr polygon = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            int regionCount = 0;
            int pathCount = 0;
            int vertexCount = 0;
            int childCount = 0;
            vertex.m_flags = 0u;
            vertex.m_point.m_z = 0f;
            UUD.FN(H, ImGearVectEntities.POLYLINEEX, "", ref polygon);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                UUD.BF(container, ref childCount);
                if (childCount != 0)
                {
                    UUD.VJ(figure, ref regionCount);
                    UUD.WJ(figure, regionCount);
                    UUD.UJ(figure, ref container);
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, polygon);
            UUD.SF(polygon, 0);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            UUD.QF(polygon, ref vertices);
            ushort edgeFlag;
            int consumed = 0;
            int pointSize = KC();
            float x = 0f;
            float y = 0f;
            int vertexIndex = 0;
            while (ReadPoint(reader, pointSize, ref length, ref consumed, ref x, ref y))
            {
                vertex.m_point.m_x = x;
                vertex.m_point.m_y = y;
                UUD.AQ(vertices, ref vertexIndex);
                UUD.ZP(vertices, vertexIndex, ref vertex);
                // The flag word may sit at the start of the next partition. When fewer than 2
                // bytes remain, they are skipped and the next partition word is read; the loop
                // ends if no partition follows.
                int remaining = (length & 0x7FFF) - consumed;
                if (remaining < 2)
                {
                    reader.SB(remaining, EZ.PB);
                    if ((length & 0x8000) == 0)
                    {
                        break;
                    }

                    length = (ushort)ReadWord(reader);
                    consumed = 0;
                }

                edgeFlag = (ushort)ReadWord(reader);
                consumed += 2;
                if (edgeFlag == 0 || edgeFlag == 2)
                {
                    UUD.CQ(vertices, vertexIndex, -1);
                }

                if (edgeFlag != 2 && edgeFlag != 3)
                {
                    continue;
                }

                // Example: flags 1, 1 and 3 after three points give one closed path of four
                // vertices, the last a copy of the first.
                UUD.LC(vertices, ref vertexCount);
                if (vertexCount != 0)
                {
                    ImGearVectorVertex firstVertex = default(ImGearVectorVertex);
                    UUD.YP(vertices, 0, ref firstVertex);
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref firstVertex);
                    UUD.RF(polygon, ref pathCount);
                    UUD.SF(polygon, pathCount);
                    UUD.QF(polygon, ref vertices);
                }
            }

            ApplyEdgeAttributes(polygon);
            if (figure != IntPtr.Zero)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
                return;
            }

            ApplyFillAttributes(polygon);
        }

        private void ReadGeneralizedDrawingPrimitive(FH reader, int length, IntPtr parent)
        {
            IntPtr polyline = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            int pointCount;
            int readCount = 0;
            long start;
            int remaining;
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            vertex.m_flags = 0u;
            vertex.m_point.m_z = 0f;
            UUD.FN(H, ImGearVectEntities.POLYLINE, "", ref polyline);
            UUD.GF(parent, ref container);
            UUD.CF(container, polyline);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ReadInteger(reader, X);
            pointCount = ReadInteger(reader, X);
            UUD.PF(polyline, ref vertices);
            int vertexIndex = 0;
            while (true)
            {
                start = reader.PB;
                for (remaining = length & 0x7FFF; reader.PB - start < remaining && readCount < pointCount; pointCount++)
                {
                    vertex.m_point.m_x = ReadVdc(reader);
                    vertex.m_point.m_y = ReadVdc(reader);
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref vertex);
                }

                if ((length & 0x8000) == 0)
                {
                    break;
                }

                length = (ushort)ReadWord(reader);
            }

            ImGearVectorColorEx color = ToVectorColor(ref M.B.D);
            UUD.AP(polyline, GetWidth(BB, M.B.B));
            UUD.WO(polyline, ref color);
        }

        /// <summary>
        /// Builds a rectangle from two opposite corners as a closed five-vertex polyline: (left,
        /// bottom), (left, top), (right, top), (right, bottom) and back to the start. Figure
        /// handling and attributes match ReadPolygon.
        /// </summary>
        private void ReadRectangle(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr rectangle = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            int regionCount = 0;
            int childCount = 0;
            int vertexIndex = 0;
            vertex.m_flags = 0u;
            vertex.m_point.m_z = 0f;
            UUD.FN(H, ImGearVectEntities.POLYLINE, "", ref rectangle);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                UUD.BF(container, ref childCount);
                if (childCount != 0)
                {
                    UUD.VJ(figure, ref regionCount);
                    UUD.WJ(figure, regionCount);
                    UUD.UJ(figure, ref container);
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, rectangle);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            float left = ReadVdc(reader);
            float bottom = ReadVdc(reader);
            float right = ReadVdc(reader);
            float top = ReadVdc(reader);
            UUD.PF(rectangle, ref vertices);
            vertex.m_point.m_x = left;
            vertex.m_point.m_y = bottom;
            UUD.AQ(vertices, ref vertexIndex);
            UUD.ZP(vertices, vertexIndex, ref vertex);
            vertex.m_point.m_x = left;
            vertex.m_point.m_y = top;
            UUD.AQ(vertices, ref vertexIndex);
            UUD.ZP(vertices, vertexIndex, ref vertex);
            vertex.m_point.m_x = right;
            vertex.m_point.m_y = top;
            UUD.AQ(vertices, ref vertexIndex);
            UUD.ZP(vertices, vertexIndex, ref vertex);
            vertex.m_point.m_x = right;
            vertex.m_point.m_y = bottom;
            UUD.AQ(vertices, ref vertexIndex);
            UUD.ZP(vertices, vertexIndex, ref vertex);
            vertex.m_point.m_x = left;
            vertex.m_point.m_y = bottom;
            UUD.AQ(vertices, ref vertexIndex);
            UUD.ZP(vertices, vertexIndex, ref vertex);
            ApplyEdgeAttributes(rectangle);
            if (figure != IntPtr.Zero)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
                return;
            }

            ApplyFillAttributes(rectangle);
        }

        /// <summary>
        /// Builds a circle as an ellipse whose two radii both equal the radius read, placed at the
        /// centre with WE. Figure handling and attributes match ReadPolygon.
        /// </summary>
        private void ReadCircle(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr circle = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int regionCount = 0;
            int childCount = 0;
            UUD.FN(H, ImGearVectEntities.ELLIPSE, "", ref circle);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                UUD.BF(container, ref childCount);
                if (childCount != 0)
                {
                    UUD.VJ(figure, ref regionCount);
                    UUD.WJ(figure, regionCount);
                    UUD.UJ(figure, ref container);
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, circle);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
            center.m_x = ReadVdc(reader);
            center.m_y = ReadVdc(reader);
            center.m_z = 0f;
            UUD.WE(circle, center.m_x, center.m_y, center.m_z, 0);
            float radius = ReadVdc(reader);
            UUD.UF(circle, radius);
            UUD.WF(circle, radius);
            ApplyEdgeAttributes(circle);
            if (figure != IntPtr.Zero)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
                return;
            }

            ApplyFillAttributes(circle);
        }

        /// <summary>
        /// Builds an arc through a start, a middle and an end point. The centre is where the
        /// perpendicular bisectors of the two chords meet, worked out separately for y and for x.
        /// The radius is the distance from the centre to the start point. Element 16832 also reads
        /// a closure word, mapped to 1 when it is 0 and to 2 otherwise, and is treated as an area.
        /// The open form gets edge attributes in a figure, and the line style and colour from M.B
        /// outside one.
        /// </summary>
        private void ReadThreePointArc(FH reader, int length, IntPtr parent, ushort elementCode)
        {
            IntPtr figure = UB;
            IntPtr arc = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int regionCount = 0;
            int childCount = 0;
            UUD.FN(H, ImGearVectEntities.ARC, "", ref arc);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                if (elementCode == 16832)
                {
                    UUD.BF(container, ref childCount);
                    if (childCount != 0)
                    {
                        UUD.VJ(figure, ref regionCount);
                        UUD.WJ(figure, regionCount);
                        UUD.UJ(figure, ref container);
                    }
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, arc);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
            center.m_z = 0f;
            float x1 = ReadVdc(reader);
            float y1 = ReadVdc(reader);
            float x2 = ReadVdc(reader);
            float y2 = ReadVdc(reader);
            float x3 = ReadVdc(reader);
            float y3 = ReadVdc(reader);
            float slope1;
            float slope2;
            float centerX;
            float centerY;
            float delta1 = x1 - x2;
            float delta2 = x2 - x3;
            // When x1 equals x2 the first chord is vertical and its bisector horizontal, so the
            // chord's mid-height is the centre's y. The second chord is used the same way. When
            // the two bisector slopes agree, the first chord's mid-height is taken.
            if (MC(delta1))
            {
                centerY = (y1 + y2) / 2f;
            }
            else if (MC(delta2))
            {
                centerY = (y2 + y3) / 2f;
            }
            else
            {
                // Each bisector satisfies x = midpoint x + (y - midpoint y) * slope, and equating
                // the two gives centerY. Example: points (1, 0), (0, 1) and (-1, 0) give slopes 1
                // and -1, so centerY = (-2 + 1 + 1) / 4 = 0.
                slope1 = -(y1 - y2) / (x1 - x2);
                slope2 = -(y2 - y3) / (x2 - x3);
                if (NC(slope1, slope2))
                {
                    centerY = (y1 + y2) / 2f;
                }
                else
                {
                    centerY = (x3 - x1 - (y2 + y3) * slope2 + (y1 + y2) * slope1) / (2f * (slope1 - slope2));
                }
            }

            // The same construction with x and y exchanged gives centerX. For the example it is 0,
            // so the centre is the origin and the radius 1.
            delta1 = y1 - y2;
            delta2 = y2 - y3;
            if (MC(delta1))
            {
                centerX = (x1 + x2) / 2f;
            }
            else if (MC(delta2))
            {
                centerX = (x2 + x3) / 2f;
            }
            else
            {
                slope1 = -(x1 - x2) / (y1 - y2);
                slope2 = -(x2 - x3) / (y2 - y3);
                if (NC(slope1, slope2))
                {
                    centerX = (x1 + x2) / 2f;
                }
                else
                {
                    centerX = (y3 - y1 - (x3 + x2) * slope2 + (x1 + x2) * slope1) / (2f * (slope1 - slope2));
                }
            }

            center.m_x = centerX;
            center.m_y = centerY;
            UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
            delta1 = x1 - centerX;
            delta2 = y1 - centerY;
            UUD.CG(arc, (float)NCE.PC(delta2, delta1));
            UUD.EG(arc, (float)NCE.PC(y3 - centerY, x3 - centerX));
            float radius = (float)Math.Sqrt(delta1 * delta1 + delta2 * delta2);
            UUD.AG(arc, radius);
            float startAngle = (float)Math.Atan2(y1 - centerY, x1 - centerX);
            float middleAngle = (float)Math.Atan2(y2 - centerY, x2 - centerX);
            float endAngle = (float)Math.Atan2(y3 - centerY, x3 - centerX);
            // The middle and end angles are raised by whole turns until start ≤ middle ≤ end. A
            // span over 2π means the points run clockwise, and GG then gets -1. Example: start 0,
            // middle -π/2 and end π become 3π/2 and 3π, a span of 3π.
            while (middleAngle < startAngle)
            {
                middleAngle += (float)Math.PI * 2f;
            }

            while (endAngle < middleAngle)
            {
                endAngle += (float)Math.PI * 2f;
            }

            if (endAngle - startAngle > Math.PI * 2.0)
            {
                UUD.GG(arc, -1);
            }

            UUD.YF(arc, radius);
            if (elementCode == 16832)
            {
                ushort closeType = (ushort)ReadWord(reader);
                UUD.IG(arc, (ImGearVectArcCloseType)(closeType == 0 ? 1 : 2));
                ApplyEdgeAttributes(arc);
                if (figure == IntPtr.Zero)
                {
                    ApplyFillAttributes(arc);
                }
            }
            else if (figure != IntPtr.Zero)
            {
                ApplyEdgeAttributes(arc);
            }
            else
            {
                ApplyLineStyle(arc, GetWidth(BB, M.B.B), M.B.C);
                ImGearVectorColorEx color = ToVectorColor(ref M.B.D);
                UUD.WO(arc, ref color);
            }

            if (figure != IntPtr.Zero && elementCode == 16832)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
            }
        }

        /// <summary>
        /// Builds an arc from a centre, two direction vectors and a radius. The start and end
        /// angles are those of the vectors as read. Element 17024 calls GG with -1, and element
        /// 16896 reads a closure word mapped as in ReadThreePointArc. In a figure only edge
        /// attributes are applied. Outside one the arc gets fill attributes, then the line style
        /// and colour from M.B.
        /// </summary>
        private void ReadCenterArc(FH reader, int length, IntPtr parent, ushort elementCode)
        {
            IntPtr figure = UB;
            IntPtr arc = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int regionCount = 0;
            int childCount = 0;
            UUD.FN(H, ImGearVectEntities.ARC, "", ref arc);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                if (elementCode == 16896)
                {
                    UUD.BF(container, ref childCount);
                    if (childCount != 0)
                    {
                        UUD.VJ(figure, ref regionCount);
                        UUD.WJ(figure, regionCount);
                        UUD.UJ(figure, ref container);
                    }
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, arc);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
            center.m_z = 0f;
            center.m_x = ReadVdc(reader);
            center.m_y = ReadVdc(reader);
            UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
            float startX = ReadVdc(reader);
            float startY = ReadVdc(reader);
            float endX = ReadVdc(reader);
            float endY = ReadVdc(reader);
            UUD.CG(arc, (float)Math.Atan2(startY, startX));
            UUD.EG(arc, (float)Math.Atan2(endY, endX));
            float radius = ReadVdc(reader);
            UUD.AG(arc, radius);
            UUD.YF(arc, radius);
            if (elementCode == 17024)
            {
                UUD.GG(arc, -1);
            }

            if (elementCode == 16896)
            {
                ushort closeType = (ushort)ReadWord(reader);
                UUD.IG(arc, (ImGearVectArcCloseType)(closeType == 0 ? 1 : 2));
            }

            if (figure != IntPtr.Zero)
            {
                ApplyEdgeAttributes(arc);
                return;
            }

            ApplyFillAttributes(arc);
            ApplyLineStyle(arc, GetWidth(BB, M.B.B), M.B.C);
            ImGearVectorColorEx color = ToVectorColor(ref M.B.D);
            UUD.WO(arc, ref color);
        }

        /// <summary>
        /// Builds an ellipse from a centre and two conjugate diameter end points. With a and b the
        /// offsets from the centre, points on the ellipse are a·cos t + b·sin t. The axes lie where
        /// the distance from the centre is extreme, which gives tan² t + ratio·tan t - 1 = 0, with
        /// ratio = (|a|² - |b|²) / (a·b). The two roots give the two axis vectors. Their lengths
        /// become the radii, and the first one's direction sets the rotation.
        /// </summary>
        private void ReadEllipse(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr ellipse = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int regionCount = 0;
            int childCount = 0;
            UUD.FN(H, ImGearVectEntities.ELLIPSE, "", ref ellipse);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                UUD.BF(container, ref childCount);
                if (childCount != 0)
                {
                    UUD.VJ(figure, ref regionCount);
                    UUD.WJ(figure, regionCount);
                    UUD.UJ(figure, ref container);
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, ellipse);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
            center.m_z = 0f;
            center.m_x = ReadVdc(reader);
            center.m_y = ReadVdc(reader);
            float firstX = ReadVdc(reader);
            float firstY = ReadVdc(reader);
            float secondX = ReadVdc(reader);
            float secondY = ReadVdc(reader);
            firstX -= center.m_x;
            firstY -= center.m_y;
            secondX -= center.m_x;
            secondY -= center.m_y;
            float cosine1;
            float sine1;
            float cosine2;
            float sine2;
            float dot = firstX * secondX + firstY * secondY;
            // When MC accepts the dot product, the given vectors are used as the axes directly.
            if (MC(dot))
            {
                cosine1 = 1f;
                sine1 = 0f;
                cosine2 = 0f;
                sine2 = 1f;
            }
            else
            {
                // Example: a = (2, 0) and b = (1, 1) give a·b = 2 and ratio = (4 - 2) / 2 = 1, so
                // tan t is about 0.618 or -1.618.
                float ratio = (firstX * firstX + firstY * firstY - secondX * secondX - secondY * secondY) / dot;
                float root = (float)Math.Sqrt(ratio * ratio / 4f + 1f);
                float angle1 = (float)Math.Atan(-ratio / 2f + root);
                float angle2 = (float)Math.Atan(-ratio / 2f - root);
                cosine2 = (float)Math.Cos(angle1);
                sine2 = (float)Math.Sin(angle1);
                cosine1 = (float)Math.Cos(angle2);
                sine1 = (float)Math.Sin(angle2);
            }

            float majorX = firstX * cosine1 + secondX * sine1;
            float majorY = firstY * cosine1 + secondY * sine1;
            float minorX = firstX * cosine2 + secondX * sine2;
            float minorY = firstY * cosine2 + secondY * sine2;
            UUD.UF(ellipse, (float)Math.Sqrt(majorX * majorX + majorY * majorY));
            UUD.WF(ellipse, (float)Math.Sqrt(minorX * minorX + minorY * minorY));
            float rotation = (float)Math.Atan2(majorY, majorX);
            UUD.YE(ellipse, rotation, 0f, 0f, 1f, 0);
            UUD.WE(ellipse, center.m_x, center.m_y, center.m_z, 0);
            ApplyEdgeAttributes(ellipse);
            if (figure != IntPtr.Zero)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
                return;
            }

            ApplyFillAttributes(ellipse);
        }

        /// <summary>
        /// Builds an elliptical arc. The axes are solved as in ReadEllipse, in double precision,
        /// and two further vectors give the start and end directions. GG gets -1 when the NCE.PC
        /// angle of the second conjugate vector is more than π above the first or less than π below
        /// it, and 0 otherwise. Start and end angles are measured from the axis rotation. Element
        /// 16992 reads a closure word and is treated as an area; the open form follows
        /// ReadThreePointArc's attribute rules.
        /// </summary>
        private void ReadEllipticalArc(FH reader, int length, IntPtr parent, ushort elementCode)
        {
            IntPtr figure = UB;
            IntPtr arc = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int regionCount = 0;
            int childCount = 0;
            UUD.FN(H, ImGearVectEntities.ARC, "", ref arc);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
                if (elementCode == 16992)
                {
                    UUD.BF(container, ref childCount);
                    if (childCount != 0)
                    {
                        UUD.VJ(figure, ref regionCount);
                        UUD.WJ(figure, regionCount);
                        UUD.UJ(figure, ref container);
                    }
                }
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, arc);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorPoint3D center = default(ImGearVectorPoint3D);
            center.m_z = 0f;
            center.m_x = ReadVdc(reader);
            center.m_y = ReadVdc(reader);
            float firstX = ReadVdc(reader);
            float firstY = ReadVdc(reader);
            float secondX = ReadVdc(reader);
            float secondY = ReadVdc(reader);
            firstX -= center.m_x;
            firstY -= center.m_y;
            secondX -= center.m_x;
            secondY -= center.m_y;
            double startX = ReadVdc(reader);
            double startY = ReadVdc(reader);
            double endX = ReadVdc(reader);
            double endY = ReadVdc(reader);
            double cosine1;
            double sine1;
            double cosine2;
            double sine2;
            double dot = firstX * secondX + firstY * secondY;
            if (MC((float)dot))
            {
                cosine1 = 1.0;
                sine1 = 0.0;
                cosine2 = 0.0;
                sine2 = 1.0;
            }
            else
            {
                double ratio = (firstX * firstX + firstY * firstY - secondX * secondX - secondY * secondY) / dot;
                double root = Math.Sqrt(ratio * ratio / 4.0 + 1.0);
                double angle1 = Math.Atan(-ratio / 2.0 + root);
                double angle2 = Math.Atan(-ratio / 2.0 - root);
                cosine2 = Math.Cos(angle1);
                sine2 = Math.Sin(angle1);
                cosine1 = Math.Cos(angle2);
                sine1 = Math.Sin(angle2);
            }

            double majorX = firstX * cosine1 + secondX * sine1;
            double majorY = firstY * cosine1 + secondY * sine1;
            double minorX = firstX * cosine2 + secondX * sine2;
            double minorY = firstY * cosine2 + secondY * sine2;
            UUD.YF(arc, (float)Math.Sqrt(majorX * majorX + majorY * majorY));
            UUD.AG(arc, (float)Math.Sqrt(minorX * minorX + minorY * minorY));
            double rotation = Math.Atan2(majorY, majorX);
            UUD.YE(arc, (float)rotation, 0f, 0f, 1f, 0);
            UUD.WE(arc, center.m_x, center.m_y, center.m_z, 0);
            double firstAngle = NCE.PC(firstY, firstX);
            double secondAngle = NCE.PC(secondY, secondX);
            double endAngle = NCE.PC(endY, endX);
            double startAngle = NCE.PC(startY, startX);
            if ((secondAngle > firstAngle && secondAngle - firstAngle > Math.PI) || (secondAngle < firstAngle && firstAngle - secondAngle < Math.PI))
            {
                UUD.GG(arc, -1);
            }
            else
            {
                UUD.GG(arc, 0);
            }

            UUD.CG(arc, (float)(startAngle - rotation));
            UUD.EG(arc, (float)(endAngle - rotation));
            if (elementCode == 16992)
            {
                ushort closeType = (ushort)ReadWord(reader);
                UUD.IG(arc, (ImGearVectArcCloseType)(closeType == 0 ? 1 : 2));
                ApplyEdgeAttributes(arc);
                if (figure == IntPtr.Zero)
                {
                    ApplyFillAttributes(arc);
                }
            }
            else if (figure != IntPtr.Zero)
            {
                ApplyEdgeAttributes(arc);
            }
            else
            {
                ApplyLineStyle(arc, GetWidth(BB, M.B.B), M.B.C);
                ImGearVectorColorEx color = ToVectorColor(ref M.B.D);
                UUD.WO(arc, ref color);
            }

            if (figure != IntPtr.Zero && elementCode == 16992)
            {
                UUD.VJ(figure, ref regionCount);
                UUD.WJ(figure, regionCount);
            }
        }

        private void ReadMarkerBundleIndex(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.E.A = ReadInteger(reader, X);
            }
            else
            {
                M.E.A = ReadInteger(reader, X);
            }
        }

        private void ReadMarkerType(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.E.B = ReadInteger(reader, X);
            }
            else
            {
                M.E.B = ReadInteger(reader, X);
            }
        }

        /// <summary>
        /// Outside a defaults block, a size larger than the extent width plus 1 is replaced by the
        /// default N.E.C. Example: with an extent of 0 to 32767, 40000 is replaced and 30000 is
        /// kept.
        /// </summary>
        private void ReadMarkerSize(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                N.E.C = ReadVdc(reader);
                return;
            }

            M.E.C = ReadVdc(reader);
            if (M.E.C > M.A.C - M.A.A + 1f)
            {
                M.E.C = N.E.C;
            }
        }

        private void ReadMarkerColor(FH reader, int length, IntPtr parent)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            if (R)
            {
                ReadColor(reader, ref N.E.D);
            }
            else
            {
                ReadColor(reader, ref M.E.D);
            }
        }

        /// <summary>
        /// Draws a marker at each point. One marker block is built from the current attributes, and
        /// every point gets its own block that contains it, placed with WE and added to the parent,
        /// even inside a figure. Points are read in pairs while bytes remain in the partition, and
        /// the next partition word is read when the continuation bit is set.
        /// </summary>
        private void ReadPolymarker(FH reader, int length, IntPtr parent)
        {
            IntPtr markerBlock = CreateMarkerBlock();
            IntPtr markerInsert = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            IntPtr insertContent = IntPtr.Zero;
            ImGearVectorPoint3D position = default(ImGearVectorPoint3D);
            position.m_z = 0f;
            UUD.GF(parent, ref container);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            while (true)
            {
                long start = reader.PB;
                int remaining = length & 0x7FFF;
                while (reader.PB - start < remaining)
                {
                    UUD.FN(H, ImGearVectEntities.BLOCK, "", ref markerInsert);
                    UUD.GF(markerInsert, ref insertContent);
                    UUD.CF(insertContent, markerBlock);
                    position.m_x = ReadVdc(reader);
                    position.m_y = ReadVdc(reader);
                    UUD.WE(markerInsert, position.m_x, position.m_y, position.m_z, 0);
                    UUD.CF(container, markerInsert);
                }

                if ((length & 0x8000) == 0)
                {
                    break;
                }

                length = (ushort)ReadWord(reader);
            }
        }

        /// <summary>
        /// Builds a raster from a cell array element. Three corners are read (the first, its
        /// opposite and a third), and the fourth is completed as opposite - (third - first). Cells
        /// are read row by row, either as runs (mode 0: a count word, then a colour) or one colour
        /// per cell. Each row is padded to an even offset from the parameter start. Cells whose
        /// colour RC finds in CC get alpha 0, and the raster then gets a transparent colour. A
        /// non-zero local precision replaces W or V for this element only.
        /// </summary>
        private void ReadCellArray(FH reader, int length, IntPtr parent)
        {
            IntPtr raster = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            ImGearVectorColor cellColor;
            ImGearVectorColor[] pixels;
            ImGearVectorPoint3D corner = default(ImGearVectorPoint3D);
            corner.m_z = 0f;
            UUD.GF(parent, ref container);
            UUD.FN(H, ImGearVectEntities.RASTER, "", ref raster);
            UUD.CF(container, raster);
            bool hasTransparentCells = false;
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            long start = reader.PB;
            float firstX = ReadVdc(reader);
            float firstY = ReadVdc(reader);
            float oppositeX = ReadVdc(reader);
            float oppositeY = ReadVdc(reader);
            float thirdX = ReadVdc(reader);
            float thirdY = ReadVdc(reader);
            // Example: first (0, 0), opposite (10, 5) and third (10, 0) give a fourth corner of
            // (0, 5).
            float fourthX = oppositeX - (thirdX - firstX);
            float fourthY = oppositeY - (thirdY - firstY);
            int columns = ReadInteger(reader, U);
            int rows = ReadInteger(reader, U);
            // Negative sizes, or a product above int.MaxValue, throw before the pixel array is
            // allocated; zero columns or rows give an empty raster and no cells are read.
            if (columns < 0 || rows < 0 || (long)columns * rows > int.MaxValue)
            {
                throw new Exception();
            }

            pixels = new ImGearVectorColor[columns * rows];
            UUD.ZJ(raster, columns, rows);
            corner.m_x = firstX;
            corner.m_y = firstY;
            UUD.UQ(raster, ref corner);
            corner.m_x = thirdX;
            corner.m_y = thirdY;
            UUD.WQ(raster, ref corner);
            corner.m_x = oppositeX;
            corner.m_y = oppositeY;
            UUD.AR(raster, ref corner);
            corner.m_x = fourthX;
            corner.m_y = fourthY;
            UUD.YQ(raster, ref corner);
            int cellCount = columns * rows;
            int localPrecision = ReadInteger(reader, U);
            int savedColorPrecision = V;
            int savedIndexPrecision = W;
            if (localPrecision != 0)
            {
                if (MB == 0)
                {
                    W = localPrecision;
                }
                else
                {
                    V = localPrecision;
                }
            }

            int representationMode = (ushort)ReadWord(reader);
            int partLength = length & 0x7FFF;
            // Bytes per colour value for the partition checks, at least 1.
            int colorSize = (MB == 0) ? W : V;
            colorSize /= 8;
            if (colorSize < 1)
            {
                colorSize = 1;
            }

            int runCountSize = (representationMode == 0) ? 2 : 0;
            int runCount = 0;
            CCE color = default(CCE);
            int cellIndex = 0;
            int columnCount = 0;
            while (cellIndex < cellCount)
            {
                int consumed = (int)(reader.PB - start);
                // In run mode, when fewer bytes than the count word remain, the rest of the
                // partition is skipped and the next partition word is read. Without another
                // partition the loop stops, and the remaining cells keep their zero-initialised
                // value.
                if (runCountSize != 0)
                {
                    if (consumed >= partLength - runCountSize)
                    {
                        reader.SB(start + partLength, EZ.IB);
                        if ((length & 0x8000) == 0)
                        {
                            break;
                        }

                        length = (ushort)ReadWord(reader);
                        start = reader.PB;
                        consumed = 0;
                        partLength = length & 0x7FFF;
                    }

                    runCount = (ushort)ReadWord(reader);
                }
                else
                {
                    runCount = 1;
                }

                // The colour value may also start in the next partition. In that case the next
                // partition word is read and its length rounded up to even.
                if (consumed > partLength - colorSize)
                {
                    if ((length & 0x8000) == 0)
                    {
                        break;
                    }

                    length = (ushort)ReadWord(reader);
                    start = reader.PB;
                    partLength = length & 0x7FFF;
                    partLength += partLength % 2;
                }

                ReadColor(reader, ref color);
                int transparentIndex = RC(MB, ref color);
                ImGearVectorColorEx vectorColor = ToVectorColor(ref color);
                cellColor = vectorColor.m_color;
                if (transparentIndex >= 0)
                {
                    hasTransparentCells = true;
                    cellColor.m_a = 0;
                }

                // A run never writes past the last cell, but columnCount still grows by the whole
                // run.
                for (int i = 0; i < runCount && cellIndex < cellCount; i++, cellIndex++)
                {
                    pixels[cellIndex] = cellColor;
                }

                columnCount += runCount;
                // At each row's end the offset from the parameter start is made even. Example:
                // with an even-sized header, three 8-bit cells in packed mode leave an odd offset,
                // so one pad byte is skipped.
                if (columnCount >= columns)
                {
                    columnCount = 0;
                    consumed = (int)(reader.PB - start);
                    if ((consumed & 1) != 0)
                    {
                        reader.SB(1L, EZ.PB);
                    }
                }
            }

            UUD.CR(raster, pixels);
            // The precisions are restored so the local precision affects only this element.
            V = savedColorPrecision;
            W = savedIndexPrecision;
            if (hasTransparentCells)
            {
                ImGearVectorColorEx transparentColor = default(ImGearVectorColorEx);
                transparentColor.m_color.m_a = 0;
                UUD.XO(raster, ref transparentColor);
            }
        }

        /// <summary>
        /// Opens a tile array: a block for the tiles, referenced by a new insertion that is added
        /// to the parent, with the block kept in AC.A for ReadTile. The insertion is placed at the
        /// position read and rotated by the direction word: 0 gives 0, 1 gives π/2, 2 gives π,
        /// anything else 3π/2. When the next word AC.B is 1, XE is called on it with -1 as its
        /// second argument. The remaining values give ReadTile the tiles per row (AC.C) and rows
        /// (AC.D), tile size in cells (AC.E, AC.F), scale divisors (AC.G, AC.H), first visible cell
        /// (AC.I, AC.J) and visible size (AC.K, AC.L). AC.M counts tiles from 0.
        /// </summary>
        private void BeginTileArray(FH reader, int length, IntPtr parent)
        {
            IntPtr tileBlock = IntPtr.Zero;
            IntPtr insertion = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            UUD.FN(H, ImGearVectEntities.BLOCK, "", ref tileBlock);
            UUD.FN(H, ImGearVectEntities.INSERTION, "", ref insertion);
            UUD.KF(insertion, tileBlock);
            UUD.GF(parent, ref container);
            UUD.CF(container, insertion);
            AC.A = tileBlock;
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int pointSize = KC();
            int consumed = 0;
            float x = 0f;
            float y = 0f;
            ReadPoint(reader, pointSize, ref length, ref consumed, ref x, ref y);
            UUD.WE(insertion, x, y, 0f, 0);
            ushort direction = (ushort)ReadWord(reader);
            float angle;
            switch (direction)
            {
                case 2:
                    angle = (float)Math.PI;
                    break;
                case 1:
                    angle = (float)Math.PI / 2f;
                    break;
                case 0:
                    angle = 0f;
                    break;
                default:
                    angle = (float)Math.PI * 3f / 2f;
                    break;
            }

            UUD.YE(insertion, angle, 0f, 0f, 1f, -1);
            AC.B = (ushort)ReadWord(reader);
            if (AC.B == 1)
            {
                UUD.XE(insertion, 1f, -1f, 1f, -1);
            }

            AC.C = ReadInteger(reader, U);
            AC.D = ReadInteger(reader, U);
            AC.E = ReadInteger(reader, U);
            AC.F = ReadInteger(reader, U);
            AC.G = ReadReal(reader, AB);
            AC.H = ReadReal(reader, AB);
            AC.I = ReadInteger(reader, U);
            AC.J = ReadInteger(reader, U);
            AC.K = ReadInteger(reader, U);
            AC.L = ReadInteger(reader, U);
            AC.M = 0;
        }

        /// <summary>
        /// Adds the next tile of the open array as a raster in the block AC.A, at column AC.M %
        /// AC.C and row AC.M / AC.C. Edge tiles are trimmed so their widths and heights add up to
        /// AC.K by AC.L cells, starting at cell AC.I, AC.J. Compression types 2, 3 and 4 decode a
        /// 1-bit black-and-white page through XZB after one skipped byte. Other types give a raster
        /// sized width by height with no pixel data. An AC.C of 0 makes the modulo throw
        /// DivideByZeroException.
        /// </summary>
        private void ReadTile(FH reader, int length, IntPtr parent, ushort elementCode)
        {
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            int compressionType = ReadInteger(reader, U);
            ReadInteger(reader, U);
            if (elementCode == 17280)
            {
                CCE backgroundColor = default(CCE);
                CCE foregroundColor = default(CCE);
                ReadColor(reader, ref backgroundColor);
                ReadColor(reader, ref foregroundColor);
            }
            else
            {
                ReadInteger(reader, U);
            }

            int width = AC.E;
            int height = AC.F;
            int offsetX = 0;
            int offsetY = 0;
            int column = AC.M % AC.C;
            int row = AC.M / AC.C;
            int totalWidth = AC.E * AC.C;
            int totalHeight = AC.F * AC.D;
            if (column == 0)
            {
                offsetX = AC.I;
                width -= offsetX;
            }

            // Example: 4 tiles of 64 cells per row with AC.I = 10 and AC.K = 200. The first tile
            // keeps 54 cells from offset 10 and the last keeps 64 - (256 - 200 - 10) = 18, so 54 +
            // 64 + 64 + 18 = 200.
            if (column == AC.C - 1)
            {
                width -= totalWidth - AC.K - AC.I;
            }

            if (row == 0)
            {
                offsetY = AC.J;
                height -= offsetY;
            }

            // Rows use >= where columns use ==, so tiles counted beyond the last row are trimmed
            // like the last row.
            if (row >= AC.D - 1)
            {
                height -= totalHeight - AC.L - AC.J;
            }

            ImGearPage page = null;
            switch (compressionType)
            {
                case 2:
                case 3:
                case 4:
                    {
                        reader.UB();
                        XZB decoder = new XZB(false, false);
                        int[] bitDepths = new int[] { 1 };
                        page = new ImGearRasterPage(width, height, new ImGearColorSpace(IndexedColorSpaceId), bitDepths, true);
                        // Index 0 is black and index 1 white for the decoded bits.
                        page.DIB.Palette = new ImGearRGBQuad[2];
                        page.DIB.Palette[0].Blue = 0;
                        page.DIB.Palette[0].Red = 0;
                        page.DIB.Palette[0].Green = 0;
                        page.DIB.Palette[1].Blue = byte.MaxValue;
                        page.DIB.Palette[1].Red = byte.MaxValue;
                        page.DIB.Palette[1].Green = byte.MaxValue;
                        if (compressionType == 2)
                        {
                            decoder.M(reader, 0, page.DIB, height, 0);
                        }
                        else if (compressionType == 3)
                        {
                            decoder.L(reader, 0, page.DIB, height, 0, true, true, false);
                        }
                        else
                        {
                            decoder.P(reader, 0, page.DIB, height, 0);
                        }

                        break;
                    }
                case 6:
                    ReadInteger(reader, U);
                    break;
                case 0:
                case 1:
                    break;
            }

            IntPtr raster = IntPtr.Zero;
            IntPtr tileContent = IntPtr.Zero;
            UUD.FN(H, ImGearVectEntities.RASTER, "", ref raster);
            UUD.GF(AC.A, ref tileContent);
            UUD.CF(tileContent, raster);
            if (page != null)
            {
                ImGearVectorData.J(raster, page);
            }
            else
            {
                UUD.ZJ(raster, width, height);
            }

            ImGearVectorPoint3D bottomLeft = default(ImGearVectorPoint3D);
            ImGearVectorPoint3D bottomRight = default(ImGearVectorPoint3D);
            ImGearVectorPoint3D topRight = default(ImGearVectorPoint3D);
            ImGearVectorPoint3D topLeft = default(ImGearVectorPoint3D);
            // Corners are in cells divided by AC.G and AC.H. Example: column 1 of 64-cell tiles
            // with AC.G = 2 starts at x = 32, and a full tile ends at x = 64.
            bottomLeft.m_x = (column * AC.E + offsetX) / AC.G;
            bottomLeft.m_y = (row * AC.F + offsetY) / AC.H;
            bottomRight.m_x = bottomLeft.m_x + width / AC.G;
            bottomRight.m_y = bottomLeft.m_y;
            topLeft.m_x = bottomLeft.m_x;
            topLeft.m_y = bottomLeft.m_y + height / AC.H;
            topRight.m_x = bottomRight.m_x;
            topRight.m_y = topLeft.m_y;
            UUD.HK(raster, ref bottomLeft);
            UUD.JK(raster, ref bottomRight);
            UUD.LK(raster, ref topRight);
            UUD.NK(raster, ref topLeft);
            AC.M = AC.M + 1;
        }

        /// <summary>
        /// Closes the tile array; ReadTile needs AC.A from a BeginTileArray before it.
        /// </summary>
        private void EndTileArray(FH reader, int length, IntPtr parent)
        {
            AC.A = IntPtr.Zero;
        }

        /// <summary>
        /// Opens a segment. Its raw name B and block name A are recorded in XB, which grows by 16
        /// entries whenever YB is a multiple of 16. The rest of the element is skipped, and the
        /// following elements are read into the segment block by a nested ReadElements. The block
        /// name is the segment's own name, or YOE.B(15151) formatted with the segment number when
        /// the name is empty. Priority C starts at -1. If it is still -1 afterwards and GB is set,
        /// the block is added to the parent now; segments given a priority are added by EndMetafile
        /// instead.
        /// </summary>
        private void BeginSegment(FH reader, int length, IntPtr parent)
        {
            IntPtr segmentBlock = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            UUD.FN(H, ImGearVectEntities.BLOCK, "", ref segmentBlock);
            byte[] name = new byte[256];
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            // The continuation bit is dropped and the length padded to even, so start + length is
            // the end of a single-partition element.
            length &= -32769;
            length += length % 2;
            long start = reader.PB;
            int nameLength = reader.UB();
            reader.VB(name, 0, nameLength);
            name[nameLength] = 0;
            int segmentIndex = YB;
            if ((segmentIndex & 0xF) == 0)
            {
                UBE[] segments = new UBE[segmentIndex + 16];
                if (segmentIndex != 0)
                {
                    Array.Copy(XB, 0, segments, 0, segmentIndex);
                }

                XB = segments;
            }

            XB[segmentIndex].B = new string(QC(name));
            if (name[0] != 0)
            {
                XB[segmentIndex].A = new string(QC(name));
            }
            else
            {
                XB[segmentIndex].A = string.Format(YOE.B(15151), YB);
            }

            UUD.CE(segmentBlock, XB[segmentIndex].A);
            XB[segmentIndex].C = -1;
            YB++;
            reader.SB(start + length, EZ.IB);
            ReadElements(reader, segmentBlock, -1);
            if (GB && XB[segmentIndex].C == -1)
            {
                UUD.GF(parent, ref container);
                UUD.CF(container, segmentBlock);
            }
        }

        /// <summary>
        /// Sets the priority, read at X bits, of the first recorded segment whose raw name B
        /// matches; an unknown name changes nothing. EndMetafile orders segments by these
        /// priorities.
        /// </summary>
        private void ReadSegmentPriority(FH reader, int length, IntPtr parent)
        {
            byte[] name = new byte[256];
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            length &= -32769;
            length += length % 2;
            int nameLength = reader.UB();
            reader.VB(name, 0, nameLength);
            name[nameLength] = 0;
            if (nameLength % 2 != 0)
            {
                reader.SB(1L, EZ.PB);
            }

            int priority = ReadInteger(reader, X);
            for (int i = 0; i < YB; i++)
            {
                if (new string(QC(name)) == XB[i].B)
                {
                    XB[i].C = priority;
                    return;
                }
            }
        }

        /// <summary>
        /// Places a copy of a recorded segment. The segment is found by raw name and its block
        /// looked up through GN and HN by block name; only if that block exists are the four
        /// transform reals (precision T) and the offset read. The 2x2 part fills a 4x4 column-major
        /// matrix, which SC multiplies with the matrix from VE before UE receives it. The block is
        /// then placed at the offset and wrapped in a new block added to the parent.
        /// </summary>
        private void CopySegment(FH reader, int length, IntPtr parent)
        {
            IntPtr segmentBlock = IntPtr.Zero;
            IntPtr copyBlock = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int blockIndex = 0;
            byte[] name = new byte[256];
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            length &= -32769;
            length += length % 2;
            int nameLength = reader.UB();
            reader.VB(name, 0, nameLength);
            name[nameLength] = 0;
            int segmentIndex = 0;
            for (; segmentIndex < YB; segmentIndex++)
            {
                if (new string(QC(name)) == XB[segmentIndex].B)
                {
                    break;
                }
            }

            if (nameLength % 2 != 0)
            {
                reader.SB(1L, EZ.PB);
            }

            if (segmentIndex < YB)
            {
                UUD.GN(H, XB[segmentIndex].A, 0, ref blockIndex);
                UUD.HN(H, blockIndex, ref segmentBlock);
                if (segmentBlock != IntPtr.Zero)
                {
                    ImGearVectorPoint3D offset = default(ImGearVectorPoint3D);
                    offset.m_z = 0f;
                    float scaleXX = ReadReal(reader, T);
                    float scaleXY = ReadReal(reader, T);
                    float scaleYX = ReadReal(reader, T);
                    float scaleYY = ReadReal(reader, T);
                    float x = ReadVdc(reader);
                    float y = ReadVdc(reader);
                    UUD.FN(H, ImGearVectEntities.BLOCK, "", ref copyBlock);
                    offset.m_x = x;
                    offset.m_y = y;
                    float[] transform = new float[16];
                    float[] current = new float[16];
                    Array.Clear(transform, 0, 16);
                    // Column-major layout: positions 0 and 1 hold the first column, 4 and 5 the
                    // second. Example: a scale of 2 on x alone gives the diagonal 2, 1, 1, 1.
                    transform[0] = scaleXX;
                    transform[4] = scaleXY;
                    transform[1] = scaleYX;
                    transform[5] = scaleYY;
                    transform[10] = transform[15] = 1f;
                    UUD.VE(segmentBlock, current);
                    SC(transform, current, transform);
                    UUD.UE(segmentBlock, transform);
                    UUD.WE(segmentBlock, offset.m_x, offset.m_y, offset.m_z, 0);
                    UUD.GF(copyBlock, ref container);
                    UUD.CF(container, segmentBlock);
                    UUD.GF(parent, ref container);
                    UUD.CF(container, copyBlock);
                }
            }
        }

        private void SkipElement(FH reader, int length, IntPtr parent)
        {
        }

        /// <summary>
        /// Builds Bézier curves from the points of the element. The first value is a continuity
        /// indicator, and consumed starts at its size in bytes (X / 8) because it belongs to the
        /// first partition ReadPoint counts. A new curve starts at the first point and, when the
        /// indicator is 1, after every fourth point, so 8 points make two curves; any other
        /// indicator puts all points in one curve. Each curve gets edge attributes in a figure and
        /// the line style and colour from M.B otherwise. No points means no curve.
        /// </summary>
        private void ReadPolybezier(FH reader, int length, IntPtr parent)
        {
            IntPtr figure = UB;
            IntPtr curve = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            ImGearVectorPoint3D point = default(ImGearVectorPoint3D);
            point.m_z = 0f;
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorColorEx color;
            int pointIndex = 0;
            int continuity = ReadInteger(reader, X);
            int pointSize = KC();
            int consumed = X >> 3;
            float x = 0f;
            float y = 0f;
            while (ReadPoint(reader, pointSize, ref length, ref consumed, ref x, ref y))
            {
                if (pointIndex == 0)
                {
                    UUD.FN(H, ImGearVectEntities.BEZIER_CURVE, "", ref curve);
                    UUD.CF(container, curve);
                    UUD.FI(curve, 3);
                    UUD.BI(curve, 10);
                    if (figure != IntPtr.Zero)
                    {
                        ApplyEdgeAttributes(curve);
                    }
                    else
                    {
                        ApplyLineStyle(curve, GetWidth(BB, M.B.B), M.B.C);
                        color = ToVectorColor(ref M.B.D);
                        UUD.WO(curve, ref color);
                    }
                }

                point.m_x = x;
                point.m_y = y;
                UUD.WH(curve, ref point);
                pointIndex++;
                if (continuity == 1 && pointIndex == 4)
                {
                    pointIndex = 0;
                }
            }
        }

        /// <summary>
        /// Builds a NURBS curve. Order and control point count are read at U bits, followed by the
        /// control points and order + count knots at precision T. Two further reals are read and
        /// dropped, and element 17184 then adds one weight per control point. Each list may run
        /// into later partitions, and start and remaining carry over from one list to the next.
        /// Example: order 4 with 6 points expects 10 knots. Attributes follow ReadPolybezier.
        /// </summary>
        private void ReadSpline(FH reader, int length, IntPtr parent, ushort elementCode)
        {
            ImGearVectorVertex vertex = default(ImGearVectorVertex);
            IntPtr curve = IntPtr.Zero;
            IntPtr figure = UB;
            IntPtr container = IntPtr.Zero;
            IntPtr vertices = IntPtr.Zero;
            IntPtr knots = IntPtr.Zero;
            vertex.m_flags = 0u;
            vertex.m_point.m_z = 0f;
            UUD.FN(H, ImGearVectEntities.NURBS_CURVE, "", ref curve);
            if (figure != IntPtr.Zero)
            {
                UUD.UJ(figure, ref container);
            }
            else
            {
                UUD.GF(parent, ref container);
            }

            UUD.CF(container, curve);
            if (length >= 31)
            {
                length = (ushort)ReadWord(reader);
            }

            ImGearVectorColorEx color;
            long start;
            int remaining;
            int readCount = 0;
            int vertexIndex = 0;
            int order = ReadInteger(reader, U);
            int pointCount = ReadInteger(reader, U);
            UUD.LI(curve, order);
            UUD.GI(curve, ref vertices);
            while (true)
            {
                start = reader.PB;
                remaining = length & 0x7FFF;
                for (; reader.PB - start < remaining && readCount < pointCount; readCount++)
                {
                    vertex.m_point.m_x = ReadVdc(reader);
                    vertex.m_point.m_y = ReadVdc(reader);
                    UUD.AQ(vertices, ref vertexIndex);
                    UUD.ZP(vertices, vertexIndex, ref vertex);
                }

                if (readCount >= pointCount || (length & 0x8000) == 0)
                {
                    break;
                }

                length = (ushort)ReadWord(reader);
            }

            int knotCount = pointCount + order;
            UUD.HI(curve, ref knots);
            readCount = 0;
            while (true)
            {
                if (reader.PB - start < remaining && readCount < knotCount)
                {
                    float knot = ReadReal(reader, T);
                    UUD.H(knots, knot);
                    readCount++;
                    continue;
                }

                if (readCount >= knotCount || (length & 0x8000) == 0)
                {
                    break;
                }

                length = (ushort)ReadWord(reader);
                start = reader.PB;
                remaining = length & 0x7FFF;
            }

            // Before each of the two dropped reals, a used-up partition is followed by reading the
            // next partition word.
            if (reader.PB - start >= remaining && (length & 0x8000) != 0)
            {
                length = (ushort)ReadWord(reader);
                start = reader.PB;
                remaining = length & 0x7FFF;
            }

            ReadReal(reader, T);
            if (reader.PB - start >= remaining && (length & 0x8000) != 0)
            {
                length = (ushort)ReadWord(reader);
                start = reader.PB;
                remaining = length & 0x7FFF;
            }

            ReadReal(reader, T);
            if (elementCode == 17184)
            {
                readCount = 0;
                while (true)
                {
                    if (reader.PB - start < remaining && readCount < pointCount)
                    {
                        float weight = ReadReal(reader, T);
                        UUD.OC(vertices, readCount, ImGearVectVertexData.WEIGHT, weight);
                        readCount++;
                        continue;
                    }

                    if (readCount >= pointCount || (length & 0x8000) == 0)
                    {
                        break;
                    }

                    length = (ushort)ReadWord(reader);
                    start = reader.PB;
                    remaining = length & 0x7FFF;
                }
            }

            if (figure != IntPtr.Zero)
            {
                ApplyEdgeAttributes(curve);
                return;
            }

            ApplyLineStyle(curve, GetWidth(BB, M.B.B), M.B.C);
            color = ToVectorColor(ref M.B.D);
            UUD.WO(curve, ref color);
        }

        /// <summary>
        /// Adds every segment with a priority to the parent, highest first. Each pass finds the
        /// largest priority below the previous one, adds all segments with it in recording order,
        /// and lowers the limit. Segments left at -1, and priorities of 65535 or more, are never
        /// added here. Example: priorities 5, -1, 2 and 5 add segments 0 and 3, then segment 2. FB
        /// and GB are cleared at the end.
        /// </summary>
        private void EndMetafile(FH reader, int length, IntPtr parent)
        {
            IntPtr segmentBlock = IntPtr.Zero;
            IntPtr container = IntPtr.Zero;
            int blockIndex = 0;
            int priorityLimit = 65535;
            UUD.GF(parent, ref container);
            while (true)
            {
                bool found = false;
                int highestPriority = -1;
                for (int i = 0; i < YB; i++)
                {
                    if (XB[i].C > highestPriority && XB[i].C < priorityLimit)
                    {
                        highestPriority = XB[i].C;
                        found = true;
                    }
                }

                if (!found)
                {
                    break;
                }

                for (int i = 0; i < YB; i++)
                {
                    if (XB[i].C != highestPriority)
                    {
                        continue;
                    }

                    segmentBlock = IntPtr.Zero;
                    UUD.GN(H, XB[i].A, 0, ref blockIndex);
                    UUD.HN(H, blockIndex, ref segmentBlock);
                    if (segmentBlock != IntPtr.Zero)
                    {
                        UUD.CF(container, segmentBlock);
                    }
                }

                priorityLimit = highestPriority;
            }

            FB = false;
            GB = false;
        }
    }
}
