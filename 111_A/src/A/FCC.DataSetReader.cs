/*
 * Parses a DICOM byte stream into an ImGearMetadataTree of data elements. V is the entry point. It
 * settles the transfer syntax, either from the caller's choice or by detection through QMB. For a
 * Part 10 stream it then skips the fixed header and reads the file meta group with L, and in every
 * successful case it reads the main dataset with U. U, S and T walk the elements with one BCC
 * reader that U creates, recursing into sequences (T) and items (S), and hand every other element
 * to O, which records pixel and frame details, fills image geometry through M, and adds a leaf or
 * merges the value into the previous leaf through P. J probes a few elements ahead to judge
 * whether the stream is consistent, and K runs that probe and then restores the stream position.
 */
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;
using System;
using System.IO;



namespace A {
    internal partial class FCC : LI {

        internal partial class CCC {

            /// <summary>
            /// Probes up to B consecutive elements from the current position and reports whether
            /// they look well formed, leaving the stream after the last element handled. Each
            /// element is decoded by DD and its value is skipped, not stored. Any failed rule
            /// breaks out with false: groups must not decrease, must not exceed 32767 and, without
            /// C, must not be 0; the value length must be even and fit in the stream; with A set,
            /// the VR read must equal the dictionary VR. With C set, badly ordered group-0 tags or
            /// a zero second tag also give false.
            /// </summary>
            public bool J(bool A, int B, bool C)
            {
                // Starts false, so a B of 0 or less, which runs no iterations, returns false.
                bool result = false;
                ushort firstGroup = 0;
                ushort firstElement = 0;
                // Both flags are decided from the second element only and are applied after the
                // loop, so they can turn an otherwise successful probe into false.
                bool elementOrderBroken = false;
                bool zeroTag = false;
                ushort lastGroup = 0;
                // One BCC reader is reused for every probed element.
                BCC element = new BCC(this.B, this.D);

                for (int i = 0; i < B; i++)
                {
                    element.DD(A, C);
                    if (i == 0)
                    {
                        firstGroup = element.VC;
                        firstElement = element.WC;
                    }
                    else if (i == 1)
                    {
                        // firstGroup == 0 together with firstGroup == element.VC means both of the
                        // first two groups are 0; the flag is then set when the second element
                        // number is not above the first, e.g. element 2 followed by element 2 or
                        // 1.
                        if (C && firstGroup == 0 && firstGroup == element.VC && firstElement >= element.WC)
                        {
                            elementOrderBroken = true;
                        }
                        // UC packs group and element into one uint, so 0 means both halves are
                        // zero.
                        if (C && element.UC == 0)
                        {
                            zeroTag = true;
                        }
                    }
                    // Without C, an element in group 0 goes to the else branch and fails the
                    // probe; with C, group 0 is allowed.
                    if (C || element.VC >= 1)
                    {
                        // Groups must not go down: groups 8, 8, 16 pass, while 16 after 32 fails.
                        if (lastGroup > element.VC)
                        {
                            if (XM)
                            {
                                KMB(TDC.B(3779));
                            }
                            result = false;
                            break;

                        }                 
                        lastGroup = element.VC;

                        try
                        {
                            // Only groups up to 32767 and even value lengths pass; RC & 1 is the
                            // low bit, so a length of 7 fails and a length of 8 passes.
                            if (element.VC <= 32767 && (element.RC & 1) <= 0)
                            {
                                if (A)
                                {
                                    // With A set, the VR of the dictionary record (NC) must equal
                                    // the VR the reader holds in F (PC).
                                    if (element.NC == element.PC)
                                    {
                                        result = true;
                                    }
                                    else
                                    {
                                        if (XM)
                                        {
                                            KMB(TDC.B(3939));
                                        }
                                        result = false;
                                        break;
                                    }
                                }
                                else
                                {
                                    result = true;
                                }
                                if (result)
                                {
                                    // The value bytes must be present before they are skipped, so
                                    // a length running past the end of the stream fails the probe.
                                    if (!this.B.RB(this.B.PB + element.RC))
                                    {
                                        result = false;
                                        break;
                                    }
                                    // Skips over the value without decoding it, so the next DD
                                    // starts at the following tag.
                                    this.B.SB((long)element.RC, NL.Current);
                                }
                            }
                            else
                            {
                                if (XM)
                                {
                                    KMB(TDC.B(3872));
                                }
                                result = false;
                                break;
                            }
                        }
                        catch (EndOfStreamException Ex)
                        {
                            // A truncated read only raises a warning; the loop then goes on with
                            // the next element and result keeps its earlier value.
                            ImGearWarning.D((ImGearErrorCodes)16, TDC.B(4026));
                            if (XM)
                            {
                                KMB((object)Ex.Message, TDC.B(4119));
                            }
                        }
                    }
                    else
                    {
                        if (XM)
                        {
                            KMB((object)TDC.B(3674), Convert.ToString((int)element.VC, 10));
                        }
                        result = false;
                        break;
                    }
                }
                // These two checks can only turn a success into a failure; a result that is
                // already false stays false.
                if (result && elementOrderBroken)
                {
                    if (XM)
                    {
                        KMB(TDC.B(4196));
                    }
                    result = false;
                }
                if (result && zeroTag)
                {
                    if (XM)
                    {
                        KMB(TDC.B(4293));
                    }
                    result = false;
                }
                return result;
            }

            /// <summary>
            /// Runs J over three elements with the VR comparison on and without group-0 handling,
            /// then seeks back to the saved position, so the caller reads those same elements
            /// again. True means the probed elements passed J's checks, including agreement of
            /// their read VRs with the dictionary.
            /// </summary>
            private bool K()
            {
                long position = this.B.PB;
                bool result = this.J(true, 3, false);
                long lastposition = this.B.SB(position, NL.Begin);
                return result;
            }

