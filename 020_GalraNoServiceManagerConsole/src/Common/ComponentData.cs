using GalraNo.ServiceManager.Plugin.Framework;

namespace GalraNo.ServiceManager.Console.Common
{
	/// <summary>
	/// A component the console can install: a plugin, by its description.
	/// </summary>
	public class ComponentData
	{
		public ComponentData(string description, PluginBase plugin)
		{
			Description = description;
			Plugin = plugin;
		}

		public string Description { get; private set; }
		public PluginBase Plugin { get; private set; }

		public override string ToString()
		{
			return Description;
		}
	}
}
