// Stand-in for the maker's command-line library: arguments, help, coloured output and prompts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cyotek.CLI
{
  public enum ConfirmMode
  {
    YesNo,
    YesNoAll
  }

  public enum ConfirmResult
  {
    Yes,
    No,
    All
  }

  public class CommandLineTokenizer
  {
    private readonly Dictionary<string, string> _options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public CommandLineTokenizer(IEnumerable<string> args)
    {
      foreach (string arg in args)
      {
        this.Add(arg);
      }
    }

    public List<string> Files { get; } = new List<string>();

    public T GetEnum<T>(string name, T defaultValue) where T : struct => FileFormat.GetFormatFromExtension(this.GetString(name), defaultValue);

    public string GetString(string name) => _options.TryGetValue(name, out string value) ? value : null;

    public string[] GetStringList(string name) => this.GetString(name).Split(',');

    public bool HasValue(string name) => !string.IsNullOrEmpty(this.GetString(name));

    public bool IsFlagSet(string name) => _options.ContainsKey(name);

    public void LoadArguments(string text)
    {
      foreach (Match match in Regex.Matches(text, "(?:\"[^\"]*\"|\\S)+"))
      {
        this.Add(match.Value.Replace("\"", string.Empty));
      }
    }

    private void Add(string arg)
    {
      Match match = Regex.Match(arg, @"^--?([A-Za-z]\w*)(?:[=:](.*))?$");

      if (match.Success)
      {
        _options[match.Groups[1].Value] = match.Groups[2].Value;
      }
      else
      {
        this.Files.Add(arg);
      }
    }
  }

  public abstract class ConsoleRunner
  {
    protected ConsoleRunner(IEnumerable<string> args)
    {
      this.CommandLine = new CommandLineTokenizer(args);
    }

    public CommandLineTokenizer CommandLine { get; }

    public ConfirmResult Confirm(string message, ConfirmMode mode)
    {
      string answer;

      do
      {
        Console.Write(message + (mode == ConfirmMode.YesNoAll ? " [y/n/a] " : " [y/n] "));
        answer = Console.ReadLine()?.Trim().ToLowerInvariant();
      } while (answer != null && answer != "y" && answer != "n" && (answer != "a" || mode != ConfirmMode.YesNoAll));

      return answer == "y" ? ConfirmResult.Yes : answer == "a" ? ConfirmResult.All : ConfirmResult.No;
    }

    public string GetFileName(int index) => this.CommandLine.Files.ElementAtOrDefault(index);

    public int Run() => this.Main();

    public void Write(string text) => Console.Write(text);

    public void WriteError(string text) => ConsoleRunner.WriteLine(Console.Error, text, ConsoleColor.Red);

    public void WriteHelp()
    {
      using (StreamReader reader = new StreamReader(this.GetType().Assembly.GetManifestResourceStream(this.GetHelpResourceName())))
      {
        Console.Write(reader.ReadToEnd());
      }
    }

    public void WriteSuccess(string text) => ConsoleRunner.WriteLine(Console.Out, text, ConsoleColor.Green);

    public void WriteWarning(string text) => ConsoleRunner.WriteLine(Console.Out, text, ConsoleColor.Yellow);

    protected virtual string GetHelpResourceName() => "help.txt";

    protected abstract int Main();

    private static void WriteLine(TextWriter writer, string text, ConsoleColor color)
    {
      Console.ForegroundColor = color;
      writer.WriteLine(text);
      Console.ResetColor();
    }
  }
}
