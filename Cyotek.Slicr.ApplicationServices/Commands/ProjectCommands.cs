/*
 * Project-level commands: starting a project from an image through the slice wizard, exporting
 * every slice, adding slices, saving the selected slice alone and opening the project views.
 * Export file names come from a save dialog whose extension sets the slice format, with Png as
 * fallback, and SliceImageCommand stores that choice in the project's output options so later
 * exports reuse it.
 */
using System.IO;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Slicr.ApplicationServices.Views;

namespace Cyotek.Slicr.ApplicationServices.Commands
{
  public class NewProjectWizardCommand : SlicrCommand
  {
    public NewProjectWizardCommand() => this.Text = "New Project &Wizard...";

    public override void Execute(CommandSource source)
    {
      using (OpenFileDialog dialog = new OpenFileDialog { Filter = FileFormat.GetOpenFilter<Cyotek.Drawing.Imaging.ImageFileFormat>() })
      using (AutoSliceDialog wizard = new AutoSliceDialog(false))
      {
        // && short-circuits, so a declined close or a cancelled dialog stops the chain and the
        // current project stays active.
        if (App.ConfirmCloseFile() && dialog.ShowDialog() == DialogResult.OK && wizard.ShowDialog() == DialogResult.OK)
        {
          // The new project replaces ActiveProject only after the image is loaded and the wizard
          // applied.
          SlicrProject project = new SlicrProject();
          project.LoadImage(dialog.FileName);
          wizard.Apply(project);
          App.ActiveProject = project;
        }
      }
    }
  }

  public class SliceImageCommand : SlicrCommand
  {
    public SliceImageCommand() => this.Text = "Slice &Image";

    public override void UpdateState() => this.Enabled = Project?.Image != null;

    // a new project has no slice file yet: ask for it
    public override void Execute(CommandSource source)
    {
      if (string.IsNullOrEmpty(Project.OutputOptions.FileName))
      {
        Project.OutputOptions.FileName = SaveSelectedSliceCommand.AskFileName();
        // The chosen extension sets the format; the change to the options is reported with
        // OnChanged.
        Project.OutputOptions.ImageFormat = SaveSelectedSliceCommand.GetFormat(Project.OutputOptions.FileName);
        Project.OnChanged();
      }

      // AskFileName gives null on cancel, which skips the export.
      if (Project.OutputOptions.FileName != null)
      {
        Project.ExportSlices();
        // Templates run only after ExportSlices has returned.
        TemplateRunner.Instance.Run(Project);
      }
    }
  }

  public class AddSlicesWizardCommand : SlicrCommand
  {
    public AddSlicesWizardCommand() => this.Text = "&Add Slices...";

    public override void UpdateState() => this.Enabled = Project?.Image != null;

    public override void Execute(CommandSource source)
    {
      using (AutoSliceDialog wizard = new AutoSliceDialog(true))
      {
        if (wizard.ShowDialog() == DialogResult.OK)
        {
          wizard.Apply(Project);
        }
      }
    }
  }

  public class SaveSelectedSliceCommand : SlicrCommand
  {
    public SaveSelectedSliceCommand() => this.Text = "&Save Slice...";

    public override void UpdateState() => this.Enabled = App.SelectedSlice != null;

    public static string AskFileName()
    {
      using (SaveFileDialog dialog = new SaveFileDialog { Filter = "PNG Files|*.png|JPG Files|*.jpg|GIF Files|*.gif|BMP Files|*.bmp", DefaultExt = "png" })
      {
        return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
      }
    }

    /// <summary>
    /// Png is passed as the fallback for an extension FileFormat does not map.
    /// </summary>
    public static SliceImageFormat GetFormat(string fileName) => FileFormat.GetFormatFromExtension(Path.GetExtension(fileName), SliceImageFormat.Png);

    // the save dialog has asked about overwriting already
    public override void Execute(CommandSource source)
    {
      string fileName = AskFileName();
      bool overwrite = Project.AlwaysOverwrite;

      if (fileName != null)
      {
        // The options go straight to ExportSlice, so the file name is used as typed, with no slice
        // index appended; the previous AlwaysOverwrite is restored in finally even when the export
        // throws.
        Project.AlwaysOverwrite = true;

        try
        {
          Project.ExportSlice(App.SelectedSlice, new OutputOptions { FileName = fileName, ImageFormat = GetFormat(fileName) });
        }
        finally
        {
          Project.AlwaysOverwrite = overwrite;
        }
      }
    }
  }

  public class ViewTemplateEditorCommand : ViewCommand<TemplateEditorView>
  {
    public ViewTemplateEditorCommand() => this.Text = "&Template Editor";
  }

  public class ViewProjectPropertiesCommand : ViewCommand<ProjectPropertiesView>
  {
    public ViewProjectPropertiesCommand() => this.Text = "Project &Properties";
  }

  public class ViewCustomFieldsCommand : ViewCommand<CustomFieldsView>
  {
    public ViewCustomFieldsCommand() => this.Text = "&Custom Fields";
  }

  public class ViewProjectCommentsCommand : ViewCommand<ProjectCommentsView>
  {
    public ViewProjectCommentsCommand() => this.Text = "C&omments";
  }
}
