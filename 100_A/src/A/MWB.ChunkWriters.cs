/*
 * Builds the byte payloads of PNG ancillary chunks from ImageGear metadata trees and passes each
 * finished payload, with its chunk name and length, to CEB on the given writer. The chunk writers
 * that take a metadata head (AKB, DKB, the second HKB, LKB, OKB, PKB) return without writing when
 * the head, its child, the format or the expected subtree does not fit, and otherwise append field
 * bytes in a fixed order. Field readers fetch one leaf through Children.L with a tag and check
 * both its native type and the boxed CLR type of its Data. On a mismatch they usually raise an
 * ImGearWarning and fall back to a default, so a malformed tree still yields a chunk of the
 * expected layout. LKB and the second HKB also accept GIF metadata and map GIF tags onto the same
 * byte layout, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ImageGear.Core;
using ImageGear.Formats;

namespace A {
    internal partial class MWB : KY {
        /// <summary>
        /// Produces the text of one parameter value for each parameter subtree that AKB passes in.
        /// A DOUBLE leaf holding a double is formatted with the invariant culture, so 2.5 becomes
        /// "2.5" whatever the thread culture is. A missing leaf or any other type warns and leaves
        /// the default from NQ.A on KBC.B(24528).
        /// </summary>
        static byte[] ZJB(ImGearMetadataTree tree){
            byte[] value;
            value = NQ.A(KBC.B(24528));
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(ImGearPNGTagIDs.PCALParameterValue);
            if (metadataLeaf != null) {
                // The declared native type and the boxed value must both match; a DOUBLE leaf
                // whose Data is a float fails the "is double" test and takes the warning path.
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.DOUBLE && metadataLeaf.Data != null && metadataLeaf.Data is double) {
                    value = NQ.A(((double)metadataLeaf.Data).ToString(CultureInfo.InvariantCulture));
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(24174));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(24344));
            }

            return value;
        }
        static void AKB(MWB.DWB writer, ImGearMetadataHead head){
            if (head == null) {
                return;
            }
            if (head.Child == null || head.Child.Format != ImGearMetadataFormats.PNGChunk) {
                return;
            }

            if (!(head.Child is ImGearMetadataTree)) {
                return;
            }

            ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
            // A head with no PCAL subtree writes nothing and raises no warning, unlike a missing
            // field inside the subtree, which warns.
            ImGearMetadataTree metadataTree = root.Children.M(ImGearPNGTagIDs.PCAL);
            if (metadataTree == null) {
                return;
            }

            // Payload order is the VJB bytes, one zero byte, the original-zero and original-max
            // fields from WJB, the equation type and parameter count bytes from XJB, then YJB and
            // ZJB bytes for each parameter subtree. Reordering these calls changes the layout of
            // the written chunk.
            List<byte> list;
            list = new List<byte>();
            list.AddRange(VJB(metadataTree));
            // This is the only byte AKB adds itself; every later field is appended exactly as its
            // helper returns it.
            list.Add(0);
            list.AddRange(WJB(metadataTree, ImGearPNGTagIDs.PCALOriginalZero, KBC.B(11968)));
            list.AddRange(WJB(metadataTree, ImGearPNGTagIDs.PCALOriginalMax, KBC.B(11995)));
            list.Add(XJB(metadataTree, ImGearPNGTagIDs.PCALEquationType, KBC.B(12020)));
            list.Add(XJB(metadataTree, ImGearPNGTagIDs.PCALParameterCount, KBC.B(12047)));
            // Children are scanned in tree order and only subtrees tagged 1883789736 count as
            // parameters; leaves and other tags are skipped. The number of parameters appended is
            // not compared with the parameter count byte written above.
            foreach (ImGearMetadataNode child in metadataTree.Children) {
                if (child is ImGearMetadataTree && child.Tag == 1883789736) {
                    ImGearMetadataTree parameterTree = (ImGearMetadataTree)child;
                    list.AddRange(YJB(parameterTree));
                    list.AddRange(ZJB(parameterTree));
                }
            }

            byte[] chunkName;
            chunkName = NQ.A(KBC.B(10201));
            int written = CEB(writer, chunkName, list.ToArray(), list.Count);
        }
        /// <summary>
        /// Reads the SCAL unit byte and keeps it within 1 to 2. A stored 2 is returned as is, while
        /// 0 or 3 warns and yields 1. A missing leaf, a non-BYTE type or a non-byte value also
        /// warns and yields 1, since unit starts at 1 and those paths never change it.
        /// </summary>
        static byte BKB(ImGearMetadataTree tree){
            byte unit;
            unit = 1;
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(ImGearPNGTagIDs.SCALUnit);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE && metadataLeaf.Data != null) {
                    if (metadataLeaf.Data is byte)
                    {
                        unit = (byte)metadataLeaf.Data;
                        // Accepts exactly 1 and 2: 255 fails unit <= 2 and 0 fails unit != 0, so
                        // both reach the warning and reset below.
                        if (unit != 0 && unit <= 2) {
                            return unit;
                        }

                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(24535));
                        // The reset is needed because unit already holds the rejected value read
                        // above.
                        unit = 1;
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(24644));
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(24644));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(24802));
            }

            return unit;
        }
        /// <summary>
        /// Formats one SCAL dimension as text. tagId chooses the leaf and fieldName is prefixed to
        /// every warning so the message names the field at fault. A DOUBLE leaf holding a double is
        /// written with the invariant culture, for example 1.5 as "1.5" and never "1,5". Every
        /// failure warns and leaves the default from NQ.A on KBC.B(24976).
        /// </summary>
        static byte[] CKB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId, string fieldName){
            byte[] result;
            result = NQ.A(KBC.B(24976));
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.DOUBLE && metadataLeaf.Data != null) {
                    if (metadataLeaf.Data is double)
                    {
                        result = NQ.A(((double)metadataLeaf.Data).ToString(CultureInfo.InvariantCulture));
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(24989));
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(24989));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(25153));
            }

            return result;
        }
        /// <summary>
        /// Writes the SCAL chunk for a PNG chunk head: the unit byte from BKB, the width text, one
        /// zero byte, then the height text, with nothing after the height. With unit 1, width 1.5
        /// and height 2 the payload is byte 1, CKB's bytes for "1.5", byte 0, then CKB's bytes for
        /// "2".
        /// </summary>
        static void DKB(MWB.DWB writer, ImGearMetadataHead head){
            if (head == null) {
                return;
            }
            if (head.Child == null || head.Child.Format != ImGearMetadataFormats.PNGChunk) {
                return;
            }

            if (!(head.Child is ImGearMetadataTree)) {
                return;
            }

            ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
            ImGearMetadataTree metadataTree = root.Children.M(ImGearPNGTagIDs.SCAL);
            if (metadataTree == null) {
                return;
            }

            List<byte> list;
            list = new List<byte>();
            list.Add(BKB(metadataTree));
            list.AddRange(CKB(metadataTree, ImGearPNGTagIDs.SCALPixelWidth, KBC.B(25333)));
            // Width and height are text of varying length, so this zero byte is what marks where
            // the width ends and the height begins.
            list.Add(0);
            list.AddRange(CKB(metadataTree, ImGearPNGTagIDs.SCALPixelHeight, KBC.B(25344)));
            byte[] chunkName;
            chunkName = NQ.A(KBC.B(10201));
            CEB(writer, chunkName, list.ToArray(), list.Count);
        }
        /// <summary>
        /// Produces the application identifier field. isGif picks the GIF tag or the PNG GIFX tag
        /// for the same value. An ASCII string leaf is forced to exactly 8 characters: "ABC" is
        /// padded with spaces to "ABC     ", and "ABCDEFGHIJ" is cut to "ABCDEFGH" with a warning,
        /// while a string of exactly 8 passes unchanged. Type failures and a missing leaf warn and
        /// keep the default from NQ.A on KBC.B(25357).
        /// </summary>
        static byte[] EKB(ImGearMetadataTree tree, bool isGif){
            byte[] array;
            array = NQ.A(KBC.B(25357));
            ImGearMetadataNodeList children = tree.Children;
            // The GIF and PNG tag enums are different types, so both branches are cast to Enum to
            // form one conditional expression.
            ImGearMetadataLeaf metadataLeaf = children.L(isGif ? ((Enum)ImGearGIFTagIDs.gifAppId) : ((Enum)ImGearPNGTagIDs.GIFXIdentifier));
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.ASCII && metadataLeaf.Data != null) {
                    if (metadataLeaf.Data is string)
                    {
                        string text = (string)metadataLeaf.Data;
                        // Padding raises no warning; truncation does, and it drops every character
                        // past the eighth.
                        if (text.Length < 8) {
                            text = text.PadRight(8);
                        }
                        else if (text.Length > 8) {
                            text = text.Substring(0, 8);
                            ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(25374));
                        }

                        array = NQ.A(text);
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(25580));
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(25580));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(25782));
            }

            return array;
        }
        /// <summary>
        /// Produces the 3-byte authentication code field. result starts as three zero bytes, so a
        /// missing or mistyped leaf yields 00 00 00. A shorter array fills the leading bytes, so
        /// {7} gives {7, 0, 0}, and a longer one keeps its first three, so {1, 2, 3, 4} gives {1,
        /// 2, 3}; both cases warn.
        /// </summary>
        static byte[] FKB(ImGearMetadataTree tree, bool isGif){
            byte[] result = (new byte[3]);
            ImGearMetadataLeaf metadataLeaf = tree.Children.L((!isGif) ? ((Enum)ImGearPNGTagIDs.GIFXAuthenticationCode) : ((Enum)ImGearGIFTagIDs.gifAppAuth));
            if (metadataLeaf != null) {
                // Here a BYTE leaf must hold a byte[]; a single boxed byte fails the next test,
                // unlike BKB, NKB and SKB, which expect a lone byte.
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE) {
                    if (metadataLeaf.Data != null && metadataLeaf.Data is byte[])
                    {
                        byte[] array = (byte[])metadataLeaf.Data;
                        if (array.Length < 3) {
                            ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(25982));
                            Array.Copy(array, result, array.Length);
                        }
                        else if (array.Length > 3) {
                            ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26186));
                            Array.Copy(array, result, result.Length);
                        }
                        else {
                            // For exactly three bytes the leaf's own array is returned, not a
                            // copy; HKB only appends it to a list.
                            result = array;
                        }
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26388));
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26388));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26598));
            }

            return result;
        }
        /// <summary>
        /// Produces the variable-length application data. A leaf of type UNDEFINED holding byte[]
        /// is returned as is. Only when no such leaf exists does it fall back to the data-blocks
        /// subtree and return HSB.GB's result for it. A leaf that is present but mistyped warns and
        /// returns an empty array without trying the subtree, and with neither leaf nor subtree the
        /// result is empty after a warning.
        /// </summary>
        static byte[] GKB(ImGearMetadataTree tree, bool isGif){
            byte[] result;
            result = new byte[0];
            ImGearMetadataLeaf metadataLeaf = tree.Children.L((!isGif) ? ((Enum)ImGearPNGTagIDs.GIFXData) : ((Enum)ImGearGIFTagIDs.gifAppData));
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.UNDEFINED && metadataLeaf.Data != null) {
                    if (metadataLeaf.Data is byte[])
                    {
                        result = (byte[])metadataLeaf.Data;
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26806));
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26806));
                }
            }
            else {
                ImGearMetadataTree metadataTree = tree.Children.M(isGif ? ((Enum)ImGearGIFTagIDs.ApplicationDataBlocks) : ((Enum)ImGearPNGTagIDs.GIFXDataBlocks));
                if (metadataTree != null) {
                    result = HSB.GB(metadataTree);
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(26982));
                }
            }

            return result;
        }
        /// <summary>
        /// Writes one application-extension chunk for a single extension subtree: the 8-character
        /// identifier from EKB, the 3-byte authentication code from FKB, then the data bytes from
        /// GKB. isGif is passed through so the readers use GIF tags rather than PNG GIFX tags.
        /// </summary>
        static void HKB(MWB.DWB writer, ImGearMetadataTree tree, bool isGif){
            List<byte> list;
            list = new List<byte>();
            list.AddRange(EKB(tree, isGif));
            list.AddRange(FKB(tree, isGif));
            list.AddRange(GKB(tree, isGif));
            byte[] chunkName;
            chunkName = NQ.A(KBC.B(10210));
            int written = CEB(writer, chunkName, list.ToArray(), list.Count);
        }
        /// <summary>
        /// Writes one chunk per application extension found under a GIF or PNG chunk head; other
        /// formats return without writing. For GIF, child subtrees tagged 255 are written, and so
        /// are subtrees tagged 255 one level inside a child tagged 4095; deeper nesting is not
        /// searched. When onlyUnmatched is true, a GIF extension is skipped if HSB.VB returns
        /// non-null for it. For PNG every child subtree tagged 1732855416 is written.
        /// </summary>
        static void HKB(MWB.DWB writer, ImGearMetadataHead head, bool onlyUnmatched){
            if (head == null) {
                return;
            }

            if (head.Child == null) {
                return;
            }

            if (!(head.Child is ImGearMetadataTree)) {
                return;
            }

            bool isGif;
            // Unlike AKB, DKB, OKB and PKB, this accepts GIF metadata too; the format decides
            // which tag set the field readers use.
            isGif = head.Child.Format == ImGearMetadataFormats.GIF;
            bool isPng;
            isPng = head.Child.Format == ImGearMetadataFormats.PNGChunk;
            if (!isGif && !isPng) {
                return;
            }

            ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
            foreach (ImGearMetadataNode child in root.Children) {
                if (child is ImGearMetadataTree) {
                    if (isGif) {
                        ImGearMetadataTree metadataTree = (ImGearMetadataTree)child;
                        if (child.Tag == 255) {
                            // With onlyUnmatched false the || short-circuits, so HSB.VB is not
                            // called and every subtree tagged 255 is written.
                            if (!onlyUnmatched || HSB.VB(metadataTree) == null) {
                                HKB(writer, metadataTree, isGif);
                            }
                        }
                        else if (child.Tag == 4095) {
                            // foreach reads metadataTree.Children once at its start, so
                            // reassigning metadataTree to each grandchild below does not change
                            // which collection is iterated.
                            foreach (ImGearMetadataNode grandChild in metadataTree.Children) {
                                if (grandChild is ImGearMetadataTree && grandChild.Tag == 255) {
                                    metadataTree = (ImGearMetadataTree)grandChild;
                                    if (!onlyUnmatched || HSB.VB(metadataTree) == null) {
                                        HKB(writer, metadataTree, isGif);
                                    }
                                }
                            }
                        }
                    }
                    else if (child.Tag == 1732855416) {
                        // onlyUnmatched is not consulted on this PNG path.
                        HKB(writer, (ImGearMetadataTree)child, isGif);
                    }
                }
            }
        }
        /// <summary>
        /// Reads the disposal method byte. With isGif it expects the GIF leaf, which LKB reads from
        /// the packed-fields subtree; otherwise it reads the PNG GIFG leaf. The value is copied
        /// with no range check, and any failure warns and gives 0.
        /// </summary>
        static byte IKB(ImGearMetadataTree tree, bool isGif){
            byte result;
            result = 0;
            ImGearMetadataLeaf metadataLeaf = tree.Children.L((!isGif) ? ((Enum)ImGearPNGTagIDs.GIFGDisposalMethod) : ((Enum)ImGearGIFTagIDs.GraphicControlDisposalMethod));
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE && metadataLeaf.Data != null && metadataLeaf.Data is byte) {
                    result = (byte)metadataLeaf.Data;
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(27148));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(27330));
            }

            return result;
        }
        /// <summary>
        /// Reads the user input flag from a BOOL leaf and encodes true as 1 and false as 0. A
        /// missing leaf, another native type or a non-bool value warns and gives 0, the same byte
        /// as false.
        /// </summary>
        static byte JKB(ImGearMetadataTree tree, bool isGif){
            byte result;
            result = 0;
            ImGearMetadataLeaf metadataLeaf = tree.Children.L((!isGif) ? ((Enum)ImGearPNGTagIDs.GIFGUserInputFlag) : ((Enum)ImGearGIFTagIDs.gifGcUserInput));
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BOOL && metadataLeaf.Data != null && metadataLeaf.Data is bool) {
                    result = (((bool)metadataLeaf.Data) ? ((byte)1) : ((byte)0));
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(27510));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(27692));
            }

            return result;
        }
        /// <summary>
        /// Returns the delay time as 2 bytes written with XY.A. Both bytes stay zero
        /// when the leaf is missing or mistyped.
        /// </summary>
        static byte[] KKB(ImGearMetadataTree tree, bool isGif){
            // Starts as two zero bytes, so any failed read leaves a delay of 0.
            byte[] result = (new byte[2]);
            ImGearMetadataLeaf metadataLeaf = tree.Children.L((!isGif) ? ((Enum)ImGearPNGTagIDs.GIFGDelayTime) : ((Enum)ImGearGIFTagIDs.gitDelayTime));
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.SHORT && metadataLeaf.Data != null && metadataLeaf.Data is ushort) {
                    // The cast to short keeps the same 16 bits, so a delay of 65535 reaches ZY.O
                    // as -1 with an unchanged bit pattern.
                    ZY.O((short)(ushort)metadataLeaf.Data, result, 0, XY.A);
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(27872));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(28044));
            }

            return result;
        }
        /// <summary>
        /// Writes the graphic control chunk from a GIF or PNG chunk head, and nothing if the head,
        /// its child, the format or the control-extension subtree is missing. The payload is the
        /// disposal method byte, the user input byte, then the 2-byte delay, 4 bytes in all. For
        /// GIF the first two come from the packed-fields subtree and the delay from the extension
        /// subtree itself; for PNG all three come from the one GIFG subtree.
        /// </summary>
        static void LKB(MWB.DWB writer, ImGearMetadataHead head){
            if (head == null) {
                return;
            }

            if (head.Child == null) {
                return;
            }

            if (!(head.Child is ImGearMetadataTree)) {
                return;
            }

            bool isGif;
            isGif = head.Child.Format == ImGearMetadataFormats.GIF;
            bool isPng;
            isPng = head.Child.Format == ImGearMetadataFormats.PNGChunk;
            if (!isGif && !isPng) {
                return;
            }

            ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
            ImGearMetadataTree metadataTree = root.Children.M((!isGif) ? ((Enum)ImGearPNGTagIDs.GIFG) : ((Enum)ImGearGIFTagIDs.gitGraphicControlExtension));
            if (metadataTree == null) {
                return;
            }

            byte[] chunkName;
            chunkName = NQ.A(KBC.B(10219));
            if (isGif) {
                ImGearMetadataTree packedFields = metadataTree.Children.M(ImGearGIFTagIDs.GraphicControlPackedFields);
                // Without packed fields the GIF path warns and writes no chunk at all, rather than
                // writing zeros as the field readers would for a missing leaf.
                if (packedFields == null) {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(28214));
                }
                else {
                    List<byte> list;
                    list = new List<byte>();
                    list.Add(IKB(packedFields, isGif));
                    list.Add(JKB(packedFields, isGif));
                    // The delay is read from metadataTree, not packedFields, because it sits
                    // beside the packed fields in the GIF tree.
                    list.AddRange(KKB(metadataTree, isGif));
                    int written = CEB(writer, chunkName, list.ToArray(), list.Count);
                }
            }
            else {
                List<byte> list2;
                list2 = new List<byte>();
                list2.Add(IKB(metadataTree, isGif));
                list2.Add(JKB(metadataTree, isGif));
                list2.AddRange(KKB(metadataTree, isGif));
                CEB(writer, chunkName, list2.ToArray(), list2.Count);
            }
        }
        /// <summary>
        /// Returns a 4-byte field for a signed INT32 leaf, written with XY.B. Unlike the
        /// GIF delay and the QKB and RKB fields, this one is not little-endian. A missing or
        /// mistyped leaf leaves all 4 bytes zero.
        /// </summary>
        static byte[] MKB(ImGearMetadataTree tree, ImGearPNGTagIDs tagId, string fieldName){
            byte[] result = (new byte[4]);
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.SLONG && metadataLeaf.Data != null && metadataLeaf.Data is int) {
                    ZY.O((int)metadataLeaf.Data, result, 0, XY.B);
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(28414));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(28582));
            }

            return result;
        }
        /// <summary>
        /// Reads the OFFS unit byte, copied with no range check; every failure warns and yields 0.
        /// </summary>
        static byte NKB(ImGearMetadataTree tree){
            byte result;
            result = 0;
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(ImGearPNGTagIDs.OFFSUnit);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE && metadataLeaf.Data != null) {
                    if (metadataLeaf.Data is byte)
                    {
                        result = (byte)metadataLeaf.Data;
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(28724));
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(28724));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, KBC.B(28920));
            }

            return result;
        }
        /// <summary>
        /// Writes the OFFS chunk for a PNG chunk head: X position in 4 bytes, Y position in 4
        /// bytes, then the unit byte, 9 bytes in all. Missing fields do not stop the write; they
        /// come out as zeros with a warning, so the chunk keeps its 9-byte length.
        /// </summary>
        static void OKB(MWB.DWB writer, ImGearMetadataHead head){
            if (head == null) {
                return;
            }
            if (head.Child == null || head.Child.Format != ImGearMetadataFormats.PNGChunk) {
                return;
            }

            if (!(head.Child is ImGearMetadataTree)) {
                return;
            }

            ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
            ImGearMetadataTree metadataTree = root.Children.M(ImGearPNGTagIDs.OFFS);
            if (metadataTree == null) {
                return;
            }

            List<byte> list;
            list = new List<byte>();
            // X must be appended before Y; the names passed in only label warnings and do not
            // affect the bytes.
            list.AddRange(MKB(metadataTree, ImGearPNGTagIDs.OFFSPositionX, KBC.B(29090)));
            list.AddRange(MKB(metadataTree, ImGearPNGTagIDs.OFFSPositionY, KBC.B(29111)));
            list.Add(NKB(metadataTree));
            byte[] chunkName;
            chunkName = NQ.A(KBC.B(10228));
            int written = CEB(writer, chunkName, list.ToArray(), list.Count);
        }
        /// <summary>
        /// Writes the FRAC leaf's bytes as a chunk payload with no parsing or length check. Unlike
        /// the other writers, a missing or mistyped leaf is skipped with no warning and no chunk is
        /// written. An empty byte[] still passes the checks and reaches CEB with length 0.
        /// </summary>
        static void PKB(MWB.DWB writer, ImGearMetadataHead head){
            if (head == null) {
                return;
            }

            if (head.Child == null || head.Child.Format != ImGearMetadataFormats.PNGChunk) {
                return;
            }

            if (!(head.Child is ImGearMetadataTree)) {
                return;
            }

            ImGearMetadataTree root = (ImGearMetadataTree)head.Child;
            ImGearMetadataLeaf metadataLeaf = root.Children.L(ImGearPNGTagIDs.FRAC);
            // The conditions are evaluated left to right and stop at the first that holds, so the
            // casts that follow an is test run only once that test has passed.
            if (metadataLeaf == null || !(metadataLeaf.NativeType is ImGearNativeDataTypes) || (ImGearNativeDataTypes)metadataLeaf.NativeType != ImGearNativeDataTypes.UNDEFINED || metadataLeaf.Data == null || !(metadataLeaf.Data is byte[])) {
                return;
            }

            byte[] chunkName;
            chunkName = NQ.A(KBC.B(10237));
            int written = CEB(writer, chunkName, (byte[])metadataLeaf.Data, ((byte[])metadataLeaf.Data).Length);
        }
        /// <summary>
        /// isShort selects whether a UINT16 or an INT32 leaf is expected. Either way the result is
        /// 4 bytes written with XY.A. A ushort widens to int with no sign change, so
        /// 65535 stays 65535. A leaf of the wrong type writes zero and warns. An absent leaf leaves
        /// all 4 bytes zero.
        /// </summary>
        static byte[] QKB(ImGearMetadataTree tree, Enum tagId, string fieldName, bool isShort){
            // Starts zeroed, so an absent leaf returns four zero bytes without calling ZY.O.
            byte[] result = (new byte[4]);
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                // value stays 0 on a type mismatch and ZY.O still runs below, so that path returns
                // zeros as the absent path does, but through the write.
                int value = 0;
                if (isShort) {
                    if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.SHORT && metadataLeaf.Data != null && metadataLeaf.Data is ushort) {
                        // The unsigned 16-bit value widens to int without sign extension.
                        value = (ushort)metadataLeaf.Data;
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                    }
                }
                else if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.SLONG && metadataLeaf.Data != null && metadataLeaf.Data is int) {
                    value = (int)metadataLeaf.Data;
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                }

                // Runs for both the matching and the mismatched leaf, so the result is always
                // written here once a leaf exists.
                ZY.O(value, result, 0, XY.A);
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29274));
            }

            return result;
        }
        /// <summary>
        /// The unsigned counterpart of QKB. It expects UINT16 or UINT32 and always returns 4 bytes
        /// written with XY.A.
        /// </summary>
        static byte[] RKB(ImGearMetadataTree tree, Enum tagId, string fieldName, bool isShort){
            byte[] result = (new byte[4]);
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                // value is uint, so a ushort such as 65535 widens to 65535 and a LONG value above
                // int.MaxValue, such as 3000000000, is held without wrapping.
                uint value = 0u;
                if (isShort) {
                    if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.SHORT && metadataLeaf.Data != null && metadataLeaf.Data is ushort) {
                        value = (ushort)metadataLeaf.Data;
                    }
                    else {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                    }
                }
                else if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.LONG && metadataLeaf.Data != null && metadataLeaf.Data is uint) {
                    value = (uint)metadataLeaf.Data;
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                }

                // As in QKB, this write runs whether or not the leaf matched, writing 0 after a
                // mismatch.
                ZY.O(value, result, 0, XY.A);
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29274));
            }

            return result;
        }
        /// <summary>
        /// Reads a single BYTE leaf by any tag and returns its value unchanged, or 0 after a
        /// warning prefixed with fieldName. Its warning suffixes KBC.B(29132) for a mismatch and
        /// KBC.B(29274) for a missing leaf are shared with QKB, RKB, TKB and UKB.
        /// </summary>
        static byte SKB(ImGearMetadataTree tree, Enum tagId, string fieldName){
            byte result;
            result = 0;
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE && metadataLeaf.Data != null && metadataLeaf.Data is byte) {
                    result = (byte)metadataLeaf.Data;
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29274));
            }

            return result;
        }
        /// <summary>
        /// Tag-generic form of FKB: returns exactly 3 bytes from a BYTE leaf holding byte[]. A
        /// short array is zero-padded, so {5, 6} gives {5, 6, 0}, and a long one is cut to its
        /// first three, each with a warning that starts with fieldName. An exact-length array is
        /// returned as the leaf's own array, and a missing or mistyped leaf gives three zeros.
        /// </summary>
        static byte[] TKB(ImGearMetadataTree tree, Enum tagId, string fieldName){
            byte[] result = (new byte[3]);
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.BYTE && metadataLeaf.Data != null && metadataLeaf.Data is byte[])
                {
                    byte[] array = (byte[])metadataLeaf.Data;
                    if (array.Length < 3) {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29414));
                        Array.Copy(array, result, array.Length);
                    }
                    else if (array.Length > 3) {
                        ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29531));
                        Array.Copy(array, result, result.Length);
                    }
                    else {
                        result = array;
                    }
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29274));
            }

            return result;
        }
        /// <summary>
        /// Returns NQ.A's bytes for an ASCII string leaf, with no length limit, padding or
        /// terminator added, unlike EKB, which forces 8 characters. A missing leaf or any type
        /// mismatch warns and returns an empty array, so the caller's payload gets no bytes for
        /// this field.
        /// </summary>
        static byte[] UKB(ImGearMetadataTree tree, Enum tagId, string fieldName){
            byte[] result;
            result = new byte[0];
            ImGearMetadataLeaf metadataLeaf = tree.Children.L(tagId);
            if (metadataLeaf != null) {
                if (metadataLeaf.NativeType is ImGearNativeDataTypes && (ImGearNativeDataTypes)metadataLeaf.NativeType == ImGearNativeDataTypes.ASCII && metadataLeaf.Data != null && metadataLeaf.Data is string) {
                    result = NQ.A((string)metadataLeaf.Data);
                }
                else {
                    ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29132));
                }
            }
            else {
                ImGearWarning.D(ImGearErrorCodes.INVALID_METADATA_PARAMETERS_VALUES, fieldName + KBC.B(29274));
            }

            return result;
        }
    }
}
