/*
 * Contract for running the installer with the command-line arguments.
 */
namespace GalraNo.Api.Edge.Installer.Manager
{
	public interface IInstallerManager
	{
		void Start(string[] args);
	}
}
