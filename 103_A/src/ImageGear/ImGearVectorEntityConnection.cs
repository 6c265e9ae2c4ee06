using System;

namespace ImageGear
{
	namespace Vector
	{
		/// <summary>
		/// ImGearVectorEntityConnection class.
		/// </summary>
		public class ImGearVectorEntityConnection : ImGearVectorEntity
        {
			/// <summary>
			/// Internal constructor.
			/// </summary>
			/// <param name="entityHandle">Internal ImGearVector SDK handle.</param>
			internal ImGearVectorEntityConnection(IntPtr entityHandle)
				: base(entityHandle)
			{
			}
        }
    }
}
