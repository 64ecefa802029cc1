// Stand-in for the maker's file format helpers.
using System;

namespace Cyotek
{
  public static partial class FileFormat
  {
    public static T GetFormatFromExtension<T>(string extension, T defaultValue) where T : struct
    {
      string name = extension?.TrimStart('.');

      return Enum.TryParse(name, true, out T value) && string.Equals(value.ToString(), name, StringComparison.OrdinalIgnoreCase) ? value : defaultValue;
    }
  }
}
