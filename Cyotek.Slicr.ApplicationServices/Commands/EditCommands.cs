/*
 * Editor menu commands, each a small class that sets its caption in the constructor and reads the
 * active application, project and settings through SlicrCommand. UpdateState derives Enabled or
 * Checked from the current tool, selection or setting, and Execute acts on that same state, mostly
 * through the Editing helpers. Command families share an abstract base that takes its variation as
 * constructor data: a tool, a four-value delta, an Editing action or a settings property name.
 * Editing.Target prefers the selected slice, while Editing.Selected prefers the selected segment.
 */
using System;
using System.Linq;
using System.Reflection;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Slicr.ApplicationServices.Views;

namespace Cyotek.Slicr.ApplicationServices.Commands
{
  public class ViewProjectEditorCommand : ViewCommand<ProjectEditorView> { public ViewProjectEditorCommand() => this.Text = "Project &Editor"; }
  public class ViewProjectExplorerCommand : ViewCommand<ProjectExplorerView> { public ViewProjectExplorerCommand() => this.Text = "Project E&xplorer"; }

  /// <summary>Makes its tool the active one; again, it returns to the Zoom tool.</summary>
  public abstract class ToolCommand : SlicrCommand
  {
    private readonly SegmentEditorTool _tool;

    protected ToolCommand(string text, SegmentEditorTool tool) => (this.Text, _tool) = (text, tool);

    public override void UpdateState() => this.Checked = App.ActiveTool == _tool;

    /// <summary>
    /// Running the command while its own tool is active falls back to Zoom, so one command toggles
    /// its tool; e.g. with Select active, Select run again gives Zoom.
    /// </summary>
    public override void Execute(CommandSource source) => App.ActiveTool = App.ActiveTool == _tool ? SegmentEditorTool.Zoom : _tool;
  }

  public class SelectSegmentToolCommand : ToolCommand { public SelectSegmentToolCommand() : base("&Select", SegmentEditorTool.Select) { } }
  public class DrawSegmentToolCommand : ToolCommand { public DrawSegmentToolCommand() : base("Draw &Segment", SegmentEditorTool.DrawSegment) { } }
  public class DrawRectangleToolCommand : ToolCommand { public DrawRectangleToolCommand() : base("Draw &Rectangle", SegmentEditorTool.DrawRectangle) { } }

  /// <summary>Moves or resizes the selected segments by one pixel, within the image.</summary>
  public abstract class AdjustCommand : SlicrCommand
  {
    /// <summary>
    /// Four values in the order dx, dy, dw, dh that Editing.Adjust takes.
    /// </summary>
    private readonly int[] _delta;

    protected AdjustCommand(string text, params int[] delta) => (this.Text, _delta) = (text, delta);

    /// <summary>
    /// Adjust reads the image size, so the command stays off without an image or without a
    /// selection to change.
    /// </summary>
    public override void UpdateState() => this.Enabled = Project?.Image != null && Editing.Selected(App).Count != 0;

    /// <summary>
    /// Adjust rejects the whole step when any moved rectangle would leave the image or reach zero
    /// size, e.g. Nudge Left with a segment at X 0 or Decrease Width at width 1; its false result
    /// is ignored here.
    /// </summary>
    public override void Execute(CommandSource source) => Editing.Adjust(Project, Editing.Selected(App), _delta[0], _delta[1], _delta[2], _delta[3]);
  }

  public class NudgeUpCommand : AdjustCommand { public NudgeUpCommand() : base("Nudge &Up", 0, -1, 0, 0) { } }
  public class NudgeDownCommand : AdjustCommand { public NudgeDownCommand() : base("Nudge &Down", 0, 1, 0, 0) { } }
  public class NudgeLeftCommand : AdjustCommand { public NudgeLeftCommand() : base("Nudge &Left", -1, 0, 0, 0) { } }
  public class NudgeRightCommand : AdjustCommand { public NudgeRightCommand() : base("Nudge &Right", 1, 0, 0, 0) { } }
  public class IncreaseWidthCommand : AdjustCommand { public IncreaseWidthCommand() : base("&Increase Width", 0, 0, 1, 0) { } }
  public class DecreaseWidthCommand : AdjustCommand { public DecreaseWidthCommand() : base("D&ecrease Width", 0, 0, -1, 0) { } }
  public class IncreaseHeightCommand : AdjustCommand { public IncreaseHeightCommand() : base("Increase &Height", 0, 0, 0, 1) { } }
  public class DecreaseHeightCommand : AdjustCommand { public DecreaseHeightCommand() : base("Decrease Hei&ght", 0, 0, 0, -1) { } }

  /// <summary>Acts on the target slice when it has several segments; the slice is selected after.</summary>
  public abstract class SegmentsCommand : SlicrCommand
  {
    private readonly Action<SlicrProject, Slice> _action;

    protected SegmentsCommand(string text, Action<SlicrProject, Slice> action) => (this.Text, _action) = (text, action);

