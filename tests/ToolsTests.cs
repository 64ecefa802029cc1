/*
 * UI tests for the Slicr client's Tools menu, settings dialogs, theme and external-tool token
 * expansion. They use ClientHarness's Run, WhenShown, Execute and AllControls. Open shows a menu
 * so its items can be clicked. Shown closes the next dialog with OK after an optional action and
 * returns its title plus its first list entry.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Xunit;
using static Cyotek.ApplicationServices.Windows.Forms.ApplicationForm;
using static SlicrTests.ClientHarness;

namespace SlicrTests
{
  [Collection("client")]
  public class ToolsTests
  {
    private static AppSettings Settings => ServiceManager.Current.Settings;

    /// <summary>
    /// T must derive from ToolStripMenuItem, or the cast throws. The owning top-level menu is shown
    /// before the submenu is opened.
    /// </summary>
    private static ToolStripItemCollection Open<T>(Form form)
    {
      ToolStripMenuItem menu = form.MainMenuStrip.Items.Cast<ToolStripMenuItem>().SelectMany(i => i.DropDownItems.OfType<T>()).Cast<ToolStripMenuItem>().First();
      ((ToolStripMenuItem)menu.OwnerItem).ShowDropDown();
      menu.ShowDropDown();
      return menu.DropDownItems;
    }

    private static string Shown(Action run, Action<Form> act = null)
    {
      string text = null;

      // The handler is registered before run so it sees the dialog that run opens. Items[0]
      // assumes any ListBox is non-empty.
      WhenShown(d => { act?.Invoke(d); text = d.Text + Find<ListBox>(d)?.Items[0]; d.DialogResult = DialogResult.OK; });
      run();
      return text;
    }

    private static T Find<T>(Form d) => AllControls(d).OfType<T>().FirstOrDefault();

    [Fact]
    public void ToolsRunOrReport() => Run(form =>
    {
      // GetTempPath ends with a separator, and the tool's {TEMP} working directory makes its
      // relative "slicrtool" land at this path.
      string file = Path.GetTempPath() + "slicrtool";
      File.Delete(file);
      Settings.ExternalTools.Add(new ExternalTool { Command = "/bin/sh", Arguments = "-c \"echo [{INDEX}] > slicrtool\"", InitialDirectory = "{TEMP}" });
      Settings.ExternalTools.Add(new ExternalTool { Title = "bad", Command = "/none" });
      var items = Open<ExternalToolCommandToolStripMenuItem>(form);
      // Indices 4 and 5 are expected to be the two tools just added.
      items[4].PerformClick();
      Assert.Equal("bad", Shown(items[5].PerformClick));
      // The shell runs asynchronously, so the test polls for up to 5 seconds. With no project
      // loaded, {INDEX} expands to nothing and echo adds the newline.
      System.Threading.SpinWait.SpinUntil(() => File.Exists(file) && File.ReadAllText(file) != "", 5000);
      Assert.Equal("[]\n", File.ReadAllText(file));
    });

    [Fact]
    public void DialogsSaveAndList() => Run(form =>
    {
      // Clicks the dialog's first button, then types a title into its first text box before OK
      // saves it.
      Shown(() => Execute<ExternalToolsConfigurationCommand>(), d => { Find<Button>(d).PerformClick(); Find<TextBox>(d).Text = "Mine"; });
      Assert.Equal("Mine", Settings.ExternalTools.Last().Title);
      Shown(() => Execute<ToolsOptionsCommand>(), d => { Find<CheckBox>(d).Checked = true; });
      Assert.True(Settings.ReopenLastFile);
      Assert.Contains("(none)", Shown(() => Execute<AddinManagerCommand>()));
      Assert.Contains("About Slicr", Shown(() => Execute<AboutCommand>()));
    });

    [Fact]
    public void ThemeAndStatusBarAreKept()
    {
      Run(form => { Open<ThemeCommandToolStripMenuItem>(form)[1].PerformClick(); Execute<StatusBarToggleCommand>(); });
      // The false argument to Run, and a fresh form, show that the dark theme and the hidden
      // status bar were persisted.
      Run(form => Assert.True(form.MainMenuStrip.BackColor.GetBrightness() < .5 && !form.StatusStrip.Visible), false);
    }

    [Theory]
    [InlineData("{FILE}{INDEX}{SLICE}{FORMAT}{FILEDIR}", "")]
    [InlineData("{NOPE}|{FILE", "{NOPE}|{FILE")]
    public void TokensAreReplaced(string text, string expected) => Run(form => Assert.Equal(expected, Settings.ExternalTools.ProcessCommandLineFunction(text)));
  }
}
