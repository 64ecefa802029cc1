// Stand-in for the maker's tools, options, add-in and theme parts of the framework.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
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
    public IList<ITheme> Themes { get; } = new List<ITheme> { new Theme { Name = "Light" }, new Theme { Name = "Dark", IsDark = true } };

    public ITheme ActiveTheme
    {
      get => this.Themes.FirstOrDefault(t => t.Name == ServiceManager.Current.Settings.Theme) ?? this.Themes[0];
      set
      {
        Form form = (Form)ServiceManager.Current.Application;
        bool dark = value.IsDark;
        Color back = dark ? Color.FromArgb(45, 45, 48) : Color.Empty, fore = dark ? Color.Gainsboro : SystemColors.ControlText;

        ServiceManager.Current.Settings.Theme = value.Name;
        foreach (Control c in ApplicationForm.AllControls(form).Append(form))
        {
          (c.BackColor, c.ForeColor) = (back, fore);
          // Mono's strips keep own colours
          if (c is ToolStrip s) (s.BackColor, s.ForeColor, s.RenderMode) = (back, fore, dark ? ToolStripRenderMode.System : ToolStripRenderMode.Professional);
        }
      }
    }
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms.Commands
{
  public static class Dialogs
  {
    public static DialogResult Show(string title, Control content)
    {
      using (Form dialog = new Cyotek.Windows.Forms.Dialog { Text = title, ClientSize = new Size(560, 360) })
      {
        Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK }, cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        content.Dock = DockStyle.Fill;
        dialog.Controls.Add(content);
        dialog.Controls.Add(new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Controls = { cancel, ok } });
        (dialog.AcceptButton, dialog.CancelButton) = (ok, cancel);
        return dialog.ShowDialog((Form)ServiceManager.Current.Application);
      }
    }

    public static void Fill(ToolStripMenuItem menu, Func<IEnumerable<ToolStripItem>> items)
    {
      menu.DropDownItems.Add(new ToolStripSeparator());
      menu.DropDownOpening += (s, e) => { menu.DropDownItems.Clear(); menu.DropDownItems.AddRange(items().ToArray()); };
    }

    public static T AddRow<T>(TableLayoutPanel table, string text, T control) where T : Control
    {
      table.Controls.Add(new Label { Text = text, AutoSize = true });
      table.Controls.Add(control);
      return control;
    }
  }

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
      Dialogs.Show("Add-ins", new ListBox { DataSource = ServicesApplication.Addins.Select(a => a.FullName).DefaultIfEmpty("(none)").ToList() });
    }
  }

  public class ExternalToolsConfigurationCommand : Command
  {
    public ExternalToolsConfigurationCommand() => this.Text = "&External Tools...";

    public override void Execute(CommandSource source)
    {
      ExternalToolsCollection tools = ServiceManager.Current.Settings.ExternalTools;
      ListBox list = new ListBox { Dock = DockStyle.Left, DisplayMember = "Title" };
      TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 3, Dock = DockStyle.Fill };
      Button add = new Button { Text = "&Add" }, remove = new Button { Text = "&Remove" };

      list.Items.AddRange(tools.Select(t => t.Clone()).ToArray());
      foreach (PropertyDescriptor p in TypeDescriptor.GetProperties(typeof(ExternalTool)))
      {
        TextBox box = Dialogs.AddRow(table, p.Name, new TextBox { Width = 200 });
        ComboBox tokens = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };

        tokens.Items.AddRange(p.Name == "Arguments" ? tools.ArgumentVariables : p.Name == "InitialDirectory" ? tools.InitialDirectoryVariables : new string[0]);
        tokens.Visible = tokens.Items.Count > 0;
        tokens.SelectedIndexChanged += (s, e) => box.SelectedText = (string)tokens.SelectedItem;
        table.Controls.Add(tokens);
        list.SelectedIndexChanged += (s, e) => box.Text = list.SelectedItem == null ? "" : (string)p.GetValue(list.SelectedItem);
        box.TextChanged += (s, e) => { if (list.SelectedItem != null) { p.SetValue(list.SelectedItem, box.Text); list.Items[list.SelectedIndex] = list.SelectedItem; } };
      }

      add.Click += (s, e) => list.SelectedIndex = list.Items.Add(new ExternalTool { Title = "New Tool" });
      remove.Click += (s, e) => list.Items.Remove(list.SelectedItem);
      table.Controls.AddRange(new[] { add, remove });
      if (Dialogs.Show("External Tools", new Panel { Controls = { table, list } }) == DialogResult.OK)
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
      Action save = null;
      TabControl tabs = new TabControl();

      foreach (UiSettingGroupPage page in ServiceManager.Current.GetService<UiSettingGroupPageCollection>())
      {
        FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill };

        tabs.TabPages.Add(new TabPage(page.Text) { Controls = { panel } });
        foreach (UiSettingGroup group in page.Groups)
        {
          TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Left = 6, Top = 20 };

          panel.Controls.Add(new GroupBox { Text = group.Text, AutoSize = true, Controls = { table } });
          foreach (UiSetting setting in group.Settings)
          {
            PropertyDescriptor p = TypeDescriptor.GetProperties(settings)[setting.Name];
            object value = p.GetValue(settings);
            Control c = setting is BooleanUiSetting ? new CheckBox { Text = setting.Text, AutoSize = true, Checked = (bool)value }
              : setting is IntegerUiSetting i ? new NumericUpDown { Minimum = i.Minimum, Maximum = i.Maximum, Value = Math.Min(i.Maximum, Math.Max(i.Minimum, (int)value)) }
              : (Control)new TextBox { Width = 200, Text = p.Converter.ConvertToInvariantString(value) };

            Dialogs.AddRow(table, c is CheckBox ? "" : setting.Text, c);
            save += () => p.SetValue(settings, c is CheckBox b ? b.Checked : c is NumericUpDown n ? (int)n.Value : p.Converter.IsValid(c.Text) ? p.Converter.ConvertFromInvariantString(c.Text) : value);
          }
        }
      }

      if (Dialogs.Show("Options", tabs) == DialogResult.OK)
      {
        save?.Invoke();
        form.Font = settings.Font ?? form.Font;
        form.Refresh();
      }
    }
  }

  public class ThemeCommandToolStripMenuItem : ToolStripMenuItem
  {
    public ThemeCommandToolStripMenuItem() => Dialogs.Fill(this, () =>
    {
      IThemeManager themes = ServiceManager.Current.ThemeManager;

      return themes.Themes.Select(t => new ToolStripMenuItem(t.Name, null, (s, e) => themes.ActiveTheme = t) { Checked = t == themes.ActiveTheme });
    });
  }

  public class ExternalToolCommandToolStripMenuItem : ToolStripMenuItem
  {
    public ExternalToolCommandToolStripMenuItem()
    {
      this.Text = "External &Tools";
      Dialogs.Fill(this, () => ServiceManager.Current.Settings.ExternalTools.Select(t => new ToolStripMenuItem(t.Title, null, (s, e) => ServiceManager.Current.Settings.ExternalTools.Run(t))));
    }
  }
}
