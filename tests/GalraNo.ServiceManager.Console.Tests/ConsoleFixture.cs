using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Xml.Linq;
using GalraNo.ServiceManager.Console;
using System.Diagnostics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A Remote Manager stand-in (its own process, in its own folder) on 127.0.0.1 whose machine runs one service (its process is this
/// test's mono) and one stopped site, each with a log of 45 events and one archived log; and the
/// console's repository (TestRepository, as the test config says) listing it as server srv1.
/// </summary>
public class ConsoleFixture : IDisposable
{
    public const string RemoteHost = "GalraNo.ServiceManager.Service.RemoteHost";
    public readonly string AgentFolder = Path.Combine(Path.GetTempPath(), "smc-agent-" + Guid.NewGuid().ToString("N"));
    public readonly string Repository = Path.GetFullPath("TestRepository");
    private readonly Process _agent;

    public ConsoleFixture()
    {
        Directory.CreateDirectory(Path.Combine(AgentFolder, "Logs", "Archive"));
        new XElement("components",
            new XElement("component", new XAttribute("name", "Billing"), new XAttribute("friendlyName", "GalraNo Billing"), new XAttribute("type", "Service"), new XAttribute("process", "mono"), new XAttribute("log", "Logs\\Billing.log")),
            new XElement("component", new XAttribute("name", "Portal"), new XAttribute("friendlyName", "GalraNo Portal"), new XAttribute("type", "Site"), new XAttribute("process", "no-such-process"), new XAttribute("log", "Logs\\Portal.log")))
            .Save(Path.Combine(AgentFolder, "Components.xml"));
        foreach (string name in new[] { "Billing", "Portal" })
        {
            File.WriteAllLines(Path.Combine(AgentFolder, "Logs", name + ".log"), Enumerable.Range(1, 45).Select(i =>
                Event(i, i == 45 ? "Error" : "Info", i == 45 ? "Database unreachable" : "Request " + i)));
            File.WriteAllText(Path.Combine(AgentFolder, "Logs", "Archive", name + ".old.log"), Event(1, "Warn", "Archived warning"));
        }
        WriteManifest(AgentFolder, "1.0.0.0");
        _agent = Process.Start(new ProcessStartInfo("mono", "\"" + Path.GetFullPath("GalraNo.ServiceManager.Service.RemoteHost.exe") + "\" \"" + AgentFolder + "\"")
        {
            WorkingDirectory = AgentFolder,
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        });
        Assert.Contains("listening", _agent.StandardOutput.ReadLine());
    }

    public static string Event(int i, string level, string message)
    {
        return new XElement("event", new XElement("datetime", "2026-12-18 10:00:" + (i % 60).ToString("00")), new XElement("level", level), new XElement("message", message)).ToString(SaveOptions.DisableFormatting);
    }

    public static void WriteManifest(string folder, string version, params string[] files)
    {
        new XElement("ComponentManifest", new XElement("ComponentName", RemoteHost), new XElement("ReleaseVersion", version),
            new XElement("ZippedPackage", "false"), new XElement("ManifestFiles", files.Select(f => new XElement("File", new XAttribute("Name", f)))), new XElement("UpgradeFiles"))
            .Save(Path.Combine(folder, RemoteHost + ".manifest"));
    }

    /// <summary>A fresh repository holding only srv1, and a fresh main window showing the loaded tree.</summary>
    public ServiceManagerForm OpenConsole()
    {
        if (Directory.Exists(Repository)) Directory.Delete(Repository, true);
        Directory.CreateDirectory(Repository);
        File.WriteAllText(Path.Combine(Repository, "Servers.xml"), "<servers><server name=\"srv1\" address=\"127.0.0.1\" credential=\"\" validated=\"true\" /></servers>");
        ServiceManagerForm form = new ServiceManagerForm();
        form.Show();
        TreeView tree = Tree(form);
        Assert.True(Ui.Pump(() => tree.Nodes.Count > 0 && tree.SelectedNode != null), "tree not loaded");
        return form;
    }

    public static TreeView Tree(ServiceManagerForm form)
    {
        return Ui.Get<TreeView>(Ui.Get<object>(form, "_siteServiceTreeControl"), "_siteServiceTreeView");
    }

    /// <summary>The page the main window shows, of type T; else the failure tells the errors shown.</summary>
    public static T Page<T>(ServiceManagerForm form, System.Collections.Generic.List<string> messages) where T : Control
    {
        Control page = Ui.Get<Panel>(form, "_contentPanel").Controls.Cast<Control>().SingleOrDefault();
        Assert.True(page is T, typeof(T).Name + " expected; " + string.Join("\n", messages));
        return (T)page;
    }

    public void Dispose()
    {
        _agent.Kill();
        _agent.WaitForExit();
        Directory.Delete(AgentFolder, true);
    }
}

[CollectionDefinition("Console")]
public class ConsoleCollection : ICollectionFixture<ConsoleFixture> { }
