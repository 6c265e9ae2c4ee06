namespace A{

    internal partial class XVB{
        
        /// <summary>
        /// Finds the TIFF tree whichever container holds it: a TIFF root itself, the TIFF tree in a
        /// JPEG segment found by PZB.T, or the TIFF_IFD child of a format-1300 root. For any other
        /// format, or when nothing is found, it returns null.
        /// </summary>
        internal static ImageGear.Core.ImGearMetadataTree CB(ImageGear.Core.ImGearMetadataHead head){
            ImageGear.Core.ImGearMetadataTree tiffTree = null;
            if ((head.Child.Format == ImageGear.Formats.ImGearMetadataFormats.TIFF)){
                tiffTree = (head.Child as ImageGear.Core.ImGearMetadataTree);
            }
            else 
                if ((head.Child.Format == ImageGear.Formats.ImGearMetadataFormats.JPEG)){
                    ImageGear.Core.ImGearMetadataTree segment = PZB.T((head.Child as ImageGear.Core.ImGearMetadataTree));
                    if ((segment != null)){
                        tiffTree = segment.Children.M(ImageGear.Formats.ImGearTIFTagIDs.TIFF_IFD);
                    }
                }
                else {
                    System.Enum[] path;
                    if (((int)head.Child.Format == 1300)){
                        System.Enum[] tiffPath = new System.Enum[1]{ImageGear.Formats.ImGearTIFTagIDs.TIFF_IFD};
                        path = tiffPath;
                    }
                    else {
                        path = null;
                    }
                    if ((path != null)){
                        tiffTree = (head.JC(path) as ImageGear.Core.ImGearMetadataTree);
                    }
                }
            return tiffTree;
        }
    }
}
