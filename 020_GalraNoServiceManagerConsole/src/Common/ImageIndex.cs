namespace GalraNo.ServiceManager.Console.Common
{
	/// <summary>
	/// Indexes of GlobalSettings.SmallImageList, as ServiceManagerForm fills it.
	/// </summary>
	public enum Resources_Images
	{
		folder1,
		server_16x16,
		up_16x16,
		down_16x16,
		gauge1,
		events1,
		multipleServers1,
		cube_blue,
		map1
	}

	/// <summary>
	/// Indexes of GlobalSettings.LargeImageList, as ServiceManagerForm fills it.
	/// </summary>
	public enum ImageIndex
	{
		SiteComponents = 18
	}
}
