/*
 * Starts the real client in this process and drives it from its own UI thread. Run hooks the first
 * idle, then invokes the entry point, which blocks until the main window closes, and rethrows any
 * failure from the body afterwards. Execute and WhenShown let a body run commands and answer the
 * modal dialogs those commands open, since a modal dialog would otherwise block the body.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.Slicr.Client;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SlicrTests
{
  /// <summary>Runs the client's own Program.Main; the body runs on the first idle with the main window, which is then closed.</summary>
  public static class ClientHarness
  {
    public static void Run(Action<MainForm> body, bool freshSettings = true)
    {
      Exception error = null;

      void Idle(object sender, EventArgs e)
      {
        // Unhooked first so the body runs once, not again on every later idle.
        Application.Idle -= Idle;
        MainForm form = (MainForm)ServiceManager.Current.Application;

        try
        {
          body(form);
        }
        catch (Exception ex)
        {
          error = ex;
        }

        if (!form.IsDisposed)
        {
          // Marks the project clean so the close that follows sees no unsaved work.
          if (form.ActiveProject != null) form.ActiveProject.IsDirty = false;
          form.Close();
        }
      }

      if (freshSettings)
      {
        Registry.CurrentUser.DeleteSubKeyTree(@"Software\Cyotek\" + (Assembly.GetEntryAssembly()?.GetName().Name ?? "Slicr"), false);
      }

      Application.Idle += Idle;
      // Main is invoked with a null argument list, so it must take no parameters; the call returns
      // only after the message loop ends.
      typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);

      if (error != null)
      {
        // Rethrown with the body's original stack trace rather than from here.
        ExceptionDispatchInfo.Capture(error).Throw();
      }
    }

    /// <summary>Runs the command as its menu entry does.</summary>
    public static T Execute<T>() where T : Command
    {
      T command = (T)ServiceManager.Current.CommandManager[typeof(T)];
      // UpdateState first so Enabled and Checked reflect the current window, as they would when a
      // menu shows the command; the command is returned so callers can assert on those.
      command.UpdateState();
      command.Execute(CommandSource.MenuStrip);
      return command;
    }

    /// <summary>Acts on the next modal dialog once it is shown.</summary>
    public static void WhenShown(Action<Form> action)
    {
      // A Windows Forms timer keeps ticking inside a modal dialog's own message loop, so it can
      // find the dialog a command is blocked on. It is disposed before acting, so the action runs
      // once; if no modal form appears it keeps polling.
      Timer timer = new Timer { Interval = 50 };

      timer.Tick += (sender, e) =>
      {
        Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);

        if (dialog != null)
        {
          timer.Dispose();
          action(dialog);
        }
      };
      timer.Start();
    }

    public static void Answer(DialogResult result) => WhenShown(dialog => dialog.DialogResult = result);
  }
}
