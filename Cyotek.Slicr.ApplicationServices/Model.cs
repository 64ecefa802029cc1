/*
 * Data model of a slicing project: a slice is a named, numbered group of rectangle segments with
 * its own output options, and SliceCollection keeps the slices numbered from 1 and reports each
 * change to its owning SlicrProject. Option values left at Unknown, None or empty defer to the
 * project's options when exporting. BoxPadding parses a padding given as one or four numbers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;

namespace Cyotek.Slicr.ApplicationServices
{
  public enum SliceImageFormat
  {
    /// <summary>
    /// Unknown means not set; GetSliceFormat then uses the project's format, else Png.
    /// </summary>
    Unknown,
    Png,
    Jpg,
    Gif,
    Bmp
  }

  public enum LeadingZeroStyle
  {
    None,
    Padded
  }

  public enum AutoSliceMode
  {
    None,
    Replace,
    Append
  }

  public enum AutoSliceBoxMode
  {
    None,
    Grid
  }

  public static class ImageFormat
  {
    /// <summary>
    /// Lower-cased member name with a dot, e.g. Jpg gives ".jpg".
    /// </summary>
    public static string GetExtension(SliceImageFormat format) => "." + format.ToString().ToLowerInvariant();
  }

  public class OutputOptions
  {
    public string FileName { get; set; }

    public SliceImageFormat ImageFormat { get; set; }

    public LeadingZeroStyle LeadingZeroStyle { get; set; }
  }

  public class Segment
  {
    public Rectangle Bounds { get; set; }
  }

  public class Slice
  {
    public string Name { get; set; }

    [ReadOnly(true)]
    public int Index { get; set; }

    public bool Enabled { get; set; } = true;

    public OutputOptions OutputOptions { get; set; } = new OutputOptions();

    public List<Segment> Segments { get; } = new List<Segment>();

    [XmlIgnore]
    public Rectangle Bounds => this.Segments.Select(s => s.Bounds).DefaultIfEmpty().Aggregate(Rectangle.Union);
  }

  public class SliceCollection : Collection<Slice>
  {
    private readonly SlicrProject _owner;

    public SliceCollection(SlicrProject owner)
    {
      _owner = owner;
    }

    protected override void InsertItem(int index, Slice item)
    {
      base.InsertItem(index, item);
      // Every insert, remove or replace renumbers all slices and so raises the owner's Changed;
      // e.g. removing the first of three leaves Index 1 and 2.
      this.Renumber();
    }

    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
      this.Renumber();
    }

    protected override void SetItem(int index, Slice item)
    {
      base.SetItem(index, item);
      this.Renumber();
    }

    protected override void ClearItems()
    {
      // No renumbering is needed with nothing left, but the change is still reported.
      base.ClearItems();
      _owner.OnChanged();
    }

    private void Renumber()
    {
      for (int i = 0; i < this.Count; i++)
      {
        this[i].Index = i + 1;
      }

      _owner.OnChanged();
    }
  }

  public class CustomField
  {
    public string Name { get; set; }

    public string Value { get; set; }
  }

  public class Template
  {
    public string Name { get; set; }

    public string FileName { get; set; }

    public string Header { get; set; }

    public string Item { get; set; }

    public string Footer { get; set; }
  }

  public class ExportSliceEventArgs : EventArgs
  {
    public Slice Slice { get; set; }

    public OutputOptions Options { get; set; }

    public bool FileWritten { get; set; }
  }

  public class CancelExportSliceEventArgs : ExportSliceEventArgs
  {
    public bool Cancel { get; set; }
  }

  public struct BoxPadding
  {
    public static readonly BoxPadding Empty;

    public BoxPadding(int left, int top, int right, int bottom)
    {
      this.Left = left;
      this.Top = top;
      this.Right = right;
      this.Bottom = bottom;
    }

    public int Left { get; }

    public int Top { get; }

    public int Right { get; }

    public int Bottom { get; }

    public static bool TryParse(string s, out BoxPadding result)
    {
      // NumberStyles.None refuses signs and spaces, and any unparsable part becomes -1 so the Min
      // check fails; e.g. "2" becomes 2,2,2,2, "1,2" fails on its length and "" fails on the -1.
      int[] v = s.Split(',').Select(p => int.TryParse(p, System.Globalization.NumberStyles.None, null, out int n) ? n : -1).ToArray();

      if (v.Length == 1)
      {
        v = new[] { v[0], v[0], v[0], v[0] };
      }

      bool valid = v.Length == 4 && v.Min() >= 0;
      result = valid ? new BoxPadding(v[0], v[1], v[2], v[3]) : Empty;

      return valid;
    }
  }
}
