// Stand-in for the maker's tools, options, add-in and theme parts of the framework.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;

namespace Cyotek.ApplicationServices
{
  public class Theme : ITheme
  {
    public string Name { get; set; }

    public bool IsDark { get; set; }
  }

  public class ThemeManager : IThemeManager
  {
    public IList<ITheme> Themes { get; } = new List<ITheme> { new Theme { Name = "Light" }, new Theme { Name = "Dark", IsDark = true } };

    public ITheme ActiveTheme
    {
      get => this.Themes.FirstOrDefault(t => t.Name == ServiceManager.Current.Settings.Theme) ?? this.Themes[0];
      set => ServiceManager.Current.Settings.Theme = value.Name;
    }
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  public class ThemeCommand : Command
  {
    public ThemeCommand() => this.Text = "&Theme";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class AddinManagerCommand : Command
  {
    public AddinManagerCommand() => this.Text = "&Add-ins...";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ExternalToolsConfigurationCommand : Command
  {
    public ExternalToolsConfigurationCommand() => this.Text = "&External Tools...";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ToolsOptionsCommand : Command
  {
    public ToolsOptionsCommand() => this.Text = "&Options...";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ThemeCommandToolStripMenuItem : ToolStripMenuItem
  {
  }

  public class ExternalToolCommandToolStripMenuItem : ToolStripMenuItem
  {
    public ExternalToolCommandToolStripMenuItem() => this.Text = "External &Tools";
  }
}
