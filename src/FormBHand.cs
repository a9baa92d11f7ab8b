/*
 * Shows one binary point from eaTab in a small dialog and lets the user leave it in automatic mode
 * or force it off or on by hand. Init looks up the point, opens a data point manager when
 * Globals.OnlineBetrieb is set and advises three IDs on it: the present value, the internal value
 * and the hand override. A 250 ms timer then reads the internal and present values into the labels
 * and refreshes the radio buttons from the status bits until sHandWert holds "0" or "1". Clicking
 * a radio button writes to the override point, and closing the form releases the manager.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

using IXRIRIO.GrafPro.DataBase;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.PgSil;
using IXRIRIO.BasisSil;
using IXRIRIO.BasisSil.Control;
using IXRIRIO.E33_Utils.GrafPro;

using IXRIRIO.GrafPro.ArtUtils;
using IXRIRIO.GrafPro.WSGlobals;
using IXRIRIO.E33_Utils;
using IXRIRIO.GrafPro.WmBibliothek.HardwareManager;
using IXRIRIO.GrafPro.Datenpunkte;
using IXRIRIO.GrafPro.Socket;

namespace IXRIRIO.GrafPro.HwForms
{
	public class FormBHand : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label lbStation;
		private System.Windows.Forms.Label lbModul;
		private System.Windows.Forms.Label lbName;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.RadioButton rbAuto;
		private System.Windows.Forms.RadioButton rbAus;
		private System.Windows.Forms.RadioButton rbEin;
		protected System.Windows.Forms.Timer timer1;

		/// <summary>
		/// Makes m_mgr match the online flag. Online, it creates a manager only when none exists,
		/// so a repeated call keeps the old one. Offline, it deletes any existing manager and
		/// leaves m_mgr null, and every reader and writer in this form checks for null before use.
		/// </summary>
		private void KommInit()
		{
			if (Globals.OnlineBetrieb) {
				if (m_mgr == null)
					m_mgr = CpuConnectionManager.ModulConnectionManager.CreateAccessDpManager(this);
			} else {
				if (m_mgr != null)
					CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
				m_mgr = null;
			}
		}

		/// <summary>
		/// Called from FormClosing so the manager does not outlive the dialog.
		/// </summary>
		private void KommClose()
		{
			if (m_mgr != null)
				CpuConnectionManager.ModulConnectionManager.DeleteAccessManager(m_mgr);
			m_mgr = null;
		}

		private string m_Name;
		private System.Windows.Forms.Label lblWert;
		private System.Windows.Forms.Label lblErsatztext;
		private System.Windows.Forms.Label lblValue;
		private System.Windows.Forms.Label lblCalcText;
		private System.Windows.Forms.Label lblText0;
		private System.Windows.Forms.Label lblText1;
		private System.Windows.Forms.Label lblCalcValue;

		/// <summary>
		/// Constructor
		/// </summary>
		public FormBHand(uint pio)
		{
			zwangshand = false;
			Init(pio);
		}

		/// <summary>
		/// Constructor
		/// </summary>
		public FormBHand(uint pio, bool hand)
		{
			zwangshand = hand;
			Init(pio);
		}

		/// <summary>
		/// If the point number is not in eaTab, the form closes on loading without connecting or polling.
		/// </summary>
		private void Init(uint pio)
		{
			// The controls must exist before the rest of Init runs, because timer1 is enabled at
			// its end.
			InitializeComponent();
			XML_EA ea = (XML_EA)XML_EA.eaTab[pio];
			if (ea == null)
				return;
			m_ea = ea;
			XML_Geraet geraet = ea.Parent;

			// The station found here is only shown in lbStation on Load.
			HwUtils.CpuInfo cpuinfo = HwUtils.HwInfo.FindCpuByAsId(geraet.IdAS);
			CpuStation = cpuinfo.Station;

			// The connection is opened before the points are advised on it below; offline there is none.
			KommInit();		// Kommunikationsanmeldung
			if (m_mgr != null)
			{
				// Advises the three points used later: PIO is read by ShowPresValues, internID by
				// ShowCalcValues, and zwangshandID is read by ShowPresValues and written by
				// UpdateValue.
				Boolean b1 = m_mgr.AdviseDP(m_ea.PIO);
				Boolean b2 = m_mgr.AdviseDP(m_ea.internID);
				Boolean b3 = m_mgr.AdviseDP(m_ea.zwangshandID);
			}
			// The timer also runs offline; ShowValues then returns at once because m_mgr is null.
			timer1.Enabled = true;
		}

		/// <summary>
		/// DialogBox-Name
		/// </summary>
		public string Name
		{
			set
			{
				m_Name = value;
			}
		}

		/// <summary>
		/// Eigenschaften übernehmen
		/// </summary>
		public XML_EA ea
		{
			set
			{
				m_ea = value;
			}
		}

		/// <summary>
		/// Ergebnisgrößen zurückgeben
		/// </summary>
		public int Value
		{
			get
			{
				return m_iVal;
			}
		}

		/// <summary>
		/// Last present value read by ShowPresValues and exposed through Value; it stays 0 until a
		/// read succeeds.
		/// </summary>
		private int m_iVal = 0;
		/// <summary>
		/// True until the first pass that reaches the radio-button update in ShowPresValues.
		/// </summary>
		private Boolean First = true;

		private void FormBHand_Load(object sender, System.EventArgs e)
		{
			if (m_ea == null)
			{
				Close();
				return;
			}

			// Text-Objekte initialisieren
			lblWert.Text = LangUtils.Translate("GrafPro.BinVal_TextPresentValue");
			rbAuto.Text = LangUtils.Translate("ZH_Auto");
			rbAus.Text = LangUtils.Translate("ZH_Zwangshand_Aus");
			rbEin.Text = LangUtils.Translate("ZH_Zwangshand_Ein");

			lblText0.Text = LangUtils.TranslateCond(m_ea.m_PropList["Text0"].Wert);
			lblText1.Text = LangUtils.TranslateCond(m_ea.m_PropList["Text1"].Wert);

			lbStation.Text = LangUtils.Translate("GrafPro.FbAllgm_AutoStat") + " " + CpuStation.ToString();

			if (m_ea.Parent.IsZentralgeraet)
			{
				lbModul.Text = "CPU  " + m_ea.FixName;
			}
			else
			{
				// For a module with logical address 3 this gives "IO 3 " followed by FixName.
				lbModul.Text = "IO " + m_ea.Parent.LogAdr.ToString() + " " + m_ea.FixName;
			}

			// The user-given name wins whenever it is non-empty.
			if (m_ea.Eigenname.Length > 0)
				lbName.Text = m_ea.Eigenname;
			else
				lbName.Text = m_ea.FixName;
		}

		/// <summary>
		/// Empty until it is read from the override point or set by a hand button. Once it holds
		/// "0" or "1", ShowPresValues stops refreshing the radio buttons.
		/// </summary>
		private String sHandWert = "";
		private XML_EA m_ea = null;
		private Boolean zwangshand = false;
		private UInt32 CpuStation = 0;
		private AccessHandleDpManager m_mgr = null;

		private void btnAuto_Click(object sender, System.EventArgs e)
		{
			// Auto writes the current sHandWert with status "0", while the hand buttons use status
			// "1024". Only the status differs from the last hand write.
			UpdateValue(sHandWert, "0");
		}

		private void btnEin_Click(object sender, System.EventArgs e)
		{
			sHandWert = "1";
			UpdateValue(sHandWert, 1024L.ToString());
		}

		private void btnAus_Click(object sender, System.EventArgs e)
		{
			sHandWert = "0";
			UpdateValue(sHandWert, 1024L.ToString());
		}

		/// <summary>
		/// Writes the value and status to the override point. Offline, with m_mgr null, the click
		/// writes nothing.
		/// </summary>
		private void UpdateValue(String strValue, String strStatus)
		{

			Boolean b4 = false;

			if (m_mgr != null)
				b4 = m_mgr.WriteDP(m_ea.zwangshandID, strValue, strStatus, "", "");
		}

		private void btnOK_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void FormBHand_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			KommClose();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			ShowValues();
		}

		private void ShowValues()
		{
			if (m_mgr == null)
				return;

			ShowCalcValues();
			ShowPresValues();
		}

		private void ShowCalcValues()
		{
			Int32 iVal;

			String str_0 = LangUtils.TranslateCond(m_ea.m_PropList["Text0"].Wert);
			String str_1 = LangUtils.TranslateCond(m_ea.m_PropList["Text1"].Wert);

			CpsDpkt cpdm = new CpsDpkt(m_mgr.ReadDP(m_ea.internID));
			if (cpdm == null)
				return;
			iVal = cpdm.iValue;
			lblCalcValue.Text = iVal.ToString();
			// A value of 0 shows Text0 and any other value shows Text1; for example, 5 shows
			// Text1.
			lblCalcText.Text = iVal == 0 ? str_0 : str_1;
		}

		private void ShowPresValues()
		{
			Int32 iVal;

			String str_0 = LangUtils.TranslateCond(m_ea.m_PropList["Text0"].Wert);
			String str_1 = LangUtils.TranslateCond(m_ea.m_PropList["Text1"].Wert);

			SaProperty dp = m_mgr.ReadDP(m_ea.PIO);
			// A null read skips the whole update, so the previous labels and radio state remain.
			if (dp == null)
				return;

			CpsDpkt dpk = new CpsDpkt(dp);
			if (dpk == null)
				return;
			m_iVal = iVal = dpk.iValue;
			lblValue.Text = iVal.ToString();
			lblErsatztext.Text = iVal == 0 ? str_0 : str_1;

			// Because && binds tighter than ||, this returns when sHandWert is "0", or when it is
			// "1" after the first pass. With "" or any other value, the radio buttons are
			// refreshed on every tick.
			if (sHandWert == "0" ||
				sHandWert == "1" &&
				First == false)
				return;

			CpsDpkt dpHand = new CpsDpkt(m_mgr.ReadDP(m_ea.zwangshandID));
			// The override value replaces sHandWert only when the read packet has a non-empty
			// Name.
			if (dpHand.Name != "")
			{
				sHandWert = dpHand.sValue;
			}

			Int32 iVal1 = dpk.iValue;
			UInt32 iStatus = dpk.uiStatus;
			// The radio state comes from the present point: no hand status bit means Auto,
			// otherwise a value of 0 means off and any other value means on.
			if ((iStatus & CpsDpkt.STATUS_HAND) == 0)
			{
				rbAuto.Checked = true;
			}
			else if (iVal1 == 0)
			{
				rbAus.Checked = true;
			}
			else
			{
				rbEin.Checked = true;
			}
			First = false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBHand));
			this.lbStation = new System.Windows.Forms.Label();
			this.lbModul = new System.Windows.Forms.Label();
			this.lbName = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.rbAuto = new System.Windows.Forms.RadioButton();
			this.rbAus = new System.Windows.Forms.RadioButton();
			this.rbEin = new System.Windows.Forms.RadioButton();
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.lblWert = new System.Windows.Forms.Label();
			this.lblErsatztext = new System.Windows.Forms.Label();
			this.lblValue = new System.Windows.Forms.Label();
			this.lblCalcText = new System.Windows.Forms.Label();
			this.lblText0 = new System.Windows.Forms.Label();
			this.lblText1 = new System.Windows.Forms.Label();
			this.lblCalcValue = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// lbStation
			// 
			this.lbStation.Location = new System.Drawing.Point(22, 35);
			this.lbStation.Name = "lbStation";
			this.lbStation.Size = new System.Drawing.Size(125, 13);
			this.lbStation.TabIndex = 0;
			this.lbStation.Text = "Station";
			// 
			// lbModul
			// 
			this.lbModul.Location = new System.Drawing.Point(160, 35);
			this.lbModul.Name = "lbModul";
			this.lbModul.Size = new System.Drawing.Size(160, 13);
			this.lbModul.TabIndex = 4;
			this.lbModul.Text = "Modul";
			// 
			// lbName
			// 
			this.lbName.Location = new System.Drawing.Point(22, 10);
			this.lbName.Name = "lbName";
			this.lbName.Size = new System.Drawing.Size(202, 13);
			this.lbName.TabIndex = 5;
			this.lbName.Text = "Name";
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(25, 217);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 6;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// rbAuto
			// 
			this.rbAuto.AutoSize = true;
			this.rbAuto.Location = new System.Drawing.Point(25, 105);
			this.rbAuto.Name = "rbAuto";
			this.rbAuto.Size = new System.Drawing.Size(47, 17);
			this.rbAuto.TabIndex = 7;
			this.rbAuto.TabStop = true;
			this.rbAuto.Text = "Auto";
			this.rbAuto.UseVisualStyleBackColor = true;
			this.rbAuto.Click += new System.EventHandler(this.btnAuto_Click);
			// 
			// rbAus
			// 
			this.rbAus.AutoSize = true;
			this.rbAus.Location = new System.Drawing.Point(25, 135);
			this.rbAus.Name = "rbAus";
			this.rbAus.Size = new System.Drawing.Size(71, 17);
			this.rbAus.TabIndex = 8;
			this.rbAus.TabStop = true;
			this.rbAus.Text = "Hand aus";
			this.rbAus.UseVisualStyleBackColor = true;
			this.rbAus.Click += new System.EventHandler(this.btnAus_Click);
			// 
			// rbEin
			// 
			this.rbEin.AutoSize = true;
			this.rbEin.Location = new System.Drawing.Point(25, 165);
			this.rbEin.Name = "rbEin";
			this.rbEin.Size = new System.Drawing.Size(68, 17);
			this.rbEin.TabIndex = 9;
			this.rbEin.TabStop = true;
			this.rbEin.Text = "Hand ein";
			this.rbEin.UseVisualStyleBackColor = true;
			this.rbEin.Click += new System.EventHandler(this.btnEin_Click);
			// 
			// timer1
			// 
			this.timer1.Interval = 250;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// lblWert
			// 
			this.lblWert.AutoSize = true;
			this.lblWert.Location = new System.Drawing.Point(22, 60);
			this.lblWert.Name = "lblWert";
			this.lblWert.Size = new System.Drawing.Size(30, 13);
			this.lblWert.TabIndex = 10;
			this.lblWert.Text = "Wert";
			// 
			// lblErsatztext
			// 
			this.lblErsatztext.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblErsatztext.Location = new System.Drawing.Point(160, 60);
			this.lblErsatztext.Name = "lblErsatztext";
			this.lblErsatztext.Size = new System.Drawing.Size(160, 17);
			this.lblErsatztext.TabIndex = 11;
			this.lblErsatztext.Text = "Ersatztext";
			// 
			// lblValue
			// 
			this.lblValue.AutoSize = true;
			this.lblValue.Location = new System.Drawing.Point(134, 60);
			this.lblValue.Name = "lblValue";
			this.lblValue.Size = new System.Drawing.Size(13, 13);
			this.lblValue.TabIndex = 12;
			this.lblValue.Text = "0";
			// 
			// lblCalcText
			// 
			this.lblCalcText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lblCalcText.Location = new System.Drawing.Point(160, 105);
			this.lblCalcText.Name = "lblCalcText";
			this.lblCalcText.Size = new System.Drawing.Size(160, 17);
			this.lblCalcText.TabIndex = 13;
			this.lblCalcText.Text = "Autowert";
			// 
			// lblText0
			// 
			this.lblText0.AutoSize = true;
			this.lblText0.Location = new System.Drawing.Point(160, 135);
			this.lblText0.Name = "lblText0";
			this.lblText0.Size = new System.Drawing.Size(34, 13);
			this.lblText0.TabIndex = 14;
			this.lblText0.Text = "Text0";
			// 
			// lblText1
			// 
			this.lblText1.AutoSize = true;
			this.lblText1.Location = new System.Drawing.Point(160, 165);
			this.lblText1.Name = "lblText1";
			this.lblText1.Size = new System.Drawing.Size(34, 13);
			this.lblText1.TabIndex = 15;
			this.lblText1.Text = "Text1";
			// 
			// lblCalcValue
			// 
			this.lblCalcValue.AutoSize = true;
			this.lblCalcValue.Location = new System.Drawing.Point(134, 107);
			this.lblCalcValue.Name = "lblCalcValue";
			this.lblCalcValue.Size = new System.Drawing.Size(13, 13);
			this.lblCalcValue.TabIndex = 16;
			this.lblCalcValue.Text = "0";
			// 
			// FormBHand
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(355, 264);
			this.Controls.Add(this.lblCalcValue);
			this.Controls.Add(this.lblText1);
			this.Controls.Add(this.lblText0);
			this.Controls.Add(this.lblCalcText);
			this.Controls.Add(this.lblValue);
			this.Controls.Add(this.lblErsatztext);
			this.Controls.Add(this.lblWert);
			this.Controls.Add(this.rbEin);
			this.Controls.Add(this.rbAus);
			this.Controls.Add(this.rbAuto);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.lbName);
			this.Controls.Add(this.lbModul);
			this.Controls.Add(this.lbStation);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FormBHand";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "BHand";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormBHand_FormClosing);
			this.Load += new System.EventHandler(this.FormBHand_Load);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
