using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.MSGrid;

namespace IXRIRIO.GrafPro.HwForms
{
    public partial class FormModbusProCfg
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList1 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState1 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList2 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList3 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList4 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormModbusProCfg));
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.msGrid1 = new IXRIRIO.MSGrid.CMSGrid();
            this.SuspendLayout();
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
            this.m_ctrlCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(643, 270);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlCancelButton.TabIndex = 5;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_ctrlOKButton.Location = new System.Drawing.Point(544, 270);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlOKButton.TabIndex = 4;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // msGrid1
            // 
            this.msGrid1.alternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            this.msGrid1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.msGrid1.columnHeaderHeight = 22;
            this.msGrid1.columnHeaders = cNotifyList1;
            this.msGrid1.drawBorder = true;
            this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid1.gridState = cmsGridState1;
            this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid1.Location = new System.Drawing.Point(1, 0);
            this.msGrid1.multiselect = false;
            this.msGrid1.Name = "msGrid1";
            this.msGrid1.rowBackColor = System.Drawing.Color.LightYellow;
            this.msGrid1.rowHeadersWidth = 30;
            this.msGrid1.rowHeight = 22;
            this.msGrid1.rows = cNotifyList2;
            this.msGrid1.selectedRow = null;
            this.msGrid1.selectedRowIndex = -1;
            this.msGrid1.selectedRowIndexes = cNotifyList3;
            this.msGrid1.selectedRows = cNotifyList4;
            this.msGrid1.Size = new System.Drawing.Size(726, 261);
            this.msGrid1.TabIndex = 3;
            this.msGrid1.Text = "msGrid11";
            this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid1.toolTip = null;
            this.msGrid1.toolTipText = "";
            this.msGrid1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid1_MouseClick);
            // 
            // FormModbusProCfg
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(740, 303);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.msGrid1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormModbusProCfg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "FormModbusProCfg";
            this.Load += new System.EventHandler(this.FormSpezModbusCfg_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private Button m_ctrlCancelButton;
        private Button m_ctrlOKButton;
        private CMSGrid msGrid1;

    }
}