            /// <summary>
            /// Reads the file meta information group (group 2) into a tree tagged 6, element by
            /// element, for at most 10 elements. It stops when the reader reports status C or A,
            /// when an element outside group 2 appears, when the element number goes down, or once
            /// the bytes read after the group length element equal that length. The transfer syntax
            /// UID found along the way is handed to this.C.
            /// </summary>
            private ImGearMetadataTree L()
            {
                // K's verdict is passed as the argument of every CD call in this method.
                bool checkVr = this.K();
                bool hasGroupLength = false;
                int groupLength = 0;
                long groupStart = 0;
                bool done = false;
                ushort lastElement = 0;
                long elementStart = 0;
                ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOMDatasetElementGroup, 6);
                BCC bcc = new BCC(this.B, this.D);
                // The cap of 10 bounds the loop even when the group has no group length element.
                for (int i = 0; i < 10; i++)
                {
                    if (done)
                    {
                        break;
                    }
                    // Saved so that an element from outside group 2 can be pushed back below.
                    elementStart = this.B.PB;
                    VCC Status = bcc.CD(checkVr);
                    // Status C or A from the reader ends the group, and that element is not added.
                    done = bcc.MC == VCC.C || bcc.MC == VCC.A;
                    if (!done)
                    {
                        if (bcc.VC != 2)
                        {
                            done = true;
                            // Seeks back by the bytes CD consumed, leaving the stream at this
                            // element's tag for U to read; the element is not added to the meta
                            // tree.
                            this.B.SB(-(this.B.PB - elementStart), NL.Current);
                        }
                        if (bcc.SC == ImGearDICOMTagsIDs.FileMetaInformationGroupLength)
                        {
                            hasGroupLength = true;
                            // groupStart is taken after the group length element itself, so the
                            // length counts only the following elements; with a length of 190 the
                            // loop ends when PB is exactly 190 bytes past groupStart.
                            groupLength = Convert.ToInt32(bcc.OC);
                            groupStart = this.B.PB;
                        }
                        else if (bcc.SC == ImGearDICOMTagsIDs.TransferSyntaxUID)
                        {
                            string transferSyntax = (string)bcc.OC;
                            // this.C receives the transfer syntax here, before U reads the dataset
                            // using this.C's settings.
                            C.H(transferSyntax);
                        }
                        // A drop in element number also ends the group, and the element that
                        // caused it is not added.
                        if (lastElement > bcc.WC)
                        {
                            done = true;
                        }
                    }
                    if (!done)
                    {
                        O(imGearMetadataTree, bcc);
                        // Exact equality is required; if an element overshoots the stated length,
                        // the loop continues until one of the other stop conditions or the cap of
                        // 10.
                        if (hasGroupLength && this.B.PB - groupStart == (long)groupLength)
                        {
                            break;
                        }
                    }
                    lastElement = bcc.WC;
                }
                return imGearMetadataTree;
            }

            /// <summary>
            /// Copies Rows, Columns and BitsAllocated from group 40 elements into D.A, D.B and D.C.
            /// HB on the reader is set by the first group 40 element seen at depth 0. Only after
            /// that, and only for elements at a depth above 0, are the three tags copied. A Rows
            /// element at depth 0 therefore sets the flag at most and leaves D unchanged.
            /// </summary>
            private void M(BCC A)
            {
                if (A.VC == 40)
                {
                    if (A.GB == 0 && !A.HB)
                    {
                        A.HB = true;
                    }
                    if (A.GB != 0 && A.HB)
                    {
                        switch (A.SC)
                        {
                            case ImGearDICOMTagsIDs.Rows:
                                // DB takes the first entry of an array value, or the scalar
                                // itself, as a ushort.
                                D.A = A.DB();
                                return;
                            case ImGearDICOMTagsIDs.Columns:
                                D.B = A.DB();
                                return;
                            case ImGearDICOMTagsIDs.BitsAllocated:
                                D.C = A.DB();
                                return;
                        }
                    }
                }
            }

            /// <summary>
            /// Chooses the raw pixel value representation from the element at tag 0x280100. A value
            /// above 8 gives a word string and anything else gives a byte string. A missing or
            /// absent value counts as 0, which gives the byte string.
            /// </summary>
            ImGearDICOMValueRepresentations N(ImGearMetadataTree A)
            {
                int i = 0;
                ImGearMetadataNode node = A.Children.LookUp(0x280100);
                var vLeaf = node as ImGearMetadataLeaf;
                if (vLeaf != null) {
                    var vLeafData = vLeaf.Data as Array;
                    if (vLeafData != null) {
                        // For a multi-valued element only the first entry decides; 16 gives
                        // OtherWordString and 8 gives OtherByteString.
                        i = Convert.ToInt32(vLeafData.GetValue(0));
                    } else {
                        i = Convert.ToInt32(vLeaf.Data);
                    }
                }
                if (i > 8) {
                    return ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.OtherWordString;
                }
                return ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.OtherByteString;
            }

