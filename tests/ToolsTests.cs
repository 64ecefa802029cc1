using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Slicr.ApplicationServices;
using Xunit;
using static SlicrTests.ClientHarness;

namespace SlicrTests
{
  [Collection("client")]
  public class ToolsTests
  {
    private static T Find<T>(Control c) => Cyotek.ApplicationServices.Windows.Forms.ApplicationForm.AllControls(c).OfType<T>().First();

    private static ToolStripMenuItem Open<T>(Form form)
    {
      ToolStripMenuItem menu = form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.OfType<T>()).Cast<ToolStripMenuItem>().First();
      ((ToolStripMenuItem)menu.OwnerItem).ShowDropDown();
      menu.ShowDropDown();
      return menu;
    }

    private static string ShowText<T>() where T : Cyotek.ApplicationServices.Commands.Command
    {
      string text = null;
      WhenShown(d => (text, d.DialogResult) = (string.Join("|", Cyotek.ApplicationServices.Windows.Forms.ApplicationForm.AllControls(d).Select(c => c is ListBox l ? l.Items[0] : c.Text).Prepend(d.Text)), DialogResult.OK));
      Execute<T>();
      return text;
    }

    [Fact]
    public void ExternalToolsRunAndReportFailures()
    {
      string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
      Run(form =>
      {
        ExternalToolsCollection tools = ServiceManager.Current.GetService<ExternalToolsCollection>();
        tools.Add(new ExternalTool { Title = "sh", Command = "/bin/sh", Arguments = "-c \"echo [{INDEX}] > out.txt\"", InitialDirectory = dir });
        tools.Add(new ExternalTool { Title = "bad", Command = "/none" });
        ToolStripMenuItem menu = Open<ExternalToolCommandToolStripMenuItem>(form);
        menu.DropDownItems[4].PerformClick();
        string text = null;
        WhenShown(d => (text, d.DialogResult) = (d.Text, DialogResult.OK));
        menu.DropDownItems[5].PerformClick();
        Assert.Equal("bad", text);
        for (int i = 0; i < 50 && !File.Exists(Path.Combine(dir, "out.txt")); i++) System.Threading.Thread.Sleep(100);
        Assert.Equal("[]", File.ReadAllText(Path.Combine(dir, "out.txt")).Trim());
      });
    }

    [Fact]
    public void DialogsSaveToolsOptionsAndListAddins()
    {
      Run(form =>
      {
        WhenShown(d => { Find<Button>(d).PerformClick(); Find<TextBox>(d).Text = "Mine"; d.DialogResult = DialogResult.OK; });
        Execute<ExternalToolsConfigurationCommand>();
        Assert.Equal("Mine", ServiceManager.Current.Settings.ExternalTools.Last().Title);
        WhenShown(d => { Find<CheckBox>(d).Checked = true; Find<NumericUpDown>(d).Value = 7; d.DialogResult = DialogResult.OK; });
        Execute<ToolsOptionsCommand>();
        Assert.True(ServiceManager.Current.Settings.ReopenLastFile);
        Assert.Equal(7, ((SlicrAppSettings)ServiceManager.Current.Settings).SelectionWidth);
        Assert.Contains("(none)", ShowText<AddinManagerCommand>());
        Assert.Contains("About " + ServiceManager.Current.Application.ProductName, ShowText<AboutCommand>());
      });
    }

    [Fact]
    public void ThemeAndStatusBarAreKept()
    {
      Run(form =>
      {
        Open<ThemeCommandToolStripMenuItem>(form).DropDownItems[1].PerformClick();
        Execute<StatusBarToggleCommand>();
      });
      Run(form =>
      {
        Assert.True(ServiceManager.Current.ThemeManager.ActiveTheme.IsDark);
        Assert.NotEqual(System.Drawing.SystemColors.Control, form.MainMenuStrip.BackColor);
        Assert.False(form.StatusStrip.Visible);
      }, false);
    }
  }
}
