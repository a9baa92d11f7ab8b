/*
 * Shows one channel, looked up by its pio, in a small dialog and lets the user switch it between
 * automatic and forced-hand operation with a chosen value. The constructor finds the channel and
 * the station of its CPU and, in online mode, creates the access managers and the command helper.
 * Load then fills the labels, reads the value range and subscribes the data points; only after
 * that subscription does the bActive flag let the polling timer and UpdateValue use the command
 * helper. Each timer tick either sends a status request or collects its reply for ShowValues,
 * while slider, text box and radio buttons send the forced-hand command through UpdateValue, and
 * closing the form disposes the managers.
 */
using System;
using System.Windows.Forms;

using IXRIRIO.E33_Utils;
using IXRIRIO.E33_Utils.GrafPro;
using IXRIRIO.GrafPro.WmBibliothek;
using IXRIRIO.GrafPro.HwUtils;
using IXRIRIO.GrafPro.Socket;
using IXRIRIO.GrafPro.Datenpunkte;

namespace IXRIRIO.GrafPro.HwForms
{
public partial class FormAHand : Form
{
    #region Attribute
    /// <summary>
    /// Stays null when the pio has no entry in the table, which makes Load close the form at once.
    /// </summary>
    private XML_EA m_ea = null;

    private bool zwangshand = false;            // Uebergabe des Forms mit direktem Zwangshand

    // Attribute Komm
    private uint CpuLogAdr = 0;
    private AccessHandleDpManager m_dp_mgr = null;
    private AccessHandleCmdManager m_cmd_mgr = null;
    private HwKommUtil komm_Util = null;
    /// <summary>
    /// Number of the outstanding status request; 0 means none is pending, so the next timer tick
    /// sends a new one.
    /// </summary>
    private UInt64 r_tn = 0;

    // interne Attribute
    private bool bActive = false;
    /// <summary>
    /// Copy of the channel's measuring range, made in Load; it supplies the dimension text, the
    /// slider limits and the digits of every shown value.
    /// </summary>
    private SaZahlenwert m_Zahl = null;
    /// <summary>
    /// Slider limits in the range's units, replaced in Load by sMin and sMax; trackbar position 0
    /// maps to fMin and position 1000 to fMax.
    /// </summary>
    private float fMin = 0.0f;
    private float fMax = 10.0f;
    private float fValue = 0.0f;
    // Attribute Zwangshand
    private int iHand = 1;                      // 1=Hand

    //Attribute ZahlenwertParameter-FORM
    private bool bFirstResult = true;
    #endregion

    #region Constructor
    public FormAHand(uint pio)
    {
        zwangshand = false;
        Init(pio);
    }

    public FormAHand(uint pio, bool bHand)
    {
        zwangshand = bHand;
        Init(pio);
    }

    private void Init(uint pio)
    {
        InitializeComponent();

        XML_EA ea = (XML_EA)XML_EA.eaTab[pio];

        // With no channel for this pio, the dialog connects nothing and closes on loading.
        if (ea == null)
            return;

        this.m_ea = ea;
        XML_Geraet ger = ea.Parent;

        // The station must be known before KommInit, because the command helper is built from it.
        CpuInfo cpu = HwInfo.FindCpuByAsId(ger.IdAS);
        CpuLogAdr = cpu.Station;

        KommInit();

        if (zwangshand == true)
        {
            // A form opened with bHand true sends mode 3 instead of 1 while the forced-hand button
            // is checked.
            this.iHand = 3;
        }
    }
    #endregion

    #region CommunicationCallback
    /// <summary>
    /// Outside online mode neither managers nor command helper exist; any managers left from before
    /// are disposed.
    /// </summary>
    private void KommInit()
    {
        if (Globals.OnlineBetrieb)
        {
            if (this.m_dp_mgr == null)
                m_dp_mgr = Socket.CpuConnectionManager.ModulConnectionManager.CreateAccessDpManager(this);
            if (this.m_cmd_mgr == null)
                m_cmd_mgr = Socket.CpuConnectionManager.ModulConnectionManager.CreateAccessCmdManager(this);

            komm_Util = new HwKommUtil(this.CpuLogAdr);
        }
        else
        {
            if (m_dp_mgr != null)
                m_dp_mgr.Dispose();
            m_dp_mgr = null;
            if (m_cmd_mgr != null)
                m_cmd_mgr.Dispose();
            m_cmd_mgr = null;
        }
    }

    private void KommClose()
    {
        if (m_dp_mgr != null)
            m_dp_mgr.Dispose();
        m_dp_mgr = null;
        if (m_cmd_mgr != null)
            m_cmd_mgr.Dispose();
        m_cmd_mgr = null;
    }

