using System;

namespace ImageGear.Formats.IPTC
{
	/// <summary>
	/// IPTC Specifies the action taken on this ObjectDataPreview in relation to a previously transmitted Object.
	/// </summary>
	public enum ImGearIPTCActionAdvised : int
	{
		/// <summary>Previously transmitted Object should no longer be used.</summary>
		ObjectKill = 0x01,  
		/// <summary>Previously transmitted Object has been replaced by the Object to which this ObjectDataPreview relates.</summary>
		ObjectReplace = 0x02,	 	
		/// <summary>Data in this Object should be appended to previously transmitted Object with the same Identifier.</summary>
		ObjectAppend = 0x03,	 	
		/// <summary>Previously transmitted Object identified by Object Reference provides additional content in a supplementary format.</summary>
		ObjectReference = 0x04,	 	
	};

	/// <summary>
	/// IPTC Indicates whether the Audio Object is one, two or multi-channel.
	/// </summary>
	public enum ImGearIPTCAudioChannelMode : int
	{
		/// <summary>No object data.</summary>
		NoObjectdata = 0,
		/// <summary>Monaural.</summary>
		Monaural	 = 1,
		/// <summary>Stereo.</summary>
		Stereo		 = 2,
	};

	/// <summary>
	/// IPTC Indicates the Audio Content Type of the Audio Object.
	/// </summary>
	public enum ImGearIPTCAudioContentType : int
	{
		/// <summary>Actuality. No editing.</summary>
		Actuality				   = 0,
		/// <summary>Question and answer session.</summary>
		QuestionAndAnswerSession   = 1,	
		/// <summary>Music transmitted by itself.</summary>
		MusicTransmittedByItself   = 2,	
		/// <summary>Response to a question.</summary>
		ResponseToAQuestion		   = 3,		
		/// <summary>Raw sound.</summary>
		RawSound				   = 4,
		/// <summary>Scener.</summary>
		Scener					   = 5,
		/// <summary>Text only.</summary>
		TextOnly				   = 6,
		/// <summary>Voicer.</summary>
		Voicer					   = 7,
		/// <summary>Wrap.</summary>
		Wrap					   = 8,
	};

	/// <summary>
	/// IPTC Denotes the method by which the Object Data have been compressed prior to being added to the IIM.
	/// </summary>
	public enum ImGearIPTCDataCompressionMethod					: int
	{	
		/// <summary>JPEG.</summary>
		JPEG						= 0x00010101,
		/// <summary>JFIF version 1.01.</summary>
		JFIF_1_01					= 0x00010201,
		/// <summary>JFIF version 1.02.</summary>
		JFIF_1_02					= 0x00010202,
		/// <summary>Hasselblad version 2.0.</summary>
		Hasselblad_2				= 0x00020201,
		/// <summary>Hasselblad version 3.0.</summary>
		Hasselblad_3				= 0x00020301,
	};

	/// <summary>
	/// IPTC Indicates whether the tone curves or image enhancement algorithms may have excursions into the reserved code values.
	/// </summary>
	public enum ImGearIPTCExcursionTolerance						: int
	{	
		/// <summary>Excursion into reserved code values is not allowed.</summary>
		NotAllowed					= 0x00,
		/// <summary>Tone curves or Image enhancement algorithms may have excursions into the reserved code values. This implies that a transform or clipping of data may be required by the recipient on arrival.</summary>
		MayOccur					= 0x01,
	}

