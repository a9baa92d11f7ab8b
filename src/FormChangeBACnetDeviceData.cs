/*
 * Dialog for editing a BACnet device ID and device object name within the project named by the
 * caller. The constructor stores the starting values and passes the form to
 * LangUtils.Manager.initForm, and Load fills in the labels and text boxes. Apply checks the range,
 * a non-empty name and the project's BACnet checks, then closes with DialogResult.OK. Callers read
 * DeviceID and ObjectName afterwards. BACnetID, which is 0 unless set, is passed to both project
 * checks.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.DataBase;

namespace IXRIRIO.GrafPro.HwForms
{
	public class FormChangeBACnetDeviceData : System.Windows.Forms.Form
	{
		/// <summary>
		/// Selects the project via Daten.GetProjekt when Apply is clicked.
		/// </summary>
		private string m_strAnlagenName = "";
		private String m_strObjectName = "";
		private UInt32 m_uiDeviceID = 0;
		/// <summary>
		/// Only set through BACnetID; it is handed to CheckValidDeviceID and CheckValidObjectName.
		/// </summary>
		private UInt32 m_uiBACnetID = 0;

		public FormChangeBACnetDeviceData(String strObjectName, UInt32 uiDeviceID, string strAnlagenName)
		{
			m_strObjectName = strObjectName;
			m_uiDeviceID = uiDeviceID;
			m_strAnlagenName = strAnlagenName;
			InitializeComponent();
			IXRIRIO.E33_Utils.GrafPro.LangUtils.Manager.initForm(this);
		}

		private void FormChangeBACnetDeviceData_Load(object sender, EventArgs e)
		{
			this.Text = LangUtils.Translate("GrafPro.ActivateBACnetDevice_Titel");
			lB_Text.Text = LangUtils.Translate("GrafPro.ActivateBACnetDevice_Hinweistext1");
			lB_DeviceID.Text = LangUtils.Translate("GrafPro.ActivateBACnetDevice_DeviceID");
			lB_DeviceObjectName.Text = LangUtils.Translate("GrafPro.ActivateBACnetDevice_ObjectName");

			tBox_DeviceID.Text = m_uiDeviceID.ToString();
			tBox_DeviceObjectName.Text = m_strObjectName;
		}

		private void m_ctrlApplyButton_Click(object sender, EventArgs e)
		{
			// The field is overwritten before validation, so after a rejected Apply, DeviceID
			// already holds the entered value.
			m_uiDeviceID = GpConvert.ToUInt(tBox_DeviceID.Text.Trim());
			// 2^22 - 2 gives the limit, so 4194302 is accepted and 4194303 is rejected with
			// ErrTxt6.
			if (m_uiDeviceID > (Math.Pow(2, 22) - 2))		// max. Device-ID = 4194302
			{
				MessageBox.Show(LangUtils.TranslateMsgBoxText("GrafPro.ActivateBACnetDevice_ErrTxt6"), LangUtils.Translate("GrafPro.FullTitle"));
				return;
			}

			m_strObjectName = tBox_DeviceObjectName.Text.Trim();
			// The name is trimmed first, so a name made only of spaces counts as empty.
			if (m_strObjectName.Length <= 0)
			{
				MessageBox.Show(LangUtils.TranslateMsgBoxText("GrafPro.ActivateBACnetDevice_ErrTxt7"), LangUtils.Translate("GrafPro.FullTitle"));
				return;
			}

			Anlage prj = Daten.GetProjekt(m_strAnlagenName);
			// Both checks run before anything is reported, so the message lists every failing
			// item. Any nonzero result counts as invalid.
			UInt32 uiInvalidLocID = prj.BACnet.CheckValidDeviceID(m_uiDeviceID, m_uiBACnetID);
			UInt32 uiInvalidName = prj.BACnet.CheckValidObjectName(m_strObjectName, m_uiBACnetID);
			if (uiInvalidLocID != 0 || uiInvalidName != 0)
			{
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(LangUtils.TranslateMsgBoxText("GrafPro.ActivateBACnetDevice_ErrTxt2"));
				sb.AppendLine();

				if (uiInvalidLocID != 0)
					sb.AppendLine(" * " + LangUtils.Translate("GrafPro.ActivateBACnetDevice_ErrTxt3"));
				if (uiInvalidName != 0)
					sb.AppendLine(" * " + LangUtils.Translate("GrafPro.ActivateBACnetDevice_ErrTxt4"));

				sb.AppendLine();
				sb.AppendLine(LangUtils.TranslateMsgBoxText("GrafPro.ActivateBACnetDevice_ErrTxt5"));
				MessageBox.Show(sb.ToString(), LangUtils.Translate("GrafPro.FullTitle"));
				return;
			}

			// Only a fully valid entry reaches this line. Every rejection returns with
			// DialogResult unchanged and the form still open.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		private void m_ctrlCancelButton_Click(object sender, EventArgs e)
		{
			// Cancel does not restore fields already overwritten by an earlier rejected Apply.
			this.DialogResult = DialogResult.Cancel;
			this.Close();
		}

		/// <summary>
		/// Set this before showing the dialog so the project checks know which BACnet entry is
		/// being edited.
		/// </summary>
		public UInt32 BACnetID
		{
			get
			{
				return m_uiBACnetID;
			}
			set
			{
				m_uiBACnetID = value;
			}
		}

		public string ObjectName
		{
			get
			{
				return m_strObjectName;
			}
		}

		/// <summary>
		/// Read after DialogResult.OK; it holds the validated ID.
		/// </summary>
		public UInt32 DeviceID
		{
			get
			{
				return m_uiDeviceID;
			}
		}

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

		private System.ComponentModel.IContainer components = null;

		#region Vom Windows Form-Designer generierter Code

		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormChangeBACnetDeviceData));
			this.lB_DeviceID = new System.Windows.Forms.Label();
			this.lB_DeviceObjectName = new System.Windows.Forms.Label();
			this.tBox_DeviceID = new System.Windows.Forms.TextBox();
			this.tBox_DeviceObjectName = new System.Windows.Forms.TextBox();
			this.lB_Text = new System.Windows.Forms.Label();
			this.m_ctrlApplyButton = new System.Windows.Forms.Button();
			this.m_ctrlCancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// lB_DeviceID
			// 
			this.lB_DeviceID.AutoSize = true;
			this.lB_DeviceID.Location = new System.Drawing.Point(22, 72);
			this.lB_DeviceID.Name = "lB_DeviceID";
			this.lB_DeviceID.Size = new System.Drawing.Size(55, 13);
			this.lB_DeviceID.TabIndex = 0;
			this.lB_DeviceID.Text = "Device-ID";
			// 
			// lB_DeviceObjectName
			// 
			this.lB_DeviceObjectName.AutoSize = true;
			this.lB_DeviceObjectName.Location = new System.Drawing.Point(22, 112);
			this.lB_DeviceObjectName.Name = "lB_DeviceObjectName";
			this.lB_DeviceObjectName.Size = new System.Drawing.Size(103, 13);
			this.lB_DeviceObjectName.TabIndex = 1;
			this.lB_DeviceObjectName.Text = "Device-ObjectName";
			// 
			// tBox_DeviceID
			// 
			this.tBox_DeviceID.Location = new System.Drawing.Point(142, 72);
			this.tBox_DeviceID.Name = "tBox_DeviceID";
			this.tBox_DeviceID.Size = new System.Drawing.Size(236, 20);
			this.tBox_DeviceID.TabIndex = 0;
			// 
			// tBox_DeviceObjectName
			// 
			this.tBox_DeviceObjectName.Location = new System.Drawing.Point(142, 109);
			this.tBox_DeviceObjectName.Name = "tBox_DeviceObjectName";
			this.tBox_DeviceObjectName.Size = new System.Drawing.Size(236, 20);
			this.tBox_DeviceObjectName.TabIndex = 1;
			// 
			// lB_Text
			// 
			this.lB_Text.BackColor = System.Drawing.SystemColors.Control;
			this.lB_Text.Location = new System.Drawing.Point(22, 17);
			this.lB_Text.Name = "lB_Text";
			this.lB_Text.Size = new System.Drawing.Size(356, 44);
			this.lB_Text.TabIndex = 4;
			this.lB_Text.Text = "Geben Sie bitte die folgenden Daten ein ...";
			// 
			// m_ctrlApplyButton
			// 
			this.m_ctrlApplyButton.Location = new System.Drawing.Point(175, 155);
			this.m_ctrlApplyButton.Name = "m_ctrlApplyButton";
			this.m_ctrlApplyButton.Size = new System.Drawing.Size(96, 24);
			this.m_ctrlApplyButton.TabIndex = 2;
			this.m_ctrlApplyButton.UseVisualStyleBackColor = true;
			this.m_ctrlApplyButton.Click += new System.EventHandler(this.m_ctrlApplyButton_Click);
			// 
			// m_ctrlCancelButton
			// 
			this.m_ctrlCancelButton.Location = new System.Drawing.Point(282, 155);
			this.m_ctrlCancelButton.Name = "m_ctrlCancelButton";
			this.m_ctrlCancelButton.Size = new System.Drawing.Size(96, 24);
			this.m_ctrlCancelButton.TabIndex = 3;
			this.m_ctrlCancelButton.UseVisualStyleBackColor = true;
			this.m_ctrlCancelButton.Click += new System.EventHandler(this.m_ctrlCancelButton_Click);
			// 
			// FormChangeBACnetDeviceData
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(403, 193);
			this.Controls.Add(this.m_ctrlCancelButton);
			this.Controls.Add(this.m_ctrlApplyButton);
			this.Controls.Add(this.lB_Text);
			this.Controls.Add(this.tBox_DeviceObjectName);
			this.Controls.Add(this.tBox_DeviceID);
			this.Controls.Add(this.lB_DeviceObjectName);
			this.Controls.Add(this.lB_DeviceID);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormChangeBACnetDeviceData";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "FormChangeBACnetDeviceData";
			this.Load += new System.EventHandler(this.FormChangeBACnetDeviceData_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label lB_DeviceID;
		private System.Windows.Forms.Label lB_DeviceObjectName;
		private System.Windows.Forms.TextBox tBox_DeviceID;
		private System.Windows.Forms.TextBox tBox_DeviceObjectName;
		private System.Windows.Forms.Label lB_Text;
		private System.Windows.Forms.Button m_ctrlApplyButton;
		private System.Windows.Forms.Button m_ctrlCancelButton;
	}
}
