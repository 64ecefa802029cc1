/*
 * A modal four-button dialog records which button was clicked as a DialogChoice and returns it
 * from ShowModal or ShowModalFor. Each click handler stores its choice and then closes the form.
 * If the form closes without a click, the choice is still None, and OnFormClosed turns it into
 * Cancel.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Cyotek.Slicr.Client;

internal class MessageDialog : Cyotek.Windows.Forms.Dialog
{
  #region Fields

  private System.Windows.Forms.Button cancelButton;

  private System.ComponentModel.IContainer components;

  private System.Windows.Forms.Button diskButton;

  private Cyotek.Windows.Forms.WrapLabel msgLabel;

  private System.Windows.Forms.Button noButton;

  /// <summary>
  /// Choice handed back to the caller. It is reset to None at the start of every ShowModalFor call.
  /// </summary>
  private DialogChoice result;

  private System.Windows.Forms.Button yesButton;

  #endregion

  #region Constructors

  public MessageDialog()
  {
    this.InitializeComponent();
  }

  public MessageDialog(string value)
    : this()
  {
    this.msgLabel.Text = string.Format(this.msgLabel.Text, value);
  }

  #endregion

  #region Properties

  /// <exclude/>
  [Browsable(false)]
  public DialogChoice Result
  {
    get { return this.result; }
  }

  #endregion

  #region Instance Methods

  public DialogChoice ShowModal()
  {
    return this.ShowModalFor(null);
  }

  public DialogChoice ShowModalFor(IWin32Window owner)
  {
    // Resetting first keeps a reused instance from returning the choice from its previous showing.
    this.result = DialogChoice.None;

    // ShowDialog blocks until the form closes. By then, result has been set either by a click
    // handler or by OnFormClosed.
    this.ShowDialog(owner);

    return this.result;
  }

  private void CloseDialog(DialogChoice result)
  {
    this.result = result;
    this.Close();
  }

  #endregion

  #region Event Handlers

  private void CancelButton_Click(object sender, EventArgs e)
  {
    this.CloseDialog(DialogChoice.Cancel);
  }

  private void DiskButton_Click(object sender, EventArgs e)
  {
    this.CloseDialog(DialogChoice.No);
  }

  private void NoButton_Click(object sender, EventArgs e)
  {
    this.CloseDialog(DialogChoice.Discard);
  }

  private void YesButton_Click(object sender, EventArgs e)
  {
    this.CloseDialog(DialogChoice.Yes);
  }

  #endregion

  #region Overrides

  protected override void Dispose(bool disposing)
  {
    if (disposing && (this.components != null))
    {
      this.components.Dispose();
    }

    base.Dispose(disposing);
  }

  protected override void OnFormClosed(FormClosedEventArgs e)
  {
    // Covers closing by the title bar or any other path where no button handler ran, so callers
    // get Cancel instead of None.
    if (this.result == DialogChoice.None)
    {
      this.result = DialogChoice.Cancel;
    }

    base.OnFormClosed(e);
  }

  #endregion

  #region Instance Methods

  private void InitializeComponent()
  {
    this.msgLabel = new Cyotek.Windows.Forms.WrapLabel();
    this.yesButton = new System.Windows.Forms.Button();
    this.noButton = new System.Windows.Forms.Button();
    this.diskButton = new System.Windows.Forms.Button();
    this.cancelButton = new System.Windows.Forms.Button();
    this.SuspendLayout();
    // 
    // msgLabel
    // 
    this.msgLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
    this.msgLabel.Location = new System.Drawing.Point(12, 9);
    this.msgLabel.Name = "msgLabel";
    this.msgLabel.Size = new System.Drawing.Size(357, 39);
    this.msgLabel.TabIndex = 0;
    this.msgLabel.Text = "Choose [Yes] to save these changes, [No] to discard them, or cancel to remain in" +
        " the current application.";
    // 
    // yesButton
    // 
    this.yesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.yesButton.Location = new System.Drawing.Point(51, 149);
    this.yesButton.Name = "yesButton";
    this.yesButton.Size = new System.Drawing.Size(75, 23);
    this.yesButton.TabIndex = 1;
    this.yesButton.Text = "&Yes";
    this.yesButton.UseVisualStyleBackColor = true;
    this.yesButton.Click += new System.EventHandler(this.YesButton_Click);
    // 
    // noButton
    // 
    this.noButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.noButton.Location = new System.Drawing.Point(132, 149);
    this.noButton.Name = "noButton";
    this.noButton.Size = new System.Drawing.Size(75, 23);
    this.noButton.TabIndex = 2;
    this.noButton.Text = "&No";
    this.noButton.UseVisualStyleBackColor = true;
    this.noButton.Click += new System.EventHandler(this.NoButton_Click);
    // 
    // diskButton
    // 
    this.diskButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.diskButton.Location = new System.Drawing.Point(213, 149);
    this.diskButton.Name = "diskButton";
    this.diskButton.Size = new System.Drawing.Size(75, 23);
    this.diskButton.TabIndex = 3;
    this.diskButton.Text = "&Disk";
    this.diskButton.UseVisualStyleBackColor = true;
    this.diskButton.Click += new System.EventHandler(this.DiskButton_Click);
    // 
    // cancelButton
    // 
    this.cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
    this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
    this.cancelButton.Location = new System.Drawing.Point(294, 149);
    this.cancelButton.Name = "cancelButton";
    this.cancelButton.Size = new System.Drawing.Size(75, 23);
    this.cancelButton.TabIndex = 4;
    this.cancelButton.Text = "Cancel";
    this.cancelButton.UseVisualStyleBackColor = true;
    this.cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
    // 
    // ProjectPendingSaveDialogForm
    // 
    this.AcceptButton = this.yesButton;
    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
    this.CancelButton = this.cancelButton;
    this.ClientSize = new System.Drawing.Size(381, 184);
    this.Controls.Add(this.cancelButton);
    this.Controls.Add(this.diskButton);
    this.Controls.Add(this.noButton);
    this.Controls.Add(this.yesButton);
    this.Controls.Add(this.msgLabel);
    this.Name = "ProjectPendingSaveDialogForm";
    this.Text = "Project Pending Save";
    this.ResumeLayout(false);

  }

  #endregion
}
