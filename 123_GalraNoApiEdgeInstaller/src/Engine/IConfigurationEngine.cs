/*
 * Contract for upserting connection strings and app settings in a configuration XmlDocument.
 */
using System.Xml;

namespace GalraNo.Api.Edge.Installer.Engine
{
	public interface IConfigurationEngine
	{
		bool SetConnectionString(XmlDocument doc, string name, string connectionString);

		bool SetAppSetting(XmlDocument doc, string name, string value);
	}
}
