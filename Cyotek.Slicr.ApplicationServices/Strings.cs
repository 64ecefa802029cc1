/*
 * Constant texts and shared images of the desktop application: product name, project file
 * extensions and dialog filter, menu captions with hints, setting labels, status formats and the
 * token lists for external tools.
 */
using System.Drawing;

namespace Cyotek.Slicr
{
  public static class SlicrStrings
  {
    public const string ProductName = "Slicr";
    /// <summary>
    /// Save compares the extension with CompressedExtension case-insensitively to choose gzip;
    /// loading tells the two apart by content.
    /// </summary>
    public const string UncompressedExtension = ".slicr";
    public const string CompressedExtension = ".slicrz";
    /// <summary>
    /// Filter uses the Windows Forms dialog form description|patterns, with ; between patterns.
    /// </summary>
    public const string Filter = "Slicr Projects (*.slicr;*.slicrz)|*.slicr;*.slicrz";
    /// <summary>
    /// &amp; marks the next letter as the menu access key, so it should stay unique within its
    /// menu.
    /// </summary>
    public const string FileMenu = "&File";
    public const string FileMenuHint = "File commands";
    public const string NewMenu = "&New";
    public const string NewMenuHint = "Create a project";
    public const string ViewMenu = "&View";
    public const string ViewMenuHint = "View commands";
    public const string AdornersMenu = "&Adorners";
    public const string AdornersMenuHint = "Adorners";
    public const string SlicesMenu = "&Slices";
    public const string SlicesMenuHint = "Slice commands";
    public const string SliceToolsMenu = "Slice &Tools";
    public const string SliceToolsMenuHint = "Slice tools";
    public const string DesignMenu = "&Design";
    public const string DesignMenuHint = "Design commands";
    public const string ToolsMenu = "&Tools";
    public const string ToolsMenuHint = "Tools";
    public const string ImageSliceMenu = "ImageSliceMenu";
    public const string ImageSliceSettingsMenu = "ImageSliceSettingsMenu";
  }

  public static class Strings
  {
    public const string ProjectFilesOpenDialogTitle = "Open Project or Image";
    public const string ProjectFilesSaveDialogTitle = "Save Project";
    public const string CodeGroup_FileTools = "File";
    public const string CodeGroup_ViewTools = "View";
    public const string CodeGroup_SlicingTools = "Slicing";
    public const string CodeGroup_ToolBarSlicingDescription = "Slicing tools";
    public const string CodeGroup_EditTools = "Edit";
    public const string Status_LabelCursorPosition = "cursorPositionLabel";
    public const string StatusCodeLabel_Position = "positionLabel";
    public const string StatusCodeLabel_Size = "sizeLabel";
    public const string CodeGroupPage_MainSettingsPage = "General";
    public const string CodeGroupPage_AutoSlicingSettingsPage = "Display";
    public const string CodeGroupPage_FontSettingsPage = "Font";
    public const string CodeGroupPage_SoundSettingsPage = "Sound";
    public const string CodeGroup_HighlightingGroup = "Highlighting";
    /// <summary>
    /// Labels of the matching SlicrAppSettings colour and width properties.
    /// </summary>
    public const string CodeGroup_HighlightColorSetting = "Highlight colour";
    public const string CodeGroup_SegmentColorSetting = "Segment colour";
    public const string CodeGroup_SelectionColorSetting = "Selection colour";
    public const string CodeGroup_ExclusionColorSetting = "Exclusion colour";
    public const string CodeGroup_AppearanceGroup = "Appearance";
    public const string CodeGroup_SelectionWidthSetting = "Selection width";
    /// <summary>
    /// Label of the PixelGridThreshold setting, whose default is 8.
    /// </summary>
    public const string CodeGroup_PixelGridThresholdSetting = "Pixel grid from zoom";
  }
}

namespace Cyotek.Slicr.Resources
{
  public static class Ui
  {
    /// <summary>
    /// Each {0} is a string.Format slot.
    /// </summary>
    public const string ConfirmCloseFileMessageFormat = "Save changes to {0}?";
    public const string GeneratingStatusTextFormat = "Generating {0}...";
    public const string StatusLoadedFormat = "Loaded {0}";
    public const string ExportingSliceMessageFormat = "Exporting {0}...";
    public const string ImageIsNotValidMessageFormat = "'{0}' is not a project or a supported image.";
  }

  /// <summary>Placeholder art: every image is a blank 16x16 bitmap.</summary>
  public static class SlicrImages
  {
    /// <summary>
    /// Each property returns one shared instance for the process, so a user must not dispose it.
    /// </summary>
    public static Bitmap CursorSmall { get; } = new Bitmap(16, 16);
    public static Bitmap PositionSmall { get; } = new Bitmap(16, 16);
    public static Bitmap PositionWhiteSmall { get; } = new Bitmap(16, 16);
    public static Bitmap SizeSmall { get; } = new Bitmap(16, 16);
    public static Bitmap SizeWhiteSmall { get; } = new Bitmap(16, 16);
    public static Bitmap SegmentSmall { get; } = new Bitmap(16, 16);
    public static Bitmap SliceSmall { get; } = new Bitmap(16, 16);
    public static Bitmap FolderSmall { get; } = new Bitmap(16, 16);
  }
}

namespace Cyotek.Slicr.Ui
{
  public static class Images
  {
    public const string KeySegmentSmall = "segment";
    public const string KeySliceSmall = "slice";
    public const string KeyFolderSmall = "folder";
  }

  /// <summary>The tokens offered when editing external tools.</summary>
  public static class ValueMenuDefinitions
  {
    /// <summary>
    /// A new array on every call, so a caller can change its copy without affecting others.
    /// </summary>
    public static string[] GetFileNameItems() => new[] { "{FILE}", "{FILEDIR}", "{FILENAME}", "{IMAGE}", "{IMAGEDIR}", "{IMAGENAME}", "{INDEX}", "{FORMAT}", "{SLICE}", "{DOCNAME}", "{TEMP}" };

    public static string[] GetFolderItems() => new[] { "{DIR}", "{FILEDIR}", "{IMAGEDIR}", "{TEMP}", "{PROGRAMDIR}" };
  }
}
