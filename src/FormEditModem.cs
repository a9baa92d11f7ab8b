/*
 * Edits one modem object in a two-tab dialog: an editable grid of its connection and general
 * properties, and an ordered list of numbers. The constructor stores the modem, builds the
 * controls and localizes them. The Load handler fills both grids and removes the list tab when the
 * modem's Kennwerte have no "Rufnummernliste" entry. Cell edits mark their SaZahlenwert tag as
 * changed, while list actions change m_modem.Rufnummern at once; both set b_modified. Apply and OK
 * copy the changed cell values back through SaveChanges and store the current project's hardware
 * configuration. The mouse handlers set currRow and currRowIndex, and the menu actions then read
 * them.
 */
namespace IXRIRIO.GrafPro.HwForms
{
    using Crownwood.DotNetMagic.Controls;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Windows.Forms;
    using IXRIRIO;
    using IXRIRIO.ResourceManager;
    using IXRIRIO.E33_Utils;
    using IXRIRIO.GrafPro;
    using IXRIRIO.GrafPro.DataBase;
    using IXRIRIO.GrafPro.WmBibliothek;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.MSGrid;
    using TabControl = Crownwood.DotNetMagic.Controls.TabControl;
    using TabPage = Crownwood.DotNetMagic.Controls.TabPage;

    public class FormEditModem : Form
    {
        /// <summary>
        /// Set by every accepted edit; Apply and OK save only while it is true, and both reset it
        /// after storing.
        /// </summary>
        private bool b_modified = false;
        /// <summary>
        /// Row of the number list that was last right-clicked or double-clicked; its tag is the
        /// entry that EditNum and DelNum work on. Clicks on msGrid1 and the empty-list double-click
        /// do not update it.
        /// </summary>
        private IXRIRIO.MSGrid.CGridRow currRow = null;
        /// <summary>
        /// Row under the last click, or -1 when no row was hit. Both grids' mouse handlers write
        /// it, and every list action does nothing while it is negative.
        /// </summary>
        private int currRowIndex = -1;
        /// <summary>The number list's last context menu, disposed when the next one is made.</summary>
        private ContextMenuStrip m_ContextMenu = null;
        private IContainer components = null;
        /// <summary>
        /// List actions change this object directly, but grid cell values reach its properties only
        /// in SaveChanges.
        /// </summary>
        private IXRIRIO.GrafPro.WmBibliothek.XML_Modem m_modem;
        private Button m_ctrlApplyButton;
        private Button m_ctrlCancelButton;
        private Button m_ctrlOKButton;
        private CMSGrid msGrid1;
        private CMSGrid msGrid2;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;

        /// <summary>
        /// InitializeComponent must run before initForm so that the controls to be localized exist;
        /// the modem's Bezeichnung is then appended to the localized title.
        /// </summary>
        public FormEditModem(IXRIRIO.GrafPro.WmBibliothek.XML_Modem modem)
        {
            this.m_modem = modem;
            this.InitializeComponent();
            CLanguageResourceManager manager = IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager;
            manager.initForm(this);
            this.Text = this.Text + " - " + this.m_modem.Bezeichnung;
        }

