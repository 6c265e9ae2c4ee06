using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalraNo.ServiceManager.BL.Console.Configuration;
using GalraNo.ServiceManager.Console;
using GalraNo.ServiceManager.Console.Dialogs;
using Xunit;

/// <summary>The server management dialog, as the main window opens it, against the Remote Manager stand-in.</summary>
[Collection("Console")]
public class ServerManagementTests
{
    private readonly ConsoleFixture _fixture;

    public ServerManagementTests(ConsoleFixture fixture)
    {
        _fixture = fixture;
    }

    private static T Control<T>(Form dlg, string name)
    {
        return Ui.Get<T>(dlg, name);
    }

    private static void AddServer(Form dlg, string name, string address)
    {
        Control<TextBox>(dlg, "_serverNameTextBox").Text = name;
        Control<TextBox>(dlg, "_serverIpAddressTextBox").Text = address;
        Control<Button>(dlg, "_addServerButton").PerformClick();
    }

    [Fact]
    public void ServersAreTestedAddedRemovedDiscoveredAndSaved()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            Ui.When<ServerManagementForm>(dlg =>
            {
                AddServer(dlg, "nowhere", "::1");
                AddServer(dlg, "srv2", "127.0.0.1");
                ListView list = Control<ListView>(dlg, "_serverListView");
                list.Items.Cast<ListViewItem>().Single(i => i.Text == "srv2").Checked = true;
                Ui.Call(dlg, "OnRemoveServerClicked", null, EventArgs.Empty);
                Ui.Call(dlg, "OnDiscoverServersClicked", null, EventArgs.Empty);
                Control<Button>(dlg, "_doneButton").PerformClick();
            });
            ServiceManagerBO.Instance.DisplayServerManagement(form);
        }
        Assert.Equal(new[] { Environment.MachineName, "srv1" }.OrderBy(n => n), ServerManagementHelpers.Load(_fixture.Repository).Select(s => s.Name).OrderBy(n => n));
        Assert.Equal(2, messages.Count);
        Assert.Contains("Server 'nowhere' cannot be added. The server is not a GalraNo server. The Remote Manager is not running.", messages[0]);
        Assert.Contains("Are you sure?", messages[1]);
    }

    [Fact]
    public void NetworkCredentialIsSaved()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            Ui.When<ServerManagementForm>(dlg =>
            {
                Ui.When<NetworkCredentialsForm>(cred =>
                {
                    Control<TextBox>(cred, "_credentialNameTextBox").Text = "ops";
                    Control<TextBox>(cred, "_usernameTextBox").Text = "admin";
                    Control<TextBox>(cred, "_passwordTextBox").Text = "secret";
                    Control<TextBox>(cred, "_password2TextBox").Text = "secret";
                    Control<TextBox>(cred, "_domainTextBox").Text = "LAB";
                    Control<Button>(cred, "_addCredentialButton").PerformClick();
                    ((Button)cred.Controls.Find("_doneButton", true).Single()).PerformClick();
                });
                Control<Button>(dlg, "_createNewUserCredentialButton").PerformClick();
                Control<Button>(dlg, "_cancelButton").PerformClick();
            });
            ServiceManagerBO.Instance.DisplayServerManagement(form);
        }
        GalraNo.ServiceManager.BL.Console.Configuration.NetworkCredential saved = NetworkCredentialHelpers.Find(_fixture.Repository, "ops");
        Assert.Equal(new[] { "admin", "secret", "LAB" }, new[] { saved.Username, saved.Password, saved.Domain });
        Assert.Empty(messages);
    }

    [Fact]
    public void RemoteManagerIsUpgradedFromTheRepository()
    {
        var messages = Ui.CatchMessageBoxes();
        string label = null, reselected = null;
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            string release = Path.Combine(_fixture.Repository, ConsoleFixture.RemoteHost, "1.1.0.0");
            Directory.CreateDirectory(release);
            File.WriteAllText(Path.Combine(release, "ReleaseNotes.htm"), "1.1");
            ConsoleFixture.WriteManifest(release, "1.1.0.0", "ReleaseNotes.htm");

            Ui.When<ServerManagementForm>(dlg =>
            {
                Ui.Pump(() => Control<ListView>(dlg, "_serverListView").Items.Count > 0);
                Control<ListView>(dlg, "_serverListView").Items[0].Selected = true;
                Assert.Equal("Version: 1.0.0.0", Control<Label>(dlg, "_versionLabel").Text);
                Assert.True(Control<Button>(dlg, "_upgradeServerButton").Enabled);
                Control<Button>(dlg, "_upgradeServerButton").PerformClick();
                label = Control<Label>(dlg, "_versionLabel").Text;
                // Selected again, the server shows the version it has now.
                Control<ListView>(dlg, "_serverListView").Items[0].Selected = false;
                Control<ListView>(dlg, "_serverListView").Items[0].Selected = true;
                reselected = Control<Label>(dlg, "_versionLabel").Text;
                Control<Button>(dlg, "_cancelButton").PerformClick();
            });
            ServiceManagerBO.Instance.DisplayServerManagement(form);
        }
        Assert.Equal("Version: 1.1.0.0", label);
        Assert.Equal("Version: 1.1.0.0", reselected);
        Assert.Equal("1.1", File.ReadAllText(Path.Combine(_fixture.AgentFolder, "ReleaseNotes.htm")));
        ConsoleFixture.WriteManifest(_fixture.AgentFolder, "1.0.0.0");
        Assert.Empty(messages);
    }
}
