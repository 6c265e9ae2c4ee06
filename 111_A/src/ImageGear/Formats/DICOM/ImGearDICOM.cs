using System;
using System.Collections.Generic;
using ImageGear.Core;
using ImageGear.Formats;
using ImageGear.Processing;
using ImageGear.Display;
using ImageGear.ART;
using A;

namespace ImageGear.Formats.DICOM
{
    /// <summary>
    /// Public interface for using the ImageGear DICOM formats.
    /// </summary>
	public sealed class ImGearDICOM
	{
		private ImGearDICOM()
		{
		}		
			

        static ImGearDICOM()
        {
            ImGearDICOMSupportInitializer.Initialize();
#if DICOM_PRESSTATE
            ImGearRasterPage.PostLoad = new ImGearRasterPage.PostLoadEventHandler(ImGearDICOMDisplaySettings.SetDICOMDisplaySettingsINT);
#endif
        }

        /// <summary> 
        /// Factory method for creating an instance of the DICOM format. 
        /// </summary> 
        /// <returns>An object that supports the IImGearFormat interface.</returns> 
        public static IImGearFormat CreateDICOMFormat()
		{
			ImGearLicense.ValidateModule(ImGearModules.Formats, ImGearModules1.DICOM);
			return new global::A.DicomFormat();
		}

        #region Constants

        /// <summary>
        /// The resolution used when the image resolution is unknown.
        /// </summary>
        private static float DefaultDpi
        {
            get
            {
                return (float)ImGearConstants.ImGearInchesBetweenMeters;
            }
        }

        /// <summary>
        /// The resolution used for font size conversions.
        /// </summary>
        private static float DisplayDpi
        {
            get
            {
                return (float)ImGearConstants.ImGearDotsPerInch;
            }
        }

        /// <summary>
        /// The DICOM item tag (FFFE,E000).
        /// </summary>
        private const Int32 ItemTag = unchecked((Int32)0xFFFEE000);

        /// <summary>
        /// The font used for text objects.
        /// </summary>
        private const String TextFontName = "Arial";

        #endregion

        #region Misc

        /// <summary> 
        /// Flips and aligns the current image based on metadata specified by the PresentationStateParams structure.
        /// </summary> 
        /// <remarks> 
        /// This Flip and Align metadata indicates how to flip an image about it vertical or horizontal axis, or align an image to 
        /// various degree angles, heading clock-wise or counter-clock-wise. This method will parse through a PresentationStateParams 
        /// structure and pull the specified metadata data in order to flip and/or align an image in the desired direction. 
        /// </remarks> 
        /// <param name="pageDisplay">The page display to which align and flip commands will be applied.</param>
        /// <param name="parentMetadataNode">The parent node of the DICOM file containing flip and align metadata.</param>
        /// <param name="alignChildMetadataNode">The image horizontal flip child node.</param>
        internal static void ApplyFlipAndAlign(ImGearPageDisplay pageDisplay, ImGearMetadataNode parentMetadataNode, ImGearMetadataNode alignChildMetadataNode)
        {
            if (parentMetadataNode == null) 
                return;

            if (alignChildMetadataNode == null) 
                return;

            Type type1 = ((ImGearMetadataLeaf)parentMetadataNode).Data.GetType();
            Type type2 = ((ImGearMetadataLeaf)alignChildMetadataNode).Data.GetType();
            String strFlipValue = ((ImGearMetadataLeaf)parentMetadataNode).Data as String;
            UInt16 u16AlignValue = (UInt16)((ImGearMetadataLeaf)alignChildMetadataNode).Data;

            Boolean bHorizontalFlip = false;

            strFlipValue = strFlipValue.Trim();
            if (strFlipValue.Equals("Y"))             
                bHorizontalFlip = true;
            
            ImGearOrientationModes imGearOrientationModes = ImGearOrientationModes.TopLeft;      // Set the default.

            switch (u16AlignValue)
            {
                case 90:                
                    if (bHorizontalFlip)
                        imGearOrientationModes = ImGearOrientationModes.LeftTop;
                    else
                        imGearOrientationModes = ImGearOrientationModes.RightTop;
                    break;
                case 180:
                    if (bHorizontalFlip)
                        imGearOrientationModes = ImGearOrientationModes.BottomLeft;
                    else
                        imGearOrientationModes = ImGearOrientationModes.BottomRight;
                    break;
                case 270:
                    if (bHorizontalFlip)
                        imGearOrientationModes = ImGearOrientationModes.RightBottom;
                    else
                        imGearOrientationModes = ImGearOrientationModes.LeftBottom;
                    break;
                case 0:
                    if (bHorizontalFlip)
                        imGearOrientationModes = ImGearOrientationModes.TopRight;
                    else
                        imGearOrientationModes = ImGearOrientationModes.TopLeft;
                    break;
                default:
                    break;
            }

            pageDisplay.Orientation.Value = imGearOrientationModes;
        }

        /// <summary> 
        /// Finds the metadata node specified in the enumType array, and when found, update/sets the node's value to the parameter value. 
        /// </summary> 
        /// <remarks> 
        /// Not all meta data nodes specified in a presentation state file are known at decode time. 
        /// This method looks up a specified meta data node, and once found sets its value equal to the 
        /// desired value. 
        /// </remarks> 
        /// <param name="listMetadataTreeList">The metadata list that contains  the metadata tree node.</param>
        /// <param name="enumType">The metadata tree nodes and their lineage.</param>
        /// <param name="value">The new value assigned to the node.</param>
        internal static ImGearMetadataNode FindMetadataNode(ImGearMetadataNodeList listMetadataTreeList, Enum[] enumType, Object value)
        {
            ImGearMetadataNodeList listSubList = listMetadataTreeList;
            ImGearMetadataNode returnNode = null;

            foreach (Enum enumTag in enumType)
            {
                Boolean bEnd = true;
                Int32 iTestTag = Convert.ToInt32(enumTag);
                
                foreach (ImGearMetadataNode currentNode in listSubList)
                {
                    // If node found in tree...
                    if (currentNode.Tag == iTestTag)
                    {
                        if (enumTag != enumType[enumType.Length - 1])
                            listSubList = ((ImGearMetadataTree)currentNode).Children;
                        
                        // statement to save the root node of the found tree/child (that the new value will be added to)...
                        returnNode = currentNode;
                        bEnd = false;
                    }
                }

                // ... if not create new node.
                if (bEnd == true)
                {
                    IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Convert.ToInt32(enumTag));
                    ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;

                    if (enumTag == enumType[enumType.Length - 1])
                        listSubList.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Convert.ToInt32(enumTag), (value), (ImGearNativeDataTypes)vrtag, true));
                    else
                        listSubList.Add(new ImGearMetadataTree(ImGearMetadataFormats.DICOM, Convert.ToInt32(enumTag)));

