/*
 * Connects a metadata head to the XMP root type. A wraps the tree that MTB.AC finds for the head
 * in an ImGearXMPMetadataRoot. B passes a root's tree to MTB.GC, or null when metadata is null. C
 * reports XMP.
 */
using System;

using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Formats.XMP;
using ImageGear.Formats.XMP.AdobePDF;

namespace A
{
    internal class IUD : CV
    {        
        public IUD()
        {}

        public ImGearFormatMetadata A(ImGearMetadataHead head)
        {
            if (head.Child == null)
            {
                return null;
            }
            ImGearMetadataTree tree = MTB.AC(head);
            if (tree != null)
            {
                {
                    // A cached object of another type is replaced, so repeated calls on one tree
                    // return the same root instance.
                    if( (tree.B == null) || !(tree.B is ImGearXMPMetadataRoot) )
                    {
                        tree.B = new ImGearXMPMetadataRoot(tree);
                    }
                    return (ImGearXMPMetadataRoot)tree.B;
                }
            }
            return null;
        }
        public void B(ImGearMetadataHead head, ImGearFormatMetadata metadata)
        {
            ImGearMetadataTree tree = (metadata != null) ? metadata.I : null;
            MTB.GC(head, tree);            
        }
        public ImGearMetadataFormats C
        {
            get { return ImGearMetadataFormats.XMP; }
        }      
    }
}
