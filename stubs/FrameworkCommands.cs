// Stand-in for the maker's framework commands and their menu items.
using System;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.Windows.Forms;

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  /// <summary>Shows the view of type <typeparamref name="T"/>.</summary>
  public abstract class ViewCommand<T> : Command where T : IViewer
  {
    protected static T View => ServiceManager.Current.ViewerManager.OfType<T>().First();

    public override void Execute(CommandSource source) => Application.ActivateView(View);
  }

  public class RecentFilesCommand : Command
  {
    public RecentFilesCommand() => this.Text = "Recent &Files";

    public override void UpdateState() => this.Enabled = ServiceManager.Current.Settings.RecentFiles.Count != 0;

    /// <summary>The menu's entries open the files; the command itself has nothing to do.</summary>
    public override void Execute(CommandSource source)
    {
    }
  }

  public class ExitCommand : Command
  {
    public ExitCommand() => this.Text = "E&xit";

    public override void Execute(CommandSource source) => Application.Close();
  }

  public class StatusBarToggleCommand : Command
  {
    public StatusBarToggleCommand() => this.Text = "&Status Bar";

    public override void UpdateState() => this.Checked = ServiceManager.Current.Settings.ShowStatusBar;

    public override void Execute(CommandSource source)
    {
      ServiceManager.Current.Settings.ShowStatusBar = !ServiceManager.Current.Settings.ShowStatusBar;
      ((ApplicationForm)Application).StatusStrip.Visible = ServiceManager.Current.Settings.ShowStatusBar;
      this.UpdateState();
    }
  }

  public class EditCutCommand : Command
  {
    public EditCutCommand() => (this.Text, this.ShortcutKeys) = ("Cu&t", Keys.Control | Keys.X);

    public override void Execute(CommandSource source) => ((Form.ActiveForm?.ActiveControl as ContainerControl)?.ActiveControl as TextBoxBase ?? Form.ActiveForm?.ActiveControl as TextBoxBase)?.Cut();
  }

  public class AboutCommand : Command
  {
    public AboutCommand() => this.Text = "&About";

    public override void Execute(CommandSource source) => MessageWindow.Show(Application.ProductName + Environment.NewLine + "Version " + System.Reflection.Assembly.GetEntryAssembly()?.GetName().Version, "About " + Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
  }

  public static class CommandBars
  {
    public static void CreateHelpMenu()
    {
      IMenu menu = ServiceManager.Current.Application.MainMenu.AddMenu("&Help", "Help");

      menu.AddMenuItem(ServiceManager.Current.CommandManager[typeof(AboutCommand)]);
    }
  }

  public class MruCommandToolStripMenuItem : ToolStripMenuItem
  {
    public MruCommandToolStripMenuItem(RecentFilesCommand command)
    {
      this.DropDownItems.Add(new ToolStripSeparator());
      this.DropDownOpening += (sender, e) =>
      {
        this.DropDownItems.Clear();
        this.DropDownItems.AddRange(ServiceManager.Current.Settings.RecentFiles.Select((file, index) => (ToolStripItem)new ToolStripMenuItem($"&{index + 1} {file}", null, (s, a) => ServiceManager.Current.Application.OpenFile(file))).ToArray());
      };
    }
  }
}
