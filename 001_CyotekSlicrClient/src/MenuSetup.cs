/*
 * Builds the main menu and two context menus from commands the command manager already holds,
 * fetching each command by its type. BuildMainMenu creates the help menu first. It then adds File,
 * View, Slices, Design and Tools to the application's main menu, in that order. BuildContextMenus
 * adds a slice menu and a project explorer menu to the application's context menu collection.
 * Every lookup expects that command type to be registered already, so Program calls these builders
 * only after registering commands.
 */
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Slicr.ApplicationServices.Commands;

namespace Cyotek.Slicr.Client;

internal static class MenuSetup
{
  #region Static Methods

  /// <summary>
  /// Reads the command manager and the context menu collection from the current service manager
  /// once, and hands both to the two builders so they add to the same collection.
  /// </summary>
  public static void BuildContextMenus()
  {
    ICommandManager commandManager;
    IMenuCollection contextMenus;

    commandManager = ServiceManager.Current.CommandManager;
    contextMenus = ServiceManager.Current.Application.ContextMenus;

    MenuSetup.InitializeSliceContextMenu(contextMenus, commandManager);
    MenuSetup.InitializeProjectExplorerContextMenu(contextMenus, commandManager);
  }

  /// <summary>
  /// Creates the help menu before any other menu. The Initialize calls below run in a fixed order,
  /// and that order is the order the top-level menus are added to the main menu.
  /// </summary>
  public static void BuildMainMenu()
  {
    ICommandManager commandManager;

    commandManager = ServiceManager.Current.CommandManager;

    CommandBars.CreateHelpMenu();

    IMenu mainMenu;

    mainMenu = ServiceManager.Current.Application.MainMenu;

    MenuSetup.InitializeMainMenuFileMenu(mainMenu, commandManager);
    MenuSetup.InitializeViewMenuItems(mainMenu, commandManager);
    MenuSetup.InitializeProjectMenu(mainMenu, commandManager);
    MenuSetup.InitializeDesignMenu(mainMenu, commandManager);
    MenuSetup.InitializeToolsMenu(mainMenu, commandManager);
  }

  /// <summary>
  /// File menu: a New submenu holding the new file and new project wizard commands, then open, save
  /// and save as, the recent files list, and exit, with separators between the groups.
  /// </summary>
  private static void InitializeMainMenuFileMenu(IMenu mainMenu, ICommandManager commandManager)
  {
    IMenu fileMenu;
    IMenu newMenu;

    fileMenu = mainMenu.AddMenu(SlicrStrings.FileMenu, SlicrStrings.FileMenuHint);
    newMenu = fileMenu.AddMenu(SlicrStrings.NewMenu, SlicrStrings.NewMenuHint);

    newMenu.AddMenuItem(commandManager[typeof(NewFileCommand)]);
    newMenu.AddMenuItem(commandManager[typeof(NewProjectWizardCommand)]);
    fileMenu.AddMenuItem(commandManager[typeof(OpenFileCommand)]);
    fileMenu.AddSeparator();
    fileMenu.AddMenuItem(commandManager[typeof(SaveFileCommand)]);
    fileMenu.AddMenuItem(commandManager[typeof(SaveFileAsCommand)]);
    fileMenu.AddSeparator();
    // Keys.None gives the recent files entry no shortcut, and a custom MruCommandToolStripMenuItem
    // is built from the same command. The cast throws InvalidCastException if the command
    // registered under that type is not a RecentFilesCommand.
    fileMenu.AddMenuItem(commandManager[typeof(RecentFilesCommand)], Keys.None, new MruCommandToolStripMenuItem((RecentFilesCommand)(commandManager[typeof(RecentFilesCommand)])));
    fileMenu.AddSeparator();
    fileMenu.AddMenuItem(commandManager[typeof(ExitCommand)]);
  }

  /// <summary>
  /// Builds the Slices menu, held in editMenu. It holds slicing and the add slices wizard, a Slice
  /// Tools submenu, the project and template editors, and four project tool windows.
  /// </summary>
  private static void InitializeProjectMenu(IMenu mainMenu, ICommandManager commandManager)
  {
    IMenu editMenu;

    editMenu = mainMenu.AddMenu(SlicrStrings.SlicesMenu, SlicrStrings.SlicesMenuHint);

    editMenu.AddMenuItem(commandManager[typeof(SliceImageCommand)]);
    editMenu.AddSeparator();
    editMenu.AddMenuItem(commandManager[typeof(AddSlicesWizardCommand)]);
    editMenu.AddSeparator();

    IMenu sliceToolsMenu;

    sliceToolsMenu = editMenu.AddMenu(SlicrStrings.SliceToolsMenu, SlicrStrings.SliceToolsMenuHint);

    // The three tool commands are added as toggle entries rather than plain items.
    sliceToolsMenu.AddToggleMenu(commandManager[typeof(SelectSegmentToolCommand)]);
    sliceToolsMenu.AddToggleMenu(commandManager[typeof(DrawSegmentToolCommand)]);
    sliceToolsMenu.AddToggleMenu(commandManager[typeof(DrawRectangleToolCommand)]);

    editMenu.AddSeparator();
    editMenu.AddMenuItem(commandManager[typeof(ViewProjectEditorCommand)]);
    editMenu.AddMenuItem(commandManager[typeof(ViewTemplateEditorCommand)]);
    editMenu.AddSeparator();
    editMenu.AddMenuItem(commandManager[typeof(ViewProjectPropertiesCommand)]);
    editMenu.AddMenuItem(commandManager[typeof(ViewProjectExplorerCommand)]);
    editMenu.AddMenuItem(commandManager[typeof(ViewCustomFieldsCommand)]);
    editMenu.AddMenuItem(commandManager[typeof(ViewProjectCommentsCommand)]);
  }

