/*
 * Two editing views of the active project that share one base. The base hooks the application's
 * project and selection events. Each view redraws from the project in ProjectChanged and from the
 * selected segment or slice in SelectionChanged. The editor paints the scaled image, the slices,
 * overlaps and selection, and turns mouse input into zooming, selecting or new segments; it writes
 * back through Project.OnChanged and the App selection properties. The explorer rebuilds a tree of
 * folders, slices and segments on each change and keeps its selected node in step with the App
 * selection, using a busy flag so the two directions don't trigger each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Slicr.Ui;

namespace Cyotek.Slicr.ApplicationServices.Views
{
  /// <summary>Follows the active project's changes and the selection; a new project clears the selection.</summary>
  public abstract class SlicrView : UserControl, IViewer
  {
    protected SlicrView(string text, ViewerType type)
    {
      (this.Name, this.Text, this.Type) = (this.GetType().Name, text, type);
      // Clearing both selections before Bind keeps Bind from showing a segment or slice of the
      // previous project.
      App.ActiveProjectChanged += (sender, e) =>
      {
        if (Project != null)
        {
          Project.Changed += this.ProjectChanged;
        }

        App.SelectedSegment = null;
        App.SelectedSlice = null;
        this.Bind();
      };
      App.SelectedSegmentChanged += this.SelectionChanged;
      App.SelectedSliceChanged += this.SelectionChanged;
    }

    public ViewerType Type { get; }

    protected static ISlicrApplication App => (ISlicrApplication)ServiceManager.Current.Application;

    protected static SlicrProject Project => App.ActiveProject;

    protected static SlicrAppSettings Settings => (SlicrAppSettings)ServiceManager.Current.Settings;

    /// <summary>
    /// By default binding just replays ProjectChanged, so a view that only overrides ProjectChanged
    /// needs no Bind of its own.
    /// </summary>
    protected virtual void Bind() => this.ProjectChanged(this, EventArgs.Empty);

    protected virtual void ProjectChanged(object sender, EventArgs e)
    {
    }

    protected virtual void SelectionChanged(object sender, EventArgs e)
    {
    }
  }

  /// <summary>The zoomed image with the slices, the selection and the View overlays; the tools work here.</summary>
  public class ProjectEditorView : SlicrView
  {
    /// <summary>
    /// Image-space corner where a left-button drag began with a drawing tool. It is null when no
    /// drag is under way, which OnPaint and OnMouseUp test.
    /// </summary>
    private Point? _start;

    /// <summary>
    /// Image-space point under the cursor, updated on every move; it is the drag's other corner.
    /// </summary>
    private Point _end;

    public ProjectEditorView() : base("Editor", ViewerType.Document) => (this.AutoScroll, this.DoubleBuffered) = (true, true);

    /// <summary>
    /// Settings.Zoom is a percentage, so 200 gives a factor of 2.
    /// </summary>
    private float Zoom => Settings.Zoom / 100f;

    private Rectangle ImageBounds => new Rectangle(Point.Empty, Project.Image.Size);

    /// <summary>
    /// The union of two empty rectangles spans both corners in any drag direction, and the result
    /// is then cut to the image. Example: start (10,5) and end (3,8) give X 3, Y 5, width 7, height
    /// 3.
    /// </summary>
    private Rectangle Drag => Rectangle.Intersect(Rectangle.Union(new Rectangle(_start.Value, Size.Empty), new Rectangle(_end, Size.Empty)), this.ImageBounds);

    /// <summary>
    /// Removes the scroll offset (AutoScrollPosition is zero or negative), divides by the zoom and
    /// floors, so points left of or above the image give negative pixels. Example: view X 45 at
    /// zoom 4 with scroll X -20 gives floor(65 / 4) = 16.
    /// </summary>
    private Point ToImage(Point p) => new Point((int)Math.Floor((p.X - this.AutoScrollPosition.X) / this.Zoom), (int)Math.Floor((p.Y - this.AutoScrollPosition.Y) / this.Zoom));

    /// <summary>
    /// The reverse of ToImage: it scales, then adds the scroll offset. Each value is truncated, so
    /// at 25% a 3-pixel width becomes 0.
    /// </summary>
    private Rectangle ToView(Rectangle r) => new Rectangle((int)(r.X * this.Zoom) + this.AutoScrollPosition.X, (int)(r.Y * this.Zoom) + this.AutoScrollPosition.Y, (int)(r.Width * this.Zoom), (int)(r.Height * this.Zoom));

    private static void SetLabel(string name, string text) => App.StatusBar.ToolStrip.Items[name].Text = text;

    protected override void ProjectChanged(object sender, EventArgs e)
    {
      // The scroll area is the zoomed image size, so a zoom change takes effect through this
      // method. With no image, nothing scrolls.
      this.AutoScrollMinSize = Project?.Image == null ? Size.Empty : this.ToView(this.ImageBounds).Size;
      this.SelectionChanged(sender, e);
    }

    protected override void SelectionChanged(object sender, EventArgs e)
    {
      // A selected segment takes precedence over a selected slice in the status bar.
      Rectangle? r = App.SelectedSegment?.Bounds ?? App.SelectedSlice?.Bounds;

      SetLabel(Strings.StatusCodeLabel_Position, r == null ? string.Empty : $"{r.Value.X}, {r.Value.Y}");
      SetLabel(Strings.StatusCodeLabel_Size, r == null ? string.Empty : $"{r.Value.Width} x {r.Value.Height}");
      this.Invalidate();
    }

    protected override void OnPaint(PaintEventArgs e)
    {
      SlicrAppSettings settings = Settings;
      Graphics g = e.Graphics;

      base.OnPaint(e);

      if (Project?.Image == null)
      {
        return;
      }

      Rectangle image = this.ToView(this.ImageBounds);
      Point Centre(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

      // Nearest-neighbour drawing with a half-pixel offset keeps zoomed pixels as sharp squares.
      // The offset is reset afterwards so the grid lines fall on whole view pixels.
      g.InterpolationMode = InterpolationMode.NearestNeighbor;
      g.PixelOffsetMode = PixelOffsetMode.Half;

      if (settings.ShowImage)
      {
        g.DrawImage(Project.Image, image);
      }

      g.PixelOffsetMode = PixelOffsetMode.Default;

      // The threshold is compared with the zoom factor, not with the percentage.
      if (settings.ShowPixelGrid && this.Zoom >= settings.PixelGridThreshold)
      {
        // The clip is one pixel larger so that the lines on the right and bottom edges still show.
        g.SetClip(Rectangle.Inflate(image, 1, 1));

        // Each index draws both a column line and a row line, up to the longer side. Lines beyond
        // the shorter side fall outside the clip.
        for (int i = 0; i <= Math.Max(Project.Image.Width, Project.Image.Height); i++)
        {
          Point p = this.ToView(new Rectangle(i, i, 0, 0)).Location;

          g.DrawLine(Pens.DarkGray, p.X, image.Y, p.X, image.Bottom);
          g.DrawLine(Pens.DarkGray, image.X, p.Y, image.Right, p.Y);
        }

        g.ResetClip();
      }

      using (Brush highlight = new SolidBrush(settings.HighlightColor))
      using (Brush overlap = new HatchBrush(HatchStyle.DiagonalCross, settings.SelectionColor, Color.Transparent))
      using (Pen selection = new Pen(settings.SelectionColor, settings.SelectionWidth))
      {
        foreach (Slice slice in Project.Slices)
        {
          Color color = slice.Enabled ? settings.SegmentColor : settings.ExclusionColor;
          // Each segment is drawn on its own. With ShowConnections, consecutive segments of a
          // slice are joined centre to centre in list order.
          Rectangle[] rects = slice.Segments.Select(s => this.ToView(s.Bounds)).ToArray();
          // The label is the index and the name joined by a space. It is empty when both are
          // turned off or blank.
          string label = string.Join(" ", new[] { settings.ShowSliceIndexes ? slice.Index.ToString() : null, settings.ShowSliceNames ? slice.Name : null }.Where(t => !string.IsNullOrEmpty(t)));

          using (Pen pen = new Pen(color))
          using (Brush text = new SolidBrush(color))
          {
            for (int i = 0; i < rects.Length; i++)
            {
              if (settings.HighlightSlices)
              {
                g.FillRectangle(highlight, rects[i]);
              }

              g.DrawRectangle(pen, rects[i]);

              if (settings.ShowConnections && i > 0)
              {
                g.DrawLine(pen, Centre(rects[i - 1]), Centre(rects[i]));
              }
            }

            g.DrawString(label, this.Font, text, this.ToView(slice.Bounds).Location);
          }
        }

        // The overlap hatching, then the selection, then the drag are drawn after the slices, so
        // each stays on top.
        foreach (Rectangle r in settings.ShowIntersections ? Editing.Intersections(Project) : new Rectangle[0])
        {
          g.FillRectangle(overlap, this.ToView(r));
        }

        foreach (Segment segment in Editing.Selected(App))
        {
          g.DrawRectangle(selection, this.ToView(segment.Bounds));
        }

        if (_start != null)
        {
          g.DrawRectangle(selection, this.ToView(this.Drag));
        }
      }
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
      Point point = this.ToImage(e.Location);

      base.OnMouseDown(e);

      if (Project?.Image == null)
      {
        return;
      }

      switch (App.ActiveTool)
      {
        case SegmentEditorTool.Zoom:
          // A click doubles the zoom, or halves it with the right button, within 25 to 3200
          // percent. ProjectChanged resizes the scroll area before the scroll is set, so the
          // clicked image pixel stays under the cursor. Example: a click at view X 100 on pixel
          // 60, zooming to 4, scrolls to 240 - 100 = 140.
          Settings.Zoom = Math.Max(25, Math.Min(3200, e.Button == MouseButtons.Right ? Settings.Zoom / 2 : Settings.Zoom * 2));
          this.ProjectChanged(this, e);
          this.AutoScrollPosition = new Point((int)(point.X * this.Zoom) - e.X, (int)(point.Y * this.Zoom) - e.Y);
          break;

        case SegmentEditorTool.Select:
          // Selecting a segment clears the slice selection. A miss gives null, which clears both.
          App.SelectedSegment = Editing.HitTest(Project, point);
          App.SelectedSlice = null;
          break;

        default:
          // Other tools start a drag only with the left button. Any other button leaves _start
          // null, so a right-button release can open the context menu.
          _start = e.Button == MouseButtons.Left ? point : (Point?)null;
          _end = point;
          break;
      }
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);
      // The cursor position is shown even when there is no drag; a repaint is needed only while
      // dragging.
      _end = this.ToImage(e.Location);
      SetLabel(Strings.Status_LabelCursorPosition, $"{_end.X}, {_end.Y}");

      if (_start != null)
      {
        this.Invalidate();
      }
    }

    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (_start != null)
      {
        _end = this.ToImage(e.Location);
        // The drag is ended before the size check, so a plain click just clears the rubber band.
        Rectangle bounds = this.Drag;
        _start = null;

        if (bounds.Width > 0 && bounds.Height > 0)
        {
          // With DrawSegment, the segment joins Editing.Target's slice. With other tools, or when
          // there is no target, it goes into a new slice appended to the project.
          Slice slice = App.ActiveTool == SegmentEditorTool.DrawSegment ? Editing.Target(App) : null;
          Segment segment = new Segment { Bounds = bounds };

          if (slice == null)
          {
            Project.Slices.Add(slice = new Slice());
          }

          slice.Segments.Add(segment);
          Project.OnChanged();
          App.SelectedSegment = segment;
        }

        this.Invalidate();
      }
      else if (e.Button == MouseButtons.Right && App.ActiveTool != SegmentEditorTool.Zoom)
      {
        App.ContextMenus[SlicrStrings.ImageSliceMenu].Show(this, e.Location);
      }
    }
  }

  /// <summary>Output folders, slices and segments; selecting a node selects its slice or segment.</summary>
  public class ProjectExplorerView : SlicrView
  {
    private readonly TreeView _tree = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

    /// <summary>
    /// Set while a guarded action runs, so AfterSelect and SelectionChanged don't echo each other's
    /// changes.
    /// </summary>
    private bool _busy;

    public ProjectExplorerView() : base("Explorer", ViewerType.Explorer)
    {
      this.Controls.Add(_tree);
      _tree.AfterSelect += (sender, e) => this.Guard(() =>
      {
        App.SelectedSegment = e.Node.Tag as Segment;
        App.SelectedSlice = e.Node.Tag as Slice;
      });
      // Any click, including a right-click, selects the node first, so the context menu applies to
      // the clicked node.
      _tree.NodeMouseClick += (sender, e) => _tree.SelectedNode = e.Node;
    }

    /// <summary>
    /// Depth-first, with each node before its children.
    /// </summary>
    private static IEnumerable<TreeNode> All(TreeNodeCollection nodes) => nodes.Cast<TreeNode>().SelectMany(n => All(n.Nodes).Prepend(n));

    /// <summary>
    /// parent.Add returns the new node's index, which is used to return the node.
    /// </summary>
    private static TreeNode Add(TreeNodeCollection parent, string text, string image, object tag) => parent[parent.Add(new TreeNode(text) { ImageKey = image, SelectedImageKey = image, Tag = tag })];

    private void Guard(Action action)
    {
      if (!_busy)
      {
        _busy = true;
        action();
        _busy = false;
      }
    }

    protected override void ProjectChanged(object sender, EventArgs e)
    {
      _tree.ImageList = ((ApplicationForm)App).SmallImageList;
      _tree.ContextMenuStrip = App.ContextMenus[SlicrStrings.ImageSliceSettingsMenu];
      _tree.BeginUpdate();
      _tree.Nodes.Clear();

      // Slices are grouped by output folder. With no file name, a slice falls under the directory
      // of "_", which is empty and is shown as ".".
      foreach (IGrouping<string, Slice> folder in (Project?.Slices ?? Enumerable.Empty<Slice>()).GroupBy(s => Path.GetDirectoryName(Project.GetOptions(s).FileName ?? "_")))
      {
        TreeNode folderNode = Add(_tree.Nodes, folder.Key == string.Empty ? "." : folder.Key, Images.KeyFolderSmall, null);

        foreach (Slice slice in folder)
        {
          // An unnamed slice shows "Slice" followed by its index.
          TreeNode sliceNode = Add(folderNode.Nodes, slice.Name ?? "Slice " + slice.Index, Images.KeySliceSmall, slice);

          // Color.Empty lets the tree's own colour apply.
          sliceNode.ForeColor = slice.Enabled ? Color.Empty : SystemColors.GrayText;
          slice.Segments.ForEach(s => Add(sliceNode.Nodes, $"{s.Bounds.X}, {s.Bounds.Y} ({s.Bounds.Width} x {s.Bounds.Height})", Images.KeySegmentSmall, s));
        }
      }

      _tree.ExpandAll();
      _tree.EndUpdate();
      // Rebuilding drops the tree's selection, so it is restored from the App selection.
      this.SelectionChanged(sender, e);
    }

    protected override void SelectionChanged(object sender, EventArgs e)
    {
      object selected = App.SelectedSegment ?? (object)App.SelectedSlice;

      // Tags are compared by reference. When nothing matches, the tree's selection is cleared.
      this.Guard(() => _tree.SelectedNode = All(_tree.Nodes).FirstOrDefault(n => n.Tag != null && n.Tag == selected));
    }
  }
}
