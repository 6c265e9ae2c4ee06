namespace A
{
	/// <summary>
	/// The alignment of a preserveAspectRatio value (QWD): A unknown, B none, then C to K the nine
	/// alignments from the minimum x and y to the maximum x and y, x varying first.
	/// </summary>
	internal enum DKE
	{
		A,
		B,
		C,
		D,
		E,
		F,
		G,
		H,
		I,
		J,
		K
	}
}
