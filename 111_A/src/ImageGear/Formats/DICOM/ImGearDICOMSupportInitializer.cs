using ImageGear.Core;

namespace ImageGear.Formats.DICOM
{
    /// <summary>
    /// Makes the DICOM support ready before ImGearDICOM is used: registers the DICOM metadata
    /// dictionary (FEC, over the base records of the elements the reader and writer name), which
    /// tells the writer and the implicit-VR reader each element's value representation.
    /// </summary>
    internal static class ImGearDICOMSupportInitializer
    {
        private static readonly object sync = new object();

        private static bool initialized;

        internal static void Initialize()
        {
            lock (sync)
            {
                if (initialized)
                {
                    return;
                }
                ImGearMetadataDictionary.Add(new global::A.FEC(ImGearMetadataFormats.DICOM, ImGearMetadataFormats.DICOM.ToString(), BaseRecords()));
                initialized = true;
            }
        }

        /// <summary>
        /// One record for each element of ImGearDICOMTagsIDs: its value representation and
        /// maximum multiplicity (0 for any), as the DICOM data dictionary gives them.
        /// </summary>
        private static ImGearDICOMMetadataDictRecord[] BaseRecords()
        {
            return new ImGearDICOMMetadataDictRecord[]
            {
                Record(ImGearDICOMTagsIDs.CommandGroupLength, ImGearDICOMValueRepresentations.UnsignedLong, 1),
                Record(ImGearDICOMTagsIDs.FileMetaInformationGroupLength, ImGearDICOMValueRepresentations.UnsignedLong, 1),
                Record(ImGearDICOMTagsIDs.FileMetaInformationVersion, ImGearDICOMValueRepresentations.OtherByteString, 1),
                Record(ImGearDICOMTagsIDs.MediaStorageSOPClassUID, ImGearDICOMValueRepresentations.UniqueIdentifier, 1),
                Record(ImGearDICOMTagsIDs.MediaStorageSOPInstanceUID, ImGearDICOMValueRepresentations.UniqueIdentifier, 1),
                Record(ImGearDICOMTagsIDs.TransferSyntaxUID, ImGearDICOMValueRepresentations.UniqueIdentifier, 1),
                Record(ImGearDICOMTagsIDs.ImplementationClassUID, ImGearDICOMValueRepresentations.UniqueIdentifier, 1),
                Record(ImGearDICOMTagsIDs.ImplementationVersionName, ImGearDICOMValueRepresentations.ShortString, 1),
                Record(ImGearDICOMTagsIDs.SourceApplicationEntityTitle, ImGearDICOMValueRepresentations.ApplicationEntity, 1),
                Record(ImGearDICOMTagsIDs.SpecificCharacterSet, ImGearDICOMValueRepresentations.CodeString, 0),
                Record(ImGearDICOMTagsIDs.CodeValue, ImGearDICOMValueRepresentations.ShortString, 1),
                Record(ImGearDICOMTagsIDs.PatientName, ImGearDICOMValueRepresentations.PersonName, 1),
                Record(ImGearDICOMTagsIDs.PatientID, ImGearDICOMValueRepresentations.LongString, 1),
                Record(ImGearDICOMTagsIDs.NumberOfWaveformChannels, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.NumberOfWaveformSamples, ImGearDICOMValueRepresentations.UnsignedLong, 1),
                Record(ImGearDICOMTagsIDs.SamplingFrequency, ImGearDICOMValueRepresentations.DecimalString, 1),
                Record(ImGearDICOMTagsIDs.ChannelDefinitionSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.ChannelSourceSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.ChannelSensitivity, ImGearDICOMValueRepresentations.DecimalString, 1),
                Record(ImGearDICOMTagsIDs.ChannelSensitivityUnitsSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.SamplesPerPixel, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.PhotometricInterpretation, ImGearDICOMValueRepresentations.CodeString, 1),
                Record(ImGearDICOMTagsIDs.PlanarConfiguration, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.NumberOfFrames, ImGearDICOMValueRepresentations.IntegerString, 1),
                Record(ImGearDICOMTagsIDs.Rows, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.Columns, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.PixelSpacing, ImGearDICOMValueRepresentations.DecimalString, 2),
                Record(ImGearDICOMTagsIDs.PixelAspectRatio, ImGearDICOMValueRepresentations.IntegerString, 2),
                Record(ImGearDICOMTagsIDs.BitsAllocated, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.BitsStored, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.HighBit, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.PixelRepresentation, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.SmallestImagePixelValue, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.LargestImagePixelValue, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.SmallestPixelValueInSeries, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.LargestPixelValueInSeries, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.PixelPaddingValue, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.WindowCenter, ImGearDICOMValueRepresentations.DecimalString, 0),
                Record(ImGearDICOMTagsIDs.WindowWidth, ImGearDICOMValueRepresentations.DecimalString, 0),
                Record(ImGearDICOMTagsIDs.RescaleIntercept, ImGearDICOMValueRepresentations.DecimalString, 1),
                Record(ImGearDICOMTagsIDs.RescaleSlope, ImGearDICOMValueRepresentations.DecimalString, 1),
                Record(ImGearDICOMTagsIDs.RedPaletteColorLookupTableDescriptor, ImGearDICOMValueRepresentations.UnsignedShort, 3),
                Record(ImGearDICOMTagsIDs.GreenPaletteColorLookupTableDescriptor, ImGearDICOMValueRepresentations.UnsignedShort, 3),
                Record(ImGearDICOMTagsIDs.BluePaletteColorLookupTableDescriptor, ImGearDICOMValueRepresentations.UnsignedShort, 3),
                Record(ImGearDICOMTagsIDs.RedPaletteColorLookupTableData, ImGearDICOMValueRepresentations.OtherWordString, 1),
                Record(ImGearDICOMTagsIDs.GreenPaletteColorLookupTableData, ImGearDICOMValueRepresentations.OtherWordString, 1),
                Record(ImGearDICOMTagsIDs.BluePaletteColorLookupTableData, ImGearDICOMValueRepresentations.OtherWordString, 1),
                Record(ImGearDICOMTagsIDs.ModalityLUTSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.LUTDescriptor, ImGearDICOMValueRepresentations.UnsignedShort, 3),
                Record(ImGearDICOMTagsIDs.LUTData, ImGearDICOMValueRepresentations.OtherWordString, 0),
                Record(ImGearDICOMTagsIDs.VOILUTSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.SoftcopyVOILUTSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.ImageHorizontalFlip, ImGearDICOMValueRepresentations.CodeString, 1),
                Record(ImGearDICOMTagsIDs.ImageRotation, ImGearDICOMValueRepresentations.UnsignedShort, 1),
                Record(ImGearDICOMTagsIDs.DisplayedAreaTopLeftHandCorner, ImGearDICOMValueRepresentations.SignedLong, 2),
                Record(ImGearDICOMTagsIDs.DisplayedAreaBottomRightHandCorner, ImGearDICOMValueRepresentations.SignedLong, 2),
                Record(ImGearDICOMTagsIDs.DisplayedAreaSelectionSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.PresentationLutSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.PresentationLutShape, ImGearDICOMValueRepresentations.CodeString, 1),
                Record(ImGearDICOMTagsIDs.WaveformSequence, ImGearDICOMValueRepresentations.SequenceOfItems, 1),
                Record(ImGearDICOMTagsIDs.WaveformData, ImGearDICOMValueRepresentations.OtherWordString, 1),
                Record(ImGearDICOMTagsIDs.PixelData, ImGearDICOMValueRepresentations.OtherWordString, 1),
                Record(ImGearDICOMTagsIDs.Item, ImGearDICOMValueRepresentations.Unknown, 1),
            };
        }

        private static ImGearDICOMMetadataDictRecord Record(ImGearDICOMTagsIDs tag, ImGearDICOMValueRepresentations valueRepresentation, int maxValueMultiplicity)
        {
            return new ImGearDICOMMetadataDictRecord((int)tag, tag.ToString(), valueRepresentation, maxValueMultiplicity);
        }
    }
}
