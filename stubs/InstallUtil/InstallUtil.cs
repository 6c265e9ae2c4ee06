// Stand-in for the .NET Framework's InstallUtil.exe: runs the installers of the assembly named on the
// command line in one transaction and records the services it installed in <assembly>.InstallState
// beside it. Failures are printed with their exception, as InstallUtil prints them.
using System;
using System.Collections;
using System.ComponentModel;
using System.Configuration.Install;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;

namespace InstallUtil
{
	internal class Program
	{
		private static int Main(string[] args)
		{
			var path = Path.GetFullPath(args[0]);
			var installer = new TransactedInstaller();
			var types = Assembly.LoadFrom(path).GetTypes().Where(o => o.GetCustomAttributes(typeof(RunInstallerAttribute), false).Cast<RunInstallerAttribute>().Any(a => a.RunInstaller));
			installer.Installers.AddRange(types.Select(o => (Installer) Activator.CreateInstance(o)).ToArray());
			installer.Context = new InstallContext(null, new[] { "/assemblypath=" + path });
			try
			{
				installer.Install(new Hashtable());
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
				return 1;
			}

			var services = Flatten(installer).OfType<ServiceInstaller>().Select(o => o.ServiceName).ToArray();
			File.WriteAllLines(Path.ChangeExtension(path, ".InstallState"), services);
			Console.WriteLine("The transacted install has completed: {0}", string.Join(", ", services));
			return 0;
		}

		private static Installer[] Flatten(Installer installer)
		{
			return new[] { installer }.Concat(installer.Installers.Cast<Installer>().SelectMany(Flatten)).ToArray();
		}
	}
}