                    // Save the node into returnNode...
                    foreach (ImGearMetadataNode searchNode in listSubList)
                    {
                        // If node found in tree...
                        if (searchNode.Tag == iTestTag)
                        {
                            if (enumTag != enumType[enumType.Length - 1])
                                listSubList = ((ImGearMetadataTree)searchNode).Children;

                            // statement to save the root node of the found tree/child (that the new value will be added to)...
                            returnNode = searchNode;
                            bEnd = false;
                        }
                    }

                }
            }

            return returnNode;
        }

        #endregion

        #region Flip and Align

        /// <summary> 
        /// Add flip and align metadata meta data nodes to the specified metadata tree. 
        /// </summary> 
        /// <remarks> 
        /// Not all meta data nodes specified in a presentation state file are known at encode time. 
        /// This method addes flip and align metadata meta data nodes to the specified metadata tree once 
        /// the image has been flipped or aligned. 
        /// </remarks> 
        /// <param name="pageDisplay">The page display to upadte.</param>
        /// <param name="metadataDataNodes">The metadata list that contains the metadata tree node.</param>
        internal static void UpdateFlipAndAlign(ImGearPageDisplay pageDisplay, ImGearMetadataNodeList metadataDataNodes)
        {
            String flipString = String.Empty;
            UInt16 alignValue = 0;

            ImGearOrientationModes imGearOrientationModes = pageDisplay.Orientation.Value;

            switch(imGearOrientationModes)
            {
                case ImGearOrientationModes.TopRight:
                    flipString = "Y";
                    alignValue = 0;
                    break;
                case ImGearOrientationModes.TopLeft:
                    flipString = "N";
                    alignValue = 0;
                    break;
                case ImGearOrientationModes.LeftTop:
                    flipString = "Y";
                    alignValue = 90;
                    break;
                case ImGearOrientationModes.RightTop:
                    flipString = "N";
                    alignValue = 90;
                    break;
                case ImGearOrientationModes.BottomLeft:
                    flipString = "Y";
                    alignValue = 180;
                    break;
                case ImGearOrientationModes.BottomRight:
                    flipString = "N";
                    alignValue = 180;
                    break;
                case ImGearOrientationModes.RightBottom:
                    flipString = "Y";
                    alignValue = 270;
                    break;
                case ImGearOrientationModes.LeftBottom:
                    flipString = "N";
                    alignValue = 270;
                    break;
                default:
                    break;
            }

            ((ImGearMetadataLeaf)FindMetadataNode(metadataDataNodes, new Enum[] { ImGearDICOMTagsIDs.ImageHorizontalFlip }, "")).Data = flipString;
            ((ImGearMetadataLeaf)FindMetadataNode(metadataDataNodes, new Enum[] { ImGearDICOMTagsIDs.ImageRotation }, 0)).Data = alignValue;
            
        }


        /// <summary> 
        /// Parses through a ImGearMetadataTree structure pulling out the displayed area selection. 
        /// </summary> 
        /// <param name="metadataDataNodeCurrent">The current metadata tree instance containing the metadata to prepare.</param>
        /// <param name="pictureDisplay">The page display to upadte.</param>
        private static void UpdateDisplayedAreaSelection(ImGearMetadataTree metadataDataNodeCurrent, ImGearPageDisplay pictureDisplay)
        {
            ImGearMetadataLeaf metadataDataLeaf;

            // Get the displayed area values
            Int32[] iaTopLeftPoint;
            Int32[] iaBottomRightPoint;

            metadataDataLeaf = metadataDataNodeCurrent.Children.LookUp(new Enum[] { ImGearDICOMTagsIDs.DisplayedAreaSelectionSequence, ImGearDICOMTagsIDs.Item, ImGearDICOMTagsIDs.DisplayedAreaTopLeftHandCorner }) as ImGearMetadataLeaf;
            if (metadataDataLeaf != null)
            {
                iaTopLeftPoint = metadataDataLeaf.Data as Int32[];
                if (iaTopLeftPoint != null)
                {
                    pictureDisplay.Layout.ImageRect.Left = iaTopLeftPoint[0];
                    pictureDisplay.Layout.ImageRect.Top = iaTopLeftPoint[1];
                }
            }
            metadataDataLeaf = metadataDataNodeCurrent.Children.LookUp(new Enum[] { ImGearDICOMTagsIDs.DisplayedAreaSelectionSequence, ImGearDICOMTagsIDs.Item, ImGearDICOMTagsIDs.DisplayedAreaBottomRightHandCorner }) as ImGearMetadataLeaf;
            if (metadataDataLeaf != null)
            {
                iaBottomRightPoint = metadataDataLeaf.Data as Int32[];
                if (iaBottomRightPoint != null)
                {
                    pictureDisplay.Layout.ImageRect.Right = iaBottomRightPoint[0];
                    pictureDisplay.Layout.ImageRect.Bottom = iaBottomRightPoint[1];
                }
            }
        }

        /// <summary> 
        /// Parses through a ImGearMetadataTree structure pulling out flip and align metadata to apply. 
        /// </summary> 
        /// <param name="metadataDataNodeCurrent">The current metadata tree instance containing the metadata to prepare.</param>
        /// <param name="pageDisplay">The current page display.</param>
        private static void UpdateImageDisplayOrientation(ImGearMetadataTree metadataDataNodeCurrent, ImGearPageDisplay pageDisplay)
        {
            ApplyFlipAndAlign(pageDisplay,
                metadataDataNodeCurrent.Children.LookUp(new Enum[] { ImGearDICOMTagsIDs.ImageHorizontalFlip }) as ImGearMetadataLeaf,
                metadataDataNodeCurrent.Children.LookUp(new Enum[] { ImGearDICOMTagsIDs.ImageRotation }) as ImGearMetadataLeaf);
        }

        /// <summary> 
        /// Parses through a ImGearMetadataTree structure pulling out the display scale operation to apply. 
        /// </summary> 
        /// <param name="metadataDataNodeCurrent">The current metadata tree instance containing the metadata to prepare.</param>
        /// <param name="page">The current raster page.</param>
        private static void UpdateDISplayedLUT(ImGearMetadataTree metadataDataNodeCurrent, ImGearRasterPage page)
        {
            Boolean inverted = page.DICOMDisplaySettings != null ? page.DICOMDisplaySettings.Inverted : false;
            page.DICOMDisplaySettings = new ImGearDICOMDisplaySettings();
            ((ImGearDICOMDisplaySettings)page.DICOMDisplaySettings).Inverted = inverted;
            ImGearDICOMDisplaySettings displaySettings = page.DICOMDisplaySettings as ImGearDICOMDisplaySettings;
            if (displaySettings != null)
            {
                displaySettings.UpdateFromPresStateMetadataTree(metadataDataNodeCurrent);
            }
            ((ImGearDICOMDisplaySettings)page.DICOMDisplaySettings).UpdateDisplaySummaryLUT(page.DIB);
            if (inverted && displaySettings != null)
            {
                if (displaySettings.DisplaySummaryLUT == null)
                {
                    displaySettings.SetAutoVOITransform(page);
                }
            }
        }

        #endregion

        #region Presentation States - load functions

        /// <summary>
        /// Loads the presentation state.
        /// </summary>
        /// <param name="stream">The stream with presentation state.</param>
        /// <param name="page">The raster page the presentation state is applied to.</param>
        /// <param name="pageDisplay">The page display that is usable for presentation state.</param>
        /// <param name="options">options of prstate</param>
        /// <returns>The metadata head of prstate</returns>
        public static ImGearMetadataHead LoadPresState(System.IO.Stream stream, ImGearRasterPage page, IImGearPageDisplay pageDisplay, ImGearPresStateOptions options)
        {
            try
            {
                ImGearPageDisplay establishedPageDisplay = null;
                if (pageDisplay.InternalUseOnly() is ImGearPageDisplay)
                {
                    establishedPageDisplay = (ImGearPageDisplay)pageDisplay.InternalUseOnly();
                }
                else
                {
                    return null;
                }
                return LoadPresState(stream, page, establishedPageDisplay, options);
            }
            catch (System.IO.FileNotFoundException fnfException)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FILE_NOT_FOUND, "The path " + fnfException.FileName + " does not exist.");
                return null;
            }
        }

        /// <summary> 
        /// Loads the presentation state information from file and applies it to the current image. 
        /// </summary> 
        /// <remarks> 
        /// The presentation state meta data will be decoded from the presentation state stream and then
        /// applied to the current image: graphic annotations, displayed area, flip and rotation, and the
        /// display scale operation.
        /// 
        /// Presentation state files are encoded with Implicit VR Little Endian (Transfer Syntax UID 1.2.840.10008.1.2)
        /// or Explicit VR Little Endian (Transfer Syntax UID 1.2.840.10008.1.2.1).
        /// </remarks> 
        /// <param name="stream">A valid, open Stream. The stream must hold a DICOM presentation state.</param>
        /// <param name="page">The image page the display scale operation is applied to.</param>
        /// <param name="pageDisplay">The picture display component associated with this page instance.</param>
        /// <param name="options">Options for presenatational state.</param>
        /// <returns>The presentation state information returned from the image.</returns>
        private static ImGearMetadataHead LoadPresState(System.IO.Stream stream, ImGearRasterPage page, ImGearPageDisplay pageDisplay, ImGearPresStateOptions options)
        {
            ImGearPage imGearPage = ImGearFileFormats.LoadPageHeader(stream, 0);

            if ((imGearPage.Metadata.Child == null) || (imGearPage.Metadata.Child is ImGearMetadataTree) == false)
            {
                ImGearException.ThrowError(ImGearErrorCodes.VP_CANNOT_LOAD_METADATA, "The picture does not contain a valid presentation state file");
            }

            ImGearMetadataTree imGearMetaTree = ((ImGearMetadataTree)imGearPage.Metadata.Child);

            ImGearMetadataNode imGearMetaNodePresStateInfo = imGearMetaTree.Children.LookUp(0x0007);

            if (imGearMetaNodePresStateInfo == null || (imGearMetaNodePresStateInfo is ImGearMetadataTree) == false)
            {
                ImGearException.ThrowError(ImGearErrorCodes.VP_CANNOT_LOAD_METADATA, "The picture does not contain a valid presentation state file");
            }

            ImGearMetadataTree imGearMetaPresStateInfo = ((ImGearMetadataTree)imGearMetaNodePresStateInfo);
            
            ADC[] gImGearDICOM_ADCList = GetADCListINT(imGearMetaPresStateInfo);

            ImGearMetadataNode graphicAnnotation = imGearMetaPresStateInfo.Children.LookUp(0x00700001);
            if (graphicAnnotation != null && (graphicAnnotation is ImGearMetadataTree) )
            {
                ImGearMetadataTree graphicAnnotationTree = (ImGearMetadataTree)graphicAnnotation;
                pageDisplay.ARTPage = LoadOverlay(graphicAnnotationTree, pageDisplay.Page.DIB, gImGearDICOM_ADCList);
            }
            else
            {
                pageDisplay.ARTPage = null;
            }

            // Query values for the displayed area
            UpdateDisplayedAreaSelection(imGearMetaPresStateInfo, pageDisplay);
            
            // Query values to flip and align
            UpdateImageDisplayOrientation(imGearMetaPresStateInfo, pageDisplay);

            UpdateDISplayedLUT(imGearMetaPresStateInfo, page);

            return imGearPage.Metadata;
        }

        /// <summary>
        /// This method buildrs the standard DisplayLUT for lookup table of the image. 
        /// </summary>
        /// <remarks>
        /// This method buildrs the standard DisplayLUT for the image, which is commonly refered to as the P values.  
        /// </remarks>
        /// <param name="inputDepth">The input image's DICOM depth. Typically 12 bits for grayscale images.</param>
        /// <param name="outputDepth">The output image's DICOM depth. Typically 8 bits for grayscale images.</param>
        /// <param name="characteristicCurve">The curve data for the model. This curve data is taken from the image's calibration metadata information.</param>
        /// <returns>The returned display LUT.</returns>
        public static ImGearFullLUT BuildStandardDisplayLUT(Int32 inputDepth, Int32 outputDepth, double[] characteristicCurve)
        {
            Int32 lutSize;
            Int32 index;
            double limMax;
            double limMin;
            double J;
            double incr;
            double luminance;

            lutSize = (Int32)Math.Log(inputDepth, 2) + 1;

            ImGearFullLUT displayLUT = new ImGearFullLUT(inputDepth, false, outputDepth, false);

            limMin = JNDToCompRep(characteristicCurve[0]);    // Lower limit
            limMax = JNDToCompRep(characteristicCurve[characteristicCurve.Length - 1]);  // Upper Limit

            incr = (limMax - limMin) / (lutSize - 1);

            index = 0;
            J = limMin;
            while (index < lutSize)
            {
                luminance = CompRepToJND(J);
                displayLUT[index] = FindArrayIndexClosestToValue(characteristicCurve, luminance);

                index++;
                J += incr;
            }
            return displayLUT;
        }

        #endregion

        #region Basic Math

        /// <summary> 
        /// Converts a JND index to a luminance value. 
        /// </summary> 
        /// <param name="j">The input value.</param>
        /// <returns>The luminance for the given JND index.</returns>
        private static double CompRepToJND(double j)
        {
            double returnValue;

            if (j <= 0)
            {
                returnValue = 0;
            }
            else
            {
                double xj = Math.Log(j);
                double xjSquared = xj * xj;
                double xjCubed = xjSquared * xj;
                double xjFourthPower = xjCubed * xj;
                double xjFifthPower = xjFourthPower * xj;


                returnValue =
                    Math.Pow(
                        10,
                        (
                        -1.3011877
                        + 0.080242636 * xj
                        + 0.13646699 * xjSquared
                        - 0.025468404 * xjCubed
                        + 0.0013635334 * xjFourthPower
                        )
                        /
                        (
                        1.0
                        - 0.025840191 * xj
                        - 0.10320229 * xjSquared
                        + 0.02874562 * xjCubed
                        - 0.0031978977 * xjFourthPower
                        + 0.00012992634 * xjFifthPower
                        )
                        );
            }

            return returnValue;
        }

        /// <summary> 
        /// Converts a luminance value to a JND index. 
        /// </summary> 
        /// <param name="j">The input value.</param>
        /// <returns>The JND index for the given luminance.</returns>
        private static double JNDToCompRep(double j)
        {
            double returnValue;

            if (j <= 0)
            {
                returnValue = 0;
            }
            else
            {
                double logJ = Math.Log10(j);
                double logJSquared = logJ * logJ;
                double logJCubed = logJSquared * logJ;
                double logJFourthPower = logJCubed * logJ;
                double logJFifthPower = logJFourthPower * logJ;

                returnValue =
                    71.498068
                    + 94.593053 * logJ
                    + 41.912053 * logJSquared
                    + 9.8247004 * logJCubed
                    + 0.28175407 * logJFourthPower
                    - 1.1878455 * logJFifthPower
                    - 0.18014349 * logJ * logJFifthPower
                    + 0.14710899 * logJSquared * logJFifthPower
                    - 0.017046845 * logJCubed * logJFifthPower;
            }

            return returnValue;
        }

        /// <summary> 
        /// Loops through an array of doubles to find the index of the value closest in value to the value passed in. 
        /// </summary> 
        /// <remarks>  
        /// This method loops through an array of doubles to find the index of the value closest in value to the value passed in. 
        /// </remarks> 
        /// <param name="characteristics">The input array of characteristic values.</param>
        /// <param name="value">Value closest to the value with this index in list of characteristic value.</param>
        /// <returns>Index of the value closest to the value passed in.</returns>
        private static Int32 FindArrayIndexClosestToValue(double[] characteristics, double value)
        {
            double difference = 0;
            double lowestDifference = double.MaxValue;
            int indexOfLowestDiff = 0;

            for (Int32 i = 0; i < characteristics.Length; i++)
            {
                difference = Math.Abs(characteristics[i] - value);
                if (difference < lowestDifference)
                {
                    lowestDifference = difference;
                    indexOfLowestDiff = i;
                }
            }
            return indexOfLowestDiff;
        }

        #endregion

        #region Internal

        internal static ADC[] GetADCListINT(ImGearMetadataTree imGearMetaPresStateInfo)
        {
            ADC[] gImGearDICOM_ADCList = null;

            ImGearMetadataNode adcSeqMetaNode = imGearMetaPresStateInfo.Children.LookUp(0x00700060);
            if (adcSeqMetaNode != null)
            {
                if (adcSeqMetaNode is ImGearMetadataTree)
                {
                    ImGearMetadataTree adcSeqMetaTree = (ImGearMetadataTree)adcSeqMetaNode;
                    gImGearDICOM_ADCList = new ADC[adcSeqMetaTree.Children.Count];

                    for (int i = 0; i < adcSeqMetaTree.Children.Count; i++)
                    {
                        if (adcSeqMetaTree.Children[i] != null && adcSeqMetaTree.Children[i] is ImGearMetadataTree)
                        {
                            gImGearDICOM_ADCList[i] = new ADC();
                            ImGearMetadataTree itemMetaTree = (ImGearMetadataTree)adcSeqMetaTree.Children[i];
                            foreach (Object itemNode in itemMetaTree.Children)
                            {
                                ImGearMetadataNode adcMetaNode = (ImGearMetadataNode)itemNode;

                                if (adcMetaNode != null && adcMetaNode is ImGearMetadataLeaf)
                                {
                                    ImGearMetadataLeaf adcMetaLeaf = (ImGearMetadataLeaf)adcMetaNode;

                                    switch (adcMetaLeaf.Tag)
                                    {
                                        case 0x00700062:
                                            if (adcMetaLeaf.Data is Int64)
                                            {
                                                Int64 val64 = (Int64)adcMetaLeaf.Data;
                                                gImGearDICOM_ADCList[i].GroupID = (Int32)val64;
                                            }
                                            break;
                                        case 0x00700002:
                                            if (adcMetaLeaf.Data is String)
                                                gImGearDICOM_ADCList[i].Name = (String)adcMetaLeaf.Data;
                                            break;
                                        case 0x00700066:
                                            if (adcMetaLeaf.Data is UInt16)
                                            {
                                                UInt16 rgbquad16 = (UInt16)adcMetaLeaf.Data;
                                                gImGearDICOM_ADCList[i].Color = new ImGearRGBQuad((Byte)rgbquad16);
                                            }
                                            break;
                                        case 0x00700067:
                                            if (adcMetaLeaf.Data is UInt16[])
                                            {
                                                UInt16[] rgbquad32 = (UInt16[])adcMetaLeaf.Data;
                                                gImGearDICOM_ADCList[i].Color = new ImGearRGBQuad((Byte)rgbquad32[0], (Byte)rgbquad32[1], (Byte)rgbquad32[2]);
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return gImGearDICOM_ADCList;
        }

        private static Int32 LineAlign32(Int32 iBits, Int32 iWidth)
        {
            return ((iWidth * iBits + 31) & (~31)) >> 3;
        }
        private static Int32 Get_OverlayWithoutGroup(Int32 iGroupId, Int32 iElement)
        {
            return ((0x6000 + iGroupId) << 16) + iElement;
        }
        private static byte BitReverseOn8bitByte(byte bByte)
        {
            // example- input:  10011100
            byte outbyte = 0; // output = 00111001

            for (int i = 0; i < 8; i++)
            {
                outbyte <<= 1;
                outbyte = (byte)(outbyte + (bByte % 2));
                bByte >>= 1;
            }

            return outbyte;
        }

        #endregion

        #region Presentation States - Overlay methods

        /// <summary>
        /// Saves every group of the annotation page as an overlay into the presentation state metadata of the page.
        /// </summary>
        /// <param name="artPage">The annotation page with the overlay groups.</param>
        /// <param name="page">The DICOM page whose metadata receives the overlays.</param>
        public static void SaveOverlay(ImGearARTPage artPage, ImGearRasterPage page)
        {
            if (page.Metadata.Child.Format != ImGearMetadataFormats.DICOM)
                return;

            ImGearMetadataTree metaTree = (ImGearMetadataTree)page.Metadata.Child;
            ImGearMetadataNode presStateNode = metaTree.Children.LookUp(0x0007);
            ImGearMetadataTree presStateTree = presStateNode as ImGearMetadataTree;
            for (Int32 iGroupId = 0; iGroupId < artPage.Groups.Count; iGroupId++)
            {
                Save_OverlayOntoRasterPage(artPage, page, presStateTree, iGroupId);
            }
        }

        internal static ImGearRasterPage Get_OverlayRasterPage(Int32 iWidth, Int32 iHeight, UInt16[] pusOverlayBits)
        {
            ImGearRasterPage binaryPage = new ImGearRasterPage(iWidth, iHeight, new ImGearColorSpace(ImGearColorSpaceIDs.I), new Int32[] { 8 }, true);
            int pixelIndex = 0;
            for (int r = 0; r < binaryPage.DIB.Height; r++)
            {
                ImGearArrayRef raster = binaryPage.DIB.GetRaster(r);
                byte[] content = (byte[])raster.Content;
                int start = binaryPage.DIB.GetRaster(r).Offset;
                for (int i = start; i < start + iWidth; i++)
                {
                    content[i] = Get_Next_OverlayPixelValueINT(pusOverlayBits, pixelIndex++);
                }
            }
            return binaryPage;
        }

        internal static void Save_OverlayOntoRasterPage(ImGearARTPage artPage, ImGearRasterPage page,
            ImGearMetadataTree metaTree, Int32 iGroupId)
        {
            // Create binary raster page based on height/width in page
            ImGearRasterPage binaryPage = new ImGearRasterPage(page.DIB.Width, page.DIB.Height,
                new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new Int32[] { 8, 8, 8 }, true);
            // Now the art page with one group
            ImGearARTPage tempPage = new ImGearARTPage();
            int tempIndex = tempPage.Groups.Add(artPage.Groups[iGroupId].Clone());
            binaryPage = ImGearART.BurnIn(binaryPage, tempPage, ImGearARTBurnInOptions.ALL, null) as ImGearRasterPage;
            // Encode into meta
            Save_OverlayRasterPageINT(binaryPage, metaTree, page, iGroupId);
        }
        internal static void Save_OverlayRasterPageINT(ImGearRasterPage binaryPage, ImGearMetadataTree metaTree,
            ImGearRasterPage page, Int32 iGroupId)
        {
            UInt16 usRows = 0, usColumns = 0;
            String strGroupDescription = "Active Overlay";

            Int16[] originBytes = new Int16[] { 0x0001, 0x0001 };
            UInt16 overlaysBytes = 0x0001;
            UInt16 bitPos = 0x0000;

            UInt16[] bits = null;

            if (page != null)
            {
                // Set every non-black pixel to white
                for (int r = 0; r < binaryPage.DIB.Height; r++)
                {
                    ImGearArrayRef raster = binaryPage.DIB.GetRaster(r);
                    byte[] content = (byte[])raster.Content;
                    int start = raster.Offset;
                    int end = start + binaryPage.DIB.Width * 3;
                    for (int i = start; i < end; i += 3)
                    {
                        if (content[i] > 0 ||
                            content[i + 1] > 0 ||
                            content[i + 2] > 0)
                            content[i] = content[i + 1] = content[i + 2] = 0xFF;
                    }
                }
            }

			ImGearDIB binPage = binaryPage.DIB;
			usRows = (UInt16)binPage.Height;
            usColumns = (UInt16)binPage.Width;
            Int32 iLineAlign = LineAlign32(binPage.Width, 8) / 8;

            if (iLineAlign * 8 < binPage.Width)
                iLineAlign += 1;

            Int32 iTotalPixels = usRows * usColumns;
            Int32 imageSize = iTotalPixels / 16;
            
            if (((iTotalPixels) % 16) != 0)
                imageSize += 1;

            bits = new UInt16[imageSize];

            Byte[] bytes = new Byte[iLineAlign];

            // Write the bits...
            Byte ucCache = 0;
            
            for (Int32 iRowCnt = 0; iRowCnt < binPage.Height; ++iRowCnt)
            {
                // The row at a fixed threshold of zero, packed eight pixels a byte, the first in the high bit.
                ImGearArrayRef lineBuff = binPage.GetRaster(iRowCnt);
                Array.Clear(bytes, 0, iLineAlign);
                for (Int32 iColCnt = 0; iColCnt < binPage.Width; ++iColCnt)
                {
                    if (Convert.ToInt32(lineBuff.Content.GetValue(lineBuff.Offset + iColCnt * binPage.ChannelCount)) != 0)
                        bytes[iColCnt / 8] |= (Byte)(0x80 >> (iColCnt % 8));
                }
                for (Int32 iColCnt = 0; iColCnt < binPage.Width; ++iColCnt)
                {
                    Set_Next_OverlayPixelValueINT(bytes, iColCnt, bits, iColCnt + iRowCnt * binPage.Width, ref ucCache);
                }
            }

            iGroupId *= 2;  // Fix for only storing even overlay meta nodes.

            Int32 iTag;
            ImGearMetadataNode metaNode;

            iTag = 0x0040;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (strGroupDescription), (ImGearNativeDataTypes)vrtag, true);
                metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = strGroupDescription;

            iTag = 0x0010;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (usRows), (ImGearNativeDataTypes)vrtag, true);
                metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = usRows;


            iTag = 0x0011;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (usColumns), (ImGearNativeDataTypes)vrtag, true);
                metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = usColumns;

            iTag = 0x0050;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (originBytes), (ImGearNativeDataTypes)vrtag, true);
                Int32 i = metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = originBytes;


            iTag = 0x0100;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (overlaysBytes), (ImGearNativeDataTypes)vrtag, true);
                metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = overlaysBytes;

            iTag = 0x0102;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (bitPos), (ImGearNativeDataTypes)vrtag, true);
                metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = bitPos;

            iTag = 0x3000;
            metaNode = metaTree.Children.LookUp(Get_OverlayWithoutGroup(iGroupId, iTag));
            if (metaNode == null)
            {
                IImGearMetadataDictRecord searchResults = ImGearMetadataDictionary.LookUp(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag));
                ImGearDICOMValueRepresentations vrtag = ((ImGearDICOMMetadataDictRecord)searchResults).ValueRepresentation;
                metaNode = new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, Get_OverlayWithoutGroup(iGroupId, iTag), (bits), (ImGearNativeDataTypes)vrtag, true);
                Int32 i = metaTree.Children.Add(metaNode);
            }
            ((ImGearMetadataLeaf)metaNode).Data = bits;
        }


        private static void Set_Next_OverlayPixelValueINT(Byte[] bits, Int32 iColCnt, UInt16[] bitsArray, Int32 iArrayIndex, ref Byte ucCache)
        {
            // The current byte read from the raster bits...
            Int32 ii = iColCnt % 8;
            Int32 jj = iArrayIndex % 16;
            iColCnt /= 8;
            iArrayIndex /= 16;

            if (ii == 0)    // We need a new byte to be read from the raster.
                ucCache = BitReverseOn8bitByte(bits[iColCnt]); // Required in DICOM

            UInt16 usTemp = (UInt16)ucCache;

            // Shift right to get requested bit in bit position 0. 
            usTemp = (UInt16)(usTemp >> ii);
            usTemp = (UInt16)(usTemp & 0x1);

            // Shift into current 16-bits at the proper location
            usTemp = (UInt16)(usTemp << jj);

            bitsArray[iArrayIndex] = (UInt16)(bitsArray[iArrayIndex] | usTemp);
        }

        private static Byte Get_Next_OverlayPixelValueINT(UInt16[] pusOverlayBits, Int32 bitIndex)
        {
            if ((pusOverlayBits[bitIndex / 16] & (1 << bitIndex % 16)) > 0)
            {
                return 255; // Return the color (shade of gray).
            }
            else
            {
                return 0;
            };
        }

        /// <summary>
        /// Load presentation state overlay as raster.
        /// </summary>
        /// <param name="iGroupId">Actual group</param>
        /// <param name="metaTree">Metadata tree with pres state</param>
        /// <returns>The actual group load like raster page or null</returns>
        internal static ImGearRasterPage Load_OverlayRasterPageINT(Int32 iGroupId, ImGearMetadataTree metaTree)
        {
            Int32 iIndex;
            ImGearMetadataNode metaNode;

            // Read params we can check
            iIndex = Get_OverlayWithoutGroup(iGroupId, 0x0040);
            metaNode = metaTree.Children.LookUp(iIndex);
            UInt16 usRows, usColumns;
            if (metaNode != null && metaNode is ImGearMetadataLeaf)
            {
                if (((ImGearMetadataLeaf)metaNode).Data is String)
                {
                    String strRows = (String)((ImGearMetadataLeaf)metaNode).Data;
                }
                else
                {
                    return null;    // Overlay type not exist
                }
            }
            else
            {
                return null;    // Overlay type not exist
            }
            usRows = 0;
            usColumns = 0;
            iIndex = Get_OverlayWithoutGroup(iGroupId, 0x0010);
            metaNode = metaTree.Children.LookUp(iIndex);
            if (metaNode != null && metaNode is ImGearMetadataLeaf)
            {
                usRows = (UInt16)((ImGearMetadataLeaf)metaNode).Data;
            }
            else
            {
                return null;    // Rows not exist
            }

            iIndex = Get_OverlayWithoutGroup(iGroupId, 0x0011);
            metaNode = metaTree.Children.LookUp(iIndex);
            if (metaNode != null && metaNode is ImGearMetadataLeaf)
            {
                usColumns = (UInt16)((ImGearMetadataLeaf)metaNode).Data;
            }

            iIndex = Get_OverlayWithoutGroup(iGroupId, 0x0050);
            metaNode = metaTree.Children.LookUp(iIndex);
            if (metaNode != null && metaNode is ImGearMetadataLeaf)
            {
                Int16[] usOrigin = (Int16[])((ImGearMetadataLeaf)metaNode).Data;
            }

            iIndex = Get_OverlayWithoutGroup(iGroupId, 0x0102);
            metaNode = metaTree.Children.LookUp(iIndex);
            if (metaNode != null && metaNode is ImGearMetadataLeaf)
            {
                UInt16 bitPos = (UInt16)((ImGearMetadataLeaf)metaNode).Data;
            }

            iIndex = Get_OverlayWithoutGroup(iGroupId, 0x3000);
            metaNode = metaTree.Children.LookUp(iIndex);

            UInt16[] pusOverlayBits = null;
            if (metaNode != null && metaNode is ImGearMetadataLeaf)
            {
                pusOverlayBits = (UInt16[])((ImGearMetadataLeaf)metaNode).Data;
            }

            if (pusOverlayBits == null)
            {
                // Overlay data area is missing..
                return null;
            }
            // ====== Carry out decoding of bit values to a valid raster page  ====
            UInt16 usWidth = usColumns;
            UInt16 usHeight = usRows;
            Int32 iPageWidth = (Int32)usWidth;
            Int32 iPageHeight = (Int32)usHeight;
            // Binary data representation
            ImGearColorSpace colorFormat = new ImGearColorSpace(ImGearColorSpaceIDs.I);
            ImGearRasterPage imGearOverlayRasterPage = new ImGearRasterPage(iPageWidth, iPageHeight, colorFormat, new int[] { 1 }, true);
            // New DIB this comes from the page                
            ImGearDIB imGearOvlayDIB = imGearOverlayRasterPage.DIB;

            Int32 iLineAlign32 = LineAlign32(imGearOvlayDIB.Width, 1);
            Byte[] wbyteArray = new Byte[iLineAlign32];
            Int32[] raster = WN.O(imGearOvlayDIB.Width);

            // Loop across the bitmap one byte at a time.
            for (Int32 iRowCnt = 0; iRowCnt < imGearOvlayDIB.Height; iRowCnt++)
            {
                // Since page in bitonal format, the width is used for line to line delta
                // Write all bytes on this row...
                for (Int32 iColCnt = 0; iColCnt < imGearOvlayDIB.Width; iColCnt++)
                {
                    Get_Next_OverlayPixelValueINT(pusOverlayBits, iColCnt + iRowCnt * imGearOvlayDIB.Width, wbyteArray, iColCnt);
                }

                WN.R(wbyteArray, 0, raster, imGearOvlayDIB.Width);
                ((WY)imGearOvlayDIB).F[iRowCnt] = WN.P(raster);
            }
            return imGearOverlayRasterPage;
        }

        private static void Get_Next_OverlayPixelValueINT(UInt16[] pusOverlayBits, Int32 iBitIndex,
            Byte[] pbyteArray, Int32 iArrayByteIndex)
        {
            UInt16 usTemp;

            Int32 i = iBitIndex % 16;
            Int32 j = iArrayByteIndex % 8;

            iBitIndex /= 16;
            iArrayByteIndex /= 8;

            usTemp = pusOverlayBits[iBitIndex];
            usTemp = (UInt16)(usTemp >> i);
            usTemp = (UInt16)(usTemp & 0x1);

            if (j == 0)
            {
                pbyteArray[iArrayByteIndex] = 0;    // Causes each bit position to get the correct value.
            }
            // Shift into the byte
            pbyteArray[iArrayByteIndex] = (byte)(pbyteArray[iArrayByteIndex] | (usTemp << j));
            if (j == 7)
            {
                // Byte is filled, reverse it for display...
                pbyteArray[iArrayByteIndex] = BitReverseOn8bitByte(pbyteArray[iArrayByteIndex]);
            }
        }

        /// <summary>
        /// Loads the overlays stored in the presentation state metadata of a DICOM page as embedded image marks.
        /// </summary>
        /// <param name="source">The DICOM page.</param>
        /// <returns>The annotation page with one group per overlay, or null.</returns>
        public static ImGearARTPage LoadOverlay(ImGearPage source)
        {
            if (source.Metadata.Child.Format != ImGearMetadataFormats.DICOM)
                return null;

            ImGearMetadataTree metaTree = (ImGearMetadataTree)source.Metadata.Child;
            ImGearMetadataNode presStateNode = metaTree.Children.LookUp(0x0007);
            ImGearMetadataTree presStateTree = presStateNode as ImGearMetadataTree;
            if (presStateTree == null)
                return null;

            ImGearARTPage artPage = new ImGearARTPage();
            for (Int32 iGroupId = 0; iGroupId < 30; iGroupId += 2)
            {
                ImGearRasterPage overlayPage = Load_OverlayRasterPageINT(iGroupId, presStateTree);
                if (overlayPage == null)
                    continue;

                ImGearRectangle bounds = new ImGearRectangle(overlayPage.DIB.Width, overlayPage.DIB.Height);
                overlayPage.DIB.Palette = new ImGearRGBQuad[2];
                ImGearARTImageEmb imageMark = new ImGearARTImageEmb(bounds, overlayPage);
                ImGearARTGroup group = new ImGearARTGroup(iGroupId.ToString(), "");
                Int32 markIndex = artPage.AddMark(imageMark, ImGearARTCoordinatesType.IMAGE_COORD, artPage.Groups.Add(group));
                overlayPage = ((ImGearARTImageEmb)artPage.MarkGet(markIndex)).Page as ImGearRasterPage;
                SetOverlayPaletteINT(overlayPage);
            }
            return artPage;
        }

        /// <summary>
        /// Loads the overlays stored in the presentation state metadata of a DICOM page as image marks.
        /// </summary>
        /// <param name="source">The DICOM page.</param>
        /// <param name="useLegacyMarks">True to create embedded image marks, false to create image marks.</param>
        /// <returns>The annotation page with one group per overlay, or null.</returns>
        public static ImGearARTPage LoadOverlay(ImGearPage source, bool useLegacyMarks)
        {
            if (source.Metadata.Child.Format != ImGearMetadataFormats.DICOM)
                return null;

            ImGearMetadataTree metaTree = (ImGearMetadataTree)source.Metadata.Child;
            ImGearMetadataNode presStateNode = metaTree.Children.LookUp(0x0007);
            ImGearMetadataTree presStateTree = presStateNode as ImGearMetadataTree;
            if (presStateTree == null)
                return null;

            ImGearARTPage artPage = new ImGearARTPage();
            for (Int32 iGroupId = 0; iGroupId < 30; iGroupId += 2)
            {
                ImGearRasterPage overlayPage = Load_OverlayRasterPageINT(iGroupId, presStateTree);
                if (overlayPage == null)
                    continue;

                ImGearRectangle bounds = new ImGearRectangle(overlayPage.DIB.Width, overlayPage.DIB.Height);
                overlayPage.DIB.Palette = new ImGearRGBQuad[2];

                if (!useLegacyMarks && Environment.Version.Major < 4)
                {
                    ImGearRasterProcessing.ChangeChannelDepths(overlayPage, new Int32[] { 8 }, true);
                }

                ImGearARTGroup group = new ImGearARTGroup(iGroupId.ToString(), "");
                if (useLegacyMarks)
                {
                    ImGearARTImageEmb imageEmbMark = new ImGearARTImageEmb(bounds, overlayPage);
                    Int32 markIndex = artPage.AddMark(imageEmbMark, ImGearARTCoordinatesType.IMAGE_COORD, artPage.Groups.Add(group));
                    overlayPage = ((ImGearARTImageEmb)artPage.MarkGet(markIndex)).Page as ImGearRasterPage;
                }
                else
                {
                    ImGearARTImage imageMark = new ImGearARTImage(bounds, overlayPage);
                    Int32 markIndex = artPage.AddMark(imageMark, ImGearARTCoordinatesType.IMAGE_COORD, artPage.Groups.Add(group));
                    overlayPage = ((ImGearARTImage)artPage.MarkGet(markIndex)).Page as ImGearRasterPage;
                }
                SetOverlayPaletteINT(overlayPage);
            }
            return artPage;
        }

        /// <summary>
        /// Gives an overlay page a black and yellow palette with black as the transparent color.
        /// </summary>
        private static void SetOverlayPaletteINT(ImGearRasterPage overlayPage)
        {
            overlayPage.DIB.Palette = new ImGearRGBQuad[2];
            overlayPage.DIB.Palette[0].Red = overlayPage.DIB.Palette[0].Green = overlayPage.DIB.Palette[0].Blue = 0;
            overlayPage.DIB.Palette[1].Blue = 0;
            overlayPage.DIB.Palette[1].Red = overlayPage.DIB.Palette[1].Green = 255;
            overlayPage.Transparency = new ImGearTransparency((Byte)0, (Byte)0, (Byte)0);
        }

        /// <summary>
        /// Builds an annotation page from the graphic annotation sequence of a presentation state.
        /// </summary>
        /// <param name="graphicAnnotationTree">The graphic annotation sequence.</param>
        /// <param name="dib">The DIB of the image the annotations belong to.</param>
        /// <param name="gImGearDICOM_ADCList">The graphic layer list.</param>
        /// <returns>The annotation page with one group per graphic layer.</returns>
        internal static ImGearARTPage LoadOverlay(ImGearMetadataTree graphicAnnotationTree, ImGearDIB dib, ADC[] gImGearDICOM_ADCList)
        {
            ImGearARTPage artPage = new ImGearARTPage();

            foreach (ImGearMetadataNode annotationNode in graphicAnnotationTree.Children)
            {
                ImGearMetadataTree annotationTree = annotationNode as ImGearMetadataTree;
                if (annotationTree == null)
                    continue;

                // The graphic layer gives the group name.
                String groupName = "";
                ImGearMetadataLeaf layerLeaf = annotationTree.Children.LookUp(0x00700002) as ImGearMetadataLeaf;
                if (layerLeaf != null && layerLeaf.Data is String)
                    groupName = (String)layerLeaf.Data;

                artPage.Groups.Add(new ImGearARTGroup(groupName, ""));

                ImGearMetadataTree textObjectTree = annotationTree.Children.LookUp(0x00700008) as ImGearMetadataTree;
                if (textObjectTree != null)
                {
                    foreach (ImGearMetadataNode textNode in textObjectTree.Children)
                    {
                        ImGearMetadataTree textItem = textNode as ImGearMetadataTree;
                        if (textItem != null)
                            LoadTextObjectINT(artPage, textItem, dib, groupName, gImGearDICOM_ADCList);
                    }
                }

                ImGearMetadataTree graphicObjectTree = annotationTree.Children.LookUp(0x00700009) as ImGearMetadataTree;
                if (graphicObjectTree != null)
                {
                    foreach (ImGearMetadataNode graphicNode in graphicObjectTree.Children)
                    {
                        ImGearMetadataTree graphicItem = graphicNode as ImGearMetadataTree;
                        if (graphicItem != null)
                            LoadGraphicObjectINT(artPage, graphicItem, dib, groupName, gImGearDICOM_ADCList);
                    }
                }
            }
            return artPage;
        }

        /// <summary>
        /// Tells whether the annotation units leaf of an item are pixels; a missing leaf counts as pixels.
        /// </summary>
        private static Boolean IsPixelUnitsINT(ImGearMetadataTree item, Int32 tag)
        {
            ImGearMetadataLeaf unitsLeaf = item.Children.LookUp(tag) as ImGearMetadataLeaf;
            if (unitsLeaf != null && unitsLeaf.Data is String)
            {
                String units = (String)unitsLeaf.Data;
                if (units != "PIXEL" && units != "N")
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Tells whether a code string value means yes.
        /// </summary>
        private static Boolean IsYesValueINT(String value)
        {
            return String.Equals(value.Trim(), "Y", StringComparison.OrdinalIgnoreCase);
        }

        private static void LoadTextObjectINT(ImGearARTPage artPage, ImGearMetadataTree textItem, ImGearDIB dib, String groupName, ADC[] gImGearDICOM_ADCList)
        {
            Boolean boundingBoxInPixels = IsPixelUnitsINT(textItem, 0x00700003);
            Boolean anchorInPixels = IsPixelUnitsINT(textItem, 0x00700004);

            Boolean anchorVisible = false;
            ImGearMetadataLeaf visibilityLeaf = textItem.Children.LookUp(0x00700015) as ImGearMetadataLeaf;
            if (visibilityLeaf != null && visibilityLeaf.Data is String)
                anchorVisible = IsYesValueINT((String)visibilityLeaf.Data);

            ImGearARTCallout callout = null;
            if (anchorVisible)
            {
                ImGearMetadataLeaf anchorLeaf = textItem.Children.LookUp(0x00700014) as ImGearMetadataLeaf;
                if (anchorLeaf != null && anchorLeaf.Data is Single[])
                {
                    Single[] anchor = (Single[])anchorLeaf.Data;
                    ImGearARTBorder calloutBorder = new ImGearARTBorder(ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList), 2);
                    if (anchorInPixels || anchor[0] > 1f || anchor[1] > 1f)
                        callout = new ImGearARTCallout(ImGearARTCalloutType.LINE, (Int32)anchor[0], (Int32)anchor[1], calloutBorder);
                    else
                        callout = new ImGearARTCallout(ImGearARTCalloutType.LINE, (Int32)(anchor[0] * dib.Width), (Int32)(anchor[1] * dib.Height), calloutBorder);
                }
            }

            ImGearRectangle bounds = new ImGearRectangle(0, 0);
            Single[] topLeft = null;
            Single[] bottomRight = null;

            ImGearMetadataLeaf topLeftLeaf = textItem.Children.LookUp(0x00700010) as ImGearMetadataLeaf;
            if (topLeftLeaf != null && topLeftLeaf.Data is Single[])
            {
                topLeft = (Single[])topLeftLeaf.Data;
                if (boundingBoxInPixels || topLeft[0] > 1f || topLeft[1] > 1f)
                {
                    bounds.Left = (Int32)topLeft[0];
                    bounds.Top = (Int32)topLeft[1];
                }
                else
                {
                    bounds.Left = (Int32)(topLeft[0] * dib.Width);
                    bounds.Top = (Int32)(topLeft[1] * dib.Height);
                }
            }

            ImGearMetadataLeaf bottomRightLeaf = textItem.Children.LookUp(0x00700011) as ImGearMetadataLeaf;
            if (bottomRightLeaf != null && bottomRightLeaf.Data is Single[])
            {
                bottomRight = (Single[])bottomRightLeaf.Data;
                if (boundingBoxInPixels || bottomRight[0] > 1f || bottomRight[1] > 1f)
                {
                    bounds.Right = (Int32)bottomRight[0];
                    bounds.Bottom = (Int32)bottomRight[1];
                }
                else
                {
                    bounds.Right = (Int32)(bottomRight[0] * dib.Width);
                    bounds.Bottom = (Int32)(bottomRight[1] * dib.Height);
                }
            }

            // Text direction in tenths of a degree.
            Int32 rotation = 0;
            if (bounds.Left > bounds.Right && bounds.Top < bounds.Bottom)
                rotation = 900;
            else if (bounds.Left > bounds.Right && bounds.Top > bounds.Bottom)
                rotation = 1800;
            else if (bounds.Left < bounds.Right && bounds.Top > bounds.Bottom)
                rotation = 2700;

            Single textHeight;
            if (rotation == 2700 || rotation == 900)
            {
                if (topLeft != null && bottomRight != null)
                    textHeight = Math.Abs(topLeft[0] - bottomRight[0]);
                else
                    textHeight = Math.Abs(bounds.Left - bounds.Right);
            }
            else if (topLeft != null && bottomRight != null)
            {
                textHeight = Math.Abs(topLeft[1] - bottomRight[1]);
            }
            else
            {
                textHeight = Math.Abs(bounds.Top - bounds.Bottom);
            }

            if (textHeight == 0)
                textHeight = 0.5f;
            else if (textHeight > 0.5f)
                textHeight -= 0.5f;

            ImGearResolution imageResolution = (ImGearResolution)dib.ImageResolution;
            ImGearResolution metricResolution = new ImGearResolution(imageResolution.XNumerator, imageResolution.XDenominator,
                imageResolution.YNumerator, imageResolution.YDenominator, imageResolution.Units);
            metricResolution.ConvertUnits(ImGearResolutionUnits.METERS);
            Int32 pixelsPerMeter = (Int32)((double)metricResolution.YNumerator / (double)metricResolution.YDenominator + 0.5);
            Int32 dotsPerInch = pixelsPerMeter != 0 ? (Int32)(0.0254 * pixelsPerMeter + 0.5) : (Int32)ImGearDICOM.DefaultDpi;
            Single scale = dotsPerInch / ImGearDICOM.DisplayDpi;
            textHeight = -(Single)(textHeight * scale + 0.5);
            Int32 textExtent = (Int32)(Math.Abs(textHeight) * scale) + (Int32)(Math.Abs(textHeight) * 0.1f);
            textHeight = ImGearART.WorldSizeToFont(TextFontName, textHeight, ImGearDICOM.DefaultDpi, ImGearDICOM.DisplayDpi);

            switch (rotation)
            {
                case 900:
                    bounds.Right = bounds.Left + textExtent;
                    break;
                case 1800:
                    bounds.Bottom = bounds.Top - textExtent;
                    break;
                case 2700:
                    bounds.Right = bounds.Left - textExtent;
                    break;
                default:
                    bounds.Bottom = bounds.Top + textExtent;
                    break;
            }

            String text = "";
            ImGearMetadataLeaf textLeaf = textItem.Children.LookUp(0x00700006) as ImGearMetadataLeaf;
            if (textLeaf != null && textLeaf.Data is String)
            {
                text = (String)textLeaf.Data;
                textHeight /= GetNumberOfLinesFromTextINT(text);
                if (textHeight == 0f)
                    textHeight = 1f;
            }

            ImGearARTText textMark = new ImGearARTText(bounds, text, ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList),
                ImGearARTTextType.DIRECT_TEXT, 255, (IImGearRGBQuad)null, (ImGearARTBorder)null, false, 255, TextFontName, textHeight,
                ImGearARTFontStyles.Regular, (ImGearARTPin)null, callout);
            artPage.AddMark(textMark, ImGearARTCoordinatesType.IMAGE_COORD, groupName);
        }

        private static void LoadGraphicObjectINT(ImGearARTPage artPage, ImGearMetadataTree graphicItem, ImGearDIB dib, String groupName, ADC[] gImGearDICOM_ADCList)
        {
            Boolean filled = false;
            Boolean filledPresent = false;
            ImGearMetadataLeaf filledLeaf = graphicItem.Children.LookUp(0x00700024) as ImGearMetadataLeaf;
            if (filledLeaf != null && filledLeaf.Data is String)
            {
                filledPresent = true;
                filled = IsYesValueINT((String)filledLeaf.Data);
            }

            ImGearARTMarkType? markType = null;
            ImGearMetadataLeaf typeLeaf = graphicItem.Children.LookUp(0x00700023) as ImGearMetadataLeaf;
            if (typeLeaf != null && typeLeaf.Data is String)
            {
                switch (((String)typeLeaf.Data).Trim().ToUpperInvariant())
                {
                    case "POLYLINE":
                        markType = filled ? ImGearARTMarkType.Polygon : ImGearARTMarkType.Polyline;
                        break;
                    case "POINT":
                        markType = ImGearARTMarkType.Point;
                        break;
                    case "INTERPOLATED":
                        markType = ImGearARTMarkType.Curve;
                        break;
                    case "CIRCLE":
                    case "ELLIPSE":
                        markType = ImGearARTMarkType.Ellipse;
                        break;
                    default:
                        break;
                }
            }

            Boolean inPixels = IsPixelUnitsINT(graphicItem, 0x00700005);

            ImGearPoint[] points = null;
            ImGearMetadataLeaf countLeaf = graphicItem.Children.LookUp(0x00700021) as ImGearMetadataLeaf;
            if (countLeaf != null && countLeaf.Data is UInt16)
                points = new ImGearPoint[(UInt16)countLeaf.Data];

            ImGearMetadataLeaf dataLeaf = graphicItem.Children.LookUp(0x00700022) as ImGearMetadataLeaf;
            if (points != null && dataLeaf != null && dataLeaf.Data is Single[])
            {
                Single[] graphicData = (Single[])dataLeaf.Data;
                for (Int32 i = 0; i < points.Length && i * 2 + 1 < graphicData.Length; i++)
                {
                    if (inPixels || graphicData[i] > 1f || graphicData[i + 1] > 1f)
                    {
                        points[i].X = (Int32)graphicData[i * 2];
                        points[i].Y = (Int32)graphicData[i * 2 + 1];
                    }
                    else
                    {
                        points[i].X = (Int32)(graphicData[i * 2] * dib.Width);
                        points[i].Y = (Int32)(graphicData[i * 2 + 1] * dib.Height);
                    }
                }
            }

            if (points == null || points.Length == 0)
                return;

            ImGearARTMark mark = null;
            switch (markType)
            {
                case ImGearARTMarkType.Point:
                    Int32 pointSize = Math.Max(Math.Min(dib.Width, dib.Height) / 100, 2) / 2;
                    mark = new ImGearARTPoint(points[0], ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList), pointSize, 255);
                    break;
                case ImGearARTMarkType.Polyline:
                    ImGearARTPolyline polyline = new ImGearARTPolyline(points, ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList));
                    polyline.IsClosed = filledPresent;
                    mark = polyline;
                    break;
                case ImGearARTMarkType.Curve:
                    mark = new ImGearARTCurve(points, ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList));
                    break;
                case ImGearARTMarkType.Polygon:
                    mark = new ImGearARTPolygon(points, ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList));
                    break;
                case ImGearARTMarkType.Ellipse:
                    ImGearRectangle ellipseBounds = new ImGearRectangle(0, 0);
                    if (points.Length == 2)
                    {
                        // Center and a point on the circle.
                        ImGearPoint center = points[0];
                        ImGearPoint edge = points[1];
                        Int32 radius = (Int32)Math.Sqrt((double)((center.X - edge.X) * (center.X - edge.X) + (center.Y - edge.Y) * (center.Y - edge.Y)));
                        ellipseBounds.Right = center.X + radius;
                        ellipseBounds.Left = center.X - radius;
                        ellipseBounds.Top = center.Y + radius;
                        ellipseBounds.Bottom = center.Y - radius;
                    }
                    if (points.Length == 4)
                    {
                        // End points of the two axes.
                        ImGearPoint first = points[0];
                        ImGearPoint second = points[1];
                        ImGearPoint third = points[2];
                        ImGearPoint fourth = points[3];
                        if (first.X == second.X && third.Y == fourth.Y)
                        {
                            ellipseBounds.Right = second.X + Math.Abs((third.X - fourth.X) / 2);
                            ellipseBounds.Left = first.X - Math.Abs((third.X - fourth.X) / 2);
                            ellipseBounds.Top = first.Y;
                            ellipseBounds.Bottom = second.Y;
                        }
                        else if (first.Y == second.Y && third.X == fourth.X)
                        {
                            ellipseBounds.Right = second.X;
                            ellipseBounds.Left = first.X;
                            ellipseBounds.Top = first.Y + Math.Abs((third.Y - fourth.Y) / 2);
                            ellipseBounds.Bottom = second.Y - Math.Abs((third.Y - fourth.Y) / 2);
                        }
                    }
                    if (filled)
                        mark = new ImGearARTEllipse(ellipseBounds, ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList));
                    else
                        mark = new ImGearARTEllipse(ellipseBounds, ADC.GetGroupDataNodeColorINT(groupName, gImGearDICOM_ADCList), ImGearARTPenStyle.Solid, 1);
                    break;
                default:
                    break;
            }

            if (mark != null)
                artPage.AddMark(mark, ImGearARTCoordinatesType.IMAGE_COORD, groupName);
        }

        #endregion

        #region Pres State - Save methods

        /// <summary> 
        /// Saves the presentation state metadata to a stream. 
        /// </summary> 
        /// <remarks> 
        /// Call PreparePresStateMetadata first to build the metadata head that holds the presentation state.
        /// </remarks> 
        /// <param name="stream">A valid, open Stream the presentation state is written to.</param>
        /// <param name="metadata">The metadata head that holds the presentation state.</param>
        public static void SavePresState(System.IO.Stream stream, ImGearMetadataHead metadata)
        {
            try
            {
                SavePresStateINT(stream, metadata);
            }
            catch (System.IO.FileNotFoundException fnfException)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FILE_NOT_FOUND, "The path " + fnfException.FileName + " does not exist.");
            }
        }

        /// <summary>
        /// Saves the presentation state metadata to the stream.
        /// </summary>
        /// <param name="stream">The stream the presentation state is written to.</param>
        /// <param name="metadata">The metadata head contains pres state</param>
        private static void SavePresStateINT(System.IO.Stream stream, ImGearMetadataHead metadata)
        {
            ImGearRasterPage rasterPage = new ImGearRasterPage(0, 0, new ImGearColorSpace(ImGearColorSpaceIDs.RGB), new Int32[] { 8, 8, 8 }, false);
            ImGearMetadataTree metaTree = ((ImGearMetadataTree)metadata.Child.Clone());
            rasterPage.Metadata.Child = metaTree;
            // The given save verified the licence through its saving mode; the core's save takes no such mode.
            ImGearLicense.E(false);
            ImGearFileFormats.SavePage(rasterPage, stream, 0, ImGearSavingModes.OVERWRITE, ImGearSavingFormats.DICOM);
        }

        #endregion

        #region Presentation States - Prepare for save methods

        /// <summary> 
        /// Prepares a ImGearMetadataHead structure for use in the ImGearDICOM encode engine. 
        /// </summary> 
        /// <remarks> 
        /// This method studies an image's spatial transformation, display settings and annotations to be encoded
        /// via presentation states information, and returns an ImGearMetadataHead for use with SavePresState. 
        /// </remarks> 
        /// <param name="page">The page containing the image data and metadata infomration to prepare.</param>
        /// <param name="pageDisplay">The page display containing the a reference to the ImGearPage containing the image data.</param>
        /// <param name="userMetadata">Modified metadata that will be flushed to ImageGear. Any changes to
        /// metadata will need to be reflected in this parameter.</param>
        /// <param name="options">Option flags for how to process metadata.</param>
        /// <returns>The updated metadata head.</returns>
        public static ImGearMetadataHead PreparePresStateMetadata(ImGearRasterPage page, IImGearPageDisplay pageDisplay, ImGearMetadataHead userMetadata, ImGearPresStateOptions options)
        {
            try
            {
                ImGearPageDisplay establishedPageDisplay = null;
                if (pageDisplay.InternalUseOnly() is ImGearPageDisplay)
                {
                    establishedPageDisplay = (ImGearPageDisplay)pageDisplay.InternalUseOnly();
                }
                else
                {
                    return null;
                }
                return PreparePresStateMetadata(page, establishedPageDisplay, userMetadata, options);
            }
            catch (System.IO.FileNotFoundException fnfException)
            {
                ImGearException.ThrowError(ImGearErrorCodes.FILE_NOT_FOUND, "The path " + fnfException.FileName + " does not exist.");
                return null;
            }
        }


        /// <summary> 
        /// Prepares a ImGearMetadataHead structure for use in the ImGearDICOM encode engine. 
        /// </summary> 
        /// <param name="page">The page containing the image data and metadata infomration to prepare.</param>
        /// <param name="pageDisplay">The page display containing the a reference to the ImGearPage containing the image data.</param>
        /// <param name="userMetadata">Modified metadata that will be flushed to ImageGear. Any changes to
        /// metadata will need to be reflected in this parameter.</param>
        /// <param name="options">Option flags for how to process metadata.</param>
        /// <returns>The updated metadata head.</returns>
        private static ImGearMetadataHead PreparePresStateMetadata(ImGearRasterPage page, ImGearPageDisplay pageDisplay, ImGearMetadataHead userMetadata, ImGearPresStateOptions options)
        {
            ImGearMetadataHead preparedMetaHead = new ImGearMetadataHead(ImGearMetadataFormats.DICOM);
            ImGearMetadataTree imGearMetaTree;

            if (userMetadata != null && userMetadata.Child.Format == ImGearMetadataFormats.DICOM)
                imGearMetaTree = (ImGearMetadataTree)userMetadata.Child.Clone();
            else
                imGearMetaTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 48);
            preparedMetaHead.Child = imGearMetaTree;


            ImGearMetadataTree imGearMetaPresStateInfo;
            ImGearMetadataNode imGearMetaNodePresStateInfo = imGearMetaTree.Children.LookUp(0x0007);

            if (imGearMetaNodePresStateInfo != null && imGearMetaNodePresStateInfo is ImGearMetadataTree)
                imGearMetaPresStateInfo = (ImGearMetadataTree)imGearMetaNodePresStateInfo;
            else
            {
                imGearMetaPresStateInfo = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 0x0007);
                imGearMetaTree.Children.Add(imGearMetaPresStateInfo);
            }
            ImGearMetadataNode displayArea = imGearMetaPresStateInfo;

            // Update display area...
            int[] topLeftPoint = new int[2], bottomRightPoint;
            ImGearMetadataLeaf topLeftLeaf = FindMetadataNode(((ImGearMetadataTree)displayArea).Children, new Enum[] { ImGearDICOMTagsIDs.DisplayedAreaSelectionSequence, ImGearDICOMTagsIDs.Item, ImGearDICOMTagsIDs.DisplayedAreaTopLeftHandCorner }, new int[2]) as ImGearMetadataLeaf;
            topLeftLeaf.Data.GetType();
            topLeftPoint = topLeftLeaf.Data as Int32[];
            bottomRightPoint = (FindMetadataNode(((ImGearMetadataTree)displayArea).Children, new Enum[] { ImGearDICOMTagsIDs.DisplayedAreaSelectionSequence, ImGearDICOMTagsIDs.Item, ImGearDICOMTagsIDs.DisplayedAreaBottomRightHandCorner }, new int[2]) as ImGearMetadataLeaf).Data as Int32[];

            topLeftPoint[0] = pageDisplay.Layout.ImageRect.Left;
            topLeftPoint[1] = pageDisplay.Layout.ImageRect.Top;
            bottomRightPoint[0] = pageDisplay.Layout.ImageRect.Right;
            bottomRightPoint[1] = pageDisplay.Layout.ImageRect.Bottom;

            // Update flip and align information...
            UpdateFlipAndAlign(pageDisplay, ((ImGearMetadataTree)displayArea).Children);

            // DICOM Display Scale Operation
            if (page.DICOMDisplaySettings != null)
            {
                ((ImGearDICOMDisplaySettings)page.DICOMDisplaySettings).UpdateMetadataFromPresState(imGearMetaPresStateInfo);
            }

            // === Graphic annotations and layers... ===
            //
            if (pageDisplay.ARTPage != null)
            {
                ADC[] gImGearDICOM_ADCList = new ADC[((ImGearARTPage)(object)pageDisplay.ARTPage).Groups.Count];

                for (Int32 i = 0; i < ((ImGearARTPage)(object)pageDisplay.ARTPage).Groups.Count; i++)
                {
                    gImGearDICOM_ADCList[i] = new ADC();
                    gImGearDICOM_ADCList[i].Name = ((ImGearARTPage)(object)pageDisplay.ARTPage).Groups[i].Name;
                    gImGearDICOM_ADCList[i].GroupID = i + 1;
                }

                SaveOverlayOnPage(page, (ImGearARTPage)(object)pageDisplay.ARTPage, imGearMetaPresStateInfo, gImGearDICOM_ADCList);
                SaveADCListINT(gImGearDICOM_ADCList, imGearMetaPresStateInfo);
            }
            imGearMetaPresStateInfo.Children.Sort();

            return preparedMetaHead;
        }

        internal static void SaveADCListINT(ADC[] gImGearDICOM_ADCList, ImGearMetadataTree imGearMetaPresStateInfo)
        {
            if (gImGearDICOM_ADCList == null)
                return;

            ImGearMetadataTree adcSeqMetaTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 0x00700060);
            foreach (ADC adc in gImGearDICOM_ADCList)
            {
                ImGearMetadataTree itemMetaTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, ItemTag);
                itemMetaTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700002, (adc.Name), (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                itemMetaTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700062, (adc.GroupID), (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.IntegerString, false));
                if (adc.Color == null)    // No color known for the layer - use white.
                {
                    adc.Color = new ImGearRGBQuad(255);
                }

                if (adc.Color.Red == adc.Color.Green && adc.Color.Green == adc.Color.Blue)
                {
                    // Gray color value.
                    UInt16 rgbquad32 = (UInt16)(adc.Color.Red << 8);
                    rgbquad32 += (UInt16)(adc.Color.Red);
                    itemMetaTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700066, (rgbquad32), (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.UnsignedShort, false));
                }
                else
                {
                    // RGB color value.
                    UInt16[] rgbquad32 = new UInt16[3];
                    rgbquad32[0] = (UInt16)(adc.Color.Red << 8);
                    rgbquad32[0] += (UInt16)(adc.Color.Red);
                    rgbquad32[1] = (UInt16)(adc.Color.Green << 8);
                    rgbquad32[1] += (UInt16)(adc.Color.Green);
                    rgbquad32[2] = (UInt16)(adc.Color.Blue << 8);
                    rgbquad32[2] += (UInt16)(adc.Color.Blue);
                    Int32 i = itemMetaTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700067, (rgbquad32), (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.UnsignedShort, false));
                }

                adcSeqMetaTree.Children.Add(itemMetaTree);
            }

            imGearMetaPresStateInfo.Children.Remove(0x00700060);
            imGearMetaPresStateInfo.Children.Add(adcSeqMetaTree);
        }

        internal static float[] GetPointValues(Int32 left, Int32 bottom)
        {
            float[] point = new float[2];
            point[0] = left;
            point[1] = bottom;

            return point;
        }

        internal static float[] GetPointValues(ImGearPoint[] imGearMarkPoints)
        {
            float[] point = new float[imGearMarkPoints.Length * 2];

            for (int i = 0; i < imGearMarkPoints.Length; i++)
            {
                point[i * 2] = imGearMarkPoints[i].X;
                point[i * 2 + 1] = imGearMarkPoints[i].Y;
            }

            return point;
        }

        internal static float[] GetPointValues(ImGearRectangle rectangle)
        {
            float[] point = new float[8];

            int xradius = Math.Abs(rectangle.Left - rectangle.Right) / 2;
            int yradius = Math.Abs(rectangle.Top - rectangle.Bottom) / 2;

            point[0] = rectangle.Left;
            point[2] = rectangle.Right;
            if (rectangle.Top - rectangle.Bottom > 0)
                point[3] = point[1] = rectangle.Bottom + yradius;
            else
                point[3] = point[1] = rectangle.Bottom - yradius;
            point[4] = rectangle.Left;

            if (rectangle.Right - rectangle.Left > 0)
                point[6] = point[4] = rectangle.Right - xradius;
            else
                point[6] = point[4] = rectangle.Right + xradius;

            point[5] = rectangle.Top;
            point[7] = rectangle.Bottom;

            return point;
        }

        internal static IImGearRGBQuad GetRGBQuadINT(IImGearRGBQuad rgbquad, ImGearARTBorder borderInfo)
        {
            IImGearRGBQuad border = null;

            if (rgbquad != null)
            {
                border = rgbquad;
            }
            else if (borderInfo != null)
            {
                border = borderInfo.Color;
            }

            return border;
        }

        internal static String GetVisibleMarkString(IImGearRGBQuad rgbquad)
        {
            String imgQuadColor;
            if (rgbquad != null)
            {
                imgQuadColor = "Y";
            }
            else
            {
                imgQuadColor = "N";
            }
            return imgQuadColor;
        }

        internal static void GetActualTextPointINT(ImGearRasterPage page, IImGearRectangle refRect, String text, Single textHeight, Single[] textpoints)
        {
            Int32 multilines = GetNumberOfLinesFromTextINT(text);
            Int32 horizontalRes = (Int32)ImGearDICOM.DefaultDpi, yResDiv = (Int32)ImGearDICOM.DefaultDpi;
            IImGearResolution newImageRes = null;

            if (page.DIB != null)
            {
                if (page.DIB.ImageResolution != null)
                {
                    ImGearResolution currentImageRes = (ImGearResolution)page.DIB.ImageResolution;
                    newImageRes = new ImGearResolution(currentImageRes.XNumerator, currentImageRes.XDenominator,
                                    currentImageRes.YNumerator, currentImageRes.YDenominator, currentImageRes.Units);
                    newImageRes.ConvertUnits(ImGearResolutionUnits.METERS);
                }
            }

            if ((refRect.Left > refRect.Right) && (refRect.Top < refRect.Bottom))
            {
                if (newImageRes != null)
                {
                    yResDiv = (int)((double)newImageRes.XNumerator / (double)newImageRes.XDenominator + 0.5);
                    horizontalRes = (yResDiv != 0) ? (int)(0.0254 * yResDiv + 0.5) : (int)ImGearDICOM.DefaultDpi;
                }
                textpoints[0] = (Single)(0.5 + refRect.Left - textHeight * multilines * ImGearDICOM.DisplayDpi / horizontalRes);
            }
            else if ((refRect.Left > refRect.Right) && (refRect.Top > refRect.Bottom))
            {
                if (newImageRes != null)
                {
                    yResDiv = (int)((double)newImageRes.YNumerator / (double)newImageRes.YDenominator + 0.5);
                    horizontalRes = (yResDiv != 0) ? (int)(0.0254 * yResDiv + 0.5) : (int)ImGearDICOM.DefaultDpi;
                }
                textpoints[1] = (Single)(0.5 + refRect.Top - textHeight * multilines * ImGearDICOM.DisplayDpi / horizontalRes);
            }
            else if ((refRect.Left < refRect.Right) && (refRect.Top > refRect.Bottom))
            {
                if (newImageRes != null)
                {
                    yResDiv = (int)((double)newImageRes.XNumerator / (double)newImageRes.XDenominator + 0.5);
                    horizontalRes = (yResDiv != 0) ? (int)(0.0254 * yResDiv + 0.5) : (int)ImGearDICOM.DefaultDpi;
                }
                textpoints[0] = (Single)(0.5 + refRect.Left + textHeight * multilines * ImGearDICOM.DisplayDpi / horizontalRes);
            }
            else
            {
                if (newImageRes != null)
                {
                    yResDiv = (int)((double)newImageRes.YNumerator / (double)newImageRes.YDenominator + 0.5);
                    horizontalRes = (yResDiv != 0) ? (int)(0.0254 * yResDiv + 0.5) : (int)ImGearDICOM.DefaultDpi;
                }
                textpoints[1] = (Single)(0.5 + refRect.Top + textHeight * multilines * ImGearDICOM.DisplayDpi / horizontalRes);
            }
        }

        internal static Int32 GetNumberOfLinesFromTextINT(String inputText)
        {
            Int32 multilines = 1;
            for (int charpos = 0; charpos < inputText.Length; charpos++)
            {
                switch (inputText[charpos])
                {
                    case '\r':
                        if (charpos + 1 < inputText.Length)
                        {
                            if (inputText[charpos + 1] != '\n')
                                multilines++;
                        }
                        break;
                    case '\n':
                        multilines++;
                        break;
                    default:
                        break;
                }
            }
            return multilines;
        }

        internal static void SaveOverlayOnPage(ImGearRasterPage page, ImGearARTPage actualARTPage, ImGearMetadataTree imGearMetaPresStateInfo, ADC[] gImGearDICOM_ADCList)
        {
            if (gImGearDICOM_ADCList == null)
                return;

            ImGearMetadataTree imGearOverlayTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 0x00700001);   // Graphic annotation sequence

            foreach (ImGearARTGroup artGroup in actualARTPage.Groups)
            {
                ImGearMetadataTree groupMetaTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, ItemTag);
                Int32 iLayerIndex = groupMetaTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700002, (artGroup.Name), (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));


                ImGearMetadataTree imGearTextObjTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 0x00700008);
                ImGearMetadataTree imGearGraphicObjTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, 0x00700009);
                //
                for (Int32 i = 0; i < artGroup.Count; i++)
                {
                    bool foundText = false;
                    IImGearRGBQuad rgb = null;
                    IImGearRectangle refRect = null;
                    Single[] pointvalues = null;
                    Single[] textpoints = null;
                    Single[] refpointvalues = null;
                    Single textHeight = 0;
                    String graphicType = "";
                    String imgQuadColor = null;
                    String actualText = "";
                    String visibleMark = null;
                    ImGearARTMarkType markType = artGroup[i].Type;
                    switch (markType)
                    {
                        case ImGearARTMarkType.Point:
                            ImGearARTPoint imGearPoint = (ImGearARTPoint)artGroup[i];
                            pointvalues = GetPointValues(imGearPoint.X, imGearPoint.Y);
                            rgb = imGearPoint.Color;
                            graphicType = "POINT";
                            break;
                        case ImGearARTMarkType.Polyline:
                            ImGearARTPolyline imGearLine = (ImGearARTPolyline)artGroup[i];
                            pointvalues = GetPointValues(imGearLine.Points);
                            rgb = imGearLine.Color;
                            graphicType = "POLYLINE";
                            if (imGearLine.IsClosed)
                                imgQuadColor = "N";
                            break;
                        case ImGearARTMarkType.Polygon:
                            ImGearARTPolygon imGearPolygon = (ImGearARTPolygon)artGroup[i];
                            pointvalues = GetPointValues(imGearPolygon.Points);
                            rgb = GetRGBQuadINT(imGearPolygon.FillColor, imGearPolygon.Border);
                            graphicType = "POLYLINE";
                            imgQuadColor = GetVisibleMarkString(imGearPolygon.FillColor);
                            break;
                        case ImGearARTMarkType.FilledPolygon:
                            ImGearARTFilledPolygon imGearShape = (ImGearARTFilledPolygon)artGroup[i];
                            pointvalues = GetPointValues(imGearShape.Points);
                            rgb = imGearShape.FillColor;
                            graphicType = "POLYLINE";
                            imgQuadColor = "Y";
                            break;
                        case ImGearARTMarkType.Curve:
                            ImGearARTCurve imArtCurve = (ImGearARTCurve)artGroup[i];
                            pointvalues = GetPointValues(imArtCurve.Points);
                            rgb = imArtCurve.Color;
                            graphicType = "INTERPOLATED";
                            imgQuadColor = "N";
                            break;
                        case ImGearARTMarkType.Ellipse:

                            ImGearARTEllipse imGearRectangle = (ImGearARTEllipse)artGroup[i];
                            pointvalues = GetPointValues(imGearRectangle.Bounds);
                            rgb = GetRGBQuadINT(imGearRectangle.FillColor, imGearRectangle.Border);
                            graphicType = "ELLIPSE";
                            imgQuadColor = GetVisibleMarkString(imGearRectangle.FillColor);
                            break;

                        case ImGearARTMarkType.FILLED_ELLIPSE:
                            ImGearARTFilledEllipse imGearFilledEllipse = (ImGearARTFilledEllipse)artGroup[i];
                            pointvalues = GetPointValues(imGearFilledEllipse.Bounds);
                            rgb = imGearFilledEllipse.FillColor;
                            graphicType = "ELLIPSE";
                            imgQuadColor = "Y";
                            break;

                        case ImGearARTMarkType.HOLLOW_ELLIPSE:
                            ImGearARTHollowEllipse imGearHollowEllipse = (ImGearARTHollowEllipse)artGroup[i];
                            pointvalues = GetPointValues(imGearHollowEllipse.Bounds);
                            rgb = imGearHollowEllipse.BorderColor;
                            graphicType = "ELLIPSE";
                            imgQuadColor = "N";
                            break;
                        case ImGearARTMarkType.Text:
                            foundText = true;
                            ImGearARTText imGearArtText = (ImGearARTText)artGroup[i];
                            actualText = imGearArtText.Text;
                            refRect = imGearArtText.Bounds;
                            textHeight = ImGearART.FontToWorldSize(imGearArtText.FontName, imGearArtText.FontSize,
                                                ImGearDICOM.DefaultDpi, ImGearDICOM.DisplayDpi);
                            textpoints = new Single[2];
                            textpoints[0] = imGearArtText.Bounds.Left;
                            textpoints[1] = imGearArtText.Bounds.Top;
                            refpointvalues = new Single[2];
                            refpointvalues[0] = imGearArtText.Bounds.Right;
                            refpointvalues[1] = imGearArtText.Bounds.Bottom;
                            if (imGearArtText.Callout != null)
                            {
                                pointvalues = new Single[2];
                                pointvalues[0] = imGearArtText.Callout.X;
                                pointvalues[1] = imGearArtText.Callout.Y;

                                visibleMark = ((ImGearARTMark)imGearArtText).Visible ? "Y" : "N";
                            }
                            break;
                        case ImGearARTMarkType.TypedText:
                            foundText = true;
                            ImGearARTTypedText imGearString = (ImGearARTTypedText)artGroup[i];
                            actualText = imGearString.Text;
                            refRect = imGearString.Bounds;
                            textHeight = ImGearART.FontToWorldSize(imGearString.FontName, imGearString.FontSize,
                                                ImGearDICOM.DefaultDpi, ImGearDICOM.DisplayDpi);
                            textpoints = new Single[2];
                            textpoints[0] = imGearString.Bounds.Left;
                            textpoints[1] = imGearString.Bounds.Top;
                            refpointvalues = new Single[2];
                            refpointvalues[0] = imGearString.Bounds.Right;
                            refpointvalues[1] = imGearString.Bounds.Bottom;
                            break;
                        case ImGearARTMarkType.TextCallout:
                            foundText = true;
                            ImGearARTTextCallout imGearLeaderLine = (ImGearARTTextCallout)artGroup[i];
                            actualText = imGearLeaderLine.Text;
                            refRect = imGearLeaderLine.Bounds;
                            textHeight = ImGearART.FontToWorldSize(imGearLeaderLine.FontName, imGearLeaderLine.FontSize,
                                                ImGearDICOM.DefaultDpi, ImGearDICOM.DisplayDpi);
                            textpoints = new Single[2];
                            textpoints[0] = imGearLeaderLine.Bounds.Left;
                            textpoints[1] = imGearLeaderLine.Bounds.Top;
                            refpointvalues = new Single[2];
                            refpointvalues[0] = imGearLeaderLine.Bounds.Right;
                            refpointvalues[1] = imGearLeaderLine.Bounds.Bottom;
                            if (imGearLeaderLine.Callout != null)
                            {
                                pointvalues = new Single[2];
                                pointvalues[0] = imGearLeaderLine.Callout.X;
                                pointvalues[1] = imGearLeaderLine.Callout.Y;

                                visibleMark = ((ImGearARTMark)imGearLeaderLine).Visible ? "Y" : "N";
                            }
                            break;
                        default:
                            continue;
                    }

                    ADC.SetGroupDataNodeColorINT(artGroup.Name, gImGearDICOM_ADCList, rgb);

                    if (foundText == true)
                    {
                        ImGearMetadataTree textObjTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, ItemTag);
                        textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700003, "N", (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        if (pointvalues != null)
                            textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700004, "N", (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700006, actualText, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.ShortText, false));
                        if (textpoints != null)
                            textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700010, textpoints, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.FloatingPointSingle, false));
                        if (refpointvalues != null)
                        {
                            GetActualTextPointINT(page, refRect, actualText,
                                                        Math.Abs(textHeight), refpointvalues);
                            textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700011, refpointvalues, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.FloatingPointSingle, false));
                        }
                        textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700012, "L", (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        if (pointvalues != null)
                            textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700014, pointvalues, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.FloatingPointSingle, false));
                        if (visibleMark != null)
                            textObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700015, visibleMark, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        imGearTextObjTree.Children.Add(textObjTree);
                    }
                    else
                    {
                        ImGearMetadataTree graphicObjTree = new ImGearMetadataTree(ImGearMetadataFormats.DICOM, ItemTag);
                        graphicObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700005, "N", (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        graphicObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700020, 2, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.UnsignedShort, false));
                        Int32 iGraphicObjPointsCount = graphicObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700021, pointvalues.Length / 2, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.UnsignedShort, false));
                        Int32 iGraphicObjPointsArrayCount = graphicObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700022, pointvalues, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.FloatingPointSingle, false));
                        Int32 iGraphicObjTypeCount = graphicObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700023, graphicType, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        if (imgQuadColor != null)
                            graphicObjTree.Children.Add(new ImGearMetadataLeaf(ImGearMetadataFormats.DICOM, 0x00700024, imgQuadColor, (ImGearNativeDataTypes)ImGearDICOMValueRepresentations.CodeString, false));
                        imGearGraphicObjTree.Children.Add(graphicObjTree);
                    }
                }
                if (imGearTextObjTree.Children.Count > 0)
                    groupMetaTree.Children.Add(imGearTextObjTree);
                if (imGearGraphicObjTree.Children.Count > 0)
                    groupMetaTree.Children.Add(imGearGraphicObjTree);

                Int32 icount = imGearOverlayTree.Children.Add(groupMetaTree);
            }
            Int32 j = imGearMetaPresStateInfo.Children.Add(imGearOverlayTree);
        }

        #endregion

        #region Presentation States - Presentation States Load methods

        private static void LoadRGB8_RAMPLUTINT(ImGearRGBLUT rgbLUT)
        {
            Int32 g;

            for (g = 0; g < 256; g++)
            {
                rgbLUT.BlueLUT[g] = g;

                if (g < 128)
                    rgbLUT.RedLUT[g] = g * 2;
                else
                    rgbLUT.RedLUT[g] = 255 - (g - 128) * 2;
            }

            g = 0;
            for (; g < 85; g++)
                rgbLUT.GreenLUT[g] = g * 3;
            g = 85;
            for (; g < 170; g++)
                rgbLUT.GreenLUT[g] = 255 - (g - 85) * 3;
            g = 170;
            for (; g < 256; g++)
                rgbLUT.GreenLUT[g] = (g - 170) * 3;

        }

        private static void LoadRGB8_PSEUDOLUTINT(ImGearRGBLUT rgbLUT)
        {
            for (Int32 i = 0; i < 256; i++)
            {
                rgbLUT.RedLUT[i] = (byte)i;

                if (i < 128)
                    rgbLUT.BlueLUT[i] = i * 2;
                else
                    rgbLUT.BlueLUT[i] = 255 - (i - 128) * 2;

                rgbLUT.GreenLUT[i] = rgbLUT.BlueLUT[i] / 2;              
            }
        }

        private static void LoadRGB8_IRONLUTINT(ImGearRGBLUT rgbLUT)
        {
            for (Int32 i = 0; i < 256; i++)
            {
                rgbLUT.RedLUT[i] = (byte)i;
                rgbLUT.GreenLUT[i] = ((255 - i) & 0xF0);
                rgbLUT.BlueLUT[i] = i / 2;
            }
        }

        private static void LoadRGB8_PETLUTINT(ImGearRGBLUT rgbLUT)
        {
            byte[] def_red = {	60, 79, 80, 81, 82, 82, 81, 78, 73, 87, 103, 118, 
									138, 172, 198, 217, 236, 254, 255, 255, 255, 255, 
									255, 255, 255, 255};
            byte[] def_green = {90, 101, 106, 112, 131, 149, 169, 185, 208, 225, 240, 
								254, 255, 255, 255, 254, 238, 220, 201, 181, 161, 
								141, 119, 96, 78, 75};
            byte[] def_blue = {255, 253, 255, 255, 255, 255, 246, 231, 199, 165, 135, 
								115, 112, 109, 106, 105, 101, 106, 100, 97, 94, 89, 
								84, 82, 78, 75};

            for (int i = 0; i < 256; i++)
            {
                rgbLUT.RedLUT[i] = def_red[(255 - i) / 10];
                rgbLUT.GreenLUT[i] = def_green[(255 - i) / 10];
                rgbLUT.BlueLUT[i] = def_blue[(255 - i) / 10];
            }
        }

        private static void LoadRGB8_HOTMETEORLUTINT(ImGearRGBLUT rgbLUT)
        {
            // 16 base colors, interpolated to 256 entries.
            byte[] defRed = { 0, 53, 101, 157, 186, 198, 227, 230, 238, 243, 244,
								248, 251, 251, 251, 255 };
            byte[] defGreen = { 0, 0, 3, 5, 1, 5, 4, 9, 22, 44, 73,
								116, 176, 200, 235, 255 };
            byte[] defBlue = { 0, 1, 3, 5, 8, 1, 6, 8, 7, 5, 7,
								6, 6, 6, 6, 10 };

            Int32 i;
            Int32 j = i = 0;
            for (; i < 15; i++)
            {
                double deltared = (defRed[i + 1] - defRed[i]) / 15.0;
                double deltagreen = (defGreen[i + 1] - defGreen[i]) / 15.0;
                double deltablue = (defBlue[i + 1] - defBlue[i]) / 15.0;

                for (int k = 0; k < 16; k++)
                {
                    rgbLUT.RedLUT[j] = (byte)(defRed[i] + (k * deltared));
                    rgbLUT.GreenLUT[j] = (byte)(defGreen[i] + (k * deltagreen));
                    rgbLUT.BlueLUT[j] = (byte)(defBlue[i] + (k * deltablue));
                    j++;
                }

                rgbLUT.RedLUT[j] = rgbLUT.RedLUT[j - 1];
                rgbLUT.GreenLUT[j] = rgbLUT.GreenLUT[j - 1];
                rgbLUT.BlueLUT[j] = rgbLUT.BlueLUT[j - 1];
                j++;
            }
            rgbLUT.RedLUT[255] = defRed[15];
            rgbLUT.GreenLUT[255] = defGreen[15];
            rgbLUT.BlueLUT[255] = defBlue[15];
        }

        private static void LoadRGB8_COOLMETEORLUTINT(ImGearRGBLUT rgbLUT)
        {
            // 16 base colors, interpolated to 256 entries from the top down.
            byte[] defRed = { 255, 255, 255, 255, 255, 255, 165, 82, 0, 0, 0, 0, 0, 146, 99, 0 };
            byte[] defGreen = { 0, 66, 115, 189, 231, 255, 255, 255, 255, 214, 132, 66, 0, 0, 0, 0 };
            byte[] defBlue = { 0, 0, 0, 0, 0, 0, 0, 0, 0, 255, 255, 255, 255, 146, 99, 0 };

            Int32 i;
            Int32 j = 0;
            Int32 k = 255;

            for (i = 0; i < 15; i++)
            {
                double deltared = (defRed[i + 1] - defRed[i]) / 15.0;
                double deltagreen = (defGreen[i + 1] - defGreen[i]) / 15.0;
                double deltablue = (defBlue[i + 1] - defBlue[i]) / 15.0;

                for (j = 0; j < 16; j++)
                {
                    rgbLUT.RedLUT[k] = (byte)(defRed[i] + (j * deltared));
                    rgbLUT.GreenLUT[k] = (byte)(defGreen[i] + (j * deltagreen));
                    rgbLUT.BlueLUT[k] = (byte)(defBlue[i] + (j * deltablue));
                    k--;
                }

                rgbLUT.RedLUT[k] = rgbLUT.RedLUT[k + 1];
                rgbLUT.GreenLUT[k] = rgbLUT.GreenLUT[k + 1];
                rgbLUT.BlueLUT[k] = rgbLUT.BlueLUT[k + 1];
                k--;
            }

            rgbLUT.RedLUT[0] = defRed[15];
            rgbLUT.GreenLUT[0] = defGreen[15];
            rgbLUT.BlueLUT[0] = defBlue[15];
        }

        private static void LoadRGB8_MOVELUTINT(ImGearRGBLUT rgbLUT)
        {
            for (int index = 0; index < 256; index++)
                rgbLUT.RedLUT[index] = rgbLUT.GreenLUT[index] = rgbLUT.BlueLUT[index] = index;
        }

        /// <summary>
        /// Tells whether every channel of the lookup table maps 8 unsigned bits to 8 unsigned bits.
        /// </summary>
        private static bool IsRGB8LutINT(ImGearRGBLUT lookupTable)
        {
            ImGearMultichannelLUT multichannelLUT = lookupTable;
            for (Int32 i = 0; i < multichannelLUT.ChannelCount; i++)
            {
                ImGearLUT channelLUT = multichannelLUT[i];
                if (channelLUT == null || channelLUT.InputDepth != 8 || channelLUT.InputIsSigned ||
                    channelLUT.OutputDepth != 8 || channelLUT.OutputIsSigned)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary> 
        /// Builds a pseudocolor Palette used in displaying pseudocolor images. 
        /// A palette to use when displaying a pseudocolor image.
        /// </summary> 
        /// <remarks> 
        /// When an image bit depth is above 8 bits per pixel, the image is termed a greyscale image. These images rely on a
        /// pseudocolor palette that can be leveraged as a display lookup table (LUT) which is held in the display component
        /// of ImageGear. This LUT is a non-destructive background palette that transforms greyscale images for display on a monitor.  
        /// 
        /// This method enables you to get the ImGearRGBLUT of a given scheme.
        /// Pseudo coloring method is  used in Medical Imaging a method by which grey scale images
        /// are enhanced in color for easier interpretation of the image contents.
        /// </remarks> 
        /// <param name="scheme">Identifies which pseudocolor color presets should be applied to the color palette.</param>
        /// <param name="lookupTable">The lookup table used to build the pseudocolor palette.</param>
        /// <example> This example demonstrates how to build a pseudocolor
        /// palette 
        /// <code escaped="true">
        /// ImGearDICOM.BuildPseudocolorLUT(ImGearPseudocolorSchemes.GreenToRed, lookupTable);
        /// </code>
        /// </example>
        public static void BuildPseudocolorLUT(ImGearPseudocolorSchemes scheme, ImGearRGBLUT lookupTable)
        {
            if (!IsRGB8LutINT(lookupTable))
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidParameter, "Only 8 bit grayscale LUTs are supported.");
            }
            switch (scheme)
            {
                case ImGearPseudocolorSchemes.OilFilm:
                    LoadRGB8_RAMPLUTINT(lookupTable);
                    return;

                case ImGearPseudocolorSchemes.DarkBlueToBightRed:
                    LoadRGB8_PSEUDOLUTINT(lookupTable);
                    return;

                case ImGearPseudocolorSchemes.GreenToRed:
                    LoadRGB8_IRONLUTINT(lookupTable);
                    return;

                case ImGearPseudocolorSchemes.RedGreenBlue:
                    LoadRGB8_PETLUTINT(lookupTable);
                    return;

                case ImGearPseudocolorSchemes.Thermal:
                    LoadRGB8_HOTMETEORLUTINT(lookupTable);
                    return;

                case ImGearPseudocolorSchemes.BrightRainbow:
                    LoadRGB8_COOLMETEORLUTINT(lookupTable);
                    return;

                case ImGearPseudocolorSchemes.Default:
                default:
                    LoadRGB8_MOVELUTINT(lookupTable);
                    return;
            }
        }

        /// <summary> 
        /// Builds a color limits Palette used in displaying color limits images. 
        /// Enabling you to build an RGB palette to enhance the image's intensity ranges in color.
        /// </summary> 
        /// <remarks> 
        /// When an image bit depth is above 8 bits per pixel, the image is termed a greyscale image. These images rely on a
        /// color limits palette that can be leveraged as a display lookup table (LUT) which is held in the display component
        /// of ImageGear. This LUT is a non-destructive background palette that transforms greyscale images for display on a monitor.  
        /// 
        /// Color limits method is  used in Medical Imaging a method by which grey scale images
        /// are enhanced in color for easier interpretation of the image contents..
        /// Color limit is the enhancement of images in color based on the intensity ranges of the image.
        /// </remarks>
        /// <param name="lowThreshold">Gray pixel values less than or equal to are colored with <c>lowFillColor</c>.</param>
        /// <param name="lowFillColor">All gray colors con the real line of input pixel values less than or equal to lowThreshold are colored with lowFillColor.</param>
        /// <param name="highThreshold">Gray pixel values greater than or equal to are colored with <c>highFillColor</c>.</param>
        /// <param name="highFillColor">All gray colors on the real line of input pixel values greater than or equal to highThreshold are colored with highFillColor.</param>
        /// <param name="lookupTable">The lookup table used to build the color limits palette.</param>
        public static void BuildColorLimitsLUT(Int32 lowThreshold, ImGearPixel lowFillColor, Int32 highThreshold, ImGearPixel highFillColor, ImGearRGBLUT lookupTable)
        {
            if (!IsRGB8LutINT(lookupTable))
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidParameter, "Only 8 bit grayscale LUTs are supported.");
            }

            if (lowFillColor.ChannelCount != 3 || lowFillColor.BitsPerChannel != 8)
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidParameter, "the low fill pixel must be one instance of the three-channels eight bits per channel pixel format (RGB).");
            }

            if (highFillColor.ChannelCount != 3 || highFillColor.BitsPerChannel != 8)
            {
                ImGearException.ThrowError(ImGearErrorCodes.InvalidParameter, "the high fill pixel must be one instance of the three-channels eight bits per channel pixel format (RGB).");
            }

            int indx = 0;
            for (; indx <= lowThreshold; indx++)
            {
                lookupTable.RedLUT[indx] = lowFillColor[0];
                lookupTable.GreenLUT[indx] = lowFillColor[1];
                lookupTable.BlueLUT[indx] = lowFillColor[2];
            }
            for (; indx < highThreshold; indx++)
                lookupTable.BlueLUT[indx] = lookupTable.GreenLUT[indx] = lookupTable.RedLUT[indx] = (byte)indx;
            for (; indx < 256; indx++)
            {
                lookupTable.RedLUT[indx] = highFillColor[0];
                lookupTable.GreenLUT[indx] = highFillColor[1];
                lookupTable.BlueLUT[indx] = highFillColor[2];
            }
        }

        #endregion


        internal class ADC
        {
            public ADC()
            {
            }

            public int GroupID = 0;
            public string Name = "";
            public IImGearRGBQuad Color;


            /// <summary>
            /// Get the value for the group color.
            /// </summary>
            public static IImGearRGBQuad GetGroupDataNodeColorINT(string groupName, ADC[] ADCList)
            {
                foreach (ADC adc in ADCList)
                {
                    if (adc != null)
                    {
                        if (adc.Name == groupName)
                        {
                            return adc.Color;
                        }
                    }
                }
                return null;
            }

            /// <summary>
            /// Set the value for the group color.
            /// </summary>
            public static void SetGroupDataNodeColorINT(string groupName, ADC[] ADCList, IImGearRGBQuad color)
            {
                foreach (ADC adc in ADCList)
                {
                    if (adc != null)
                    {
                        if (adc.Name == groupName && adc.Color == null)
                        {
                            adc.Color = color;
                        }
                    }
                }
            }
        }
    }
}
