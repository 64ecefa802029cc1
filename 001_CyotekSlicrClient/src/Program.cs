/*
 * The entry point sets registry-backed default settings and starts the services application with
 * MainForm. In the callback passed to Initialize, it registers settings pages, commands and views,
 * then builds the menus and toolbars. The four file commands are added by hand with their dialog
 * titles, filters and extension, before whole assemblies are registered. Menus are built last
 * because MenuSetup fetches each command by type.
 */
using System;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Drawing.Imaging;
using Cyotek.Slicr.ApplicationServices;
using Cyotek.Slicr.ApplicationServices.Commands;

namespace Cyotek.Slicr.Client;

internal static class Program
{
  #region Static Methods

  /// <summary>
  /// Windows Forms needs a single-threaded apartment on the UI thread for its dialogs and the
  /// clipboard.
  /// </summary>
  [STAThread]
  private static void Main()
  {
    const StartupMode startupMode = StartupMode.AutoDetect;

    // Set before Initialize so the registry-backed settings key is in place when the application
    // starts.
    Cyotek.SettingsKey.DefaultSettings = new RegistrySettingsKey();

    Cyotek.ApplicationServices.Windows.Forms.ServicesApplication.InstallNativeSearchDirectory();
    Cyotek.ApplicationServices.Windows.Forms.ServicesApplication.Initialize(typeof(MainForm), startupMode, new SlicrAppSettings(), SlicrStrings.ProductName, false, () =>
    {
      ServiceManager serviceManager;
      ICommandManager commandManager;
      IViewerManager viewManager;

      serviceManager = ServiceManager.Current;
      commandManager = serviceManager.GetService<ICommandManager>();
      viewManager = serviceManager.GetService<IViewerManager>();

      serviceManager.AddService(SettingsPageFactory.CreateSettingsPages());

      commandManager.Add(new NewFileCommand());
      // The open dialog's filter joins the project file filter with the image file format open
      // filter, so it offers image files as well as projects.
      commandManager.Add(new OpenFileCommand(Strings.ProjectFilesOpenDialogTitle, FileDialogFilterBuilder.Combine(SlicrStrings.Filter, FileFormat.GetOpenFilter<ImageFileFormat>()), SlicrStrings.CompressedExtension));
      commandManager.Add(new SaveFileCommand(Strings.ProjectFilesSaveDialogTitle, SlicrStrings.Filter, SlicrStrings.CompressedExtension));
      commandManager.Add(new SaveFileAsCommand(Strings.ProjectFilesSaveDialogTitle, SlicrStrings.Filter, SlicrStrings.CompressedExtension));

      commandManager.RegisterAssembly(typeof(NewFileCommand).Assembly);
      commandManager.RegisterAssembly(typeof(EditCutCommand).Assembly);
      commandManager.RegisterAssembly(typeof(ViewProjectPropertiesCommand).Assembly);
      commandManager.RegisterAssemblies();
      viewManager.RegisterAssembly(typeof(Cyotek.Slicr.ApplicationServices.Views.ProjectPropertiesView).Assembly);
      viewManager.RegisterAssemblies();

      // Must follow the registration above, because MenuSetup looks up every command by its type.
      MenuSetup.BuildMainMenu();
      ToolbarBuilder.BuildToolbars();
    });
  }

  #endregion
}
