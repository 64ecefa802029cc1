using System.Windows.Forms;
using Cyotek.ApplicationServices;

namespace Cyotek.Slicr.ApplicationServices.Views
{
  public class TemplateEditorView : UserControl, IViewer
  {
    public TemplateEditorView() => (this.Name, this.Text) = (nameof(TemplateEditorView), "Templates");

    public ViewerType Type => ViewerType.Document;
  }

  public class ProjectPropertiesView : UserControl, IViewer
  {
    public ProjectPropertiesView() => (this.Name, this.Text) = (nameof(ProjectPropertiesView), "Properties");

    public ViewerType Type => ViewerType.Explorer;
  }

  public class CustomFieldsView : UserControl, IViewer
  {
    public CustomFieldsView() => (this.Name, this.Text) = (nameof(CustomFieldsView), "Custom Fields");

    public ViewerType Type => ViewerType.Explorer;
  }

  public class ProjectCommentsView : UserControl, IViewer
  {
    public ProjectCommentsView() => (this.Name, this.Text) = (nameof(ProjectCommentsView), "Comments");

    public ViewerType Type => ViewerType.Explorer;
  }
}
