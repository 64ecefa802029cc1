// Stand-in for the maker's imaging library.
using System;
using System.Drawing;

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
