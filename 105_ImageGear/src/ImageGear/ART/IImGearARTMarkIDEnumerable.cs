using System;

namespace ImageGear.ART
{
	/// <summary>
	/// A collection of marks that can be walked by mark ID.
	/// </summary>
	public interface IImGearARTMarkIDEnumerable
	{
		IImGearARTMarkIDEnumerator GetEnumerator();
	}
}
