/*
 * Shared editor state that the commands read: the active project, tool and selection, each with a
 * change event. Editing.Target prefers SelectedSlice over SelectedSegment, Editing.Selected the
 * reverse.
 */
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
}
