// Stand-in for the maker's settings-page model: pages of groups of named settings.
using System.Collections.Generic;
using System.Drawing;
using Cyotek.Windows.Forms.IndirectUi;

namespace Cyotek.Windows.Forms.IndirectUi
{
  /// <summary>One value of the application settings, found by <see cref="Name"/>.</summary>
  public class UiSetting
  {
    public string Name { get; set; }

    public string Text { get; set; }

    public object Value { get; set; }
  }

  public class BooleanUiSetting : UiSetting
  {
  }

  public class ColorUiSetting : UiSetting
  {
  }

  public class FontUiSetting : UiSetting
  {
  }

  public class IntegerUiSetting : UiSetting
  {
    public int Minimum { get; set; }

    public int Maximum { get; set; }
  }

  public class UiSettingGroup
  {
    public UiSettingGroup(string name, string text) => (this.Name, this.Text) = (name, text);

    public string Name { get; }

    public string Text { get; }

    public List<UiSetting> Settings { get; } = new List<UiSetting>();
  }

  public class UiSettingGroupPage
  {
    public UiSettingGroupPage(string text) => this.Text = text;

    public string Text { get; }

    public List<UiSettingGroup> Groups { get; } = new List<UiSettingGroup>();
  }

  public class UiSettingGroupPageCollection : List<UiSettingGroupPage>
  {
  }
}

namespace Cyotek.ApplicationServices.Windows.Forms.Settings
{
  public class StartupSettingsGroup : UiSettingGroup
  {
    public StartupSettingsGroup()
      : base("Startup", "Startup") => this.Settings.Add(new BooleanUiSetting { Name = nameof(AppSettings.ReopenLastFile), Text = "Reopen the last file at startup" });
  }

  public class BackupSettingsGroup : UiSettingGroup
  {
    public BackupSettingsGroup()
      : base("Backup", "Backup") => this.Settings.Add(new BooleanUiSetting { Name = nameof(AppSettings.CreateBackups), Text = "Copy the old file to .bak before saving" });
  }

  public class UpdateCheckSettingsGroup : UiSettingGroup
  {
    public UpdateCheckSettingsGroup()
      : base("Updates", "Updates") => this.Settings.Add(new BooleanUiSetting { Name = nameof(AppSettings.CheckForUpdates), Text = "Check for updates" });
  }

  public class FontSettingsGroup : UiSettingGroup
  {
    public FontSettingsGroup()
      : base("Font", "Font") => this.Settings.Add(new FontUiSetting { Name = nameof(AppSettings.Font), Text = "Window font" });
  }

  public class SoundSettingsGroup : UiSettingGroup
  {
    public SoundSettingsGroup()
      : base("Sound", "Sound") => this.Settings.Add(new BooleanUiSetting { Name = nameof(AppSettings.PlaySounds), Text = "Play message sounds" });
  }
}
