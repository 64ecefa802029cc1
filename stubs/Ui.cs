// Stand-in for the maker's application framework: menus, toolbars, views and themes bound to commands.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms;

namespace Cyotek.ApplicationServices
{
  public enum ViewerType
  {
    Document,
    Explorer
  }

  public enum OpenFileResult
  {
    Success,
    Cancelled
  }

  public interface IApplication
  {
    string ProductName { get; }

    IMenu MainMenu { get; }

    IMenuCollection ContextMenus { get; }

    IToolbarCollection Toolbars { get; }

    IToolbar StatusBar { get; }

    object Document { get; }

    string DocumentFileName { get; }

    string DocumentText { get; }

    bool ConfirmCloseFile();

    bool NewFile();

    OpenFileResult OpenFile(string fileName);

    bool SaveFile(string fileName);

    void ActivateView(IViewer view);

    bool IsViewActive(IViewer view);

    void Close();
  }

  public interface IMenu
  {
    IMenu AddMenu(string text, string hint);

    void AddMenuItem(Command command, Keys shortcutKeys = Keys.None, ToolStripMenuItem item = null, bool isDefault = false);

    void AddToggleMenu(Command command);

    void AddSeparator();
  }

  public interface IMenuCollection
  {
    IMenu Add(string name);

    ContextMenuStrip this[string name] { get; }
  }

  public interface IToolbar
  {
    ToolStrip ToolStrip { get; }

    void AddButton(Command command, bool showText = false);

    void AddToggleButton(Command command);

    void AddSeparator();

    void AddLabel(string name, string text, string hint, Image image, int width);
  }

  public interface IToolbarCollection
  {
    IToolbar Add(string name, string description = null);
  }

  public interface IViewer
  {
    string Name { get; }

    string Text { get; }

    ViewerType Type { get; }
  }

  public interface IViewerManager : IEnumerable<IViewer>
  {
    void RegisterAssembly(Assembly assembly);

    void RegisterAssemblies();
  }

  public interface ITheme
  {
    string Name { get; }

    bool IsDark { get; }
  }

  public interface IThemeManager
  {
    ITheme ActiveTheme { get; set; }

    IList<ITheme> Themes { get; }
  }

  public partial class ServiceManager
  {
    public ICommandManager CommandManager => this.GetService<ICommandManager>();

    public IApplication Application => this.GetService<IApplication>();

    public IThemeManager ThemeManager => this.GetService<IThemeManager>();

    public IViewerManager ViewerManager => this.GetService<IViewerManager>();
  }

  public class ViewerManager : List<IViewer>, IViewerManager
  {
    public void RegisterAssembly(Assembly assembly)
    {
      foreach (Type type in assembly.GetTypes().Where(t => typeof(IViewer).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null && this.All(v => v.GetType() != t)))
      {
        this.Add((IViewer)Activator.CreateInstance(type));
      }
    }

    public void RegisterAssemblies() => ServicesApplication.Addins.ForEach(this.RegisterAssembly);
  }

  /// <summary>Ties tool strip items to commands: text, image, shortcut, enabled and (for toggles) checked state.</summary>
  public static class CommandBinding
  {
    public static T Bind<T>(T item, Command command, CommandSource source, bool toggle = false, bool showText = true) where T : ToolStripItem
    {
      void Update(object sender, EventArgs e)
      {
        item.Enabled = command.Enabled;
        if (toggle && item is ToolStripMenuItem menuItem) menuItem.Checked = command.Checked;
        if (toggle && item is ToolStripButton button) button.Checked = command.Checked;
      }

      item.Text = command.Text;
      item.Image = command.Image;
      item.ToolTipText = command.Text?.Replace("&", string.Empty);
      item.DisplayStyle = command.Image == null ? ToolStripItemDisplayStyle.Text : showText ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
      if (item is ToolStripMenuItem menu && command.ShortcutKeys != Keys.None) menu.ShortcutKeys = command.ShortcutKeys;
      item.Click += (sender, e) => command.Execute(source);
      command.Changed += Update;
      Update(null, EventArgs.Empty);
      return item;
    }
  }

  public class CommandMenu : IMenu
  {
    private readonly ToolStripItemCollection _items;

    private readonly CommandSource _source;

    public CommandMenu(ToolStripItemCollection items, CommandSource source)
    {
      (_items, _source) = (items, source);
    }

    public IMenu AddMenu(string text, string hint)
    {
      ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = text, ToolTipText = hint };
      int help = _items.IndexOfKey("&Help");
      // the help menu, made first, stays last
      if (help < 0) _items.Add(item); else _items.Insert(help, item);
      return new CommandMenu(item.DropDownItems, _source);
    }

    public void AddMenuItem(Command command, Keys shortcutKeys = Keys.None, ToolStripMenuItem item = null, bool isDefault = false) => this.Add(command, shortcutKeys, item, isDefault, false);

    public void AddToggleMenu(Command command) => this.Add(command, Keys.None, null, false, true);

    public void AddSeparator() => _items.Add(new ToolStripSeparator());

    private void Add(Command command, Keys shortcutKeys, ToolStripMenuItem item, bool isDefault, bool toggle)
    {
      item = item ?? new ToolStripMenuItem();
      if (command != null) CommandBinding.Bind(item, command, _source, toggle);
      if (shortcutKeys != Keys.None) item.ShortcutKeys = shortcutKeys;
      if (isDefault) item.Font = new Font(item.Font, FontStyle.Bold);
      _items.Add(item);
    }
  }

  public class MenuCollection : Dictionary<string, ContextMenuStrip>, IMenuCollection
  {
    public IMenu Add(string name)
    {
      this[name] = new ContextMenuStrip { Name = name };
      return new CommandMenu(this[name].Items, CommandSource.ContextMenu);
    }
  }

  public class CommandToolbar : IToolbar
  {
    public CommandToolbar(ToolStrip toolStrip) => this.ToolStrip = toolStrip;

    public ToolStrip ToolStrip { get; }

    public void AddButton(Command command, bool showText = false) => this.ToolStrip.Items.Add(CommandBinding.Bind(new ToolStripButton(), command, CommandSource.ToolStrip, false, showText));

    public void AddToggleButton(Command command) => this.ToolStrip.Items.Add(CommandBinding.Bind(new ToolStripButton(), command, CommandSource.ToolStrip, true, false));

    public void AddSeparator() => this.ToolStrip.Items.Add(new ToolStripSeparator());

    public void AddLabel(string name, string text, string hint, Image image, int width)
    {
      this.ToolStrip.Items.Add(new ToolStripStatusLabel(text, image) { Name = name, ToolTipText = hint, AutoSize = false, Width = width, ImageAlign = ContentAlignment.MiddleLeft, TextAlign = ContentAlignment.MiddleLeft });
    }
  }

  public class ToolbarCollection : IToolbarCollection
  {
    private readonly Func<ToolStripPanel> _panel;

    public ToolbarCollection(Func<ToolStripPanel> panel) => _panel = panel;

    public IToolbar Add(string name, string description = null)
    {
      ToolStripPanel panel = _panel();
      // not auto-sized: Mono sizes the panel by the strips' own widths, as if several shared a row
      ToolStrip strip = new ToolStrip { Name = name, Text = description ?? name, Stretch = true, AutoSize = false };
      panel.Join(strip, panel.Rows.Length);
      return new CommandToolbar(strip);
    }
  }
}
