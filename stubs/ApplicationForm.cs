// Stand-in for the maker's Windows Forms application shell: the main form base, view hosts and start-up.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;

namespace Cyotek.ApplicationServices.Windows.Forms
{
  public static partial class ServicesApplication
  {
    private static List<Assembly> _addins;

    public static string ProductName { get; private set; }

    /// <summary>The add-in assemblies in the <c>addins</c> folder beside the program.</summary>
    public static List<Assembly> Addins => _addins ?? (_addins = System.IO.Directory.Exists(AddinsFolder) ? System.IO.Directory.GetFiles(AddinsFolder, "*.dll").Select(Assembly.LoadFrom).ToList() : new List<Assembly>());

    public static string AddinsFolder => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "addins");

    /// <param name="flag">Not used by this stand-in.</param>
    public static void Initialize(Type mainFormType, StartupMode mode, AppSettings settings, string productName, bool flag, Action initialize)
    {
      System.Windows.Forms.Application.EnableVisualStyles();
      Initialize(mode, settings);
      ProductName = productName;
      ServiceManager.Current.AddService<ICommandManager>(new CommandManager());
      ServiceManager.Current.AddService<IViewerManager>(new ViewerManager());
      ServiceManager.Current.AddService<IThemeManager>(new ThemeManager());
      Form form = (Form)Activator.CreateInstance(mainFormType);
      ServiceManager.Current.AddService((IApplication)form);
      initialize();
      System.Windows.Forms.Application.ThreadException -= ShowException;
      System.Windows.Forms.Application.ThreadException += ShowException;
      System.Windows.Forms.Application.Run(form);
    }

    /// <summary>As Windows Forms does on Windows: an exception of a command or handler is shown and the program goes on.</summary>
    private static void ShowException(object sender, System.Threading.ThreadExceptionEventArgs e) => Cyotek.Windows.Forms.MessageWindow.Show(e.Exception.Message, ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
  }

  public class CommandToolStripContainer : ToolStripContainer
  {
  }

  public class TabbedViewHost : TabControl
  {
    public ViewerType ViewType { get; set; }

    public void AddView(IViewer view)
    {
      TabPage page = new TabPage(view.Text) { Name = view.Name };
      ((Control)view).Dock = DockStyle.Fill;
      page.Controls.Add((Control)view);
      this.TabPages.Add(page);
    }
  }

  public class ApplicationForm : Form, IApplication
  {
    private readonly MenuStrip _menuStrip = new MenuStrip();

    private readonly StatusStrip _statusStrip = new StatusStrip();

    private readonly ToolStripStatusLabel _statusLabel = new ToolStripStatusLabel { Spring = true, TextAlign = ContentAlignment.MiddleLeft };

    private readonly Dictionary<string, Action<string>> _dropHandlers = new Dictionary<string, Action<string>>(StringComparer.OrdinalIgnoreCase);

    private readonly HashSet<string> _restoredSplitters = new HashSet<string>();

    private object _document;

    public ApplicationForm()
    {
      _statusStrip.Items.Add(_statusLabel);
      this.Controls.Add(_statusStrip);
      this.Controls.Add(_menuStrip);
      this.MainMenuStrip = _menuStrip;
      this.MainMenu = new CommandMenu(_menuStrip.Items, CommandSource.MenuStrip);
      this.StatusBar = new CommandToolbar(_statusStrip);
      this.Toolbars = new ToolbarCollection(() => this.ToolStripContainer.TopToolStripPanel);
      System.Windows.Forms.Application.Idle += this.Application_Idle;
    }

    public ToolStripContainer ToolStripContainer { get; set; }

    public ImageList SmallImageList { get; } = new ImageList { ColorDepth = ColorDepth.Depth32Bit };

    public new string ProductName => ServicesApplication.ProductName;

    public IMenu MainMenu { get; }

    public IMenuCollection ContextMenus { get; } = new MenuCollection();

    public IToolbarCollection Toolbars { get; }

    public IToolbar StatusBar { get; }

    public StatusStrip StatusStrip => _statusStrip;

    public object Document
    {
      get => _document;
      set { _document = value; this.UpdateTitle(); }
    }

    public string DocumentFileName => _document == null ? null : TypeDescriptor.GetProperties(_document)["FileName"]?.GetValue(_document) as string;

    public string DocumentText => string.IsNullOrEmpty(this.DocumentFileName) ? "Untitled" : Path.GetFileName(this.DocumentFileName);

    public string StatusText
    {
      get => _statusLabel.Text;
      set => _statusLabel.Text = value;
    }

    protected IApplication Application => this;

    protected AppSettings Settings => ServiceManager.Current.Settings;

    public void SetStatus(string text)
    {
      this.StatusText = text;
      _statusStrip.Update();
    }

    public bool NewFile() => this.NewFileCore();

    OpenFileResult IApplication.OpenFile(string fileName)
    {
      OpenFileResult result = this.OpenFileCore(fileName);

      if (result == OpenFileResult.Success)
      {
        this.AddRecentFile(fileName);
      }

      return result;
    }

    public bool SaveFile(string fileName)
    {
      if (this.Settings.CreateBackups && File.Exists(fileName))
      {
        File.Copy(fileName, fileName + ".bak", true);
      }

      bool result = this.SaveFileCore(fileName);

      if (result)
      {
        this.AddRecentFile(fileName);
      }

      return result;
    }

    bool IApplication.ConfirmCloseFile() => this.ConfirmCloseFile();