  /// <summary>
  /// Design menu: the four nudge commands, the four width and height resize commands, and the
  /// combine and expand segment commands, split into three groups by separators.
  /// </summary>
  private static void InitializeDesignMenu(IMenu mainMenu, ICommandManager commandManager)
  {
    IMenu menu;

    menu = mainMenu.AddMenu(SlicrStrings.DesignMenu, SlicrStrings.DesignMenuHint);

    menu.AddMenuItem(commandManager[typeof(NudgeUpCommand)]);
    menu.AddMenuItem(commandManager[typeof(NudgeDownCommand)]);
    menu.AddMenuItem(commandManager[typeof(NudgeLeftCommand)]);
    menu.AddMenuItem(commandManager[typeof(NudgeRightCommand)]);
    menu.AddSeparator();
    menu.AddMenuItem(commandManager[typeof(IncreaseWidthCommand)]);
    menu.AddMenuItem(commandManager[typeof(DecreaseWidthCommand)]);
    menu.AddMenuItem(commandManager[typeof(IncreaseHeightCommand)]);
    menu.AddMenuItem(commandManager[typeof(DecreaseHeightCommand)]);
    menu.AddSeparator();
    menu.AddMenuItem(commandManager[typeof(CombineSegmentsCommand)]);
    menu.AddMenuItem(commandManager[typeof(ExpandSegmentsCommand)]);
  }

  private static void InitializeToolsMenu(IMenu mainMenu, ICommandManager commandManager)
  {
    Cyotek.ApplicationServices.IMenu menu;

    menu = mainMenu.AddMenu(SlicrStrings.ToolsMenu, SlicrStrings.ToolsMenuHint);
    menu.AddMenuItem(commandManager[typeof(AddinManagerCommand)]);
    // Passes no command, so this entry rests only on the ExternalToolCommandToolStripMenuItem
    // instance supplied. It sits between the add-in manager and the external tools configuration
    // command.
    menu.AddMenuItem(null, Keys.None, new ExternalToolCommandToolStripMenuItem());
    menu.AddMenuItem(commandManager[typeof(ExternalToolsConfigurationCommand)]);
    menu.AddSeparator();
    menu.AddMenuItem(commandManager[typeof(ToolsOptionsCommand)]);
  }

  /// <summary>
  /// Context menu added under the ImageSliceMenu string, holding delete and properties for the
  /// selected item.
  /// </summary>
  private static void InitializeSliceContextMenu(IMenuCollection contextMenus, ICommandManager commandManager)
  {
    IMenu menu;

    menu = contextMenus.Add(SlicrStrings.ImageSliceMenu);

    menu.AddMenuItem(commandManager[typeof(DeleteSelectedItemCommand)]);
    menu.AddSeparator();
    // The same SelectedItemPropertiesCommand, with the same arguments, also ends the project
    // explorer context menu below.
    menu.AddMenuItem(commandManager[typeof(SelectedItemPropertiesCommand)], Keys.None, null, true);
  }

  /// <summary>
  /// Context menu added under the ImageSliceSettingsMenu string: exclude, then save the selected
  /// slice, then properties.
  /// </summary>
  private static void InitializeProjectExplorerContextMenu(IMenuCollection contextMenus, ICommandManager commandManager)
  {
    IMenu menu;

    menu = contextMenus.Add(SlicrStrings.ImageSliceSettingsMenu);
    menu.AddMenuItem(commandManager[typeof(ExcludeSelectedItemCommand)]);
    menu.AddSeparator();
    menu.AddMenuItem(commandManager[typeof(SaveSelectedSliceCommand)]);
    menu.AddSeparator();
    menu.AddMenuItem(commandManager[typeof(SelectedItemPropertiesCommand)], Keys.None, null, true);
  }

  /// <summary>
  /// View menu: seven display toggles, an Adorners submenu, the status bar toggle and the theme
  /// entry.
  /// </summary>
  private static void InitializeViewMenuItems(IMenu mainMenu, ICommandManager commandManager)
  {
    IMenu viewMenu;

    viewMenu = mainMenu.AddMenu(SlicrStrings.ViewMenu, SlicrStrings.ViewMenuHint);
    viewMenu.AddToggleMenu(commandManager[typeof(ShowImageCommand)]);
    viewMenu.AddToggleMenu(commandManager[typeof(ShowSliceIndexesCommand)]);
    viewMenu.AddToggleMenu(commandManager[typeof(ShowSliceNamesCommand)]);
    viewMenu.AddToggleMenu(commandManager[typeof(HighlightSlicesCommand)]);
    viewMenu.AddToggleMenu(commandManager[typeof(ShowPixelGridCommand)]);
    viewMenu.AddToggleMenu(commandManager[typeof(ShowIntersectionsCommand)]);
    viewMenu.AddToggleMenu(commandManager[typeof(ShowConnectionsCommand)]);
    viewMenu.AddSeparator();

    // The Adorners submenu is placed between the display toggles and the status bar toggle.
    viewMenu.AddMenu(SlicrStrings.AdornersMenu, SlicrStrings.AdornersMenuHint);

    viewMenu.AddToggleMenu(commandManager[typeof(StatusBarToggleCommand)]);
    viewMenu.AddSeparator();
    // The theme entry uses a custom ThemeCommandToolStripMenuItem in place of a standard item,
    // with no shortcut.
    viewMenu.AddMenuItem(commandManager[typeof(ThemeCommand)], Keys.None, new ThemeCommandToolStripMenuItem());
  }

  #endregion
}
