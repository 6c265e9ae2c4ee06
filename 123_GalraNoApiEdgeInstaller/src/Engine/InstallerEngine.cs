/*
 * Holds the Windows-service side of the installer. It reads the command-line mode, reports whether
 * named prerequisite services are installed and running, and asks whether to go on without them.
 * It registers the host service executable by running InstallUtil.exe from the current runtime's
 * directory. Prerequisite status is a three-way value from IsServiceRunning: null for missing,
 * false for stopped, true for running. ValidatePreRequisites prints a coloured word for each state
 * and restores the console colour afterwards. InstallService treats the run as failed on a
 * non-zero exit code, on any stderr text, or when the output contains the word "Exception". In
 * that case it writes the combined output to the console and the log.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;

using GalraNo.Api.Edge.Installer.Logger;

namespace GalraNo.Api.Edge.Installer.Engine
{
	public class InstallerEngine : IInstallerEngine
	{
		private readonly ILogger m_Logger;
		private readonly IConsoleWriter m_ConsoleWriter;

		public InstallerEngine(ILogger logger, IConsoleWriter consoleWriter)
		{
			m_Logger = logger;
			m_ConsoleWriter = consoleWriter;
		}

		public bool IsBeingInstalled(string[] args)
		{
			// Only "-u" (in any case) as the first argument means "not installing". No arguments,
			// or any other first argument, selects install.
			if (args.Length > 0 && args[0].ToLower() == "-u")
			{
				return false;
			}
			return true;
		}

		public bool ValidatePreRequisites(string name)
		{
			var originalColor = Console.ForegroundColor;
			Console.Write(string.Format("{0}...", name));
			// Null means no service with that exact name exists, and false means it exists but is
			// not in the Running state.
			var status = IsServiceRunning(name);
			if (status == null)
			{
				Console.ForegroundColor = ConsoleColor.Red;
				Console.WriteLine("Not Installed");
				Console.ForegroundColor = originalColor;
				return false;
			}
			if (status == false)
			{
				Console.ForegroundColor = ConsoleColor.Yellow;
				Console.WriteLine("Not Running");
				Console.ForegroundColor = originalColor;
				return false;
			}

			Console.ForegroundColor = ConsoleColor.Green;
			Console.WriteLine("Running");
			Console.ForegroundColor = originalColor;
			return true;
		}

		public bool ContinueWithoutPreRequisites()
		{
			Console.WriteLine("\n\nOne or more prerequisites is missing or not running.\nDo you wish to continue?\n(N) :");
			string shouldContinue = Console.ReadLine();
			// Only a reply of y (in any case) continues. A blank reply means no, which matches the
			// "(N)" default shown.
			return !string.IsNullOrWhiteSpace(shouldContinue) && shouldContinue.ToLower() == "y";
		}

		public bool InstallService()
		{
			// InstallUtil.exe is taken from the directory of the runtime running this process, so
			// it matches that framework version.
			var fileUtil = Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "InstallUtil.exe");

			if (!File.Exists(fileUtil))
			{
				m_ConsoleWriter.WriteError("Unable to find installation utility.  Cannot continue.");
				return false;
			}

			var process = new Process();
			// The relative name resolves against the current working directory, so the installer
			// must be started from the service's folder.
			var exeService = new FileInfo("GalraNo.Api.Edge.Host.Service.exe").FullName;

			// The path is quoted so that a directory containing spaces reaches InstallUtil as one
			// argument.
			process.StartInfo.Arguments = string.Format("\"{0}\"", exeService);
			process.StartInfo.CreateNoWindow = true;
			process.StartInfo.FileName = fileUtil;
			process.StartInfo.UseShellExecute = false;
			process.StartInfo.RedirectStandardError = true;
			process.StartInfo.RedirectStandardOutput = true;
			process.Start();

			// Stdout is read while stderr is drained asynchronously, so neither pipe can fill up
			// and block the child.
			var stdErrTask = process.StandardError.ReadToEndAsync();
			var errors = process.StandardOutput.ReadToEnd();
			// Waits for the stderr read to finish, which happens when the child closes its error
			// stream.
			var stdErr = stdErrTask.Result;
			process.WaitForExit();
			// The exit code is read before Dispose, because the process object can no longer
			// report it afterwards.
			var exitCode = process.ExitCode;
			process.Dispose();
			// From here on, "errors" holds stdout followed by stderr, and this combined text is
			// what gets shown and logged on failure.
			errors += stdErr;

			// Success requires a zero exit code, no stderr output, and no word "Exception" in
			// the output.
			if (exitCode != 0 || !string.IsNullOrWhiteSpace(stdErr) || errors.Contains("Exception"))
			{
				m_ConsoleWriter.WriteError(errors);
				m_ConsoleWriter.WriteError("Installation failed.");
				m_Logger.Info(string.Format("Message From InstallUtil.exe\n*******************************************************{0}\n*******************************************************", errors));
				return false;
			}
			return true;
		}

		private static bool? IsServiceRunning(string name)
		{
			// The comparison is an exact, case-sensitive match on ServiceName, not on the display
			// name.
			var service = ServiceController.GetServices().ToList().Find(o => o.ServiceName == name);
			if (service == null)
			{
				return null;
			}

			// Transitional states such as StartPending also count as false here.
			return service.Status == ServiceControllerStatus.Running;
		}
	}
}
