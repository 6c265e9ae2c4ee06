using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace GalraNo.ServiceManager.BL.Console.Configuration
{
    /// <summary>
    /// Reads and writes the managed servers, Servers.xml in the repository folder.
    /// </summary>
    public static class ServerManagementHelpers
    {
        public const string FileName = "Servers.xml";

        /// <summary>No repository or no file yet gives no servers.</summary>
        public static IEnumerable<Server> Load(string repository)
        {
            string path = FilePath(repository);
            if (path == null || !File.Exists(path)) return new Server[0];
            return XElement.Load(path).Elements("server").Select(e => new Server(
                (string)e.Attribute("name"),
                IPAddress.Parse((string)e.Attribute("address")),
                (string)e.Attribute("credential") ?? String.Empty,
                (bool?)e.Attribute("validated") ?? false)).ToArray();
        }

        public static void Save(string repository, IEnumerable<Server> servers)
        {
            Directory.CreateDirectory(repository);
            new XElement("servers", servers.Select(s => new XElement("server",
                new XAttribute("name", s.Name),
                new XAttribute("address", s.Address.ToString()),
                new XAttribute("credential", s.CredentialName ?? String.Empty),
                new XAttribute("validated", s.Validated)))).Save(FilePath(repository));
        }

        internal static string FilePath(string repository)
        {
            return String.IsNullOrEmpty(repository) ? null : Path.Combine(repository, FileName);
        }
    }

    /// <summary>
    /// Reads and writes the network credentials, NetworkCredentials.xml in the repository folder.
    /// </summary>
    public static class NetworkCredentialHelpers
    {
        public const string FileName = "NetworkCredentials.xml";

        public static IEnumerable<NetworkCredential> Load(string repository)
        {
            string path = String.IsNullOrEmpty(repository) ? null : Path.Combine(repository, FileName);
            if (path == null || !File.Exists(path)) return new NetworkCredential[0];
            return XElement.Load(path).Elements("credential").Select(e => new NetworkCredential(
                (string)e.Attribute("name"),
                (string)e.Attribute("username"),
                (string)e.Attribute("password"),
                (string)e.Attribute("domain"))).ToArray();
        }

        public static void Save(string repository, IEnumerable<NetworkCredential> credentials)
        {
            Directory.CreateDirectory(repository);
            new XElement("credentials", credentials.Select(c => new XElement("credential",
                new XAttribute("name", c.Name),
                new XAttribute("username", c.Username ?? String.Empty),
                new XAttribute("password", c.Password ?? String.Empty),
                new XAttribute("domain", c.Domain ?? String.Empty)))).Save(Path.Combine(repository, FileName));
        }

        /// <summary>Null when no credential has that name.</summary>
        public static NetworkCredential Find(string repository, string name)
        {
            return Load(repository).FirstOrDefault(c => c.Name == name);
        }
    }
}
