/*
 * Checks editing in the client: mouse tools on the project editor view, commands on a selection
 * made in the explorer tree, and the Editing helpers on their own. Project builds an unsaved
 * project over a blank 32 by 16 image, with one slice for each array of rectangles. M sends a
 * left-button mouse event straight to the editor view.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.Slicr.ApplicationServices;
using Cyotek.Slicr.ApplicationServices.Commands;
using Cyotek.Slicr.ApplicationServices.Views;
using Xunit;
using H = SlicrTests.ClientHarness;
using R = System.Drawing.Rectangle;

namespace SlicrTests
{
  [Collection("client")]
  public class EditTests
  {
    private static SlicrProject Project(params R[][] slices)
    {
      SlicrProject p = new SlicrProject();
      // GetTempFileName creates an empty file; the bitmap is saved to a second path with .png
      // appended.
      string file = Path.GetTempFileName() + ".png";
      new Bitmap(32, 16).Save(file);
      p.LoadImage(file);
      foreach (R[] s in slices)
      {
        p.Slices.Add(new Slice());
        p.Slices.Last().Segments.AddRange(s.Select(r => new Segment { Bounds = r }));
      }
      return p;
    }

    private static T View<T>() => ServiceManager.Current.ViewerManager.OfType<T>().First();

    /// <summary>
    /// BindingFlags 36 is Instance with NonPublic, reaching the protected OnMouseDown, OnMouseUp or
    /// OnMouseMove named by e.
    /// </summary>
    private static void M(string e, int x, int y) => typeof(Control).GetMethod("OnMouse" + e, (BindingFlags)36).Invoke(View<ProjectEditorView>(), new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });

    [Fact]
    public void ToolsZoomDrawAndSelect()
    {
      H.Run(form =>
      {
        form.ActiveProject = Project();
        // A click with the starting zoom tool. The expected bounds below are the mouse points
        // halved, so this click is expected to double the scale.
        M("Down", 4, 4);
        H.Execute<DrawRectangleToolCommand>();
        M("Down", 2, 2);
        M("Up", 12, 8);
        H.Execute<DrawSegmentToolCommand>();
        M("Down", 20, 20);
        M("Up", 30, 30);
        H.Execute<SelectSegmentToolCommand>();
        M("Down", 4, 4);
        M("Move", 5, 7);
        Slice slice = form.ActiveProject.Slices.Single();
        // (2,2) to (12,8) halved gives (1,1) to (6,4), a 5 by 3 rectangle. The segment tool then
        // adds (10,10) sized 5 by 5 to the same slice.
        Assert.Equal(new[] { new R(1, 1, 5, 3), new R(10, 10, 5, 5) }, slice.Segments.Select(s => s.Bounds));
        Assert.Same(slice.Segments[0], form.SelectedSegment);
        // After the first status item come the move to (5,7) halved by integer division, giving 2,
        // 3, and then the selected segment's location and size.
        Assert.Equal(new[] { "2, 3", "1, 1", "5 x 3" }, form.StatusStrip.Items.Cast<ToolStripItem>().Skip(1).Select(i => i.Text));
      });
    }

    [Fact]
    public void ExplorerDesignSelectionAndViewCommands()
    {
      H.Run(form =>
      {
        form.ActiveProject = Project(new[] { new R(1, 1, 4, 4), new R(8, 8, 2, 2) }, new[] { new R(0, 0, 4, 4) });
        TreeView tree = View<ProjectExplorerView>().Controls.OfType<TreeView>().Single();
        // The first child of the root node is the first slice.
        tree.SelectedNode = tree.Nodes[0].Nodes[0];
        Assert.Same(form.ActiveProject.Slices[0], form.SelectedSlice);
        H.Execute<NudgeRightCommand>();
        H.Execute<IncreaseHeightCommand>();
        // Nudge and height act on each segment of the selected slice: (1,1,4,4) becomes (2,1,4,5)
        // and (8,8,2,2) becomes (9,8,2,3).
        Assert.Equal(new R(2, 1, 4, 5), form.SelectedSlice.Segments[0].Bounds);
        tree.SelectedNode = tree.Nodes[0].Nodes[0].Nodes[1];
        H.Execute<CombineSegmentsCommand>();
        // The union of (2,1,4,5) and (9,8,2,3) spans x 2 to 11 and y 1 to 11, so 9 by 10.
        // Combining clears the segment selection and keeps the slice selected.
        Assert.Equal((null, form.ActiveProject.Slices[0], new R(2, 1, 9, 10)), (form.SelectedSegment, form.SelectedSlice, form.SelectedSlice.Segments.Single().Bounds));
        // Expand is disabled once the slice has a single segment.
        Assert.False(H.Execute<ExpandSegmentsCommand>().Enabled);
        H.Execute<ExcludeSelectedItemCommand>();
        Assert.False(form.SelectedSlice.Enabled);
        H.Execute<DeleteSelectedItemCommand>();
        Assert.Single(tree.Nodes[0].Nodes);
        // One run of the toggle is expected to leave it unchecked.
        Assert.False(H.Execute<ShowImageCommand>().Checked);
      });
    }

    [Theory]
    [InlineData(28, 1, 0, false)]
    [InlineData(27, 1, 0, true)]
    [InlineData(0, 0, -4, false)]
    public void AdjustStaysInTheImage(int x, int dx, int dw, bool moved)
    {
      SlicrProject p = Project(new[] { new R(x, 0, 4, 4) });
      Assert.Equal(moved, Editing.Adjust(p, p.Slices[0].Segments, dx, 0, dw, 0));
    }

    [Fact]
    public void HitTestCombineExpandAndIntersections()
    {
      SlicrProject p = Project(new[] { new R(0, 0, 4, 4), new R(6, 2, 2, 6) }, new[] { new R(3, 3, 4, 4) });
      // Point (3,3) lies in slice 0's first segment and in slice 1's segment; the later slice's
      // segment is expected.
      Assert.Same(p.Slices[1].Segments[0], Editing.HitTest(p, new Point(3, 3)));
      // (0,0,4,4) meets (3,3,4,4) in one pixel at (3,3). (6,2,2,6) meets it over x 6 and y 3 to 6,
      // so 1 by 4.
      Assert.Equal(new[] { new R(3, 3, 1, 1), new R(6, 3, 1, 4) }, Editing.Intersections(p));
      Editing.Combine(p, p.Slices[0]);
      // The union of (0,0,4,4) and (6,2,2,6) ends at x 8 and y 8.
      Assert.Equal(new R(0, 0, 8, 8), p.Slices[0].Segments.Single().Bounds);
      p.Slices[0].Segments.Add(new Segment());
      Editing.Expand(p, p.Slices[0]);
      // Expanding slice 0's two segments is expected to give each its own slice, so three slices
      // of one segment each.
      Assert.Equal(new[] { 1, 1, 1 }, p.Slices.Select(s => s.Segments.Count));
    }
  }
}