    /// <summary>
    /// A null target gives a null count, which compares as false, so no target and a single-segment
    /// slice both disable the command.
    /// </summary>
    public override void UpdateState() => this.Enabled = Editing.Target(App)?.Segments.Count > 1;

    public override void Execute(CommandSource source)
    {
      Slice slice = Editing.Target(App);

      // The selected segment is dropped afterwards because Combine replaces every segment and
      // Expand moves all but the first into new slices, so it may no longer belong to this slice.
      _action(Project, slice);
      (App.SelectedSegment, App.SelectedSlice) = (null, slice);
    }
  }

  public class CombineSegmentsCommand : SegmentsCommand { public CombineSegmentsCommand() : base("&Combine Segments", Editing.Combine) { } }
  public class ExpandSegmentsCommand : SegmentsCommand { public ExpandSegmentsCommand() : base("E&xpand Segments", Editing.Expand) { } }

  /// <summary>Deletes the selected segment (and its slice when it was the last) or the selected slice.</summary>
  public class DeleteSelectedItemCommand : SlicrCommand
  {
    public DeleteSelectedItemCommand() => this.Text = "&Delete";

    public override void UpdateState() => this.Enabled = Editing.Target(App) != null;

    public override void Execute(CommandSource source)
    {
      // Both values are taken before the selection is cleared, since Target itself reads the
      // selection.
      Slice slice = Editing.Target(App);
      Segment segment = App.SelectedSegment;

      App.SelectedSegment = null;
      App.SelectedSlice = null;

      // Only a segment of a multi-segment slice is removed alone; a slice's last segment, or no
      // selected segment, removes the whole slice.
      if (segment != null && slice.Segments.Count > 1)
      {
        slice.Segments.Remove(segment);
        // Segments is a plain list that raises nothing, so the change is reported by hand;
        // removing from Slices renumbers and reports through SliceCollection.
        Project.OnChanged();
      }
      else
      {
        Project.Slices.Remove(slice);
      }
    }
  }

  public class SelectedItemPropertiesCommand : ViewCommand<ProjectPropertiesView> { public SelectedItemPropertiesCommand() => this.Text = "&Properties"; }

  /// <summary>Excludes the selected slice from export, or includes it again.</summary>
  public class ExcludeSelectedItemCommand : SlicrCommand
  {
    public ExcludeSelectedItemCommand() => this.Text = "&Exclude";

    public override void UpdateState() => this.Enabled = Editing.Target(App) != null;

    public override void Execute(CommandSource source)
    {
      Slice slice = Editing.Target(App);

      // ExportSlices skips disabled slices; the flag does not notify, hence the explicit
      // OnChanged.
      slice.Enabled = !slice.Enabled;
      Project.OnChanged();
    }
  }

  /// <summary>Flips the named bool setting and redraws the editor.</summary>
  public abstract class SettingToggleCommand : SlicrCommand
  {
    /// <summary>
    /// Looked up once by name on SlicrAppSettings; the name must be a readable and writable bool
    /// property, since the casts and SetValue assume it.
    /// </summary>
    private readonly PropertyInfo _setting;

    protected SettingToggleCommand(string text, string setting) => (this.Text, _setting) = (text, typeof(SlicrAppSettings).GetProperty(setting));

    public override void UpdateState() => this.Checked = (bool)_setting.GetValue(Settings);

    public override void Execute(CommandSource source)
    {
      _setting.SetValue(Settings, !(bool)_setting.GetValue(Settings));
      this.UpdateState();
      // Needs a ProjectEditorView among the viewers, as First throws on none; the redraw makes the
      // toggled adorner show.
      ServiceManager.Current.ViewerManager.OfType<ProjectEditorView>().First().Invalidate();
    }
  }

  public class ShowImageCommand : SettingToggleCommand { public ShowImageCommand() : base("Show &Image", nameof(SlicrAppSettings.ShowImage)) { } }
  public class ShowSliceIndexesCommand : SettingToggleCommand { public ShowSliceIndexesCommand() : base("Show Slice I&ndexes", nameof(SlicrAppSettings.ShowSliceIndexes)) { } }
  public class ShowSliceNamesCommand : SettingToggleCommand { public ShowSliceNamesCommand() : base("Show Slice &Names", nameof(SlicrAppSettings.ShowSliceNames)) { } }
  public class HighlightSlicesCommand : SettingToggleCommand { public HighlightSlicesCommand() : base("&Highlight Slices", nameof(SlicrAppSettings.HighlightSlices)) { } }
  public class ShowPixelGridCommand : SettingToggleCommand { public ShowPixelGridCommand() : base("Show &Pixel Grid", nameof(SlicrAppSettings.ShowPixelGrid)) { } }
  public class ShowIntersectionsCommand : SettingToggleCommand { public ShowIntersectionsCommand() : base("Show In&tersections", nameof(SlicrAppSettings.ShowIntersections)) { } }
  public class ShowConnectionsCommand : SettingToggleCommand { public ShowConnectionsCommand() : base("Show &Connections", nameof(SlicrAppSettings.ShowConnections)) { } }
}
