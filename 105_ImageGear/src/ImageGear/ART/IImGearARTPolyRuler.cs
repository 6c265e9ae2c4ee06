using System;
using ImageGear.Core;

namespace ImageGear.ART
{
	/// <summary>
	/// The members of a poly-ruler mark that are shared by its mark classes.
	/// </summary>
	public interface IImGearARTPolyRuler
	{
	}
}
