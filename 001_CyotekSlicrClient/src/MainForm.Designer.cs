namespace Cyotek.Slicr.Client
{
  partial class MainForm
  {
    #region Components

    private global::System.ComponentModel.IContainer components;

    #endregion Components

    private global::Cyotek.ApplicationServices.Windows.Forms.CommandToolStripContainer contentToolStripContainer;

    private global::Cyotek.Windows.Forms.SplitContainer splitContainer;

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new global::System.ComponentModel.Container();
      global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this.contentToolStripContainer = new global::Cyotek.ApplicationServices.Windows.Forms.CommandToolStripContainer();
      this.splitContainer = new global::Cyotek.Windows.Forms.SplitContainer();
      this.documentPanelsViewHost = new global::Cyotek.ApplicationServices.Windows.Forms.TabbedViewHost();
      this.toolsPanelViewHost = new global::Cyotek.ApplicationServices.Windows.Forms.TabbedViewHost();
      this.contentToolStripContainer.ContentPanel.SuspendLayout();
      this.contentToolStripContainer.SuspendLayout();
      ((global::System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
      this.splitContainer.Panel1.SuspendLayout();
      this.splitContainer.Panel2.SuspendLayout();
      this.splitContainer.SuspendLayout();
      this.SuspendLayout();
      // 
      // contentToolStripContainer
      // 
      this.contentToolStripContainer.Dock = global::System.Windows.Forms.DockStyle.Fill;
      this.contentToolStripContainer.Location = new global::System.Drawing.Point(0, 24);
      this.contentToolStripContainer.Name = "contentToolStripContainer";
      this.contentToolStripContainer.Size = new global::System.Drawing.Size(713, 452);
      this.contentToolStripContainer.TabIndex = 9;
      this.contentToolStripContainer.Text = "toolStripContainer1";
      // 
      // contentToolStripContainer.ContentPanel
      // 
      this.contentToolStripContainer.ContentPanel.AutoScroll = true;
      this.contentToolStripContainer.ContentPanel.Controls.Add(this.splitContainer);
      this.contentToolStripContainer.ContentPanel.Size = new global::System.Drawing.Size(713, 427);
      // 
      // splitContainer
      // 
      this.splitContainer.Dock = global::System.Windows.Forms.DockStyle.Fill;
      this.splitContainer.FixedPanel = global::System.Windows.Forms.FixedPanel.Panel2;
      this.splitContainer.Location = new global::System.Drawing.Point(0, 0);
      this.splitContainer.Name = "splitContainer";
      // 
      // splitContainer.Panel1
      // 
      this.splitContainer.Panel1.Controls.Add(this.toolsPanelViewHost);
      // 
      // splitContainer.Panel2
      // 
      this.splitContainer.Panel2.Controls.Add(this.documentPanelsViewHost);
      this.splitContainer.Size = new global::System.Drawing.Size(713, 427);
      this.splitContainer.SplitterDistance = 327;
      this.splitContainer.TabIndex = 0;
      this.splitContainer.TogglePanel = global::System.Windows.Forms.FixedPanel.Panel2;
      this.splitContainer.Collapsed += new global::System.EventHandler(this.splitContainer_CollapsedStateChanged);
      this.splitContainer.Expanded += new global::System.EventHandler(this.splitContainer_CollapsedStateChanged);
      this.splitContainer.SplitterMoved += new global::System.Windows.Forms.SplitterEventHandler(this.splitContainer_SplitterMoved);
      // 
      // toolsPanelViewHost
      // 
      this.toolsPanelViewHost.Location = new global::System.Drawing.Point(0, 0);
      this.toolsPanelViewHost.Name = "toolsPanelViewHost";
      this.toolsPanelViewHost.SelectedIndex = 0;
      this.toolsPanelViewHost.Size = new global::System.Drawing.Size(327, 427);
      this.toolsPanelViewHost.TabIndex = 1;
      this.toolsPanelViewHost.ViewType = global::Cyotek.ApplicationServices.ViewerType.Explorer;
      this.toolsPanelViewHost.Alignment = global::System.Windows.Forms.TabAlignment.Bottom;
      this.toolsPanelViewHost.Dock = global::System.Windows.Forms.DockStyle.Fill;
      // 
      // documentPanelsViewHost
      // 
      this.documentPanelsViewHost.Location = new global::System.Drawing.Point(0, 0);
      this.documentPanelsViewHost.Name = "documentPanelsViewHost";
      this.documentPanelsViewHost.SelectedIndex = 0;
      this.documentPanelsViewHost.Size = new global::System.Drawing.Size(378, 427);
      this.documentPanelsViewHost.TabIndex = 0;
      this.documentPanelsViewHost.ViewType = global::Cyotek.ApplicationServices.ViewerType.Document;
      this.documentPanelsViewHost.Dock = global::System.Windows.Forms.DockStyle.Fill;
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new global::System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new global::System.Drawing.Size(713, 498);
      this.Controls.Add(this.contentToolStripContainer);
      this.Icon = ((global::System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "MainForm";
      this.Text = "'slicr";
      this.Controls.SetChildIndex(this.contentToolStripContainer, 0);
      this.contentToolStripContainer.ContentPanel.ResumeLayout(false);
      this.contentToolStripContainer.ResumeLayout(false);
      this.contentToolStripContainer.PerformLayout();
      this.splitContainer.Panel1.ResumeLayout(false);
      this.splitContainer.Panel2.ResumeLayout(false);
      ((global::System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
      this.splitContainer.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion Windows Form Designer generated code

    private global::Cyotek.ApplicationServices.Windows.Forms.TabbedViewHost toolsPanelViewHost;
    private global::Cyotek.ApplicationServices.Windows.Forms.TabbedViewHost documentPanelsViewHost;
  }
}
