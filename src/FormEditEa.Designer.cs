namespace IXRIRIO.GrafPro.HwForms
{
  partial class FormEditEa
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEditEa));
      MSGrid.CNotifyList<MSGrid.CGridColumnHeader> cNotifyList1 = new MSGrid.CNotifyList<MSGrid.CGridColumnHeader>();
      MSGrid.CMSGridState cmsGridState1 = new MSGrid.CMSGridState();
      MSGrid.CNotifyList<MSGrid.CGridRow> cNotifyList2 = new MSGrid.CNotifyList<MSGrid.CGridRow>();
      MSGrid.CNotifyList<int> cNotifyList3 = new MSGrid.CNotifyList<int>();
      MSGrid.CNotifyList<MSGrid.CGridRow> cNotifyList4 = new MSGrid.CNotifyList<MSGrid.CGridRow>();
      MSGrid.CNotifyList<MSGrid.CGridColumnHeader> cNotifyList5 = new MSGrid.CNotifyList<MSGrid.CGridColumnHeader>();
      MSGrid.CMSGridState cmsGridState2 = new MSGrid.CMSGridState();
      MSGrid.CNotifyList<MSGrid.CGridRow> cNotifyList6 = new MSGrid.CNotifyList<MSGrid.CGridRow>();
      MSGrid.CNotifyList<int> cNotifyList7 = new MSGrid.CNotifyList<int>();
      MSGrid.CNotifyList<MSGrid.CGridRow> cNotifyList8 = new MSGrid.CNotifyList<MSGrid.CGridRow>();
      this.m_ctrlCancelButton = new System.Windows.Forms.Button();
      this.m_ctrlOKButton = new System.Windows.Forms.Button();
      this.gBKanal = new System.Windows.Forms.GroupBox();
      this.piccheck = new System.Windows.Forms.PictureBox();
      this.piclinkCheck = new System.Windows.Forms.PictureBox();
      this.tabControl1 = new Crownwood.DotNetMagic.Controls.TabControl();
      this.tabPage1 = new Crownwood.DotNetMagic.Controls.TabPage();
      this.msGrid1 = new IXRIRIO.MSGrid.CMSGrid();
      this.tabPage2 = new Crownwood.DotNetMagic.Controls.TabPage();
      this.msGrid2 = new IXRIRIO.MSGrid.CMSGrid();
      this.valKnoten = new System.Windows.Forms.Label();
      this.valKlemme = new System.Windows.Forms.Label();
      this.lbKlemme = new System.Windows.Forms.Label();
      this.lbKanal = new System.Windows.Forms.Label();
      this.valKanal = new System.Windows.Forms.Label();
      this.valLogAdr = new System.Windows.Forms.Label();
      this.lbAdr = new System.Windows.Forms.Label();
      this.valGeraet = new System.Windows.Forms.Label();
      this.valKanalname = new System.Windows.Forms.Label();
      this.picLnk = new System.Windows.Forms.PictureBox();
      this.hdlist_1 = new System.Windows.Forms.ComboBox();
      this.m_ctrlApplyButton = new System.Windows.Forms.Button();
      this.btnPrev = new System.Windows.Forms.Button();
      this.btnNext = new System.Windows.Forms.Button();
      this.gBKanal.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.piccheck)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.piclinkCheck)).BeginInit();
      this.tabControl1.SuspendLayout();
      this.tabPage1.SuspendLayout();
      this.tabPage2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.picLnk)).BeginInit();
      this.SuspendLayout();
      // 
      // m_ctrlCancelButton
      // 
      this.m_ctrlCancelButton.BackColor = System.Drawing.SystemColors.Control;
      this.m_ctrlCancelButton.CausesValidation = false;
      this.m_ctrlCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.m_ctrlCancelButton.Location = new System.Drawing.Point(457, 450);
      this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
      this.m_ctrlCancelButton.Size = new System.Drawing.Size(80, 24);
      this.m_ctrlCancelButton.TabIndex = 2;
      this.m_ctrlCancelButton.Text = "Abbrechen";
      this.m_ctrlCancelButton.UseVisualStyleBackColor = false;
      this.m_ctrlCancelButton.Click += new System.EventHandler(this.btnEsc_Click);
      // 
      // m_ctrlOKButton
      // 
      this.m_ctrlOKButton.BackColor = System.Drawing.SystemColors.Control;
      this.m_ctrlOKButton.Location = new System.Drawing.Point(350, 450);
      this.m_ctrlOKButton.Name = "m_ctrlOKButton";
      this.m_ctrlOKButton.Size = new System.Drawing.Size(80, 24);
      this.m_ctrlOKButton.TabIndex = 1;
      this.m_ctrlOKButton.Text = "OK";
      this.m_ctrlOKButton.UseVisualStyleBackColor = false;
      this.m_ctrlOKButton.Click += new System.EventHandler(this.btnOK_Click);
      // 
      // gBKanal
      // 
      this.gBKanal.Controls.Add(this.piccheck);
      this.gBKanal.Controls.Add(this.piclinkCheck);
      this.gBKanal.Controls.Add(this.tabControl1);
      this.gBKanal.Controls.Add(this.valKnoten);
      this.gBKanal.Controls.Add(this.valKlemme);
      this.gBKanal.Controls.Add(this.lbKlemme);
      this.gBKanal.Controls.Add(this.lbKanal);
      this.gBKanal.Controls.Add(this.valKanal);
      this.gBKanal.Controls.Add(this.valLogAdr);
      this.gBKanal.Controls.Add(this.lbAdr);
      this.gBKanal.Controls.Add(this.valGeraet);
      this.gBKanal.Controls.Add(this.valKanalname);
      this.gBKanal.Controls.Add(this.picLnk);
      this.gBKanal.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.gBKanal.Location = new System.Drawing.Point(8, 8);
      this.gBKanal.Name = "gBKanal";
      this.gBKanal.Size = new System.Drawing.Size(624, 430);
      this.gBKanal.TabIndex = 0;
      this.gBKanal.TabStop = false;
      this.gBKanal.Text = "Kanal Eigenschaften";
      // 
      // piccheck
      // 
      this.piccheck.Image = ((System.Drawing.Image)(resources.GetObject("piccheck.Image")));
      this.piccheck.Location = new System.Drawing.Point(585, 24);
      this.piccheck.Name = "piccheck";
      this.piccheck.Size = new System.Drawing.Size(32, 32);
      this.piccheck.TabIndex = 55;
      this.piccheck.TabStop = false;
      // 
      // piclinkCheck
      // 
      this.piclinkCheck.Image = ((System.Drawing.Image)(resources.GetObject("piclinkCheck.Image")));
      this.piclinkCheck.Location = new System.Drawing.Point(585, 24);
      this.piclinkCheck.Name = "piclinkCheck";
      this.piclinkCheck.Size = new System.Drawing.Size(32, 32);
      this.piclinkCheck.TabIndex = 54;
      this.piclinkCheck.TabStop = false;
      // 
      // tabControl1
      // 
      this.tabControl1.Appearance = Crownwood.DotNetMagic.Controls.VisualAppearance.MultiDocument;
      this.tabControl1.IDE2005HeaderBorder = true;
      this.tabControl1.Location = new System.Drawing.Point(10, 90);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.OfficeDockSides = false;
      this.tabControl1.OfficeHeaderBorder = true;
      this.tabControl1.OfficeStyle = Crownwood.DotNetMagic.Controls.OfficeStyle.DarkWhite;
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.ShowArrows = false;
      this.tabControl1.ShowClose = false;
      this.tabControl1.ShowDropSelect = false;
      this.tabControl1.Size = new System.Drawing.Size(608, 330);
      this.tabControl1.TabIndex = 0;
      this.tabControl1.TabPages.AddRange(new Crownwood.DotNetMagic.Controls.TabPage[] {
            this.tabPage1,
            this.tabPage2});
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
      this.tabPage1.SelectTextBackColor = System.Drawing.Color.Empty;
      this.tabPage1.SelectTextColor = System.Drawing.Color.Empty;
      this.tabPage1.Size = new System.Drawing.Size(606, 305);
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
      this.msGrid1.Size = new System.Drawing.Size(606, 305);
      this.msGrid1.TabIndex = 0;
      this.msGrid1.Text = "msGrid1";
      this.msGrid1.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.msGrid1.toolTip = null;
      this.msGrid1.toolTipText = "";
      this.msGrid1.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid_beginCellEdit);
      this.msGrid1.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.msGrid_cellValueChanged);
      this.msGrid1.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid_endCellEdit);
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
      this.tabPage2.Size = new System.Drawing.Size(606, 305);
      this.tabPage2.TabIndex = 5;
      this.tabPage2.Title = "Einstellungen";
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
      this.msGrid2.Size = new System.Drawing.Size(606, 305);
      this.msGrid2.TabIndex = 0;
      this.msGrid2.Text = "msGrid2";
      this.msGrid2.textFormatFlags = System.Windows.Forms.TextFormatFlags.Default;
      this.msGrid2.toolTip = null;
      this.msGrid2.toolTipText = "";
      this.msGrid2.beginCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid_beginCellEdit);
      this.msGrid2.cellValueChanged += new System.ComponentModel.CancelEventHandler(this.msGrid_cellValueChanged);
      this.msGrid2.endCellEdit += new System.ComponentModel.CancelEventHandler(this.msGrid_endCellEdit);
      this.msGrid2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.msGrid_MouseDown);
      // 
      // valKnoten
      // 
      this.valKnoten.Location = new System.Drawing.Point(6, 72);
      this.valKnoten.Name = "valKnoten";
      this.valKnoten.Size = new System.Drawing.Size(429, 16);
      this.valKnoten.TabIndex = 0;
      this.valKnoten.Text = "Knoten ...";
      // 
      // valKlemme
      // 
      this.valKlemme.Location = new System.Drawing.Point(512, 48);
      this.valKlemme.Name = "valKlemme";
      this.valKlemme.Size = new System.Drawing.Size(67, 16);
      this.valKlemme.TabIndex = 33;
      this.valKlemme.Text = "-";
      // 
      // lbKlemme
      // 
      this.lbKlemme.Location = new System.Drawing.Point(417, 48);
      this.lbKlemme.Name = "lbKlemme";
      this.lbKlemme.Size = new System.Drawing.Size(89, 16);
      this.lbKlemme.TabIndex = 6;
      this.lbKlemme.Text = "Klemme";
      // 
      // lbKanal
      // 
      this.lbKanal.BackColor = System.Drawing.SystemColors.ControlLight;
      this.lbKanal.Location = new System.Drawing.Point(6, 48);
      this.lbKanal.Name = "lbKanal";
      this.lbKanal.Size = new System.Drawing.Size(55, 16);
      this.lbKanal.TabIndex = 4;
      this.lbKanal.Text = "Kanal";
      // 
      // valKanal
      // 
      this.valKanal.Location = new System.Drawing.Point(72, 48);
      this.valKanal.Name = "valKanal";
      this.valKanal.Size = new System.Drawing.Size(40, 16);
      this.valKanal.TabIndex = 30;
      this.valKanal.Text = "-";
      // 
      // valLogAdr
      // 
      this.valLogAdr.Location = new System.Drawing.Point(512, 24);
      this.valLogAdr.Name = "valLogAdr";
      this.valLogAdr.Size = new System.Drawing.Size(67, 16);
      this.valLogAdr.TabIndex = 3;
      this.valLogAdr.Text = "... Adresse ...";
      // 
      // lbAdr
      // 
      this.lbAdr.Location = new System.Drawing.Point(417, 24);
      this.lbAdr.Name = "lbAdr";
      this.lbAdr.Size = new System.Drawing.Size(89, 16);
      this.lbAdr.TabIndex = 2;
      this.lbAdr.Text = "Adresse";
      // 
      // valGeraet
      // 
      this.valGeraet.Location = new System.Drawing.Point(6, 24);
      this.valGeraet.Name = "valGeraet";
      this.valGeraet.Size = new System.Drawing.Size(196, 16);
      this.valGeraet.TabIndex = 1;
      this.valGeraet.Text = "Gerät ...";
      // 
      // valKanalname
      // 
      this.valKanalname.Location = new System.Drawing.Point(122, 48);
      this.valKanalname.Name = "valKanalname";
      this.valKanalname.Size = new System.Drawing.Size(80, 16);
      this.valKanalname.TabIndex = 5;
      this.valKanalname.Text = "...Kanal...";
      // 
      // picLnk
      // 
      this.picLnk.Image = ((System.Drawing.Image)(resources.GetObject("picLnk.Image")));
      this.picLnk.Location = new System.Drawing.Point(585, 24);
      this.picLnk.Name = "picLnk";
      this.picLnk.Size = new System.Drawing.Size(32, 32);
      this.picLnk.TabIndex = 39;
      this.picLnk.TabStop = false;
      // 
      // hdlist_1
      // 
      this.hdlist_1.Location = new System.Drawing.Point(568, 66);
      this.hdlist_1.Name = "hdlist_1";
      this.hdlist_1.Size = new System.Drawing.Size(144, 21);
      this.hdlist_1.TabIndex = 49;
      // 
      // m_ctrlApplyButton
      // 
      this.m_ctrlApplyButton.BackColor = System.Drawing.SystemColors.Control;
      this.m_ctrlApplyButton.Enabled = false;
      this.m_ctrlApplyButton.Location = new System.Drawing.Point(553, 450);
      this.m_ctrlApplyButton.Name = "m_ctrlApplyButton";
      this.m_ctrlApplyButton.Size = new System.Drawing.Size(80, 24);
      this.m_ctrlApplyButton.TabIndex = 3;
      this.m_ctrlApplyButton.Text = "Übernehmen";
      this.m_ctrlApplyButton.UseVisualStyleBackColor = false;
      this.m_ctrlApplyButton.Click += new System.EventHandler(this.m_ctrlApplyButton_Click);
      // 
      // btnPrev
      // 
      this.btnPrev.Location = new System.Drawing.Point(41, 450);
      this.btnPrev.Name = "btnPrev";
      this.btnPrev.Size = new System.Drawing.Size(28, 23);
      this.btnPrev.TabIndex = 4;
      this.btnPrev.Text = "<";
      this.btnPrev.UseVisualStyleBackColor = true;
      this.btnPrev.Click += new System.EventHandler(this.btnPrev_Click);
      // 
      // btnNext
      // 
      this.btnNext.Location = new System.Drawing.Point(92, 450);
      this.btnNext.Name = "btnNext";
      this.btnNext.Size = new System.Drawing.Size(28, 23);
      this.btnNext.TabIndex = 5;
      this.btnNext.Text = ">";
      this.btnNext.UseVisualStyleBackColor = true;
      this.btnNext.Click += new System.EventHandler(this.btnNext_Click);
      // 
      // FormEditEa
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.BackColor = System.Drawing.SystemColors.ControlLight;
      this.ClientSize = new System.Drawing.Size(644, 485);
      this.Controls.Add(this.btnNext);
      this.Controls.Add(this.btnPrev);
      this.Controls.Add(this.m_ctrlApplyButton);
      this.Controls.Add(this.m_ctrlOKButton);
      this.Controls.Add(this.m_ctrlCancelButton);
      this.Controls.Add(this.gBKanal);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.KeyPreview = true;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "FormEditEa";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Edit Dialog";
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormEditEa_FormClosing);
      this.Load += new System.EventHandler(this.FormEditEa_Load);
      this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.FormEditEa_KeyUp);
      this.gBKanal.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.piccheck)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.piclinkCheck)).EndInit();
      this.tabControl1.ResumeLayout(false);
      this.tabPage1.ResumeLayout(false);
      this.tabPage2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.picLnk)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.Button m_ctrlCancelButton;
    private System.Windows.Forms.Button m_ctrlOKButton;
    private System.Windows.Forms.Label valGeraet;
    private System.Windows.Forms.Label lbAdr;
    private System.Windows.Forms.Label valLogAdr;
    private System.Windows.Forms.Label valKanal;
    private System.Windows.Forms.Label lbKlemme;
    private System.Windows.Forms.Label valKlemme;
    private System.Windows.Forms.Label valKanalname;
    private System.Windows.Forms.GroupBox gBKanal;
    private System.Windows.Forms.Label valKnoten;
    private System.Windows.Forms.Label lbKanal;
    private System.Windows.Forms.ComboBox hdlist_1;
    private System.Windows.Forms.PictureBox picLnk;
    private System.Windows.Forms.Button m_ctrlApplyButton;

    private Crownwood.DotNetMagic.Controls.TabControl tabControl1;
    private Crownwood.DotNetMagic.Controls.TabPage tabPage1;
    private MSGrid.CMSGrid msGrid1;
    private Crownwood.DotNetMagic.Controls.TabPage tabPage2;
    private MSGrid.CMSGrid msGrid2;
    private System.Windows.Forms.Button btnPrev;
    private System.Windows.Forms.Button btnNext;
    private System.Windows.Forms.PictureBox piclinkCheck;
    private System.Windows.Forms.PictureBox piccheck;
  }
}
