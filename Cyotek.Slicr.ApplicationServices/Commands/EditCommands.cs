using Cyotek.ApplicationServices.Commands;

namespace Cyotek.Slicr.ApplicationServices.Commands
{
  public class ViewProjectEditorCommand : SlicrCommand
  {
    public ViewProjectEditorCommand() => this.Text = "Project &Editor";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ViewProjectExplorerCommand : SlicrCommand
  {
    public ViewProjectExplorerCommand() => this.Text = "Project E&xplorer";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class SelectSegmentToolCommand : SlicrCommand
  {
    public SelectSegmentToolCommand() => this.Text = "&Select";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class DrawSegmentToolCommand : SlicrCommand
  {
    public DrawSegmentToolCommand() => this.Text = "Draw &Segment";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class DrawRectangleToolCommand : SlicrCommand
  {
    public DrawRectangleToolCommand() => this.Text = "Draw &Rectangle";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class NudgeUpCommand : SlicrCommand
  {
    public NudgeUpCommand() => this.Text = "Nudge &Up";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class NudgeDownCommand : SlicrCommand
  {
    public NudgeDownCommand() => this.Text = "Nudge &Down";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class NudgeLeftCommand : SlicrCommand
  {
    public NudgeLeftCommand() => this.Text = "Nudge &Left";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class NudgeRightCommand : SlicrCommand
  {
    public NudgeRightCommand() => this.Text = "Nudge &Right";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class IncreaseWidthCommand : SlicrCommand
  {
    public IncreaseWidthCommand() => this.Text = "&Increase Width";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class DecreaseWidthCommand : SlicrCommand
  {
    public DecreaseWidthCommand() => this.Text = "D&ecrease Width";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class IncreaseHeightCommand : SlicrCommand
  {
    public IncreaseHeightCommand() => this.Text = "Increase &Height";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class DecreaseHeightCommand : SlicrCommand
  {
    public DecreaseHeightCommand() => this.Text = "Decrease Hei&ght";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class CombineSegmentsCommand : SlicrCommand
  {
    public CombineSegmentsCommand() => this.Text = "&Combine Segments";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ExpandSegmentsCommand : SlicrCommand
  {
    public ExpandSegmentsCommand() => this.Text = "E&xpand Segments";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class DeleteSelectedItemCommand : SlicrCommand
  {
    public DeleteSelectedItemCommand() => this.Text = "&Delete";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class SelectedItemPropertiesCommand : SlicrCommand
  {
    public SelectedItemPropertiesCommand() => this.Text = "&Properties";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ExcludeSelectedItemCommand : SlicrCommand
  {
    public ExcludeSelectedItemCommand() => this.Text = "&Exclude";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ShowImageCommand : SlicrCommand
  {
    public ShowImageCommand() => this.Text = "Show &Image";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ShowSliceIndexesCommand : SlicrCommand
  {
    public ShowSliceIndexesCommand() => this.Text = "Show Slice I&ndexes";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ShowSliceNamesCommand : SlicrCommand
  {
    public ShowSliceNamesCommand() => this.Text = "Show Slice &Names";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class HighlightSlicesCommand : SlicrCommand
  {
    public HighlightSlicesCommand() => this.Text = "&Highlight Slices";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ShowPixelGridCommand : SlicrCommand
  {
    public ShowPixelGridCommand() => this.Text = "Show &Pixel Grid";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ShowIntersectionsCommand : SlicrCommand
  {
    public ShowIntersectionsCommand() => this.Text = "Show In&tersections";

    public override void Execute(CommandSource source)
    {
    }
  }

  public class ShowConnectionsCommand : SlicrCommand
  {
    public ShowConnectionsCommand() => this.Text = "Show &Connections";

    public override void Execute(CommandSource source)
    {
    }
  }
}