    private UInt64 SendCommand(string strCommand)
    {
        if (m_dp_mgr == null)
            return 0;

        byte[] cmd = GpConvert.ToByteArr(strCommand);

        return 0;
    }
    #endregion

    #region Events
    private void FormAHand_Load(object sender, EventArgs e)
    {
        if (m_ea == null)
        {
            Close();
            return;
        }

        this.lblWert.Text = LangUtils.Translate("GrafPro.AnaVal_TextPresentValue");
        this.radioButton0.Text = LangUtils.Translate("ZH_Auto");
        this.radioButton2.Text = LangUtils.Translate("ZH_Zwangshand");
        this.lbStation.Text = LangUtils.Translate("GrafPro.FbAllgm_AutoStat") + " " + CpuLogAdr.ToString();

        if (m_ea.Parent.IsZentralgeraet)
        {
            this.lbModul.Text = "CPU  " + m_ea.FixName;
        }
        else
        {
            this.lbModul.Text = "IO " + m_ea.Parent.LogAdr.ToString() + " " + m_ea.FixName;
        }

        if (m_ea.Eigenname.Length > 0)
            this.lbName.Text = m_ea.Eigenname;
        else
            this.lbName.Text = m_ea.FixName;

        m_Zahl = new SaZahlenwert((SaZahlenwert)m_ea.Messbereich);
        string dim = LangUtils.TranslateCond(m_Zahl.Dimension);
        this.lbDim.Text = dim;
        this.lbDim1.Text = dim;
        this.lbDim2.Text = dim;

        trackBar1.Minimum = 0;
        trackBar1.Maximum = 1000;
        radioButton0.Checked = true;

        this.fMin = GpConvert.ToFloat(m_Zahl.sMin);
        this.fMax = GpConvert.ToFloat(m_Zahl.sMax);

        // Offline there is no manager, so bActive stays false and both the timer and UpdateValue
        // stay idle; this also keeps them from komm_Util, which only exists online.
        if (m_dp_mgr == null) return;

        // Subscribes the present value and the auto value of the channel.
        this.m_dp_mgr.AdviseDP(this.m_ea.PIO);
        this.m_dp_mgr.AdviseDP(this.m_ea.internID);

        this.bActive = true;
    }

    private void FormAHand_FormClosing(object sender, FormClosingEventArgs e)
    {
        KommClose();
    }

    private void btnOK_Click(object sender, EventArgs e)
    {
        this.Close();
    }

    // Trackbar - Aenderung des Wertes
    private void trackBar1_ValueChanged(object sender, EventArgs e)
    {
        // Maps the 0..1000 position linearly onto the range, e.g. fMin 0, fMax 10 and position 250
        // give 2.5; the comma becomes a dot so the text box shows a dot separator in any culture.
        // Only the text box changes here, and the value is sent when the mouse button or key is
        // released.
        fValue = (float)trackBar1.Value / 1000f * (fMax - fMin) + fMin;
        string fs = fValue.ToString();
        fs = fs.Replace(',', '.');
        textBox1.Text = fs;
    }

    // Trackbar - MausLoslassen
    private void trackBar1_MouseUp(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            // Werte in SIMIT einlesen
            UpdateValue();
        }
    }

    // Trackbar - KeyLoslassen (Pfeiltasten)
    private void trackBar1_KeyUp(object sender, KeyEventArgs e)
    {
        UpdateValue();
    }

    // Anderung des zwangshandwertes
    private void radioButton0_CheckedChanged(object sender, EventArgs e)
    {
        UpdateValue();
    }
    private void radioButton1_CheckedChanged(object sender, EventArgs e)
    {
        UpdateValue();
    }
    private void radioButton2_CheckedChanged(object sender, EventArgs e)
    {
        UpdateValue();
    }

    // Werte zur Hardware schreiben
    private void UpdateValue()
    {
        if (!this.bActive) return;

        // The value comes from the slider position, not the text box, so a typed value arrives
        // clamped and rounded to a thousandth of the range.
        float fVal = (float)trackBar1.Value / 1000f * (fMax - fMin) + fMin;
        string fs = FormatValue(fVal);
        fs = fs.Replace(',', '.');
        // Mode sent is the field iHand (1, or 3 for a form opened in forced-hand mode) while the
        // forced-hand button is checked, otherwise 2.
        int iHand = 0;
        if (radioButton2.Checked)
            iHand = this.iHand;
        else
            iHand = 2;
        string r_request = HwKommUtil.cmd_AHand(m_ea, fVal, iHand);
        komm_Util.SendIgnore(r_request);
    }
    #endregion

