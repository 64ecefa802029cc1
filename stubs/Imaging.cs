// Stand-in for the maker's imaging library.
using System;
using System.Drawing;
using System.Linq;

namespace Cyotek.Drawing.Imaging
{
  public static class ImageFile
  {
    public static bool IsValidImage(string fileName)
    {
      try
      {
        using (Image.FromFile(fileName))
        {
          return true;
        }
      }
      catch (Exception)
      {
        return false;
      }
    }
  }
}

namespace Cyotek.Drawing.Imaging
{
  public enum ImageFileFormat
  {
    Png,
    Jpg,
    Jpeg,
    Gif,
    Bmp,
    Tif,
    Tiff
  }
}

namespace Cyotek
{
  public static partial class FileFormat
  {
    /// <summary>An open-file filter with one entry for each member of the enumeration, named by extension.</summary>
    public static string GetOpenFilter<T>() where T : struct => string.Join("|", Enum.GetNames(typeof(T)).Select(name => $"{name.ToUpperInvariant()} Files (*.{name.ToLowerInvariant()})|*.{name.ToLowerInvariant()}"));
  }
}
