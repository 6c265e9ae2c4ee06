/*
 * Contract for the install-mode check, the service prerequisite checks, the continue prompt, and
 * service registration.
 */
namespace GalraNo.Api.Edge.Installer.Engine
{
	public interface IInstallerEngine
	{
		bool IsBeingInstalled(string[] args);

		bool ValidatePreRequisites(string name);

		bool ContinueWithoutPreRequisites();

		bool InstallService();
	}
}
