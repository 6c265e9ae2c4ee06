/*
 * Declares the JPEG 2000 option enums: CPU optimization, codestream or file format, lossy or
 * lossless, mode, filter, progression order and code-block style flags.
 */
namespace ImageGear.Formats.JPEG2K
{
	public enum ImGearJPEG2KCpuOptimizationMode
	{
		EnableAll, DisableAll, DisableMmx, DisablePentium2, DisablePentium3, DisablePentium4
	}


	public enum ImGearJPEG2KType
	{
		CODESTREAM, FILE_FORMAT
	}


	public enum ImGearJPEG2KCompressions
	{
		LOSSY, LOSSLESS
	}


	public enum ImGearJPEG2KModes
	{
		FAST, FUSSY, RESILIENT
	}


	public enum ImGearJPEG2KFilters
	{
		/// <summary>
		/// AUTO is -1, so REVERSIBLE is 0 and IRREVERSIBLE is 1.
		/// </summary>
		AUTO = -1, REVERSIBLE, IRREVERSIBLE
	}


	public enum ImGearJPEG2KProgressionOrders
	{
		LRCP, RLCP, RPCL, PCRL, CPRL
	}


	public enum ImGearJPEG2KCodeBlockStyles
	{
		/// <summary>
		/// Each style is a single bit, so styles combine with OR; BYPASS | CAUSAL is 0x9.
		/// </summary>
		ALL_OFF = 0, BYPASS = 0x1, RESET = 0x2, RESTART = 0x4, CAUSAL = 0x8, 
		ERTERM = 0x10, SEGMARK = 0x20
	}
}