	/// <summary>
	/// IPTC Indicates the file format for the Object in this Envelope Record.
	/// </summary>
	public enum ImGearIPTCFileFormatID						: int
	{
		/// <summary>No object data.</summary>
		NoObjectData							= 0,
		/// <summary>IPTC-NAA Digital Newsphoto Parameter Record.</summary>
		IPTCNAADigitalNewsphotoParameterRecord	= 0x0001,
		/// <summary>IPTC-7901 Recommended Message Format.</summary>
		IPTC7901RecommendedMessageFormat		= 0x0002,
		/// <summary>TIFF.</summary>
		TIFF									= 0x0003,
		/// <summary>Illustrator.</summary>
		Illustrator								= 0x0004,
		/// <summary>AppleSingle.</summary>
		AppleSingle								= 0x0005,
		/// <summary>NAA 89-3 (ANPA 1312).</summary>
		NAA_89_3_ANPA_1312						= 0x0006,
		/// <summary>MacBinary II.</summary>
		MacBinaryII								= 0x0007,
		/// <summary>UComFF.</summary>
		UCOFF									= 0x0008,
		/// <summary>UPI ANPA 1312 Variant.</summary>
		UPI_ANPA_1312_Variant					= 0x0009,
		/// <summary>UPI Download Message.</summary>
		UPIDownLoadMessage						= 0x000A,
		/// <summary>JFIF.</summary>
		JFIF									= 0x000B,
		/// <summary>PhotoCD.</summary>
		PhotoCD									= 0x000C,
		/// <summary>BMP.</summary>
		BMP										= 0x000D,
		/// <summary>WAV.</summary>
		WAV										= 0x000E,
		/// <summary>AVI.</summary>
		AVI										= 0x000F,
		/// <summary>Executable.</summary>
		Executable								= 0x0010,
		/// <summary>ZIP.</summary>
		ZIP										= 0x0011,
		/// <summary>AIFF.</summary>
		AIFF									= 0x0012,
		/// <summary>RIFF Wave.</summary>
		RIFFWave								= 0x0013,
		/// <summary>Freehand.</summary>
		Freehand								= 0x0014,
		/// <summary>HTML.</summary>
		HTML									= 0x0015,
		/// <summary>MPEG 2 Audio Layer2.</summary>
		MPEG2AudioLayer2						= 0x0016,
		/// <summary>MPEG 2 Audio Layer3.</summary>
		MPEG2AudioLayer3						= 0x0017,
		/// <summary>PDF.</summary>
		PDF										= 0x0018,
		/// <summary>NITF.</summary>
		NITF									= 0x0019,
		/// <summary>TAR.</summary>
		TAR										= 0x001A,
		/// <summary>TTNITF.</summary>
		TTNITF									= 0x001B,
		/// <summary>RBNITF.</summary>
		RBNITF									= 0x001C,
		/// <summary>CorelDraw.</summary>
		CorelDraw								= 0x001D,
	}

	/// <summary>
	/// IPTC This identifies the build up structure for the Data Unit and identifies any special timing structure such as that used within ITU-R Recommendation 601.
	/// </summary>
	public enum ImGearIPTCImageBuildUpStructure : int
	{
		/// <summary>Single Frame.</summary>
		SingleFrame					= 0,
		/// <summary>Frame sequential in multiple Objects, each Object corresponds to individual scan lines.</summary>
		FrameSequentialInMultipleObjects = 1,
		/// <summary>Frame sequential in one Object, scan lines in frame sequence.</summary>
		FrameSequentialInOneObject	= 2,
		/// <summary>Line sequential, scan lines for each colour component in a group together.</summary>
		LineSequential				= 3,
		/// <summary>Pixel sequential, within a line, pixels for each colour component are in a group.</summary>
		PixelSequential				= 4,
		/// <summary>Special interleaving structure.</summary>
		SpecialInterleavingStructure= 5
	};

	/// <summary>
	/// IPTC Defines the colour structure of the Object Data.
	/// </summary>
	public enum ImGearIPTCImageColourMode : int
	{
		/// <summary>Monochrome.</summary>
		Monochrome						= 0,
		/// <summary>Yellow component only.</summary>
		YellowComponent					= 1,
		/// <summary>Magenta component only.</summary>
		MagentaComponent				= 2,
		/// <summary>Cyan component only.</summary>
		CyanComponent					= 3,
		/// <summary>Black component only.</summary>
		BlackComponent					= 4,
		/// <summary>Red component only.</summary>
		RedComponent					= 5,
		/// <summary>Green component only.</summary>
		GreenComponent					= 6,
		/// <summary>Blue component only.</summary>
		BlueComponent					= 7,
		/// <summary>Text part of the image only.</summary>
		TextOnly						= 8,
		/// <summary>Full colour composite, frame sequential.</summary>
		FullColourCompositeFrameSequential		= 9,
		/// <summary>Full colour composite, line sequential.</summary>
		FullColourCompositeLineSequential		= 10,
		/// <summary>Full colour composite, pixel sequential.</summary>
		FullColourCompositePixelSequential		= 11,
		/// <summary>Full colour composite, special interleaving.</summary>
		FullColourCompositeSpecialInterleaving	= 12,
	}

