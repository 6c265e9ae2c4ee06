namespace A
{
	/// <summary>
	/// The animated input reference of FDE (GIE is one). No caller uses a member of it.
	/// </summary>
	internal interface MFE
	{
	}
}
