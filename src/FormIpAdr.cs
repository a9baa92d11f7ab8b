/*
 * A modal dialog for editing one IP address: the constructor stores the starting address, and the
 * control's Load handler puts it into the field. Field edits arm a question on close. OK checks
 * that the address parses and is not already held by a station's CPU, then stores it and closes.
 * Cancel closes without storing. Callers read IpAdresse, Modified and DlgResult after the dialog
 * closes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Net;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;

namespace IXRIRIO.GrafPro.HwForms
{
	public class FormIpAdr : System.Windows.Forms.Form
	{
        private IPAddressControlLib.IPAddressControl ipAddressControl1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnEsc;

        public IXRIRIO.GrafPro.WmBibliothek.XML_Geraet XmlGeraet	{
            get;
            set;
        }

        private string m_ipAdr = "";
        /// <summary>
        /// Set by field edits and by SaveData. Cleared when the control loads and by Cancel.
        /// </summary>
        private bool m_modified = false;
        /// <summary>
        /// Set by every field edit. Cleared by OK, Cancel and an error message. OnClosing asks the
        /// question only while this is true.
        /// </summary>
        private bool m_ask = false;
        /// <summary>
        /// Read through DlgResult instead of Form.DialogResult. It is OK only when btnOk_Click
        /// closes the dialog, and Abort after Cancel or an error, even though btnEsc sets the
        /// form's DialogResult to Cancel.
        /// </summary>
        private DialogResult m_dlgRes = DialogResult.None;


        private System.ComponentModel.Container components = null;

		public FormIpAdr(string ipAdr)
		{
            // Stored before InitializeComponent, because ipAddressControl1_Load copies it into the
            // field when the control loads.
            m_ipAdr = ipAdr;

			InitializeComponent();

            Text = LangUtils.Translate("DLG_TITLE_IP_Adresse_aendern");
            btnOK.Text = LangUtils.Translate("m_ctrlOKButton");
            btnEsc.Text = LangUtils.Translate("m_ctrlCancelButton");
        }

        public string IpAdresse
        {
            get { return m_ipAdr; }
            set { m_ipAdr = value; }
        }

        public bool Modified
        {
            get { return m_modified; }
        }

        public DialogResult DlgResult
        {
            get { return m_dlgRes; }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
            this.ipAddressControl1 = new IPAddressControlLib.IPAddressControl();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnEsc = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // ipAddressControl1
            // 
            this.ipAddressControl1.BackColor = System.Drawing.SystemColors.Window;
            this.ipAddressControl1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.ipAddressControl1.Location = new System.Drawing.Point(29, 18);
            this.ipAddressControl1.Name = "ipAddressControl1";
            this.ipAddressControl1.ReadOnly = false;
            this.ipAddressControl1.Size = new System.Drawing.Size(200, 25);
            this.ipAddressControl1.TabIndex = 0;
            this.ipAddressControl1.FieldChangedEvent += new IPAddressControlLib.FieldChangedEventHandler(this.ipAddressControl1_FieldChangedEvent);
            this.ipAddressControl1.Load += new System.EventHandler(this.ipAddressControl1_Load);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(29, 55);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(90, 27);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // btnEsc
            // 
            this.btnEsc.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnEsc.Location = new System.Drawing.Point(139, 55);
            this.btnEsc.Name = "btnEsc";
            this.btnEsc.Size = new System.Drawing.Size(90, 27);
            this.btnEsc.TabIndex = 2;
            this.btnEsc.Text = "Abbrechen";
            this.btnEsc.Click += new System.EventHandler(this.btnEsc_Click);
            // 
            // FormIpAdr
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.CancelButton = this.btnEsc;
            this.ClientSize = new System.Drawing.Size(256, 85);
            this.Controls.Add(this.btnEsc);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.ipAddressControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormIpAdr";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "IP Adresse";
            this.ResumeLayout(false);

		}
		#endregion
		
		private void SaveData()
		{
            // The field text replaces the stored address. Clearing m_ask lets the following Close
            // skip the question.
            m_ipAdr = ipAddressControl1.Text;
            m_modified = true;
            m_ask = false;
        }

		private void ipAddressControl1_Load(object sender, System.EventArgs e)
		{
            ipAddressControl1.Text = m_ipAdr;
            // Resets the flag so that the starting address shown in the field does not count as an
            // edit.
            m_modified = false;
        }

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if (m_ask)
			{
                DialogResult ret = MessageBox.Show( LangUtils.Translate("MsgBox.Frage.AenderungenUebernehmen"),
                                                    LangUtils.Translate("DLG_TITLE_IP_Adresse_aendern"),
                                                    MessageBoxButtons.YesNoCancel);
                switch (ret)
                {
                    case DialogResult.Yes:
                        // Yes takes the address as OK does, once this close is over: OK checks it
                        // and closes the dialog, or keeps it open after its error message.
                        e.Cancel = true;
                        BeginInvoke(new MethodInvoker(btnOK.PerformClick));
                        break;
                    // No closes without storing anything, so IpAdresse keeps its old value.
                    case DialogResult.No:
                        break;
                    // Cancel, or any other answer, keeps the dialog open with the edit still in
                    // the field.
                    case DialogResult.Cancel:
                    default:
                        e.Cancel = true;
                        break;
                }
            }
			else
				base.OnClosing(e);
		}

		private void ipAddressControl1_FieldChangedEvent(object sender, IPAddressControlLib.FieldChangedEventArgs e)
		{
			m_modified = true;
			m_ask = true;
		}

		private void btnOk_Click(object sender, System.EventArgs e)
		{
            // The checks run only for an edited field whose text differs from the stored address.
            // Otherwise the dialog closes with OK and IpAdresse stays unchanged.
            if (m_modified && !m_ipAdr.Equals(ipAddressControl1.Text))
            {
                string newIpAddr = ipAddressControl1.Text;
                IPAddress target = IPAddress.None;
                if (IPAddress.TryParse(newIpAddr, out target))
                {
                    bool ipAddrUsed = false;

                    // Every station whose CPU chain is present is checked. The scan stops at the
                    // first match.
                    Automationsstationen automStations = Globals.AS_Liste as Automationsstationen;

                    foreach (Automationsstation automStation in automStations)
                    {
                        if (HasValidCPU(automStation))
                        {
                            SaPropertyList propList = new SaPropertyList(automStation.Zentralgeraet.Cpu.m_PropListStd);
                            string assignedIPAddr = propList.GetValue("IpAdr");
                            if (assignedIPAddr.Equals(target.ToString()))
                            {
                                ipAddrUsed = true;
                                break;
                            }
                        }
                    }

                    if (ipAddrUsed)
                    {
                        // The return leaves the dialog open, so the user can correct the address
                        // or cancel.
                        ShowMsgBoxErrorAndCancel("FormIpAdr.MsgBoxIpAddressInUse");
                        return;
                    }
                    else
                    {
                        SaveData();
                    }
                }
                else
                {
                    ShowMsgBoxErrorAndCancel("FormIpAdr.MsgBoxIpAddressFormatError");
                    return;
                }

            }
            // Cleared before Close so that OnClosing closes without asking.
            m_ask = false;
            m_dlgRes = DialogResult.OK;
            Close();
		}


        private bool HasValidCPU(Automationsstation automStation)
        {
            if (automStation != null && automStation.Zentralgeraet != null && automStation.Zentralgeraet.Cpu != null)
                return true;
            return false;
        }

        private void ShowMsgBoxErrorAndCancel(string strMsgId)
        {
            MessageBoxEx.Show(LangUtils.Translate(strMsgId), LangUtils.Translate("GrafPro.FullTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            // Focus goes back to the address field for correction. Clearing m_ask means a later
            // close, for example by Esc, does not ask.
            ipAddressControl1.Select();
            m_ask = false;
            m_dlgRes = DialogResult.Abort;
        }

        private void btnEsc_Click(object sender, System.EventArgs e)
        {
            // The flags are cleared before Close, so the dialog closes without the question and
            // without storing the typed text.
            m_modified = false;
            m_ask = false;
            m_dlgRes = DialogResult.Abort;
            Close();
        }
    }
}
