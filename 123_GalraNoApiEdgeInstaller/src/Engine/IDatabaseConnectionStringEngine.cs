/*
 * Contract for prompting for and verifying the main and audit connection strings, and for the
 * service name.
 */
namespace GalraNo.Api.Edge.Installer.Engine
{
	public interface IDatabaseConnectionStringEngine
	{
		string DatabaseServer { get; set; }
		string DatabaseName { get; set; }

		string CreateDatabaseConnectionString();
		string CreateAuditDatabaseConnectionString();
		string GetServiceName();
	}
}