            /// <summary>
            /// Handles one decoded element for tree A. It updates image geometry through M, and for
            /// an element at depth 0 copies pixel data and frame details into E. It then adds a
            /// leaf, except for elements with element number 0 and for item and sequence
            /// delimiters. When merging is on (CB), an element whose TC equals its tag and whose QC
            /// equals its PC is first offered to P, and a successful merge takes the place of a new
            /// leaf.
            /// </summary>
            private void O(ImGearMetadataTree A, FCC.CCC.BCC B)
            {
                this.M(B);
                if (B.SC == ImGearDICOMTagsIDs.PixelData && B.GB == 0)
                {
                    // Only pixel data at depth 0 counts here; pixel data inside items (GB above 0)
                    // leaves E unchanged. Z and BB go into E.J and E.K.
                    this.E.J = B.Z;
                    this.E.K = B.BB;
                }
                if (B.SC == ImGearDICOMTagsIDs.NumberOfFrames && B.GB == 0)
                {
                    // Y is copied into E.M only for a NumberOfFrames element at depth 0.
                    this.E.M = B.Y;
                }
                if (B.WC != 0 && B.SC != ImGearDICOMTagsIDs.SequenceDelimitationItem && B.SC != ImGearDICOMTagsIDs.ItemDelimitationItem)
                {
                    // P is evaluated last, so the last leaf is touched only when the tag and VR
                    // conditions already hold; if P returns false, possibly after removing the
                    // last leaf, a new leaf is added below.
                    if (B.CB && B.TC == B.SC && B.QC == B.PC && this.P(A, B.OC, B.PC))
                    {
                        return;
                    }
                    // The leaf stores the tag as an int, the decoded value, the VR used for
                    // reading and the flag from R.
                    A.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOMDatasetElementGroup, (int)B.SC, B.OC, B.PC, this.R(B.SC)));

                }
            }

            /// <summary>
            /// Appends value B to the data of A's last child leaf and returns true when it did.
            /// Scalars are first wrapped into one-element arrays by Q, and scalar data on the
            /// existing leaf is wrapped the same way and stored back. The merged array takes its
            /// type from the existing data, with C choosing signed or unsigned storage for 16-bit
            /// and 32-bit integers. Old values come first, so existing [1, 2] plus new [3] gives
            /// [1, 2, 3]. A false result tells O to add a new leaf.
            /// </summary>
            private bool P(ImGearMetadataTree A, object B, ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations C)
            {
                // Nothing to merge into, or nothing to merge; O then adds the element as its own
                // leaf.
                if (A.Children.Count == 0 || B == null)
                {
                    return false;
                }
                if (B is Array)
                {
                    Array newValues = B as Array;
                    // An empty new array counts as merged, so O adds no leaf and the last leaf
                    // stays as it was.
                    if (newValues.Length == 0)
                    {
                        return true;
                    }
                    ImGearMetadataLeaf lastLeaf = A.Children[A.Children.Count - 1] as ImGearMetadataLeaf;
                    // The last child may be a subtree built by S or T; such a child is never
                    // merged into.
                    if (lastLeaf == null)
                    {
                        return false;
                    }
                    if (lastLeaf.Data == null)
                    {
                        // A last leaf without data is removed, and the leaf that O then adds for
                        // the new element takes its place.
                        A.Children.RemoveAt(A.Children.Count - 1);
                        return false;
                    }
                    Array existing = lastLeaf.Data as Array;
                    if (existing == null)
                    {
                        existing = this.Q(lastLeaf.Data, C);
                        if (existing == null)
                        {
                            // Existing data that Q cannot wrap is removed the same way, and O adds
                            // the new leaf in its place.
                            A.Children.RemoveAt(A.Children.Count - 1);
                            return false;
                        }
                        lastLeaf.Data = existing;
                    }
                    if (existing.Length == 0)
                    {
                        // An empty existing array is likewise replaced by the new element's leaf.
                        A.Children.RemoveAt(A.Children.Count - 1);
                        return false;
                    }
                    Array merged;
                    

                    // The runtime type of the existing array decides the merged type; a type
                    // outside these branches returns false and leaves the last leaf unchanged.
                    if (existing is byte[])
                    {
                        merged = new byte[newValues.Length + existing.Length];
                    }
                    else if (existing is short[])
                    {
                        if (C == ImGearDICOMValueRepresentations.SignedShort)
                        {
                            merged = new short[newValues.Length + existing.Length];
                        }
                        else
                        {
                            merged = new ushort[newValues.Length + existing.Length];
                        }
                    }
                    else if (existing is int[])
                    {
                        if (C == ImGearDICOMValueRepresentations.SignedLong)
                        {
                            merged = new int[newValues.Length + existing.Length];
                        }
                        else
                        {
                            merged = new uint[newValues.Length + existing.Length];
                        }
                    }
                    else if (existing is float[])
                    { 
                        merged = new float[newValues.Length + existing.Length];
                    }
                    else if (existing is double[])
                    {
                        merged = new double[newValues.Length + existing.Length];
                        
                    }
                    else if (existing is string[])
                    {
                        merged = new string[newValues.Length + existing.Length];
                    }
                    else
                    {
                        return false;
                    }
                    // Existing values first, then the new ones, so the leaf keeps the order in
                    // which the elements came in the stream.
                    System.Array.Copy(existing, 0, merged, 0, existing.Length);
                    System.Array.Copy(newValues, 0, merged, existing.Length, newValues.Length);
                    lastLeaf.Data = merged;
                    return true;
                }
                // A scalar B is wrapped by Q and the call repeats with the array; if Q returns
                // null, the repeated call sees a null value and returns false.
                return this.P(A, this.Q(B, C), C);
            }

            /// <summary>
            /// Wraps a boxed scalar into a one-element array of the matching type, using B to
            /// choose signed or unsigned storage for short and int values. Types other than byte,
            /// short, int, float, double and string return null, which makes P refuse the merge.
            /// </summary>
            Array Q(object A, ImGearDICOMValueRepresentations B)
            {
                if (A is byte)
                {
                    return new byte[1] { (byte)A };
                }
                if (A is short)
                {

                    if (B == ImGearDICOMValueRepresentations.SignedShort)
                    {
                        return new short[1] { (short)A };
                    }
                    return new ushort[1] { (ushort)A };
                }
                if (A is int)
                {
                    if (B == ImGearDICOMValueRepresentations.SignedLong)
                    {
                        return new int[1] { (int)A };
                    }
                    return new uint[1] {(uint)A };
                }
                if (A is float)
                {
                    return new float[1] { (float)A };
                }
                if (A is double)
                {
                    return new double[1] { (double)A };
                }
                if (A is string)
                {
                    return new string[1] {(string)A };
                }
                return null;
            }

            /// <summary>
            /// Supplies the final flag stored with each leaf that O creates; the decision is made
            /// by KDC.B.
            /// </summary>
            private bool R(ImageGear.Formats.DICOM.ImGearDICOMTagsIDs A)
            {
                return KDC.B(A);
            }

            /// <summary>
            /// Reads one item into a new subtree tagged with the item's tag and adds it to A once
            /// its content is read. The reader's depth is raised while inside, so M and O see the
            /// inner elements as nested. With the UM length the item runs until an
            /// ItemDelimitationItem tag has been read; with any other length it runs until RC bytes
            /// from the item's start are consumed. Both loops also stop once the reader's status
            /// leaves B. Returns the reader's final status.
            /// </summary>
            private VCC S(ImGearMetadataTree A, FCC.CCC.BCC B)
            {
                bool explicitVr = this.C.J;
                ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOMDatasetElementGroup, (int)B.SC);
                // Paired with FB before the return; the depth counter lives on the reader and is
                // shared with every nested S and T call made through it.
                B.EB();
                // Captured before the loop, which calls CD on the same reader for each inner
                // element.
                uint RC = B.RC;
                if (RC == UM)
                {
                    // The delimiter itself is read by CD and passed to O, which does not store it;
                    // the loop test then sees its tag and stops.
                    while (B.SC != ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.ItemDelimitationItem && B.MC == VCC.B)
                    {
                        VCC Status = B.CD(explicitVr);
                        VCC MC = B.MC;
                        if (MC != VCC.C && B.MC != VCC.A)
                        {
                            if (B.PC == ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.SequenceOfItems)
                            {
                                VCC Status2 = this.T(imGearMetadataTree, B);
                            }
                            else
                            {
                                if (B.SC == ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item)
                                {
                                    // An Item tag met inside an undefined-length item is read
                                    // recursively into the new subtree.
                                    VCC Status3 = this.S(imGearMetadataTree, B);
                                }
                                else
                                {
                                    this.O(imGearMetadataTree, B);
                                }
                            }
                        }
                    }
                }
                else
                {
                    long sequencestart = this.B.PB;
                    // The loop compares the bytes consumed since this point with the item length:
                    // an item of length 40 starting at position 100 is read until PB reaches 140.
                    uint startPosition = (uint)sequencestart;
                    uint srcPosition = B.RC;
                    while ((long)srcPosition > this.B.PB - (long)startPosition && B.MC == VCC.B)
                    {
                        VCC Status4 = B.CD(explicitVr);
                        VCC MC2 = B.MC;
                        if (MC2 != VCC.C)
                        {
                            VCC MC3 = B.MC;
                            if (MC3 != VCC.A)
                            {
                                // Unlike the UM branch, an Item tag here goes to O rather than
                                // back into S.
                                if (B.PC == ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.SequenceOfItems)
                                {
                                    VCC Status5 = this.T(imGearMetadataTree, B);
                                }
                                else
                                {
                                    this.O(imGearMetadataTree, B);
                                }
                            }
                        }
                    }
                }
                A.Children.Add(imGearMetadataTree);
                // The depth drops back before returning, so the caller's remaining elements are
                // seen at the caller's depth.
                B.FB();
                return B.MC;
            }

            /// <summary>
            /// Reads a sequence into a subtree tagged with the sequence's tag, in the same way S
            /// reads an item: up to a SequenceDelimitationItem tag when the length is UM, otherwise
            /// for RC bytes from the current position, and in both cases only while the status
            /// stays B. Items go to S, nested sequences back into T and other elements to O. The
            /// depth raised on entry is lowered before returning, and the subtree is added to A
            /// only after its content is read.
            /// </summary>
            private VCC T(ImGearMetadataTree A, FCC.CCC.BCC B)
            {
                bool explicitVr = this.C.J;
                ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOMDatasetElementGroup, (int)B.SC);
                B.EB();
                if (B.RC == UM)
                {
                    while (B.SC != ImGearDICOMTagsIDs.SequenceDelimitationItem && B.MC == VCC.B)
                    {
                        VCC Status = B.CD(explicitVr);
                        if (B.MC != VCC.C && B.MC != VCC.A)
                        {
                            ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations PC = B.PC;
                            if (PC != ImGearDICOMValueRepresentations.SequenceOfItems)
                            {
                                if (B.SC == ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item)
                                {
                                    VCC Status2 = this.S(imGearMetadataTree, B);
                                }
                                else
                                {
                                    this.O(imGearMetadataTree, B);
                                }
                            }
                            else
                            {
                                VCC Status3 = this.T(imGearMetadataTree, B);
                            }
                        }
                    }
                }
                else
                {
                    // Same byte count as in S: a sequence of length 200 starting at position 300
                    // is read until PB reaches 500.
                    uint num = (uint)this.B.PB;
                    uint num2 = B.RC;
                    while ((long)num2 > this.B.PB - (long)num && B.MC == VCC.B)
                    {
                        VCC Status4 = B.CD(explicitVr);
                        if (B.MC != VCC.C)
                        {
                            VCC MC = B.MC;
                            if (MC != VCC.A)
                            {
                                ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations PC2 = B.PC;
                                if (PC2 != ImGearDICOMValueRepresentations.SequenceOfItems)
                                {
                                    if (B.SC == ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item)
                                    {
                                        VCC Status5 = this.S(imGearMetadataTree, B);
                                    }
                                    else
                                    {
                                        this.O(imGearMetadataTree, B);
                                    }
                                }
                                else
                                {
                                    VCC Status6 = this.T(imGearMetadataTree, B);
                                }
                            }
                        }
                    }
                }
                A.Children.Add(imGearMetadataTree);
                B.FB();
                return B.MC;
            }

            /// <summary>
            /// Reads the main dataset from the current position into a tree tagged 7, for as long
            /// as the reader's status stays B. The stream's byte order is taken from C.I first. The
            /// reader is built with the caller's RC and JC flags, and the second of these becomes
            /// CB, which turns on merging of repeated elements in O.
            /// </summary>
            private ImGearMetadataTree U(SCC.RCC A)
            {
                bool explicitVr = this.C.J;
                // Set before any element is read, because the per-VR readers decode multi-byte
                // values using B.FC.
                this.B.FC = this.C.I;
                ImGearMetadataTree imGearMetadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOMDatasetElementGroup, 7);
                BCC element = new BCC(this.B, this.D, A.RC, A.JC);
                while (element.MC == VCC.B)
                {
                    VCC Status = element.CD(explicitVr);
                    // An element with status D is still processed, and then the while test ends
                    // the loop because D is not B; any other status ends the loop before
                    // processing.
                    if (element.MC != VCC.B && element.MC != VCC.D)
                    {
                        break;
                    }
                    if (element.PC == ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.SequenceOfItems)
                    {
                        VCC Status2 = this.T(imGearMetadataTree, element);
                    }
                    else
                    {
                        if (element.SC == ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item)
                        {
                            VCC Status3 = this.S(imGearMetadataTree, element);
                        }
                        else
                        {
                            this.O(imGearMetadataTree, element);
                        }
                    }
                }
                
                return imGearMetadataTree;
                
            }

            /// <summary>
            /// Entry point that fills this.A for the stream described by A. A concrete transfer
            /// syntax given together with the SC flag is used as is; otherwise QMB decides, and
            /// AUTODETECT, PART_10 and UNKNOWN always go to QMB. When neither path succeeds,
            /// nothing is read and this.A keeps its earlier value. On success the stream is rewound
            /// and a new tree tagged 48 is built from an optional file meta group followed by the
            /// dataset read by U.
            /// </summary>
            public void V(SCC.RCC A)
            {
                ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes HC = A.HC;
                bool SC = A.SC;
                bool flag = false;
                bool flag2 = false;
                if (SC)
                {
                    if (HC != ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes.AUTODETECT && HC != ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes.PART_10 && HC != ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes.UNKNOWN)
                    {
                        flag = true;
                        // In this case no detection runs, so this.C is built only from HC.
                        this.C = new TBC(HC);
                    }
                    else
                    {
                        flag2 = QMB(this.B, this.C, A);
                    }
                }
                else
                {
                    flag2 = QMB(this.B, this.C, A);
                }
                if (flag || flag2)
                {
                    // Reading always restarts at byte 0, wherever QMB left the stream.
                    this.B.SB(0L, NL.Begin);
                    this.A = new ImageGear.Core.ImGearMetadataTree(ImageGear.Formats.ImGearMetadataFormats.DICOMDatasetElementGroup, 48);
                    if (flag2)
                    {
                        // For a detected Part 10 stream, a leaf tagged 5 holds a new byte array of
                        // NM elements. The reader then skips 128 bytes and 4 more, matching the
                        // DICOM Part 10 layout of a 128-byte preamble and a 4-byte prefix, and
                        // reads group 2 with byte order FM.I.
                        if (this.C.D == ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes.PART_10)
                        {
                            System.Array array = Array.CreateInstance(typeof(byte), NM);
                            this.A.Children.Add(new ImageGear.Core.ImGearMetadataLeaf(ImageGear.Formats.ImGearMetadataFormats.DICOMDatasetElementGroup, 5, array, NM, true));
                            this.B.SB(128L, NL.Begin);
                            this.B.SB(4L, NL.Current);
                            this.B.FC = FM.I;
                            // L hands the transfer syntax UID to this.C and U below reads this.C's
                            // settings, so the meta group has to be read first.
                            ImGearMetadataTree imGearMetadataTree = this.L();
                            this.A.Children.Add(imGearMetadataTree);
                        }
                        else if (HC != ImageGear.Formats.DICOM.ImGearDICOMTransferSyntaxes.AUTODETECT)
                        {
                            if (this.C.F(HC))
                            {
                                this.C.C = HC;
                            }
                            else
                            {
                                ImGearException.ThrowError((ImGearErrorCodes)10, TDC.B(4427));
                            }
                        }
                    }
                    // Reached on both paths, so the dataset is always read after any meta group.
                    ImGearMetadataTree imGearMetadataTree2 = this.U(A);
                    this.A.Children.Add(imGearMetadataTree2);
                }
            }

            internal partial class BCC {

                /// <summary>
                /// Full tag built in ZC from group C and element D, and returned by SC.
                /// </summary>
                private ImageGear.Formats.DICOM.ImGearDICOMTagsIDs A;
                /// <summary>
                /// Stream that every reader method reads from; it also supplies the byte order FC.
                /// </summary>
                private RL B;
                /// <summary>
                /// Group number of the current tag; with D it forms UC as group * 65536 + element.
                /// </summary>
                private ushort C;
                private ushort D;
                /// <summary>
                /// Dictionary record for the current tag, or a record made up with VR Unknown when
                /// the dictionary has none; NC returns its VR.
                /// </summary>
                private ImageGear.Core.ImGearDICOMMetadataDictRecord E;
                /// <summary>
                /// Holds the VR used for reading, exposed and settable through PC.
                /// </summary>
                private FDC F;
                /// <summary>
                /// Value length of the current element, returned by RC and checked by
                /// EnsureValueAvailable before reads.
                /// </summary>
                private uint G;
                /// <summary>
                /// Decoded value, a scalar or an array depending on the reader and the value count.
                /// </summary>
                private object H;
                /// <summary>
                /// Value count set by each reader, such as G / 4 for 32-bit values, or 1 for
                /// readers that keep the value whole.
                /// </summary>
                private int I;
                /// <summary>
                /// Scratch buffer: readers copy raw bytes into J.D and set J.C to the number of
                /// bytes copied.
                /// </summary>
                private ACC J;
                /// <summary>
                /// Reader status returned by MC; XC starts it at B and ZC sets A when fewer than 4
                /// bytes remain.
                /// </summary>
                private VCC K;
                private UBC L;
                /// <summary>
                /// Nesting depth of the current element.
                /// </summary>
                private int M;
                /// <summary>
                /// Returned by Z; O copies it into E.J for pixel data at depth 0. XC sets it to 0.
                /// </summary>
                private uint O;
                /// <summary>
                /// Backs HB, which M uses to gate the copying of image geometry.
                /// </summary>
                private bool N;
                /// <summary>
                /// Returned unchanged by BB, and by AB unless Q is set.
                /// </summary>
                private uint P;
                /// <summary>
                /// When set, AB reports UM instead of P.
                /// </summary>
                private bool Q;
                /// <summary>
                /// Returned by Y; O copies it into E.M for a NumberOfFrames element at depth 0.
                /// </summary>
                private long R;
                private bool S;
                /// <summary>
                /// Holds the constructor's D flag and is exposed as CB, which turns on merging in
                /// O.
                /// </summary>
                private bool T;
                /// <summary>
                /// Returned by TC; O merges only when it equals the current tag.
                /// </summary>
                private ImageGear.Formats.DICOM.ImGearDICOMTagsIDs U;
                /// <summary>
                /// Returned by QC; O merges only when it equals PC.
                /// </summary>
                private ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations V;
                /// <summary>
                /// Decoder that IB uses to turn raw bytes into a value for a given VR.
                /// </summary>
                private MCC W = MCC.I;
                private ZBC X;

                /// <summary>
                /// Two-argument form with both flags off, so CB is false and O never merges for
                /// this reader.
                /// </summary>
                public BCC(RL A, UBC B)
                {
                    this.XC(A, B, false, false);
                }

                public BCC(RL A, UBC B, bool C, bool D)
                {
                    this.XC(A, B, C, D);
                }

                public long Y
                {
                    get
                    {
                        return R;
                    }
                }

                public uint Z
                {
                    get
                    {
                        return O;
                    }
                }

                public uint AB
                {
                    get
                    {
                        if (Q)
                        {
                            return UM;
                        }
                        return P;
                    }
                }

                public uint BB
                {
                    get
                    {
                        return P;
                    }
                }

                public bool CB
                {
                    get
                    {
                        return T;
                    }
                }

                /// <summary>
                /// Returns the first entry when H is an array, otherwise H itself, as a ushort. An
                /// empty array makes GetValue(0) throw IndexOutOfRangeException, and a value
                /// outside 0 to 65535 makes Convert.ToUInt16 throw OverflowException.
                /// </summary>
                public ushort DB()
                {
                    if (H is Array)
                    {
                        var array = (Array)H;
                        return Convert.ToUInt16(array.GetValue(0));
                    }
                    return Convert.ToUInt16(H);
                }

                /// <summary>
                /// Raises the nesting depth that GB reports; S and T call it on entry and FB on
                /// exit.
                /// </summary>
                public void EB()
                {
                    M++;
                }

                public void FB()
                {
                    M--;
                }

                public int GB
                {
                    get
                    {
                        return M;
                    }
                }

                public bool HB
                {
                    get
                    {
                        return N;
                    }
                    set
                    {
                       N =  value;
                    }
                }

                /// <summary>
                /// Throws EndOfStreamException when the stream cannot supply G bytes past the
                /// current position; it runs before any bytes are consumed, so a length running
                /// past the end fails without a partial read.
                /// </summary>
                private void EnsureValueAvailable()
                {
                    if (!this.B.RB(this.B.PB + G))
                    {
                        throw new EndOfStreamException();
                    }
                }

                private void IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations A)
                {
                    EnsureValueAvailable();
                    ACC buffer = this.J;
                    int length = (int)(G / 1);
                    this.I = (int)(G / 1);
                    buffer.C = length;
                    this.B.VB(this.J.D, 0, this.I);
                    this.H = this.W.M(this.J.D, 0, this.I, A);

                }

                /// <summary>
                /// Reads G bytes through B.PC without decoding and stores whatever it returns in H.
                /// </summary>
                private void JB()
                {
                    EnsureValueAvailable();
                    this.I = (int)(G / 1);
                    this.H = this.B.PC(this.I);
                }

                /// <summary>
                /// The count is always 1. Bytes are read only for a defined length on a tag other
                /// than Item, so for items and UM lengths nothing is consumed here.
                /// </summary>
                private void KB()
                {
                    this.I = 1;
                    if (SC != ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.Item && RC != UM)
                    {
                        IB(ImGearDICOMValueRepresentations.None);
                    }
                }

                private void LB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.ApplicationEntity);
                }

                private void MB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.AgeString);
                }

                private void NB()
                {
                    JC();
                    this.I = (int)G / 4;
                    if (H != null)
                    {
                        if (H is Array)
                        {
                            // An odd word count leaves the last word out, because values has
                            // words.Length / 2 entries; three words give one number.
                            ushort[] words = (ushort[])H;
                            uint[] values = new uint[words.Length / 2];
                            for (int i = 0; i < values.Length; i++)
                            {
                                values[i] = (uint)words[i * 2] << 16 | words[i * 2 + 1];
                            }
                            if (values.Length == 1)
                            {
                                H = values[0];
                                return;
                            }
                            H = values;
                            return;
                        }
                        H = (uint)H;
                    }
                }

                private void OB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.CodeString);
                }

                private void PB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.Date);
                }

                /// <summary>
                /// Decodes a decimal string as text with IB, then converts it to double with the
                /// invariant culture and NumberStyles.Any, so "1.5" gives 1.5 whatever the
                /// machine's locale. Text that is empty or does not parse gives 0, both for a
                /// single value and for each array entry.
                /// </summary>
                private void QB()
                {

                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.DecimalString);
                    if (!(H is Array))
                    {
                        double value = 0;
                        string text = (string)H;
                        if (!string.IsNullOrEmpty(text))
                            System.Double.TryParse(text, System.Globalization.NumberStyles.Any,
                                                     System.Globalization.CultureInfo.InvariantCulture,
                                                     out value);
                        H = value;
                    }
                    else
                    {
                        //if its loaded as an array - return an array:
                        string[] items = (string[])H;
                        double[] values = new double[items.Length];
                        for (int i = 0; i < items.Length; i++)
                        {
                            double parsed = 0;
                            if (!string.IsNullOrEmpty(items[i]))
                            {
                                System.Double.TryParse(items[i], System.Globalization.NumberStyles.Any,
                                                                                         System.Globalization.CultureInfo.InvariantCulture,
                                                                                         out parsed);
                                values[i] = parsed;
                            }
                        }
                        H = values;
                    }
                }

                private void RB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.DateTime);
                }

                /// <summary>
                /// Reads 32-bit floats with I = G / 4. One value is read directly through B.NC;
                /// otherwise I * 4 bytes are copied into J.D and decoded at offsets 0, 4, 8 and so
                /// on, so G = 12 gives three floats. A G below 4 gives I = 0 and an empty float
                /// array.
                /// </summary>
                private void SB()
                {
                    EnsureValueAvailable();
                    this.I = (int)(G / 4u);
                    if (this.I == 1)
                    {
                        H = Convert.ToSingle(this.B.NC());
                    }
                    else
                    {
                        H = System.Array.CreateInstance(typeof(float), I);
                        this.J.C = this.I * 4;
                        this.B.VB(this.J.D, 0, this.J.C);
                        float[] array = (float[])H;
                        for (int i = 0; i < this.I; i++)
                        {
                            array[i] = HM.M(this.J.D, i * 4);
                        }
                    }
                }

                /// <summary>
                /// Same scheme as SB for 64-bit doubles: I = G / 8 and offsets step by 8, so G = 24
                /// gives three doubles.
                /// </summary>
                private void TB()
                {
                    EnsureValueAvailable();
                    this.I = (int)(G / 8u);
                    if (this.I == 1)
                    {
                        this.H = Convert.ToDouble(this.B.OC());
                    }
                    else
                    {
                        this.H = System.Array.CreateInstance(typeof(double), this.I);
                        this.J.C = this.I * 8;
                        this.B.VB(this.J.D, 0, this.J.C);
                        double[] array = (double[])this.H;
                        for (int i = 0; i < this.I; i++)
                        {
                            array[i] = HM.N(this.J.D, i * 8);
                        }
                    }
                }

                /// <summary>
                /// Decodes an integer string as text with IB and converts it to long. For an array,
                /// one entry that fails with FormatException or InvalidCastException replaces the
                /// whole result with a single 0, so "1", "x", "3" gives [0]. A failing scalar gives
                /// 0. Any other exception, such as OverflowException for a number too large for
                /// long, is rethrown.
                /// </summary>
                private void UB()
                {
                    IB(ImGearDICOMValueRepresentations.IntegerString);
                    if (H is Array)
                    {
                        String[] items = (String[])H;
                        long[] values = new long[items.Length];
                        try
                        {
                            for (int i = 0; i < items.Length; i++)
                            {
                                values[i] = Convert.ToInt64(items[i]);
                            }

                        }
                        catch (System.Exception Ex)
                        {
                            if ((Ex is FormatException) || (Ex is InvalidCastException))
                            {
                                values = new long[1];
                            }
                            else
                            {
                                throw;
                            }
                        }
                        H = values;
                    }
                    else
                    {
                        long value = 0;
                        try
                        {
                            value = Convert.ToInt64((String)H);
                        }
                        catch (System.Exception Ex)
                        {
                            if (!(Ex is FormatException) && !(Ex is InvalidCastException))
                            {
                                throw;
                            }
                        }
                        H = value;
                    }


                }

                private void VB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.LongString);
                }

                private void WB()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.LongText);
                }

                private void XB()
                {
                    if (RC != UM)
                    {
                        JB();
                    }
                    I = 1;
                }

                private void YB()
                {
                    if (RC != UM)
                    {
                        TB();
                    }
                    I = 1;
                }

                private void ZB()
                {
                    if (RC != UM)
                    {
                        JC();
                    }
                    I = 1;
                }

                private void AC()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.PersonName);
                }

                private void BC()
                {
                    IB(ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.ShortString);
                }

                /// <summary>
                /// Reads signed 32-bit integers with I = G / 4: one value directly through B.JC,
                /// otherwise I * 4 bytes decoded by HM.G with the stream byte order B.FC. G = 8
                /// gives two ints.
                /// </summary>
                private void CC()
                {
                    EnsureValueAvailable();
                    this.I = (int)(G / 4u);
                    if (this.I == 1)
                    {
                        H = this.B.JC();
                    }
                    else
                    {
                        this.H = Array.CreateInstance(typeof(int), this.I);
                        this.J.C = this.I * 4;
                        this.B.VB(this.J.D, 0, this.J.C);
                        int[] array = this.H as int[];
                        for (int i = 0; i < this.I; i++)
                        {
                            array[i] = HM.G(this.J.D, i * 4, this.B.FC);
                        }
                    }
                }

                /// <summary>
                /// Sets the count to 1 without reading bytes or changing H.
                /// </summary>
                private void DC()
                {
                    this.I = 1;
                }

                /// <summary>
                /// Reads signed 16-bit values with I = G / 2: one value directly through B.HC,
                /// several from J.D with byte order B.FC.
                /// </summary>
                private void EC()
                {
                    EnsureValueAvailable();
                    this.I = (int)(this.G / 2u);
                    if (this.I == 1)
                    {
                        this.H = this.B.HC();
                    }
                    else
                    {
                        this.H = System.Array.CreateInstance(typeof(short), this.I);
                        this.J.C = this.I * 2;
                        this.B.VB(this.J.D, 0, this.J.C);
                        short[] array = (short[])this.H;
                        for (int i = 0; i < this.I; i++)
                        {
                            array[i] = HM.C(this.J.D, i * 2, this.B.FC);
                        }
                    }
                }

                private void FC()
                {
                    IB(ImGearDICOMValueRepresentations.ShortText);
                }

                private void GC()
                {
                    IB(ImGearDICOMValueRepresentations.Time);
                }

                private void HC()
                {
                    IB(ImGearDICOMValueRepresentations.UniqueIdentifier);
                }

                /// <summary>
                /// Unsigned variant of CC: the same bytes are read and each value is cast to uint.
                /// </summary>
                private void IC()
                {
                    EnsureValueAvailable();
                    this.I = (int)(G / 4);
                    if (I == 1)
                    {
                        H = (uint)B.JC();
                    }
                    else
                    {
                        this.H = System.Array.CreateInstance(typeof(uint), this.I);
                        this.J.C = this.I * 4;
                        this.B.VB(this.J.D, 0, this.J.C);


                        uint[] array = this.H as uint[];
                        for (int i = 0; i < this.I; i++)
                        {
                            array[i] = (uint)HM.G(this.J.D, i * 4, this.B.FC);
                        }
                    }
                }

                /// <summary>
                /// Unsigned variant of EC, and the base of NB: G = 2 gives a single ushort and G =
                /// 4 a ushort array of two entries.
                /// </summary>
                private void JC()
                {
                    EnsureValueAvailable();
                    this.I = (int)(G / 2);
                    if (I == 1)
                    {
                        H = (ushort)B.HC();
                    }
                    else
                    {
                        this.H = System.Array.CreateInstance(typeof(ushort), this.I);
                        this.J.C = this.I * 2;
                        this.B.VB(this.J.D, 0, this.J.C);
                        ushort[] array = (ushort[])this.H;
                        for (int i = 0; i < this.I; i++)
                        {
                            array[i] = (ushort)HM.C(this.J.D, i * 2, this.B.FC);
                        }
                    }
                }

                /// <summary>
                /// Same as XB: raw bytes through JB unless the length is UM, with the count forced
                /// to 1.
                /// </summary>
                private void KC()
                {
                    if (RC != UM)
                    {
                        JB();
                    }
                    this.I = 1;
                }

                private void LC()
                {
                    if (RC != UM)
                    {
                        IB(ImGearDICOMValueRepresentations.UnlimitedText);
                    }

                }

                public VCC MC
                {
                    get { return K; }
                }

                /// <summary>
                /// VR from the dictionary record, which J compares with PC when its VR check is on.
                /// </summary>
                public ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations NC
                {
                    get
                    {
                        return E.ValueRepresentation;
                    }
                }

                public object OC
                {
                    get
                    {
                        return H;
                    }
                }

                public ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations PC
                {
                    get
                    {
                        return F.F;
                    }
                    set
                    {
                        F.F = value;
                    }
                }

                public ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations QC
                {
                    get
                    {
                        return V;
                    }
                }

                /// <summary>
                /// Describes the length of a field at the beginning of value field.
                /// </summary>
                public uint RC
                {
                    get
                    {
                        return G;
                    }
                }

                public ImageGear.Formats.DICOM.ImGearDICOMTagsIDs SC
                {
                    get
                    {
                        return this.A;
                    }
                }

                public ImageGear.Formats.DICOM.ImGearDICOMTagsIDs TC
                {
                    get
                    {
                        return U;
                    }
                }

                /// <summary>
                /// Packs group and element: group 8 with element 16 gives 8 * 65536 + 16 = 524304.
                /// </summary>
                public uint UC
                {
                    get
                    {
                        return (uint)C << 16 | D;
                    }
                }

                public ushort VC
                {
                    get
                    {
                        return C;
                    }
                }

                public ushort WC
                {
                    get
                    {
                        return D;
                    }
                }

                /// <summary>
                /// Shared constructor body: binds the stream and the UBC, clears tag numbers,
                /// length, depth and O, allocates a new buffer and stores the two flags. The status
                /// starts at B, which the loops in S, T and U need in order to run.
                /// </summary>
                internal void XC(RL A, UBC B, bool C, bool D)
                {
                    this.B = A;
                    this.C = this.D = 0;
                    G = 0;
                    K = VCC.B;
                    L = B;
                    M = 0;
                    this.O = 0;
                    J = new ACC();
                    S = C;
                    this.T = D;
                }
    
                /// <summary>
                /// Zero the storage for group and element tags.
                /// </summary>
                public void YC()
                {
                    this.C = this.D = 0;
                    // SC and the length G are reset along with the tag numbers, so a call that
                    // finds too few bytes leaves no earlier tag or length behind.
                    this.A = ImageGear.Formats.DICOM.ImGearDICOMTagsIDs.CommandGroupLength;
                    G = 0;
                }

                /// <summary>
                /// Attempt to decode the tag of the next data element
                /// of the byte buffer.
                /// </summary>
                public void ZC()
                {
                    YC();

                    // Needs 4 bytes for group and element; with fewer, the method only sets status
                    // A, which ends the loops in L, S, T and U.
                    if (B.RB(B.PB + 4L))
                    {
                        if (XM)
                        {
                            LMB(Convert.ToString(this.B.PB, 10));
                            LMB(TDC.B(2056));
                        }
                        this.B.VB(this.J.D, 0, 4);
                        // Group and element are read as 16-bit values each, honoring the stream
                        // byte order B.FC.
                        this.C = (ushort)HM.C(this.J.D, 0, this.B.FC);
                        this.D = (ushort)HM.C(this.J.D, 2, this.B.FC);
                        this.A = (ImageGear.Formats.DICOM.ImGearDICOMTagsIDs)((this.C << 16) | this.D);
                        // The dictionary lookup fixes the VR this reader will use for the
                        // element's value.
                        IImGearMetadataDictRecord record = ImageGear.Core.ImGearMetadataDictionary.LookUp(ImageGear.Formats.ImGearMetadataFormats.DICOMDatasetElementGroup, (int)this.A);
                        if (record is ImageGear.Core.ImGearDICOMMetadataDictRecord)
                        {
                            this.E = (ImageGear.Core.ImGearDICOMMetadataDictRecord)record;
                            this.F = EDC.D(this.E.ValueRepresentation);
                        }
                        else
                        {
                            // An unknown tag gets a made-up record with VR Unknown and the reader
                            // EDC.C, so NC reports Unknown for it.
                            this.E = new ImageGear.Core.ImGearDICOMMetadataDictRecord(8, TDC.B(4520), ImageGear.Formats.DICOM.ImGearDICOMValueRepresentations.Unknown, 1);
                            this.F = EDC.C;
                        }
                        if (XM)
                        {
                            LMB(TDC.B(2059));
                            LMB(Convert.ToString((int)this.A, 16));
                            LMB(TDC.B(2056));
                            LMB(this.A.ToString());
                            LMB(TDC.B(2056));
                        }
                        return;
                    }
                    this.K = VCC.A;
                }
            } // public class BCC
        } // public class CCC
    } // public class FCC
}
