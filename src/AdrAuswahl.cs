/*
 * Lets the user pick one address string from a list. The caller passes the entries through Liste
 * and may set Nummer first, so that a matching entry is preselected when the form loads. Clicking
 * OK or double-clicking the list copies the selected entry into Nummer and closes the form. If
 * nothing is selected, Nummer keeps its earlier value, so the caller reads it after the dialog has
 * closed.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXRIRIO.GrafPro.ProjektFile;
using IXRIRIO.E33_Utils.GrafPro;

namespace IXRIRIO.GrafPro.HwForms
{
    public class AdrAuswahl : Form
    {
        private System.Windows.Forms.Button m_ctrlOKButton;
        private System.Windows.Forms.ListBox AdrList;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Must be set through Liste before the form loads, since the load handler enumerates it.
        /// </summary>
        ArrayList           m_List       = null;
        /// <summary>
        /// Carries both the preselection passed in and the result read back through Nummer; an
        /// empty string means nothing is preselected.
        /// </summary>
        string              strLogAdr    = "";

        #region Funktionen

        public AdrAuswahl()
        {
            InitializeComponent();
            IXRIRIO.ResourceManager.CLanguageResourceManager Manager = LangUtils.Manager;
            Manager.initForm(this);     // Alle Controls umsetzen
        }

        public ArrayList Liste {
            set { m_List = value; }
        }
        #endregion

        #region Eventhandling
        private void AdrAuswahl_Load(object sender, EventArgs e)
        {
            // Items keep the list's order; the foreach casts each element to string, so every
            // entry must be a string.
            foreach (string adr in m_List) AdrList.Items.Add(adr);
            if(strLogAdr.Length > 0)
            {
                // FindStringExact selects the item equal to the text, ignoring case. With "1",
                // "1" is selected, not an earlier "12".
                int index = AdrList.FindStringExact(strLogAdr);
                if (index >= 0) AdrList.SelectedIndex = index;
            }
        }
        #endregion

        private void AdrList_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
        public string Nummer {
            get { return strLogAdr; }
            set { strLogAdr = value; }
        }

        private void Save()
        {
            int nIndex = AdrList.SelectedIndex;
            // With no selection the method returns, and Nummer keeps the value it had when the
            // dialog opened.
            if (nIndex < 0) return;
            strLogAdr = AdrList.Items[nIndex].ToString();
        }

        private void m_ctrlOkButton_Click(object sender, EventArgs e)
        {
            Save();
            this.Close();
        }

        private void AdrList_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            Save();
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.AdrList = new System.Windows.Forms.ListBox();
            this.m_ctrlOKButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // AdrList
            // 
            this.AdrList.FormattingEnabled = true;
            this.AdrList.Location = new System.Drawing.Point(12, 12);
            this.AdrList.Name = "AdrList";
            this.AdrList.ScrollAlwaysVisible = true;
            this.AdrList.Size = new System.Drawing.Size(89, 420);
            this.AdrList.TabIndex = 0;
            this.AdrList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.AdrList_MouseDoubleClick);
            this.AdrList.SelectedIndexChanged += new System.EventHandler(this.AdrList_SelectedIndexChanged);
            // 
            // m_ctrlOKButton
            // 
            this.m_ctrlOKButton.Location = new System.Drawing.Point(12, 438);
            this.m_ctrlOKButton.Name = "m_ctrlOKButton";
            this.m_ctrlOKButton.Size = new System.Drawing.Size(86, 27);
            this.m_ctrlOKButton.TabIndex = 1;
            this.m_ctrlOKButton.Text = "button1";
            this.m_ctrlOKButton.UseVisualStyleBackColor = true;
            this.m_ctrlOKButton.Click += new System.EventHandler(this.m_ctrlOkButton_Click);
            // 
            // AdrAuswahl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(116, 464);
            this.Controls.Add(this.m_ctrlOKButton);
            this.Controls.Add(this.AdrList);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AdrAuswahl";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AdrAuswahl";
            this.Load += new System.EventHandler(this.AdrAuswahl_Load);
            this.ResumeLayout(false);
        }
    }
}
