/*
 * Turns command-line options into a slicing run. ParseArguments reads values from the console
 * runner's tokenizer, after loading an optional response file, into private fields and collects
 * errors through AddError. Run reads only those fields, so the options must be parsed or set
 * through the properties first. Run validates the source, loads a project or an image into a
 * SlicrProject, optionally auto-slices it, and passes each enabled slice to ProcessSlice.
 * ProcessSlice builds each output path with GetSliceName and GetDirectory, checks the directory's
 * access rules and asks before overwriting existing files.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Cyotek.CLI;
using Cyotek.Slicr.ApplicationServices;

namespace Cyotek.Slicr.CommandLine
{
  internal class CommandLineOptions
  {
    #region Fields

    /// <summary>
    /// Supplies the argument tokenizer, the positional file names, console output and the overwrite
    /// confirmation prompt.
    /// </summary>
    private readonly ConsoleRunner _consoleRunner;

    private AutoSliceBoxMode _autoSliceBoxMode;

    /// <summary>
    /// Built from the shave option, with the first number as width and the second as height; it
    /// stays Size.Empty when no shave is given.
    /// </summary>
    private Size _sliceSize;

    private AutoSliceMode _autoSliceMode;

    /// <summary>
    /// Passed to AutoSlice as padding; it stays BoxPadding.Empty unless a valid moat option is
    /// parsed.
    /// </summary>
    private BoxPadding _autoSliceMoat;

    private Size _tileSize;

    private bool _skipEmpty;

    /// <summary>
    /// The inverse of the overwrite flag. An "All" answer in PromptOverwriteSlice clears it, so
    /// later slices in the same run overwrite without asking.
    /// </summary>
    private bool _preventOverwrite;

    private string _outputPath;

    private ExitCode _exitCode;

    private string _inputFileName;

    private SliceImageFormat _outputSliceImageFormat;

    private LeadingZeroStyle _outputSliceLeadingZeroStyle;

    private string _outputFileName;

    private List<string> _errorMessages;

    private SlicrProject _project;

    private string _projectFileName;

    /// <summary>
    /// When set, GetSliceName ignores the file name in the output path and GetDirectory treats the
    /// whole output path as a directory.
    /// </summary>
    private bool _single;

    #endregion

    #region Constructors

    public CommandLineOptions(ConsoleRunner consoleRunner)
    {
      this._consoleRunner = consoleRunner;
      // Starts as a failure status so that any early return before Run reaches its end leaves a
      // non-success code; only a Run that reaches the slices sets Success.
      this._exitCode = ExitCode.InvalidParameter;
      this._errorMessages = new List<string>();
      this.Project = new SlicrProject {Comments = string.Format(Resources.AppDescription, Environment.CommandLine)};
      this._autoSliceMoat = BoxPadding.Empty;
      this._sliceSize = Size.Empty;
      // A cast of -1 marks the style as not chosen; Run copies the style to the project only when
      // it differs from this value.
      this._outputSliceLeadingZeroStyle = (LeadingZeroStyle) (-1);
    }

    #endregion

    #region Properties

    public AutoSliceBoxMode BoxMode
    {
      get { return this._autoSliceBoxMode; }
      set { this._autoSliceBoxMode = value; }
    }

    public Size SliceSize
    {
      get { return this._sliceSize; }
      set { this._sliceSize = value; }
    }

    public AutoSliceMode SliceMode
    {
      get { return this._autoSliceMode; }
      set { this._autoSliceMode = value; }
    }

    public BoxPadding Padding
    {
      get { return this._autoSliceMoat; }
      set { this._autoSliceMoat = value; }
    }

    public Size TileSize
    {
      get { return this._tileSize; }
      set { this._tileSize = value; }
    }

    public bool SkipEmpty
    {
      get { return this._skipEmpty; }
      set { this._skipEmpty = value; }
    }

    public bool PreventOverwrite
    {
      get { return this._preventOverwrite; }
      set { this._preventOverwrite = value; }
    }

    public string OutputPath
    {
      get { return this._outputPath; }
      set { this._outputPath = value; }
    }

    public ExitCode ExitStatus
    {
      get { return this._exitCode; }
      set { this._exitCode = value; }
    }

    public string ImageFile
    {
      get { return this._inputFileName; }
      set { this._inputFileName = value; }
    }

    public SliceImageFormat ImageFormat
    {
      get { return this._outputSliceImageFormat; }
      set { this._outputSliceImageFormat = value; }
    }

    public LeadingZeroStyle ZeroPadding
    {
      get { return this._outputSliceLeadingZeroStyle; }
      set { this._outputSliceLeadingZeroStyle = value; }
    }

    public string OutputFile
    {
      get { return this._outputFileName; }
      set { this._outputFileName = value; }
    }

    public List<string> Errors
    {
      get { return this._errorMessages; }
      set { this._errorMessages = value; }
    }

    public SlicrProject Project
    {
      get { return this._project; }
      protected set { this._project = value; }
    }

    public string ProjectFile
    {
      get { return this._projectFileName; }
      set { this._projectFileName = value; }
    }

    #endregion

    #region Methods

    public void ParseArguments()
    {
      string[] stringList;
      string fileName;
      int boxWidth;
      int boxHeight;
      CommandLineTokenizer arguments;

      arguments = this._consoleRunner.CommandLine;

      // The response file is loaded before any other option is read, so the lookups below can see
      // the options it supplies.
      if (arguments.HasValue(OptionNames.ResponseFile))
      {
        string path;

        // Path.Combine returns the second path unchanged when it is rooted, so an absolute
        // response file path is used as given.
        path = Path.Combine(Environment.CurrentDirectory, arguments.GetString(OptionNames.ResponseFile));

        if (File.Exists(path))
        {
          arguments.LoadArguments(File.ReadAllText(path));
        }
        else
        {
          // A missing response file is recorded as an error, but parsing continues with the
          // remaining options.
          this.AddError(Resources.OutputNoResponseFile, ExitCode.FileNotFound);
        }
      }

      // source for the app
      fileName = this._consoleRunner.GetFileName(0);

      if (!string.IsNullOrEmpty(fileName))
      {
        // The first positional argument becomes the project file if it is a valid project;
        // otherwise it is treated as the image to slice.
        if (SlicrProject.IsValidProject(fileName))
        {
          this._projectFileName = fileName;
        }
        else
        {
          this._inputFileName = fileName;
        }
      }

      // where to save the slices
      this._outputPath = arguments.GetString(OptionNames.Output);

      if (string.IsNullOrEmpty(this._outputPath))
      {
        // The second positional argument is used only when no output option was given.
        this._outputPath = this._consoleRunner.GetFileName(1);
      }

      // where to save the project
      this._outputFileName = arguments.GetString(OptionNames.Save);

      // Overwriting is opt-in: without the overwrite flag, existing slice files trigger a prompt.
      this._preventOverwrite = !arguments.IsFlagSet(OptionNames.Overwrite);

      this._single = arguments.IsFlagSet(OptionNames.SingleImage);

      // suffix style
      if (arguments.HasValue(OptionNames.LeadingZeros))
      {
        string leadingZeros;

        leadingZeros = arguments.GetString(OptionNames.LeadingZeros);

        // Only the two exact option values are accepted. An unrecognised value records an error
        // and leaves the -1 sentinel, so Run keeps the project's own style; omitting the option
        // forces None.
        if (leadingZeros == OptionNames.LeadingZerosNone)
        {
          this._outputSliceLeadingZeroStyle = LeadingZeroStyle.None;
        }
        else if (leadingZeros == OptionNames.LeadingZerosPadded)
        {
          this._outputSliceLeadingZeroStyle = LeadingZeroStyle.Padded;
        }
        else
        {
          this.AddError(Resources.OutputInvalidLeadingZeros, ExitCode.InvalidParameter);
        }
      }
      else
      {
        this._outputSliceLeadingZeroStyle = LeadingZeroStyle.None;
      }

      // export
      if (arguments.HasValue(OptionNames.Format))
      {
        SliceImageFormat format;

        // Unknown means the value named no supported format. With no format option, Unknown makes
        // ProcessSlice fall back to the project's format for each slice.
        format = FileFormat.GetFormatFromExtension<SliceImageFormat>(arguments.GetString(OptionNames.Format), SliceImageFormat.Unknown);

        if (format != SliceImageFormat.Unknown)
        {
          this._outputSliceImageFormat = format;
        }
        else
        {
          this.AddError(Resources.OutputInvalidFormat, ExitCode.InvalidParameter);
        }
      }
      else
      {
        this._outputSliceImageFormat = SliceImageFormat.Unknown;
      }

      // slice auto generation
      if (arguments.HasValue(OptionNames.Mode))
      {
        // GetEnum falls back to None, so a missing or unrecognised mode counts as invalid. The box
        // mode defaults to Grid when it is not given.
        this._autoSliceMode = arguments.GetEnum(OptionNames.Mode, AutoSliceMode.None);

        if (this._autoSliceMode == AutoSliceMode.None)
        {
          this.AddError(Resources.OutputInvalidMode, ExitCode.InvalidParameter);
        }

        if (arguments.HasValue(OptionNames.SliceMode))
        {
          this._autoSliceBoxMode = arguments.GetEnum(OptionNames.SliceMode, AutoSliceBoxMode.None);

          if (this._autoSliceBoxMode == AutoSliceBoxMode.None)
          {
            this.AddError(Resources.OutputInvalidSliceMode, ExitCode.InvalidParameter);
          }
        }
        else
        {
          this._autoSliceBoxMode = AutoSliceBoxMode.Grid;
        }

        if (this._autoSliceMode != AutoSliceMode.None)
        {
          // int.TryParse fails on a missing value as well as on bad text; the failing dimension
          // then stays 0, and Run rejects a 0 dimension for image input.
          if (int.TryParse(arguments.GetString(OptionNames.Width), out boxWidth))
          {
            this._tileSize = new Size(boxWidth, this._tileSize.Height);
          }
          else
          {
            this.AddError(Resources.OutputInvalidWidth, ExitCode.InvalidParameter);
          }

          if (int.TryParse(arguments.GetString(OptionNames.Height), out boxHeight))
          {
            this._tileSize = new Size(this._tileSize.Width, boxHeight);
          }
          else
          {
            this.AddError(Resources.OutputInvalidHeight, ExitCode.InvalidParameter);
          }

          if (arguments.HasValue(OptionNames.Moat))
          {
            if (BoxPadding.TryParse(arguments.GetString(OptionNames.Moat), out BoxPadding moat))
            {
              this._autoSliceMoat = moat;
            }
            else
            {
              this.AddError(Resources.OutputInvalidMoat, ExitCode.InvalidParameter);
            }
          }

          if (arguments.HasValue(OptionNames.Shave))
          {
            int autoSliceShaveIndicator;
            int autoSliceShaveType;

            autoSliceShaveType = 0;
            autoSliceShaveIndicator = 0;
            stringList = arguments.GetStringList(OptionNames.Shave);

            // Entry 0 sets the width and every later entry overwrites the height, so the last one
            // wins. Unparseable entries add an error and the loop continues.
            for (var index = 0; index < stringList.Length; index++)
            {
              if (int.TryParse(stringList[index], out int shave))
              {
                if (index == 0)
                {
                  autoSliceShaveType = shave;
                }
                else
                {
                  autoSliceShaveIndicator = shave;
                }
              }
              else
              {
                this.AddError(Resources.OutputInvalidShave, ExitCode.InvalidParameter);
              }
            }

            // A missing or zero second value copies the first. For example, shave values "4" and
            // "0" give Size(4, 4), while "4" and "2" give Size(4, 2).
            if (autoSliceShaveIndicator == 0)
            {
              autoSliceShaveIndicator = autoSliceShaveType;
            }

            this._sliceSize = new Size(autoSliceShaveType, autoSliceShaveIndicator);
          }

          // The skip-empty flag is read only when a valid slice mode was given; otherwise it keeps
          // its previous value.
          this._skipEmpty = arguments.IsFlagSet(OptionNames.SkipEmpty);
        }
      }
    }

    public virtual void Run()
    {
      // validate our sources exist
      if ((!string.IsNullOrEmpty(this._projectFileName) && !File.Exists(this._projectFileName)) || (!string.IsNullOrEmpty(this._inputFileName) && !File.Exists(this._inputFileName)))
      {
        this.AddError(Resources.OutputNoInputSpecified, ExitCode.FileNotFound);

        return;
      }

      // validate our sources can be used
      if (!string.IsNullOrEmpty(this._projectFileName))
      {
        if (!SlicrProject.IsValidProject(this._projectFileName))
        {
          this.AddError(Resources.OutputProjectLoad, ExitCode.InvalidProject);

          return;
        }
      }

      if (!string.IsNullOrEmpty(this._inputFileName))
      {
        if (!Cyotek.Drawing.Imaging.ImageFile.IsValidImage(this._inputFileName))
        {
          this.AddError(Resources.OutputImageLoad, ExitCode.InvalidImage);

          return;
        }
      }

      // Image input needs a slice mode and a non-zero tile size. A project file can be exported
      // with its existing slices and no auto-slicing.
      if (!string.IsNullOrEmpty(this._inputFileName))
      {
        if (this._autoSliceMode == AutoSliceMode.None)
        {
          this.AddError(Resources.OutputSliceImageRequired, ExitCode.InvalidParameter);

          return;
        }
      }

      if (!string.IsNullOrEmpty(this._inputFileName) && (this._tileSize.Width == 0 || this._tileSize.Height == 0))
      {
        this.AddError(Resources.OutputAutoSliceSizeRequired, ExitCode.InvalidParameter);

        return;
      }

      // go
      try
      {
        // When a project file is set, it is loaded and the image file is not used here.
        if (string.IsNullOrEmpty(this._projectFileName))
        {
          this._project.LoadImage(this._inputFileName);
        }
        else
        {
          this._project.Load(this._projectFileName);
        }

        this._project.AlwaysOverwrite = !this._preventOverwrite;

        if (this._autoSliceMode != AutoSliceMode.None)
        {
          this._project.AutoSlice(this._tileSize.Width, this._tileSize.Height, this._autoSliceMode, this._autoSliceBoxMode, this._autoSliceMoat, this._sliceSize, this._skipEmpty);
        }

        // Applies the leading-zero style only when ParseArguments or the property set a real
        // value, not the -1 sentinel.
        if (this._outputSliceLeadingZeroStyle != (LeadingZeroStyle) (-1))
        {
          this._project.OutputOptions.LeadingZeroStyle = this._outputSliceLeadingZeroStyle;
        }

        // Fails with NothingToProcess before any export when every slice is disabled.
        if (!this._project.Slices.Any(x => x.Enabled))
        {
          this.AddError(Resources.OutputNoValidOptions, ExitCode.NothingToProcess);

          return;
        }

        // A slice that fails to export sets a failure status over this one.
        this._exitCode = ExitCode.Success;

        foreach (Slice slice in this._project.Slices.Where(x => x.Enabled))
        {
          this.ProcessSlice(slice);
        }

        if (!string.IsNullOrEmpty(this._outputFileName))
        {
          // A save name with no directory part is placed in the directory that
          // GetFirstDirectoryName picks from the project file, the image file and the current
          // directory.
          if (string.IsNullOrEmpty(Path.GetDirectoryName(this._outputFileName)))
          {
            string sourceDirectory;

            sourceDirectory = Cyotek.IO.Path.GetFirstDirectoryName(this._projectFileName, this._inputFileName, Environment.CurrentDirectory);
            this._outputFileName = Path.Combine(sourceDirectory, this._outputFileName);
          }

          this._project.Save(this._outputFileName);
        }
      }
      catch (Exception ex)
      {
        // Load, slicing and save failures record the full exception text; export failures for a
        // single slice are caught inside ProcessSlice instead.
        this.AddError(ex.ToString(), ExitCode.Exception);
      }
    }

    private void ProcessSlice(Slice slice)
    {
      string sliceName;
      string sliceDirectory;
      OutputOptions outputOptions;
      SliceImageFormat format;

      sliceName = this.GetSliceName(slice);
      sliceDirectory = this.GetDirectory(slice);
      outputOptions = this._project.GetOptions(slice);
      // An explicit format option overrides the format the project gives for each slice.
      format = (this._outputSliceImageFormat != SliceImageFormat.Unknown) ? this._outputSliceImageFormat : this._project.GetSliceFormat(slice);

      outputOptions.ImageFormat = format;

      // The name and directory are joined, made absolute and then formatted by the project. Both
      // are read back from the final path so the printed name and the created directory match the
      // file actually written.
      outputOptions.FileName = Path.GetFullPath(Path.Combine(sliceDirectory, sliceName));
      outputOptions.FileName = this._project.GetFormattedFileName(slice, outputOptions);

      sliceName = Path.GetFileName(outputOptions.FileName);
      sliceDirectory = Path.GetDirectoryName(outputOptions.FileName);

      this._consoleRunner.Write(Resources.OutputPreparingSlice + sliceName + Resources.OutputEllipsis);

      // CreateDirectory does nothing when the directory already exists.
      System.IO.Directory.CreateDirectory(sliceDirectory);

      // A directory without write access sets the Exception code and skips only this slice; Run's
      // loop continues with the rest.
      if (!this.ValidateSliceDirectory(sliceDirectory))
      {
        this._consoleRunner.WriteError(Resources.OutputExportError);
        this._consoleRunner.WriteWarning(string.Format(Resources.OutputNoCreateSlice, sliceDirectory));
        this._exitCode = ExitCode.Exception;
        return;
      }

      if (this.PromptOverwriteSlice(outputOptions))
      {
        bool fileWritten;

        try
        {
          // A result with FileWritten false is still reported on the success stream, using its own
          // message.
          fileWritten = this._project.ExportSlice(slice, outputOptions).FileWritten;

          if (fileWritten)
          {
            this._consoleRunner.WriteSuccess(Resources.OutputSliceFileWritten);
          }
          else
          {
            this._consoleRunner.WriteSuccess(Resources.OutputSliceNotFileWritten);
          }
        }
        catch (Exception ex)
        {
          this._consoleRunner.WriteError(Resources.OutputExportError);
          this._consoleRunner.WriteWarning(Resources.OutputReason + ex.GetBaseException().Message);
          this._exitCode = ExitCode.Exception;
        }
      }
      else
      {
        // A declined overwrite skips this slice and leaves the exit code unchanged.
        this._consoleRunner.WriteWarning(Resources.OutputAssumingOverwrite);
      }
    }

    private bool PromptOverwriteSlice(OutputOptions options)
    {
      bool result;
      bool prompt;

      // Asks only when the target file exists and overwriting was not allowed; in every other case
      // the export proceeds.
      prompt = File.Exists(options.FileName);

      if (prompt && this._preventOverwrite)
      {
        ConfirmResult response;

        response = this._consoleRunner.Confirm(Resources.ConfirmOverwritePrompt1 + Path.GetFileName(options.FileName) + Resources.ConfirmOverwritePrompt2, ConfirmMode.YesNoAll);

        switch (response)
        {
          case ConfirmResult.Yes:
            result = true;
            break;

          // "All" is treated as "Yes" and also clears _preventOverwrite for the rest of the run.
          case ConfirmResult.All:
            // retain user's choice
            result = true;
            this._preventOverwrite = false;
            break;

          // "No" and any other response skip the export.
          case ConfirmResult.No:
          default:
            result = false;
            break;
        }
      }
      else
      {
        result = true;
      }

      return result;
    }

    private bool ValidateSliceDirectory(string path)
    {
      bool cannotDelete;
      bool hasMakeChangesRight;
      DirectorySecurity ds;
      AuthorizationRuleCollection acl;

      hasMakeChangesRight = false;
      cannotDelete = false;
      // ProcessSlice creates the directory first, as Directory.GetAccessControl throws for a missing one.
      ds = Directory.GetAccessControl(path);

      if (ds != null)
      {
        // Reads explicit and inherited rules, with identities given as security identifiers. Rules
        // for every account are considered, not only the current user's.
        acl = ds.GetAccessRules(true, true, typeof(SecurityIdentifier));

        if (acl != null)
        {
          foreach (FileSystemAccessRule rule in acl)
          {
            // A rule counts only if it includes all of the Write bits. For example, an Allow rule
            // and a Deny rule that both carry Write return false, because any Deny vetoes the
            // Allow.
            if ((rule.FileSystemRights & FileSystemRights.Write) == FileSystemRights.Write)
            {
              if (rule.AccessControlType == AccessControlType.Allow)
              {
                hasMakeChangesRight = true;
                continue;
              }

              // Ok so the user does have the rights, but are they being denied?
              if (rule.AccessControlType == AccessControlType.Deny)
              {
                // OMG CANNOT USE!
                cannotDelete = true;
              }
            }
          }
        }
      }

      return hasMakeChangesRight && !cannotDelete;
    }

    private string GetSliceName(Slice source)
    {
      bool prompt;
      string name;

      // The search order is: the file name in the output path (unless single-image mode is on),
      // the slice's own file name, the project's output file name (only when a project file was
      // given), then the default name.
      prompt = this._single;
      name = null;

      if (!prompt)
      {
        if (!string.IsNullOrEmpty(this._outputPath))
        {
          // For example, an output path of C:\out\tile.png gives tile.png.
          name = Path.GetFileName(this._outputPath);
        }
      }

      if (string.IsNullOrEmpty(name))
      {
        if (!string.IsNullOrEmpty(source.OutputOptions.FileName))
        {
          name = Path.GetFileName(source.OutputOptions.FileName);
        }
      }

      if (string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(this._projectFileName))
      {
        name = Path.GetFileName(this._project.OutputOptions.FileName);
      }

      if (string.IsNullOrEmpty(name))
      {
        name = Resources.DefaultSliceName;
      }

      return name;
    }

    private string GetDirectory(Slice source)
    {
      bool prompt;
      string directory;

      // The search order is: the output path, the slice's own directory, the project's output
      // directory, the project file's directory, the image file's directory, then the current
      // directory.
      prompt = string.IsNullOrEmpty(this._outputPath);
      directory = null;

      if (!prompt)
      {
        // With an output path of C:\out\tile.png, normal mode uses C:\out, while single-image mode
        // uses C:\out\tile.png as the directory itself.
        directory = this._single ? this._outputPath : Path.GetDirectoryName(this._outputPath);
      }

      if (string.IsNullOrEmpty(directory))
      {
        if (!string.IsNullOrEmpty(source.OutputOptions.FileName))
        {
          directory = Path.GetDirectoryName(source.OutputOptions.FileName);
        }
      }

      if (string.IsNullOrEmpty(directory))
      {
        if (!string.IsNullOrEmpty(this._projectFileName))
        {
          directory = Path.GetDirectoryName(this._project.OutputOptions.FileName);
        }
      }

      if (string.IsNullOrEmpty(directory))
      {
        if (!string.IsNullOrEmpty(this._projectFileName))
        {
          directory = Path.GetDirectoryName(this._projectFileName);
        }
      }

      if (string.IsNullOrEmpty(directory))
      {
        directory = Path.GetDirectoryName(this._inputFileName);
      }

      if (string.IsNullOrEmpty(directory))
      {
        directory = Environment.CurrentDirectory;
      }

      return directory;
    }

    /// <summary>
    /// Each call overwrites the exit code, so after several errors the code of the last one is
    /// returned while every message is kept.
    /// </summary>
    protected void AddError(string message, ExitCode error)
    {
      this._errorMessages.Add(message);
      this._exitCode = error;
    }

    #endregion
  }
}
