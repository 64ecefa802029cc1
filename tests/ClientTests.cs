/*
 * Drives the whole client through ClientHarness: each test starts the real main window, runs
 * commands as the menu would, and checks the window, the project and the saved settings. Images
 * are made in the temp folder by MakeImage, and dialogs raised by commands are answered in advance
 * with ClientHarness.Answer.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cyotek.ApplicationServices;
using Cyotek.ApplicationServices.Commands;
using Cyotek.ApplicationServices.Windows.Forms.Commands;
using Cyotek.Slicr.ApplicationServices;
using Xunit;

namespace SlicrTests
{
  [Collection("client")]
  public class ClientTests
  {
    private static string MakeImage()
    {
      // A random name in the temp folder; callers derive the project path by changing the
      // extension, so image and project share a base name.
      string fileName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".png");

      using (Bitmap bitmap = new Bitmap(32, 16))
      {
        // One red pixel keeps the 32 by 16 image from being blank.
        bitmap.SetPixel(1, 1, Color.Red);
        bitmap.Save(fileName);
      }

      return fileName;
    }

    [Fact]
    public void StartsWithMenusToolbarsAndViews()
    {
      ClientHarness.Run(form =>
      {
        MenuStrip menu = form.MainMenuStrip;
        // Order of the top-level menus, with Help last.
        Assert.Equal(new[] { "&File", "&View", "&Slices", "&Design", "&Tools", "&Help" }, menu.Items.Cast<ToolStripItem>().Select(i => i.Text));
        Assert.Equal(4, form.ToolStripContainer.TopToolStripPanel.Controls.Count);
        Assert.Equal(4, form.StatusStrip.Items.Count);
        Assert.Equal(SegmentEditorTool.Zoom, form.ActiveTool);
        // Every tab control is expected to hold at least one view.
        Assert.True(ApplicationFormControls(form).OfType<TabControl>().All(t => t.TabCount > 0));
      });
    }

    private static System.Collections.Generic.IEnumerable<Control> ApplicationFormControls(Form form) => Cyotek.ApplicationServices.Windows.Forms.ApplicationForm.AllControls(form);

    /// <summary>
    /// Single throws unless the layout holds exactly one such split container.
    /// </summary>
    private static Cyotek.Windows.Forms.SplitContainer Split(Form form) => ApplicationFormControls(form).OfType<Cyotek.Windows.Forms.SplitContainer>().Single();

    [Fact]
    public void NewOpenSaveAndRecentFiles()
    {
      string image = MakeImage();
      string project = Path.ChangeExtension(image, ".slicrz");

      ClientHarness.Run(form =>
      {
        ClientHarness.Execute<NewFileCommand>();
        Assert.Empty(form.ActiveProject.Slices);
        Assert.Equal(OpenFileResult.Success, ((IApplication)form).OpenFile(image));
        Assert.Equal(32, form.ActiveProject.Image.Width);
        Assert.True(form.SaveFile(project));
        Assert.StartsWith(Path.GetFileName(project), form.Text);
        // Queued before the call because opening the test assembly, which is not an image, raises
        // a modal message; this OK dismisses it, and the open is expected to report Cancelled.
        ClientHarness.Answer(DialogResult.OK);
        Assert.Equal(OpenFileResult.Cancelled, ((IApplication)form).OpenFile(typeof(ClientTests).Assembly.Location));
        ClientHarness.Execute<NewFileCommand>();
        // OnDragDrop is protected, so it is invoked by reflection with a file-drop payload naming
        // the saved project, as if the file were dropped on the window.
        typeof(Control).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { project }), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
        Assert.Equal(image, form.ActiveProject.ImageFileName);
        // Most recent first: the project was saved after the image was opened.
        Assert.Equal(new[] { project, image }, ServiceManager.Current.Settings.RecentFiles.Take(2));
      });
    }

    [Fact]
    public void OpenedProjectSavesBackRepeatedly()
    {
      // The image and project share a base name, so the next line finds the image from the project
      // path.
      string project = Path.ChangeExtension(MakeImage(), ".slicrz");
      SlicrProject saved = new SlicrProject();
      saved.LoadImage(Path.ChangeExtension(project, ".png"));
      // 8 by 8 grid tiles over a 32 by 16 image give two rows of four slices, with X values 0, 8,
      // 16, 24 twice.
      saved.AutoSlice(8, 8, AutoSliceMode.Replace, AutoSliceBoxMode.Grid, BoxPadding.Empty, Size.Empty, false);
      saved.Save(project);

      ClientHarness.Run(form =>
      {
        ((IApplication)form).OpenFile(project);
        form.ActiveProject.Slices.RemoveAt(0);
        ClientHarness.Execute<SaveFileCommand>();
        form.ActiveProject.Slices.RemoveAt(0);
        ClientHarness.Execute<SaveFileCommand>();
        // Each save follows dropping the first remaining slice, so both saves must write back to
        // the opened file for it to hold 16, 24, 0, 8, 16, 24.
        Assert.Equal(new[] { 16, 24, 0, 8, 16, 24 }, SlicrProject.LoadProject(project).Slices.Select(s => s.Bounds.X));
      });
    }

    /// <summary>
    /// Cancel keeps the changed project and writes nothing; No replaces it without saving; Yes
    /// saves the comment to disk and then replaces it.
    /// </summary>
    [Theory]
    [InlineData(DialogResult.Cancel, false, false)]
    [InlineData(DialogResult.No, true, false)]
    [InlineData(DialogResult.Yes, true, true)]
    public void UnsavedChangesAskBeforeNew(DialogResult answer, bool replaced, bool saved)
    {
      string project = Path.ChangeExtension(MakeImage(), ".slicr");

      ClientHarness.Run(form =>
      {
        ((IApplication)form).OpenFile(Path.ChangeExtension(project, ".png"));
        form.SaveFile(project);
        SlicrProject old = form.ActiveProject;
        old.Comments = "changed";
        // Raised after the edit so the window sees an unsaved change before New is run.
        old.OnChanged();
        // The prompt is modal and would block Execute, so its answer is queued first.
        ClientHarness.Answer(answer);
        ClientHarness.Execute<NewFileCommand>();
        Assert.Equal(replaced, form.ActiveProject != old);
        Assert.Equal(saved, File.ReadAllText(project).Contains("changed"));
      });
    }

    [Fact]
    public void ExitClosesTheWindowAndKeepsSettings()
    {
      ClientHarness.Run(form =>
      {
        // This run hides the status bar, moves and collapses the split, and exits. The next run
        // keeps settings, so all three must come back from what was saved.
        ClientHarness.Execute<StatusBarToggleCommand>();
        Split(form).SplitterDistance = 200;
        Split(form).IsCollapsed = true;
        ClientHarness.Execute<ExitCommand>();
        Assert.True(form.IsDisposed);
      });
      ClientHarness.Run(form =>
      {
        Assert.False(form.StatusStrip.Visible);
        Assert.True(Split(form).IsCollapsed);
        // Showing the project editor is expected to expand the collapsed panel again at the saved
        // distance of 200.
        ClientHarness.Execute<Cyotek.Slicr.ApplicationServices.Commands.ViewProjectEditorCommand>();
        Assert.False(Split(form).IsCollapsed);
        Assert.Equal(200, Split(form).SplitterDistance);
      }, false);
    }
  }
}
