using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using GalraNo.Controls.WinForms.Misc;
using GalraNo.ServiceManager.Console;
using GalraNo.ServiceManager.Console.Common;
using GalraNo.ServiceManager.Console.Controls;
using GalraNo.ServiceManager.Console.Dialogs;
using GalraNo.ServiceManager.Console.LogViewer;
using GalraNo.ServiceManager.Console.Summary;
using Xunit;

/// <summary>The main window's tree and the pages its nodes show, against the Remote Manager stand-in.</summary>
[Collection("Console")]
public class ViewTests
{
    private readonly ConsoleFixture _fixture;

    public ViewTests(ConsoleFixture fixture)
    {
        _fixture = fixture;
    }

    [Fact]
    public void TreeShowsServicesAndSitesWithServerStatus()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            TreeView tree = ConsoleFixture.Tree(form);
            Assert.Equal(Color.Green, tree.Nodes.Find(@"Services\Billing\srv1", true).Single().ForeColor);
            Assert.Equal(Color.Red, tree.Nodes.Find(@"Sites\Portal\srv1", true).Single().ForeColor);
        }
        Assert.Empty(messages);
    }

    [Fact]
    public void SummaryPagesFollowTheSelectedNode()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            Assert.Equal("Service Components", ConsoleFixture.Page<ServiceComponentSummaryControl>(form, messages).Title);
            form.SelectTreeViewNode(@"Services\Billing");
            Assert.Equal("GalraNo Billing Instance", ConsoleFixture.Page<ServiceSummaryControl>(form, messages).Title);
            form.SelectTreeViewNode("Sites");
            ConsoleFixture.Page<SiteComponentSummaryControl>(form, messages);
            form.SelectTreeViewNode(@"Sites\Portal\Servers");
            ConsoleFixture.Page<ServerSummeryControl>(form, messages);
        }
        Assert.Empty(messages);
    }

    [Fact]
    public void DashboardShowsServerStateCountersAndAttention()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            form.SelectTreeViewNode(@"Services\Billing\srv1\Diagnostics");
            ServerControl page = ConsoleFixture.Page<ServerControl>(form, messages);
            Assert.Equal("Running", Ui.Get<Label>(page, "_statusLabel").Text);
            Assert.Equal("Immediate Attention Required", Ui.Get<Label>(page, "_attentionLabel").Text);
            Assert.StartsWith("Disk Usage ", Ui.Get<NGProgressCtrl>(page, "_diskProgressCtrl").StatusText);
            Assert.False(string.IsNullOrEmpty(Ui.Get<Label>(page, "_operatingSystemLabel").Text));
        }
        Assert.Empty(messages);
    }

    [Fact]
    public void LogIsPagedSearchedAndArchivedLogsOpen()
    {
        var messages = Ui.CatchMessageBoxes();
        using (ServiceManagerForm form = _fixture.OpenConsole())
        {
            form.SelectTreeViewNode(@"Services\Billing\srv1\Log");
            LogViewerControl page = ConsoleFixture.Page<LogViewerControl>(form, messages);
            LogResultsControl full = Ui.Get<LogResultsControl>(page, "_fullLogControl");
            BindingSource pages = Ui.Get<BindingSource>(page, "logBindingSource");
            // Each page ends with a blank row.
            Assert.Equal(2, pages.Count);
            Assert.Equal(40 + 1, full.Grid.Rows.Count);
            pages.MoveNext();
            Assert.Equal(5 + 1, full.Grid.Rows.Count);

            Ui.Get<LogFilterControl>(page, "_logFilterControl").SearchString = "unreachable";
            Ui.Call(page, "OnSearchClicked", null, null);
            LogResultsControl found = Ui.Get<LogResultsControl>(page, "_searchResultsLogControl");
            Assert.Equal(1 + 1, found.Grid.Rows.Count);
            Assert.Equal("Database unreachable", found.Grid.Rows[0].Cells["message"].Value);

            Ui.When<ArchivedLogListForm>(dlg =>
            {
                Ui.Pump(() => Ui.Get<ListView>(dlg, "_logListView").Items.Count > 0);
                Ui.Get<ListView>(dlg, "_logListView").Items[0].Selected = true;
                Ui.Get<Button>(dlg, "_selectButton").PerformClick();
            });
            Ui.Call(page, "OnArchivedLogsClick", null, EventArgs.Empty);
            Assert.Equal("srv1 - Billing.old.log", full.Title);
            Assert.Equal(1 + 1, full.Grid.Rows.Count);
        }
        Assert.Empty(messages);
    }

    [Fact]
    public void LogEventWithoutDateFailsToDisplay()
    {
        using (LogResultsControl results = new LogResultsControl())
        {
            XElement log = XElement.Parse("<log><event><level>Info</level><message>Started</message></event></log>");
            Exception failure = Assert.Throws<Exception>(() => results.DisplayData(log, 0, 1, 40));
            Assert.IsType<NullReferenceException>(failure.InnerException);
        }
    }
}
