/*
 * Fills the application's toolbars and status bar with buttons and labels bound to commands. Every
 * button's command is fetched from the shared command manager by its Type, so each toolbar method
 * works only with commands that manager knows about. BuildToolbars adds four toolbars in order
 * (file, view, slicing and edit) and then puts three labels on the status bar. Icons for the
 * status labels are chosen to suit whether the active theme is dark.
 */
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Image = Cyotek.Slicr.Resources.SlicrImages;
using Cyotek.Slicr.ApplicationServices.Commands;
using Cyotek.Slicr.Ui;

#nullable disable

namespace Cyotek.Slicr.Client
{
  internal static class ToolbarBuilder
  {
    #region Methods

    /// <summary>
    /// The two inner brace blocks only scope their locals. The order of the four Add calls sets the
    /// order in which the toolbars enter the collection, and the toolbars are all added before the
    /// status labels.
    /// </summary>
    public static void BuildToolbars()
    {
      ICommandManager commandManager;

      commandManager = ServiceManager.Current.CommandManager;

      {
        IToolbarCollection toolbars;

        toolbars = ServiceManager.Current.Application.Toolbars;

        AddFileToolbar(toolbars, commandManager);
        AddViewToolbar(toolbars, commandManager);
        AddSlicingToolbar(toolbars, commandManager);
        AddEditToolbar(toolbars, commandManager);
      }

      {
        IToolbar toolbar;

        toolbar = ServiceManager.Current.Application.StatusBar;
        AddStatusLabels(toolbar);
      }
    }

    /// <summary>
    /// Buttons fall into three runs split by separators: the four nudge commands, the four width
    /// and height commands, then combining and expanding segments.
    /// </summary>
    private static void AddEditToolbar(IToolbarCollection toolbars, ICommandManager commandManager)
    {
      IToolbar toolbar;

      toolbar = toolbars.Add(Strings.CodeGroup_EditTools);
      toolbar.AddButton(commandManager[typeof(NudgeUpCommand)]);
      toolbar.AddButton(commandManager[typeof(NudgeDownCommand)]);
      toolbar.AddButton(commandManager[typeof(NudgeLeftCommand)]);
      toolbar.AddButton(commandManager[typeof(NudgeRightCommand)]);
      toolbar.AddSeparator();
      toolbar.AddButton(commandManager[typeof(IncreaseWidthCommand)]);
      toolbar.AddButton(commandManager[typeof(DecreaseWidthCommand)]);
      toolbar.AddButton(commandManager[typeof(IncreaseHeightCommand)]);
      toolbar.AddButton(commandManager[typeof(DecreaseHeightCommand)]);
      toolbar.AddSeparator();
      toolbar.AddButton(commandManager[typeof(CombineSegmentsCommand)]);
      toolbar.AddButton(commandManager[typeof(ExpandSegmentsCommand)]);
    }

    /// <summary>
    /// The add-slices wizard and the three segment and rectangle tool commands are added as toggle
    /// buttons. Slicing the image is added as an ordinary button, with an extra true argument
    /// passed to AddButton.
    /// </summary>
    private static void AddSlicingToolbar(IToolbarCollection toolbars, ICommandManager commandManager)
    {
      IToolbar toolbar;

      toolbar = toolbars.Add(Strings.CodeGroup_SlicingTools, Strings.CodeGroup_ToolBarSlicingDescription);
      toolbar.AddToggleButton(commandManager[typeof(AddSlicesWizardCommand)]);
      toolbar.AddSeparator();
      toolbar.AddToggleButton(commandManager[typeof(SelectSegmentToolCommand)]);
      toolbar.AddToggleButton(commandManager[typeof(DrawSegmentToolCommand)]);
      toolbar.AddToggleButton(commandManager[typeof(DrawRectangleToolCommand)]);
      toolbar.AddSeparator();
      toolbar.AddButton(commandManager[typeof(SliceImageCommand)], true);
    }

    private static void AddFileToolbar(IToolbarCollection toolbars, ICommandManager commandManager)
    {
      IToolbar toolbar;

      toolbar = toolbars.Add(Strings.CodeGroup_FileTools);
      toolbar.AddButton(commandManager[typeof(NewFileCommand)]);
      toolbar.AddButton(commandManager[typeof(NewProjectWizardCommand)]);
      toolbar.AddButton(commandManager[typeof(OpenFileCommand)]);
      toolbar.AddButton(commandManager[typeof(SaveFileCommand)]);
    }

    private static void AddStatusLabels(IToolbar status)
    {
      ITheme theme;
      bool darkTheme;

      theme = ServiceManager.Current.ThemeManager.ActiveTheme;
      // A null active theme counts as not dark, so the default icons are used. Only the position
      // and size labels switch to their white icon variants on a dark theme. The cursor label uses
      // the same icon either way.
      darkTheme = theme?.IsDark ?? false;
      status.AddLabel(Strings.Status_LabelCursorPosition, string.Empty, string.Empty, Image.CursorSmall, 80);
      status.AddLabel(Strings.StatusCodeLabel_Position, string.Empty, string.Empty, darkTheme ? Image.PositionWhiteSmall : Image.PositionSmall, 80);
      status.AddLabel(Strings.StatusCodeLabel_Size, string.Empty, string.Empty, darkTheme ? Image.SizeWhiteSmall : Image.SizeSmall, 80);
    }

    /// <summary>
    /// Every view option here, from showing the image through the pixel grid, is added as a toggle
    /// button rather than a plain button.
    /// </summary>
    private static void AddViewToolbar(IToolbarCollection toolbars, ICommandManager commandManager)
    {
      IToolbar toolbar;

      toolbar = toolbars.Add(Strings.CodeGroup_ViewTools);
      toolbar.AddToggleButton(commandManager[typeof(ShowImageCommand)]);
      toolbar.AddToggleButton(commandManager[typeof(ShowSliceIndexesCommand)]);
      toolbar.AddToggleButton(commandManager[typeof(ShowSliceNamesCommand)]);
      toolbar.AddToggleButton(commandManager[typeof(HighlightSlicesCommand)]);
      toolbar.AddToggleButton(commandManager[typeof(ShowPixelGridCommand)]);
    }

    #endregion
  }
}
