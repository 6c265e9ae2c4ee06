/*
 * Contract for writing one option value into the database configuration_options table.
 */
namespace GalraNo.Api.Edge.Installer.Engine
{
	public interface IDatabaseOperationEngine
	{
		bool UpdateConfigurationOptions(string connectionString, string appName, string instanceName, string keyName, string optionValue);
	}
}