	/// <summary>
	/// IPTC Describes the colour structure of the Data Unit.
	/// </summary>
	public enum ImGearIPTCImageComponentMode : int
	{
		/// <summary>No Object data.</summary>
		NoObjectData				= 0,
		/// <summary>The Image/Data Unit is a single component Image/Data Unit.</summary>
		SingleComponent				= 1,
		/// <summary>The Image/Data Unit is a two component composite Image/Data Unit.</summary>
		MultiComponent2				= 2,
		/// <summary>The Image/Data Unit is a three component composite Image/Data Unit.</summary>
		MultiComponent3				= 3,
		/// <summary>The Image/Data Unit is a four component composite Image/Data Unit.</summary>
		MultiComponent4				= 4,
		/// <summary>Multicomponent supplemental Objects.</summary>
		SupplementalObjects			= 9,
	}

	/// <summary>
	/// IPTC Specifies how the image is positioned in the frame. The orientation is to be specified for images where height is not equal to width, since otherwise the image is known to be a square.
	/// </summary>
	public enum ImGearIPTCImageOrientation : int
	{
		/// <summary>Portrait.</summary>
		Portrait					= 0,
		/// <summary>Landscape.</summary>
		Landscape					= 1,
		/// <summary>Square.</summary>
		Square						= 2,
	}

	/// <summary>
	/// IPTC Indicates in terms of a clockwise rotation the difference in direction between that of the top-left pixel of the image as defined in the Envelope Record and that of the top-left pixel of the image prior to any rotation.
	/// </summary>
	public enum ImGearIPTCImageRotation : int 
	{
		/// <summary>No rotation.</summary>
		NoRotation					= 0,
		/// <summary>90 degrees clockwise rotation.</summary>
		Rotation90Degrees			= 1,
		/// <summary>180 degrees clockwise rotation.</summary>
		Rotation180Degrees			= 2,
		/// <summary>270 degrees clockwise rotation.</summary>
		Rotation270Degrees			= 3,
	}

	/// <summary>
	/// IPTC Denotes the standard to which the data conform as CIE, YCbCr or sRGB.
	/// </summary>
	public enum ImGearIPTCInterchangeColourSpace : int
	{
		/// <summary>CIEXYZ.</summary>
		CIEXYZ						= 1,
		/// <summary>SMPTE RGB.</summary>
		SMPTERGB					= 2,
		/// <summary>YUV+K.</summary>
		YUV_K						= 3,
		/// <summary>Device dependent RGB.</summary>
		DeviceDependentRGB			= 4,
		/// <summary>Device dependent CMYK.</summary>
		DeviceDependentCMYK			= 5,
		/// <summary>CIE L*a*b + K.</summary>
		CIELab_K					= 6,
		/// <summary>YCbCr.</summary>
		YCbCr						= 7,
		/// <summary>sRGB.</summary>
		sRGB						= 8,
	}

	/// <summary>
	/// IPTC Provides a perspective on an object's content. Identifies the most important single attribute for searching, retrieving and categorising. (Normal Mode - only one attribute per Object).
	/// </summary>
	public enum ImGearIPTCObjectAttributeNumber : int
	{
		/// <summary>Current.</summary>
		Current									= 1,
		/// <summary>Analysis.</summary>
		Analysis								= 2,
		/// <summary>Archive material.</summary>
		ArchiveMaterial							= 3,
		/// <summary>Background.</summary>
		Background								= 4,
		/// <summary>Feature.</summary>
		Feature									= 5,
		/// <summary>Forecast.</summary>
		Forecast								= 6,
		/// <summary>History.</summary>
		History									= 7,
		/// <summary>Obituary.</summary>
		Obituary								= 8,
		/// <summary>Opinion.</summary>
		Opinion									= 9,
		/// <summary>Polls and surveys.</summary>
		PollsAndSurveys							= 10,
		/// <summary>Profile.</summary>
		Profile									= 11,
		/// <summary>Results, listings and tables</summary>
		ResultsListingsAndTables				= 12,
		/// <summary>Sidebar and supporting information.</summary>
		SideBarAndSupportingInformation			= 13,
		/// <summary>Summary.</summary>
		Summary									= 14,
		/// <summary>Transcript and verbatim.</summary>
		TranscriptAndVerbatim					= 15,
		/// <summary>Interview.</summary>
		Interview								= 16,
		/// <summary>From the scene.</summary>
		FromTheScene							= 17,
		/// <summary>Retrospective.</summary>
		Retrospective							= 18,
		/// <summary>Statistics.</summary>
		Statistics								= 19,
		/// <summary>Update.</summary>
		Update									= 20,
		/// <summary>Wrap-up.</summary>
		WrapUp									= 21,
		/// <summary>Press release</summary>
		PressRelease							= 22,
	}