    #region Funktionalitaet des Forms

    // Ausgabe der Hardwarewerte
    private void ShowValues(SaPropertyList pList)
    {
        // Reply entries are keyed by the hex form of the data point IDs; "v" holds the value and
        // "s" the status flags.
        string keyWert = GpConvert.ToHex(m_ea.PIO);
        string keyZwangshand = GpConvert.ToHex(m_ea.zwangshandID);
        string keyAuto = GpConvert.ToHex(m_ea.internID);
        SaProperty propWert = pList[keyWert];
        SaProperty propZwangshand = pList[keyZwangshand];
        SaProperty propAuto = pList[keyAuto];
        string strValue;

        if (propWert != null)
        {
            strValue = propWert["v"];
            this.lblVal.Text = this.FormatValue(strValue);			// Wert
        }

        if (propZwangshand != null)
        {
            strValue = propZwangshand["v"];
            this.lblZWH.Text = this.FormatValue(strValue);			// ZwangsHand-Wert
            // Only the first reply moves the slider and picks the radio button from the
            // forced-hand status flag, so later polls do not overwrite what the user is setting.
            if (this.bFirstResult)
            {
                float val = GpConvert.ToSingle(propZwangshand["v"]);			// Slider auf den ZwangsHand-Wert setzen
                this.SetSlider(val);
                uint stateFlags = GpConvert.ToUInt(propZwangshand["s"]);
                if ((stateFlags & CpsDpkt.STATUS_HAND) != 0)					// ZwangsHand ist an
                    radioButton2.Checked = true;						
                else
                    radioButton0.Checked = true;
                this.bFirstResult = false;							
                this.bActive = true;								
            }

            // The auto value is only refreshed when the reply also carries the forced-hand entry.
            if (propAuto != null)
            {
                strValue = propAuto["v"];
                this.lblAuto.Text = this.FormatValue(strValue);			// Der Autowert
            }
        }
    }

    // Format (Stellenanzahl der AUsgabewerte) mittels bestehender E33 Formatierung
    private string FormatValue(float fValue)
    {
        // Digits and rounding come from GpFormat using the channel's measuring range.
        string strValue = fValue.ToString();
        strValue = GpFormat.Format(strValue, m_Zahl);

        return strValue;
    }

    private string FormatValue(string strValue)
    {
        float fVal = GpConvert.ToFloat(strValue);
        return FormatValue(fVal);
    }
    #endregion

    #region Timer
    // Werte von der Hardware aktualisieren
    private void timer1_Tick(object sender, EventArgs e)
    {
        if (!this.bActive) return;				

        string s;
        int r;

        // Alternates between sending a status request and polling for its reply, so at most one
        // request is pending; CheckReceive returning 0 means the reply is still outstanding and
        // the next tick asks again.
        if (r_tn == 0)
        {
            string r_request = IXRIRIO.GrafPro.HwUtils.HwKommUtil.cmd_GetStatus(this.m_ea);
            r_tn = this.komm_Util.SendCommand(r_request);
        }
        else
        {
            r = komm_Util.CheckReceive(r_tn, out s);
            if (r == 0) return;

            // Ende der Kommunkation
            r_tn = 0;

            // Werte anzeigen
            SaPropertyList pList = new SaPropertyList(s, "\n");
            // The reply text holds one property per line.
            ShowValues(pList);
        }

    }
    #endregion

    private void textBox1_KeyPress(object sender, KeyPressEventArgs e)
    {
    }

    private void textBox1_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
    {
        // Enter, line feed or Tab commits the typed value: it is parsed, placed on the slider and
        // sent.
        if ((e.KeyCode == Keys.Enter) || (e.KeyCode == Keys.LineFeed) || (e.KeyCode == Keys.Tab))
        {
            SetSlider(GpConvert.ToFloat(this.textBox1.Text));
            UpdateValue();
        }
    }

    // Setzt den Slider
    private void SetSlider(float fVal)
    {
        // Inverse of the slider mapping, truncated and clamped to 0..1000; e.g. fMin 0 and fMax 10
        // turn 3.333 into 333, while 12 gives 1200 and is clamped to 1000. Setting the value
        // raises ValueChanged, which rewrites the text box but sends nothing.
        int iVal = (int)(((fVal - fMin) / (fMax - fMin)) * (float)1000);
        if (iVal < trackBar1.Minimum)
            iVal = trackBar1.Minimum;
        else if (iVal > trackBar1.Maximum)
            iVal = trackBar1.Maximum;
        trackBar1.Value = iVal;
    }

}
}
