// Stand-in for the maker's tools, options, add-in and theme parts of the framework.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Windows.Forms;
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.ApplicationServices
{
  public class Theme : ITheme
  {
    public string Name { get; set; }

    public bool IsDark { get; set; }
  }

  public class ThemeManager : IThemeManager
  {
    private static readonly Color Back = Color.FromArgb(45, 45, 48);

    public IList<ITheme> Themes { get; } = new List<ITheme> { new Theme { Name = "Light" }, new Theme { Name = "Dark", IsDark = true } };

    public ITheme ActiveTheme
    {
      get => this.Themes.FirstOrDefault(t => t.Name == ServiceManager.Current.Settings.Theme) ?? this.Themes[0];
      set
      {
        Form form = (Form)ServiceManager.Current.Application;

        ServiceManager.Current.Settings.Theme = value.Name;
        ToolStripManager.Renderer = value.IsDark ? new DarkRenderer() : new ToolStripProfessionalRenderer();
        Color back = value.IsDark ? Back : Color.Empty, fore = value.IsDark ? Color.Gainsboro : Color.Empty;

        foreach (Control control in ApplicationForm.AllControls(form).Append(form).Where(c => value.IsDark || c.BackColor == Back))
        {
          (control.BackColor, control.ForeColor) = (back, fore);
          // the tool strips hide the control's colours with their own
          if (control is ToolStrip strip) (strip.BackColor, strip.ForeColor, strip.Renderer) = (back, fore, ToolStripManager.Renderer);
        }
      }
    }

    private class DarkRenderer : ToolStripProfessionalRenderer
    {
      protected override void OnRenderToolStripBackground(ToolStripRenderEventArgs e) => e.Graphics.Clear(e.ToolStrip.BackColor);

      protected override void OnRenderToolStripPanelBackground(ToolStripPanelRenderEventArgs e)
      {
        e.Graphics.Clear(e.ToolStripPanel.BackColor);
        e.Handled = true;
      }
    }
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  public static class ToolDialogs
  {
    /// <summary>Shows <paramref name="content"/> filling a dialog with OK and Cancel buttons.</summary>
    public static DialogResult Show(string title, Control content)
    {
      using (Dialog dialog = new Dialog { Text = title, ClientSize = new Size(560, 360) })
      {
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        content.Dock = DockStyle.Fill;
        dialog.Controls.Add(content);
        dialog.Controls.Add(new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Controls = { cancel, ok } });
        (dialog.AcceptButton, dialog.CancelButton) = (ok, cancel);
        return dialog.ShowDialog((Form)ServiceManager.Current.Application);
      }
    }

    public static TableLayoutPanel Table(int columns) => new TableLayoutPanel { ColumnCount = columns, AutoSize = true, Dock = DockStyle.Fill };

    /// <summary>Adds a label and <paramref name="control"/> as one row of <paramref name="table"/>.</summary>
    public static T AddRow<T>(TableLayoutPanel table, string text, T control) where T : Control
    {
      table.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left });
      table.Controls.Add(control);
      return control;
    }
  }

  public class ThemeCommand : Command
  {
    public ThemeCommand() => this.Text = "&Theme";

    /// <summary>The menu's entries choose the theme; the command itself has nothing to do.</summary>
    public override void Execute(CommandSource source)
    {
    }
  }

  public class AddinManagerCommand : Command
  {
    public AddinManagerCommand() => this.Text = "&Add-ins...";

    public override void Execute(CommandSource source)
    {
      ListBox list = new ListBox();

      list.Items.AddRange(ServicesApplication.Addins.Select(a => a.FullName).DefaultIfEmpty("(none)").ToArray());
      ToolDialogs.Show("Add-ins", list);
    }
  }

  public class ExternalToolsConfigurationCommand : Command
  {
    public ExternalToolsConfigurationCommand() => this.Text = "&External Tools...";

    public override void Execute(CommandSource source)
    {
      ExternalToolsCollection tools = ServiceManager.Current.GetService<ExternalToolsCollection>();
      ListBox list = new ListBox { Dock = DockStyle.Left, Width = 160 };
      TableLayoutPanel table = ToolDialogs.Table(3);
      bool loading = false;

      list.Items.AddRange(tools.Select(t => t.Clone()).ToArray());
      foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(typeof(ExternalTool)))
      {
        TextBox box = ToolDialogs.AddRow(table, property.DisplayName, new TextBox { Width = 200 });
        string[] tokens = property.Name == nameof(ExternalTool.Arguments) ? tools.ArgumentVariables : property.Name == nameof(ExternalTool.InitialDirectory) ? tools.InitialDirectoryVariables : new string[0];
        ComboBox combo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 100, Visible = tokens.Length != 0 };

        combo.Items.AddRange(tokens);
        combo.SelectedIndexChanged += (s, e) => box.SelectedText = (string)combo.SelectedItem;
        table.Controls.Add(combo);
        list.SelectedIndexChanged += (s, e) => { loading = true; box.Text = list.SelectedItem == null ? string.Empty : (string)property.GetValue(list.SelectedItem); loading = false; };
        box.TextChanged += (s, e) =>
        {
          if (!loading && list.SelectedItem != null)
          {
            property.SetValue(list.SelectedItem, box.Text);
            list.Items[list.SelectedIndex] = list.SelectedItem;
          }
        };
      }

      table.Controls.Add(new Button { Text = "&Add" });
      table.Controls.Add(new Button { Text = "&Remove" });
      table.Controls[table.Controls.Count - 2].Click += (s, e) => list.SelectedIndex = list.Items.Add(new ExternalTool { Title = "New Tool" });
      table.Controls[table.Controls.Count - 1].Click += (s, e) => list.Items.Remove(list.SelectedItem);
      if (ToolDialogs.Show("External Tools", new Panel { Controls = { table, list } }) == DialogResult.OK)
      {
        tools.Clear();
        tools.AddRange(list.Items.Cast<ExternalTool>());
      }
    }
  }

  public class ToolsOptionsCommand : Command
  {
    public ToolsOptionsCommand() => this.Text = "&Options...";

    public override void Execute(CommandSource source)
    {
      AppSettings settings = ServiceManager.Current.Settings;
      Form form = (Form)Application;
      List<Action> save = new List<Action>();
      TabControl tabs = new TabControl();

      foreach (UiSettingGroupPage page in ServiceManager.Current.GetService<UiSettingGroupPageCollection>())
      {
        FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };

        tabs.TabPages.Add(new TabPage(page.Text) { Controls = { panel } });
        foreach (UiSettingGroup group in page.Groups)
        {
          TableLayoutPanel table = ToolDialogs.Table(2);

          (table.Dock, table.Location) = (DockStyle.None, new Point(6, 20));
          panel.Controls.Add(new GroupBox { Text = group.Text, AutoSize = true, Controls = { table } });
          foreach (UiSetting setting in group.Settings)
          {
            PropertyDescriptor property = TypeDescriptor.GetProperties(settings)[setting.Name];
            object value = property.GetValue(settings);
            Func<object> read;

            if (setting is BooleanUiSetting)
            {
              CheckBox check = new CheckBox { Text = setting.Text, AutoSize = true, Checked = (bool)value };

              table.Controls.Add(check);
              table.SetColumnSpan(check, 2);
              read = () => check.Checked;
            }
            else if (setting is IntegerUiSetting integer)
            {
              NumericUpDown number = ToolDialogs.AddRow(table, setting.Text, new NumericUpDown { Minimum = integer.Minimum, Maximum = integer.Maximum, Value = Math.Min(integer.Maximum, Math.Max(integer.Minimum, (int)value)) });

              read = () => (int)number.Value;
            }
            else
            {
              Button button = ToolDialogs.AddRow(table, setting.Text, new Button { AutoSize = true });
              Action<object> show = v => (button.Tag, button.Text) = (v, property.Converter.ConvertToString(v));

              show(value);
              button.Click += (s, e) =>
              {
                using (ColorDialog colors = new ColorDialog { Color = button.Tag as Color? ?? Color.Empty })
                using (FontDialog fonts = new FontDialog { Font = button.Tag as Font ?? form.Font })
                {
                  if ((setting is ColorUiSetting ? (CommonDialog)colors : fonts).ShowDialog() == DialogResult.OK)
                  {
                    show(setting is ColorUiSetting ? (object)colors.Color : fonts.Font);
                  }
                }
              };
              read = () => button.Tag;
            }

            save.Add(() => property.SetValue(settings, read()));
          }
        }
      }

      if (ToolDialogs.Show("Options", tabs) == DialogResult.OK)
      {
        save.ForEach(a => a());
        form.Font = settings.Font ?? form.Font;
        form.Refresh();
      }
    }
  }

  /// <summary>A submenu whose entries are made each time it opens.</summary>
  public abstract class DynamicToolStripMenuItem : ToolStripMenuItem
  {
    protected DynamicToolStripMenuItem()
    {
      this.DropDownItems.Add(new ToolStripSeparator());
      this.DropDownOpening += (s, e) =>
      {
        this.DropDownItems.Clear();
        this.DropDownItems.AddRange(this.CreateItems().ToArray());
      };
    }

    protected abstract IEnumerable<ToolStripItem> CreateItems();
  }

  public class ThemeCommandToolStripMenuItem : DynamicToolStripMenuItem
  {
    protected override IEnumerable<ToolStripItem> CreateItems()
    {
      IThemeManager themes = ServiceManager.Current.ThemeManager;

      return themes.Themes.Select(t => new ToolStripMenuItem(t.Name, null, (s, e) => themes.ActiveTheme = t) { Checked = t == themes.ActiveTheme });
    }
  }

  public class ExternalToolCommandToolStripMenuItem : DynamicToolStripMenuItem
  {
    public ExternalToolCommandToolStripMenuItem() => this.Text = "External &Tools";

    protected override IEnumerable<ToolStripItem> CreateItems()
    {
      ExternalToolsCollection tools = ServiceManager.Current.GetService<ExternalToolsCollection>();

      return tools.Select(t => new ToolStripMenuItem(t.Title, null, (s, e) => tools.Run(t)));
    }
  }
}
