// Stand-in for the maker's external tools support: tool definitions and token replacement.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using Cyotek.Windows.Forms;

namespace Cyotek.ApplicationServices
{
  public class ExternalTool
  {
    public string Title { get; set; }

    public string Command { get; set; }

    public string Arguments { get; set; }

    public string InitialDirectory { get; set; }

    public ExternalTool Clone() => (ExternalTool)this.MemberwiseClone();
  }

  public class ExternalToolsCollection : List<ExternalTool>
  {
    [XmlIgnore]
    public string[] ArgumentVariables { get; set; }

    [XmlIgnore]
    public string[] InitialDirectoryVariables { get; set; }

    [XmlIgnore]
    public Func<string, string> ProcessCommandLineFunction { get; set; }

    public void Run(ExternalTool tool)
    {
      try
      {
        Process.Start(new ProcessStartInfo(tool.Command, this.ProcessCommandLineFunction(tool.Arguments)) { WorkingDirectory = this.ProcessCommandLineFunction(tool.InitialDirectory), UseShellExecute = false });
      }
      catch (Exception ex)
      {
        MessageWindow.Show(ex.Message, tool.Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    public static void AddDefaultVariables(IDictionary<string, string> values)
    {
      TokenHelpers.AddFileFields(values, ServiceManager.Current?.Application?.DocumentFileName, "DOC");
      values["DIR"] = values["DOCDIR"];
      values["TEMP"] = Path.GetTempPath();
      values["PROGRAMDIR"] = AppDomain.CurrentDomain.BaseDirectory;
    }

    /// <summary>Replaces each <c>{NAME}</c> token of a known name; unknown tokens stay as they are.</summary>
    public static string ReplaceFields(IDictionary<string, string> values, string value) => value == null ? null : Regex.Replace(value, @"\{(\w+)\}", m => values.TryGetValue(m.Groups[1].Value, out string text) ? text : m.Value);
  }

  public static class TokenHelpers
  {
    /// <summary>Adds <c>PREFIX</c> (the path), <c>PREFIXDIR</c>, <c>PREFIXNAME</c> (no extension) and <c>PREFIXEXT</c>.</summary>
    public static void AddFileFields(IDictionary<string, string> values, string fileName, string prefix)
    {
      bool none = string.IsNullOrEmpty(fileName);

      values[prefix] = fileName ?? string.Empty;
      values[prefix + "DIR"] = none ? string.Empty : Path.GetDirectoryName(fileName);
      values[prefix + "NAME"] = none ? string.Empty : Path.GetFileNameWithoutExtension(fileName);
      values[prefix + "EXT"] = none ? string.Empty : Path.GetExtension(fileName);
    }
  }
}
