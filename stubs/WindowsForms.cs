// Stand-in for the maker's Windows Forms controls library.
using System;
using System.Linq;
using System.Media;
using System.Windows.Forms;

namespace Cyotek.Windows.Forms
{
  public class Dialog : Form
  {
    public Dialog()
    {
      (this.FormBorderStyle, this.StartPosition, this.MinimizeBox, this.MaximizeBox, this.ShowInTaskbar) = (FormBorderStyle.FixedDialog, FormStartPosition.CenterParent, false, false, false);
    }
  }

  public class WrapLabel : Label
  {
  }

  public static class MessageWindow
  {
    public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
    {
      if (ApplicationServices.ServiceManager.Current?.Settings?.PlaySounds == true) (icon == MessageBoxIcon.Error ? SystemSounds.Hand : SystemSounds.Asterisk).Play();

      return MessageBox.Show(text, caption, buttons, icon);
    }
  }

  public static class ControlExtensions
  {
    public static void FocusFirst(this Control control) => control.SelectNextControl(null, true, true, true, false);
  }

  /// <summary>A split container whose <see cref="TogglePanel"/> collapses and expands with a double click on the splitter.</summary>
  public class SplitContainer : System.Windows.Forms.SplitContainer
  {
    public event EventHandler Collapsed;

    public event EventHandler Expanded;

    public FixedPanel TogglePanel { get; set; }

    public bool IsCollapsed
    {
      get => this.TogglePanel == FixedPanel.Panel1 ? this.Panel1Collapsed : this.Panel2Collapsed;
      set
      {
        if (value != this.IsCollapsed)
        {
          if (this.TogglePanel == FixedPanel.Panel1) this.Panel1Collapsed = value;
          else this.Panel2Collapsed = value;
          (value ? this.Collapsed : this.Expanded)?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    protected override void OnDoubleClick(EventArgs e)
    {
      base.OnDoubleClick(e);
      this.IsCollapsed = !this.IsCollapsed;
    }
  }
}

namespace Cyotek
{
  public static class FileDialogFilterBuilder
  {
    /// <summary>Joins file dialog filters, led by one entry that matches every pattern of them.</summary>
    public static string Combine(params string[] filters)
    {
      string[] parts = string.Join("|", filters).Split('|');
      string patterns = string.Join(";", parts.Where((part, index) => index % 2 == 1));

      return "All Supported Files|" + patterns + "|" + string.Join("|", filters);
    }
  }
}
