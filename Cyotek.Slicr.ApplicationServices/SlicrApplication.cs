using System;
using Cyotek.ApplicationServices;

namespace Cyotek.Slicr.ApplicationServices
{
  public enum SegmentEditorTool
  {
    Zoom,
    Select,
    DrawSegment,
    DrawRectangle
  }

  public interface ISlicrApplication : IApplication
  {
    event EventHandler ActiveProjectChanged;

    event EventHandler ActiveToolChanged;

    event EventHandler SelectedSegmentChanged;

    event EventHandler SelectedSliceChanged;

    SlicrProject ActiveProject { get; set; }

    SegmentEditorTool ActiveTool { get; set; }

    Segment SelectedSegment { get; set; }

    Slice SelectedSlice { get; set; }
  }

  public class TemplateEventArgs : EventArgs
  {
    public TemplateEventArgs(Template template) => this.Template = template;

    public Template Template { get; }
  }

  public class TemplateRunner : IDisposable
  {
    public static TemplateRunner Instance { get; } = new TemplateRunner();

    public event EventHandler<TemplateEventArgs> CompilingTemplate;

    public event EventHandler<TemplateEventArgs> CompiledTemplate;

    public void Dispose()
    {
    }
  }
}
