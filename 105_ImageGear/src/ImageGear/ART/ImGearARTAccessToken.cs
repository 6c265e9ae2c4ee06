namespace ImageGear.ART
{
	/// <summary>
	/// Defines the ImGearARTAccessToken class. ImGearARTAccessToken provide an abstraction
	/// of user access rights for managed code.  This class is used internally as
	/// an abstract base class only.
    /// 
    /// </summary>
    /// <seealso cref="ImGearARTAccessRights"/>
	public abstract class ImGearARTAccessToken
	{
		// this class is used internally as an abstract base class only
		protected ImGearARTAccessToken()
		{
		}
	}
}
