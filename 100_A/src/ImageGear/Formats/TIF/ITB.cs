/*
 * Factory for MTB, the PackBits strip codec; A builds it from the image, directory and property
 * bag, and B reports this factory's strip codec type.
 */
using System;

using ImageGear.Core;
using A;

namespace ImageGear.Formats.TIF
{
	#region class ImGearPackBitsCodecFactory

	/// <summary>
	/// Summary description for ImGearPackBitsCodecFactory.
	/// </summary>
	internal class ITB : GTB.DTB
	{
		#region constructor
		public ITB()
		{
		}
		#endregion

		#region method ImGearPackBitsCodecFactory.Create
		public override GTB.ETB A(
			ImGearDIB image, 
			GTB.WSB directory, 
			FH stream,  
			FX propBag,
			EQ isect)
		{
			// MTB picks its row handler in its constructor, so an unsupported channel depth throws
			// here rather than while a strip is written.
			return new MTB(image, directory, propBag);
		}
		#endregion

		#region properties
		#region property ImGearPackBitsCodecFactory.Type

		public override GTB.StripCodecType B
		{
			get { return GTB.StripCodecType.LZW; }
		}
		#endregion
		#endregion
	}
	#endregion
}
