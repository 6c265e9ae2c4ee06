using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using GalraNo.ServiceManager.Console;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console.Dialogs;
using GalraNo.ServiceManager.Plugin.Framework;
using ProductUpdates;
using Xunit;

/// <summary>A plugin of the console's, found in this folder as the console finds plugins.</summary>
public class SamplePlugin : PluginBase
{
    public override string Name { get { return "Sample"; } }
    public override string Description { get { return "Sample plugin"; } }
    public override IEnumerable<IPluginComponent> PluginComponents { get { return new IPluginComponent[0]; } }
}

/// <summary>The main window's repository and plugin commands.</summary>
[Collection("Console")]
public class RepositoryAndPluginTests
{
    private readonly ConsoleFixture _fixture;

    public RepositoryAndPluginTests(ConsoleFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void LocalRepositoryIsRefreshedFromProductUpdates()
    {
        // A zipped release on the product-updates stand-in.
        string site = Path.Combine(Path.GetTempPath(), "smc-updates-" + Guid.NewGuid().ToString("N"));
        string release = Path.Combine(site, ConsoleFixture.RemoteHost, "1.2.0.0");
        Directory.CreateDirectory(release);
        ConsoleFixture.WriteManifest(release, "1.2.0.0", @"Docs\ReleaseNotes.htm");
        File.WriteAllText(Path.Combine(release, ConsoleFixture.RemoteHost + ".manifest"),
            File.ReadAllText(Path.Combine(release, ConsoleFixture.RemoteHost + ".manifest")).Replace("<ZippedPackage>false", "<ZippedPackage>true"));
        using (ZipArchive zip = ZipFile.Open(Path.Combine(release, ConsoleFixture.RemoteHost + ".zip"), ZipArchiveMode.Create))
        using (StreamWriter entry = new StreamWriter(zip.CreateEntry("Docs/ReleaseNotes.htm").Open()))
            entry.Write("1.2");
        File.WriteAllText(Path.Combine(site, "ProductCompatibilityMatrix.xml"), "<matrix />");

        var messages = Ui.CatchMessageBoxes();
        bool refreshed;
        using (ProductUpdatesServer server = new ProductUpdatesServer(site, "http://localhost:8736/ProductUpdates/"))
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            server.Start();
            Ui.When<SelectRepositoryVersions>(dlg =>
            {
                ListView list = (ListView)dlg.Controls.Find("_versionListView", true).Single();
                Ui.Pump(() => list.Items.Count > 0);
                list.Items.Cast<ListViewItem>().Single(i => i.SubItems[1].Text == "1.2.0.0").Checked = true;
                ((Button)dlg.Controls.Find("_okButton", true).Single()).PerformClick();
            });
            refreshed = ServiceManagerBO.Instance.RefreshLocalRepository(form);
            Ui.Pump(() => messages.Count > 0, 3);
        }
        Directory.Delete(site, true);
        Assert.Empty(messages);

        string local = Path.Combine(_fixture.Repository, ConsoleFixture.RemoteHost, "1.2.0.0");
        Assert.True(refreshed);
        Assert.Equal("1.2", File.ReadAllText(Path.Combine(local, "Docs", "ReleaseNotes.htm")));
        Assert.True(File.Exists(Path.Combine(local, ConsoleFixture.RemoteHost + ".manifest")));
        Assert.False(File.Exists(Path.Combine(local, ConsoleFixture.RemoteHost + ".zip")));
        Assert.True(File.Exists(Path.Combine(_fixture.Repository, "ProductCompatibilityMatrix.xml")));
    }

    [Fact]
    public void RepositoryFolderIsChosen()
    {
        string folder = Path.Combine(Path.GetTempPath(), "smc-repository");
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            try
            {
                Ui.When<FolderSelectionForm>(dlg =>
                {
                    dlg.SelectedPath = folder;
                    ((Button)dlg.Controls.Find("_okButton", true).Single()).PerformClick();
                });
                Assert.Equal(DialogResult.OK, ServiceManagerBO.Instance.SelectRepositoryLocation(form));
                // Saved in the config file; Mono's ConfigurationManager rereads it at the next start.
                Assert.Equal(folder, System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.None).AppSettings.Settings["ProgramsRepository"].Value);
            }
            finally
            {
                ServiceManagerBO.Instance.SetRepositoryLocation("TestRepository");
            }
        }
        Assert.Empty(messages);
    }

    [Fact]
    public void PluginIsDisabledAndEnabled()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            foreach (bool enabled in new[] { false, true })
            {
                Ui.When<EnablePluginsForm>(dlg =>
                {
                    ListView list = (ListView)dlg.Controls.Find("_pluginListView", true).Single();
                    list.Items.Cast<ListViewItem>().Single(i => i.Text == "Sample").Checked = enabled;
                    ((Button)dlg.Controls.Find("_okButton", true).Single()).PerformClick();
                });
                Assert.True(ServiceManagerBO.Instance.DisplayPluginManagement(form));
                ServiceManagerBO.Instance.LoadAllPlugins();
                Assert.Equal(enabled, ServiceManagerBO.Instance.GetAllInstallableComponents().Any(c => c.Plugin is SamplePlugin));
            }
        }
        Assert.Empty(messages);
    }
}
