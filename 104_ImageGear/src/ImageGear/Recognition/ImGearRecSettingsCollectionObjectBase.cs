using A;
using ImageGear.Core;

namespace ImageGear.Recognition
{
	/// <summary>
	/// Base class for settings collections; holds a recognition handle.
	/// </summary>
	public abstract class ImGearRecSettingsCollectionObjectBase
	{
		private NativeHandle m_objHandle;

		/// <summary>
		/// A new collection starts with an unallocated handle of zero; reading Value on it returns
		/// zero without error.
		/// </summary>
		internal ImGearRecSettingsCollectionObjectBase()
			: base()
		{
			m_objHandle = new NativeHandle();
		}

		internal NativeHandle Handle
		{
			get
			{
				return m_objHandle;
			}
			// Replacing the handle does not free the previous one.
			set
			{
				m_objHandle = value;
			}
		}
	} // class ImGearRecSettingsCollectionObjectBase
} // namespace ImageGear.Recognition