        /// <summary>
        /// The new entry from NeueRufnummer is added under the key "Num" only when EditNum reports
        /// a change, so a cancelled or unchanged dialog discards it. EditNum has already set
        /// b_modified in that case. For an empty list, the double-click path sets currRowIndex to 0
        /// so that this guard passes.
        /// </summary>
        private void AddNum(object sender, EventArgs e)
        {

            if (this.currRowIndex >= 0)
            {
                IXRIRIO.E33_Utils.SaPropertyList rNum = this.m_modem.NeueRufnummer();
                if (this.EditNum(rNum))
                {
                    this.m_modem.Rufnummern.Add("Num", rNum);
                    this.UpdateMsGrid2(false);
                    this.m_ctrlApplyButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Removes the entry held in the clicked row's tag and redraws the list; when the last
        /// entry goes, UpdateMsGrid2 shows the placeholder row again.
        /// </summary>
        private void DelNum(object sender, EventArgs e)
        {
            if (this.currRowIndex >= 0)
            {
                this.m_modem.Rufnummern.Remove((IXRIRIO.E33_Utils.SaPropertyList)this.currRow.tag);
                this.UpdateMsGrid2(false);
                this.m_ctrlApplyButton.Enabled = true;
                this.b_modified = true;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Menu handler: edits the clicked row's entry in place and redraws the list only when the
        /// dialog reports a change.
        /// </summary>
        private void EditNum(object sender, EventArgs e)
        {
            if (this.currRowIndex >= 0)
            {
                if (this.EditNum((IXRIRIO.E33_Utils.SaPropertyList)this.currRow.tag))
                {
                    this.UpdateMsGrid2(false);
                    this.m_ctrlApplyButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Shows FormRufnummer on the given list and returns true only when the user presses OK and
        /// the dialog sets m_Modified; b_modified is set in the same case. No copy is made here, so
        /// the dialog works on the list object itself.
        /// </summary>
        private bool EditNum(IXRIRIO.E33_Utils.SaPropertyList rNum)
        {
            bool bChanged = false;
            FormRufnummer dlg = new FormRufnummer();
            // The same Reverse(0, 2) runs again after the dialog closes, whatever its result.
            // Because the move actions use this call to swap two neighbours, the pair leaves the
            // stored order as it was.
            rNum.Reverse(0, 2);
            dlg.m_pList = rNum;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                if (dlg.m_Modified)
                {
                    bChanged = true;
                    this.b_modified = true;
                }
            }
            IXRIRIO.E33_Utils.Exception.Func.CHECK_DISPOSE(dlg, MethodBase.GetCurrentMethod());
            rNum.Reverse(0, 2);
            return bChanged;
        }

        /// <summary>
        /// Tab titles set in InitializeComponent are replaced by translations here. Only this call
        /// passes bNew true, so the list's column headers are created once.
        /// </summary>
        private void FormEditModem_Load(object sender, EventArgs e)
        {
            this.tabPage1.Title = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("DLG_SUBTITLE_Allgemein");
            this.tabPage2.Title = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("DLG_SUBTITLE_Rufnummernliste");
            this.UpdateMsGrid1();
            this.UpdateMsGrid2(true);
            // The list grid is filled even when its tab is removed afterwards.
            if (this.m_modem.Kennwerte.Find("Rufnummernliste") == null)
            {
                this.tabControl1.TabPages.Remove(this.tabPage2);
            }
            // Disabled last, so the dialog always opens with nothing to apply.
            this.m_ctrlApplyButton.Enabled = false;
        }

        /// <summary>
        /// Only the click's Y position goes to getRowAt, so a click anywhere across a row hits it;
        /// callers treat a negative result as no row.
        /// </summary>
        private int GetCurrRowIndex(object sender, MouseEventArgs e)
        {
            CMSGrid grid = (CMSGrid)sender;
            return grid.getRowAt(e.Y);
        }

        /// <summary>
        /// Same lookup as GetCurrRowIndex, but returns the row itself, or null for a negative
        /// index.
        /// </summary>
        private IXRIRIO.MSGrid.CGridRow GetCurrRow(object sender, MouseEventArgs e)
        {
            CMSGrid grid = (CMSGrid)sender;
            int rowAt = grid.getRowAt(e.Y);
            return
                ((rowAt >= 0)
                     ? (grid.rows[rowAt])
                     : null);
        }

        /// <summary>
        /// Builds the tab control with two pages, each holding a CMSGrid with its own header, row
        /// and selection lists, plus the OK, Cancel and Apply buttons. It wires msGrid1 endCellEdit
        /// and MouseClick, msGrid2 MouseClick and MouseDoubleClick, the three button clicks and
        /// Load.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormEditModem));
            CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> columnHeaders1 = new CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            CMSGridState gridState1 = new CMSGridState();
            CNotifyList<IXRIRIO.MSGrid.CGridRow> rows1 = new CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            CNotifyList<int> selectedRowIndexes1 = new CNotifyList<int>();
            CNotifyList<IXRIRIO.MSGrid.CGridRow> selectedRows1 = new CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader> columnHeaders2 = new CNotifyList<IXRIRIO.MSGrid.CGridColumnHeader>();
            CMSGridState gridState2 = new CMSGridState();
            CNotifyList<IXRIRIO.MSGrid.CGridRow> rows2 = new CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            CNotifyList<int> selectedRowIndexes2 = new CNotifyList<int>();
            CNotifyList<IXRIRIO.MSGrid.CGridRow> selectedRows2 = new CNotifyList<IXRIRIO.MSGrid.CGridRow>();
            this.tabControl1 = new TabControl();
            this.tabPage1 = new TabPage();
            this.msGrid1 = new CMSGrid();
            this.tabPage2 = new TabPage();
            this.msGrid2 = new CMSGrid();
            this.m_ctrlCancelButton = new Button();
            this.m_ctrlApplyButton = new Button();
            this.m_ctrlOKButton = new Button();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            base.SuspendLayout();
            this.tabControl1.Appearance = VisualAppearance.MultiDocument;
            this.tabControl1.IDE2005HeaderBorder = true;
            this.tabControl1.Location = new Point(0x10, 0x10);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.OfficeDockSides = false;
            this.tabControl1.OfficeHeaderBorder = true;
            this.tabControl1.OfficeStyle = (OfficeStyle)3;
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.ShowArrows = false;
            this.tabControl1.ShowClose = false;
            this.tabControl1.ShowDropSelect = false;
            this.tabControl1.Size = new Size(0x328, 0x22c);
            this.tabControl1.TabIndex = 0;
            this.tabControl1.TabPages.AddRange(new TabPage[] { this.tabPage1, this.tabPage2 });
            this.tabControl1.TextTips = true;
            this.tabControl1.SelectionChanged += new SelectTabHandler(this.tabControl1_SelectionChanged);
            this.tabPage1.Controls.Add(this.msGrid1);
            this.tabPage1.Image = (Image)resources.GetObject("tabPage1.Image");
            this.tabPage1.InactiveBackColor = Color.Empty;
            this.tabPage1.InactiveTextBackColor = Color.Empty;
            this.tabPage1.InactiveTextColor = Color.Empty;
            this.tabPage1.Location = new Point(1, 0x18);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.SelectBackColor = Color.Empty;
            this.tabPage1.SelectTextBackColor = Color.Empty;
            this.tabPage1.SelectTextColor = Color.Empty;
            this.tabPage1.Size = new Size(0x326, 0x213);
            this.tabPage1.TabIndex = 4;
            this.tabPage1.Title = "$modAllgemeines";
            this.tabPage1.ToolTip = "Page";
            this.msGrid1.alternateRowBackColor = SystemColors.Window;
            this.msGrid1.BackColor = SystemColors.Info;
            this.msGrid1.columnHeaderHeight = 20;
            this.msGrid1.columnHeaders = columnHeaders1;
            this.msGrid1.drawBorder = true;
            this.msGrid1.focusedCellPosition = new Point(-1, -1);
            this.msGrid1.gridState = gridState1;
            this.msGrid1.highlightColor = SystemColors.Highlight;
            this.msGrid1.highlightTextColor = SystemColors.HighlightText;
            this.msGrid1.Location = new Point(0, 5);
            this.msGrid1.multiselect = false;
            this.msGrid1.Name = "msGrid1";
            this.msGrid1.rowBackColor = SystemColors.Window;
            this.msGrid1.rowHeadersWidth = 30;
            this.msGrid1.rowHeight = 0x18;
            this.msGrid1.rows = rows1;
            this.msGrid1.selectedRow = null;
            this.msGrid1.selectedRowIndex = -1;
            this.msGrid1.selectedRowIndexes = selectedRowIndexes1;
            this.msGrid1.selectedRows = selectedRows1;
            this.msGrid1.Size = new Size(0x326, 0x20b);
            this.msGrid1.TabIndex = 9;
            this.msGrid1.Text = "Bezeichnung";
            this.msGrid1.textFormatFlags = TextFormatFlags.Default;
            this.msGrid1.toolTip = null;
            this.msGrid1.toolTipText = "";
            this.msGrid1.endCellEdit += new CancelEventHandler(this.msGrid1_endCellEdit);
            this.msGrid1.MouseClick += new MouseEventHandler(this.msGrid1_MouseClick);
            this.tabPage2.Controls.Add(this.msGrid2);
            this.tabPage2.InactiveBackColor = Color.Empty;
            this.tabPage2.InactiveTextBackColor = Color.Empty;
            this.tabPage2.InactiveTextColor = Color.Empty;
            this.tabPage2.Location = new Point(1, 0x18);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.SelectBackColor = Color.Empty;
            this.tabPage2.Selected = false;
            this.tabPage2.SelectTextBackColor = Color.Empty;
            this.tabPage2.SelectTextColor = Color.Empty;
            this.tabPage2.Size = new Size(0x326, 0x213);
            this.tabPage2.TabIndex = 5;
            this.tabPage2.Title = "$Rufnummernliste";
            this.tabPage2.ToolTip = "Page";
            this.msGrid2.alternateRowBackColor = SystemColors.Window;
            this.msGrid2.BackColor = SystemColors.Info;
            this.msGrid2.columnHeaderHeight = 20;
            this.msGrid2.columnHeaders = columnHeaders2;
            this.msGrid2.drawBorder = true;
            this.msGrid2.focusedCellPosition = new Point(-1, -1);
            this.msGrid2.gridState = gridState2;
            this.msGrid2.highlightColor = SystemColors.Highlight;
            this.msGrid2.highlightTextColor = SystemColors.HighlightText;
            this.msGrid2.Location = new Point(0, 5);
            this.msGrid2.multiselect = false;
            this.msGrid2.Name = "msGrid2";
            this.msGrid2.rowBackColor = SystemColors.Window;
            this.msGrid2.rowHeadersWidth = 30;
            this.msGrid2.rowHeight = 0x18;
            this.msGrid2.rows = rows2;
            this.msGrid2.selectedRow = null;
            this.msGrid2.selectedRowIndex = -1;
            this.msGrid2.selectedRowIndexes = selectedRowIndexes2;
            this.msGrid2.selectedRows = selectedRows2;
            this.msGrid2.Size = new Size(0x326, 0x20b);
            this.msGrid2.TabIndex = 10;
            this.msGrid2.Text = "Bezeichnung";
            this.msGrid2.textFormatFlags = TextFormatFlags.Default;
            this.msGrid2.toolTip = null;
            this.msGrid2.toolTipText = "";
            this.msGrid2.MouseDoubleClick += new MouseEventHandler(this.msGrid2_MouseDoubleClick);
            this.msGrid2.MouseClick += new MouseEventHandler(this.msGrid2_MouseClick);
            this.m_ctrlCancelButton.AccessibleName = "btnCancel1";
            this.m_ctrlCancelButton.Location = new Point(0x27f, 0x242);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new Size(80, 0x17);
            this.m_ctrlCancelButton.TabIndex = 2;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            this.m_ctrlCancelButton.Click += new EventHandler(this.m_ctrlCancelButton_Click);
            this.m_ctrlApplyButton.AccessibleName = "btnApply";
            this.m_ctrlApplyButton.Location = new Point(0x2e8, 0x242);
            this.m_ctrlApplyButton.Name = "m_ctrlApplyButton";
            this.m_ctrlApplyButton.Size = new Size(80, 0x17);
            this.m_ctrlApplyButton.TabIndex = 3;
            this.m_ctrlApplyButton.Text = "Übernehmen";
            this.m_ctrlApplyButton.Click += new EventHandler(this.m_ctrlApplyButton_Click);
            this.m_ctrlOKButton.AccessibleName = "btnOK1";
            this.m_ctrlOKButton.Location = new Point(0x21a, 0x242);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new Size(80, 0x17);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new EventHandler(this.m_ctrlOKButton_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(840, 0x25b);
            base.Controls.Add(this.m_ctrlCancelButton);
            base.Controls.Add(this.m_ctrlApplyButton);
            base.Controls.Add(this.m_ctrlOKButton);
            base.Controls.Add(this.tabControl1);
            base.FormBorderStyle = FormBorderStyle.Fixed3D;
            base.Icon = (Icon)resources.GetObject("$this.Icon");
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormEditModem";
            base.ShowInTaskbar = false;
            base.SizeGripStyle = SizeGripStyle.Hide;
            base.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "FormEditModem";
            base.Load += new EventHandler(this.FormEditModem_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Does nothing while nothing is marked modified. Otherwise it writes the grid values back,
        /// stores the project's HwCfg, marks the project modified and disables itself until the
        /// next edit. Unlike OK, it does not call SaveSingleHwCfg.
        /// </summary>
        private void m_ctrlApplyButton_Click(object sender, EventArgs e)
        {
            if (this.b_modified)
            {
                this.SaveChanges();
                Anlage currentProjekt = Daten.CurrentProjekt;
                currentProjekt.HwCfg.store();
                currentProjekt.Modified = true;
                this.b_modified = false;
                this.m_ctrlApplyButton.Enabled = false;
            }
        }

        private void m_ctrlCancelButton_Click(object sender, EventArgs e)
        {
            // Closes without SaveChanges; changes already made to the modem's number list are not
            // undone here.
            base.Close();
        }

        /// <summary>
        /// Uses the same save path as Apply plus SaveSingleHwCfg for this modem, and closes whether
        /// or not anything was saved.
        /// </summary>
        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            if (this.b_modified)
            {
                this.SaveChanges();
                Anlage currentProjekt = Daten.CurrentProjekt;
                // SaveChanges has to run first so the modem's properties carry the grid values
                // when it is handed over here.
                currentProjekt.HwCfg.SaveSingleHwCfg(this.m_modem);
                currentProjekt.HwCfg.store();
                currentProjekt.Modified = true;
                this.b_modified = false;
            }
            base.Close();
        }

        /// <summary>
        /// Swaps the entry with the one after it; for example, at index 1 the list [A, B, C]
        /// becomes [A, C, B]. Grid row indexes match list positions because UpdateMsGrid2 adds rows
        /// in list order. The menu disables this on the last row.
        /// </summary>
        private void MoveDown(object sender, EventArgs e)
        {
            if (this.currRowIndex >= 0)
            {
                this.m_modem.Rufnummern.Reverse(this.currRowIndex, 2);
                this.m_ctrlApplyButton.Enabled = true;
                this.b_modified = true;
                this.UpdateMsGrid2(false);
            }
        }

        /// <summary>
        /// Swaps the entry with the one before it by starting the pair at currRowIndex - 1; for
        /// example, at index 2 the list [A, B, C] becomes [A, C, B]. The menu disables this on row
        /// 0.
        /// </summary>
        private void MoveUp(object sender, EventArgs e)
        {
            if (this.currRowIndex >= 0)
            {
                this.m_modem.Rufnummern.Reverse(this.currRowIndex - 1, 2);
                this.m_ctrlApplyButton.Enabled = true;
                this.b_modified = true;
                this.UpdateMsGrid2(false);
            }
        }

        /// <summary>
        /// The sender is the edited cell, not the grid. A cancelled edit only sets the Apply button
        /// back to match b_modified. An accepted edit counts only for cells whose tag is a
        /// SaZahlenwert.
        /// </summary>
        private void msGrid1_endCellEdit(object sender, CancelEventArgs e)
        {
            if (e.Cancel)
            {
                this.m_ctrlApplyButton.Enabled = this.b_modified;
            }
            else
            {
                IXRIRIO.MSGrid.CGridCell cell = (IXRIRIO.MSGrid.CGridCell)sender;
                if (cell.tag is IXRIRIO.E33_Utils.GrafPro.SaZahlenwert)
                {
                    IXRIRIO.MSGrid.CGridRow parentRow = cell.parentRow;
                    if (parentRow.tag is IXRIRIO.E33_Utils.SaProperty)
                    {
                        IXRIRIO.E33_Utils.SaProperty property = (IXRIRIO.E33_Utils.SaProperty)parentRow.tag;
                        // The row tag set in the col3 overload of ShowPropList identifies IP rows.
                        // For these rows the value must be "*" or pass IsIpAddr; any other value
                        // resets both the cell and the property to "*" and cancels the edit.
                        if (property.Name == "IP_CLIENT" || property.Name == "IP_SERVER")
                        {
                            string input = ((CGridTextBoxCell)cell).Value;
                            if (input != "*")
                            {
                                if (!TypeCheck.IsIpAddr(input))
                                {
                                    MessageBox.Show(LangUtils.Translate("MsgBoxIP_Ungueltig"), LangUtils.Translate("MsgBoxEingabefehler"));
                                    ((CGridTextBoxCell)cell).Value = "*";
                                    // Written straight to the property, because SaveChanges only
                                    // copies cells whose ValueChanged is set, and this path
                                    // returns before setting it.
                                    property.Wert = "*";
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                    ((IXRIRIO.E33_Utils.GrafPro.SaZahlenwert)cell.tag).ValueChanged = true;
                    // SaveChanges later looks for the ValueChanged flag set just above; b_modified
                    // is what allows Apply or OK to save at all.
                    this.b_modified = true;
                    this.m_ctrlApplyButton.Enabled = true;
                }
            }
        }

        /// <summary>
        /// A right-click on a property row stores its index in the shared currRowIndex and checks
        /// whether the row's tag is the ModemInit property.
        /// </summary>
        private void msGrid1_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.currRowIndex = this.GetCurrRowIndex(sender, e);
                if (this.currRowIndex >= 0)
                {
                    IXRIRIO.MSGrid.CGridRow row = this.msGrid1.rows[this.currRowIndex];
                    if (row.tag as IXRIRIO.E33_Utils.SaProperty != null)
                    {
                        IXRIRIO.E33_Utils.SaProperty property = (IXRIRIO.E33_Utils.SaProperty)row.tag;
                        if (property.Name == "ModemInit")
                        {
                            ContextMenuStrip strip = new ContextMenuStrip();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each right-click on a row builds a new menu and disposes the previous one. Add, Edit and
        /// Delete are always shown, along with Move up and Move down, which are enabled according
        /// to the row's position.
        /// </summary>
        private void msGrid2_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                this.currRowIndex = this.GetCurrRowIndex(sender, e);
                if (this.currRowIndex >= 0)
                {
                    // Counted from the grid's rows, so with an empty list this is 0, the
                    // placeholder row.
                    int lastRowIndex = this.msGrid2.rows.Count - 1;
                    this.currRow = this.msGrid2.rows[this.currRowIndex];
                    if (this.m_ContextMenu != null)
                    {
                        this.m_ContextMenu.Dispose();
                    }
                    ContextMenuStrip strip = this.m_ContextMenu = new ContextMenuStrip();
                    ToolStripMenuItem itemAdd = new ToolStripMenuItem(LangUtils.Translate("Dlg.Modem_AddRufnummer"), ImageLib.GetInstanceImage("16_document_gear.png"), new EventHandler(this.AddNum));
                    ToolStripMenuItem itemEdit = new ToolStripMenuItem(LangUtils.Translate("Dlg.Modem_EditRufnummer"), ImageLib.GetInstanceImage("16_document_gear.png"), new EventHandler(this.EditNum));
                    ToolStripMenuItem itemDel = new ToolStripMenuItem(LangUtils.Translate("Dlg.Modem_DelRufnummer"), ImageLib.GetInstanceImage("16_document_gear.png"), new EventHandler(this.DelNum));
                    ToolStripSeparator separator = new ToolStripSeparator();
                    ToolStripMenuItem itemUp = new ToolStripMenuItem(LangUtils.Translate("Dlg.Modem_MoveUp"), ImageLib.GetInstanceImage("16_document_gear.png"), new EventHandler(this.MoveUp));
                    ToolStripMenuItem itemDown = new ToolStripMenuItem(LangUtils.Translate("Dlg.Modem_MoveDown"), ImageLib.GetInstanceImage("16_document_gear.png"), new EventHandler(this.MoveDown));
                    // With no entries, the only row is the placeholder, whose tag is null, so only
                    // Add stays enabled.
                    if (this.m_modem.Rufnummern.Listen.Count == 0)
                    {
                        itemEdit.Enabled = itemDel.Enabled = itemUp.Enabled = itemDown.Enabled = false;
                    }
                    // Row 0 has no entry before it for MoveUp to swap with.
                    if (this.currRowIndex == 0)
                    {
                        itemUp.Enabled = false;
                    }
                    // With three rows Move down is disabled at index 2, the last row index.
                    if (this.currRowIndex >= lastRowIndex)
                    {
                        itemDown.Enabled = false;
                    }
                    if (this.currRowIndex == 0)
                    {
                        itemUp.Enabled = false;
                    }
                    strip.Items.AddRange(new ToolStripItem[] { itemAdd, itemEdit, itemDel, separator, itemUp, itemDown });
                    // The grid-relative click point is converted to screen coordinates, and the
                    // menu opens 2 pixels below and to the right of it.
                    strip.Show(((Control)sender).PointToScreen(new Point(e.X + 2, e.Y + 2)));
                }
            }
        }

        /// <summary>
        /// With an empty list, a double-click anywhere adds an entry; otherwise it edits the entry
        /// of the row under the pointer, if any.
        /// </summary>
        private void msGrid2_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (this.m_modem.Rufnummern.Count == 0)
            {
                // The placeholder row, which AddNum requires as the current row.
                this.currRowIndex = 0;
                this.AddNum(null, null);
            }
            else
            {
                this.currRowIndex = this.GetCurrRowIndex(sender, e);
                if (this.currRowIndex >= 0)
                {
                    this.currRow = this.msGrid2.rows[this.currRowIndex];
                    if (this.EditNum((IXRIRIO.E33_Utils.SaPropertyList)this.currRow.tag))
                    {
                        this.UpdateMsGrid2(false);
                        this.m_ctrlApplyButton.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Checks only the first cell of each msGrid1 row and copies its value into the
        /// SaZahlenwert's PropertyRef when ValueChanged is set. ValueChanged is not cleared here,
        /// so a later Apply writes the same values again. A SystemException in one row is ignored,
        /// and the loop continues with the next row.
        /// </summary>
        private void SaveChanges()
        {
            foreach (IXRIRIO.MSGrid.CGridRow row in this.msGrid1.rows)
            {
                try
                {
                    IXRIRIO.MSGrid.CGridCell cell = row.cells[0];
                    if (cell.tag is IXRIRIO.E33_Utils.GrafPro.SaZahlenwert)
                    {
                        IXRIRIO.E33_Utils.GrafPro.SaZahlenwert zw = (IXRIRIO.E33_Utils.GrafPro.SaZahlenwert)cell.tag;
                        if (zw.ValueChanged)
                        {
                            IXRIRIO.E33_Utils.SaProperty mProp = zw.PropertyRef;
                            if (mProp != null)
                            {
                                mProp.Wert = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.GetValue(cell);
                            }
                        }
                    }
                }
                catch (SystemException)
                {
                }
            }
        }

        /// <summary>
        /// A null list adds nothing. Each property whose SaZahlenwert Pos is "1" gets one cell. It
        /// is skipped when its DispCondition names a global flag that is false, and it has bChange
        /// cleared when the program is online and its ChangeCondition is "Offline".
        /// </summary>
        private void ShowPropList(IXRIRIO.E33_Utils.SaPropertyList pList)
        {
            if (pList != null)
            {
                foreach (IXRIRIO.E33_Utils.SaProperty property in pList)
                {
                    IXRIRIO.E33_Utils.GrafPro.SaZahlenwert mText = new IXRIRIO.E33_Utils.GrafPro.SaZahlenwert(property);
                    if (mText.Pos == "1")
                    {
                        string dispCondition = property.GetItemString("DispCondition");
                        // An empty DispCondition means the property is always shown.
                        if ((dispCondition != "") && (IXRIRIO.E33_Utils.GrafPro.Globals.GlobalFlag(dispCondition) == false))
                        {
                            continue;
                        }
                        if (IXRIRIO.E33_Utils.GrafPro.Globals.Online && (property.GetItemString("ChangeCondition") == "Offline"))
                        {
                            mText.bChange = false;
                        }
                        IXRIRIO.MSGrid.CGridCell cell = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(this.msGrid1, mText);
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same filtering as the single-argument overload, and also restricts IP cells,
        /// tags each row with its property and, when col3 is given, adds a third column.
        /// </summary>
        private void ShowPropList(IXRIRIO.E33_Utils.SaPropertyList pList, IXRIRIO.E33_Utils.SaProperty col3)
        {
            if (pList != null)
            {
                foreach (IXRIRIO.E33_Utils.SaProperty property in pList)
                {
                    IXRIRIO.E33_Utils.GrafPro.SaZahlenwert mText = new IXRIRIO.E33_Utils.GrafPro.SaZahlenwert(property);
                    if (mText.Pos == "1")
                    {
                        string dispCondition = property.GetItemString("DispCondition");
                        if ((dispCondition != "") && (IXRIRIO.E33_Utils.GrafPro.Globals.GlobalFlag(dispCondition) == false))
                        {
                            continue;
                        }
                        if (IXRIRIO.E33_Utils.GrafPro.Globals.Online && (property.GetItemString("ChangeCondition") == "Offline"))
                        {
                            mText.bChange = false;
                        }
                        IXRIRIO.MSGrid.CGridCell cell = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(this.msGrid1, mText);
                        if ((property.Name == "IP_CLIENT") || (property.Name == "IP_SERVER"))
                        {
                            ((CGridTextBoxCell)cell).allowedChars = "0123456789.*".ToCharArray();
                            ((CGridTextBoxCell)cell).maxLength = 15;
                        }
                        // msGrid1_endCellEdit reads this tag to find the property name.
                        cell.parentRow.tag = property;
                        if (col3 != null)
                        {
                            // COL3's Wert names which item of each property fills the third
                            // column; when Wert is empty, these rows get no third cell.
                            string itemKey = col3.Wert;
                            if (itemKey != "")
                            {
                                string col3Text = property.GetItemString(itemKey);
                                if (col3Text != "")
                                {
                                    col3Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond(col3Text);
                                }
                                // The last row is the one AddCell has just created for this
                                // property; the added cell is read-only and may hold an empty
                                // text.
                                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell_RO(this.msGrid1.rows[this.msGrid1.rows.Count - 1], col3Text);
                            }
                        }
                    }
                }
            }
        }

        private void tabControl1_SelectionChanged(TabControl sender, TabPage oldPage, TabPage newPage)
        {
        }

        /// <summary>
        /// Rebuilds the property grid from scratch. It adds a value column, plus a third column
        /// when Eigenschaften contains COL3. Rows from Verbindungen.ListAll() come first, then
        /// Eigenschaften, both through the col3 overload. Column widths are set after filling,
        /// before OptimizeDataColumns.
        /// </summary>
        private void UpdateMsGrid1()
        {
            this.msGrid1.beginUpdate();
            IXRIRIO.E33_Utils.GrafPro.MsGridUtils.Clear(this.msGrid1);
            IXRIRIO.E33_Utils.GrafPro.MsGridUtils.SetDefault(this.msGrid1);
            IXRIRIO.E33_Utils.GrafPro.MsGridUtils.Alternate(this.msGrid1, false);
            this.msGrid1.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("m_ctrl_EA_Bezeichnung");
            IXRIRIO.MSGrid.CGridColumnHeader headerWert = new IXRIRIO.MSGrid.CGridColumnHeader(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("m_ctrl_EA_Wert"));
            headerWert.minWidth = 150;
            this.msGrid1.columnHeaders.Add(headerWert);
            IXRIRIO.E33_Utils.SaProperty col3 = null;
            IXRIRIO.MSGrid.CGridColumnHeader headerCol3 = null;
            // Find is tried only on a non-empty list; otherwise col3 stays null and no third
            // column is added.
            if ((this.m_modem.Eigenschaften != null) && (this.m_modem.Eigenschaften.Count > 0))
            {
                col3 = this.m_modem.Eigenschaften.Find("COL3");
                if (col3 != null)
                {                        
                    headerCol3 = new IXRIRIO.MSGrid.CGridColumnHeader(IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond(col3.Bezeichnung));
                    headerCol3.minWidth = 300;
                    headerCol3.maxWidth = 700;
                    this.msGrid1.columnHeaders.Add(headerCol3);
                }
            }
            this.ShowPropList(this.m_modem.Verbindungen.ListAll(), col3);
            this.ShowPropList(this.m_modem.Eigenschaften, col3);
            this.msGrid1.rowHeadersWidth = 160;
            this.msGrid1.columnHeaders[0].minWidth = 200;
            this.msGrid1.columnHeaders[0].maxWidth = 700;
            IXRIRIO.E33_Utils.GrafPro.MsGridUtils.OptimizeDataColumns(this.msGrid1);
            this.msGrid1.endUpdate();
        }

        /// <summary>
        /// When bNew is true, the IP, number and name column headers are set up; every call then
        /// refills the rows from Listen in order. Each row header is the zero-based index, and each
        /// tag is the entry, so two entries give rows "0" and "1".
        /// </summary>
        private void UpdateMsGrid2(bool bNew)
        {
            if (bNew)
            {
                this.msGrid2.beginUpdate();
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.SetDefault(this.msGrid2);
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.Alternate(this.msGrid2, false);
                this.msGrid2.Text = IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond("Index");
                this.msGrid2.rowHeadersWidth = 100;
                IXRIRIO.MSGrid.CGridColumnHeader headerIp = new IXRIRIO.MSGrid.CGridColumnHeader(IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("DLG_TITLE_IP_Adresse"));
                headerIp.minWidth = 150;
                this.msGrid2.columnHeaders.Add(headerIp);
                IXRIRIO.MSGrid.CGridColumnHeader headerRufnummer = new IXRIRIO.MSGrid.CGridColumnHeader(IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond("$Modem_Dlg_Rufnummer"));
                headerRufnummer.minWidth = 150;
                this.msGrid2.columnHeaders.Add(headerRufnummer);
                IXRIRIO.MSGrid.CGridColumnHeader headerName = new IXRIRIO.MSGrid.CGridColumnHeader(IXRIRIO.E33_Utils.GrafPro.LangUtils.TranslateCond("$Modem_Dlg_Name"));
                headerName.minWidth = 150;
                this.msGrid2.columnHeaders.Add(headerName);
                this.msGrid2.endUpdate();
            }
            // The header block above runs only when bNew is true; this part of the method runs on
            // every call.
            IXRIRIO.E33_Utils.GrafPro.MsGridUtils.ClearData(this.msGrid2);
            this.msGrid2.beginUpdate();
            int index = 0;
            foreach (IXRIRIO.E33_Utils.ListObject entry in this.m_modem.Rufnummern.Listen)
            {
                IXRIRIO.E33_Utils.SaPropertyList rNum = entry.MyObject as IXRIRIO.E33_Utils.SaPropertyList;
                IXRIRIO.MSGrid.CGridRow row = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddRow(this.msGrid2, index.ToString());
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(row, rNum.GetValue("IP"));
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(row, rNum.GetValue("Rufnummer"));
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(row, rNum.GetValue("Name"));
                row.tag = rNum;
                index++;
            }
            // An empty list gets one placeholder row with the "new" text in the IP column, an
            // empty header and no tag. The double-click and menu handlers rely on this row being
            // present.
            if (this.msGrid2.rows.Count == 0)
            {
                IXRIRIO.MSGrid.CGridRow placeholder = IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddRow(this.msGrid2, "");
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(placeholder, IXRIRIO.E33_Utils.GrafPro.LangUtils.Translate("GrafPro.MsGridTextNew"));
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(placeholder, "");
                IXRIRIO.E33_Utils.GrafPro.MsGridUtils.AddCell(placeholder, "");
            }
            this.msGrid2.endUpdate();
        }
    }
}
