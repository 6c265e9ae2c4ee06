using System;

namespace AnnotationConversion
{
	/// <summary>
	/// The storage kind of a mark: which XML element (ItemChoiceType) and which mark class hold it.
	/// </summary>
	internal enum MarkKind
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
		K,
		L,
		M,
		N,
		O,
		P,
		Q,
		R,
		S,
		T,
		None = A,
		Ellipse = B,
		Audio = C,
		Button = D,
		Protractor = E,
		Polygon = F,
		Rectangle = G,
		Text = H,
		Freeline = I,
		Encryption = J,
		Line = K,
		HotSpot = L,
		RichText = M,
		Image = N,
		Ruler = O,
		Point = P,
		Curve = Q,
		PolyRuler = R,
		PopupText = S,
		Custom = T
	}
}
