using System;
using ImageGear.Core;

namespace ImageGear.ART
{
	/// <summary>
	/// The members of a text mark that are shared by its mark classes.
	/// </summary>
	public interface IImGearARTText
	{
	}
}
