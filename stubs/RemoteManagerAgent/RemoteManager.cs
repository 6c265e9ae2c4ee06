// Stand-in for the Remote Manager agent: reports what is installed on this machine (from
// Components.xml), the state of each part, this machine's counters and the logs, and
// upgrades itself from a release folder.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Xml.Linq;
using GalraNo.iFX.AutoUpgrade;
using File = System.IO.File;
using GalraNo.ServiceManager.Contract.Service;

namespace RemoteManagerAgent
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class RemoteManager : IRemoteManager
    {
        private const string ComponentName = "GalraNo.ServiceManager.Service.RemoteHost";
        private readonly string _folder;

        public RemoteManager(string folder)
        {
            _folder = folder;
        }

        public string GetMachineName()
        {
            return Environment.MachineName;
        }

        public List<ComponentInfo> GetComponents()
        {
            return Components().Select(c => new ComponentInfo
            {
                Name = (string)c.Attribute("name"),
                FriendlyName = (string)c.Attribute("friendlyName"),
                IsSite = (string)c.Attribute("type") == "Site"
            }).ToList();
        }

        /// <summary>Running while a process has the component's process word in its command line.</summary>
        public Status GetStatus(string componentName)
        {
            XElement component = Component(componentName);
            if (component == null) return Status.Unknown;
            string word = (string)component.Attribute("process");
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                string cmdline;
                try { cmdline = File.ReadAllText(Path.Combine(dir, "cmdline")); }
                catch (Exception) { continue; }
                if (cmdline.Split('\0').Any(a => Path.GetFileName(a) == word)) return Status.Running;
            }
            return Status.Stopped;
        }

        public List<DiagnosticCounter> GetDiagnostics()
        {
            List<DiagnosticCounter> counters = new List<DiagnosticCounter>();
            counters.Add(Counter("OS Full Name", null, OsName()));

            long[] cpu1 = CpuTimes(), net1 = NetBytes();
            Thread.Sleep(500);
            long[] cpu2 = CpuTimes(), net2 = NetBytes();
            double total = cpu2[0] - cpu1[0];
            counters.Add(Counter("% Processor Time", "_Total", total > 0 ? 100.0 * (total - (cpu2[1] - cpu1[1])) / total : 0));

            Dictionary<string, long> memory = File.ReadAllLines("/proc/meminfo")
                .Select(l => l.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                .ToDictionary(p => p[0], p => long.Parse(p[1]) * 1024);
            counters.Add(Counter("Available Physical Memory", null, memory["MemAvailable"]));
            counters.Add(Counter("Total Physical Memory", null, memory["MemTotal"]));

            // Bytes moved in the half second, against the links' speed (Mbit/s) where known.
            double speed = net2[1] * 1000000.0 / 8 / 2;
            counters.Add(Counter("% Network Utilization", "_Total", speed > 0 ? 100.0 * (net2[0] - net1[0]) / speed : 0));

            // The system drive, as Windows names it.
            DriveInfo system = new DriveInfo("/");
            counters.Add(Counter("% Free Space", "LogicalDisk.C:", 100.0 * system.AvailableFreeSpace / system.TotalSize));
            return counters;
        }

        /// <summary>The active log, or the one at fileName relative to the log's folder, as &lt;log&gt; of &lt;event&gt;s.</summary>
        public string GetLog(string componentName, string fileName)
        {
            string active = LogPath(componentName);
            string path = String.IsNullOrEmpty(fileName) ? active : Path.Combine(Path.GetDirectoryName(active), fileName.Replace('\\', Path.DirectorySeparatorChar));
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
                return "<log>" + reader.ReadToEnd() + "</log>";
        }

        /// <summary>The files of the Archive folder beside the active log, as "Archive\name".</summary>
        public List<string> GetLogs(string componentName)
        {
            string archive = Path.Combine(Path.GetDirectoryName(LogPath(componentName)), "Archive");
            return Directory.GetFiles(archive).OrderBy(f => f).Select(f => "Archive\\" + Path.GetFileName(f)).ToList();
        }

        public string GetManifest()
        {
            return File.ReadAllText(Path.Combine(_folder, ComponentName + ".manifest"));
        }

        /// <summary>
        /// Copies the release's files and manifest over this installation. Each file is replaced,
        /// not rewritten, so the running program keeps its loaded copy until restarted.
        /// </summary>
        public void Upgrade(string sourcePath)
        {
            sourcePath = sourcePath.Replace('\\', Path.DirectorySeparatorChar);
            ComponentManifest manifest = ComponentManifest.Load(Path.Combine(sourcePath, ComponentName + ".manifest"));
            foreach (GalraNo.iFX.AutoUpgrade.File file in manifest.ManifestFiles)
            {
                string name = file.Name.Replace('\\', Path.DirectorySeparatorChar);
                string target = Path.Combine(_folder, name);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                string copy = target + ".upgrade";
                System.IO.File.Copy(Path.Combine(sourcePath, name), copy, true);
                if (System.IO.File.Exists(target)) System.IO.File.Delete(target);
                System.IO.File.Move(copy, target);
            }
            manifest.ZippedPackage = false;
            manifest.UpgradeFiles.Clear();
            manifest.Save(Path.Combine(_folder, ComponentName + ".manifest"));
        }

        private IEnumerable<XElement> Components()
        {
            return XElement.Load(Path.Combine(_folder, "Components.xml")).Elements("component");
        }

        private XElement Component(string name)
        {
            return Components().FirstOrDefault(c => (string)c.Attribute("name") == name);
        }

        private string LogPath(string componentName)
        {
            XElement component = Component(componentName);
            if (component == null) throw new ArgumentException("Unknown component " + componentName);
            return Path.Combine(_folder, ((string)component.Attribute("log")).Replace('\\', Path.DirectorySeparatorChar));
        }

        private static DiagnosticCounter Counter(string name, string instance, object value)
        {
            return new DiagnosticCounter { FriendlyName = name, Instance = instance, Value = Convert.ToString(value, CultureInfo.InvariantCulture) };
        }

        private static string OsName()
        {
            const string file = "/etc/os-release";
            string line = System.IO.File.Exists(file) ? System.IO.File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith("PRETTY_NAME=")) : null;
            return line != null ? line.Substring(12).Trim('"') : Environment.OSVersion.ToString();
        }

        /// <summary>All and idle jiffies of the processors, from /proc/stat.</summary>
        private static long[] CpuTimes()
        {
            long[] values = System.IO.File.ReadAllLines("/proc/stat")[0].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Skip(1).Select(long.Parse).ToArray();
            return new[] { values.Sum(), values[3] + values[4] };
        }

        /// <summary>Bytes received and sent by the network interfaces, and their speeds summed (Mbit/s).</summary>
        private static long[] NetBytes()
        {
            long bytes = 0, speed = 0;
            foreach (string line in System.IO.File.ReadAllLines("/proc/net/dev").Skip(2))
            {
                string[] parts = line.Split(new[] { ':', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts[0] == "lo") continue;
                bytes += long.Parse(parts[1]) + long.Parse(parts[9]);
                long s;
                try { if (long.TryParse(System.IO.File.ReadAllText("/sys/class/net/" + parts[0] + "/speed").Trim(), out s) && s > 0) speed += s; }
                catch (Exception) { }
            }
            return new[] { bytes, speed };
        }
    }
}
