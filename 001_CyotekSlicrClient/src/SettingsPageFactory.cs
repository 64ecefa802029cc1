/*
 * Assembles the pages of the settings dialog and returns them as one collection in a fixed order:
 * main, display, font and sound. Most pages wrap prepared group types. The display page alone is
 * built here from individual colour and integer setting editors. Their starting values are read
 * from the current application settings, so that page shows whatever those settings hold when the
 * factory runs.
 */
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms.Settings;
using Cyotek.Slicr.ApplicationServices;
using Cyotek.Slicr.Ui;
using Cyotek.Windows.Forms.IndirectUi;

#nullable disable

namespace Cyotek.Slicr.Client
{
  internal static class SettingsPageFactory
  {
    #region Methods

    /// <summary>
    /// Each call creates new page and group objects rather than reusing earlier ones, so the
    /// display page picks up setting values as they stand at the time of the call.
    /// </summary>
    internal static UiSettingGroupPageCollection CreateSettingsPages()
    {
      UiSettingGroupPageCollection results;

      results = new UiSettingGroupPageCollection();
      results.Add(CreateMainSettingsPage());
      results.Add(CreateDisplaySettingsPage());
      results.Add(CreateFontSettingsPage());
      results.Add(CreateSoundSettingsPage());

      return results;
    }

    private static UiSettingGroupPage CreateFontSettingsPage()
    {
      UiSettingGroupPage results;

      results = new UiSettingGroupPage(Strings.CodeGroupPage_FontSettingsPage);

      results.Groups.Add(new FontSettingsGroup());

      return results;
    }

    private static UiSettingGroupPage CreateDisplaySettingsPage()
    {
      SlicrAppSettings settings;
      UiSettingGroupPage page;
      UiSettingGroup group;

      // The cast assumes the active settings object is a SlicrAppSettings. Any other type throws
      // InvalidCastException here, after the main page has been created but before this page is
      // built.
      settings = (SlicrAppSettings)ServiceManager.Current.Settings;
      page = new UiSettingGroupPage(Strings.CodeGroupPage_AutoSlicingSettingsPage);

      group = new UiSettingGroup(Strings.CodeGroup_HighlightingGroup, Strings.CodeGroup_HighlightingGroup);
      // Each editor's Name comes from nameof on the matching SlicrAppSettings property, so
      // renaming a property keeps the two in step. Value seeds the editor with that property's
      // current value.
      group.Settings.Add(new ColorUiSetting { Name = nameof(SlicrAppSettings.HighlightColor), Text = Strings.CodeGroup_HighlightColorSetting, Value = settings.HighlightColor });
      group.Settings.Add(new ColorUiSetting { Name = nameof(SlicrAppSettings.SegmentColor), Text = Strings.CodeGroup_SegmentColorSetting, Value = settings.SegmentColor });
      group.Settings.Add(new ColorUiSetting { Name = nameof(SlicrAppSettings.SelectionColor), Text = Strings.CodeGroup_SelectionColorSetting, Value = settings.SelectionColor });
      group.Settings.Add(new ColorUiSetting { Name = nameof(SlicrAppSettings.ExclusionColor), Text = Strings.CodeGroup_ExclusionColorSetting, Value = settings.ExclusionColor });
      page.Groups.Add(group);

      group = new UiSettingGroup(Strings.CodeGroup_AppearanceGroup, Strings.CodeGroup_AppearanceGroup);
      // The editor limits SelectionWidth to 0 through 10 and PixelGridThreshold to 2 through 100.
      // This code does not clamp the current setting value it passes in as Value.
      group.Settings.Add(new IntegerUiSetting { Name = nameof(SlicrAppSettings.SelectionWidth), Text = Strings.CodeGroup_SelectionWidthSetting, Value = settings.SelectionWidth, Minimum = 0, Maximum = 10 });
      group.Settings.Add(new IntegerUiSetting { Name = nameof(SlicrAppSettings.PixelGridThreshold), Text = Strings.CodeGroup_PixelGridThresholdSetting, Value = settings.PixelGridThreshold, Minimum = 2, Maximum = 100 });
      page.Groups.Add(group);

      return page;
    }

    private static UiSettingGroupPage CreateMainSettingsPage()
    {
      UiSettingGroupPage results;

      results = new UiSettingGroupPage(Strings.CodeGroupPage_MainSettingsPage);

      results.Groups.Add(new StartupSettingsGroup());
      results.Groups.Add(new BackupSettingsGroup());
      results.Groups.Add(new UpdateCheckSettingsGroup());

      return results;
    }

    private static UiSettingGroupPage CreateSoundSettingsPage()
    {
      UiSettingGroupPage results;

      results = new UiSettingGroupPage(Strings.CodeGroupPage_SoundSettingsPage);

      results.Groups.Add(new SoundSettingsGroup());

      return results;
    }

    #endregion
  }
}
