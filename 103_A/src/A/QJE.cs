namespace A
{
	/// <summary>
	/// Where on the keyboard the key of a keyboard event (TDE) lies. No caller names a value of it.
	/// </summary>
	internal enum QJE
	{
	}
}
