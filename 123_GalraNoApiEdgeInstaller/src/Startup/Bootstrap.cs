/*
 * A StructureMap registry that scans this assembly so each interface IName resolves to its class
 * Name.
 */
using StructureMap;

namespace GalraNo.Api.Edge.Installer.Startup
{
	public class Bootstrap : Registry
	{
		public Bootstrap()
		{
			Scan(g =>
			{
				g.TheCallingAssembly();
				g.WithDefaultConventions();
			});
		}
	}
}
