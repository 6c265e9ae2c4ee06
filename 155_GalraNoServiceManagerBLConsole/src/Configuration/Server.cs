using System;
using System.Net;

namespace GalraNo.ServiceManager.BL.Console.Configuration
{
    /// <summary>
    /// A managed server as saved in the repository: its name, address, the network credential
    /// used to reach it, and whether its Remote Manager answered the last check.
    /// </summary>
    public class Server
    {
        public Server(string name, IPAddress address, string credentialName)
            : this(name, address, credentialName, true)
        {
        }

        public Server(string name, IPAddress address, string credentialName, bool validated)
        {
            Name = name;
            Address = address;
            CredentialName = credentialName;
            Validated = validated;
        }

        public string Name { get; private set; }
        public IPAddress Address { get; private set; }
        public string CredentialName { get; private set; }
        public bool Validated { get; set; }
    }

    /// <summary>
    /// A named account for reaching servers.
    /// </summary>
    public class NetworkCredential
    {
        public NetworkCredential(string name, string username, string password, string domain)
        {
            Name = name;
            Username = username;
            Password = password;
            Domain = domain;
        }

        public string Name { get; private set; }
        public string Username { get; private set; }
        public string Password { get; private set; }
        public string Domain { get; private set; }
    }
}
