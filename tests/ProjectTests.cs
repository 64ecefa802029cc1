using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Windows.Forms;
using Cyotek.Slicr.ApplicationServices;
using Cyotek.Slicr.ApplicationServices.Commands;
using Cyotek.Slicr.ApplicationServices.Views;
using Cyotek.Slicr.Client;
using Xunit;

namespace SlicrTests
{
  [Collection("client")]
  public class ProjectTests
  {
    private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

    private string Image()
    {
      string fileName = Path.Combine(_dir, "sheet.png");
      using (Bitmap bitmap = new Bitmap(32, 16))
      {
        for (int x = 0; x < 32; x++) for (int y = 0; y < 8; y++) bitmap.SetPixel(x, y, Color.FromArgb(255, x * 8, y * 30, 9));
        bitmap.Save(fileName);
      }
      return fileName;
    }

    /// <summary>Acts on each of the next modal dialogs in turn.</summary>
    private static void Dialogs(params Action<Form>[] steps)
    {
      HashSet<Form> done = new HashSet<Form>();
      Timer timer = new Timer { Interval = 50 };
      timer.Tick += (sender, e) =>
      {
        Form form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && done.Add(f));
        if (form != null) steps[done.Count - 1](form);
        if (done.Count == steps.Length) timer.Dispose();
      };
      timer.Start();
    }

    private static Action<Form> Pick(string fileName) => form =>
    {
      ApplicationForm.AllControls(form).OfType<ComboBox>().ElementAt(1).Text = fileName;
      form.BeginInvoke((Action)(() => form.AcceptButton.PerformClick()));
    };

    private static Action<Form> Tiles(int size, bool append) => form =>
    {
      AutoSliceDialog wizard = (AutoSliceDialog)form;
      (wizard.TileWidth.Value, wizard.TileHeight.Value, wizard.Append.Checked, wizard.SkipEmpty.Checked) = (size, size, append, true);
      wizard.OkButton.PerformClick();
    };

    private static T View<T>(MainForm form) => ApplicationForm.AllControls(form).OfType<T>().First();

    private static int Pixel(string fileName, int x, int y)
    {
      using (Bitmap bitmap = new Bitmap(fileName)) return bitmap.GetPixel(x, y).ToArgb();
    }

    [Fact]
    public void WizardsAutoSliceTheImage()
    {
      string image = this.Image();
      ClientHarness.Run(form =>
      {
        Dialogs(Pick(image), Tiles(8, false));
        ClientHarness.Execute<NewProjectWizardCommand>();
        Assert.Equal(image, form.ActiveProject.ImageFileName);
        Assert.Equal(4, form.ActiveProject.Slices.Count);
        Dialogs(Tiles(16, true));
        ClientHarness.Execute<AddSlicesWizardCommand>();
        Assert.Equal(new Rectangle(16, 0, 16, 16), form.ActiveProject.Slices[5].Bounds);
      });
    }

    [Fact]
    public void SlicesImageSavesSliceAndRunsTemplates()
    {
      string image = this.Image(), tile = Path.Combine(_dir, "t.png"), bmp = Path.Combine(_dir, "one.bmp");
      ClientHarness.Run(form =>
      {
        ((IApplication)form).OpenFile(image);
        SlicrProject project = form.ActiveProject;
        project.AutoSlice(8, 8, AutoSliceMode.Replace, AutoSliceBoxMode.Grid, BoxPadding.Empty, Size.Empty, true);
        project.Slices[1].Enabled = false;
        project.CustomFields.Add(new CustomField { Name = "SHEET", Value = "s" });
        ClientHarness.Execute<ViewTemplateEditorCommand>();
        TemplateEditorView editor = View<TemplateEditorView>(form);
        editor.AddButton.PerformClick();
        editor.Boxes[1].Text = "out.txt";
        editor.Boxes[3].Text = "{SHEET}{INDEX}:{X},{WIDTH},{FILE};";
        Dialogs(Pick(tile));
        ClientHarness.Execute<SliceImageCommand>();
        Assert.Equal(Pixel(image, 17, 3), Pixel(Path.Combine(_dir, "t3.png"), 1, 3));
        Assert.False(File.Exists(Path.Combine(_dir, "t2.png")));
        Assert.Equal($"s1:0,8,{_dir}/t1.png;s3:16,8,{_dir}/t3.png;s4:24,8,{_dir}/t4.png;", File.ReadAllText(Path.Combine(_dir, "out.txt")));
        bool asked = false;
        Dialogs(f => (asked, f.DialogResult) = (true, DialogResult.Cancel));
        File.Delete(Path.Combine(_dir, "t3.png"));
        ClientHarness.Execute<SliceImageCommand>();
        Assert.True(asked && File.Exists(Path.Combine(_dir, "t3.png")));
        form.SelectedSlice = project.Slices[3];
        Dialogs(Pick(bmp));
        ClientHarness.Execute<SaveSelectedSliceCommand>();
        Assert.Equal(Pixel(image, 25, 7), Pixel(bmp, 1, 7));
      });
    }

    [Fact]
    public void PanelsEditTheProjectAndItSavesThem()
    {
      string image = this.Image(), file = Path.Combine(_dir, "p.slicrz");
      ClientHarness.Run(form =>
      {
        ((IApplication)form).OpenFile(image);
        form.SaveFile(file);
        SlicrProject project = form.ActiveProject;
        project.CustomFields.Add(new CustomField { Name = "A" });
        project.Slices.Add(new Slice());
        project.Templates.Add(new Template { Name = "T" });
        form.ActiveProject = null;
        form.ActiveProject = project;
        project.IsDirty = false;
        View<CustomFieldsView>(form).Grid.Rows[0].Cells[1].Value = "v";
        View<ProjectCommentsView>(form).Box.Text = "note";
        View<TemplateEditorView>(form).List.SelectedIndex = 0;
        View<TemplateEditorView>(form).Boxes[2].Text = "head";
        Assert.True(project.IsDirty);
        form.SelectedSlice = project.Slices[0];
        PropertyGrid grid = View<ProjectPropertiesView>(form).Grid;
        Assert.Same(project.Slices[0], grid.SelectedObject);
        project.IsDirty = false;
        typeof(PropertyGrid).GetMethod("OnPropertyValueChanged", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { new PropertyValueChangedEventArgs(grid.SelectedGridItem, null) });
        Assert.True(project.IsDirty);
        form.SaveFile(file);
        project = SlicrProject.LoadProject(file);
        Assert.Equal(("v", "note", "head"), (project.CustomFields[0].Value, project.Comments, project.Templates[0].Header));
      });
    }
  }
}
