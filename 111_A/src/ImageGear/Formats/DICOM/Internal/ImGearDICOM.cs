/*
 * Serializes DICOM metadata and pixel frames for this codec, and on the load side reads headers
 * and hands loaded metadata on. On save, a cloned metadata tree has its image tags refreshed by
 * SetImageTags. For Part 10 output a preamble and file-meta group are written in little-endian
 * order. The DataSet subtree is then walked depth-first by WriteTree, which emits leaves through a
 * TagWriter and brackets each subtree with start and end tags. SavePage can instead append one
 * frame to an existing file whose transfer syntax matches. The TagWriter's Depth counter and its
 * group flushing are shared across the recursive walk, so each subtree's start, body and end calls
 * must stay in that order.
 */
using System;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.DICOM;
using System.Collections.Generic;

namespace ImageGear.Formats.DICOM.Internal
{
    internal partial class ImGearDICOM : ImGearFormatCodec
    {
        #region Public Functions

        /// <summary>
        /// Rewrites the metadata of an already loaded DICOM file into imGearMemoryFile, using the
        /// transfer syntax the file was read with. It works on a clone of metadataHead's child,
        /// refreshes the DataSet image tags from state.Image, and optionally writes the Part 10
        /// preamble and meta group first. A TagWriter then serializes the DataSet subtree.
        /// </summary>
        public void WriteMetadata(ImGearFile imGearFile, ImGearFile imGearMemoryFile, ImGearMetadataHead metadataHead, ImGearDICOM.LoadState state)
        {
            // UserData comes from CreateLoadState's "as" cast, so it is null whenever the load
            // options passed there were not DicomSettings.Options.
            if (state.UserData == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER, "Parameter '{0}' is invalid.");
            }

            DicomSettings.Options tabcModified = state.UserData;
            ImGearMetadataTree metadataTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearMetadataFormats.DICOM);
            metadataTree.Children.Add(metadataHead.Child.Clone());
            // The file's own transfer syntax is stored on the options held by state, so the meta
            // group and the tag writer built below both follow the syntax the file was read with.
            tabcModified.TransferSyntaxToSave = state.FileSyntax.TransferSyntax;
            TransferSyntaxInfo syntax = TransferSyntaxTable.Lookup(tabcModified.TransferSyntaxToSave);

            // Image tags are refreshed only when both the FORMAT child and its DataSet child
            // exist; if either is missing, the tree is written as it is.
            ImGearMetadataTree existingDataSetTag = metadataTree.Children.LookUpTree(ImGearDICOMTagsIDs.FORMAT);
            if (existingDataSetTag != null)
            {
                existingDataSetTag = existingDataSetTag.Children.LookUpTree(ImGearDICOMTagsIDs.DataSet);
            }

            if (existingDataSetTag != null)
            {
                // Passing false keeps SetImageTags from writing SmallestImagePixelValue and
                // LargestImagePixelValue.
                SetImageTags(existingDataSetTag, state.Image, false);
            }

            ImGearMetadataNode formatTag = metadataTree.Children.LookUp((int)ImGearMetadataFormats.DICOM);
            if (tabcModified.IsPart10Compliant)
            {
                // Goes to imGearMemoryFile with little-endian byte order before any DataSet
                // element is written, so the meta group always precedes the data set.
                WriteFileMetaInformation(imGearMemoryFile, (ImGearMetadataTree)formatTag, tabcModified);
            }

