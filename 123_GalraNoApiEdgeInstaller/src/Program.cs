/*
 * Builds a StructureMap container from the Bootstrap registry, resolves the installer manager,
 * runs it with the arguments, and waits for Enter.
 */
using System;

using GalraNo.Api.Edge.Installer.Manager;
using GalraNo.Api.Edge.Installer.Startup;

using StructureMap;

namespace GalraNo.Api.Edge.Installer
{
	internal class Program
	{
		private static void Main(string[] args)
		{
			Container.For<Bootstrap>().GetInstance<InstallerManager>().Start(args);
			// Keeps the console window open so the user can read the final messages.
			Console.ReadLine();
		}
	}
}
