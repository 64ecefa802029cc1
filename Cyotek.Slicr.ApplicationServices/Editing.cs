using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Cyotek.Slicr.ApplicationServices
{
  public static class Editing
  {
    public static Segment HitTest(SlicrProject project, Point point) => project.Slices.SelectMany(s => s.Segments).LastOrDefault(g => g.Bounds.Contains(point));

    /// <summary>The selected slice, else the slice of the selected segment.</summary>
    public static Slice Target(ISlicrApplication app) => app.SelectedSlice ?? app.ActiveProject?.Slices.FirstOrDefault(s => s.Segments.Contains(app.SelectedSegment));

    /// <summary>The selected segment, else every segment of the selected slice.</summary>
    public static IList<Segment> Selected(ISlicrApplication app) => app.SelectedSegment != null ? new[] { app.SelectedSegment } : app.SelectedSlice?.Segments ?? new List<Segment>();

    /// <summary>Moves and resizes; nothing changes when a segment would leave the image or vanish.</summary>
    public static bool Adjust(SlicrProject project, IList<Segment> segments, int dx, int dy, int dw, int dh)
    {
      Rectangle image = new Rectangle(Point.Empty, project.Image.Size);
      Rectangle[] moved = segments.Select(g => new Rectangle(g.Bounds.X + dx, g.Bounds.Y + dy, g.Bounds.Width + dw, g.Bounds.Height + dh)).ToArray();
      bool valid = moved.Length != 0 && moved.All(r => r.Width > 0 && r.Height > 0 && image.Contains(r));

      if (valid)
      {
        for (int i = 0; i < moved.Length; i++)
        {
          segments[i].Bounds = moved[i];
        }

        project.OnChanged();
      }

      return valid;
    }

    public static void Combine(SlicrProject project, Slice slice)
    {
      Rectangle bounds = slice.Bounds;

      slice.Segments.Clear();
      slice.Segments.Add(new Segment { Bounds = bounds });
      project.OnChanged();
    }

    /// <summary>Moves each segment after the first into its own slice, placed after this one.</summary>
    public static void Expand(SlicrProject project, Slice slice)
    {
      foreach (Segment segment in slice.Segments.Skip(1).Reverse().ToList())
      {
        Slice single = new Slice { Enabled = slice.Enabled };

        slice.Segments.Remove(segment);
        single.Segments.Add(segment);
        project.Slices.Insert(slice.Index, single);
      }
    }

    /// <summary>The overlaps of segments of different slices.</summary>
    public static IEnumerable<Rectangle> Intersections(SlicrProject project) =>
      from a in project.Slices
      from b in project.Slices
      where a.Index < b.Index
      from x in a.Segments
      from y in b.Segments
      let r = Rectangle.Intersect(x.Bounds, y.Bounds)
      where !r.IsEmpty
      select r;
  }
}