            // The DataSet tag is looked up under the node found by the DICOM format id; the cast
            // assumes that node is a tree.
            formatTag = ((ImGearMetadataTree)formatTag).Children.LookUp((int)ImGearDICOMTagsIDs.DataSet);
            if (formatTag == null)
            {
                ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER,
                    "Internal error: DICOM codec can't find DataSet tag.");
                return;
            }
            ImGearDICOM.TagWriter traverser = new ImGearDICOM.TagWriter(imGearMemoryFile, imGearFile, state.Image, tabcModified);

            // The byte-order flag from the transfer syntax table is passed to every tag written in
            // the recursive walk.
            WriteTree(traverser, (ImGearMetadataTree)formatTag, syntax.BigEndian);

        }

        /// <summary>
        /// Header reading happens here, not later, so the returned state already holds Header and
        /// Image. TotalFrames is filled from the header's NumberOfFrames only when bLoadTag is set;
        /// otherwise it keeps its default.
        /// </summary>
        public override ImGearCodecState CreateLoadState(ImGearFile doc, int frame,
                                      bool bLoadTag, ImGearGenericFormatOptions userData)
        {
            ImGearDICOM.LoadState state = new ImGearDICOM.LoadState(doc, frame);
            // Any options object that is not DicomSettings.Options leaves UserData null, which
            // WriteMetadata later rejects.
            state.UserData = userData as DicomSettings.Options;
            state.ReadHeader();

            if (bLoadTag)
            {
                state.TotalFrames = state.Header.NumberOfFrames;
            }

            return state;
        }

        public override ImGearGenericFormatOptions CreateOptions()
        {
            // DICOM options are not created through this path; the call reports INVALID_PARAMETER
            // instead.
            ImGearException.ThrowError(ImGearErrorCodes.INVALID_PARAMETER);
            return null;
        }

        /// <summary>
        /// Reads only the header to count pages. A zero frame count still yields one page when a
        /// pixel data offset was found; for example, a file with pixel data but no frame count
        /// gives 1, and a file with neither gives 0.
        /// </summary>
        public override int PageCount(ImGearFile doc, ImGearGenericFormatOptions userData)
        {
            int count = 0;
            ImGearDICOM.LoadState state = new ImGearDICOM.LoadState(doc);
            state.UserData = userData as DicomSettings.Options;
            state.ReadHeader();
            count = (int)state.Image.numFrames;
            if (count == 0)
            {

                if (state.Image.pixelDataOffset > 0u)
                {
                    count = 1;
                }
            }

            return count;
        }
        #endregion

        #region Private Functions

        void ReadPageMetadata(ImGearRasterPage imGearPage, ImGearFile doc)
        {
            ImGearMetadataNode formatTag = imGearPage.Metadata.Child;
        }

        ImGearDICOMValueRepresentations GetValueRepresentation(ImGearMetadataTree node)
        {
            return GetValueRepresentation(node as ImGearMetadataNode);
        }

        /// <summary>
        /// Tree nodes carry no dictionary VR: a subtree tagged 0xFFFEE000 gets Unknown, and every
        /// other subtree is treated as SequenceOfItems. A leaf takes the VR from the DICOM
        /// dictionary. When the returned record's Tag is 0 (not in the dictionary), the leaf's own
        /// NativeType is used if it holds a VR, and Unknown otherwise.
        /// </summary>
        ImGearDICOMValueRepresentations GetValueRepresentation(ImGearMetadataNode node)
        {
            ImGearDICOMValueRepresentations VR = ImGearDICOMValueRepresentations.Unknown;

            ImGearMetadataTree tree = node as ImGearMetadataTree;
            if (tree != null)
            {
                if (node.Tag == unchecked((int)0xFFFEE000))
                {
                    VR = ImGearDICOMValueRepresentations.Unknown;
                }
                else
                {
                    VR = ImGearDICOMValueRepresentations.SequenceOfItems;
                }
            }
            else
            {
                IImGearMetadataDictRecord dictRecord = ImGearMetadataDictionary.LookUp(
                    ImGearMetadataFormats.DICOM, node.Tag);

                if (dictRecord.Tag != 0)
                {
                    VR = ((ImGearDICOMMetadataDictRecord)dictRecord).ValueRepresentation;
                }
                else
                {
                    ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)node;
                    if (leaf.NativeType is ImGearDICOMValueRepresentations)
                        VR = (ImGearDICOMValueRepresentations)leaf.NativeType;
                }
            }

            return VR;
        }

        /// <summary>
        /// Opens a subtree by writing its own tag with the VR chosen by GetValueRepresentation and
        /// a zero length argument; Z is the byte-order flag passed through from WriteTree.
        /// </summary>
        void WriteTreeStart(ImGearDICOM.TagWriter X, ImGearMetadataTree Y, bool Z)
        {
            X.WriteTag(Y.Tag, GetValueRepresentation(Y), 0, Z);
        }


        /// <summary>
        /// Closes a subtree opened by WriteTreeStart. A 0xFFFEE000 subtree is closed with tag
        /// 0xFFFEE00D. Because GetValueRepresentation returns SequenceOfItems for every other tree,
        /// all other subtrees are closed with 0xFFFEE0DD and Unknown VR.
        /// </summary>
        void WriteTreeEnd(ImGearDICOM.TagWriter X, ImGearMetadataTree Y, bool Z)
        {
            IImGearMetadataDictRecord dictRecord = ImGearMetadataDictionary.LookUp(
ImGearMetadataFormats.DICOM, Y.Tag);
            ImGearDICOMValueRepresentations VR = GetValueRepresentation(Y);
            {
                if (Y.Tag == unchecked((int)0xFFFEE000))
                {
                    X.WriteTag(unchecked((int)0xFFFEE00D), VR, 0, Z);
                    return;
                }
            }
            if (VR == ImGearDICOMValueRepresentations.SequenceOfItems)
            {
                X.WriteTag(unchecked((int)0xFFFEE0DD), ImGearDICOMValueRepresentations.Unknown, 0, Z);
            }
        }

        /// <summary>
        /// Writes the children of a DICOM-format tree in collection order. Leaves go straight to
        /// the TagWriter, while subtrees are bracketed by start and end tags and recursed into,
        /// with X.Depth raised for the duration. Trees of any other format, and null, write
        /// nothing, but the final group flush still runs.
        /// </summary>
        void WriteTree(ImGearDICOM.TagWriter X, ImGearMetadataTree Y, bool Z)
        {
            int previousTag = 0;
            // bFirstElement keeps a first leaf whose tag happens to be 0 from matching the initial
            // previousTag value and being skipped.
            bool bFirstElement = true;

            if (Y != null)
            {
                if (Y.Format == ImGearMetadataFormats.DICOM)
                {
                    foreach (ImGearMetadataNode item in Y.Children)
                    {
                        if (item is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf leaf = (ImGearMetadataLeaf)item;
                            {
                                // Only the directly preceding leaf is compared, so children tagged
                                // A, A, B write A once, warn, then write B. An A reappearing
                                // later, after a different tag, is written again. previousTag is
                                // neither reset nor updated by subtrees between leaves.
                                if (leaf.Tag == previousTag && !bFirstElement)
                                {
                                    ImGearWarning.Report(ImGearErrorCodes.ERR_CORRUPTED,
                                        "The metadata contains similar tags. There is only one metadata tag written to the file.");
                                    if (XM)
                                    {
                                        DebugTrace("===>>> Skipping second tag: 0x" + Convert.ToString(previousTag, 16));
                                    }
                                }
                                else
                                {
                                    if (bFirstElement)
                                    {
                                        bFirstElement = false;
                                    }
                                    X.WriteTag(leaf, Z);
                                }
                                previousTag = leaf.Tag;
                            }
                        }
                        else if (item is ImGearMetadataTree)
                        {
                            // Depth is incremented before the start tag and decremented after the
                            // end tag, so the opening, the nested content and the closing tag of a
                            // subtree are all written at the same depth.
                            X.Depth++;
                            WriteTreeStart(X, (ImGearMetadataTree)item, Z);
                            WriteTree(X, (ImGearMetadataTree)item, Z);
                            WriteTreeEnd(X, (ImGearMetadataTree)item, Z);
                            X.Depth--;
                        }
                    }



                }
            }

            // With RemovePropertyTags set, the writer's pending group is flushed at the end of
            // every recursion level, not only at the top.
            if (X.Settings.RemovePropertyTags)
            {
                X.FlushGroup();
            }
        }

        /// <summary>
        /// Returns the first leaf in X's children with tag Y, or null when X is null, not
        /// DICOM-format, or has no match. With Z true, only direct children are searched. With Z
        /// false, each non-leaf child is cast to a tree and searched recursively, depth-first in
        /// child order.
        /// </summary>
        static ImGearMetadataLeaf FindLeaf(ImGearMetadataTree X, ImGearDICOMTagsIDs Y, bool Z)
        {
            ImGearMetadataLeaf leaf = null;
            if (X != null)
            {
                if (X.Format == ImGearMetadataFormats.DICOM)
                {
                    foreach (ImGearMetadataNode item in X.Children)
                    {
                        if (item is ImGearMetadataLeaf)
                        {
                            ImGearMetadataLeaf l = (ImGearMetadataLeaf)item;
                            if (l.Tag != (int)Y) continue;

                            leaf = l;
                            break;
                        }
                        if (!Z)
                        {
                            ImGearMetadataTree subtree = (ImGearMetadataTree)item;
                            leaf = FindLeaf(subtree, Y, false);
                            if (leaf != null)
                                break;
                        }

                    }


                }
            }

            return leaf;
        }

        /// <summary>
        /// Writes tag Y from the meta tree, adding it with the default data first when absent.
        /// TransferSyntaxUID is the exception: it is always replaced with data, so the written meta
        /// group declares the syntax being saved rather than any stale value in the tree. An added
        /// leaf is appended to X's children, so X is modified.
        /// </summary>
        void WriteOrAddTag(ImGearMetadataTree X, ImGearDICOMTagsIDs Y, ImGearDICOM.TagWriter Z,
            bool bRemove, object data)
        {
            ImGearMetadataLeaf leaf = FindLeaf(X, Y, true);
            if (leaf != null)
            {
                if (Y != ImGearDICOMTagsIDs.TransferSyntaxUID)
                {
                    Z.WriteTag(leaf, bRemove);
                    return;
                }
            }

            SetTag(X, Y, data);
            // The leaf was just set by SetTag, so this lookup finds it and writes it.
            WriteTagIfPresent(X, Y, Z, bRemove);

        }

        /// <summary>
        /// Writes tag Y only if X has it as a direct child; absent tags produce nothing.
        /// </summary>
        void WriteTagIfPresent(ImGearMetadataTree X, ImGearDICOMTagsIDs Y, ImGearDICOM.TagWriter Z,
            bool bRemove)
        {
            ImGearMetadataLeaf leaf = FindLeaf(X, Y, true);
            if (leaf != null)
            {
                Z.WriteTag(leaf, bRemove);
            }

        }


        /// <summary>
        /// Writes the file-meta group to file through a TagWriter of its own. The existing group
        /// comes from the child with tag 6 when it is a tree; otherwise a new empty tree is used,
        /// so every element below is written from its default. The order of the calls fixes the
        /// order in which the elements are written. PrivateInformation is the only element written
        /// solely when already present.
        /// </summary>
        void WriteFileMetaGroup(ImGearFile file, ImGearMetadataTree tree, DicomSettings.Options Y)
        {
            // RemovePropertyTags is read here and written back at the end, so the options leave
            // this method with the value they had on entry even if the writer changes it.
            bool bOldRemove = Y.RemovePropertyTags;
            ImGearDICOM.TagWriter X = new ImGearDICOM.TagWriter(file, Y);
            ImGearMetadataNode groupNode = tree.Children.LookUp(6);
            ImGearMetadataTree metadata;
            if (groupNode is ImGearMetadataTree)
            {
                metadata = (ImGearMetadataTree)groupNode;
            }
            else
            {
                metadata = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 6);
            }

            byte[] preprocessorBytes = new byte[] { 0, 1 };
            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.FileMetaInformationVersion, X, true, preprocessorBytes);
            string str;
            // 64 NUL characters serve as the default value for the UID elements below, and a
            // 16-character NUL string is used for the two name elements.
            string strSOPClassUIDSOPInstanceUIDIn = new string('\0', 64);
            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.MediaStorageSOPClassUID, X, true, strSOPClassUIDSOPInstanceUIDIn);
            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.MediaStorageSOPInstanceUID, X, true, strSOPClassUIDSOPInstanceUIDIn);
            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.TransferSyntaxUID, X, true, TransferSyntaxUids.ToUidString(Y.TransferSyntaxToSave));

            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.ImplementationClassUID, X, true, strSOPClassUIDSOPInstanceUIDIn);
            str = new string('\0', 16);
            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.ImplementationVersionName, X, true, str);
            WriteOrAddTag(metadata, ImGearDICOMTagsIDs.SourceApplicationEntityTitle, X, true, str);
            WriteTagIfPresent(metadata, ImGearDICOMTagsIDs.PrivateInformation, X, true);

            // Flushes the group collected by the writer once all meta elements have been handed to
            // it.
            X.FlushGroup();
            Y.RemovePropertyTags = bOldRemove;
        }


        /// <summary>
        /// Writes a preamble of NM bytes followed by the FileSignature bytes. The buffer starts
        /// zeroed. The bytes of a Preamble leaf in Y are copied over it: a shorter preamble leaves
        /// trailing zeros, and a longer one is cut to NM bytes. The leaf's Data is cast to byte[].
        /// </summary>
        void WritePreamble(ImGearFile X, ImGearMetadataTree Y)
        {
            byte[] nullChars = new byte[NM];
            ArrayUtil.Fill(nullChars, (byte)0);
            ImGearMetadataLeaf preambleLeaf = FindLeaf(Y, ImGearDICOMTagsIDs.Preamble, true);
            if (preambleLeaf != null)
            {
                byte[] bytes = (byte[])preambleLeaf.Data;
                for (int i = 0; i < nullChars.Length && i < bytes.Length; i++)
                {
                    nullChars[i] = bytes[i];
                }
            }
            X.Write(nullChars);
            X.Write(ByteConverter.GetBytes(ImGearDICOM.FileSignature));
        }

        void WriteFileMetaInformation(ImGearFile X, ImGearMetadataTree Y, DicomSettings.Options Z)
        {
            // The preamble and meta group are always little-endian, whatever the data set's
            // transfer syntax; callers switch doc.Endian afterwards where needed.
            X.Endian = EndianMode.LittleEndian;

            WritePreamble(X, Y);
            WriteFileMetaGroup(X, Y, Z);


        }

        /// <summary>
        /// Removes at most one leaf, the first direct child of X with tag Y. Deeper matches are not
        /// touched, and neither is a match whose Parent is null.
        /// </summary>
        internal static void RemoveLeaf(ImGearMetadataTree X, ImGearDICOMTagsIDs Y)
        {
            ImGearMetadataLeaf leaf = FindLeaf(X, Y, true);
            if (leaf != null)
            {
                if (leaf.Parent != null)
                {
                    X.Children.Remove(leaf);
                }
            }
        }

        /// <summary>
        /// Removes any direct leaf with tag Y, then appends the new leaf at the end of X's
        /// children, so a replaced tag moves to the end. SavePage sorts the DataSet children
        /// afterwards.
        /// </summary>
        internal static void ReplaceLeaf(ImGearMetadataTree X, ImGearDICOMTagsIDs Y,
            ImGearDICOMValueRepresentations Z, object A)
        {
            RemoveLeaf(X, Y);
            X.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, (int)Y, A, Z, true));
        }


        /// <summary>
        /// Same as ReplaceLeaf, but AddOrdered places the new leaf by the collection's ordering
        /// instead of appending it.
        /// </summary>
        internal static void ReplaceLeafOrdered(ImGearMetadataTree X, ImGearDICOMTagsIDs Y, ImGearDICOMValueRepresentations Z, object A)
        {
            RemoveLeaf(X, Y);
            X.Children.AddOrdered(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, (int)Y, A, Z, true));
        }


        /// <summary>
        /// Takes the VR for Y from the DICOM dictionary and replaces any direct leaf with Y. The
        /// cast assumes the dictionary returns an ImGearDICOMMetadataDictRecord for this tag.
        /// </summary>
        internal static void SetTag(ImGearMetadataTree X, ImGearDICOMTagsIDs Y, object Z)
        {
            IImGearMetadataDictRecord dictRecord = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, (int)Y);
            ImGearDICOMValueRepresentations VR = ((ImGearDICOMMetadataDictRecord)dictRecord).ValueRepresentation;

            ReplaceLeaf(X, Y, VR, Z);
        }

        internal static void SetTagOrdered(ImGearMetadataTree X, ImGearDICOMTagsIDs Y, object Z)
        {
            IImGearMetadataDictRecord dictRecord = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, (int)Y);
            ImGearDICOMValueRepresentations VR = ((ImGearDICOMMetadataDictRecord)dictRecord).ValueRepresentation;

            ReplaceLeafOrdered
                (X, Y, VR, Z);
        }

        /// <summary>
        /// Overwrites the image-describing tags in tags with values from imageInfo. Each SetTag
        /// call removes any direct leaf with the same tag and appends a new one. Some tags are only
        /// set or removed under conditions, as noted below, and PixelData receives a length value
        /// rather than pixel samples.
        /// </summary>
        void SetImageTags(ImGearMetadataTree tags,
            ImGearDICOM.ImageInfo imageInfo, bool bIsPart10Compliant)
        {
            SetTag(tags, ImGearDICOMTagsIDs.SamplesPerPixel, imageInfo.samplesPerPixel);
            SetTag(tags, ImGearDICOMTagsIDs.PhotometricInterpretation,
                PhotometricNames.GetName(imageInfo.PhotometricInterpretation));

            // PlanarConfiguration is set only for multi-sample pixels; for single-sample images
            // any existing direct leaf is removed.
            if (imageInfo.samplesPerPixel > 1)
            {
                SetTag(tags, ImGearDICOMTagsIDs.PlanarConfiguration, (ushort)imageInfo.PlanarConfiguration);
            }
            else
            {
                ImGearMetadataLeaf leaf = FindLeaf(tags, ImGearDICOMTagsIDs.PlanarConfiguration, true);
                if (leaf != null)
                    tags.Children.Remove(leaf);
            }


            // A zero frame count leaves any existing NumberOfFrames leaf in place instead of
            // writing 0.
            if (imageInfo.numFrames > 0u)
            {
                SetTag(tags, ImGearDICOMTagsIDs.NumberOfFrames, imageInfo.numFrames);
            }

            SetTag(tags, ImGearDICOMTagsIDs.Rows, imageInfo.pixelHeight);
            SetTag(tags, ImGearDICOMTagsIDs.Columns, imageInfo.pixelWidth);
            SetTag(tags, ImGearDICOMTagsIDs.BitsAllocated, imageInfo.bitsAllocated);
            SetTag(tags, ImGearDICOMTagsIDs.BitsStored, imageInfo.bitsStored);
            SetTag(tags, ImGearDICOMTagsIDs.HighBit, imageInfo.highBit);
            SetTag(tags, ImGearDICOMTagsIDs.PixelRepresentation,
                (ushort)imageInfo.pixelRepresentation);

            bool reset = false;
            // ASPECT units write PixelAspectRatio as integers [vertical, horizontal], for example
            // 4 and 3 give [4, 3], but only when both are non-zero. Other units write PixelSpacing
            // as doubles when either value is non-zero. When nothing is written, both tags are
            // removed; when one is written, the other is left as it was.
            if (imageInfo.uAspectRatios == ImGearResolutionUnits.ASPECT)
            {
                if (imageInfo.aspectVertical != 0 && imageInfo.aspectHorizontal != 0)
                {
                    int[] pixAspect = {
                                         (int)imageInfo.aspectVertical, 
                                         (int)imageInfo.aspectHorizontal
                                     };
                    SetTag(tags, ImGearDICOMTagsIDs.PixelAspectRatio, pixAspect);

                }
                else
                {
                    reset = true;
                }
            }
            else
            {
                if (imageInfo.aspectVertical != 0 || imageInfo.aspectHorizontal != 0)
                {
                    double[] pixSize = {
                                         imageInfo.aspectVertical, 
                                         imageInfo.aspectHorizontal
                                     };

                    SetTag(tags, ImGearDICOMTagsIDs.PixelSpacing, pixSize);
                }
                else
                {
                    reset = true;
                }
            }

            if (reset)
            {
                RemoveLeaf(tags, ImGearDICOMTagsIDs.PixelAspectRatio);
                RemoveLeaf(tags, ImGearDICOMTagsIDs.PixelSpacing);
            }

            // The PixelData leaf holds lineAlignedPixelSize as its value, and its VR is
            // OtherWordString when bitsAllocated exceeds 8, otherwise OtherByteString. For
            // example, 16 bits allocated gives OtherWordString and 8 gives OtherByteString.
            int uLength = imageInfo.lineAlignedPixelSize;
            if (imageInfo.bitsAllocated > 8)
            {
                // treat as word.
                ReplaceLeaf(tags,
                                   ImGearDICOMTagsIDs.PixelData,
                                   ImGearDICOMValueRepresentations.OtherWordString,
                                   uLength
                                   );
            }
            else
            {
                // otherwise, as a byte.
                ReplaceLeaf(tags,
                                   ImGearDICOMTagsIDs.PixelData,
                                   ImGearDICOMValueRepresentations.OtherByteString,
                                   uLength
                                   );
            }

            // if the color palette is valid, save it.
            //
            if (imageInfo.RedColorLUT != null &&
                imageInfo.GreenColorLUT != null &&
                imageInfo.BlueColorLUT != null &&
                imageInfo.RedColorLUT.numElements != 0 &&
                imageInfo.GreenColorLUT.numElements != 0 &&
                imageInfo.BlueColorLUT.numElements != 0)
            {

                // Each descriptor holds the entry count, the first mapped value and the
                // significant bits, cast to ushort; one array is filled and passed for each of the
                // three colors in turn.
                ushort[] lutDescriptor = new ushort[3];
                lutDescriptor[0] = (ushort)imageInfo.RedColorLUT.numElements;
                lutDescriptor[1] = (ushort)imageInfo.RedColorLUT.firstMappedValue;
                lutDescriptor[2] = (ushort)imageInfo.RedColorLUT.significantBits;
                SetTag(tags, ImGearDICOMTagsIDs.RedPaletteColorLookupTableDescriptor,
                    lutDescriptor);

                lutDescriptor[0] = (ushort)imageInfo.GreenColorLUT.numElements;
                lutDescriptor[1] = (ushort)imageInfo.GreenColorLUT.firstMappedValue;
                lutDescriptor[2] = (ushort)imageInfo.GreenColorLUT.significantBits;
                SetTag(tags, ImGearDICOMTagsIDs.GreenPaletteColorLookupTableDescriptor,
                    lutDescriptor);

                lutDescriptor[0] = (ushort)imageInfo.BlueColorLUT.numElements;
                lutDescriptor[1] = (ushort)imageInfo.BlueColorLUT.firstMappedValue;
                lutDescriptor[2] = (ushort)imageInfo.BlueColorLUT.significantBits;
                SetTag(tags, ImGearDICOMTagsIDs.BluePaletteColorLookupTableDescriptor,
                    lutDescriptor);


                SetTag(tags, ImGearDICOMTagsIDs.RedPaletteColorLookupTableData,
                                   imageInfo.RedColorLUT.lutData);
                SetTag(tags, ImGearDICOMTagsIDs.GreenPaletteColorLookupTableData,
                                   imageInfo.GreenColorLUT.lutData);
                SetTag(tags, ImGearDICOMTagsIDs.BluePaletteColorLookupTableData,
                                   imageInfo.BlueColorLUT.lutData);



            }

            // SavePage passes WritePixelValueRange OR WriteImageStatistics here, so the transfer
            // Min and Max are written when either option is set.
            if (bIsPart10Compliant)
            {
                SetTag(tags, ImGearDICOMTagsIDs.SmallestImagePixelValue,
                                   imageInfo.transfer.Min);
                SetTag(tags, ImGearDICOMTagsIDs.LargestImagePixelValue,
                                   imageInfo.transfer.Max);
            }

        }

        /// <summary>
        /// Moves _i to absolute offset _b. If the position after the seek falls short of _b, the
        /// gap is filled with zero bytes from the current position; for example, Pos 100 and _b 120
        /// write 20 zeros.
        /// </summary>
        void PadTo(ImGearFile _i, long _b)
        {
            long p = _i.Seek(_b, SeekMode.Begin);
            if (_i.Pos != _b)
            {
                byte[] bytes = new byte[_b - _i.Pos];
                ArrayUtil.Fill(bytes, (byte)0);
                _i.Write(bytes);
            }
        }

        /// <summary>
        /// Saves one page either by appending a frame to an existing DICOM file or by writing a
        /// complete new file. Appending is attempted only when reason is not OVERWRITE, the file
        /// probes as the same format and the page has pixels. The stored transfer syntax must equal
        /// the requested one or be one of the two JPEG pairs listed below, and reason must be
        /// APPEND. In every other case that reaches the probe successfully, an error is reported. A
        /// failed probe or an empty page falls through to writing a new file.
        /// </summary>
        public override void SavePage(ImGearRasterPage imGearPage, ImGearFile doc,
            int frame, ImGearCompressions comp, ImGearSavingModes reason,
            ImGearSaveOptions options, ImGearGenericFormatOptions userData)
        {
            // This is an explicit cast, so userData of any other type throws InvalidCastException.
            DicomSettings.Options newValues = (DicomSettings.Options)userData;

            using (SaveContext saveContext = base.BeginSave(imGearPage, userData, comp, options))
            {
                int totalFrame = 0;
                ImGearDICOM.LoadState existingState = new ImGearDICOM.LoadState(doc);
                existingState.UserData = newValues;

                TransferSyntaxInfo syntax = TransferSyntaxTable.Lookup(newValues.TransferSyntaxToSave);
                ImGearDIB dib = imGearPage.DIB;
                // ImageInfo is built only for a non-empty DIB, so SetImageTags and the pixel
                // writers are reached only when the DIB has pixels.
                ImGearDICOM.ImageInfo imageInfo = (!dib.IsEmpty())
                    ? new ImGearDICOM.ImageInfo(saveContext, newValues, imGearPage)
                    : null;

                ImGearDICOM.TagWriter tagWriter = new ImGearDICOM.TagWriter(doc, newValues, imGearPage,
                    saveContext, imageInfo);

                FormatProbe imagePr = new FormatProbe();

                if (reason != ImGearSavingModes.OVERWRITE)
                {
                    bool bIsSameDataFormat = IsSameFormat(doc, ref imagePr, newValues, new ImGearLoadOptions());

                    if (bIsSameDataFormat && !imGearPage.DIB.IsEmpty())
                    {
                        doc.Seek(0L, SeekMode.Begin);
                        existingState.ReadHeader();

                        totalFrame = (int)existingState.Image.numFrames;

                        if (syntax.UID == existingState.FileSyntax.TransferSyntax ||
                            ((syntax.UID == ImGearDICOMTransferSyntaxes.JPEG_LOSSY
                                && existingState.FileSyntax.TransferSyntax ==
                                     ImGearDICOMTransferSyntaxes.JPEG_BASELINE_PR_1)
                             || (syntax.UID == ImGearDICOMTransferSyntaxes.JPEG_LS_LOSSLESS
                                 && existingState.FileSyntax.TransferSyntax ==
                                      ImGearDICOMTransferSyntaxes.JPEG_LOSSLESS_NONH_PR_14)))
                        {
                            if (reason == ImGearSavingModes.APPEND)
                            {
                                // Frames are numbered from 1 here: a file with 2 frames gets frame
                                // 3, and frameIndex below becomes 2.
                                frame = totalFrame + 1;

                                // Appending is refused when the existing file has no offset table
                                // offset.
                                if (existingState.Image.offsetTableOffset == 0L)
                                {
                                    ImGearException.ThrowError(ImGearErrorCodes.ERR_CORRUPTED,
                                        "Couldn't handle a DICOM file that does not have an offset table in an encapsulating syntax, the file can still be broken");
                                    return;
                                }

                                if (existingState.Image.ReserveFrame(imageInfo))
                                {
                                    doc.Endian = syntax.ByteOrder;

                                    doc.Seek(existingState.Image.offsetTableOffset, SeekMode.Begin);
                                    // NumberOfFrames is updated through the header with the stream
                                    // positioned at the offset table offset.
                                    existingState.Header.SetNumberOfFrames((uint)frame);
                                    existingState.Image.frameIndex = frame - 1;
                                    // For RLE, JPEG-LS and JPEG 2000, the offset table at the
                                    // pixel data offset is rewritten and the new frame is saved in
                                    // encapsulated form.
                                    if (syntax.Compression == ImGearCompressions.RLE ||
                                        syntax.Compression == ImGearCompressions.JPEGLS ||
                                        syntax.Compression == ImGearCompressions.J2K)
                                    {
                                        ImGearDICOM.PixelDataWriter tcas = new ImGearDICOM.PixelDataWriter
                                                                         (doc,
                                                                           imGearPage,
                                                                           saveContext,
                                                                           syntax,
                                                                           imageInfo,
                                                                           newValues);

                                        doc.Seek((long)existingState.Image.pixelDataOffset, SeekMode.Begin);
                                        existingState.WriteOffsetTable();
                                        tcas.SaveFrame(true);
                                        return;
                                    }

                                    // For the other syntaxes, the 4 bytes before the pixel data
                                    // hold its length, rewritten as lineAlignedPixelSize * frame.
                                    // For example, 1000-byte frames appended as frame 3 give 3000,
                                    // and PadTo then moves to pixelDataOffset + 2000, where the
                                    // new frame starts.
                                    doc.Seek((long)(existingState.Image.pixelDataOffset - 4u), SeekMode.Begin);
                                    doc.Write((uint)(existingState.Image.lineAlignedPixelSize * frame));

                                    this.PadTo(doc, (long)existingState.Image.pixelDataOffset +
                                                     existingState.Image.lineAlignedPixelSize * (frame - 1));
                                    ImGearDICOM.PixelDataWriter frameWriter = new ImGearDICOM.PixelDataWriter(doc,
                                        imGearPage,
                                        saveContext,
                                        syntax,
                                        imageInfo,
                                        newValues);

                                    frameWriter.SaveFrame(false);
                                    return;
                                }
                                ImGearException.ThrowError(ImGearErrorCodes.FILE_IO_ERROR,
                                    "Internal error: DICOM failed to update multiframe file");
                                return;
                            }
                            ImGearException.ThrowError(
                                ImGearErrorCodes.ERR_VALUE_OUT_OF_RANGE,
                                "Internal error: DICOM cant save, uncompressed image with more than one Pr components");
                            return;
                        }
                        ImGearException.ThrowError(
                            (ImGearErrorCodes)WM,
                            "Internal error in DICOM saving, asking to save {0} frames when total frames are {1}.");
                        return;
                    }
                }


                {
                    // Save in brand new DICOM file
                    // IOW: new tags will be added from metadata
                    ImGearMetadataHead incomingMetadataHead = imGearPage.Metadata;
                    // Edits are made on the result of Clone() rather than on the page's own child;
                    // a page without a metadata tree starts from an empty tree.
                    ImGearMetadataTree templateTag = (incomingMetadataHead.Child is ImGearMetadataTree) ?
                        (ImGearMetadataTree)imGearPage.Metadata.Child.Clone() :
                        new ImGearMetadataTree();

                    // The meta information is written first in little-endian order, and the byte
                    // order of the chosen syntax is applied only afterwards, for the data set.
                    if (newValues.IsPart10Compliant)
                    {
                        this.WriteFileMetaInformation(doc, templateTag, newValues);
                    }
                    doc.Endian = syntax.ByteOrder;

                    ImGearMetadataNode dataSetNode = templateTag.Children.LookUp((int)ImGearDICOMTagsIDs.DataSet);
                    ImGearMetadataTree metaTag = (dataSetNode is ImGearMetadataTree) ?
                        (ImGearMetadataTree)dataSetNode :
                        new ImGearMetadataTree(ImGearMetadataFormats.DICOM, (int)ImGearDICOMTagsIDs.DataSet);
                    if (!imGearPage.DIB.IsEmpty())
                    {

                        // The bitwise OR gives true when either WritePixelValueRange or
                        // WriteImageStatistics is set, which enables the smallest and largest
                        // pixel value tags.
                        this.SetImageTags(metaTag, imageInfo, newValues.WritePixelValueRange | newValues.WriteImageStatistics);

                        if (saveContext.ColorSpace.Value == ImGearColorSpaceIDs.I)
                        {
                            IImGearDICOMDisplaySettings dicomSettings = imGearPage.DICOMDisplaySettings;
                            if (dicomSettings != null && saveContext.UseDisplaySettings)
                            {
                                (imGearPage.DICOMDisplaySettings as ImGearDICOMDisplaySettings).SaveToMetadata(metaTag);
                            }
                            else
                            {
                                ImGearDICOMDisplaySettings settings =
                                        new ImGearDICOMDisplaySettings();
                                // 2. Set default modality transform
                                settings.Modality = new ImGearModalityTransform();
                                settings.Modality.Rescale =
                                        new ImGearLinearTransform(1, 0);

                                // 3. Set default VOI transform
                                settings.VOI = new ImGearVOITransform();
                                settings.VOI.Window =
                                        ImGearVOIWindow.CreateFromChannelSpec(saveContext.Channels[0], false);

                                // 1. Remove the LUT sequences
                                metaTag.Children.Remove(0x00283000);
                                metaTag.Children.Remove(0x00283010);

                                // 4. Update Inverted, if applicable
                                if (imGearPage.DICOMDisplaySettings != null &&
                                    (!saveContext.UseDisplaySettings) &&
                                    saveContext.Photometric.IsMonochrome1)
                                {
                                    settings.Inverted = imGearPage.DICOMDisplaySettings.Inverted;
                                }
                                else
                                {
                                    settings.Inverted = false;
                                }

                                settings.SaveToMetadata(metaTag);

                            }
                        }

                        // SetTag and ReplaceLeaf append their leaves, so sorting restores tag
                        // order before the data set is written.
                        metaTag.Children.Sort();
                    }

                    this.WriteTree(tagWriter, metaTag, syntax.BigEndian);


                }
            }


            return ;


        }

        private void OnInitialize()
        {
        }

        private void InitializeFormatInfo()
        {
            // Sets the format id and the default, long and short file extensions used for DICOM.
            this.FormatId = ImGearFormats.DICOM;

            // DICOM file extensions
            DefaultExtension = "dcm";
            Extension = "dicom";


            //Short extensions for DICOM
            ShortExtension = "dic";

        }

        /// <summary>
        /// Counts delimiter-separated fields as delimiters plus one, and 0 for an empty string. For
        /// example, "1\2\3" with '\\' gives 3. Empty fields count too: "a,,b" with ',' gives 3.
        /// </summary>
        public static int CountFields(string X, char Y)
        {
            int count = (X.Length == 0) ? 0 : 1;

            for (int i = 0; i < X.Length; i++)
            {
                if (X[i] == Y)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Returns field Z (zero-based) of X split by Y, or "" when X has fewer than Z delimiters.
        /// A Z of 0 or less returns the first field. Characters other than digits, '.', '+', '-',
        /// 'E' and 'e' become spaces, so the length is kept. For example, X "1.5\2x\3", Y '\\', Z
        /// 1: the first '\\' at index 3 sets start to 4, the next '\\' at 6 sets end, and "2x"
        /// becomes "2 ".
        /// </summary>
        public static string GetNumericField(string X, char Y, int Z)
        {
            int start = 0;
            int end = X.Length;


            for (int i = 0; i < X.Length && Z > 0; i++)
            {
                if (X[i] == Y)
                {
                    Z--;
                }

                // start is set right after the delimiter that brings Z to 0, and the loop stops
                // there because Z > 0 no longer holds.
                if (Z == 0)
                {
                    start = i + 1;
                }
            }

            if (Z > 0)
            {
                return "";
            }

            for (int i = start; i < X.Length; i++)
            {
                if (X[i] == Y)
                {
                    end = i;
                    break;
                }
            }

            char[] carray = new char[end - start];
            X.CopyTo(start, carray, 0, end - start);

            for (int i = 0; i < carray.Length; i++)
            {
                if (!char.IsDigit(carray[i]) && carray[i] != '.' &&
                    carray[i] != '+' && carray[i] != '-' &&
                    carray[i] != 'E' && carray[i] != 'e')
                {
                    carray[i] = ' ';
                }

            }

            string str = new string(carray, 0, carray.Length);
            return str;
        }


        internal partial class LabelBuffer
        {
            /// <summary>
            /// bitmap and the labels array length both come from the constructor argument; channel
            /// starts at 16 and pr at 0.
            /// </summary>
            public int bitmap;
            public int channel;
            public int pr;
            public UInt16[] labels;

            /// <summary>
            /// Allocates X zeroed UInt16 labels.
            /// </summary>
            public LabelBuffer(int X)
            {
                bitmap = X;
                pr = 0;
                channel = 16;
                labels = new UInt16[X];
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Expects options to be the DICOM LoadState from CreateLoadState; the cast fails
        /// otherwise. The metadata comes from the state's OnMetadataLoaded callback, and without a
        /// callback ERR_UNSUPPORTED is reported.
        /// </summary>
        public override void LoadMetadata(ImGearRasterPage imGearPage, ImGearFile doc, ImGearCodecState options)
        {
            ImGearDICOM.LoadState state = (ImGearDICOM.LoadState)options;

            ImGearDIB dib = imGearPage.DIB;

            if (state.OnMetadataLoaded != null)
            {
                state.OnMetadataLoaded(imGearPage, state.UserData);
            }
            else
            {
                ImGearException.ThrowError(ImGearErrorCodes.ERR_UNSUPPORTED, "Internal Error: Couldn't obtain loaded metadata. ");
            }

            // Only concrete ImGearDICOMDisplaySettings are prepared. An automatic VOI transform is
            // created when none is set, and the display summary LUT is then rebuilt from the
            // page's DIB.
            ImGearDICOMDisplaySettings mySettings = imGearPage.DICOMDisplaySettings as ImGearDICOMDisplaySettings;

            if (mySettings != null)
            {
                if (mySettings.VOI == null)
                    mySettings.SetAutoVOITransform(imGearPage);

                mySettings.UpdateDisplaySummaryLUT(imGearPage.DIB);
            }



        }


        #endregion

    }
}
