namespace IXRIRIO.GrafPro.HwForms {
    using System;
    using System.Windows.Forms;
    using IXRIRIO.ResourceManager;
    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.MSGrid;

    partial class FormEdit66xx {

        private System.Windows.Forms.Button m_ctrlCancelButton;
        private Crownwood.DotNetMagic.Controls.TabControl tabControl1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage1;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage2;
        private IXRIRIO.MSGrid.CMSGrid msGrid1;
        private IXRIRIO.MSGrid.CMSGrid msGrid2;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage3;
        private IXRIRIO.MSGrid.CMSGrid msGrid3;
        private System.Windows.Forms.Button m_ctrlOKButton;
        private System.Windows.Forms.Button m_ctrlApplyButton;
        private System.Windows.Forms.Label lbKommError;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage4;
        private IXRIRIO.MSGrid.CMSGrid msGrid4;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.Button btnNext;
        private System.Windows.Forms.Button btnPrev;
        private Crownwood.DotNetMagic.Controls.TabPage tabPage_ModbusEx;
        private System.Windows.Forms.Integration.ElementHost elemHost_ModbusEx;
        private GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx ctrlEditModbusEx;

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        void InitializeComponent() {

            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEdit66xx));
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
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList9 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState3 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList10 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList11 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList12 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> cNotifyList13 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            IXRIRIO.MSGrid.CMSGridState cmsGridState4 = new IXRIRIO.MSGrid.CMSGridState();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList14 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            IXRIRIO.MSGrid.CNotifyList<int> cNotifyList15 = new IXRIRIO.MSGrid.CNotifyList<int>();
            IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow> cNotifyList16 = new IXRIRIO.MSGrid.CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            this.m_ctrlCancelButton = new System.Windows.Forms.Button();
            this.tabControl1 = new Crownwood.DotNetMagic.Controls.TabControl();
            this.tabPage1 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid1 = new IXRIRIO.MSGrid.CMSGrid();
            this.tabPage2 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid2 = new IXRIRIO.MSGrid.CMSGrid();
            this.tabPage3 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid3 = new IXRIRIO.MSGrid.CMSGrid();
            this.tabPage4 = new Crownwood.DotNetMagic.Controls.TabPage();
            this.msGrid4 = new IXRIRIO.MSGrid.CMSGrid();
            this.tabPage_ModbusEx = new Crownwood.DotNetMagic.Controls.TabPage();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.m_ctrlApplyButton = new System.Windows.Forms.Button();
            this.lbKommError = new System.Windows.Forms.Label();
            this.btnHelp = new System.Windows.Forms.Button();
            this.btnNext = new System.Windows.Forms.Button();
            this.btnPrev = new System.Windows.Forms.Button();
            this.elemHost_ModbusEx = new System.Windows.Forms.Integration.ElementHost();
            this.ctrlEditModbusEx = new GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.tabPage_ModbusEx.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ctrlCancelButton
            // 
            this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
            this.m_ctrlCancelButton.Location = new System.Drawing.Point(1078, 633);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlCancelButton.TabIndex = 2;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            this.m_ctrlCancelButton.Click += new System.EventHandler(this.btnESC_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
            this.tabControl1.IDE2005HeaderBorder = true;
            this.tabControl1.Location = new System.Drawing.Point(16, 16);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.OfficeDockSides = false;
            this.tabControl1.OfficeHeaderBorder = true;
            this.tabControl1.OfficeStyle = Crownwood.DotNetMagic.Controls.OfficeStyle.SoftWhite;
            this.tabControl1.SelectedIndex = 4;
            this.tabControl1.ShowArrows = false;
            this.tabControl1.ShowClose = false;
            this.tabControl1.ShowDropSelect = false;
            this.tabControl1.Size = new System.Drawing.Size(1242, 601);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tabPage1,
            this.tabPage2,
            this.tabPage3,
            this.tabPage4,
            this.tabPage_ModbusEx});
            this.tabControl1.TextTips = true;
            this.tabControl1.SelectionChanged += new Crownwood.DotNetMagic.Controls.SelectTabHandler(this.tabControl1_SelectionChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.msGrid1);
            this.tabPage1.Image = ((System.Drawing.Image)(resources.GetObject("tabPage1.Image")));
            this.tabPage1.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Location = new System.Drawing.Point(1, 24);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage1.Selected = false;
            this.tabPage1.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage1.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage1.Size = new System.Drawing.Size(1240, 576);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.Title = "Allgemeines";
            this.tabPage1.ToolTip = "Page";
            // 
            // msGrid1
            // 
            this.msGrid1.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid1.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid1.columnHeaderHeight = 20;
            this.msGrid1.columnHeaders = cNotifyList1;
            this.msGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid1.drawBorder = true;
            this.msGrid1.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid1.gridState = cmsGridState1;
            this.msGrid1.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid1.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid1.Location = new System.Drawing.Point(0, 0);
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
            this.msGrid1.Size = new System.Drawing.Size(1240, 576);
            this.msGrid1.TabIndex = 9;
            this.msGrid1.Text = "Bezeichnung";
            this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid1.toolTip = null;
            this.msGrid1.toolTipText = "";
            this.msGrid1.selectionChanged += new System.EventHandler(this.msGrid_selectionChanged);
            this.msGrid1.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid1_beginCellEdit);
            this.msGrid1.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.msGrid_cellValueChanged);
            this.msGrid1.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid1_endCellEdit);
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.msGrid2);
            this.tabPage2.Image = ((System.Drawing.Image)(resources.GetObject("tabPage2.Image")));
            this.tabPage2.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Location = new System.Drawing.Point(1, 24);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage2.Selected = false;
            this.tabPage2.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage2.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage2.Size = new System.Drawing.Size(1240, 576);
            this.tabPage2.TabIndex = 5;
            this.tabPage2.Title = "Eingänge";
            this.tabPage2.ToolTip = "Page";
            // 
            // msGrid2
            // 
            this.msGrid2.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid2.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid2.columnHeaderHeight = 20;
            this.msGrid2.columnHeaders = cNotifyList5;
            this.msGrid2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid2.drawBorder = true;
            this.msGrid2.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid2.gridState = cmsGridState2;
            this.msGrid2.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid2.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid2.Location = new System.Drawing.Point(0, 0);
            this.msGrid2.multiselect = true;
            this.msGrid2.Name = "msGrid2";
            this.msGrid2.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid2.rowHeadersWidth = 30;
            this.msGrid2.rowHeight = 24;
            this.msGrid2.rows = cNotifyList6;
            this.msGrid2.selectedRow = null;
            this.msGrid2.selectedRowIndex = -1;
            this.msGrid2.selectedRowIndexes = cNotifyList7;
            this.msGrid2.selectedRows = cNotifyList8;
            this.msGrid2.Size = new System.Drawing.Size(1240, 576);
            this.msGrid2.TabIndex = 10;
            this.msGrid2.Text = "Bezeichnung";
            this.msGrid2.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid2.toolTip = null;
            this.msGrid2.toolTipText = "";
            this.msGrid2.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid_beginCellEdit);
            this.msGrid2.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.msGrid_cellValueChanged);
            this.msGrid2.DoubleClick += new System.EventHandler(this.msGrid_DoubleClick);
            this.msGrid2.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseClick);
            // 
            // tabPage3
            // 
            this.tabPage3.Controls.Add(this.msGrid3);
            this.tabPage3.Image = ((System.Drawing.Image)(resources.GetObject("tabPage3.Image")));
            this.tabPage3.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage3.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage3.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage3.Location = new System.Drawing.Point(1, 24);
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage3.Selected = false;
            this.tabPage3.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage3.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage3.Size = new System.Drawing.Size(1240, 576);
            this.tabPage3.TabIndex = 6;
            this.tabPage3.Title = "Ausgänge";
            this.tabPage3.ToolTip = "Page";
            // 
            // msGrid3
            // 
            this.msGrid3.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid3.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid3.columnHeaderHeight = 20;
            this.msGrid3.columnHeaders = cNotifyList9;
            this.msGrid3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid3.drawBorder = true;
            this.msGrid3.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid3.gridState = cmsGridState3;
            this.msGrid3.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid3.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid3.Location = new System.Drawing.Point(0, 0);
            this.msGrid3.multiselect = true;
            this.msGrid3.Name = "msGrid3";
            this.msGrid3.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid3.rowHeadersWidth = 30;
            this.msGrid3.rowHeight = 24;
            this.msGrid3.rows = cNotifyList10;
            this.msGrid3.selectedRow = null;
            this.msGrid3.selectedRowIndex = -1;
            this.msGrid3.selectedRowIndexes = cNotifyList11;
            this.msGrid3.selectedRows = cNotifyList12;
            this.msGrid3.Size = new System.Drawing.Size(1240, 576);
            this.msGrid3.TabIndex = 11;
            this.msGrid3.Text = "Bezeichnung";
            this.msGrid3.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid3.toolTip = null;
            this.msGrid3.toolTipText = "";
            this.msGrid3.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid_beginCellEdit);
            this.msGrid3.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.msGrid_cellValueChanged);
            this.msGrid3.DoubleClick += new System.EventHandler(this.msGrid_DoubleClick);
            this.msGrid3.MouseClick += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseClick);
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.msGrid4);
            this.tabPage4.Image = ((System.Drawing.Image)(resources.GetObject("tabPage4.Image")));
            this.tabPage4.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage4.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage4.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage4.Location = new System.Drawing.Point(1, 24);
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage4.Selected = false;
            this.tabPage4.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage4.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage4.Size = new System.Drawing.Size(1240, 576);
            this.tabPage4.TabIndex = 7;
            this.tabPage4.Title = "Modbus";
            this.tabPage4.ToolTip = "Page";
            // 
            // msGrid4
            // 
            this.msGrid4.alternateRowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid4.BackColor = System.Drawing.SystemColors.Info;
            this.msGrid4.columnHeaderHeight = 20;
            this.msGrid4.columnHeaders = cNotifyList13;
            this.msGrid4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.msGrid4.drawBorder = true;
            this.msGrid4.focusedCellPosition = new System.Drawing.Point(-1, -1);
            this.msGrid4.gridState = cmsGridState4;
            this.msGrid4.highlightColor = System.Drawing.SystemColors.Highlight;
            this.msGrid4.highlightTextColor = System.Drawing.SystemColors.HighlightText;
            this.msGrid4.Location = new System.Drawing.Point(0, 0);
            this.msGrid4.multiselect = false;
            this.msGrid4.Name = "msGrid4";
            this.msGrid4.rowBackColor = System.Drawing.SystemColors.Window;
            this.msGrid4.rowHeadersWidth = 30;
            this.msGrid4.rowHeight = 24;
            this.msGrid4.rows = cNotifyList14;
            this.msGrid4.selectedRow = null;
            this.msGrid4.selectedRowIndex = -1;
            this.msGrid4.selectedRowIndexes = cNotifyList15;
            this.msGrid4.selectedRows = cNotifyList16;
            this.msGrid4.Size = new System.Drawing.Size(1240, 576);
            this.msGrid4.TabIndex = 10;
            this.msGrid4.Text = "Bezeichnung";
            this.msGrid4.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
            this.msGrid4.toolTip = null;
            this.msGrid4.toolTipText = "";
            this.msGrid4.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid4_beginCellEdit);
            this.msGrid4.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid4_endCellEdit);
            this.msGrid4.Click += new System.EventHandler(this.msGrid4_Click);
            // 
            // tabPage_ModbusEx
            // 
            this.tabPage_ModbusEx.Controls.Add(this.elemHost_ModbusEx);
            this.tabPage_ModbusEx.Image = ((System.Drawing.Image)(resources.GetObject("tabPage_ModbusEx.Image")));
            this.tabPage_ModbusEx.InactiveBackColor = System.Drawing.Color.Empty;
            this.tabPage_ModbusEx.InactiveTextBackColor = System.Drawing.Color.Empty;
            this.tabPage_ModbusEx.InactiveTextColor = System.Drawing.Color.Empty;
            this.tabPage_ModbusEx.Location = new System.Drawing.Point(1, 24);
            this.tabPage_ModbusEx.Name = "tabPage_ModbusEx";
            this.tabPage_ModbusEx.SelectBackColor = System.Drawing.Color.Empty;
            this.tabPage_ModbusEx.SelectTextBackColor = System.Drawing.Color.Empty;
            this.tabPage_ModbusEx.SelectTextColor = System.Drawing.Color.Empty;
            this.tabPage_ModbusEx.Size = new System.Drawing.Size(1240, 576);
            this.tabPage_ModbusEx.TabIndex = 8;
            this.tabPage_ModbusEx.Title = "Modbus";
            this.tabPage_ModbusEx.ToolTip = "Page";
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.Location = new System.Drawing.Point(979, 633);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOKButton_Click);
            // 
            // m_ctrlApplyButton
            // 
            this.m_ctrlApplyButton.AccessibleName = "btnApply";
            this.m_ctrlApplyButton.Location = new System.Drawing.Point(1177, 633);
            this.m_ctrlApplyButton.Name = "m_ctrlApplyButton";
            this.m_ctrlApplyButton.Size = new System.Drawing.Size(80, 23);
            this.m_ctrlApplyButton.TabIndex = 3;
            this.m_ctrlApplyButton.Text = "Übernehmen";
            this.m_ctrlApplyButton.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lbKommError
            // 
            this.lbKommError.BackColor = System.Drawing.Color.Red;
            this.lbKommError.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lbKommError.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbKommError.ForeColor = System.Drawing.Color.Cornsilk;
            this.lbKommError.Location = new System.Drawing.Point(533, 633);
            this.lbKommError.Name = "lbKommError";
            this.lbKommError.Size = new System.Drawing.Size(159, 23);
            this.lbKommError.TabIndex = 16;
            this.lbKommError.Text = "Kommunikationsausfall";
            this.lbKommError.Visible = false;
            // 
            // btnHelp
            // 
            this.btnHelp.AccessibleName = "btnHelp1";
            this.btnHelp.Location = new System.Drawing.Point(17, 633);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(80, 23);
            this.btnHelp.TabIndex = 4;
            this.btnHelp.Text = "Hilfe";
            this.btnHelp.Visible = false;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // btnNext
            // 
            this.btnNext.Location = new System.Drawing.Point(841, 633);
            this.btnNext.Name = "btnNext";
            this.btnNext.Size = new System.Drawing.Size(28, 23);
            this.btnNext.TabIndex = 18;
            this.btnNext.Text = ">";
            this.btnNext.UseVisualStyleBackColor = true;
            this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
            // 
            // btnPrev
            // 
            this.btnPrev.Location = new System.Drawing.Point(790, 633);
            this.btnPrev.Name = "btnPrev";
            this.btnPrev.Size = new System.Drawing.Size(28, 23);
            this.btnPrev.TabIndex = 17;
            this.btnPrev.Text = "<";
            this.btnPrev.UseVisualStyleBackColor = true;
            this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
            // 
            // elemHost_ModbusEx
            // 
            this.elemHost_ModbusEx.Dock = System.Windows.Forms.DockStyle.Fill;
            this.elemHost_ModbusEx.Location = new System.Drawing.Point(0, 0);
            this.elemHost_ModbusEx.Name = "elemHost_ModbusEx";
            this.elemHost_ModbusEx.Size = new System.Drawing.Size(1240, 576);
            this.elemHost_ModbusEx.TabIndex = 0;
            this.elemHost_ModbusEx.Child = this.ctrlEditModbusEx;
            // 
            // FormEdit66xx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1270, 668);
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnPrev);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.lbKommError);
            this.Controls.Add(this.m_ctrlApplyButton);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.m_ctrlCancelButton);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormEdit66xx";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormEdit66xx";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEdit66xx_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormEdit66xx_FormClosed);
            this.Load += new System.EventHandler(this.FormEdit66xx_Load);
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormEdit66xx_KeyUp);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.tabPage_ModbusEx.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private void UpdateMsGrid4() {

            msGrid4.beginUpdate();

            MsGridUtils.Clear(msGrid4);
            MsGridUtils.SetDefault(msGrid4);
            MsGridUtils.Alternate(msGrid4, false);
            msGrid4.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");

            CGridColumnHeader msColumn_Wert = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Wert"));

            msColumn_Wert.minWidth = 150;
            msGrid4.columnHeaders.Add(msColumn_Wert);


            if (m_pModbus == null) {
                msGrid4.endUpdate();
                return;
            }

            foreach (SaProperty prop in m_pModbus) {

                SaZahlenwert zh = new SaZahlenwert(prop);
                if (zh.Pos != "1") {
                    continue;
                }

                bool specialSlave = (prop.Name == "SlaveAdr");
                if (m_uiModbusState == 1u) {
                    if (specialSlave) {
                        continue;
                    }
                }

                if (m_uiModbusState == 2u) {
                    switch (prop.Name) {
                        case "RecvTimeout":
                        case "TelgrRetry":
                        case "sycBroadcast":
                        case "ParaAktu":
                        case "PollDelay":
                        case "Deadband":
                        case "EnableFrame":
                        case "FrameDelay":
                            continue;
                    }
                }
                if (m_uiModbusState == 3u) {
                    switch (prop.Name) {
                        case "SlaveAdr":
                        case "BaudRate":
                        case "DataBits":
                        case "Parity":
                        case "StopBits":
                        case "EchoResponse":
                        case "EnableFrame":
                        case "FrameDelay":
                            continue;
                    }

                }

                string condition = prop.GetItemString("DispCondition");
                if (condition != "") {
                    if (!Globals.GlobalFlag(condition)) {
                        continue;
                    }
                }

                if (Globals.Online) {
                    string changeCondition = prop.GetItemString("ChangeCondition");
                    if (changeCondition == "Offline") {
                        zh.bChange = false;
                    }
                }

                if (specialSlave) {
                    zh.Typ = "Toggle";
                    zh.Minwert = "1";
                    zh.Maxwert = "254";
                }

                CGridCell cell;
                cell = MsGridUtils.AddCell(msGrid4, zh);

                if (specialSlave) {
                    cell.backColor = zh.Wert == "0" ? System.Drawing.Color.Red : System.Drawing.SystemColors.Window;
                }
            }

            msGrid4.rowHeadersWidth = 180;
            msGrid4.columnHeaders[0].minWidth = 180;
            msGrid4.columnHeaders[0].maxWidth = 350;

            MsGridUtils.OptimizeDataColumns(msGrid4);
            msGrid4.endUpdate();
        }

        private void msGrid4_beginCellEdit(object sender, System.ComponentModel.CancelEventArgs e) {
            m_ctrlApplyButton.Enabled = true;
        }


        private void msGrid4_endCellEdit(object sender, System.ComponentModel.CancelEventArgs e) {

            if (e.Cancel) {
                m_ctrlApplyButton.Enabled = b_modified;
            }
            else {

                if (!(sender is CGridCell)) {
                    return;
                }

                CGridCell cell = (CGridCell)sender;

                string pname = MsGridUtils.GetStrTag(cell);
                if (pname == null || pname == "") {
                    return;
                }

                SaProperty prop = m_pModbus.Find(pname);
                if (prop == null) return;

                SaZahlenwert zh = new SaZahlenwert(prop);
                if (zh == null) return;

                string alt = zh.Wert;
                if (alt == null) {
                    return;
                }

                string wert = null;

                if (cell != null) {
                    if (cell.tag != null) {
                        if ((cell.tag is SaZahlenwert) && ((SaZahlenwert)(cell.tag)).Typ == "Enum") {
                            if (cell is CGridComboBoxCell) {
                                SaWerteliste wtl = new SaWerteliste(zh);
                                wert = wtl.TextToValue(((CGridComboBoxCell)cell).Value);
                            }
                        }
                    }
                }
                if (wert == null)
                    wert = MsGridUtils.GetValue(cell);

                zh.Wert = wert;
                string neu = zh.ToString();

                if (neu != alt) {

                    if (zh.TestBereich() == 0) {
                        m_pModbus.SetValue(pname, neu);

                        if (zh.Typ == "Enum") {
                            SaWerteliste wtl = new SaWerteliste(zh);
                            neu = wtl.ValueToText(neu);
                        }

                        MsGridUtils.SetValue(cell, neu);
                        cell.backColor = System.Drawing.SystemColors.Window;
                        b_modified = true;
                    }
                    else {
                        MessageBox.Show(zh.Status, LangUtils.TranslateCond("$Bereichsverletzung"));
                        MsGridUtils.SetValue(cell, alt);
                    }
                }
            }
        }

        private void msGrid4_Click(object sender, EventArgs e) { }

        private void UpdateModbusEx() {
            if (elemHost_ModbusEx != null && elemHost_ModbusEx.Child != null && elemHost_ModbusEx.Child is GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx) {
                ((GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx)elemHost_ModbusEx.Child).ModbusExtension = m_oModbusExtension;

                if (!m_bInitHandler) {
                    ((GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx)elemHost_ModbusEx.Child).UpdateModbusData += new GProWpfCtrlLib.ModbusCfg.CtrlEditModbusEx.UpdateModbusConfig(MsgUpdateModbusConfig);
                    m_bInitHandler = true;
                }
            }
        }

        private void MsgUpdateModbusConfig(bool bEnableApplyButtonButton, bool bModified) {

            m_ctrlApplyButton.Enabled = bEnableApplyButtonButton;
            if (!b_modified)
                b_modified = bModified;
        }
    }
}
