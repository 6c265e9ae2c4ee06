using System.Xml;

using GalraNo.Api.Edge.Installer.Engine;
using GalraNo.Api.Edge.Installer.Logger;

using Xunit;

namespace GalraNo.Api.Edge.Installer.Tests
{
	public class ConfigurationEngineTests
	{
		[Fact]
		public void Set_AddsMissingSectionsAndOverwrites_AndFailsWithoutConfigurationRoot()
		{
			var engine = new ConfigurationEngine(new Logger.Logger());
			var doc = new XmlDocument();
			doc.LoadXml("<configuration />");

			Assert.True(engine.SetConnectionString(doc, "Main", "a"));
			Assert.True(engine.SetConnectionString(doc, "Main", "b"));
			Assert.True(engine.SetAppSetting(doc, "HostName", "Edge"));
			Assert.Equal("<configuration><connectionStrings><add name=\"Main\" connectionString=\"b\" /></connectionStrings><appSettings><add key=\"HostName\" value=\"Edge\" /></appSettings></configuration>", doc.OuterXml);

			doc.LoadXml("<settings />");
			Assert.False(engine.SetConnectionString(doc, "Main", "a"));
			Assert.False(engine.SetAppSetting(doc, "HostName", "Edge"));
		}
	}
}
