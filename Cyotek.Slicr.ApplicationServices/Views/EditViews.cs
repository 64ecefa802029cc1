using System.Windows.Forms;
using Cyotek.ApplicationServices;

namespace Cyotek.Slicr.ApplicationServices.Views
{
  public class ProjectEditorView : UserControl, IViewer
  {
    public ProjectEditorView() => (this.Name, this.Text) = (nameof(ProjectEditorView), "Editor");

    public ViewerType Type => ViewerType.Document;
  }

  public class ProjectExplorerView : UserControl, IViewer
  {
    public ProjectExplorerView() => (this.Name, this.Text) = (nameof(ProjectExplorerView), "Explorer");

    public ViewerType Type => ViewerType.Explorer;
  }
}
