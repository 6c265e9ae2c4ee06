namespace ImageGear.Formats.IPTC
{
	/// <summary>
	/// The tag of the root of an IPTC metadata tree, whose children are the records.
	/// </summary>
	public enum ImGearIPTCTags : int
	{
		/// <summary>The root of the tree: above every dataset number.</summary>
		LastTag						= 256,
	}

	/// <summary>
	/// IPTC The dataset numbers of the Envelope Record (record 1).
	/// </summary>
	public enum ImGearIPTCRecord1EnvDatasetTags : int
	{
		ModelVersion				= 0,
		Destination					= 5,
		FileFormat					= 20,
		FileFormatVersion			= 22,
		ServiceIdentifier			= 30,
		EnvelopeNumber				= 40,
		ProductID					= 50,
		EnvelopePriority			= 60,
		DateSent					= 70,
		TimeSent					= 80,
		CodedCharacterSet			= 90,
		UNO							= 100,
		ARMIdentifier				= 120,
		ARMVersion					= 122,
	}

	/// <summary>
	/// IPTC The dataset numbers of the Application Record (record 2).
	/// </summary>
	public enum ImGearIPTCRecord2AppDatasetTags : int
	{
		Record2Version				= 0,
		ObjectTypeReference			= 3,
		ObjectAttributeReference	= 4,
		ObjectName					= 5,
		EditStatus					= 7,
		EditorialUpdate				= 8,
		Urgency						= 10,
		SubjectReference			= 12,
		Category					= 15,
		SupplementalCategory		= 20,
		FixtureIdentifier			= 22,
		Keywords					= 25,
		ContentLocationCode			= 26,
		ContentLocationName			= 27,
		ReleaseDate					= 30,
		ReleaseTime					= 35,
		ExpirationDate				= 37,
		ExpirationTime				= 38,
		SpecialInstructions			= 40,
		ActionAdvised				= 42,
		ReferenceService			= 45,
		ReferenceDate				= 47,
		ReferenceNumber				= 50,
		DateCreated					= 55,
		TimeCreated					= 60,
		DigitalCreationDate			= 62,
		DigitalCreationTime			= 63,
		OriginatingProgram			= 65,
		ProgramVersion				= 70,
		ObjectCycle					= 75,
		BYLine						= 80,
		BYLineTitle					= 85,
		City						= 90,
		Sublocation					= 92,
		ProvinceState				= 95,
		CountryPrimaryLocationCode	= 100,
		CountryPrimaryLocationName	= 101,
		OriginalTransmissionReference = 103,
		Headline					= 105,
		Credit						= 110,
		Source						= 115,
		CopyrightNotice				= 116,
		Contact						= 118,
		CaptionAbstract				= 120,
		WriterEditor				= 122,
		RasterizedCaption			= 125,
		ImageType					= 130,
		ImageOrientation			= 131,
		LanguageIdentifier			= 135,
		AudioType					= 150,
		AudioSamplingRate			= 151,
		AudioSamplingResolution		= 152,
		AudioDuration				= 153,
		AudioOutcue					= 154,
		ObjectDataPreviewFileFormat	= 200,
		ObjectDataPreviewFileFormatVersion = 201,
		ObjectDataPreviewData		= 202,
	}

	/// <summary>
	/// IPTC The dataset numbers of the Digital Newsphoto Parameter Record (record 3).
	/// </summary>
	public enum ImGearIPTCRecord3PhotoDatasetTags : int
	{
		Record3Version				= 0,
		PictureNumber				= 10,
		PixelsPerLine				= 20,
		NumberOfLines				= 30,
		PixelSizeInScanningDirection = 40,
		PixelSizePerpendicularToScanningDirection = 50,
		SupplementType				= 55,
		ColourRepresentation		= 60,
		InterchangeColourSpace		= 64,
		ColourSequence				= 65,
		ICCInputColourProfile		= 66,
		ColourCalibrationMatrixTable = 70,
		LookupTable					= 80,
		NumberOfIndexEntries		= 84,
		ColourPalette				= 85,
		NumberOfBitsPerSample		= 86,
		SamplingStructure			= 90,
		ScanningDirection			= 100,
		ImageRotation				= 102,
		DataCompressionMethod		= 110,
		QuantisationMethod			= 120,
		EndPoints					= 125,
		ExcursionTolerance			= 130,
		BitsPerComponent			= 135,
		MaximumDensityRange			= 140,
		GammaCompensatedValue		= 145,
	}

	/// <summary>
	/// IPTC The dataset numbers of the Pre-ObjectData Descriptor Record (record 7).
	/// </summary>
	public enum ImGearIPTCRecord7PreObjDatasetTags : int
	{
		SizeMode					= 10,
		MaxSubfileSize				= 20,
		ObjectDataSizeAnnounced		= 90,
		MaximumObjectDataSize		= 95,
	}

	/// <summary>
	/// IPTC The dataset numbers of the Post-ObjectData Descriptor Record (record 9).
	/// </summary>
	public enum ImGearIPTCRecord9PostObjDatasetTags : int
	{
		ConfirmedObjectDataSize		= 10,
	}
}