    void IApplication.ActivateView(IViewer view)
    {
      // a view in a collapsed panel is shown again: the collapsed splitter can't be double-clicked
      AllControls(this).OfType<Cyotek.Windows.Forms.SplitContainer>().Where(s => (s.TogglePanel == FixedPanel.Panel1 ? s.Panel1 : s.Panel2).Contains((Control)view)).ToList().ForEach(s => s.IsCollapsed = false);
      this.OnViewActivated(view);
    }

    bool IApplication.IsViewActive(IViewer view) => this.IsViewActive(view);

    public void RegisterFileDropHandler(string extension, Action<string> handler) => _dropHandlers[extension] = handler;

    protected virtual bool ConfirmCloseFile() => true;

    protected virtual bool NewFileCore() => true;

    protected virtual OpenFileResult OpenFileCore(string fileName) => OpenFileResult.Cancelled;

    protected virtual bool SaveFileCore(string fileName) => false;

    protected virtual bool IsViewActive(IViewer view) => false;

    protected virtual void OnViewActivated(IViewer view)
    {
    }

    protected virtual void InitializeDefaultTools(ExternalToolsCollection tools)
    {
    }

    protected virtual void OnToolsInitialized(ExternalToolsCollection tools)
    {
      this.Settings.ExternalTools = tools;
      ServiceManager.Current.AddService(tools);
    }

    protected virtual void OnFormInitialized(EventArgs eventArgs)
    {
    }

    protected void SaveSplitterState(Cyotek.Windows.Forms.SplitContainer splitContainer, string name)
    {
      if (_restoredSplitters.Contains(name))
      {
        SettingsKey.DefaultSettings?.SetValue(name, splitContainer.SplitterDistance + "," + splitContainer.IsCollapsed);
      }
    }

    protected void RestoreSplitterState(Cyotek.Windows.Forms.SplitContainer splitContainer, string name)
    {
      string[] values = SettingsKey.DefaultSettings?.GetValue(name, null)?.Split(',');

      if (values?.Length == 2)
      {
        splitContainer.SplitterDistance = int.Parse(values[0]);
        splitContainer.IsCollapsed = bool.Parse(values[1]);
      }

      _restoredSplitters.Add(name);
    }

    protected override void OnLoad(EventArgs e)
    {
      AppSettings settings = this.Settings;
      ExternalToolsCollection tools = settings.ExternalTools;

      base.OnLoad(e);

      if (!settings.WindowBounds.IsEmpty)
      {
        this.Bounds = settings.WindowBounds;
        this.WindowState = settings.WindowState;
      }

      this.AutoScaleMode = AutoScaleMode.None;
      this.Font = settings.Font ?? this.Font;

      foreach (IViewer view in ServiceManager.Current.ViewerManager)
      {
        AllControls(this).OfType<TabbedViewHost>().FirstOrDefault(host => host.ViewType == view.Type)?.AddView(view);
      }

      if (tools == null || tools.Count == 0)
      {
        tools = new ExternalToolsCollection();
        this.InitializeDefaultTools(tools);
      }

      this.OnToolsInitialized(tools);
      this.OnFormInitialized(EventArgs.Empty);
      _statusStrip.Visible = settings.ShowStatusBar;
      ServiceManager.Current.ThemeManager.ActiveTheme = ServiceManager.Current.ThemeManager.ActiveTheme;

      foreach (Control control in AllControls(this).Append(this))
      {
        control.AllowDrop = true;
        control.DragEnter += (sender, args) => args.Effect = this.DroppedFiles(args).Any() ? DragDropEffects.Copy : DragDropEffects.None;
        control.DragDrop += (sender, args) => this.DroppedFiles(args).ToList().ForEach(file => _dropHandlers[Path.GetExtension(file)](file));
      }

      if (settings.ReopenLastFile && settings.RecentFiles.Count != 0 && File.Exists(settings.RecentFiles[0]))
      {
        this.Application.OpenFile(settings.RecentFiles[0]);
      }
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);

      if (!e.Cancel && !this.ConfirmCloseFile())
      {
        e.Cancel = true;
      }

      if (!e.Cancel)
      {
        this.Settings.WindowState = this.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : this.WindowState;
        this.Settings.WindowBounds = this.WindowState == FormWindowState.Normal ? this.Bounds : this.RestoreBounds;
        this.Settings.Save();
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        System.Windows.Forms.Application.Idle -= this.Application_Idle;
      }

      base.Dispose(disposing);
    }

    public static IEnumerable<Control> AllControls(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => AllControls(c).Prepend(c));

    private IEnumerable<string> DroppedFiles(DragEventArgs e) => (e.Data.GetData(DataFormats.FileDrop) as string[] ?? new string[0]).Where(f => _dropHandlers.ContainsKey(Path.GetExtension(f)));

    private void AddRecentFile(string fileName)
    {
      List<string> files = this.Settings.RecentFiles;

      files.Remove(fileName);
      files.Insert(0, fileName);
      files.RemoveRange(Math.Min(files.Count, 10), files.Count - Math.Min(files.Count, 10));
      this.UpdateTitle();
    }

    private void UpdateTitle() => this.Text = this.DocumentText + " - " + this.ProductName;

    private void Application_Idle(object sender, EventArgs e)
    {
      foreach (Command command in ServiceManager.Current.CommandManager)
      {
        command.UpdateState();
      }
    }
  }
}
