/*
 * Inserts or updates entries in an in-memory .NET configuration XmlDocument, under its
 * connectionStrings and appSettings sections. Each public setter first makes sure its section
 * exists directly under /configuration, then looks for a matching add element and creates one if
 * needed, then overwrites that element's value attribute. Any exception is logged and turned into
 * a false result instead of being thrown. Nothing here writes to disk, so the caller must save the
 * document afterwards.
 */
using System;
using GalraNo.Api.Edge.Installer.Logger;
using System.Xml;

namespace GalraNo.Api.Edge.Installer.Engine
{
	public class ConfigurationEngine : IConfigurationEngine
	{
		private readonly ILogger m_Logger;

		public ConfigurationEngine(ILogger logger)
		{
			m_Logger = logger;
		}
		/// <summary>
		/// Matches add elements by their "name" attribute and writes "connectionString". Calling it
		/// again with the same name replaces the value and does not add a second entry.
		/// </summary>
		public bool SetConnectionString(XmlDocument doc, string name, string connectionString)
		{
			try
			{
				// Returns false when the document has no /configuration root, because the section
				// cannot be created without it.
				if (!AddElementIfNotExists(doc, "/configuration", "connectionStrings"))
				{
					return false;
				}

				// find item, create if required
				var el = doc.SelectSingleNode(string.Format("/configuration/connectionStrings/add[@name='{0}']", name)) as XmlElement;

				if (el == null)
				{
					// The cast cannot see null here, because AddElementIfNotExists has just
					// confirmed that the section exists.
					var cs = (XmlElement) doc.SelectSingleNode("/configuration/connectionStrings");
					el = doc.CreateElement("add");
					el.SetAttribute("name", name);
					cs.AppendChild(el);
				}

				el.SetAttribute("connectionString", connectionString);

				return true;
			}
			catch (Exception e)
			{
				m_Logger.Info(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Matches add elements by their "key" attribute and writes "value"; returns false on failure.
		/// </summary>
		public bool SetAppSetting(XmlDocument doc, string name, string value)
		{
			try
			{
				if (!AddElementIfNotExists(doc, "/configuration", "appSettings"))
				{
					return false;
				}

				// find item, create if required
				var el = doc.SelectSingleNode(string.Format("/configuration/appSettings/add[@key='{0}']", name)) as XmlElement;

				if (el == null)
				{
					var cs = (XmlElement) doc.SelectSingleNode("/configuration/appSettings");
					el = doc.CreateElement("add");
					el.SetAttribute("key", name);
					cs.AppendChild(el);
				}

				el.SetAttribute("value", value);

				return true;
			}
			catch (Exception e)
			{
				m_Logger.Info(e.Message);
				return false;
			}
		}

		/// <summary>
		/// Returns true if the child element already exists or has just been appended to the
		/// parent. Returns false only when the parent path matches nothing or an exception occurs.
		/// </summary>
		private bool AddElementIfNotExists(XmlDocument doc, string parentPath, string elementName)
		{
			try
			{
				var node = doc.SelectSingleNode(string.Format("{0}/{1}", parentPath, elementName));
				if (node != null)
				{
					return true;
				}

				var parentNode = doc.SelectSingleNode(parentPath);

				if (parentNode == null)
				{
					return false;
				}

				node = doc.CreateElement(elementName);
				parentNode.AppendChild(node);

				return true;
			}
			catch (Exception e)
			{
				m_Logger.Info(e.Message);
				return false;
			}
		}
	}
}
