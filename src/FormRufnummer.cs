/*
 * Shows one modem number entry as a one-column grid with a row per property of m_pList, and writes
 * edited values back when OK is pressed. Editing a cell marks its row's wrapper as changed and
 * sets m_Modified; OK copies only the marked rows into their properties. The grid is filled in the
 * Load handler, so m_pList must be set before the dialog is shown.
 */
namespace IXRIRIO.GrafPro.HwForms
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using IXRIRIO.ResourceManager;
    using IXRIRIO.E33_Utils;
    using IXRIRIO.E33_Utils.GrafPro;
    using IXRIRIO.MSGrid;

    /// <summary>
    /// Edits one entry of a modem's number list: one grid row per property of m_pList (IP,
    /// Rufnummer and Name, in the order the caller passes them). OK writes the changed values into
    /// the list and closes with DialogResult.OK; m_Modified tells whether a value was changed.
    /// </summary>
    public class FormRufnummer : Form
    {
        public IXRIRIO.E33_Utils.SaPropertyList m_pList = null;
        /// <summary>
        /// Set when an edit ends, not on OK, so it can also be true after Cancel.
        /// </summary>
        public bool m_Modified = false;
        private CMSGrid msGrid1;
        private Button m_ctrlOKButton;
        private Button m_ctrlCancelButton;

        public FormRufnummer()
        {
            this.InitializeComponent();
            CLanguageResourceManager manager = LangUtils.Manager;
            manager.initForm(this);
        }

        private void InitializeComponent()
        {
            this.msGrid1 = new CMSGrid();
            this.m_ctrlOKButton = new Button();
            this.m_ctrlCancelButton = new Button();
            base.SuspendLayout();
            this.msGrid1.BackColor = SystemColors.Info;
            this.msGrid1.columnHeaderHeight = 20;
            this.msGrid1.drawBorder = true;
            this.msGrid1.Location = new Point(8, 8);
            this.msGrid1.multiselect = false;
            this.msGrid1.Name = "msGrid1";
            this.msGrid1.rowHeadersWidth = 30;
            this.msGrid1.rowHeight = 0x18;
            this.msGrid1.Size = new Size(404, 118);
            this.msGrid1.TabIndex = 0;
            this.msGrid1.Text = "Bezeichnung";
            this.msGrid1.endCellEdit += new CancelEventHandler(this.msGrid1_endCellEdit);
            this.m_ctrlOKButton.Location = new Point(246, 134);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new Size(80, 0x17);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "OK";
            this.m_ctrlOKButton.Click += new EventHandler(this.m_ctrlOKButton_Click);
            this.m_ctrlCancelButton.DialogResult = DialogResult.Cancel;
            this.m_ctrlCancelButton.Location = new Point(332, 134);
            this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
            this.m_ctrlCancelButton.Size = new Size(80, 0x17);
            this.m_ctrlCancelButton.TabIndex = 2;
            this.m_ctrlCancelButton.Text = "Abbrechen";
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.m_ctrlCancelButton;
            base.ClientSize = new Size(420, 165);
            base.Controls.Add(this.msGrid1);
            base.Controls.Add(this.m_ctrlOKButton);
            base.Controls.Add(this.m_ctrlCancelButton);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "FormRufnummer";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "FormRufnummer";
            base.Load += new EventHandler(this.FormRufnummer_Load);
            base.ResumeLayout(false);
        }

        private void FormRufnummer_Load(object sender, EventArgs e)
        {
            this.msGrid1.beginUpdate();
            MsGridUtils.Clear(this.msGrid1);
            MsGridUtils.SetDefault(this.msGrid1);
            this.msGrid1.Text = LangUtils.Translate("m_ctrl_EA_Bezeichnung");
            CGridColumnHeader header = new CGridColumnHeader(LangUtils.Translate("m_ctrl_EA_Wert"));
            header.minWidth = 200;
            this.msGrid1.columnHeaders.Add(header);
            // A null list leaves the grid with its header only.
            if (this.m_pList != null)
            {
                foreach (IXRIRIO.E33_Utils.SaProperty property in this.m_pList)
                {
                    // Each row keeps its property in an SaZahlenwert wrapper, which is how OK
                    // finds the property again.
                    MsGridUtils.AddCell(this.msGrid1, new SaZahlenwert(property));
                }
            }
            this.msGrid1.rowHeadersWidth = 120;
            MsGridUtils.OptimizeDataColumns(this.msGrid1);
            this.msGrid1.endUpdate();
        }

        private void msGrid1_endCellEdit(object sender, CancelEventArgs e)
        {
            // A cancelled edit marks nothing.
            if (e.Cancel) return;
            IXRIRIO.MSGrid.CGridCell cell = (IXRIRIO.MSGrid.CGridCell)sender;
            if (cell.tag is SaZahlenwert)
            {
                ((SaZahlenwert)cell.tag).ValueChanged = true;
                this.m_Modified = true;
            }
        }

        private void m_ctrlOKButton_Click(object sender, EventArgs e)
        {
            // Only the changed values go into the list, so Cancel leaves the entry as it was.
            foreach (IXRIRIO.MSGrid.CGridRow row in this.msGrid1.rows)
            {
                // Rows whose first cell carries no wrapper are skipped.
                SaZahlenwert tag = row.cells[0].tag as SaZahlenwert;
                if (tag != null && tag.ValueChanged)
                {
                    tag.PropertyRef.Wert = MsGridUtils.GetValue(row.cells[0]);
                }
            }
            // The OK button has no DialogResult of its own, so it is set here before closing.
            base.DialogResult = DialogResult.OK;
            base.Close();
        }
    }
}
