using System;

namespace ImageGear.ART
{
	/// <summary>
	/// Walks the mark IDs of a page.
	/// </summary>
	public interface IImGearARTMarkIDEnumerator
	{
		bool MoveNext();

		object Current { get; }

		void Reset();
	}
}
