/*
 * Project document: holds the source image, slices and output options, loads and saves them as
 * XML, plain or gzip-compressed, and writes slices as image files. OnChanged marks the project
 * dirty and raises Changed; SliceCollection calls it on every change, and Load and Save reset
 * IsDirty last. ExportSlices resolves each enabled slice's options and numbered file name, then
 * calls ExportSlice, which raises the cancellable ExportingSlice before writing and ExportedSlice
 * after.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Cyotek.Slicr.ApplicationServices
{
  public class SlicrProject
  {
    private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(SlicrProject));

    public SlicrProject()
    {
      this.Slices = new SliceCollection(this);
    }

    public event EventHandler Changed;

    public event EventHandler<ExportSliceEventArgs> ExportedSlice;

    public event EventHandler<CancelExportSliceEventArgs> ExportingSlice;

    public event EventHandler SlicedProject;

    public event EventHandler SlicingProject;

    [XmlIgnore]
    public bool AlwaysOverwrite { get; set; }

    public string Comments { get; set; }

    public List<CustomField> CustomFields { get; set; } = new List<CustomField>();

    [XmlIgnore]
    public string FileName { get; set; }

    [XmlIgnore]
    public Bitmap Image { get; private set; }

    public string ImageFileName { get; set; }

    [XmlIgnore]
    [Browsable(false)]
    public bool IsDirty { get; set; }

    public OutputOptions OutputOptions { get; set; } = new OutputOptions();

    public SliceCollection Slices { get; }

    public List<Template> Templates { get; set; } = new List<Template>();

    public static bool IsValidProject(string fileName)
    {
      try
      {
        using (Stream stream = SlicrProject.Open(fileName))
        using (XmlReader reader = XmlReader.Create(stream))
        {
          // Only the root element name is checked, and any failure to open or read counts as not a
          // project.
          return reader.MoveToContent() == XmlNodeType.Element && reader.LocalName == nameof(SlicrProject);
        }
      }
      catch (Exception)
      {
        return false;
      }
    }

    public static SlicrProject LoadProject(string fileName)
    {
      SlicrProject project = new SlicrProject();
      project.Load(fileName);
      return project;
    }

    private static Stream Open(string fileName)
    {
      Stream stream = File.OpenRead(fileName);
      int magic = stream.ReadByte();
      stream.Position = 0;
      // 0x1f is the first byte of a gzip header, so compressed projects are found by content, not
      // extension; the position is rewound so the byte is read again, and an empty file reads -1
      // and opens plain.
      return magic == 0x1f ? new GZipStream(stream, CompressionMode.Decompress) : stream;
    }

    public void AutoSlice(int width, int height, AutoSliceMode mode, AutoSliceBoxMode boxMode, BoxPadding moat, Size shave, bool skipEmpty)
    {
      int cellWidth = moat.Left + width + moat.Right;
      int cellHeight = moat.Top + height + moat.Bottom;

      // Replace clears the slices before the checks below, so it clears even when nothing is
      // added.
      if (mode == AutoSliceMode.Replace)
      {
        this.Slices.Clear();
      }

      if (mode == AutoSliceMode.None || boxMode != AutoSliceBoxMode.Grid || width <= 0 || height <= 0)
      {
        return;
      }

      // A cell is moat, slice, moat; a row or column is added while its leading moat plus size
      // fits, the trailing moat need not. E.g. image width 100, slice 30, moat 2: cells 34 wide,
      // slices at X 2, 36 and 70.
      for (int y = 0; y + moat.Top + height <= this.Image.Height; y += cellHeight)
      {
        for (int x = 0; x + moat.Left + width <= this.Image.Width; x += cellWidth)
        {
          Rectangle bounds = new Rectangle(x + moat.Left, y + moat.Top, width - shave.Width, height - shave.Height);

          // skipEmpty keeps a cell only if some pixel has non-zero alpha.
          if (!skipEmpty || Enumerable.Range(bounds.X, bounds.Width).Any(px => Enumerable.Range(bounds.Y, bounds.Height).Any(py => this.Image.GetPixel(px, py).A != 0)))
          {
            Slice slice = new Slice();
            slice.Segments.Add(new Segment { Bounds = bounds });
            this.Slices.Add(slice);
          }
        }
      }
    }

    public ExportSliceEventArgs ExportSlice(Slice slice, OutputOptions options)
    {
      CancelExportSliceEventArgs e = new CancelExportSliceEventArgs { Slice = slice, Options = options };

      this.ExportingSlice?.Invoke(this, e);

      if (!e.Cancel)
      {
        Rectangle bounds = slice.Bounds;

        // Sized to the union of the segments; SourceCopy copies the source alpha instead of
        // blending it.
        using (Bitmap bitmap = new Bitmap(bounds.Width, bounds.Height))
        {
          using (Graphics g = Graphics.FromImage(bitmap))
          {
            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;

            foreach (Segment segment in slice.Segments)
            {
              Rectangle source = segment.Bounds;
              // Each segment keeps its offset from the union's top-left; e.g. union at (10,10) and
              // a segment at (40,10) draw at (30,0).
              g.DrawImage(this.Image, new Rectangle(source.X - bounds.X, source.Y - bounds.Y, source.Width, source.Height), source, GraphicsUnit.Pixel);
            }
          }

          bitmap.Save(options.FileName, options.ImageFormat switch
          {
            SliceImageFormat.Jpg => System.Drawing.Imaging.ImageFormat.Jpeg,
            SliceImageFormat.Gif => System.Drawing.Imaging.ImageFormat.Gif,
            SliceImageFormat.Bmp => System.Drawing.Imaging.ImageFormat.Bmp,
            _ => System.Drawing.Imaging.ImageFormat.Png
          });
        }

        e.FileWritten = true;
      }

      this.ExportedSlice?.Invoke(this, e);

      return e;
    }

    public void ExportSlices()
    {
      this.SlicingProject?.Invoke(this, EventArgs.Empty);

      // ToArray snapshots the enabled slices so handlers of the slice events can change Slices
      // without breaking the loop.
      foreach (Slice slice in this.Slices.Where(s => s.Enabled).ToArray())
      {
        OutputOptions options = this.GetOptions(slice);
        options.FileName = this.GetFormattedFileName(slice, options);
        this.ExportSlice(slice, options);
      }

      this.SlicedProject?.Invoke(this, EventArgs.Empty);
    }

    public string GetFormattedFileName(Slice slice, OutputOptions options)
    {
      // Padding width is the digit count of the slice total; e.g. 12 slices, index 3, base
      // out\tile.png and Png give out\tile03.png, unpadded out\tile3.png. The extension always
      // comes from the format, not the base name.
      int digits = options.LeadingZeroStyle == LeadingZeroStyle.Padded ? this.Slices.Count.ToString().Length : 0;

      return Path.Combine(Path.GetDirectoryName(options.FileName), Path.GetFileNameWithoutExtension(options.FileName) + slice.Index.ToString().PadLeft(digits, '0') + ImageFormat.GetExtension(options.ImageFormat));
    }

    public OutputOptions GetOptions(Slice slice)
    {
      OutputOptions own = slice.OutputOptions;

      // Each value comes from the slice unless it is empty or None, then from the project; a slice
      // cannot force None over a project's Padded.
      return new OutputOptions
      {
        FileName = string.IsNullOrEmpty(own.FileName) ? this.OutputOptions.FileName : own.FileName,
        ImageFormat = this.GetSliceFormat(slice),
        LeadingZeroStyle = own.LeadingZeroStyle == LeadingZeroStyle.None ? this.OutputOptions.LeadingZeroStyle : own.LeadingZeroStyle
      };
    }

    public SliceImageFormat GetSliceFormat(Slice slice)
    {
      return slice.OutputOptions.ImageFormat != SliceImageFormat.Unknown ? slice.OutputOptions.ImageFormat : this.OutputOptions.ImageFormat != SliceImageFormat.Unknown ? this.OutputOptions.ImageFormat : SliceImageFormat.Png;
    }

    public void Load(string fileName)
    {
      SlicrProject project;

      using (Stream stream = SlicrProject.Open(fileName))
      {
        // The serializer builds a new instance, so its values are copied into this one below,
        // keeping this object's subscribers; re-adding through this.Slices renumbers each slice
        // and ties it to this project's change reporting.
        project = (SlicrProject)_serializer.Deserialize(stream);
      }

      this.Comments = project.Comments;
      this.CustomFields = project.CustomFields;
      this.OutputOptions = project.OutputOptions;
      this.Templates = project.Templates;
      this.Slices.Clear();

      foreach (Slice slice in project.Slices.ToArray())
      {
        this.Slices.Add(slice);
      }

      this.FileName = Path.GetFullPath(fileName);
      if (project.ImageFileName != null)
      {
        // ImageFileName is stored relative to the project file; Path.Combine also takes an
        // absolute name as it is.
        this.LoadImage(Path.Combine(Path.GetDirectoryName(this.FileName), project.ImageFileName));
      }

      // Clear, Add and LoadImage all mark the project dirty, so the flag is reset last.
      this.IsDirty = false;
    }

    public void LoadImage(string fileName)
    {
      using (Image image = System.Drawing.Image.FromFile(fileName))
      {
        // Copying into a new Bitmap lets the loaded image be disposed, releasing the file.
        this.Image = new Bitmap(image);
      }

      this.ImageFileName = Path.GetFullPath(fileName);
      this.OnChanged();
    }

    public void OnChanged()
    {
      this.IsDirty = true;
      this.Changed?.Invoke(this, EventArgs.Empty);
    }

    public void Save(string fileName)
    {
      string imageFileName = this.ImageFileName;

      this.FileName = Path.GetFullPath(fileName);
      // Made relative to the project file only while serializing; e.g. project C:\work\a.slicr and
      // image C:\work\img\s.png store img\s.png. The absolute name is restored in finally.
      this.ImageFileName = imageFileName == null ? null : Uri.UnescapeDataString(new Uri(this.FileName).MakeRelativeUri(new Uri(imageFileName)).ToString()).Replace('/', Path.DirectorySeparatorChar);

      try
      {
        // The .slicrz extension, in any case, selects gzip.
        using (Stream file = File.Create(this.FileName))
        using (Stream stream = string.Equals(Path.GetExtension(fileName), SlicrStrings.CompressedExtension, StringComparison.OrdinalIgnoreCase) ? new GZipStream(file, CompressionMode.Compress) : file)
        {
          _serializer.Serialize(stream, this);
        }
      }
      finally
      {
        this.ImageFileName = imageFileName;
      }

      // Only reached when serializing succeeds, so a failed save leaves the project dirty.
      this.IsDirty = false;
    }
  }
}
