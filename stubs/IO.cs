// Stand-in for the maker's IO helpers, and for Directory.GetAccessControl, which Mono does not support on Linux.
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Cyotek
{
  public static class Directory
  {
    /// <summary>
    /// Unlike .NET's real ACL, this holds one Everyone write rule, only if a test file can be made.
    /// </summary>
    public static DirectorySecurity GetAccessControl(string path)
    {
      DirectorySecurity security = new DirectorySecurity();

      if (!System.IO.Directory.Exists(path))
      {
        throw new DirectoryNotFoundException(path);
      }

      try
      {
        File.Create(System.IO.Path.Combine(path, Guid.NewGuid().ToString()), 1, FileOptions.DeleteOnClose).Dispose();
        security.AddAccessRule(new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), FileSystemRights.Write, AccessControlType.Allow));
      }
      catch (Exception)
      {
      }

      return security;
    }
  }
}

namespace Cyotek.IO
{
  public static class Path
  {
    public static string GetFirstDirectoryName(params string[] paths) => paths.Where(p => !string.IsNullOrEmpty(p)).Select(p => System.IO.Directory.Exists(p) ? p : System.IO.Path.GetDirectoryName(p)).FirstOrDefault(d => !string.IsNullOrEmpty(d));
  }
}
