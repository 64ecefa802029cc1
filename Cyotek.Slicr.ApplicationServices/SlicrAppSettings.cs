/*
 * Editor display settings with their defaults: adornment colours, where the highlight is yellow at
 * alpha 64 of 255 so the image shows through, and seven bool toggles that SettingToggleCommand
 * flips by property name.
 */
using System.Drawing;
using Cyotek.ApplicationServices;

namespace Cyotek.Slicr.ApplicationServices
{
  public class SlicrAppSettings : AppSettings
  {
    public Color HighlightColor { get; set; } = Color.FromArgb(64, Color.Yellow);

    public Color SegmentColor { get; set; } = Color.Blue;

    public Color SelectionColor { get; set; } = Color.Red;

    public Color ExclusionColor { get; set; } = Color.Gray;

    public int SelectionWidth { get; set; } = 2;

    public int PixelGridThreshold { get; set; } = 8;

    public bool ShowImage { get; set; } = true;

    public bool ShowSliceIndexes { get; set; }

    public bool ShowSliceNames { get; set; }

    public bool HighlightSlices { get; set; }

    public bool ShowPixelGrid { get; set; }

    public bool ShowIntersections { get; set; }

    public bool ShowConnections { get; set; }

    public int Zoom { get; set; } = 100;
  }
}
