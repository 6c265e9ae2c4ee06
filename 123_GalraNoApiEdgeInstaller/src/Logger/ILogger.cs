/*
 * Contract for writing an informational message to the installer log.
 */
namespace GalraNo.Api.Edge.Installer.Logger
{
	public interface ILogger
	{
		void Info(string message);
	}
}
