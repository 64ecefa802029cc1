/*
 * Console entry point: the static Main installs the native search directory and hands control to
 * the console runner. Its overridden Main sets registry settings, starts services, parses
 * arguments into a shared options session, then prints help, or runs the session, or reports parse
 * errors. The session's exit status becomes the process exit code.
 */
namespace Cyotek.Slicr.CommandLine
{
  using System.Collections.Generic;
  using Cyotek.ApplicationServices;
  using Cyotek.ApplicationServices.Windows.Forms;
  using Cyotek.Slicr.ApplicationServices;

  internal class SlicrProgram : CLI.ConsoleRunner
  {
    #region Static Fields

    private static CommandLineOptions _session;

    #endregion

    #region Constructors

    public SlicrProgram(IEnumerable<string> args)
      : base(args)
    {
    }

    #endregion

    #region Methods

    private static int Main(string[] args)
    {
      ServicesApplication.InstallNativeSearchDirectory();

      return new SlicrProgram(args).Run();
    }

    protected override string GetHelpResourceName()
    {
      return "help.txt";
    }

    protected override int Main()
    {
      int exitCode;

      SettingsKey.DefaultSettings = new RegistrySettingsKey();

      _session = new CommandLineOptions(this);

      ServicesApplication.Initialize(StartupMode.Consoles, new SlicrAppSettings());

      _session.ParseArguments();

      if (_session.Errors.Count == 0)
      {
        // With neither an image nor a project file there is nothing to process, so help is shown
        // and the session is never run.
        if (string.IsNullOrEmpty(_session.ImageFile) && string.IsNullOrEmpty(_session.ProjectFile))
        {
          this.WriteHelp();
        }
        else
        {
          _session.Run();

          // Running can add errors of its own, so they are written only after the run.
          this.WriteErrors();
        }
      }
      else
      {
        this.WriteErrors();
      }

      // Reached on every path, so settings are saved even after parse errors.
      Cyotek.Session.Save();

      exitCode = (int)_session.ExitStatus;

      return exitCode;
    }

    private void WriteErrors()
    {
      foreach (string message in _session.Errors)
      {
        this.WriteError(message);
      }
    }

    #endregion
  }
}
