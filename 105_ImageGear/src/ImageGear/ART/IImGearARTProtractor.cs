using System;
using ImageGear.Core;

namespace ImageGear.ART
{
	/// <summary>
	/// The members of a protractor mark that are shared by its mark classes.
	/// </summary>
	public interface IImGearARTProtractor
	{
		int AspectNumeratorX { get; }

		int AspectDenominatorX { get; }

		int AspectNumeratorY { get; }

		int AspectDenominatorY { get; }
	}
}
