using Cyotek.ApplicationServices.Commands;

namespace Cyotek.Slicr.ApplicationServices.Commands
{
  public class NewProjectWizardCommand : SlicrCommand
  {
    public NewProjectWizardCommand() => this.Text = "New Project &Wizard...";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class SliceImageCommand : SlicrCommand
  {
    public SliceImageCommand() => this.Text = "Slice &Image";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class AddSlicesWizardCommand : SlicrCommand
  {
    public AddSlicesWizardCommand() => this.Text = "&Add Slices...";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class SaveSelectedSliceCommand : SlicrCommand
  {
    public SaveSelectedSliceCommand() => this.Text = "&Save Slice...";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ViewTemplateEditorCommand : SlicrCommand
  {
    public ViewTemplateEditorCommand() => this.Text = "&Template Editor";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ViewProjectPropertiesCommand : SlicrCommand
  {
    public ViewProjectPropertiesCommand() => this.Text = "Project &Properties";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ViewCustomFieldsCommand : SlicrCommand
  {
    public ViewCustomFieldsCommand() => this.Text = "&Custom Fields";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ViewProjectCommentsCommand : SlicrCommand
  {
    public ViewProjectCommentsCommand() => this.Text = "C&omments";

    public override void Execute(CommandSource source)
    {
    }
  }
}