	/// <summary>
	/// IPTC To what publishing cycle object's direction was adjusted to.
	/// </summary>
	public enum ImGearIPTCObjectCycle : int
	{
		/// <summary>Morning cycle.</summary>
		Morning							= 0,
		/// <summary>Evening cycle.</summary>
		Evening							= 1,
		/// <summary>Both cycles.</summary>
		Both							= 2
	}

	/// <summary>
	/// IPTC Indicates the general category of a news object. This is not intended to be used for routing or filtering purposes
	/// </summary>
	public enum ImGearIPTCObjectTypeNumber : int
	{
		/// <summary>News Object (Normal Mode - a Newsobject always contains one primary object and one or more secondary Objects.</summary>
		News							= 1,
		/// <summary>Data Object (Normal Mode - single data object only, no other Object to be included).</summary>
		Data							= 2,
		/// <summary>Advisory Object (Normal Mode - always refers to one or more previously transmitted object identified by the Object Reference Dataset</summary>
		Advisory						= 3,
	}

	/// <summary>
	/// IPTC Indentifies the quantisation method used to encode a particular colour value.
	/// </summary>
	public enum ImGearIPTCQuantisationMethod					: int
	{
		/// <summary>Linear reflectance/transmittance.</summary>
		LinearReflectance_Transmittance			= 0,
		/// <summary>Linear density.</summary>
		LinearDensity							= 1,
		/// <summary>IPTC Ref B.</summary>
		IPTCRefB								= 2,
		/// <summary>Linear dot percent.</summary>
		LinearDotPercent						= 3,
		/// <summary>AP Domestic Analogue.</summary>
		APDomesticAnalogue						= 4,
		/// <summary>Compression method specific.</summary>
		CompressionMethodSpecific				= 5,
		/// <summary>Specified by Colour Space Class.</summary>
		ColourSpaceSpecific						= 6,
		/// <summary>Gamma compensated.</summary>
		GammaCompensated						= 7,
	}

	/// <summary>
	/// IPTC Indentifies the sub-sampling structure.
	/// </summary>
	public enum ImGearIPTCSamplingStructure						: int
	{
		/// <summary>Orthogonal each component sampled the same number of times in each line and column.</summary>
		Orthogonal					= 0,
		/// <summary>Orthogonal 4:2:2 4 - CB and CR components four times less frequent in horizontal axis.</summary>
		Orthogonal_422_4			= 1,
		/// <summary>Defined within the compression process.</summary>
		DefinedWithinCompressionProcess		= 2,
	}

	/// <summary>
	/// IPTC Specifies the direction in which the Object Data are scanned.
	/// </summary>
	public enum ImGearIPTCScanningDirection : int 
	{
		/// <summary>Left to right, top to bottom.</summary>
		LeftToRight_TopToBottom		= 0,
		/// <summary>Right to left, top to bottom.</summary>
		RightToLeft_TopToBottom		= 1,
		/// <summary>Left to right, bottom to top.</summary>
		LeftToRight_BottomToTop		= 2,
		/// <summary>Right to left, bottom to top.</summary>
		RightToLeft_BottomToTop		= 3,
		/// <summary>Top to bottom, left to right.</summary>
		TopToBottom_LeftToRight		= 4,
		/// <summary>Bottom to top, left to right.</summary>
		BottomToTop_LeftToRight		= 5,
		/// <summary>Top to bottom, right to left.</summary>
		TopToBottom_RightToLeft		= 6,
		/// <summary>Bottom to top, right to left.</summary>
		BottomToTop_RightToLeft		= 7,
	}

	/// <summary>
	/// IPTC Indicates whether the size of the Object is known in advance or is estimated.
	/// </summary>
	public enum ImGearIPTCSizeMode : int
	{
		/// <summary>Not known.</summary>
		NotKnown					= 0,
		/// <summary>Known.</summary>
		Known						= 1,
	}

	/// <summary>
	/// IPTC Identifies the type of the supplementary image.
	/// </summary>
	public enum ImGearIPTCSupplementType : int
	{
		/// <summary>Main image.</summary>
		MainImage					= 0,
		/// <summary>Reduced resolution image.</summary>
		ReducedResolutionImage		= 1,
		/// <summary>Logo.</summary>
		Logo						= 2,
		/// <summary>Rasterized caption.</summary>
		RasterizedCaption			= 3,
	}

	/// <summary>
	/// IPTC The eight-digit Subject Reference Number: subject, subject matter and subject detail.
	/// </summary>
	public enum ImGearIPTCSubjectReferenceNumber : int
	{
	}
}
