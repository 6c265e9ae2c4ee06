// Stand-in for SQL Server's network front end: serves the SQL Server stand-in's databases in a data
// folder over TDS on 127.0.0.1. Usage: SqlServerTds.exe <data folder> [port (1433)] [database to create]...
using System;
using System.Linq;
using System.Threading;

namespace SqlServerTds
{
	internal class Program
	{
		private static void Main(string[] args)
		{
			var folder = args.Length > 0 ? args[0] : ".";
			var port = args.Length > 1 ? int.Parse(args[1]) : 1433;
			foreach (var name in args.Skip(2))
			{
				Databases.Open(folder, name, true).Dispose();
			}
			new TdsServer(port, name => Databases.Open(folder, name)).Start();
			Console.WriteLine("Listening on 127.0.0.1:{0}", port);
			Thread.Sleep(Timeout.Infinite);
		}
	}
}
