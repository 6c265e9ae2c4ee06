/*
 * Extends MVD with a ulong BC and an MVD indexer named CC.
 */
namespace A;

internal interface VHE : MVD
{
	ulong BC { get; }

	[System.Runtime.CompilerServices.IndexerName("CC")]
	MVD this[ulong A] { get; }
}
