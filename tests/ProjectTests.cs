/*
 * Runs the project wizards, the image slicer with its templates, and the docked panels against a
 * real main window, answering each dialog they open. Each test gets its own temp folder. New makes
 * a patterned image there and creates a project from it through the wizard. Dialogs queues
 * handlers that run on successive modal dialogs in order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Slicr.ApplicationServices;
using Cyotek.Slicr.ApplicationServices.Commands;
using Cyotek.Slicr.ApplicationServices.Views;
using Xunit;
using H = SlicrTests.ClientHarness;

namespace SlicrTests
{
  [Collection("client")]
  public class ProjectTests
  {
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder.
    /// </summary>
    private readonly string _dir = Path.GetTempPath() + Path.GetRandomFileName() + "/";

    SlicrProject New(Form form)
    {
      Directory.CreateDirectory(_dir);
      using (Bitmap bitmap = new Bitmap(32, 16))
      {
        // x runs 0 to 255 over columns x/8 (0 to 31) and rows x%8 (0 to 7). Only the top half is
        // coloured, each pixel with its own red value, and rows 8 to 15 stay transparent.
        for (int x = 0; x < 256; x++) bitmap.SetPixel(x / 8, x % 8, Color.FromArgb(255, x, x % 8, 9));
        bitmap.Save(_dir + "i.png");
      }
      // 8 by 8 tiles with empty tiles skipped give the four top-row tiles as slices.
      Dialogs(Pick(_dir + "i.png"), Tiles(8, false));
      H.Execute<NewProjectWizardCommand>();
      return ((ISlicrApplication)form).ActiveProject;
    }

    /// <summary>
    /// Each step registers the next only after it has run, so the steps meet successive dialogs
    /// rather than all meeting the first.
    /// </summary>
    static void Dialogs(params Action<Form>[] steps) => H.WhenShown(f => { steps[0](f); if (steps.Length > 1) Dialogs(steps.Skip(1).ToArray()); });

    static Action<Form> Pick(string file) => f =>
    {
      View<ComboBox>(f, 1).Text = file;
      // Posted rather than clicked directly, so the accept, which may open the next dialog, runs
      // after this tick handler returns.
      f.BeginInvoke((Action)f.AcceptButton.PerformClick);
    };

    static Action<Form> Tiles(int size, bool append) => f =>
    {
      AutoSliceDialog w = (AutoSliceDialog)f;
      (w.TileWidth.Value, w.TileHeight.Value, w.Append.Checked, w.SkipEmpty.Checked) = (size, size, append, true);
      w.OkButton.PerformClick();
    };

    static T View<T>(Form form, int i = 0) => ApplicationForm.AllControls(form).OfType<T>().ElementAt(i);

    int Pixel(string file, int x, int y) => new Bitmap(_dir + file).GetPixel(x, y).ToArgb();

    [Fact]
    public void WizardsSlicingAndTemplates()
    {
      H.Run(form =>
      {
        SlicrProject project = this.New(form);
        // Appending 16 by 16 tiles adds the two non-empty ones at X 0 and 16, giving six slices.
        Dialogs(Tiles(16, true));
        H.Execute<AddSlicesWizardCommand>();
        project.Slices[1].Enabled = false;
        project.CustomFields.AddRange(new[] { new CustomField { Name = "F", Value = "s" }, new CustomField { Value = "no name" } });
        (form.ActiveProject, form.ActiveProject) = (null, project);
        // The project was set to null and back just above, so the window takes it up afresh with
        // the slices and fields just added.
        H.Execute<ViewTemplateEditorCommand>();
        TemplateEditorView editor = View<TemplateEditorView>(form);
        editor.AddButton.PerformClick();
        (editor.Boxes[1].Text, editor.Boxes[3].Text) = ("o.txt", "{F}{INDEX},{X},{WIDTH}{FILE}");
        Dialogs(Pick(_dir + "t.bmp"));
        H.Execute<SliceImageCommand>();
        // t3 comes from the third slice, at X 16, so its pixel (1,3) is the image's (17,3).
        Assert.Equal(Pixel("i.png", 17, 3), Pixel("t3.bmp", 1, 3));
        // There is one row per enabled slice, numbered from 1. Slice 2 is disabled, so its row and
        // t2.bmp are missing. {F} is the named field's value s, and {WIDTH} is 8 for the first
        // four slices and 16 for the two appended.
        Assert.Equal("s1,0,8t1.bmps3,16,8t3.bmps4,24,8t4.bmps5,0,16t5.bmps6,16,16t6.bmp", File.ReadAllText(_dir + "o.txt").Replace(_dir, ""));
        File.WriteAllText(_dir + "t3.bmp", "x");
        // Cancelling the file dialog must leave the existing t3.bmp as written.
        Dialogs(f => f.CancelButton.PerformClick());
        H.Execute<SliceImageCommand>();
        Assert.Equal("x", File.ReadAllText(_dir + "t3.bmp"));
        form.SelectedSlice = project.Slices[3];
        // The second dialog, answered OK, follows picking a file that already exists. Slice 3 is
        // the fourth slice, at X 24, so t3.bmp is replaced with pixels taken from X 24 on.
        Dialogs(Pick(_dir + "t3.bmp"), f => f.DialogResult = DialogResult.OK);
        H.Execute<SaveSelectedSliceCommand>();
        Assert.Equal(Pixel("i.png", 25, 7), Pixel("t3.bmp", 1, 7));
      });
    }

    [Fact]
    public void PanelsEditTheProjectAndItSavesThem()
    {
      H.Run(form =>
      {
        SlicrProject project = this.New(form);
        // A blank field and one to delete, which the grid shows once the project is taken up
        // again.
        project.CustomFields.AddRange(new[] { new CustomField(), new CustomField { Name = "deleted" } });
        project.Templates.Add(new Template());
        (form.ActiveProject, form.ActiveProject) = (null, project);
        DataGridView fields = View<CustomFieldsView>(form).Grid;
        fields.Rows[0].Cells[1].Value = "v";
        // Removing the row is expected to remove the field named deleted. Row 1 is then the grid's
        // row past the last field, where typing a name adds a second field.
        fields.Rows.RemoveAt(1);
        fields.CurrentCell = fields.Rows[1].Cells[0];
        fields.BeginEdit(false);
        fields.EditingControl.Text = "typed";
        fields.EndEdit();
        View<ProjectCommentsView>(form).Box.Text = "c";
        TemplateEditorView editor = View<TemplateEditorView>(form);
        (editor.List.SelectedIndex, editor.Boxes[2].Text) = (0, "h");
        form.SelectedSlice = project.Slices[0];
        PropertyGrid grid = View<ProjectPropertiesView>(form).Grid;
        (project.IsDirty, ((Slice)grid.SelectedObject).Name) = (false, "n");
        // 36 is Instance with NonPublic, reaching the protected OnPropertyValueChanged. This
        // raises the grid's change event as an edit in the grid would, after the dirty flag was
        // cleared.
        grid.GetType().GetMethod("OnPropertyValueChanged", (System.Reflection.BindingFlags)36).Invoke(grid, new object[] { null });
        Assert.True(project.IsDirty);
        form.SaveFile(_dir + "p.slicr");
        project = SlicrProject.LoadProject(_dir + "p.slicr");
        // Reloaded from disk, so each panel edit must have reached the saved file.
        Assert.Equal(("v", "typed", "c", "h", "n"), (project.CustomFields[0].Value, project.CustomFields[1].Name, project.Comments, project.Templates[0].Header, project.Slices[0].Name));
      });
    }
  }
}
