namespace IXRIRIO.GrafPro.HwForms
{
    partial class FormEAClipboard
    {
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEAClipboard));
            this.msGrid = new IXRIRIO.MSGrid.CMSGrid();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // msGrid
            // 
            this.msGrid.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid.columnHeaderHeight = 20;
            this.msGrid.columnHeaders = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            this.msGrid.drawBorder = true;
            this.msGrid.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid.gridState = new IXRIRIO.MSGrid.CMSGridState();
            this.msGrid.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid.Location = new System.Drawing.Point(2, 1);
            this.msGrid.multiselect = false;
            this.msGrid.Name = "msGrid";
            this.msGrid.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid.rowHeadersWidth = 30;
            this.msGrid.rowHeight = 24;
            this.msGrid.rows = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            this.msGrid.selectedRow = null;
            this.msGrid.selectedRowIndex = -1;
            this.msGrid.selectedRowIndexes = new IXRIRIO.MSGrid.CNotifyList<int>();
            this.msGrid.selectedRows = new IXRIRIO.MSGrid.CNotifyList <IXRIRIO.MSGrid.CGridRow>();
            this.msGrid.Size = new System.Drawing.Size(938, 511);
            this.msGrid.TabIndex = 0;
            this.msGrid.Text = "Bezeichnung";
            this.msGrid.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid.toolTip = null;
            this.msGrid.toolTipText = "";
            this.msGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseDoubleClick);
            this.msGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseClick);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.Enabled = false;
            this.m_ctrlOKButton.Location = new System.Drawing.Point(761, 518);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
            this.m_ctrlCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(857, 518);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlCancelButton.TabIndex = 2;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
            // 
            // FormEAClipboard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_ctrlCancelButton;
            this.ClientSize = new System.Drawing.Size(952, 553);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.msGrid);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEAClipboard";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormEAClipboard";
            this.Load += new System.EventHandler(this.FormEAClipboard_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private IXRIRIO.MSGrid.CMSGrid msGrid;
        private System.Windows.Forms.Button m_ctrlOKButton;
        private System.Windows.Forms.Button m_ctrlCancelButton;
    }
}
