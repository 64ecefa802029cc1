/*
 * Hosts a single Slicr project in a window that splits into an explorer tab host and a document
 * tab host, and holds the active project, active tool and selected segment or slice. Each of these
 * four values raises its own change event through the form's Events list. Opening a file goes
 * through OpenFileCore, which asks before closing a modified project, decides whether the file is
 * a project or an image, and hands over to SetActiveProject. The ActiveProject setter unhooks the
 * old project, and OnActiveProjectChanged registers the new one as a service and hooks its slicing
 * and export events. During a slicing run, _exportType holds the user's overwrite answer from one
 * slice to the next, and external tool command lines are filled from the project and the selected
 * slice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Slicr.ApplicationServices;
using Cyotek.Slicr.Resources;
using Cyotek.Slicr.Ui;
using Cyotek.Windows.Forms;
using Cyotek.Drawing;

namespace Cyotek.Slicr.Client
{
  public partial class MainForm : ApplicationForm, ISlicrApplication
  {
    #region Fields

    /// <summary>
    /// Each event has its own key object, so its handlers are stored in and read from Events
    /// separately from the others.
    /// </summary>
    private static readonly object _activeProjectChangedEventKey = new object();

    private static readonly object _activeToolChangedEventKey = new object();
    private static readonly object _selectedSegmentChangedEventKey = new object();
    private static readonly object _selectedSliceChangedEventKey = new object();

    private const string _projectSettingsKey = "ProjectProperties";
    private SlicrProject _activeProject;
    private SegmentEditorTool _activeTool;
    /// <summary>
    /// Holds the user's answer to the overwrite prompt from one exported slice to the next;
    /// ActiveProject_SlicingProject sets it back to None when a slicing run starts.
    /// </summary>
    private DialogChoice _exportType;

    private Segment _selectedSegment;
    private Slice _selectedSlice;
    /// <summary>
    /// Set to true only while OnViewActivated switches tabs from code.
    /// </summary>
    private bool _viewChanging;

    #endregion Fields

    #region Events

    [Category("Property Changed")]
    public event EventHandler ActiveProjectChanged
    {
      add => this.Events.AddHandler(MainForm._activeProjectChangedEventKey, value);
      remove => this.Events.RemoveHandler(MainForm._activeProjectChangedEventKey, value);
    }

    [Category("Property Changed")]
    public event EventHandler ActiveToolChanged
    {
      add => this.Events.AddHandler(MainForm._activeToolChangedEventKey, value);
      remove => this.Events.RemoveHandler(MainForm._activeToolChangedEventKey, value);
    }

    [Category("Property Changed")]
    public event EventHandler SelectedSegmentChanged
    {
      add => this.Events.AddHandler(MainForm._selectedSegmentChangedEventKey, value);
      remove => this.Events.RemoveHandler(MainForm._selectedSegmentChangedEventKey, value);
    }

    [Category("Property Changed")]
    public event EventHandler SelectedSliceChanged
    {
      add => this.Events.AddHandler(MainForm._selectedSliceChangedEventKey, value);
      remove => this.Events.RemoveHandler(MainForm._selectedSliceChangedEventKey, value);
    }

    #endregion Events

    #region Properties

    [Browsable(false)]
    public SlicrProject ActiveProject
    {
      get => _activeProject;
      set
      {
        // Assigning the project that is already active does nothing, so its handlers are not added
        // a second time.
        if (_activeProject != value)
        {
          // Removes the handlers that OnActiveProjectChanged added to the outgoing project, along
          // with its service registration.
          if (_activeProject != null)
          {
            _activeProject.SlicingProject -= this.ActiveProject_SlicingProject;
          }

          if (_activeProject != null)
          {
            _activeProject.ExportedSlice -= this.ActiveProject_ExportedSlice;
            _activeProject.ExportingSlice -= this.ActiveProject_ExportingSlice;
            _activeProject.SlicedProject -= this.ActiveProject_SlicedProject;
            ServiceManager.Current.RemoveService<SlicrProject>();
          }

          // The field is assigned before the change is raised, so OnActiveProjectChanged hooks and
          // registers the new project.
          _activeProject = value;

          this.OnActiveProjectChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    public virtual SegmentEditorTool ActiveTool
    {
      get => _activeTool;
      set
      {
        if (this.ActiveTool != value)
        {
          _activeTool = value;
          this.OnActiveToolChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    public virtual Segment SelectedSegment
    {
      get => _selectedSegment;
      set
      {
        // OnSelectedSegmentChanged may clear SelectedSlice, which keeps a segment and a slice from
        // being selected together.
        if (this.SelectedSegment != value)
        {
          _selectedSegment = value;
          this.OnSelectedSegmentChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    public virtual Slice SelectedSlice
    {
      get => _selectedSlice;
      set
      {
        if (this.SelectedSlice != value)
        {
          _selectedSlice = value;
          this.OnSelectedSliceChanged(EventArgs.Empty);
        }
      }
    }

    [Browsable(false)]
    protected bool ViewChanging
    {
      get => _viewChanging;
      set => _viewChanging = value;
    }

    #endregion Properties

    #region Constructors

    public MainForm()
    {
      this.InitializeComponent();

      // ToolStripContainer is only assigned at run time, not in the designer.
      if (!this.DesignMode)
      {
        this.ToolStripContainer = this.contentToolStripContainer;
      }
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Returns true when there is no project or it has no unsaved changes. Otherwise it asks
    /// Yes/No/Cancel: No discards the changes, Cancel (or closing the prompt) keeps the file open,
    /// and Yes saves first.
    /// </summary>
    protected override bool ConfirmCloseFile()
    {
      bool result;

      if (_activeProject == null || !_activeProject.IsDirty)
      {
        result = true;
      }
      else
      {
        DialogResult answer;

        answer = MessageWindow.Show(string.Format(Resources.Ui.ConfirmCloseFileMessageFormat, this.DocumentText), this.Application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

        switch (answer)
        {
          case DialogResult.Yes:
            // Runs the registered SaveFileCommand as if it were picked from the menu strip.
            ServiceManager.Current.CommandManager[typeof(SaveFileCommand)].Execute(CommandSource.MenuStrip);

            // Checks IsDirty again after saving, so a save that did not complete keeps the project
            // open.
            result = !_activeProject.IsDirty;

            break;

          case DialogResult.No:
            result = true;
            break;
          default:
            result = false;
            break;
        }
      }

      return result;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          this.components.Dispose();
        }

        // TemplateRunner.Instance is a static instance, and it is disposed together with this
        // form.
        TemplateRunner.Instance.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Braced names such as {FILE} or {DIR} are tokens in the tool definitions; OnToolsInitialized
    /// sets ActiveProject_CommandLineProcessing as the function that fills them in.
    /// </summary>
    protected override void InitializeDefaultTools(ExternalToolsCollection tools)
    {
      tools.Add(new ExternalTool {
        Title = "Open in Explorer",
        Command = @"explorer.exe",
        Arguments = "\"{DIR}\"",
        InitialDirectory = "{DIR}"
      });

      tools.Add(new ExternalTool {
        Title = "Open in Notepad",
        Command = @"notepad.exe",
        Arguments = "\"{FILE}\""
      });

      tools.Add(new ExternalTool {
        Title = "Atlas Tool",
        Command = "AtlasTool.exe",
        Arguments = "\"{OUTPUT}\" \"{ATLASXML}\"",
        InitialDirectory = "{DIR}"
      });

      // The double-slash arguments are cscript host options; the script path is built from the
      // script folder and document name tokens.
      tools.Add(new ExternalTool
      {
        Title = "Compile Code",
        Command = "cscript.exe",
        Arguments = "//NoLogo //Job:Compile \"{SLICRSCRIPTFOLDER}\\{DOCNAME}.js\""
      });

      base.InitializeDefaultTools(tools);
    }

    private void TemplateRunner_CompiledTemplate(object sender, TemplateEventArgs e)
    {
      this.SetStatus(string.Empty);
    }

    /// <summary>
    /// Shows the name of the template being compiled, and TemplateRunner_CompiledTemplate clears it
    /// again afterwards.
    /// </summary>
    private void TemplateRunner_CompilingTemplate(object sender, TemplateEventArgs e)
    {
      this.SetStatus(string.Format(Resources.Ui.GeneratingStatusTextFormat, e.Template.Name));
    }

    /// <summary>
    /// A null or empty name gives a new empty project; any other name is loaded from disk and
    /// reported in the status bar before loading.
    /// </summary>
    private void SetActiveProject(string fileName)
    {
      bool isFileNameNullOrEmpty = string.IsNullOrEmpty(fileName);

      if (!isFileNameNullOrEmpty)
      {
        this.StatusText = string.Format(Resources.Ui.StatusLoadedFormat, fileName);
      }

      SlicrProject project;

      if (isFileNameNullOrEmpty)
      {
        project = new SlicrProject();
      }
      else
      {
        project = SlicrProject.LoadProject(fileName);
      }

      this.ActiveProject = project;
    }

    /// <summary>
    /// The cast calls the IApplication implementation; calling OpenFile without it would bind to
    /// this private method and recurse.
    /// </summary>
    private void OpenFile(string fileName)
    {
      ((IApplication)this).OpenFile(fileName);
    }

    /// <summary>
    /// Registers the current project as a service, even when it is null, hooks its slicing and
    /// export events, gives it to the base form as Document, and then raises ActiveProjectChanged.
    /// </summary>
    protected virtual void OnActiveProjectChanged(EventArgs e)
    {
      EventHandler handler;
      ServiceManager manager;

      manager = ServiceManager.Current;
      manager.AddService<SlicrProject>(_activeProject);

      if (_activeProject != null)
      {
        _activeProject.SlicingProject += this.ActiveProject_SlicingProject;
        _activeProject.ExportedSlice += this.ActiveProject_ExportedSlice;
        _activeProject.ExportingSlice += this.ActiveProject_ExportingSlice;
        _activeProject.SlicedProject += this.ActiveProject_SlicedProject;

        ServiceManager.Current.AddService<SlicrProject>(_activeProject);
      }

      this.Document = _activeProject;

      handler = (EventHandler)this.Events[_activeProjectChangedEventKey];

      handler?.Invoke(this, e);
    }

    private void ActiveProject_ExportedSlice(object sender, ExportSliceEventArgs e)
    {
      this.SetStatus(string.Empty);
    }

    /// <summary>
    /// Shows which slice is being exported, and only when the target file already exists and
    /// AlwaysOverwrite is off does it decide whether to skip the slice.
    /// </summary>
    private void ActiveProject_ExportingSlice(object sender, CancelExportSliceEventArgs e)
    {
      string message;

      message = string.Format(Resources.Ui.ExportingSliceMessageFormat, e.Slice.Name);

      this.SetStatus(message);

      if (!ActiveProject.AlwaysOverwrite && File.Exists(e.Options.FileName))
      {
        // Cancel, YesToAll and NoToAll carry over to later slices without asking again. None, Yes
        // and No prompt again on the next existing file. For example, NoToAll on the first
        // existing file silently skips every later existing file in the run, while Yes asks again
        // at the next one.
        switch (_exportType)
        {
          case DialogChoice.Cancel:
          case DialogChoice.YesToAll:
          case DialogChoice.NoToAll:
            break;

          default:
            using (MessageDialog window = new MessageDialog(e.Options.FileName))
            {
              _exportType = window.ShowModal();
            }
            break;
        }

        // Skips the slice for Cancel, No and NoToAll; e.Cancel is left alone when the target file
        // does not exist.
        e.Cancel = _exportType == DialogChoice.Cancel || _exportType == DialogChoice.No || _exportType == DialogChoice.NoToAll;
      }
    }

    private void ActiveProject_SlicedProject(object sender, EventArgs e)
    {
      this.SetStatus(string.Empty);
    }

    private void ActiveProject_SlicingProject(object sender, EventArgs e)
    {
      // Clears the previous run's overwrite answer, so every slicing run starts by asking.
      _exportType = DialogChoice.None;
    }

    /// <summary>
    /// Builds a token table from the default variables, then FILE and IMAGE fields from the project
    /// paths (empty when there is no project). It adds INDEX, FORMAT and SLICE from the selected
    /// slice, all empty when no project or slice is selected, and returns value with the tokens
    /// replaced.
    /// </summary>
    private string ActiveProject_CommandLineProcessing(string value)
    {
      IDictionary<string, string> dictionary;

      dictionary = new Dictionary<string, string>();

      ExternalToolsCollection.AddDefaultVariables(dictionary);
      TokenHelpers.AddFileFields(dictionary, _activeProject != null ? _activeProject.FileName : string.Empty, "FILE");
      TokenHelpers.AddFileFields(dictionary, _activeProject != null ? _activeProject.ImageFileName : string.Empty, "IMAGE");

      if (_activeProject != null)
      {
        if (this.SelectedSlice != null)
        {
          // The invariant culture keeps the index as plain digits in any locale; for example,
          // index 3 becomes "3".
          dictionary.Add("INDEX", this.SelectedSlice.Index.ToString(CultureInfo.InvariantCulture));
          // FORMAT is the file extension of the image format the project uses for this slice.
          dictionary.Add("FORMAT", ImageFormat.GetExtension(_activeProject.GetSliceFormat(this.SelectedSlice)));
          dictionary.Add("SLICE", this.SelectedSlice.Name);
        }
        else
        {
          dictionary.Add("INDEX", string.Empty);
          dictionary.Add("FORMAT", string.Empty);
          dictionary.Add("SLICE", string.Empty);
        }
      }
      else
      {
        dictionary.Add("INDEX", string.Empty);
        dictionary.Add("FORMAT", string.Empty);
        dictionary.Add("SLICE", string.Empty);
      }

      return ExternalToolsCollection.ReplaceFields(dictionary, value);
    }

    protected override bool SaveFileCore(string fileName)
    {
      // Reports success whenever Save returns; any exception from Save passes to the caller.
      _activeProject.Save(fileName);

      return true;
    }

    private void splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
    {
      // Saves under the same name that OnFormInitialized restores from, and
      // splitContainer_CollapsedStateChanged does the same on collapse or expand.
      this.SaveSplitterState(this.splitContainer, nameof(this.splitContainer));
    }

    private void splitContainer_CollapsedStateChanged(object sender, EventArgs e)
    {
      this.SaveSplitterState(this.splitContainer, nameof(this.splitContainer));
    }
    protected override void OnToolsInitialized(ExternalToolsCollection tools)
    {
      base.OnToolsInitialized(tools);

      // Sets the argument and folder variable menus and the token function after the base setup
      // has run.
      tools.ArgumentVariables = ValueMenuDefinitions.GetFileNameItems();
      tools.InitialDirectoryVariables = ValueMenuDefinitions.GetFolderItems();
      tools.ProcessCommandLineFunction = this.ActiveProject_CommandLineProcessing;
    }

    #endregion Methods

    protected override void OnFormInitialized(EventArgs eventArgs)
    {
      base.OnFormInitialized(eventArgs);

      // Adds the segment, slice and folder icons under their keys so other views can find them in
      // the shared small image list.
      this.SmallImageList.Images.Add(Images.KeySegmentSmall, Cyotek.Slicr.Resources.SlicrImages.SegmentSmall);
      this.SmallImageList.Images.Add(Images.KeySliceSmall, Cyotek.Slicr.Resources.SlicrImages.SliceSmall);
      this.SmallImageList.Images.Add(Images.KeyFolderSmall, Cyotek.Slicr.Resources.SlicrImages.FolderSmall);

      MenuSetup.BuildContextMenus();

      this.RestoreSplitterState(this.splitContainer, nameof(this.splitContainer));

      TemplateRunner.Instance.CompilingTemplate += this.TemplateRunner_CompilingTemplate;
      TemplateRunner.Instance.CompiledTemplate += this.TemplateRunner_CompiledTemplate;

      // Both the compressed and uncompressed project extensions open through the same path as a
      // normal open.
      this.RegisterFileDropHandler(SlicrStrings.UncompressedExtension, this.OpenFile);
      this.RegisterFileDropHandler(SlicrStrings.CompressedExtension, this.OpenFile);

      // The setter raises ActiveToolChanged only if Zoom differs from the current value.
      this.ActiveTool = SegmentEditorTool.Zoom;
    }

    protected virtual void OnActiveToolChanged(EventArgs e)
    {
      EventHandler handler;

      handler = (EventHandler)this.Events[_activeToolChangedEventKey];

      handler?.Invoke(this, e);
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);

      // After the form first appears, focus goes to the first control in the document tab host.
      this.documentPanelsViewHost.FocusFirst();
    }

    protected virtual void OnSelectedSegmentChanged(EventArgs e)
    {
      EventHandler handler;

      // Clearing the slice runs OnSelectedSliceChanged, which finds the slice null and leaves the
      // segment alone, so the two methods do not call each other without end. SelectedSliceChanged
      // is raised before SelectedSegmentChanged.
      if (this.SelectedSlice != null && this.SelectedSegment != null)
      {
        this.SelectedSlice = null;
      }

      handler = (EventHandler)this.Events[_selectedSegmentChangedEventKey];

      handler?.Invoke(this, e);
    }

    protected virtual void OnSelectedSliceChanged(EventArgs e)
    {
      EventHandler handler;

      if (this.SelectedSlice != null && this.SelectedSegment != null)
      {
        this.SelectedSegment = null;
      }

      handler = (EventHandler)this.Events[_selectedSliceChangedEventKey];

      handler?.Invoke(this, e);
    }

    #region IApplication Members

    protected override bool NewFileCore()
    {
      bool result;

      // Asks through the IApplication interface and only creates a new empty project if closing
      // the current one is confirmed.
      result = ((IApplication)this).ConfirmCloseFile();

      if (result)
      {
        this.SetActiveProject(string.Empty);
      }

      return result;
    }

    protected override bool IsViewActive(IViewer view)
    {
      bool result;

      // Document and Explorer views count as active when the selected tab of the matching host has
      // the view's name; other view types are left to the base class.
      switch (view.Type)
      {
        case Cyotek.ApplicationServices.ViewerType.Document:
          result = this.documentPanelsViewHost.SelectedTab != null && this.documentPanelsViewHost.SelectedTab.Name == view.Name;
          break;
        case Cyotek.ApplicationServices.ViewerType.Explorer:
          result = this.toolsPanelViewHost.SelectedTab != null && this.toolsPanelViewHost.SelectedTab.Name == view.Name;
          break;
        default:
          result = base.IsViewActive(view);
          break;
      }

      return result;
    }

    protected override void OnViewActivated(IViewer view)
    {
      TabPage page;

      switch (view.Type)
      {
        case Cyotek.ApplicationServices.ViewerType.Document:
          // The tab collection is looked up by the view's name; page stays null for other view
          // types and falls through to the base call.
          page = this.documentPanelsViewHost.TabPages[view.Name];
          break;

        case Cyotek.ApplicationServices.ViewerType.Explorer:
          page = this.toolsPanelViewHost.TabPages[view.Name];
          break;

        default:
          page = null;
          break;
      }

      if (page != null)
      {
        TabControl tabs;

        // The parent of the page is whichever tab host contains it.
        tabs = (TabControl)page.Parent;

        // ViewChanging is true only while this code changes the selected tab.
        this.ViewChanging = true;
        tabs.SelectedTab = page;
        this.ViewChanging = false;

        page.FocusFirst();
      }

      base.OnViewActivated(view);
    }

    protected override OpenFileResult OpenFileCore(string fileName)
    {
      OpenFileResult result;
      bool confirm;

      confirm = this.ConfirmCloseFile();

      if (confirm)
      {
        bool isSliceProject;
        bool isImage;
        bool isValid;

        // The project check comes first, and the image check only runs for files that are not
        // projects; a file that is neither gives a warning and Cancelled.
        isSliceProject = SlicrProject.IsValidProject(fileName);
        isImage = !isSliceProject && Cyotek.Drawing.Imaging.ImageFile.IsValidImage(fileName);
        isValid = isSliceProject || isImage;

        if (isValid)
        {
          result = OpenFileResult.Success;
        }
        else
        {
          result = OpenFileResult.Cancelled;

          MessageWindow.Show(string.Format(Cyotek.Slicr.Resources.Ui.ImageIsNotValidMessageFormat, fileName),
                             this.Application.ProductName,
                             MessageBoxButtons.OK,
                             MessageBoxIcon.Warning);
        }

        if (result == OpenFileResult.Success)
        {
          // An image passes null, which gives a fresh empty project that then loads the image; a
          // project file is loaded directly.
          this.SetActiveProject(isImage ? null : fileName);

          if (isImage)
          {
            _activeProject.LoadImage(fileName);
          }

          result = OpenFileResult.Success;
        }
      }
      else
      {
        // Declining to close the current project also returns Cancelled and leaves it open.
        result = OpenFileResult.Cancelled;
      }

      return result;
    }

    #endregion IApplication Members
  }
}
