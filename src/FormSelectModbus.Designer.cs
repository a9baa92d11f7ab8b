namespace IXRIRIO.GrafPro.HwForms
{
  partial class FormSelectModbus
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
      IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList5 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
      IXRIRIO.MSGrid.CMSGridState cmsGridState2 = new IXRIRIO.MSGrid.CMSGridState();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList6 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      IXRIRIO.MSGrid.CNotifyList<int> cNotifyList7 = new IXRIRIO.MSGrid.CNotifyList<int>();
      IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList8 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSelectModbus));
      this.m_ctrlCancelButton = new System.Windows.Forms.Button();
      this.m_ctrlOKButton = new System.Windows.Forms.Button();
      this.msGrid1 = new IXRIRIO.MSGrid.CMSGrid();
      this.msGrid2 = new IXRIRIO.MSGrid.CMSGrid();
      this.radioButton2 = new System.Windows.Forms.RadioButton();
      this.radioButton1 = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // m_ctrlCancelButton
      // 
      this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
      this.m_ctrlCancelButton.Location = new System.Drawing.Point(674, 495);
      this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
      this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
      this.m_ctrlCancelButton.TabIndex = 3;
      this.m_ctrlCancelButton.Text = "Abbrechen";
      this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
      // 
      // m_ctrlOKButton
      // 
      this.m_ctrlOKButton.AccessibleName = "btnOK1";
      this.m_ctrlOKButton.Location = new System.Drawing.Point(575, 495);
      this.m_ctrlOKButton.Name = "m_ctrlOKButton";
      this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
      this.m_ctrlOKButton.TabIndex = 2;
      this.m_ctrlOKButton.Text = "OK";
      this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
      // 
      // msGrid1
      // 
      this.msGrid1.alternateRowBackColor = System.Drawing.SystemColors.Window;
      this.msGrid1.BackColor = System.Drawing.SystemColors.Info;
      this.msGrid1.columnHeaderHeight = 20;
      this.msGrid1.columnHeaders = cNotifyList1;
      this.msGrid1.drawBorder = true;
      this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
      this.msGrid1.gridState = cmsGridState1;
      this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
      this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
      this.msGrid1.Location = new System.Drawing.Point(12, 12);
      this.msGrid1.multiselect = false;
      this.msGrid1.Name = "msGrid1";
      this.msGrid1.rowBackColor = System.Drawing.SystemColors.Window;
      this.msGrid1.rowHeadersWidth = 30;
      this.msGrid1.rowHeight = 24;
      this.msGrid1.rows = cNotifyList2;
      this.msGrid1.selectedRow = null;
      this.msGrid1.selectedRowIndex = -1;
      this.msGrid1.selectedRowIndexes = cNotifyList3;
      this.msGrid1.selectedRows = cNotifyList4;
      this.msGrid1.Size = new System.Drawing.Size(202, 477);
      this.msGrid1.TabIndex = 0;
      this.msGrid1.Text = "Bezeichnung";
      this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.msGrid1.toolTip = null;
      this.msGrid1.toolTipText = "";
      this.msGrid1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseDown);
      // 
      // msGrid2
      // 
      this.msGrid2.alternateRowBackColor = System.Drawing.SystemColors.Window;
      this.msGrid2.BackColor = System.Drawing.SystemColors.Info;
      this.msGrid2.columnHeaderHeight = 20;
      this.msGrid2.columnHeaders = cNotifyList5;
      this.msGrid2.drawBorder = true;
      this.msGrid2.focusedCellPosition = new System.Drawing.Point(-1, -1);
      this.msGrid2.gridState = cmsGridState2;
      this.msGrid2.highlightColor = System.Drawing.SystemColors.Highlight;
      this.msGrid2.highlightTextColor = System.Drawing.SystemColors.HighlightText;
      this.msGrid2.Location = new System.Drawing.Point(220, 12);
      this.msGrid2.multiselect = false;
      this.msGrid2.Name = "msGrid2";
      this.msGrid2.rowBackColor = System.Drawing.SystemColors.Window;
      this.msGrid2.rowHeadersWidth = 30;
      this.msGrid2.rowHeight = 24;
      this.msGrid2.rows = cNotifyList6;
      this.msGrid2.selectedRow = null;
      this.msGrid2.selectedRowIndex = -1;
      this.msGrid2.selectedRowIndexes = cNotifyList7;
      this.msGrid2.selectedRows = cNotifyList8;
      this.msGrid2.Size = new System.Drawing.Size(756, 477);
      this.msGrid2.TabIndex = 1;
      this.msGrid2.Text = "Bezeichnung";
      this.msGrid2.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.msGrid2.toolTip = null;
      this.msGrid2.toolTipText = "";
      this.msGrid2.DoubleClick += new System.EventHandler(this.msGrid2_DoubleClick);
      this.msGrid2.Click += new System.EventHandler(this.msGrid2_Click);
      this.msGrid2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.msGrid2_MouseDown);
      // 
      // radioButton2
      // 
      this.radioButton2.AutoSize = true;
      this.radioButton2.Location = new System.Drawing.Point(227, 511);
      this.radioButton2.Name = "radioButton2";
      this.radioButton2.Size = new System.Drawing.Size(85, 17);
      this.radioButton2.TabIndex = 5;
      this.radioButton2.Text = "radioButton2";
      this.radioButton2.UseVisualStyleBackColor = true;
      this.radioButton2.Visible = false;
      this.radioButton2.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // radioButton1
      // 
      this.radioButton1.AutoSize = true;
      this.radioButton1.Checked = true;
      this.radioButton1.Location = new System.Drawing.Point(227, 495);
      this.radioButton1.Name = "radioButton1";
      this.radioButton1.Size = new System.Drawing.Size(85, 17);
      this.radioButton1.TabIndex = 4;
      this.radioButton1.TabStop = true;
      this.radioButton1.Text = "radioButton1";
      this.radioButton1.UseVisualStyleBackColor = true;
      this.radioButton1.Visible = false;
      this.radioButton1.CheckedChanged += new System.EventHandler(this.radioButton_CheckedChanged);
      // 
      // FormSelectModbus
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(977, 530);
      this.Controls.Add(this.radioButton2);
      this.Controls.Add(this.radioButton1);
      this.Controls.Add(this.msGrid2);
      this.Controls.Add(this.msGrid1);
      this.Controls.Add(this.m_ctrlCancelButton);
      this.Controls.Add(this.m_ctrlOKButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormSelectModbus";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "SelectModbus";
      this.Load += new System.EventHandler(this.FormSelectModbus_Load);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSelectModbus_FormClosing);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Button m_ctrlCancelButton;
    private System.Windows.Forms.Button m_ctrlOKButton;
    private IXRIRIO.MSGrid.CMSGrid msGrid1;
    private IXRIRIO.MSGrid.CMSGrid msGrid2;
    private System.Windows.Forms.RadioButton radioButton2;
    private System.Windows.Forms.RadioButton radioButton1;
  }
}
