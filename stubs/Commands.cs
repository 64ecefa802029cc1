// Stand-in for the maker's command framework: commands, the command manager and the file commands.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms;

namespace Cyotek.ApplicationServices.Commands
{
  public enum CommandSource
  {
    MenuStrip,
    ToolStrip,
    ContextMenu,
    Code
  }

  public abstract class Command
  {
    private bool _enabled = true;

    private bool _checked;

    public event EventHandler Changed;

    public string Text { get; set; }

    public Image Image { get; set; }

    public Keys ShortcutKeys { get; set; }

    public bool Enabled
    {
      get => _enabled;
      set { if (_enabled != value) { _enabled = value; this.OnChanged(); } }
    }

    public bool Checked
    {
      get => _checked;
      set { if (_checked != value) { _checked = value; this.OnChanged(); } }
    }

    protected static IApplication Application => ServiceManager.Current.Application;

    protected void OnChanged() => this.Changed?.Invoke(this, EventArgs.Empty);

    /// <summary>Sets <see cref="Enabled"/> and <see cref="Checked"/> from the application's state; called when the application is idle.</summary>
    public virtual void UpdateState()
    {
    }

    public abstract void Execute(CommandSource source);
  }

  public interface ICommandManager : IEnumerable<Command>
  {
    Command this[Type type] { get; }

    void Add(Command command);

    void RegisterAssembly(Assembly assembly);

    void RegisterAssemblies();
  }

  public class CommandManager : ICommandManager
  {
    private readonly Dictionary<Type, Command> _commands = new Dictionary<Type, Command>();

    public Command this[Type type] => _commands[type];

    public void Add(Command command) => _commands[command.GetType()] = command;

    public void RegisterAssembly(Assembly assembly)
    {
      foreach (Type type in assembly.GetTypes())
      {
        if (typeof(Command).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters && type.GetConstructor(Type.EmptyTypes) != null && !_commands.ContainsKey(type))
        {
          this.Add((Command)Activator.CreateInstance(type));
        }
      }
    }

    public void RegisterAssemblies() => ServicesApplication.Addins.ForEach(this.RegisterAssembly);

    public IEnumerator<Command> GetEnumerator() => _commands.Values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
  }

  public class NewFileCommand : Command
  {
    public NewFileCommand() => this.Text = "&New";

    public override void Execute(CommandSource source) => Application.NewFile();
  }

  public class OpenFileCommand : Command
  {
    private readonly string _title;

    private readonly string _filter;

    public OpenFileCommand(string title, string filter, string defaultExtension)
    {
      (_title, _filter, this.Text, this.ShortcutKeys) = (title, filter, "&Open...", Keys.Control | Keys.O);
    }

    public override void Execute(CommandSource source)
    {
      using (OpenFileDialog dialog = new OpenFileDialog { Title = _title, Filter = _filter })
      {
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          Application.OpenFile(dialog.FileName);
        }
      }
    }
  }

  public class SaveFileAsCommand : Command
  {
    private readonly string _title;

    private readonly string _filter;

    private readonly string _defaultExtension;

    public SaveFileAsCommand(string title, string filter, string defaultExtension)
    {
      (_title, _filter, _defaultExtension, this.Text) = (title, filter, defaultExtension, "Save &As...");
    }

    public override void Execute(CommandSource source)
    {
      using (SaveFileDialog dialog = new SaveFileDialog { Title = _title, Filter = _filter, DefaultExt = _defaultExtension.TrimStart('.'), FileName = Application.DocumentText })
      {
        if (dialog.ShowDialog() == DialogResult.OK)
        {
          Application.SaveFile(dialog.FileName);
        }
      }
    }
  }

  public class SaveFileCommand : SaveFileAsCommand
  {
    public SaveFileCommand(string title, string filter, string defaultExtension)
      : base(title, filter, defaultExtension)
    {
      (this.Text, this.ShortcutKeys) = ("&Save", Keys.Control | Keys.S);
    }

    public override void Execute(CommandSource source)
    {
      if (Application.DocumentFileName == null)
      {
        base.Execute(source);
      }
      else
      {
        Application.SaveFile(Application.DocumentFileName);
      }
    }
  }
}
