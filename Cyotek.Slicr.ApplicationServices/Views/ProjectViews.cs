/*
 * Four project views: a template list with field boxes, a property grid for the selection or the
 * project, a custom field grid and a comments box. Each writes the user's edits straight into the
 * active project and calls Project.OnChanged. Loading a view sets its controls, which raises their
 * change events, so each view uses a flag or a comparison to tell loading apart from user edits.
 * Bind reloads a view from the active project and enables it only when there is one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;

namespace Cyotek.Slicr.ApplicationServices.Views
{
  public class TemplateEditorView : SlicrView
  {
    /// <summary>
    /// The Template properties shown, in row order. They are read and written by reflection and
    /// cast to string, so each must be a public string property of Template.
    /// </summary>
    private static readonly string[] _fields = { nameof(Template.Name), nameof(Template.FileName), nameof(Template.Header), nameof(Template.Item), nameof(Template.Footer) };

    public readonly ListBox List = new ListBox { Dock = DockStyle.Fill, DisplayMember = nameof(Template.Name) };

    public readonly Button AddButton = new Button { Text = "Add", Dock = DockStyle.Bottom }, RemoveButton = new Button { Text = "Remove", Dock = DockStyle.Bottom };

    public readonly TextBox[] Boxes;

    private bool _loading;

    public TemplateEditorView()
      : base("Templates", ViewerType.Document)
    {
      TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
      Panel side = new Panel { Dock = DockStyle.Left, Width = 160 };

      // Name and FileName get single-line boxes. Header, Item and Footer, from index 2 on, are
      // multiline and take 33 percent of the height each.
      this.Boxes = _fields.Select((field, i) => new TextBox { Dock = DockStyle.Fill, Multiline = i > 1, ScrollBars = ScrollBars.Both }).ToArray();

      for (int i = 0; i < _fields.Length; i++)
      {
        // Copied so each handler keeps its own index instead of the shared loop variable.
        int index = i;
        table.RowStyles.Add(i > 1 ? new RowStyle(SizeType.Percent, 33) : new RowStyle());
        table.Controls.Add(new Label { Text = _fields[i], AutoSize = true });
        table.Controls.Add(this.Boxes[i]);
        this.Boxes[i].TextChanged += (sender, e) => this.Edit(index);
      }

      side.Controls.AddRange(new Control[] { this.List, this.AddButton, this.RemoveButton });
      this.Controls.AddRange(new Control[] { table, side });
      this.List.SelectedIndexChanged += (sender, e) => this.ShowTemplate(this.List.SelectedItem as Template);
      this.AddButton.Click += (sender, e) => this.Add();
      this.RemoveButton.Click += (sender, e) => this.Remove();
      // Loads a project that is already active, since the base binds only on later project
      // changes.
      this.Bind();
    }

    protected override void Bind()
    {
      this.List.Items.Clear();
      // The items are the project's own Template objects, so an edit shows in the list after
      // Invalidate.
      this.List.Items.AddRange(Project?.Templates.ToArray() ?? new object[0]);
      this.Enabled = Project != null;
      this.ShowTemplate(null);
    }

    private void ShowTemplate(Template template)
    {
      _loading = true;

      for (int i = 0; i < _fields.Length; i++)
      {
        // With no template, a blank Template supplies the values and the boxes are disabled.
        this.Boxes[i].Text = (string)typeof(Template).GetProperty(_fields[i]).GetValue(template ?? new Template());
        this.Boxes[i].Enabled = template != null;
      }

      _loading = false;
    }

    private void Edit(int index)
    {
      if (!_loading)
      {
        // Writes to the selected item. The boxes are enabled only while a template is shown.
        typeof(Template).GetProperty(_fields[index]).SetValue(this.List.SelectedItem, this.Boxes[index].Text);
        this.List.Invalidate();
        Project.OnChanged();
      }
    }

    private void Add()
    {
      // Names follow the count: with two templates, the new one is Template3 in template3.txt.
      Template template = new Template { Name = "Template" + (Project.Templates.Count + 1), FileName = "template" + (Project.Templates.Count + 1) + ".txt" };

      Project.Templates.Add(template);
      // Selecting the new item makes SelectedIndexChanged show it in the boxes.
      this.List.SelectedIndex = this.List.Items.Add(template);
      Project.OnChanged();
    }

    private void Remove()
    {
      if (this.List.SelectedItem is Template template)
      {
        Project.Templates.Remove(template);
        this.List.Items.Remove(template);
        this.ShowTemplate(null);
        Project.OnChanged();
      }
    }
  }

  public class ProjectPropertiesView : SlicrView
  {
    public readonly PropertyGrid Grid = new PropertyGrid { Dock = DockStyle.Fill };

    private bool _editing;

    /// <summary>
    /// Lets the grid expand OutputOptions values into their own properties. The attribute is added
    /// once for the whole process.
    /// </summary>
    static ProjectPropertiesView() => TypeDescriptor.AddAttributes(typeof(OutputOptions), new TypeConverterAttribute(typeof(ExpandableObjectConverter)));

    public ProjectPropertiesView()
      : base("Properties", ViewerType.Explorer)
    {
      this.Controls.Add(this.Grid);
      this.Grid.PropertyValueChanged += (sender, e) =>
      {
        // Keeps the ProjectChanged caused by OnChanged from refreshing the grid while it applies
        // the edit.
        _editing = true;
        Project.OnChanged();
        _editing = false;
      };
    }

    protected override void ProjectChanged(object sender, EventArgs e)
    {
      if (!_editing)
      {
        this.Grid.Refresh();
      }
    }

    protected override void SelectionChanged(object sender, EventArgs e) => this.Bind();

    /// <summary>
    /// Shows the selected segment, otherwise the selected slice, otherwise the project; it is
    /// rebound on every selection change.
    /// </summary>
    protected override void Bind() => this.Grid.SelectedObject = (object)App.SelectedSegment ?? (object)App.SelectedSlice ?? Project;
  }

  public class CustomFieldsView : SlicrView
  {
    public readonly DataGridView Grid = new DataGridView { Dock = DockStyle.Fill, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };

    private bool _loading;

    public CustomFieldsView()
      : base("Custom Fields", ViewerType.Explorer)
    {
      // Column 0 is Name and column 1 is Value, the order in which Store reads the cells.
      this.Grid.Columns.Add(nameof(CustomField.Name), nameof(CustomField.Name));
      this.Grid.Columns.Add(nameof(CustomField.Value), nameof(CustomField.Value));
      this.Controls.Add(this.Grid);
      this.Grid.CellValueChanged += (sender, e) => this.Store();
      this.Grid.UserAddedRow += (sender, e) => this.Store();
      // Mono raises RowsRemoved, not UserDeletedRow, and also when it swaps its new row or disposes the grid
      this.Grid.RowsRemoved += (sender, e) =>
      {
        // Stores only when the row count no longer matches the project, which separates a real
        // deletion from other removals. Bind's own clear is caught by _loading in Store.
        if (Project != null && !this.Disposing && this.Grid.Rows.Cast<DataGridViewRow>().Count(row => !row.IsNewRow) != Project.CustomFields.Count)
        {
          this.Store();
        }
      };
    }

    protected override void Bind()
    {
      _loading = true;
      this.Grid.Rows.Clear();
      Project?.CustomFields.ForEach(field => this.Grid.Rows.Add(field.Name, field.Value));
      (this.Grid.Enabled, _loading) = (Project != null, false);
    }

    private void Store()
    {
      if (!_loading)
      {
        // The whole list is rebuilt from the grid on every edit. Empty cells give a null name or
        // value, and null-named fields are skipped when templates run.
        Project.CustomFields = this.Grid.Rows.Cast<DataGridViewRow>().Where(row => !row.IsNewRow).Select(row => new CustomField { Name = row.Cells[0].Value as string, Value = row.Cells[1].Value as string }).ToList();
        Project.OnChanged();
      }
    }
  }

  public class ProjectCommentsView : SlicrView
  {
    public readonly TextBox Box = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical, Enabled = false };

    public ProjectCommentsView()
      : base("Comments", ViewerType.Explorer)
    {
      this.Controls.Add(this.Box);
      this.Box.TextChanged += (sender, e) =>
      {
        // Null comments count as empty. So when Bind sets the text, or an empty box meets a
        // project with no comments, the project is not marked changed.
        if (Project != null && (Project.Comments ?? string.Empty) != this.Box.Text)
        {
          Project.Comments = this.Box.Text;
          Project.OnChanged();
        }
      };
    }

    protected override void Bind() => (this.Box.Text, this.Box.Enabled) = (Project?.Comments, Project != null);
  }
}
