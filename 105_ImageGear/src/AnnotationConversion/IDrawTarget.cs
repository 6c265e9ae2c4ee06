using System;
using System.Drawing;

namespace AnnotationConversion
{
	/// <summary>
	/// A target marks are drawn on: it hands out its graphics.
	/// </summary>
	internal interface IDrawTarget
	{
		Graphics GetGraphics();
	}
}
