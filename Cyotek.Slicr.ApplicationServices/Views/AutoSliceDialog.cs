/*
 * Collects tile size, moat, shave, skip-empty and replace or append choices, and passes them to
 * the project in one AutoSlice call. The constructor lays the controls out in a two-column table.
 * The caller shows the dialog and then calls Apply, which reads the controls' current values. The
 * replace and append buttons are shown only when adding slices; otherwise Replace stays checked
 * and Apply uses replace mode.
 */
using System.Drawing;
using System.Windows.Forms;
using Cyotek.Windows.Forms;

namespace Cyotek.Slicr.ApplicationServices.Views
{
  /// <summary>The tile settings of the New Project and Add Slices wizards.</summary>
  public class AutoSliceDialog : Dialog
  {
    /// <summary>
    /// Every field comes from Number, so it ranges from 0, the NumericUpDown default minimum, to
    /// 9999. The tile size starts at 32 and the others at 0.
    /// </summary>
    public readonly NumericUpDown TileWidth = Number(32), TileHeight = Number(32), MoatLeft = Number(0), MoatTop = Number(0), MoatRight = Number(0), MoatBottom = Number(0), ShaveWidth = Number(0), ShaveHeight = Number(0);

    public readonly CheckBox SkipEmpty = new CheckBox { Text = "Skip empty tiles", AutoSize = true };

    public readonly RadioButton Replace = new RadioButton { Text = "Replace slices", Checked = true, AutoSize = true }, Append = new RadioButton { Text = "Append slices", AutoSize = true };

    public readonly Button OkButton = new Button { Text = "OK", DialogResult = DialogResult.OK }, CloseButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

    public AutoSliceDialog(bool addSlices)
    {
      TableLayoutPanel table = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Padding = new Padding(8) };
      // The table fills row by row across two columns, so each caption must come directly before
      // its control. The empty label puts SkipEmpty in the second column.
      table.Controls.AddRange(new Control[] { Caption("Width"), this.TileWidth, Caption("Height"), this.TileHeight, Caption("Moat left"), this.MoatLeft, Caption("Moat top"), this.MoatTop, Caption("Moat right"), this.MoatRight, Caption("Moat bottom"), this.MoatBottom, Caption("Shave width"), this.ShaveWidth, Caption("Shave height"), this.ShaveHeight, new Label(), this.SkipEmpty, this.Replace, this.Append, this.OkButton, this.CloseButton });
      this.Replace.Visible = this.Append.Visible = addSlices;
      (this.Text, this.AcceptButton, this.CancelButton, this.AutoSize, this.AutoSizeMode) = (addSlices ? "Add Slices" : "New Project", this.OkButton, this.CloseButton, true, AutoSizeMode.GrowAndShrink);
      this.Controls.Add(table);
    }

    public void Apply(SlicrProject project)
    {
      // The int casts lose nothing because the controls keep the default of no decimal places. The
      // box mode is always Grid.
      project.AutoSlice((int)this.TileWidth.Value, (int)this.TileHeight.Value, this.Append.Checked ? AutoSliceMode.Append : AutoSliceMode.Replace, AutoSliceBoxMode.Grid, new BoxPadding((int)this.MoatLeft.Value, (int)this.MoatTop.Value, (int)this.MoatRight.Value, (int)this.MoatBottom.Value), new Size((int)this.ShaveWidth.Value, (int)this.ShaveHeight.Value), this.SkipEmpty.Checked);
    }

    private static Label Caption(string text) => new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left };

    private static NumericUpDown Number(int value) => new NumericUpDown { Maximum = 9999, Value = value };
  }
}
