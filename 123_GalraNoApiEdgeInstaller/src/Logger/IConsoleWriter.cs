/*
 * Contract for reporting an error message to the user.
 */
namespace GalraNo.Api.Edge.Installer.Logger
{
	public interface IConsoleWriter
	{
		void WriteError(string message);
	}
}
